/*
 * Renders one row of guild chat from an App.UI.GuildChat.Item and opens a user info panel for its
 * sender. Init caches the child nodes and stores the item. SetMsg then uses the user-message label
 * for info.type 1 and the system label for every other type, and sets their colours. Time labels
 * turn info.date, counted in milliseconds since 1970-01-01, into text relative to
 * Global.Utils.GlobalTime. OpenJoinReqPanel and CallUserInfoDetail request the sender's summary by
 * nickname and open NEW_GUILD_USER_INFO_PANEL in the JOIN or COMMEND view from the reply.
 */
using System;
using System.Collections.Generic;
using Core.BigInt;
using Core.Utils;
using UnityEngine;

public class ChatItem : MonoBehaviour
{
	private Dictionary<string, App.UI.UnityNode> nodes;
	private App.UI.GuildChat.Item item;

	public void Init(App.UI.GuildChat.Item item)
	{
		if (this.nodes == null)
		{
			this.nodes = Global.Manager.UI.Util.GetAllChild(base.transform);
		}
		this.item = item;
		this.SetMsg();
	}

	/// <summary>
	/// Does nothing before the first Init, because nodes is only built there.
	/// </summary>
	public void Reset()
	{
		if (this.nodes != null)
		{
			this.nodes["GONickGrp"].GameObject.SetActive(false);
			this.nodes["LBMsg"].GameObject.SetActive(false);
			this.nodes["LBMsgSystem"].GameObject.SetActive(false);
			this.nodes["LBTime"].GameObject.SetActive(false);
		}
	}

	public void setTime()
	{
		if (this.nodes != null)
		{
			this.nodes["LBTime"].GameObject.SetActive(true);
			// For example, a date of 86400000 gives 1970-01-02 00:00, which the label then shows
			// relative to GlobalTime.
			DateTime dateTime = new DateTime(1970, 1, 1).AddMilliseconds((double)this.item.info.date);
			DateTime globalTime = Global.Utils.GlobalTime;
			this.nodes["LBTime"].Label.text = Global.Manager.UI.Util.ConvertTimeToLangShort(globalTime, dateTime, true, true);
		}
	}

	private void SetMsg()
	{
		UIEventTrigger component = base.GetComponent<UIEventTrigger>();
		// Cleared on every call so that a reused row does not keep click handlers added for a
		// previous item.
		component.onClick.Clear();
		this.nodes["GONickGrp"].GameObject.SetActive(false);
		this.nodes["LBMsg"].GameObject.SetActive(false);
		this.nodes["LBMsgSystem"].GameObject.SetActive(false);
		// The time label shows only for rows with a non-empty rowPlus; for user messages it is
		// also shown on rowNum 1.
		if (string.IsNullOrEmpty(this.item.rowPlus))
		{
			this.nodes["LBTime"].GameObject.SetActive(false);
		}
		else
		{
			this.nodes["LBTime"].GameObject.SetActive(true);
		}
		BoxCollider boxCollider = base.transform.GetComponent<BoxCollider>();
		// A fixed collider, 1200 by 40 and centred on the row, whatever the text length.
		boxCollider.center = new Vector3(0f, 0f, 0f);
		boxCollider.size = new Vector3(1200f, 40f, 1f);
		DateTime dateTime = new DateTime(1970, 1, 1).AddMilliseconds((double)this.item.info.date);
		DateTime globalTime = Global.Utils.GlobalTime;
		this.nodes["LBTime"].Label.text = Global.Manager.UI.Util.ConvertTimeToLangShort(globalTime, dateTime, true, true);
		if (this.item.info.type == 1)
		{
			this.nodes["GONickName"].Label.text = this.item.info.nick;
			// Only row 1 of an item shows the nickname group.
			if (this.item.rowNum == 1)
			{
				this.nodes["GONickGrp"].GameObject.SetActive(true);
				this.nodes["LBTime"].GameObject.SetActive(true);
			}
			// The nickname badge uses different colours when the item's uuid equals the user's
			// GuildUUID.
			if (Global.Data.User.GuildUUID == this.item.info.uuid)
			{
				this.nodes["SPNickBg"].Sprite.color = new Color32(168, 104, 0, 255);
				this.nodes["GONickName"].Label.color = new Color32(255, 255, 255, 255);
			}
			else
			{
				this.nodes["SPNickBg"].Sprite.color = new Color32(57, 80, 110, 255);
				this.nodes["GONickName"].Label.color = new Color32(182, 219, 238, 255);
			}
			this.nodes["LBMsg"].Label.text = this.item.row + this.item.rowPlus;
			this.nodes["LBMsg"].GameObject.SetActive(true);
			if (this.item.info.type == 1)
			{
				// The message colour depends on whether the sender's nick matches the user's own
				// Nick.
				if (Global.Data.User.Nick == this.item.info.nick)
				{
					this.nodes["LBMsg"].Label.color = new Color32(255, 255, 255, 255);
				}
				else
				{
					this.nodes["LBMsg"].Label.color = new Color32(182, 219, 238, 255);
				}
			}
			else
			{
				Color32 color = new Color32(194, 255, 135, 255);
				switch ((App.Enum.GUILD_MSG_TYPE)this.item.info.type)
				{
				case App.Enum.GUILD_MSG_TYPE.MIMIC_REWARD:
					color = new Color32(255, 186, 210, 255);
					break;
				case App.Enum.GUILD_MSG_TYPE.JOIN_REQ:
					color = new Color32(255, 221, 34, 255);
					break;
				}
				this.nodes["LBMsg"].Label.color = color;
				EventDelegate eventDelegate = new EventDelegate();
				eventDelegate.Set(base.gameObject.GetComponent<NewGuildChatItem>(), "CallUserInfoDetail");
				component.onClick.Add(eventDelegate);
			}
		}
		else
		{
			this.nodes["LBMsgSystem"].Label.text = this.item.row + this.item.rowPlus;
			this.nodes["LBMsgSystem"].GameObject.SetActive(true);
			Color32 color2 = new Color32(194, 255, 135, 255);
			// System rows use a default colour; MIMIC_REWARD and JOIN_REQ types get colours of
			// their own.
			switch ((App.Enum.GUILD_MSG_TYPE)this.item.info.type)
			{
			case App.Enum.GUILD_MSG_TYPE.MIMIC_REWARD:
				color2 = new Color32(255, 186, 210, 255);
				break;
			case App.Enum.GUILD_MSG_TYPE.JOIN_REQ:
				color2 = new Color32(255, 221, 34, 255);
				break;
			}
			this.nodes["LBMsgSystem"].Label.color = color2;
		}
	}

