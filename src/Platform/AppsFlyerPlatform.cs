using System.Collections.Generic;
using Core.Utils;

namespace Platform
{
	/// <summary>
	/// AppsFlyer 마케팅 이벤트. 이 빌드는 이벤트를 보내지 않고 로그 한 줄만 남긴다.
	/// </summary>
	public class AppsFlyerPlatform : Singleton<AppsFlyerPlatform>
	{
		/// <summary>
		/// 지금까지 가 본 가장 높은 스테이지. 이보다 높은 스테이지를 깰 때만 StageCompleteLog 가 이벤트를 남긴다.
		/// </summary>
		public int maxStage;

		public void AppsFlyerTrackRichEvent(string eventName, Dictionary<string, string> eventValues)
		{
			string values = eventValues == null ? string.Empty : string.Join(", ", eventValues);
			AppLogger.Debug("AppsFlyer: {0} {1}", eventName, values);
		}

		public void PurchaseLog(string paymentKey, string productCode, string price, string currency)
		{
			var values = new Dictionary<string, string>();
			values.Add("payment_key", paymentKey);
			values.Add("product", productCode);
			values.Add("price", price);
			values.Add("currency", currency);
			AppsFlyerTrackRichEvent("Purchase", values);
		}

		public void NickNameLog(string oldNick, string newNick)
		{
			var values = new Dictionary<string, string>();
			values.Add("old", oldNick);
			values.Add("new", newNick);
			AppsFlyerTrackRichEvent("NickName", values);
		}

		public void AttendanceNewbie(int type, int step)
		{
			AppsFlyerTrackRichEvent("Attendance_" + type + "_" + step, null);
		}

		public void RebornLog(int count)
		{
			AppsFlyerTrackRichEvent("Reborn_" + count, null);
		}

		public void AddPCLog(int idx)
		{
			AppsFlyerTrackRichEvent("Add_PC_" + idx, null);
		}

		public void StageCompleteLog(int stageNo)
		{
			if (stageNo <= maxStage)
				return;

			maxStage = stageNo;
			AppsFlyerTrackRichEvent("Stage_Complete_" + stageNo, null);
		}
	}
}
