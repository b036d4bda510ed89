/*
 * Seven message kinds from 0 to 6, with NORMAL as the zero default.
 */
namespace App.Enum
{
	public enum GUILD_MSG_TYPE
	{
		NORMAL = 0,
		TEXT,
		JOIN_REQ,
		QUIT,
		EDIT_INFO,
		POTION_HELP,
		MIMIC_REWARD,
	}
}
