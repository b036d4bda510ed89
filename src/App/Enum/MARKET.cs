namespace App.Enum
{
	// App.Const.Market (3 is OneStore, App/UI/Panel.cs)
	public enum MARKET
	{
		GOOGLE = 1,
		APPLE,
	}
}
