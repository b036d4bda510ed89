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
		GUILD_CANDY1,
		GUILD_CANDY2,
		GUILD_CANDY3,
		AD,	// price type: watch an ad
		CASH,
		PREMIUM_CASH,
		GEM,
		RUBY,
	}
}
