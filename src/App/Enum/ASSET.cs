namespace App.Enum
{
	public enum ASSET
	{
		FREE = 0,	// price type: free
		GOLD,
		DIAMOND,
		KARMA,
		KARMA_ACCUM,
		STONE,
		PVP_COIN,
		RAID_POINT,
		GUILD_CANDY1 = 7010,	// the candy ids of Guild.candy / Join.candy (Guild.MimicCandyAck)
		GUILD_CANDY2 = 7020,
		GUILD_CANDY3 = 7030,
		AD = 11,	// price type: watch an ad
		CASH,
		PREMIUM_CASH,
		GEM,
		RUBY = DIAMOND,	// the buff shop's price in diamonds (BuffShopBuyPanel pays it as DIAMOND)
	}
}
