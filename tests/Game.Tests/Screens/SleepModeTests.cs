using Game.Tests.Support;
using Xunit;

namespace Game.Tests.Screens
{
	// The sleep mode: after a rebirth the buff shop offers Goodnight; sleeping goes to the Goodnight scene, waking up back to battle.
	public class SleepModeTests
	{
		[Fact]
		public void SleepBeginsShowsItsInfoAndEnds()
		{
			var run = PlayerRun.Start("--seconds", "1", "--wait", "60", "--click", "GameSpd", "--click", "TopRightGrp/Close",
				"--click", "LBBtnGrp/ReturnBtn", "--click", "GORetrunBtn", "--click", "GameSpd", "--click", "ItemGrid/16/GONotBuyGrp/GONotBuyBtnGrp",
				"--click", "GOsleepBtn", "--click", "GOgoBattleBtn", "--click", "GOGameBtn");

			// Start, unlike Acts, does not check the exit code, so it is checked here.
			Assert.Equal(0, run.ExitCode);
			// Goodnight comes between sleep begin and get; battle (Scenario) comes back only after
			// the sleep ends.
			Assert.Matches(@"_sleep_begin success[\s\S]*scene Goodnight[\s\S]*_sleep_get success[\s\S]*_sleep_end success[\s\S]*scene Scenario", run.Output);
			Assert.True(run.Shows("goodnightshoppanel/MainPanel/GOsleepGrp/GOsleepBtn/LBSleepBtn"));
			Assert.True(run.Shows("goodnightpanel/MainPanel/RewardGrp/LBStageValue: 1"));
			Assert.True(run.Shows("goodnightpanel/MainPanel/LBTip: Your heroes keep fighting while you sleep."));
			Assert.True(run.Shows("returnedpanel/MainPanel/Title/Label: Good morning!"));
		}
	}
}
