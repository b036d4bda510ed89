/*
 * One member, CACULATE, fixed at 3, so the lower numbers are unnamed.
 */
namespace App.Enum
{
	public enum Reuse_NEW_GUILD_REWARD_INFO_PANEL
	{
		CACULATE = 3,	// NewGuildRewardInfoPanel.TYPE.SHOP_INFO
	}
}
