/*
 * A single member, DISABLE, at 0, which is the default of any unset value.
 */
namespace App.Enum
{
	public enum GUILD_OPEN_SWITCH
	{
		DISABLE = 0,
	}
}
