using App.Net;
using Game.Tests.Support;
using Xunit;

namespace Game.Tests.Screens
{
	// Ranks and the PvP ticket, from their buttons on the running program.
	public class RankPvPTests
	{
		// Another player, master of the guild Rivals, is on the server: each tab lists him with his guild beside the player, who
		// has none; the user candy tab, opened after the player is named Dan, lists the guilds' members only.
		[Fact]
		public void EachRankingTabListsTheAccountsWithTheirGuilds()
		{
			using var fixture = new ServerFixture();
			var rivals = new GuildOpen.Req { name = "Rivals", joinType = 1, minLv = 1, emblem = new Guild.Emblem { mark = 1, bg = 1, color = 1 } };
			Assert.Equal(new[] { "success", "success" }, ServerFixture.Play("rival", new NickUpdate.Req("Rival"), rivals));

			var run = PlayerRun.Start("--server", fixture.Server.Url, "--seconds", "1", "--click", "AccountIconGrp", "--click", "GONickUpdateBtn",
				"--type", "GOInputBox=Dan", "--click", "nicknamepanel/MainPanel/BtnGrp/GONickUpdateBtn", "--click", "RankBtnGrp", "--click", "GORankSeleteBtn",
				"--click", "LBCharacterRank", "--click", "GORankSeleteBtn", "--click", "LBUserRank", "--click", "GORankSeleteBtn", "--click", "LBGuildRank",
				"--click", "GODisableGroupBtn", "--click", "GODisableRecordBtn", "--click", "GOHelpBtn", "--click", "GODisableRewardBtn");

			Assert.True(run.Shows("UserStageGrp/Scroll/GOItemGrid/Rival/LBGuildName: Rivals"));
			Assert.True(run.Shows("UserStageGrp/Scroll/GOItemGrid//LBGuildName: -"));
			Assert.Matches(@"CharacterGrp/Scroll/GOItemGrid/Rival/LBStage1: \d+", run.Output);
			Assert.True(run.Shows("UserCandyGrp/Scroll/GOItemGrid/Rival/LBGuildName: Rivals"));
			Assert.False(run.Shows("UserCandyGrp/Scroll/GOItemGrid/Dan/"));
			Assert.False(run.Shows("at RankInfoPanel."));
			Assert.True(run.Shows("GuildCandyGrp/Scroll/GOItemGrid/Rivals/LBCapacity: 1/30"));
			Assert.True(run.Shows("GroupGrp/Scroll/GOItemGrid/Rival/LBName: Rival"));
			Assert.True(run.Shows("RewardWaitGrp/Scroll/GOItemGrid/0/LBRanking: -"));
			Assert.True(run.Shows("HelpRewardGrp/Scroll/GOItemGrid/11/LBName: 2 ~ 10"));
			// Ranking_Reward 11: 2 of the main box and 1 of box 201, each shown in place of its "no reward" note.
			Assert.True(run.Shows("HelpRewardGrp/Scroll/GOItemGrid/11/GORankReward/LBRankRewardCnt: x 2"));
			Assert.False(run.Shows("HelpRewardGrp/Scroll/GOItemGrid/11/LBRewardNone"));
			Assert.False(run.Shows("HelpRewardGrp/Scroll/GOItemGrid/11/LBAddRewardNone"));
			Assert.Matches(@"rankinfopanel/.*LBContentTitle: Hero score", run.Output);
		}

		// The rank lists as the server sends them: each player's rank is found by his nick (the medals beside the names read it
		// so), a guild's by its name; the karma list leaves out who holds none, and the group stage list gives its own rows.
		[Fact]
		public void TheRankListsFindEachRankByNickAndTheGroupStageListItsOwnRows()
		{
			var ranking = new App.Data.Ranking();
			ranking.AckRankList("success", "{\"ranker\":[{\"ranking\":1,\"nick\":\"Rival\"},{\"ranking\":2,\"nick\":\"Dan\"}]}", null);
			ranking.AckGroupKamraAccount("success", "{\"ranker\":[{\"ranking\":1,\"nick\":\"Rival\",\"KarmaAccum\":\"0\"},{\"ranking\":2,\"nick\":\"Dan\",\"KarmaAccum\":\"5\"}]}", null);
			ranking.AckGuildCandyRankList("success", "{\"ranker\":[{\"ranking\":1,\"guildName\":\"Rivals\"}]}", null);
			ranking.AckGroupRankList("success", "{\"ranker\":[{\"ranking\":1,\"nick\":\"Group\"}]}", null);

			Assert.Equal(2, ranking.GetStageRank("Dan"));
			Assert.Equal(2, ranking.GetGroupKarmaAccountRank("Dan"));
			Assert.Equal(1, ranking.GetGuildCandyScoreRank("Rivals"));
			Assert.Equal("Group", ranking.GetGroupStageRankInfo(0).nick);
		}

		[Fact]
		public void APvPTicketIsBoughtWithGems()
		{
			var run = PlayerRun.Start("--seconds", "1", "--open", "PVP_PANEL", "--click", "GOAddTicketBtnGrp",
				"--click", "pvpticketbuypanel/MainPanel/GOBuyBtnGrp");

			Assert.True(run.Shows("[server] _pvp_buy_ticket success"));
			Assert.True(run.Shows("assetpanel/LBCash: 490"));
			Assert.True(run.Shows("pvpinfopanel/MainPanel/DescGrp/LBAddTicket: 6/5"));
		}
	}
}
