namespace Table.Enum
{
	// 결제 내역(App.Net.IAP)의 State
	public enum iapState
	{
		SUCCESS = 3,	// 보상까지 받음
	}
}
