using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using App.Net;
using Game.Tests.Support;
using Xunit;

namespace Game.Tests.Battle
{
	// Each game mode entered from the running program by a person's clicks on its screens, to its result on the screen.
	public class ModeTests
	{
		static PlayerRun Run(params string[] args)
		{
			var run = PlayerRun.Start(args);
			Assert.Equal(0, run.ExitCode);
			return run;
		}

		// The arena closes for its clearing from 23:50 to midnight of the game's clock (UTC+9; MainPanel.IsPvPClearingTime with
		// the shipped CONST's PvP_StartTime 0 and PvP_Time_Delay 300): a match that would reach it waits for its end, as a
		// person would (a run clicks the arena's button within its first two minutes).
		static void AfterTheArenasClearing()
		{
			DateTime now = DateTime.UtcNow.AddHours(9);
			DateTime closes = now.Date.AddHours(23).AddMinutes(50);
			if (now > closes.AddMinutes(-3) && now < closes.AddMinutes(10))
			{
				Thread.Sleep(closes.AddMinutes(10).AddSeconds(5) - now);
			}
		}

		// The README's arena clicks on this server: Rael saved as the team on the top bar's arena screen, then a match found
		// by the main screen's PvP button.
		static PlayerRun FightInTheArena(ServerFixture fixture, string seconds)
		{
			AfterTheArenasClearing();
			return Run("--server", fixture.Server.Url, "--seconds", seconds, "--click", "UtilGrp/PvPBtnGrp", "--click", "GODeckBtn",
				"--click", "GOItemGrid/1001/GOChangeBtn", "--click", "GOSaveBtn", "--click", "pvpinfopanel/MainPanel/BtnGrp/GOCloseBtn", "--click", "PvPBtnGrp/GOPvPStartGrp");
		}

		// Two minutes of the battle: no stage stays uncleared for more than 40 s (a hero that attacks must hit).
		[Fact]
		public void AScenarioStageClearsAndTheNextBegins()
		{
			var run = Run("--seconds", "120");

			Assert.Matches(@"_scenario_begin success[\s\S]*stage 1 cleared[\s\S]*stage 2 loads", run.Output);
			Assert.True(run.Shows("[server] _scenario_end success"));
			float last = float.Parse(Regex.Match(run.Output, @"\[player ([\d.]+)s\] the main scene runs").Groups[1].Value, CultureInfo.InvariantCulture);
			float end = last + 120f;
			foreach (Match clear in Regex.Matches(run.Output, @"\[battle ([\d.]+)s\] stage \d+ cleared"))
			{
				float at = float.Parse(clear.Groups[1].Value, CultureInfo.InvariantCulture);
				Assert.True(at - last < 40f, "no stage cleared from " + last + " s to " + at + " s");
				last = at;
			}
			Assert.True(end - last < 40f, "no stage cleared after " + last + " s");
		}

		// After a rebirth a stage may be the helper's fever (CONST STAGE_BOX_SPAWN_RATIO, here every time it may): the screen
		// tapped in it pays gold at once; the last of its taps (STAGE_BOX_TOUCH_MAX, here 3) pays its diamonds and ends it, its
		// reward reaches the server, and the next stage loads and clears.
		[Fact]
		public void AFeverStagePaysItsTapsAndTheStagesGoOn()
		{
			const string ratio = "U1RBR0VfQk9YX1NQQVdOX1JBVElP,", taps = "\nU1RBR0VfQk9YX1RPVUNIX01BWA==,";
			using var fixture = ServerFixture.WithRow("CONST", ratio + "10.0" + taps + "10.0", ratio + "10000.0" + taps + "3.0");
			var args = new List<string> { "--server", fixture.Server.Url, "--seconds", "30", "--wait", "60", "--click", "LBBtnGrp/ReturnBtn", "--click", "GORetrunBtn" };
			for (int tap = 0; tap < 16; tap++)
			{
				args.AddRange(new[] { "--key", "Mouse0" });
			}
			var run = Run(args.ToArray());

			Assert.Matches(@"stage \d+: FEVER", run.Output);
			Assert.Matches(@": FEVER(?:(?!cleared)[\s\S])*key Mouse0\r?\n\[screen [\d.]+s\] assetpanel/LBGold", run.Output);
			Assert.Matches(@"key Mouse0\r?\n(?:\[screen[^\n]*\n)*?\[screen [\d.]+s\] assetpanel/LBCash: \d+\r?\n(?:(?!\[player)[^\n]*\n)*?\[battle [\d.]+s\] stage \d+ cleared"
				+ @"[\s\S]*_helper_dance_reward success[\s\S]*stage \d+ loads[\s\S]*stage \d+ cleared", run.Output);
		}

