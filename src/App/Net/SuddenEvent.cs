namespace App.Net
{
	//==================================================================================
	// 돌발 할인 이벤트 하나 (시각은 초)
	//==================================================================================
	public class SuddenEvent
	{
		/// <summary>
		/// 할인 상품을 여는 화면의 판매 방식 (SuddenSalePanel 의 첫 인수).
		/// </summary>
		public enum SuddenEventSellType
		{
			CASH_ITEM_PURCHASE = 8,
			PREMIUM_ITEM_PURCHASE = 100,
			COSTUME = 200,
		}

		/// <summary>
		/// SUDDEN_EVENT_SALE_CATEGORY.
		/// </summary>
		public int category;

		/// <summary>
		/// SUDDEN_EVENT_PRICE_TYPE.
		/// </summary>
		public int price_type;

		/// <summary>
		/// 할인 상품 번호 (카테고리에 따라 ArmsShop / Shop / Billing).
		/// </summary>
		public int shop_idx;

		/// <summary>
		/// 할인율 (%) 또는 이벤트 값.
		/// </summary>
		public int sale_ratio;

		public long start_date;
		public long end_date;

		public bool IsNow(long now)
		{
			return start_date <= now && now <= end_date;
		}
	}
}
