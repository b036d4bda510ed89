using System.Collections.Generic;

namespace App.UI
{
	/// <summary>
	/// 결제 기록 (상품 번호 → 결제 정보). 상점 화면이 판매 조건을 볼 때 계정 기록에서 채운다.
	/// </summary>
	public class IAPInfo : Dictionary<int, Net.IAP>
	{
		public void SetData()
		{
			Clear();

			foreach (KeyValuePair<string, Net.IAP> pair in Global.Data.User.IAPHistory)
			{
				this[pair.Value.ProuctId] = pair.Value;
			}
		}
	}
}
