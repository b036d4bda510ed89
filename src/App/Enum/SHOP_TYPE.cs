namespace App.Enum
{
	// Tab column of the Billing table
	public enum SHOP_TYPE
	{
		PREMIUM = 1,
		HOTDEAL,
	}
}
