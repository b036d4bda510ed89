namespace App.Enum
{
	public enum ItemMallSell
	{
		DIAMOND = 1,	// Guild.BuyGuildMasterShop: sellType 1 diamond, 3 guild gold
		GUILDPOINT = 3,
	}
}