	private void OpenJoinReqPanel()
	{
		App.Net.UserSummary.Req param = new App.Net.UserSummary.Req
		{
			nick = this.item.info.nick
		};
		Singleton<App.Net.ApiTrans>.Inst.PushSync(param, new App.Net.OnNetRecv(this.OnRecv));
	}

	/// <summary>
	/// On failure this shows POPUP_PANEL with a title text and the result string looked up as a UI
	/// text key. On success it opens the JOIN view with item.info and the decoded summary.
	/// </summary>
	private void OnRecv(string result, string reply, App.Net.ReqBase req)
	{
		if (result != "success")
		{
			Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[]
			{
				Global.Manager.UI.Util.UIText("UI_ETC_140"),
				Global.Manager.UI.Util.UIText(result)
			});
			return;
		}
		App.Net.UserSummary.Ack ack = NJson.Decode<App.Net.UserSummary.Ack>(reply);
		Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.NEW_GUILD_USER_INFO_PANEL, new object[]
		{
			NewGuildUserInfoPanel.VIEW_TYPE.JOIN,
			this.item.info,
			ack
		});
	}

	public void CallUserInfoDetail()
	{
		App.Net.UserSummary.Req param = new App.Net.UserSummary.Req
		{
			nick = this.item.info.nick
		};
		Singleton<App.Net.ApiTrans>.Inst.PushSync(param, new App.Net.OnNetRecv(this.OnRecvInfo));
	}

	private void ClickSupportBtn(GameObject go)
	{
		// Only writes a log line; nothing else happens on this click.
		AppLogger.Info("Click......Support", new object[0]);
	}

	/// <summary>
	/// Failures are ignored silently. On success the whole item, not just item.info, is passed with
	/// the COMMEND view.
	/// </summary>
	private void OnRecvInfo(string result, string reply, App.Net.ReqBase req)
	{
		if (result != "success")
		{
			return;
		}
		App.Net.UserSummary.Ack ack = NJson.Decode<App.Net.UserSummary.Ack>(reply);
		Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.NEW_GUILD_USER_INFO_PANEL, new object[]
		{
			NewGuildUserInfoPanel.VIEW_TYPE.COMMEND,
			this.item,
			ack
		});
	}
}
