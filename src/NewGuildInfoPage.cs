/*
 * Drives the guild window's info page. Init sets up three tab components and the chat list, and
 * the other public calls forward to the tabs. The chat list creates a fixed set of item views
 * under chatGrid once. It then lets EFUIWrapContent reuse those views, and ChatOnInitializeItem
 * fills each view from the GuildChat data.
 */
using System.Collections.Generic;
using UnityEngine;
using App.UI;

/// <summary>
/// 길드 창의 정보 페이지: 기본 정보 탭, 요정 탭, 랭킹 탭, 길드 채팅 목록.
/// </summary>
public class NewGuildInfoPage : MonoBehaviour
{
	public GameObject BaseInfoTab;
	public GameObject FairyTab;
	public GameObject RankTab;
	public GameObject chatGrid;
	public EFUIWrapContent chatWrap;
	public int nowChatCnt = 0;

	private string lastMid = string.Empty;
	private List<GameObject> chatPrefabPool = new List<GameObject>();

	public void Init()
	{
		BaseInfoTab.GetComponent<NewGuildBaseInfoTab>().Init();
		FairyTab.GetComponent<NewGuildFairyTab>().Init();
		RankTab.GetComponent<NewGuildRankTab>().Init();
		RefreshChatList();
	}

	// 길드 정보가 바뀌면 탭을 다시 채운다
	public void ResetData()
	{
		BaseInfoTab.GetComponent<NewGuildBaseInfoTab>().SetData();
		FairyTab.GetComponent<NewGuildFairyTab>().SetData();
	}

	public void SetEmblem()
	{
		BaseInfoTab.GetComponent<NewGuildBaseInfoTab>().SetEmblem();
	}

	public void SetGuildTitle()
	{
		BaseInfoTab.GetComponent<NewGuildBaseInfoTab>().SetGuildTitle();
	}

	public void RefreshChatList()
	{
		Global.Manager.UI.Data.GuildChat.SetData();
		ChatSetList();
	}

	void ChatSetList()
	{
		GuildChat.ChatList chatList = Global.Manager.UI.Data.GuildChat.chatList;

		// 자원을 반복해서 만들지 않는다.
		if (chatPrefabPool.Count < 1)
		{
			// The first chat entries get data and the remaining views start hidden. This loop runs
			// only while the pool is empty, so later refreshes reuse the same 35 views.
			for (int ii = 0; ii < 35; ii++)
			{
				ChatAllcateIcon(chatList.Count > ii ? chatList[ii] : null);
			}
		}

		chatWrap.onInitializeItem = ChatOnInitializeItem;
		ChatSortList();
	}

	void ChatAllcateIcon(GuildChat.Item item)
	{
		GameObject chatItem = Global.Manager.Resource.LoadUiResource("UI/New Guild/NewGuildChatItem");
		Global.Manager.UI.Util.SetChild(chatGrid, chatItem);

		if (item != null)
		{
			chatItem.GetComponent<NewGuildChatItem>().Init(item);
			chatItem.SetActive(true);
		}
		else
		{
			chatItem.SetActive(false);
		}
		chatPrefabPool.Add(chatItem);
	}

	void ChatOnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		GuildChat.ChatList chatList = Global.Manager.UI.Data.GuildChat.chatList;

		// Real indices at or past the list's end hide the view instead of filling it.
		if (chatList.Count > realIndex)
		{
			go.GetComponent<NewGuildChatItem>().Init(chatList[Mathf.Abs(realIndex)]);
			go.SetActive(true);
		}
		else
		{
			go.SetActive(false);
		}
	}

	void ChatSortList()
	{
		GuildChat.ChatList chatList = Global.Manager.UI.Data.GuildChat.chatList;
		int count = chatList.Count;
		// An empty list returns without touching the wrap, so views from an earlier list keep
		// their state.
		if (count < 1)
		{
			return;
		}

		// 신규 메시지가 없다 - 갱신할 필요가 없다
		if (lastMid == chatList[0].info.mid)
		{
			return;
		}

		// Sets the range to count rows, scrolls back to the top and reinitialises every view.
		// lastMid is stored afterwards so the next call with the same first entry returns early.
		chatWrap.SetMinMaxIndex(chatList.Count);
		chatWrap.ResetClipping();
		chatWrap.SortBasedOnScrollMovement();

		nowChatCnt = count;
		lastMid = chatList[0].info.mid;
	}
}
