/*
 * Runs the player against the default server, or against one with table rows swapped in. It clicks
 * through missions, attendance, events, mail, options and the account. Each test then checks the
 * printed node texts and the server's request results. Most tests follow one click sequence to one
 * result. The rock-paper-scissors test plays two rounds and counts the reward results.
 */
using System.Text.RegularExpressions;
using Game.Tests.Support;
using Xunit;

namespace Game.Tests.Screens
{
	// Missions, events and the account: each screen opened from its button on the running program, acted on, the server's answer shown.
	public class MissionEventAccountTests
	{
		[Fact]
		public void DailyMissionRefreshIsPaidInGems()
		{
			var run = PlayerRun.Acts("--click", "DailyMissonBtnGrp", "--click", "GORefreshBtn", "--click", "GOBuyBtnGrp");

			Assert.True(run.Shows("[server] _reflesh_daily_mission success"));
			// The gem balance must read 450 after the refresh is paid for.
			Assert.True(run.Shows("assetpanel/LBCash: 450"));
		}

		[Fact]
		public void AttendanceRewardIsShown()
		{
			var run = PlayerRun.Acts("--click", "AttendanceBtnGrp", "--click", "GOActiveBtn");

			Assert.True(run.Shows("[server] _get_attendance_reward success"));
			Assert.True(run.Shows("attendancerewardpanel/MainPanel/LBCount: 10 gems"));
		}

		[Fact]
		public void GoldenPigRewardSpendsItsPoints()
		{
			var run = PlayerRun.Acts("--wait", "4", "--click", "GoldenPigBtnGrp", "--click", "RewardBtn");

			Assert.True(run.Shows("[server] _get_goldenpig_event_reward success"));
			Assert.True(run.Shows("eventgoldenpigbasepanel/MainPanel/TicketGrp/LBTicket: x0"));
		}

		// The ticket comes back after ContentPrice row 8's Recover_Time (2 s on this server's copy of the tables); each play is
		// won there (CONST GAME_EVENT_RPS_WIN_MAX_NUMBER 99: all of 1-99) and opens the prize screen; the prize list shows the
		// items of the box that a win gives (GameEvent row 1's RewardArmbox).
		[Fact]
		public void RockPaperScissorsSpendsATicketThatComesBack()
		{
			// This is the CONST row's first column, as the tables hold it. The row being replaced
			// and the row put in its place share it.
			string winMax = "R0FNRV9FVkVOVF9SUFNfV0lOX01BWF9OVU1CRVI=,";
			// WithRow takes pairs: a row as the tables hold it, then the row that replaces it.
			// Here ContentPrice 8's 3600 becomes 2, and the CONST value 33.0 becomes 99.0.
			using (var fixture = ServerFixture.WithRow("ContentPrice", "8,1,3600,", "8,1,2,", "CONST", winMax + "33.0", winMax + "99.0"))
			{
				// The second round begins only after the first prize screen is closed. Starting it
				// needs the ticket back from its 2 s recovery, and the final click opens the prize
				// list.
				var run = PlayerRun.Acts("--server", fixture.Server.Url, "--wait", "4", "--click", "RPSBtnGrp", "--click", "StartBtn", "--click", "SelectLeftBtn",
					"--click", "GOConfirmBtn", "--click", "BtnClose", "--click", "RPSBtnGrp", "--click", "StartBtn", "--click", "SelectLeftBtn",
					"--click", "GOConfirmBtn", "--click", "RewardBtn");

				Assert.True(run.Shows("eventrpsrewardpanel/MainPanel/LBCount: x 1"));
				Assert.Matches("LBNPCTalk: (Lucky you!|Well played!)", run.Output);
				// After the second play the count is 0 of 1: the single ticket was spent again.
				Assert.True(run.Shows("eventrpsbasepanel/MainPanel/TicketGrp/LBCount: Tickets 0/1"));
				// Two reward results, one per round, show that both plays were won and that the
				// ticket returned between them.
				Assert.Equal(2, Regex.Matches(run.Output, "_rps_event_reward success").Count);
				Assert.True(run.Shows("eventrpsrewardlistpanel/MainPanel/ItemGrid/Reward_1/ItemName: [00FF0CFF][Rare]"));
				Assert.True(run.Shows("eventrpsrewardlistpanel/MainPanel/ItemGrid/Reward_4/ItemName: Gold"));
			}
		}

		[Fact]
		public void AnUnknownCouponIsRefused()
		{
			var run = PlayerRun.Acts("--click", "PostBtnGrp", "--click", "GOQuizGrp", "--click", "GOUseCouponBtn");

			Assert.True(run.Shows("[server] _inbox_list success"));
			// The coupon is used without any code typed in. The server answers with its error code
			// where success would be.
			Assert.True(run.Shows("[server] _coupon_use __no_coupon"));
		}

		[Fact]
		public void OptionsAreSavedAndLogoutAsks()
		{
			var run = PlayerRun.Acts("--click", "OptionBtnGrp", "--click", "GOSoundEffBtn", "--click", "GOLogoutBtn");

			Assert.True(run.Shows("[server] _option_set success"));
			Assert.True(run.Shows("optionpanel/MainPanel/GOSoundEffBtn/GOSoundEffBtn_Off_Label: OFF"));
			// Only the message label's presence is checked, not its text.
			Assert.True(run.Shows("logoutpanel/MainPanel/LBMsg"));
		}

		[Fact]
		public void WithdrawRemovesTheAccountAndGoesBackToTheLogin()
		{
			var run = PlayerRun.Acts("--click", "OptionBtnGrp", "--click", "GOResetBtn", "--click", "GOYesBtnGrp");

			Assert.True(run.Shows("[server] _with_draw success"));
			// The change to the Logo scene must come after the withdraw result in the output.
			Assert.Matches(@"_with_draw success[\s\S]*scene Logo", run.Output);
		}

		[Fact]
		public void ANewNicknameIsShownOnTheAccount()
		{
			var run = PlayerRun.Acts("--click", "AccountIconGrp", "--click", "GONickUpdateBtn", "--type", "GOInputBox=Zed",
				"--click", "nicknamepanel/MainPanel/BtnGrp/GONickUpdateBtn");

			Assert.True(run.Shows("[server] _nick_update success"));
			Assert.True(run.Shows("accountinfopanel2/MainPanel/GONickNameGrp/LBNickName: Zed"));
		}
	}
}
