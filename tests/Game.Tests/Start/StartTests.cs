using System;
using System.IO;
using System.Threading;
using Game.Tests.Support;
using Xunit;

namespace Game.Tests.Start
{
	// The start as player/ joins it: the first scene's objects, the loop, the server stand-in.
	public class StartTests : IDisposable
	{
		readonly GameServer.Server server = new GameServer.Server();

		public StartTests()
		{
			server.Start(0);
		}

		public void Dispose()
		{
			server.Stop();
		}

		[Fact]
		public void TheStartReachesTheMainSceneAgainstTheServerStandIn()
		{
			var run = PlayerRun.Start("--server", server.Url, "--seconds", "1");

			Assert.Equal(0, run.ExitCode);
			// All 14 load steps ran.
			Assert.True(run.Shows("maintitle/LBProcess: 14 / 14"));
			Assert.True(run.Shows("_account_get success"));
			Assert.True(run.Shows("the main scene runs"));
		}

		// Started again after time away (CONST OFFLINE_REWARD_DELAY, 30 s, without a request), the same device's account
		// is paid for it and the offline reward shows.
		[Fact]
		public void StartingAgainAfterTimeAwayShowsTheOfflineReward()
		{
			// Neither run names a device, so both play the same account.
			var first = PlayerRun.Start("--server", server.Url, "--seconds", "1");
			// 30 s is OFFLINE_REWARD_DELAY; any shorter and no reward shows.
			Thread.Sleep(TimeSpan.FromSeconds(30));
			var again = PlayerRun.Start("--server", server.Url, "--seconds", "1");

			Assert.DoesNotContain("offlinerewardpanel", first.Output);
			Assert.Matches(@"_check_off_reward success[\s\S]*offlinerewardpanel/MainPanel/NormalGrp/LBGold: [1-9]", again.Output);
		}

		// The shipped data/game.json with its flag set, as an operator sets it.
		[Fact]
		public void MaintenanceShowsItsMessageAndTheStartStops()
		{
			string shipped = File.ReadAllText(Path.Combine(GameServer.Server.FindDataDir(), "game.json"));
			// Replace needs the exact text "flag":0; spaced differently, nothing changes and
			// maintenance stays off.
			server.Maintenance = shipped.Replace("\"flag\":0", "\"flag\":1");

			var run = PlayerRun.Start("--server", server.Url, "--seconds", "1");

			Assert.Equal(1, run.ExitCode);
			Assert.True(run.Shows("popuppanel/Main/LBMsg: The game is under maintenance. Please come back later."));
			// The start stops before the device login.
			Assert.False(run.Shows("_device_login"));
		}
	}
}
