/*
 * Slide-out guild chat side panel on the main screen. SetData switches between a join/create view
 * (NEWBIE, JOINGUILD) and a member view with candy display and chat (MASTER, NORMAL). Chat lines
 * come from shared GuildChat data and are shown through a pool of 35 reused rows in an
 * EFUIWrapContent, which calls OnInitializeItem to bind a row to a list index. SortList only
 * re-lays the list when the newest message id changes. A polling coroutine requests candy values
 * every 10 seconds while the user is in a guild, and isCandyUpdating stops requests from
 * overlapping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using App.Data;
using App.Enum;
using App.Net;
using App.UI;
using Core.BigInt;
using Core.Utils;
using static Table.Sheet.GuildCandy;
using UnityEngine;

public class GuildChatingPanel : VerticalBasePanel
{
	/// <summary>
	/// NEWBIE and JOINGUILD show the join view, MASTER and NORMAL the member view. Only JOINGUILD
	/// enables join/create, since NEWBIE shows them covered. Only MASTER gets the message button.
	/// </summary>
	public enum STATE
	{
		NEWBIE,
		JOINGUILD,
		MASTER,
		NORMAL
	}

	private Dictionary<string, UnityNode> nodes;

	private bool isOpen;

	private GameObject guildMimic;

	private GameObject adviceMimic;

	public UnityEngine.GameObject AnchorPivotObject;

	public GameObject grid;

	public EFUIWrapContent wrap;

	private List<GameObject> prefabPool;

	public GuildChatingPanel.STATE eState;

	/// <summary>
	/// Chat count recorded at the last relayout in SortList.
	/// </summary>
	public int nowChatCnt;

	public bool isFristOpen;

	/// <summary>
	/// mid of chatList[0] at the last relayout; starts empty, so the first non-empty list is always
	/// laid out.
	/// </summary>
	public string lastMid = string.Empty;

	/// <summary>
	/// True from the MimicCandy request until RecvMimiCandy runs.
	/// </summary>
	private bool isCandyUpdating;

	public bool IsOpen
	{
		get
		{
			return this.isOpen;
		}
	}

	public override void Init(UI_PANEL panel, object[] data)
	{
		if (this.nodes == null)
		{
			this.nodes = Global.Manager.UI.Util.GetAllChild(base.transform);
			this.SetEvent();
			this.prefabPool = new List<GameObject>();
			this.grid = this.nodes["GOItemGrid"].GameObject;
			this.wrap = this.nodes["GOItemGrid"].transform.GetComponent<EFUIWrapContent>();
		}
		base.Init(panel, data);
		// Each Init resets the state to JOINGUILD, whatever eState held before.
		this.eState = GuildChatingPanel.STATE.JOINGUILD;
		this.SetScreenResolution(this.AnchorPivotObject);
		this.SetData();
		this.SetList();
	}

	protected override void SetScreenResolution(GameObject AnchorPivotObject)
	{
		if (Global.IsIPhoneX())
		{
			// On iPhone X the open button and the chat tween's target both shift left by the same
			// offset.
			this.nodes["GOOpenBtn"].transform.localPosition = new Vector3(-200f - Global.IPhoneXOffset, 0f, 0f);
			this.nodes["GOChatPanel"].GameObject.GetComponent<TweenPosition>().to.x = -360f - Global.IPhoneXOffset;
		}
	}

	private void SetData()
	{
		if (this.eState == GuildChatingPanel.STATE.NEWBIE || this.eState == GuildChatingPanel.STATE.JOINGUILD)
		{
			this.SetJoinerPanel();
			this.SetBtn();
		}
		else
		{
			this.SetMemberPanel();
			this.SetMsgBtn();
		}
	}

	private void SetEvent()
	{
		UIEventListener.Get(this.nodes["GOOpenBtn"].GameObject).onClick = new UIEventListener.VoidDelegate(this.ClickChatOpenBtn);
		UIEventListener.Get(this.nodes["GOGuildInfoBtn"].GameObject).onClick = new UIEventListener.VoidDelegate(this.ClickGuildInfoBtn);
		UIEventListener.Get(this.nodes["GOCharacterGrp"].GameObject).onClick = new UIEventListener.VoidDelegate(this.ClickCandyInfoBtn);
		UIEventListener.Get(this.nodes["GOGuildRaidBtn"].GameObject).onClick = new UIEventListener.VoidDelegate(this.ClickRaidBtn);
	}

	private void SetMsgBtn()
	{
		if (this.eState == GuildChatingPanel.STATE.MASTER)
		{
			this.nodes["GOMsgBtn"].GameObject.SetActive(true);
			UIEventListener.Get(this.nodes["GOMsgBtn"].GameObject).onClick = new UIEventListener.VoidDelegate(this.ClickMsgBtn);
		}
		else
		{
			this.nodes["GOMsgBtn"].GameObject.SetActive(false);
			UIEventListener.Get(this.nodes["GOMsgBtn"].GameObject).onClick = null;
		}
	}

	private void SetBtn()
	{
		if (this.eState == GuildChatingPanel.STATE.JOINGUILD)
		{
			this.nodes["GOGuildJoinBtn"].transform.Find("Cover").gameObject.SetActive(false);
			this.nodes["GOGuildCreateBtn"].transform.Find("Cover").gameObject.SetActive(false);
			UIEventListener.Get(this.nodes["GOGuildJoinBtn"].GameObject).onClick = new UIEventListener.VoidDelegate(this.ClickGuildJoinBtn);
			UIEventListener.Get(this.nodes["GOGuildCreateBtn"].GameObject).onClick = new UIEventListener.VoidDelegate(this.ClickGuildCreateBtn);
		}
		else
		{
			this.nodes["GOGuildJoinBtn"].transform.Find("Cover").gameObject.SetActive(true);
			this.nodes["GOGuildCreateBtn"].transform.Find("Cover").gameObject.SetActive(true);
			UIEventListener.Get(this.nodes["GOGuildJoinBtn"].GameObject).onClick = null;
			UIEventListener.Get(this.nodes["GOGuildCreateBtn"].GameObject).onClick = null;
		}
	}

	private void ClickChatOpenBtn(GameObject go)
	{
		// isOpen flips before SetData and before the callback, so both see the new state; other
		// handlers call this with null to toggle the panel.
		this.isOpen = !this.isOpen;
		this.SetData();
		MainPanel mainPanel = (MainPanel)Global.Manager.UI.Panel.Control[UI_PANEL.MAIN_PANEL];
		// The slide tween waits until the main panel has updated its bottom menu and runs the
		// callback.
		mainPanel.ShowBotMenuBtn(this.isOpen, delegate
		{
			if (this.isOpen)
			{
				// On opening, new messages are laid out and the notify badge is cleared.
				this.SortList();
				this.SetGuildNotify(false);
				this.nodes["GOChatPanel"].TweenPosition.PlayForward();
				this.nodes["GOOpenArrow"].transform.rotation = new Quaternion(0f, 0f, 180f, 0f);
				this.nodes["GOOpenArrow"].transform.localPosition = new Vector3(0f, 0f, 0f);
			}
			else
			{
				this.nodes["GOChatPanel"].TweenPosition.PlayReverse();
				this.nodes["GOOpenArrow"].transform.rotation = new Quaternion(0f, 0f, 0f, 0f);
				this.nodes["GOOpenArrow"].transform.localPosition = new Vector3(0f, 0f, 0f);
			}
		});
	}

	private void ClickGuildInfoBtn(GameObject go)
	{
		this.ClickChatOpenBtn(null);
		Global.Data.Guild.Visible = true;
		Global.Manager.UI.Panel.ShowPanel(UI_PANEL.GUILD_PANEL, null);
	}

	private void ClickCandyInfoBtn(GameObject go)
	{
		Global.Data.Guild.MimicJoins(new App.Data.Guild.OnRecv(this.OnRecvMimiJoins));
	}

	private void ClickRaidBtn(GameObject go)
	{
	}

	private void OnRecvMimiJoins(Exception error, ReqBase req)
	{
		try
		{
			if (error != null)
			{
				throw error;
			}
			// An error from the request or the panel call shows a popup whose body is the UI text
			// looked up by the exception message.
			Global.Manager.UI.Panel.ShowPanel(UI_PANEL.NEW_GUILD_REWARD_INFO_PANEL, null);
		}
		catch (Exception ex)
		{
			Global.Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL, new object[]
			{
				Global.Manager.UI.Util.UIText("UI_ETC_140"),
				Global.Manager.UI.Util.UIText(ex.Message)
			});
		}
	}

	private void ClickMsgBtn(GameObject go)
	{
		Global.Manager.UI.Panel.ShowPanel(UI_PANEL.NEW_GUILD_MSG_PANEL, null);
	}

	private void SetMemberPanel()
	{
		this.nodes["GOTitleGrp"].GameObject.SetActive(false);
		this.nodes["GOAdviceGrp"].GameObject.SetActive(false);
		this.nodes["GOJoinGrp"].GameObject.SetActive(false);
		this.nodes["GOCandyDisplayGrp"].GameObject.SetActive(true);
		this.nodes["GOMsgBtnGrp"].GameObject.SetActive(true);
		this.nodes["GOChatingGrp"].GameObject.SetActive(true);
	}

	private void SetJoinerPanel()
	{
		this.nodes["GOCandyDisplayGrp"].GameObject.SetActive(false);
		this.nodes["GOMsgBtnGrp"].GameObject.SetActive(false);
		this.nodes["GOChatingGrp"].GameObject.SetActive(false);
		this.nodes["GOTitleGrp"].GameObject.SetActive(true);
		this.nodes["GOAdviceGrp"].GameObject.SetActive(true);
		this.nodes["GOJoinGrp"].GameObject.SetActive(true);
	}

	private void ClickGuildCreateBtn(GameObject go)
	{
		this.ClickChatOpenBtn(null);
		Global.Manager.UI.Panel.ShowPanel(UI_PANEL.NEW_GUILD_CREATE_PANEL, new object[]
		{
			GuildCreatePanel.PANEL_TYPE.CREATE
		});
	}

	private void ClickGuildJoinBtn(GameObject go)
	{
		// The chat panel toggles and the join panel opens only after the find request succeeds; on
		// error the chat panel stays as it is.
		Global.Data.Guild.FindFirst(string.Empty, new App.Data.Guild.OnRecv(this.RecvGuildFind));
	}

	private void RecvGuildFind(Exception error, AckBase pAck = null)
	{
		try
		{
			if (error != null)
			{
				throw error;
			}
			this.ClickChatOpenBtn(null);
			Global.Manager.UI.Panel.ShowPanel(UI_PANEL.NEW_GUILD_JOIN_PANEL, null);
		}
		catch (Exception ex)
		{
			Global.Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL, new object[]
			{
				Global.Manager.UI.Util.UIText("UI_ETC_140"),
				Global.Manager.UI.Util.UIText(ex.Message)
			});
		}
	}

	public void SendChatEnter()
	{
		string text = this.nodes["LBGuildChat"].Label.text;
		// Empty text is ignored; after sending, the input field's value is cleared.
		if (text.Length < 1)
		{
			return;
		}
		Global.Data.Guild.SendChat(text);
		this.nodes["GOGuildChatInput"].transform.GetComponent<UIInput>().value = string.Empty;
	}

	public void SetGuildInOutEvt(GUILD_MEM_GRD grade)
	{
		// The badge is set for every grade; QUIT closes an open panel, other grades rebuild the
		// view.
		this.SetGuildNotify(true);
		if (grade == GUILD_MEM_GRD.QUIT)
		{
			if (this.isOpen)
			{
				this.ClickChatOpenBtn(null);
			}
		}
		else
		{
			this.SetData();
		}
	}

	public void SetGuildNotify(bool sw)
	{
		this.nodes["GONotify"].GameObject.SetActive(sw);
	}

	private void SetCandyInfo()
	{
		// Candy table entries fill labels LBCandy1, LBCandy2 and so on in enumeration order; a key
		// missing from the user's candy map shows 0.
		Dictionary<int, Item>.Enumerator enumerator = Singleton<Table.Manager>.Inst.Data.pGuildCandy.Items.GetEnumerator();
		// The user's own entry in joins is found by matching uuid to GuildUUID.
		App.Net.Guild.Join join = Global.Data.Guild.Data.joins.Find((App.Net.Guild.Join x) => x.uuid == Global.Data.User.GuildUUID);
		int num = 1;
		while (enumerator.MoveNext())
		{
			int key = enumerator.Current.Key;
			float presentValue;
			if (join.candy != null && join.candy.ContainsKey(key))
			{
				presentValue = join.candy[key];
			}
			else
			{
				presentValue = 0f;
			}
			this.nodes["LBCandy" + num++].Label.text = new BigInteger(presentValue).ToString("n0");
		}
		// Disposed by hand because the enumerator is walked with MoveNext instead of foreach.
		enumerator.Dispose();
	}

	public void RefreshChatList()
	{
		Global.Manager.UI.Data.GuildChat.SetData();
		this.SortList();
	}

	private void SetList()
	{
		GuildChat.ChatList chatList = Global.Manager.UI.Data.GuildChat.chatList;
		if (this.prefabPool.Count < 1)
		{
			// The pool is filled once with 35 rows; with 12 messages, 12 rows are bound and 23 are
			// created hidden.
			for (int i = 0; i < 35; i++)
			{
				if (chatList.Count > i)
				{
					this.AllcateIcon(chatList[i]);
				}
				else
				{
					this.AllcateIcon(null);
				}
			}
		}
		// After the callback is set, the wrap asks OnInitializeItem to bind each visible row as it
		// sorts.
		this.wrap.onInitializeItem = new EFUIWrapContent.OnInitializeItem(this.OnInitializeItem);
		this.wrap.SortBasedOnScrollMovement();
		this.SortList();
	}

	private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		GuildChat.ChatList chatList = Global.Manager.UI.Data.GuildChat.chatList;
		if (chatList.Count > realIndex)
		{
			GuildChat.Item item = chatList[Mathf.Abs(realIndex)];
			GuildChatItem component = go.GetComponent<GuildChatItem>();
			component.Init(item);
			go.SetActive(true);
			UIEventTrigger component2 = go.GetComponent<UIEventTrigger>();
			// Rows are reused for different messages, so old handlers are cleared; only type 2
			// messages get the OpenJoinReqPanel handler.
			component2.onClick.Clear();
			if (item.info.type == 2)
			{
				EventDelegate eventDelegate = new EventDelegate();
				eventDelegate.Set(go.GetComponent<GuildChatItem>(), "OpenJoinReqPanel");
				component2.onClick.Add(eventDelegate);
			}
		}
		else
		{
			go.SetActive(false);
		}
	}

	private void AllcateIcon(GuildChat.Item item)
	{
		GameObject gameObject = Global.Manager.Resource.LoadUiResource("UI/Guild/GuildChatItem", true);
		Global.Manager.UI.Util.SetChild(this.grid, gameObject, -1);
		GuildChatItem component = gameObject.GetComponent<GuildChatItem>();
		UIEventTrigger component2 = gameObject.GetComponent<UIEventTrigger>();
		if (item != null)
		{
			component.Init(item);
			gameObject.SetActive(true);
		}
		else
		{
			gameObject.SetActive(false);
		}
		if (item != null && item.info.type == 2)
		{
			EventDelegate eventDelegate = new EventDelegate();
			eventDelegate.Set(gameObject.GetComponent<GuildChatItem>(), "OpenJoinReqPanel");
			component2.onClick.Add(eventDelegate);
		}
		this.prefabPool.Add(gameObject);
	}

	private void SortList()
	{
		GuildChat.ChatList chatList = Global.Manager.UI.Data.GuildChat.chatList;
		int count = chatList.Count;
		// An empty list leaves the layout untouched.
		if (count < 1)
		{
			return;
		}
		// Relayout is keyed to the mid at index 0: if it matches the last laid-out mid, nothing is
		// done.
		if (this.lastMid == chatList[0].info.mid)
		{
			return;
		}
		// The count bounds the wrap's scroll range to the message count before clipping and rows
		// are reset.
		this.wrap.SetMinMaxIndex(chatList.Count);
		this.wrap.ResetClipping();
		this.wrap.SortBasedOnScrollMovement();
		this.nowChatCnt = count;
		this.lastMid = chatList[0].info.mid;
	}

	private void RecvMimiCandy(Exception ex, ReqBase req)
	{
		// The guild panel's candy cost refreshes only if that panel is active, and the candy
		// labels only while the chat panel is open.
		if (Global.Manager.UI.Panel.IsActivePanel(UI_PANEL.GUILD_PANEL) != UI_PANEL.NONE)
		{
			Global.Manager.UI.Panel.loadedPanel[UI_PANEL.GUILD_PANEL].GetComponent<GuildPanel>().SetCandyCost();
		}
		if (this.isOpen)
		{
			this.SetCandyInfo();
		}
		// Cleared after every response so the next poll can send again.
		this.isCandyUpdating = false;
	}

	private IEnumerator IEUpdateMimicCandy()
	{
		for (;;)
		{
			// Sends a request every 10 seconds only when Guild is non-zero, GuildUUID is non-empty
			// and no request is pending; the loop runs until the coroutine is stopped.
			if (Global.Data.User.Guild != 0L && !(Global.Data.User.GuildUUID == string.Empty) && !this.isCandyUpdating)
			{
				this.isCandyUpdating = true;
				Global.Data.Guild.MimicCandy(new App.Data.Guild.OnRecv(this.RecvMimiCandy));
			}
			yield return new WaitForSeconds(10f);
		}
	}
}
