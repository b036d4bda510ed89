/*
 * Starts one game server for the test class and runs two devices against its Url. First the master
 * creates a guild. The joiner renames itself, finds no guild on a search, asks to join Lancers and
 * keeps its session open. A new master session then approves the request and sends a chat line.
 * The joiner's output is checked only after End, so it holds what reached that session while it
 * ran.
 */
using System;
using Game.Tests.Support;
using Xunit;

namespace Game.Tests.Screens
{
	// The guild's pushes: two devices on one server stand-in, each in its own running session.
	public class GuildPushTests : IDisposable
	{
		readonly GameServer.Server server = new GameServer.Server();

		public GuildPushTests()
		{
			server.Start(0);
		}

		public void Dispose()
		{
			server.Stop();
		}

		/// <summary>
		/// When begin is true, the session is started with Begin and keeps running until End.
		/// Otherwise it runs through with Start. Every session uses this class's server Url and its
		/// own device name.
		/// </summary>
		PlayerRun Player(bool begin, string device, params string[] acts)
		{
			var args = new System.Collections.Generic.List<string> { "--server", server.Url, "--device", device, "--seconds", "1" };
			args.AddRange(acts);
			return begin ? PlayerRun.Begin(args.ToArray()) : PlayerRun.Start(args.ToArray());
		}

		[Fact]
		public void AnApprovedJoinAndTheChatReachTheRunningSessions()
		{
			Player(false, "master", "--click", "GuildBtn", "--click", "GOYesBtnGrp", "--type", "GOGuildNameInput=Lancers",
				"--click", "GOTypeNextBtn", "--click", "GOCreateBtn");
			var joiner = Player(true, "joiner", "--click", "AccountIconGrp", "--click", "GONickUpdateBtn", "--type", "GOInputBox=Dan",
				"--click", "nicknamepanel/MainPanel/BtnGrp/GONickUpdateBtn", "--click", "GuildBtn", "--click", "GONoBtnGrp",
				"--type", "GOSearchInput=Nobody", "--click", "GOSearchBtn",
				"--click", "GOItemGrid/Lancers", "--click", "GOGulidJoinBtn", "--wait", "40", "--click", "GuildBtn");
			// The master's approving session starts only once the join request has succeeded. This
			// way the request is already on the server for the master to approve.
			Assert.True(joiner.WaitFor("_guild_join success"));

			var master = Player(false, "master", "--click", "GuildBtn", "--click", "ChatGrid/newguildchatitem", "--click", "GOApplyBtn",
				"--click", "ChatBtnGrp", "--type", "GOChatInput=Hello", "--click", "GOSendBtn");
			// The joiner is ended only after the master has approved and chatted. Its output can
			// then show the capacity of 2/30 and the chat message pushed while it was running.
			joiner.End();

			Assert.True(joiner.Shows("LBSearchName: No guild has that name."));
			Assert.Matches(@"LBGuildJoinBtn: Ask to join[\s\S]*LBGuildJoinInactiveBtn: Requested[\s\S]*" +
				@"newguildcommonpanel/MainPanel/LBDesc: Your request to join was sent.", joiner.Output);
			Assert.True(master.Shows("_guild_mem_edit success"));
			Assert.True(master.Shows("chatingpanel/GOChatGrp/ScrollView/Grid/chatitem/LBMsg: Hello"));
			Assert.True(joiner.Shows("newguildpanel/MainPanel/InfoPage/BaseInfoTab/LBGuildCapacity: 2/30"));
			Assert.True(joiner.Shows("ChatGrid/newguildchatitem/LBMsg: Hello"));
		}
	}
}
