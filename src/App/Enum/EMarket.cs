namespace App.Enum
{
	// App.Const.Market (3 is OneStore, App/UI/Panel.cs)
	public enum EMarket
	{
		MARKET_GOOGLE = 1,
		MARKET_APPLE = 2,
		MARKET_JTM = 4,
	}
}
