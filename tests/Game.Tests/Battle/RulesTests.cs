using System;
using App.Enum;
using App.Game;
using App.Net;
using Core.Utils;
using Game.Tests.Support;
using Xunit;

namespace Game.Tests.Battle
{
	// The rules the battles rest on, through the game's own code and the shipped tables (data/tbl/EN).
	// Each expected value is worked out by hand from the code's formula and the table rows named beside it.
	public class RulesTests : IDisposable
	{
		// The user as the login leaves it: holding the account (User.Init also starts screens and requests, not needed here).
		class SignedInUser : App.Data.User
		{
			public SignedInUser(Account account)
			{
				data = account;
			}
		}

		readonly App.Data.User before = Global.Data.User;

		public RulesTests()
		{
			var tables = Singleton<global::Table.Manager>.Inst;
			if (tables.State == TABLE_LOAD.END)
			{
				return;
			}
			using (var fixture = new ServerFixture())
			{
				Assert.Equal(TABLE_LOAD.END, fixture.LoadTables());
			}
		}

		public void Dispose()
		{
			Global.Data.User = before;
		}

		static Character Hero(int idx, int weapon, int level, int grade)
		{
			var hero = new Character { idx = idx, weapon = weapon };
			hero.level.SetValue(level);
			hero.grade.SetValue(grade);
			return hero;
		}

		[Fact]
		public void WeaponAndPassiveStatsAddUpOnTheHeroesTheyReach()
		{
			var account = new Account();
			var knight = Hero(1001, 1101, 1, 0);
			knight.passive["100111"] = new Skill(100111, 4);
			account.characters["1001"] = knight;
			account.characters["1002"] = Hero(1002, 1201, 1, 0);
			account.weaponInven.Add(new App.Net.WeaponItem(1101, 9, 1));
			account.helpers["3001"] = new Helper { idx = 3001 };
			Global.Data.User = new SignedInUser(account);

			var stats = new GameStats().Calculate(account, 0);

			// Sword 1101 (ArmsLvUp grade 1: cap 10, ADH_Par 0.5) at level 9:
			// ArmsPassive 11011, ATK to the sword heroes while equipped: 0.1 * 9^0.5 = 0.3;
			// ArmsPassive 11012, HP to the whole group while owned: 0.02 * 9^0.5 = 0.06.
			// Passive 100111, HP to its own hero, level 4: 0.1 * 4^ADH_par(0.5) = 0.2.
			Assert.Equal(0.06, stats.account[STATS.HP], 5);
			Assert.Equal(0.0, stats.account[STATS.ATK], 5);
			Assert.Equal(0.3, stats.chars[1001].stats[STATS.ATK], 5);
			Assert.Equal(0.26, stats.chars[1001].stats[STATS.HP], 5);
			Assert.Equal(0.0, stats.chars[1002].stats[STATS.ATK], 5);
			Assert.Equal(0.06, stats.chars[1002].stats[STATS.HP], 5);
			// The helper (Helper 3001, UnitType 9) holds no weapon of its type, so the sword's ATK doesn't reach it.
			Assert.Equal(0.0, stats.chars[3001].stats[STATS.ATK], 5);
		}