		// The helper's Battle Cry from its button on the hero row: its action gives the heroes their rage (its use logged) and
		// its end lets the battle, stopped while it casts, go on to the next clear. It is clicked early in the first stage's
		// battle (which clears about 8 s after it begins), as a click between a clear and the next battle is not taken.
		[Fact]
		public void TheHelpersSkillGivesTheHeroesRageAndTheStagesGoOn()
		{
			var run = Run("--seconds", "20", "--wait", "2", "--click", "SkillBtnFirst");

			Assert.Matches(@"click [^\n]*SkillBtnFirst\r?\n[\s\S]*?_set_daily_mission_progress success[\s\S]*?_push_game_log success[\s\S]*?stage \d+ cleared", run.Output);
		}

		// The dungeon button shows after a rebirth; the party is picked on the party list the party screen opens. The run takes
		// a key, which the clear screen's retry counts.
		[Fact]
		public void ADungeonIsEnteredAfterARebirthAndClearedForItsReward()
		{
			var run = Run("--seconds", "20", "--wait", "60", "--click", "LBBtnGrp/ReturnBtn", "--click", "GORetrunBtn",
				"--click", "GameBtnManuGrp/DungeonInfoBtn", "--click", "1/GOEnterBtn", "--click", "GOAddCharBtn0",
				"--click", "GOCharGrid/dgpartylistitem(Clone)", "--click", "dgpartylistpanel/MainPanel/GOCloseBtn", "--click", "GOIsChainBtn");

			Assert.Matches(@"_dungeon_begin success[\s\S]*stage 1 cleared[\s\S]*_dungeon_clear success[\s\S]*DUNGEON ends, won", run.Output);
			Assert.Matches(@"dgclearpanel/MainPanel/LBWpName: \S", run.Output);
			Assert.True(run.Shows("dgclearpanel/MainPanel/GORetryGrp/GORetryBtnGrp/LBRetryCost: 4/1"));
		}

		// A new guild's member is mailed its raid; the mail's button opens the raid screen, where the raid is opened and
		// fought by the party saved for it (Rael, Lina waiting): the boss enters with its life, Lina enters after 5 s and is
		// marked, and the damage each dealt is shown, taken off the boss on the server and ranked on the raid screen.
		[Fact]
		public void ARaidIsReachedFromItsMailFoughtAndRanked()
		{
			// The guild's price leaves the diamonds that buy Lina.
			using var fixture = ServerFixture.WithRow("CONST", "R3VpbGRfU2V0dGxlX1ByaWNl,500.0", "R3VpbGRfU2V0dGxlX1ByaWNl,200.0");
			var party = new Account.RaidJoin { join = new List<int> { 1001 }, standBy = new List<int> { 1002 } };
			Assert.Equal(new[] { "success", "success" }, ServerFixture.Play("raider", new PcShopBuy.Req(1002, 1), new RaidBossTeam.Req { idx = 1, boss = 5201, team = party }));

			var run = Run("--server", fixture.Server.Url, "--device", "raider", "--seconds", "1", "--click", "GuildBtn", "--click", "GOYesBtnGrp",
				"--type", "GOGuildNameInput=Knights", "--click", "GOCreateBtn", "--wait", "2", "--click", "newguildpanel/MainPanel/CloseBtn",
				"--click", "PostBtnGrp", "--click", "GORaidBtn", "--click", "GOOpenRaidBtn", "--click", "raidpanel/MainPanel/BtnGrp/GOPartyEditBtn",
				"--click", "raidpartypanel/MainPanel/GORaidBattleBtn", "--wait", "70", "--click", "PostBtnGrp", "--click", "GORaidBtn", "--click", "GORankingBtn");

			Assert.Matches(@"_raid_boss_open success[\s\S]*_raid_boss_begin success[\s\S]*RAID stage 0: BATTLE[\s\S]*_raid_boss_end success", run.Output);
			Assert.True(run.Shows("raidmainpanel/LeftAnchor/GOPartyGrp/1002/GORaidBattle/GOOrderGrp/LBOrder: 1"));
			Assert.Matches(@"raidmainpanel/BossGrp/LBHPNum: 4\d\d(\.\d+)?A / 500A \( 99\.\d\d % \)", run.Output);
			var damage = Regex.Match(run.Output, @"raidresultpanel/MainPanel/DamageGrp/LBDamageNum: (\S+)").Groups[1].Value;
			Assert.Matches(@"^[1-9]", damage);
			Assert.Matches(@"raidresultpanel/MainPanel/DamageGrp/GODamageRankGrid/\w+/LBCharName: Lina", run.Output);
			Assert.True(run.Shows("raiddamagerankpanel/MainPanel/Scroll/GORankGrid/1/LBDamage: " + damage));
			Assert.Matches(@"raiddamagerankpanel/MainPanel/Scroll/GORankGrid/\w+/LBBossName: Stone Golem", run.Output);
			Assert.Matches(@"raidpanel/MainPanel/Left/LBHPValue: 4\d\d(\.\d+)?A \(99\.\d\d%\)", run.Output);
		}

