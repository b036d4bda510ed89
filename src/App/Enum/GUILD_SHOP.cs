namespace App.Enum
{
	public enum GUILD_SHOP
	{
		MASTER = 1,	// NewGoldenBellPanel: shopType 1 reads GuildShop
		GOLDEN_BELL,
	}
}
