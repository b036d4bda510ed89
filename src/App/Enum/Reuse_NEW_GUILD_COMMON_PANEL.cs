/*
 * A single member, JOIN, at 0, which is the default of any unset value.
 */
namespace App.Enum
{
	public enum Reuse_NEW_GUILD_COMMON_PANEL
	{
		JOIN = 0,	// NewGuildCommonPanel.PANEL_TYPE.JOIN
	}
}
