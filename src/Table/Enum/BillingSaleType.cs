namespace Table.Enum
{
	// Billing 시트의 Sale_period 컬럼 (판매 기간)
	public enum BillingSaleType
	{
		NONE = 0,		// 판매 안함
		ALLTIME = 1,	// 상시 판매
		PERIOD = 2,		// Sale_Start ~ Sale_End 동안 판매
	}
}
