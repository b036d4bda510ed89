using Game.Tests.Support;
using Xunit;

namespace Game.Tests.Screens
{
	// Jobs 3 and 10 on the screens' side: ranks and the PvP ticket, from their buttons on the running program.
	public class RankPvPTests
	{
		[Fact]
		public void RankingShowsTheCharacterRanks()
		{
			var run = PlayerRun.Start("--seconds", "1", "--click", "RankBtnGrp", "--click", "GORankSeleteBtn", "--click", "LBCharacterRank");

			Assert.True(run.Shows("[server] _get_rank success"));
			Assert.Matches(@"rankinfopanel/MainPanel/ContentGrp/CharacterGrp/.*LBStage1: \d+", run.Output);
			Assert.Matches(@"rankinfopanel/.*LBContentTitle: Hero score", run.Output);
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
