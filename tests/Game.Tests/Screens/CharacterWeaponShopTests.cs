using System.Collections.Generic;
using Game.Tests.Support;
using Xunit;

namespace Game.Tests.Screens
{
	// Character, weapon and shop screens from their buttons on the running program.
	public class CharacterWeaponShopTests
	{
		// The start, then the given acts: "--wait N", or a node to click.
		static PlayerRun Clicks(params string[] nodes)
		{
			var args = new List<string> { "--seconds", "1" };
			for (int i = 0; i < nodes.Length; i++)
			{
				if (nodes[i] == "--wait")
				{
					// "--wait" and its number pass through as they are, and i steps past the
					// number.
					args.Add(nodes[i++]);
					args.Add(nodes[i]);
					continue;
				}
				args.Add("--click");
				args.Add(nodes[i]);
			}
			var run = PlayerRun.Start(args.ToArray());
			Assert.Equal(0, run.ExitCode);
			return run;
		}

		// The hero in costume then fights on in its own unit view: the next stages load and clear.
		[Fact]
		public void ACostumeIsBoughtAndWorn()
		{
			// The last 30 s let the hero in costume fight on to stage 2's clear.
			var run = Clicks("GameBtnManuGrp/CharInfoBtn", "TopLeftGrp/CostumeInfoBtn", "10011/GOBuyBtn", "GOBuyGrp/GOBuyBtnGrp",
				"10011/GOWearBtn", "--wait", "30");

			Assert.Matches(@"_costume_buy success[\s\S]*_costume_set success[\s\S]*stage 2 cleared", run.Output);
			Assert.True(run.Shows("10011/GOWearingBtn/LBWearingDesc: Wearing"));
			Assert.False(run.Shows("__not_found_prefab"));
		}

		// The main screen's auto level-up button: the option is saved and the heroes' cards level up by themselves on the gold.
		[Fact]
		public void AutoLevelUpLevelsTheHeroesUpByThemselves()
		{
			var run = Clicks("--wait", "5", "LBBtnGrp/AutuLevelUpBtn", "--wait", "5");

			// The \r?\n after 3 keeps a level such as 30 or 31 from matching.
			Assert.Matches(@"click [^\n]*AutuLevelUpBtn\r?\n[\s\S]*_option_set success[\s\S]*CharInfoBtnGrp/1001/LevGrp/Label: 3\r?\n", run.Output);
		}

		[Fact]
		public void RebornKarmaPaysForAGradeUp()
		{
			// The 60 s wait comes before the rebirth, whose karma then pays for the grade-up.
			var run = Clicks("--wait", "60", "LBBtnGrp/ReturnBtn", "GORetrunBtn", "GameBtnManuGrp/CharInfoBtn",
				"CharInfoGrp/GOActiveBtnGrp/GOActiveBtn", "gradeuppanel/MainPanel/GOActiveBtnGrp/GOActiveBtn");

			Assert.Matches(@"_game_reborn success[\s\S]*_pc_grade_up success", run.Output);
			Assert.True(run.Shows("gameinfopanel/CharInfoGrp/LBGrade: 1"));
			// After a rebirth the helper's jump skill is sent each new stage; its answer is read without a fault.
			Assert.Matches(@"_game_reborn success[\s\S]*_pc_skill_use success", run.Output);
			Assert.False(run.Shows("ArgumentNullException"));
		}

		[Fact]
		public void AWeaponBoxIsBoughtAndAWeaponLevelledUp()
		{
			var run = Clicks("LBBtnGrp/ShopInfoBtn", "SelecterGrp/WeaponBtn", "106/BoxItem/BoxBuyBtnGrp/OnSaleBtnGrp/BuyBtnGrp",
				"BtnGrp/BuyGemBtnGrp/BuyGemBtn", "boxopenpanel/MainPanel/GOCloseBtn", "shoppanel/MainPanel/TopRightGrp/Close",
				"GameBtnManuGrp/ArmsInfoBtn", "WeaponInfoGrp/WeaponEnchantGrp/EnchantGrp/EnchantGrp/EnchantBtnGrp",
				"weaponuppanel/MainPanel/BtnGrp/EnchantBtn/BtnGrp");

			Assert.Matches(@"_shop_buy_box success[\s\S]*_weapon_level_up success", run.Output);
		}

		[Fact]
		public void TheBuffShopSellsForGemsAndACashPurchaseIsCancelledUnpaid()
		{
			var run = Clicks("TopLeft/GameSpd", "32/GOOnSaleBtnGrp/GOBuyBtnGrp", "buffshopbuypanel/MainPanel/GOBuyGrp/GOBuyBtn",
				"SelecterGrp/CashShopBtn", "cashshopitem/CashGrp/BtnGrp/OnSaleBtnGrp/BuyBtnGrp");

			Assert.True(run.Shows("[server] _shop_buy_goods success"));
			Assert.True(run.Shows("popuppanel/Main/LBMsg: The purchase was cancelled."));
			Assert.True(run.Shows("mainpanel/TopLeft/GameSpd/LBGameSpdTimer: 29 min"));
			// With the purchase cancelled, the payment's end is never sent.
			Assert.False(run.Shows("_iap_end_process"));
		}

		// No ad is filled (Platform.Ads): the buff is had anyway, for no diamonds, and the connecting overlay gives way to the
		// ad-free popup (its text is the one for a closed overlay, BuffShopItem.Next).
		[Fact]
		public void AWatchAdBuyGivesTheBuffForNoDiamondsAndClosesTheOverlay()
		{
			var run = Clicks("TopLeft/GameSpd", "11/GOADGrp/GOADBuyBtnGrp", "freeadpanel/MainPanel/GOYesBtnGrp/GOQuiteBtn",
				"shoppanel/MainPanel/TopRightGrp/Close");

			Assert.Matches(@"_shop_buy_goods success[\s\S]*freeadpanel/MainPanel/LBDesc: No ad could be shown", run.Output);
			Assert.True(run.Shows("mainpanel/TopLeft/GameSpd/LBGameSpdTimer: 29"));
			// Any LBCash other than 500 fails, so the diamonds stay as they were.
			Assert.DoesNotMatch(@"LBCash: (?!500)", run.Output);
			// After the overlay gives way, there must still be a node to click.
			Assert.False(run.Shows("[player] no active node"));
		}

		// Stage 4 brings Lina in (StageReward ImageID and her box): her introduction at its end, then she is in the party
		// that fights stage 5, some 55 s into the battle (each stage's length varies by a few seconds).
		[Fact]
		public void ANewHeroIsIntroducedAndJoinsTheParty()
		{
			// 80 s reaches stage 5's battle.
			var run = PlayerRun.Start("--seconds", "80");

			Assert.Matches(@"stage 4 cleared[\s\S]*charintroducepanel/MainPanel/LBTitle: Lina joins![\s\S]*CharInfoBtnGrp/1002/" +
				@"[\s\S]*stage 5 loads[\s\S]*SCENARIO stage 5: BATTLE", run.Output);
		}
	}
}
