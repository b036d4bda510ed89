/*
 * Three tab kinds from 0 to 2: INFO, SHOP, DONATE.
 */
namespace App.Enum
{
	public enum GUILD_INFO_PANEL_TYPE
	{
		INFO = 0,
		SHOP,
		DONATE,
	}
}
