/*
 * Runs the player through scripted clicks and typed input, then checks the lines it prints. The
 * tests cover the tutorial's steps and reward, the hero info with the guild-name length check, and
 * the attendance box's info popup. Each check looks either for a node path followed by its shown
 * text, or for server results in a required order.
 */
using Game.Tests.Support;
using Xunit;

namespace Game.Tests.Screens
{
	// The data the screens read: the guided tutorial, the texts and the views of the popups, on the running program.
	public class DataTests
	{
		[Fact]
		public void ANewAccountIsLedByTheTutorial()
		{
			// The tutorial icon is clicked before and after the hero card. This way the step end
			// and then the step reward both reach the server, in that order.
			var run = PlayerRun.Acts("--click", "TutorialIconBtn", "--click", "CharInfoBtnGrp/1001", "--click", "TutorialIconBtn",
				"--click", "TutorialRewardGrp/Reward");

			Assert.True(run.Shows("tutorialpanel/GOLeftDialogue/DialogueBox/DecInfo: Welcome, hero!"));
			Assert.True(run.Shows("mainpanel/Bottom/TutorialInfoGrp/TutorialTextGrp/TutorialTitle: Train Rael"));
			Assert.Matches(@"_tutorial_step_end success[\s\S]*_tutorial_step_reward success", run.Output);
			Assert.True(run.Shows("tutorialrewardpanel/MainPanel/LBCount: x 1"));
			// A click on a node that isn't active prints this line. Its absence shows that every
			// clicked node was on screen when it was clicked.
			Assert.False(run.Shows("[player] no active node"));
		}

		[Fact]
		public void TheHeroInfoShowsNameAndGradeAndAShortGuildNameIsRefused()
		{
			// Only the single letter K is typed, so the create button hits the minimum-length rule
			// instead of making a guild.
			var run = PlayerRun.Acts("--wait", "2", "--click", "GameBtnManuGrp/CharInfoBtn", "--click", "CharInfoGrp/GOFaceIconGrp",
				"--click", "GuildBtn", "--click", "GOYesBtnGrp", "--type", "GOGuildNameInput=K", "--click", "GOCreateBtn");

			Assert.True(run.Shows("characterinfopanel/MainPanel/LBCharacterName: Rael"));
			Assert.True(run.Shows("characterinfopanel/MainPanel/LBGrade: 0"));
			// A new account has no karma for the grade-up.
			Assert.True(run.Shows("gameinfopanel/CharInfoGrp/GOInactiveBtn/LBInactiveTitle: Not enough karma"));
			Assert.True(run.Shows("newguildcreatepanel/MainPanel/NameGrp/LBGuildName: Enter at least 2 letters."));
		}

		[Fact]
		public void TheAttendanceBoxInfoOpensItsBigPopup()
		{
			var run = PlayerRun.Acts("--click", "AttendanceBtnGrp", "--click", "StepGrp/GO_7", "--click", "GOInfoBtnGrp",
				"--click", "bigpopuppanel/Main/GOAlertBtn");

			Assert.True(run.Shows("bigpopuppanel/Main/LBTitle: Premium Weapon Box"));
			// The alert button that closes the popup must also have been active.
			Assert.False(run.Shows("[player] no active node"));
		}
	}
}
