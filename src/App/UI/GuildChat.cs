using System.Collections.Generic;

namespace App.UI
{
	/// <summary>
	/// 길드 채팅 화면 목록. 받은 채팅(Global.Data.Guild.ChatList)을 최신 것부터 한 줄씩 담는다.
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
			for (int i = chats.Count - 1; i >= 0; i--)
			{
				Item item = new Item();
				item.info = chats[i];
				item.row = chats[i].msg;
				chatList.Add(item);
			}
		}
	}
}
