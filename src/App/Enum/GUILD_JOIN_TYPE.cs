namespace App.Enum
{
	public enum GUILD_JOIN_TYPE
	{
		PUBLIC = 0,
		INVITE,
		PRIVATE,
	}
}
