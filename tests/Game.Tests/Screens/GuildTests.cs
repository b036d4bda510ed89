using Game.Tests.Support;
using Xunit;

namespace Game.Tests.Screens
{
	// Job 7: the guild screens from the main screen's guild button on the running program.
	public class GuildTests
	{
		[Fact]
		public void AGuildIsCreatedListsItsMasterAndIsLeft()
		{
			var run = PlayerRun.Start("--seconds", "1", "--click", "GuildBtn", "--click", "GOYesBtnGrp",
				"--type", "GOGuildNameInput=Knights", "--click", "GOCreateBtn", "--wait", "2",
				"--click", "GOMemberItemGrid/", "--click", "newguilduserinfopanel2/MainPanel/GOBtnGrp", "--click", "GOWithdrawBtn", "--click", "GOConfrimBtn");

			Assert.True(run.Shows("GOMemberItemGrid//LBGrade: Master"));
			// The member's details: his last access moments ago (not the epoch).
			Assert.Matches(@"newguilduserinfopanel2/.*/LBGuildInfo: Knights\s+Master\s+.* : \d{1,2} ", run.Output);
			Assert.Matches(@"_guild_open success[\s\S]*_user_summary success[\s\S]*_guild_out success", run.Output);
		}

		// A member's new stages hold candies: one comes at a stage's end (the fairy screen picks it up), and each is a guild
		// gold that the guild shop takes (its box costs one). The shop is visited after stage 4's new hero is introduced
		// (which closes the open screens).
		[Fact]
		public void CandyComesAtAStageEndAndTheGuildShopSellsForIt()
		{
			var run = PlayerRun.Start("--seconds", "1", "--click", "GuildBtn", "--click", "GOYesBtnGrp",
				"--type", "GOGuildNameInput=Knights", "--click", "GOCreateBtn", "--click", "MainPanel/CloseBtn", "--wait", "28",
				"--click", "newguildfairypanel/FairyTexture", "--wait", "20", "--click", "GuildBtn", "--click", "GuildShopBtn",
				"--click", "GOBuyBtnGrp", "--click", "BuyBtnGrp1/BuyBtnGrp/GOBuyBtnGrp");

			Assert.Matches(@"_scenario_end success[\s\S]*_guild_mimic_candy success", run.Output);
			Assert.False(run.Shows("no active node newguildfairypanel/FairyTexture"));
			Assert.Matches(@"FairyTab/PlayerGrp/LBPlayerCandy\d:  x [1-9]", run.Output);
			Assert.True(run.Shows("[server] _buy_guild_master_shop success"));
		}
	}
}
