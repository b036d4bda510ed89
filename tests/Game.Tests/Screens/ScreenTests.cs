using System.Linq;
using Game.Tests.Support;
using Xunit;

namespace Game.Tests.Screens
{
	// Weapons, shops and the device's back key: a weapon equipped from the list, both sudden sale screens from the main
	// panel's sale button, the back key closing a screen or offering to quit.
	public class ScreenTests
	{
		// After a rebirth the main panel shows the sudden sale button (a sale of category 12 to 14 runs).
		static readonly string[] SaleButton = { "--wait", "60", "--click", "LBBtnGrp/ReturnBtn", "--click", "GORetrunBtn",
			"--click", "TopLeft/SuddenSaleBtn", "--click", "BuyCashBtn" };

		// The start against a server stand-in whose table has one row replaced, then the acts.
		static PlayerRun WithRow(string table, string row, string newRow, params string[] acts)
		{
			// The server is disposed when Start returns. Start waits for the player's exit, so it
			// serves the whole run.
			using (var fixture = ServerFixture.WithRow(table, row, newRow))
			{
				return PlayerRun.Start(new[] { "--server", fixture.Server.Url, "--seconds", "1" }.Concat(acts).ToArray());
			}
		}

		[Fact]
		public void AWeaponFromABoxIsEquippedFromTheWeaponList()
		{
			// The stone box holds the Knight Sword (1102) here.
			var run = WithRow("ArmsBox", "10601,106,1,0,1,1,3,10000,1,eyJvYmoiOlswXX0=,50,100,100,1", "10601,106,1,0,1,1,10,10000,1,eyJvYmoiOlsxMTAyXX0=,1,1,1,1",
				"--click", "LBBtnGrp/ShopInfoBtn", "--click", "SelecterGrp/WeaponBtn", "--click", "106/BoxItem/BoxBuyBtnGrp/OnSaleBtnGrp/BuyBtnGrp",
				"--click", "BtnGrp/BuyGemBtnGrp/BuyGemBtn", "--click", "boxopenpanel/MainPanel/GOCloseBtn", "--click", "shoppanel/MainPanel/TopRightGrp/Close",
				"--click", "GameBtnManuGrp/ArmsInfoBtn", "--click", "WeaponItemGrid/1102", "--click", "1102/ActiveEffect/BtnGrp/EquipBtn");

			Assert.Matches(@"_shop_buy_box success[\s\S]*_pc_equip_weapon success", run.Output);
			Assert.True(run.Shows("WeaponItemGrid/1102/BasicItem/EquipGrp/Label"));
		}

		[Fact]
		public void TheSaleButtonOpensTheSecondSuddenSaleForACashMultiSale()
		{
			// With the shipped tables, the cash multi sale opens the second sudden sale screen.
			var run = PlayerRun.Start(new[] { "--seconds", "1" }.Concat(SaleButton).ToArray());

			Assert.True(run.Shows("suddensalepanel2/MainPanel/ItemList/Grid/suddensale2item/InfoGrp/ItemName: Full Gauge Pass"));
			Assert.True(run.Shows("popuppanel/Main/LBMsg: The purchase was cancelled."));
		}

		[Fact]
		public void TheSaleButtonOpensTheSuddenSaleForACashPremiumSale()
		{
			// The cash multi sale is off: the premium one (Welcome Package I) comes first.
			var run = WithRow("SuddenEvent", "2,1,14,", "2,0,14,", SaleButton);

			Assert.True(run.Shows("suddensalepanel/MainPanel/Title/Label: Welcome Package I"));
			Assert.True(run.Shows("popuppanel/Main/LBMsg: The purchase was cancelled."));
		}

		[Fact]
		public void TheBackKeyClosesTheOpenScreenThenOffersToQuitAndCancelCloses()
		{
			// The first Escape closes the weapon list, so clicking 1101 finds no active node. The
			// second, with no screen open, offers to quit. The second close click finds the quit
			// panel already gone.
			var run = PlayerRun.Start("--seconds", "1", "--click", "GameBtnManuGrp/ArmsInfoBtn", "--key", "Escape",
				"--click", "WeaponItemGrid/1101", "--key", "Escape", "--click", "gamequitpanel/MainPanel/GOCloseBtn",
				"--click", "gamequitpanel/MainPanel/GOCloseBtn");

			Assert.True(run.Shows("[player] no active node WeaponItemGrid/1101"));
			Assert.Matches(@"key Escape[\s\S]*key Escape[\s\S]*gamequitpanel/MainPanel/LBMsg: Quit the game\?", run.Output);
			Assert.True(run.Shows("[player] no active node gamequitpanel/MainPanel/GOCloseBtn"));
		}
	}
}