		[Fact]
		public void AttackAndDefenceGrowWithLevelAndTheSkillBuffMultipliesTheAttack()
		{
			var account = new Account();
			var knight = Hero(1001, 1101, 3, 1);
			knight.active["3"] = new Skill(3, 2);
			account.characters["1001"] = knight;
			Global.Data.User = new SignedInUser(account);
			Global.Data.User.GameStats = new GameStats.Result();
			Global.Data.User.GameStats.chars[1001] = new GameStats.Result.Character();
			Global.Data.User.GameStats.chars[1001].stats[STATS.ATK] = 0.5f;
			var hero = new App.Data.PC(knight);
			var goblinKing = new App.Data.NPC(5101, 3, UNIT_GROUP.ENEMY);
			var scenario = new App.Game.Scenario();
			var buffs = new App.BuffList();

			// Character 1001: ATK 20, ATT_inc 1.1; grade 1: CHAR_GRADEUP_INC_PAR1 1.2^1; ATK stat 0.5; level 3:
			// 20 * 1.2 * (1 + 0.5) * 1.1^(3 - 1) = 43.56
			Assert.Equal("43.56", scenario.ATK(hero, buffs).ToString());

			// Blade Storm (Active 100103, level 2) puts Buff 1 on its hero, as NewGameUnit.ApplySkillBuff does:
			// ATT, Apply_Calc 1 (times) 20 + Apply_Level 2 * (2 - 1) = 22: 43.56 * 22 = 958.32
			var bladeStorm = hero.Active[3];
			var buff = Global.Pool.Buff.GetObject(null);
			buff.Init(bladeStorm.ApplySkill.BuffList[0], bladeStorm.Desc.ID, bladeStorm);
			buffs.Add(buff);
			Assert.Equal("958.32", scenario.ATK(hero, buffs).ToString());

			// Monster 5101: DEF 2, DEF_inc 1.05, level 3: 2 * 1.05^2 = 2.205
			Assert.Equal("2.205", scenario.DEF(goblinKing, new App.BuffList()).ToString());
			// Its skills (SkillSeq 1, 1, 2) each keep their own index.
			Assert.Equal(1, goblinKing.Active[1].Idx);

			// The ATK stat raised to 1 (a weapon levelled up) counts at once, at the same level and grade:
			// 20 * 1.2 * (1 + 1) * 1.1^2 * 22 = 1277.76
			Global.Data.User.GameStats.chars[1001].stats[STATS.ATK] = 1f;
			Assert.Equal("1277.76", scenario.ATK(hero, buffs).ToString());
		}

		// A PvP hero fights with the skills its account holds: making it adds none to that account and raises no grade-up for the player.
		[Fact]
		public void APvPOpponentKeepsItsOwnSkillsAndRaisesNoGradeUp()
		{
			Global.Data.User = new SignedInUser(new Account());
			int gradeUps = 0;
			Global.Data.User.GradeUpEvt += (charIdx, param) => gradeUps++;
			var opponent = Hero(1001, 1101, 1, 1);
			var stats = new GameStats.Result();
			stats.chars[1001] = new GameStats.Result.Character();

			new App.Data.PvP(opponent, UNIT_GROUP.ENEMY, stats, opponent.weapon);

			Assert.Empty(opponent.active);
			Assert.Equal(0, gradeUps);
		}

		[Fact]
		public void ABoughtSpeedBuffRunsOutAfterItsTimeAndTheNextStageRunsAtNormalSpeed()
		{
			// Shop 11: Game Speed x1.5 (TIME_SCALE_UP, Shop_Par 1.5, Lifetime 1800, Cooltime 0), 10 s left.
			var account = new Account();
			var speed = new Shop(11);
			speed.SetLevel(1);
			speed.SetTTL(10f);
			account.shops["11"] = speed;
			var user = new SignedInUser(account);
			Global.Data.User = user;
			user.ResetShopBuff();
			var scenario = new App.Game.Scenario();

			user.UpdateTime(4f);
			scenario.OnLoad(1);
			Assert.Equal(6f, speed.TTL);
			Assert.Equal(1.5f, scenario.TimeScale);

			// 6 - 6 = 0: the buff is over and, with no cool time, leaves the account's shops.
			user.UpdateTime(6f);
			scenario.OnLoad(2);
			Assert.False(user.Shops.ContainsKey(11));
			Assert.Equal(1f, scenario.TimeScale);
		}

		[Fact]
		public void RageChargesComeBackOnePerCoolTimeUpToTheMaximum()
		{
			// CONST RAGEMODE_GAUGE_COOLTIME 20 s, RAGEMODE_GAUGE_COUNT 3; the gauge last looked at 10 s ago, speed 1.
			var account = new Account();
			Global.Data.User = new SignedInUser(account);
			var scenario = new App.Game.Scenario();
			long now = Global.Utils.Secs();

			// 15 + 10 = 25 s: one charge, 5 s carried over
			account.rage_gauge = new HelperSkillGauge { count = 0, time = 15, last = now - 10 };
			Assert.Equal(1, scenario.RageCount);
			Assert.Equal(5.0, account.rage_gauge.time);

			// 35 + 10 = 45 s: two charges on top of 2, held at 3 and the rest dropped
			account.rage_gauge = new HelperSkillGauge { count = 2, time = 35, last = now - 10 };
			Assert.Equal(3, scenario.RageCount);
			Assert.Equal(0.0, account.rage_gauge.time);
		}
	}
}
