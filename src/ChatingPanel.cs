/*
 * Drives the guild chat window on the main screen. Init gathers named children and wires buttons
 * once, hides both groups, and builds a fixed pool of 35 ChatItem rows under the grid, which the
 * wrap content recycles through OnInitializeItem. The state field records which group is showing,
 * while the button handlers pass visibility changes to MainPanel. SortList re-lays the wrap only
 * when the newest message id differs from the last one laid out.
 */
using System.Collections.Generic;
using UnityEngine;
using App.Enum;
using App.UI;

/// <summary>
/// 메인 화면의 길드 채팅 창. 열린 창(채팅 목록과 입력)과 작은 창 두 모양이 있다.
/// 메인 화면 버튼들을 치우고 보이는 일은 MainPanel 이 한다 (ChatBtnClick, ChatMiniBtnClick, CloseChat).
/// </summary>
public class ChatingPanel : BasePanel
{
	public GameObject grid;
	public EFUIWrapContent wrap;
	public int nowChatCnt;

	// 0: 닫힘, 1: 작은 창, 2: 열린 창
	public int state;

	/// <summary>
	/// Children looked up by name; stays null until the first Init fills it.
	/// </summary>
	private Dictionary<string, UnityNode> nodes;
	/// <summary>
	/// Pre-built chat rows under the grid, filled once and not emptied in this class.
	/// </summary>
	private List<GameObject> prefabPool = new List<GameObject>();
	/// <summary>
	/// mid of the newest chat at the last layout; empty until the first SortList that finds
	/// messages.
	/// </summary>
	private string lastMid = string.Empty;

	public override void Init(UI_PANEL panel, params object[] data)
	{
		// Only the first Init collects nodes and attaches click handlers; later Inits reuse them
		// and just reset state and visibility.
		if (nodes == null)
		{
			nodes = Global.Manager.UI.Util.GetAllChild(transform);
			SetEvent();
		}
		base.Init(panel, data);

		state = 0;
		nodes["GOChatGrp"].GameObject.SetActive(false);
		nodes["GOMiniGrp"].GameObject.SetActive(false);
		SetList();
	}

	void SetEvent()
	{
		UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
		UIEventListener.Get(nodes["GOMiniBtn"].GameObject).onClick = ClickMiniBtn;
		UIEventListener.Get(nodes["GOMiniGrp"].GameObject).onClick = ClickMiniGrp;
		UIEventListener.Get(nodes["GOSendBtn"].GameObject).onClick = ClickSendBtn;
	}

	public void ShowGuildChatPanel(bool isBtnClick)
	{
		state = 2;
		nodes["GOMiniGrp"].GameObject.SetActive(false);
		nodes["GOChatGrp"].GameObject.SetActive(true);
		// Rebuilds the row list from guild data, then re-lays the wrap only if a newer message
		// arrived.
		RefreshChatList();
	}

	public void ShowGuildChatMiniPanel(bool show)
	{
		state = show ? 1 : 0;
		nodes["GOChatGrp"].GameObject.SetActive(false);
		nodes["GOMiniGrp"].GameObject.SetActive(show);
	}

	public override void ClickCloseBtn(GameObject go)
	{
		state = 0;
		MainPanel mainPanel = GetMainPanel();
		if (mainPanel != null)
			mainPanel.CloseChat();
		EndPanel(true);
	}

	void ClickMiniBtn(GameObject go)
	{
		MainPanel mainPanel = GetMainPanel();
		if (mainPanel != null)
			mainPanel.ChatMiniBtnClick();
	}

	void ClickMiniGrp(GameObject go)
	{
		MainPanel mainPanel = GetMainPanel();
		if (mainPanel != null)
			mainPanel.ChatBtnClick(true);
	}

	void ClickSendBtn(GameObject go)
	{
		UIInput input = nodes["GOChatInput"].transform.GetComponent<UIInput>();
		// Empty input sends nothing; otherwise the text goes to the guild and the box is cleared.
		if (input.value.Length < 1)
			return;

		Global.Data.Guild.SendChat(input.value);
		input.value = string.Empty;
	}

	MainPanel GetMainPanel()
	{
		// Null when no main panel is registered, so the click handlers then skip the MainPanel
		// call.
		if (!Global.Manager.UI.Panel.Control.ContainsKey(UI_PANEL.MAIN_PANEL))
			return null;
		return (MainPanel)Global.Manager.UI.Panel.Control[UI_PANEL.MAIN_PANEL];
	}

	public void RefreshChatList()
	{
		Global.Manager.UI.Data.GuildChat.SetData();
		SortList();
	}

	void SetList()
	{
		GuildChat.ChatList chatList = Global.Manager.UI.Data.GuildChat.chatList;

		// 자원을 반복해서 만들지 않는다.
		if (prefabPool.Count < 1)
		{
			// Exactly 35 rows are made whatever the chat count; rows past the count start
			// inactive, so 10 rows of chat give 10 active and 25 hidden objects.
			for (int i = 0; i < 35; i++)
			{
				AllcateIcon(chatList.Count > i ? chatList[i] : null);
			}
		}

		wrap.onInitializeItem = OnInitializeItem;
		SortList();
	}

	void AllcateIcon(GuildChat.Item item)
	{
		GameObject go = Global.Manager.Resource.LoadUiResource("UI/ChatItem");
		Global.Manager.UI.Util.SetChild(grid, go);

		if (item != null)
		{
			go.GetComponent<ChatItem>().Init(item);
			go.SetActive(true);
		}
		else
		{
			go.SetActive(false);
		}
		prefabPool.Add(go);
	}

	void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		GuildChat.ChatList chatList = Global.Manager.UI.Data.GuildChat.chatList;

		if (chatList.Count > realIndex)
		{
			// Index 0 is the newest row, since GuildChat builds its list newest first.
			go.GetComponent<ChatItem>().Init(chatList[Mathf.Abs(realIndex)]);
			go.SetActive(true);
		}
		else
		{
			go.SetActive(false);
		}
	}

	void SortList()
	{
		GuildChat.ChatList chatList = Global.Manager.UI.Data.GuildChat.chatList;
		int count = chatList.Count;
		if (count < 1)
		{
			return;
		}

		// 신규 메시지가 없다 - 갱신할 필요가 없다
		if (lastMid == chatList[0].info.mid)
		{
			return;
		}

		// The index range is set to the current row count before the visible items are re-laid.
		wrap.SetMinMaxIndex(count);
		wrap.ResetClipping();
		wrap.SortBasedOnScrollMovement();

		// Row count, where each user text message counts as two rows.
		nowChatCnt = count;
		lastMid = chatList[0].info.mid;
	}
}
