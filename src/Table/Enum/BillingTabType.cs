namespace Table.Enum
{
	// Billing 시트의 Tab 컬럼
	public enum BillingTabType
	{
		MAIN = 0,		// 캐시샵 메인 목록
		PACKAGE = 1,	// 패키지 (기간 판매)
	}
}
