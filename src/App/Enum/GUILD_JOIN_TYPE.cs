namespace App.Enum
{
	public enum GUILD_JOIN_TYPE
	{
		PUBLIC = 1,	// NewGuildCreatePanel: joinType 1, 2 (openType[joinType - 1])
		INVITE,
		PRIVATE,
	}
}
