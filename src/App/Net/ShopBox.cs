namespace App.Net
{
	//==================================================================================
	// 무기 상점 상품의 구매 기록 (값이 오르는 상품)
	//==================================================================================
	public class ShopBox
	{
		/// <summary>
		/// 상품 번호 (ArmsShop).
		/// </summary>
		public int idx;

		/// <summary>
		/// 산 횟수.
		/// </summary>
		public int cnt;

		/// <summary>
		/// 마지막으로 산 시각 (초).
		/// </summary>
		public long date;
	}
}
