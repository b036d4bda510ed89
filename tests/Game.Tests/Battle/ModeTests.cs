using Game.Tests.Support;
using Xunit;

namespace Game.Tests.Battle
{
	// Each game mode entered from the running program as its screens do, through its real classes, to its result.
	public class ModeTests
	{
		static PlayerRun Mode(string mode)
		{
			var run = PlayerRun.Start("--mode", mode, "--seconds", "25");
			Assert.Equal(0, run.ExitCode);
			return run;
		}

		[Fact]
		public void AScenarioStageClearsAndTheNextBegins()
		{
			var run = Mode("scenario");

			Assert.Matches(@"_scenario_begin success[\s\S]*stage 1 cleared[\s\S]*stage 2 loads", run.Output);
			Assert.True(run.Shows("[server] _scenario_end success"));
		}

		[Fact]
		public void ADungeonFightEndsWithTheServersReward()
		{
			var run = Mode("dungeon");

			Assert.Matches(@"_dungeon_begin success[\s\S]*stage 1 cleared[\s\S]*_dungeon_clear success[\s\S]*DUNGEON ends, won", run.Output);
		}

		[Fact]
		public void ARaidBeginsAndEndsWithItsResult()
		{
			var run = Mode("raid");

			Assert.Matches(@"_raid_boss_begin success[\s\S]*RAID stage 0: BATTLE[\s\S]*_raid_boss_end success", run.Output);
		}

		[Fact]
		public void APvPMatchBeginsAndEndsWithItsResult()
		{
			var run = Mode("pvp");

			Assert.Matches(@"_pvp_game_start success[\s\S]*_pvp_game_end success[\s\S]*PVP ends", run.Output);
		}
	}
}
