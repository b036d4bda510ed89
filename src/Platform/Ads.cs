// Stand-in for the rewarded-ad service (Unity Ads), which is not rebuilt here: every Show is answered FAILED, no ad filled;
// the buff shop then gives its buff for the ad without one (App.UI.Data.BuffShopMap.BuyGoods).
using UnityEngine;
using App.Enum;
using Core.Utils;

namespace Platform
{
	/// <summary>
	/// 보상형 광고. 이 빌드에는 광고 네트워크가 없어 광고가 채워지지 않으므로 보여 달라면 언제나 FAILED 로 답한다.
	/// </summary>
	public class Ads : MonoBehaviour
	{
		public void Show(OnAdvResult onResult, string placementId, string network)
		{
			AppLogger.Debug("Ads.Show. placement:{0}, network:{1}: no ad filled", placementId, network);
			onResult(ADS_RESULT.FAILED);
		}
	}
}