		// Another player has bought Lina and made her his defense team; the player opens the arena from the top bar, saves Rael as
		// his team (the save's message says so) and is matched with him: both teams fight until Lina falls, and the win reaches
		// the server and its screen.
		[Fact]
		public void APvPMatchIsFoughtByBothTeamsAndWon()
		{
			using var fixture = new ServerFixture();
			Assert.Equal(new[] { "success", "success" }, ServerFixture.Play("rival", new PcShopBuy.Req(1002, 1), new PvPTeamSet.Req { team = new List<int> { 1002 } }));

			var run = FightInTheArena(fixture, "40");

			// The rival's hero stands some seconds of the battle's timer before it falls.
			Assert.Matches(@"_pvp_team_set success[\s\S]*_pvp_game_start success[\s\S]*PVP stage 0: BATTLE[\s\S]*LBTimer: 00:58[\s\S]*_pvp_game_end success[\s\S]*PVP ends, won: \{""pvpResult"":1,", run.Output);
			Assert.True(run.Shows("pvpresultpanel/MainPanel/LBTitle: Victory"));
			Assert.True(run.Shows("shorttimemsgpanel/MainPanel/LBMsg: Your defense team is saved."));
		}

		// The rival's Lina, an archer, shoots from the opponent's side: her arrows hit the player's Rael, not herself. With ten
		// times her attack she fells him before he reaches her, and the fight is lost.
		[Fact]
		public void AnOpponentsArcherShootsThePlayersHeroes()
		{
			using var fixture = ServerFixture.WithRow("Character", "UnVuXzEwMDI=,220.0,18.0,", "UnVuXzEwMDI=,220.0,180.0,");
			Assert.Equal(new[] { "success", "success" }, ServerFixture.Play("rival", new PcShopBuy.Req(1002, 1), new PvPTeamSet.Req { team = new List<int> { 1002 } }));

			var run = FightInTheArena(fixture, "40");

			Assert.Matches(@"_pvp_game_start success[\s\S]*PVP stage 0: BATTLE[\s\S]*PVP ends, not won: \{""pvpResult"":2,", run.Output);
			Assert.True(run.Shows("pvpresultpanel/MainPanel/LBTitle: Defeat"));
		}

		// Both teams are Rael alone: each Rael takes the other as his target, and the fight ends with one fallen before the
		// timer, not in the draw of two heroes left standing.
		[Fact]
		public void MirroredHeroesFightEachOther()
		{
			using var fixture = new ServerFixture();
			Assert.Equal(new[] { "success" }, ServerFixture.Play("rival", new PvPTeamSet.Req { team = new List<int> { 1001 } }));

			var run = FightInTheArena(fixture, "70");

			Assert.Matches(@"_pvp_game_start success[\s\S]*PVP stage 0: BATTLE[\s\S]*PVP ends, (won|not won): \{""pvpResult"":[12],", run.Output);
		}

		[Fact]
		public void APvPMatchIsFoundByTheMainScreensButtonAndEndsWithItsResult()
		{
			AfterTheArenasClearing();
			var run = Run("--seconds", "25", "--click", "PvPBtnGrp/GOPvPStartGrp");

			Assert.Matches(@"_pvp_next_get success[\s\S]*_pvp_game_start success[\s\S]*_pvp_game_end success[\s\S]*PVP ends", run.Output);
			Assert.True(run.Shows("pvpresultpanel/MainPanel/LBTitle:"));
			// The ticket spent stays spent on the main screen (its refill counted from when it was spent).
			Assert.True(run.Shows("PvPBtnGrp/GOPvPStartGrp/LBPvPTicketCnt: X 4"));
		}
	}
}
