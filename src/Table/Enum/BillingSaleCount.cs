namespace Table.Enum
{
	// Billing 시트의 Sale_Type 컬럼 (구매 가능 횟수)
	public enum BillingSaleCount
	{
		INF = 0,		// 무제한
		ONCE = 1,		// 한번
		DAILY = 2,		// 하루 한번
		MONTHLY = 3,	// 한달 한번
		RANGECOUNT = 4,	// 판매 기간 동안 한번
		UNION = 5,		// 시리즈 상품 중 하나
	}
}
