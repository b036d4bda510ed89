namespace App.Enum
{
	// ShopType column of the ArmsShop table
	public static class ShopType
	{
		public const int PAY_DIA = 0;	// ShopType 1 is the PvP shop, 2 the raid shop
	}
}
