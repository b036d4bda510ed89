using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using App.Net;
using Game.Tests.Support;
using Xunit;

namespace Game.Tests.Screens
{
	// The guild screens from the main screen's guild button on the running program.
	public class GuildTests
	{
		/// <summary>
		/// One emblem for every guild opened by request here.
		/// </summary>
		static readonly Guild.Emblem Emblem = new Guild.Emblem { mark = 1, bg = 1, color = 1 };

		// A server stand-in whose guild season (MimicEvent: Begin, Period 7 days, Mimic 1 day, GoldenBell days) began `ago`.
		static ServerFixture Season(TimeSpan ago, int goldenBell = 1)
		{
			// UTC and the invariant culture keep the text independent of the machine's zone and
			// locale.
			string begin = DateTime.UtcNow.Subtract(ago).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
			// WithRow swaps the shipped row text for the new one. The old row must match the file
			// exactly, or the shipped season stays. The begin time goes in as base64 of its UTF-8
			// text, like the row it replaces.
			return ServerFixture.WithRow("MimicEvent", "1,MjAyMC0wMS0wMSAwMDowMDowMA==,7,1,1", "1," + Convert.ToBase64String(Encoding.UTF8.GetBytes(begin)) + ",7,1," + goldenBell);
		}

		[Fact]
		public void AGuildIsCreatedListsItsMasterAndIsLeft()
		{
			var run = PlayerRun.Start("--seconds", "1", "--click", "GuildBtn", "--click", "GOYesBtnGrp",
				"--type", "GOGuildNameInput=Knights", "--click", "GOCreateBtn", "--wait", "2",
				"--click", "GOMemberItemGrid/", "--click", "newguilduserinfopanel2/MainPanel/GOBtnGrp", "--click", "GOWithdrawBtn", "--click", "GOConfrimBtn");

			Assert.True(run.Shows("newguildconfirmpanel/MainPanel/GOYesBtnGrp/Label: Create a guild"));
			Assert.True(run.Shows("GOMemberItemGrid//LBGrade: Master"));
			// The member's details: his last access moments ago (not the epoch).
			Assert.Matches(@"newguilduserinfopanel2/.*/LBGuildInfo: Knights\s+Master\s+.* : \d{1,2} ", run.Output);
			// [\s\S]* spans lines: opened, then the member summary, then left, in that order.
			Assert.Matches(@"_guild_open success[\s\S]*_user_summary success[\s\S]*_guild_out success", run.Output);
		}

		// In the season's mimic event a member's new stages hold candies: one comes at a stage's end (the fairy screen picks it
		// up), and each is a guild gold that the guild shop takes (its box costs one). The shop is visited after stage 4's new
		// hero is introduced (which closes the open screens).
		[Fact]
		public void CandyComesAtAStageEndAndTheGuildShopSellsForIt()
		{
			// Begun 1 h ago: inside the mimic event's first day.
			using var fixture = Season(TimeSpan.FromHours(1));
			var run = PlayerRun.Start("--server", fixture.Server.Url, "--seconds", "1", "--click", "GuildBtn", "--click", "GOYesBtnGrp",
				"--type", "GOGuildNameInput=Knights", "--click", "GOCreateBtn", "--click", "MainPanel/CloseBtn", "--wait", "28",
				"--click", "newguildfairypanel/FairyTexture", "--wait", "20", "--click", "GuildBtn", "--click", "GuildShopBtn",
				"--click", "GOBuyBtnGrp", "--click", "BuyBtnGrp1/BuyBtnGrp/GOBuyBtnGrp");

			Assert.Matches(@"_scenario_end success[\s\S]*_guild_mimic_candy success", run.Output);
			Assert.False(run.Shows("no active node newguildfairypanel/FairyTexture"));
			Assert.Matches(@"FairyTab/PlayerGrp/LBPlayerCandy\d:  x [1-9]", run.Output);
			Assert.Matches(@"_buy_guild_master_shop success[\s\S]*newguildcommonpanel/MainPanel/LBTitle: Purchase complete", run.Output);
		}

