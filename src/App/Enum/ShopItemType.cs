namespace App.Enum
{
	// Type column of the ArmsShop table
	public static class ShopItemType
	{
		public const int WEAPON = 1;
		public const int CHARACTER = 2;	// BoxOpenPanel: no rebuy for Type 2
		public const int COSTUMEBOX = 3;
	}
}
