using System.Collections.Generic;

namespace App.UI
{
	/// <summary>
	/// 길드 채팅 화면 목록. 받은 채팅(Global.Data.Guild.ChatList)을 최신 것부터 한 줄씩 담는다.
	/// 유저 채팅은 글 줄(rowNum 1)과 그 위의 닉네임 줄(rowNum 0) 두 줄이다 (NewGuildChatItem).
	/// </summary>
	public class GuildChat
	{
		public class Item
		{
			public Net.GuildChatList.Item info;
			public string row = string.Empty;
			public int rowNum;
			public string rowPlus = string.Empty;
		}

		public class ChatList : List<Item> {}

		public ChatList chatList = new ChatList();

		public void SetData()
		{
			chatList.Clear();

			Net.GuildChatList.ChatList chats = Global.Data.Guild.ChatList;
			// Walks ChatList from its last entry to its first.
			for (int i = chats.Count - 1; i >= 0; i--)
			{
				Item item = new Item();
				item.info = chats[i];
				item.row = chats[i].msg;
				if (chats[i].type == (int)App.Enum.GUILD_MSG_TYPE.TEXT)
				{
					// For TEXT, the message row (rowNum 1) is added first, then a second item for
					// the same chat with an empty row and rowNum 0. Other types get one row:
					// rowNum 0 with the message.
					item.rowNum = 1;
					chatList.Add(item);

					item = new Item();
					item.info = chats[i];
				}
				chatList.Add(item);
			}
		}
	}
}
