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
				"--click", "GOWithdrawBtn", "--click", "GOConfrimBtn");

			Assert.True(run.Shows("GOMemberItemGrid//LBGrade: Master"));
			Assert.Matches(@"_guild_open success[\s\S]*_guild_out success", run.Output);
		}
	}
}
