/*
 * Draws one guild chat line and wires its clicks. SetMsg resets the nodes, collider and click
 * handlers of a possibly reused object. It then shows either a nickname header, for row 0 of a
 * type-1 message, or the message text coloured by sender or message type. setTime shows a relative
 * time only on row 0. Clicking a header or a join-request line sends a UserSummary request by
 * nickname, and the reply opens the guild user info panel in COMMEND or JOIN mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using App.Net;
using App.Enum;

public class NewGuildChatItem : MonoBehaviour
{
	Dictionary<string, App.UI.UnityNode> nodes;
	App.UI.GuildChat.Item item;
	/// <summary>
	/// Set by SetMsg for row 0 only, and read by setTime.
	/// </summary>
	bool isTimeShow;

	public void Init(App.UI.GuildChat.Item item)
	{
		if (nodes == null)
		{
			nodes = Global.Manager.UI.Util.GetAllChild(this.transform);
		}
		this.item = item;
		SetMsg();
	}

	public void setTime()
	{
		// nodes is null until Init, so setTime does nothing before then.
		if (nodes != null)
		{
			if (isTimeShow)
			{
				nodes["LBTime"].GameObject.SetActive(true);
				// info.date counts milliseconds from 1970-01-01. For example, 86400000 gives
				// 1970-01-02.
				DateTime d = new DateTime(1970, 1, 1).AddMilliseconds(item.info.date);
				DateTime now = Global.Utils.GlobalTime;
				nodes["LBTime"].Label.text = Global.Manager.UI.Util.ConvertTimeToLangShort(now, d);
			}
			else
			{
				nodes["LBTime"].GameObject.SetActive(false);
			}
		}

	}

	void SetMsg()
	{
		UIEventTrigger evt = this.GetComponent<UIEventTrigger>();
		// Reused objects would otherwise keep click handlers and a support handler from an earlier
		// message.
		evt.onClick.Clear();
		UIEventListener.Get(nodes["GOSupportBtn"].GameObject).onClick = null;
		nodes["GONickGrp"].GameObject.SetActive(false);
		nodes["LBMsg"].GameObject.SetActive(false);
		nodes["GOPotionGrp"].GameObject.SetActive(false);

		BoxCollider boxCollider = this.transform.GetComponent<BoxCollider>();
		boxCollider.center = new Vector3(0, 0, 0);
		boxCollider.size = new Vector3(600, 40, 1);

		if (item.rowNum == 0)
		{
			isTimeShow = true;
		}
		else
		{
			isTimeShow = false;
		}

		if(item.rowNum == 0 && item.info.type == 1)
		{
			nodes["GONickName"].Label.text = item.info.nick;
			nodes["GONickGrp"].GameObject.SetActive(true);

			// Headers whose uuid equals the user's GuildUUID get the brown and white colours;
			// others get blue.
			if (Global.Data.User.GuildUUID == item.info.uuid)
			{
				nodes["SPNickBg"].Sprite.color = new Color32(168, 104, 0, 255);
				nodes["GONickName"].Label.color = new Color32(255, 255, 255, 255);
			}
			else
			{
				nodes["SPNickBg"].Sprite.color = new Color32(57, 80, 110, 255);
				nodes["GONickName"].Label.color = new Color32(182, 219, 238, 255);
			}
			EventDelegate yourEvent = new EventDelegate();
			// Bound by method name, so renaming CallUserInfoDetail breaks this click without a
			// compile error.
			yourEvent.Set(this.gameObject.GetComponent<NewGuildChatItem>(), "CallUserInfoDetail");
			evt.onClick.Add(yourEvent);

		}
		else
		{
			nodes["LBMsg"].Label.text = item.row;
			nodes["LBMsg"].GameObject.SetActive(true);
			if(item.info.type == 1)
			{
				// Messages from the user's own nickname are white; others are light blue.
				if (Global.Data.User.Nick == item.info.nick)
				{
					nodes["LBMsg"].Label.color = new Color32(255, 255, 255, 255);
				}
				else
				{
					nodes["LBMsg"].Label.color = new Color32(182, 219, 238, 255);
				}
			}
			else
			{
				// Other message types use green by default. JOIN_REQ lines also become clickable.
				Color32 color = new Color32(194, 255, 135, 255);
				switch (item.info.type)
				{
					case (int)GUILD_MSG_TYPE.MIMIC_REWARD:
						color = new Color32(255, 186, 210, 255);
						break;
					case (int)GUILD_MSG_TYPE.JOIN_REQ:
						color = new Color32(255, 221, 34, 255);
						// Also bound by name, so it must match OpenJoinReqPanel.
						evt.onClick.Add(new EventDelegate(this, "OpenJoinReqPanel"));
						break;
				}
				nodes["LBMsg"].Label.color = color;
			}
		}
		setTime();
	}

	void OpenJoinReqPanel()
	{
		UserSummary.Req req = new UserSummary.Req();
		req.nick = item.info.nick;
		Core.Utils.Singleton<ApiTrans>.Inst.PushSync(req, OnRecv);
	}

	void OnRecv(string result, string reply, ReqBase req)
	{
		// On failure, the result string is used as a text key for the popup body.
		if (result != "success")
		{
			Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[]{
				Global.Manager.UI.Util.UIText("UI_ETC_140"),
				Global.Manager.UI.Util.UIText(result)
			});
			return;
		}

		UserSummary.Ack ack = Core.Utils.NJson.Decode<UserSummary.Ack>(reply);
		// JOIN mode receives item.info, while OnRecvInfo passes the whole item.
		Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.NEW_GUILD_USER_INFO_PANEL,
			new object[] { NewGuildUserInfoPanel.VIEW_TYPE.JOIN, item.info, ack });
	}

	public void CallUserInfoDetail()
	{
		UserSummary.Req req = new UserSummary.Req();
		req.nick = item.info.nick;
		Core.Utils.Singleton<ApiTrans>.Inst.PushSync(req, OnRecvInfo);
	}

	//길드 공개채팅창 - 응원하기 버튼 : 미구현
	void ClickSupportBtn(GameObject go)
	{
		Core.Utils.AppLogger.Info("Click......Support");
	}

	void OnRecvInfo(string result, string reply, ReqBase req)
	{
		if (result != "success")
		{
			// Failures are dropped here, with no popup.
			return;
		}

		UserSummary.Ack ack = Core.Utils.NJson.Decode<UserSummary.Ack>(reply);
		Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.NEW_GUILD_USER_INFO_PANEL,
			new object[] { NewGuildUserInfoPanel.VIEW_TYPE.COMMEND, item, ack });
	}
}
