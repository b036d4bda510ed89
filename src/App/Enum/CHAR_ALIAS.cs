namespace App.Enum
{
	public enum CHAR_ALIAS
	{
		ALL = 0,
		CHARACTER_COUNT = 9999,	// ShopPanel: 9999 when no character is chosen
	}
}