		// In the golden bell phase a player who joins another's guild rings its golden bell from the fairy tab, for gems.
		[Fact]
		public void TheGoldenBellSellsInItsPhase()
		{
			// Begun 25 h ago: the 1-day mimic event is over and the golden bell has run 1 h.
			using var fixture = Season(TimeSpan.FromHours(25));
			Assert.Equal(new[] { "success" }, ServerFixture.Play("master", new GuildOpen.Req { name = "Bells", joinType = 1, minLv = 1, emblem = Emblem }));

			var run = PlayerRun.Acts("--server", fixture.Server.Url, "--click", "GuildBtn", "--click", "GONoBtnGrp", "--click", "GOItemGrid/Bells",
				"--click", "GOGulidJoinBtn", "--wait", "2", "--click", "GOGoldenBellBtn", "--click", "Grid/1/InfoGrp/GOBuyBtnGrp",
				"--click", "BuyBtnGrp1/BuyBtnGrp/GOBuyBtnGrp");

			Assert.True(run.Shows("_guild_fruit_shop success"));
			Assert.True(run.Shows("GoldenBellShop/ScrollView/Grid/1/BuyBellGrp/LBBuyDesc: Candy Basket has been bought."));
		}

		// The season's mimic event ends 15 s in and its celebration follows (no golden bell), after a member cleared `stages`
		// stages in the mimic event (rounds of the five stages, each ended by a rebirth, by the client's own requests); then the
		// member clicks the fairy tab's reward button.
		static PlayerRun MimicReward(int stages)
		{
			DateTime celebration = DateTime.UtcNow.AddSeconds(15);
			// Begun 1 day less 15 s ago, so the mimic event ends at `celebration`. GoldenBell 0
			// puts the celebration right after it. `using var` keeps the server until this method
			// returns, after the player's run has ended.
			using var fixture = Season(TimeSpan.FromDays(1) - TimeSpan.FromSeconds(15), 0);
			var reqs = new List<ReqBase> { new GuildOpen.Req { name = "Mimics", joinType = 1, minLv = 1, emblem = Emblem } };
			for (int stage = 1; stage <= stages; stage++)
			{
				// Stage numbers cycle 1 to 5: stage 6 plays 1, stage 40 plays 5.
				reqs.Add(new ScenarioBegin.Req { stageNo = (stage - 1) % 5 + 1 });
				reqs.Add(new ScenarioEnd.Req { stageNo = (stage - 1) % 5 + 1, bClear = 1 });
				// A rebirth after every fifth stage: 40 stages give 8 rebirths, 3 stages none.
				if (stage % 5 == 0)
				{
					reqs.Add(new GameReborn.Req { reward = "0" });
				}
			}
			Assert.All(ServerFixture.Play("member", reqs.ToArray()), result => Assert.Equal("success", result));
			// Sleeps until 1 s past the celebration's start. Math.Max keeps the value from going
			// negative when the requests took over 15 s, since Thread.Sleep rejects negatives and
			// -1 waits forever.
			Thread.Sleep(Math.Max(0, (int)(celebration - DateTime.UtcNow).TotalMilliseconds) + 1000);

			// The same device as Play's, so the run is the member's account.
			return PlayerRun.Acts("--server", fixture.Server.Url, "--device", "member", "--click", "GuildBtn", "--click", "GORewardBtn");
		}

		// The candies of 40 stages are paid as the season's reward.
		[Fact]
		public void TheMimicRewardIsPaidInTheCelebrationForTheMimicEventsCandies()
		{
			var run = MimicReward(40);

			Assert.True(run.Shows("_guild_mimic_reward success"));
			Assert.Matches(@"newguildboxopenpanel/MainPanel/ScrollView/GOItemGrid/1102/LBCenterItemCount: [1-9]", run.Output);
		}

		// The candies of 3 stages, under CandyReward's first tier, are paid nothing, and the fairy tab says so.
		[Fact]
		public void TheMimicRewardUnderTheFirstTierIsRefused()
		{
			var run = MimicReward(3);

			Assert.True(run.Shows("_guild_mimic_reward success"));
			Assert.True(run.Shows("There is no reward to collect now."));
		}
	}
}
