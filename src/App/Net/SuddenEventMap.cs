using App.Enum;

namespace App.Net
{
	//==================================================================================
	// 돌발 할인 이벤트: 이벤트 번호 -> SuddenEvent
	//==================================================================================
	public class SuddenEventMap : StringMap<SuddenEvent>
	{
		/// <summary>
		/// 지금 열린 이벤트 하나의 카테고리 (없으면 0).
		/// </summary>
		public int GetEnableEvent()
		{
			long now = Global.Utils.Secs();
			foreach (var pair in this)
			{
				if (pair.Value.IsNow(now))
				{
					return pair.Value.category;
				}
			}
			return 0;
		}

		/// <summary>
		/// 지금 열린 그 카테고리 이벤트의 값 (없으면 0).
		/// </summary>
		public int GetEnableEvent(SUDDEN_EVENT_SALE_CATEGORY category)
		{
			return GetSaleRatio(category);
		}

		/// <summary>
		/// 지금 열린 그 카테고리 이벤트의 할인율 (없으면 0).
		/// </summary>
		public int GetSaleRatio(SUDDEN_EVENT_SALE_CATEGORY category)
		{
			long now = Global.Utils.Secs();
			foreach (var pair in this)
			{
				if (pair.Value.category == (int)category && pair.Value.IsNow(now))
				{
					return pair.Value.sale_ratio;
				}
			}
			return 0;
		}

		/// <summary>
		/// 지금 열린, 그 카테고리 / 가격 종류 / 상품의 할인율 (없으면 0).
		/// </summary>
		public int GetSaleRatio(SUDDEN_EVENT_SALE_CATEGORY category, SUDDEN_EVENT_PRICE_TYPE priceType, int shopIdx)
		{
			long now = Global.Utils.Secs();
			foreach (var pair in this)
			{
				SuddenEvent item = pair.Value;
				if (item.category == (int)category && item.price_type == (int)priceType && item.shop_idx == shopIdx && item.IsNow(now))
				{
					return item.sale_ratio;
				}
			}
			return 0;
		}
	}
}
