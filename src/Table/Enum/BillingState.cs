namespace Table.Enum
{
	// 결제 내역(App.Net.IAP)의 State
	public enum BillingState
	{
		SENT = 2,		// 결제됨, 보상 받기 전
	}
}
