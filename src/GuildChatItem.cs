/*
 * Draws one row of a guild chat message and wires its click actions. Init builds the child-node
 * lookup once, stores the item and calls SetMsg. SetMsg resets the row's visuals, collider and
 * click handlers, then picks a layout from the row index and the message type. Clicking a nickname
 * header row sends a user summary request by nick through the ApiTrans queue. OnRecvInfo then
 * opens the guild user info panel with the decoded reply.
 */
using UnityEngine;
using System.Collections.Generic;

using App.UI;
using App.Net;
using static App.Const;
using App.Enum;
using Core.BigInt;

using Core.Utils;

public class GuildChatItem : MonoBehaviour {
    /// <summary>
    /// Child nodes keyed by name; built only on the first Init, so later calls with another item
    /// reuse it.
    /// </summary>
    private Dictionary<string, UnityNode> nodes;
    
    private App.UI.GuildChat.Item item;

    public void Init(App.UI.GuildChat.Item item) {
        if(nodes == null) {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);
        }

        this.item = item;
        SetMsg();
    }


    private void SetMsg() {
        UIEventTrigger trigger = GetComponent<UIEventTrigger>();

        // Init can run again on the same object with another item, so handlers from the previous
        // row are removed before new ones are bound; otherwise a plain row would still open user
        // info or fire the support button.
        trigger.onClick.Clear();
        UIEventListener.Get(nodes["GOSupportBtn"].GameObject).onClick = null;
        
        nodes["GONickGrp"].GameObject.SetActive(false);
        nodes["LBMsg"].GameObject.SetActive(false);
        nodes["GOPotionGrp"].GameObject.SetActive(false);
        // The collider is reset to the full 330x40 size every time; only POTION_HELP rows 1 and 2
        // narrow it below.
        BoxCollider col = transform.GetComponent<BoxCollider>();
        col.center = new Vector3(0f, 0f, 0f);
        col.size = new Vector3(330f, 40f, 1f);

        // Row 0 of a NORMAL message is the nickname header; its later rows fall to the last branch
        // and show item.row.
        if(item.rowNum == 0 && item.info.type == (int)GUILD_MSG_TYPE.NORMAL) {
            nodes["GONickName"].Label.text = item.info.nick;
            
            nodes["GONickGrp"].GameObject.SetActive(true);

            // The header takes the alternate color pair when the user's GuildUUID equals the
            // message's uuid.
            if(Global.Data.User.GuildUUID == item.info.uuid) {
                nodes["SPNickBg"].Sprite.color = new Color32(168, 104, 0, 255);
                nodes["GONickName"].Label.color = new Color32(255, 255, 255, 255);
            }
            else {
                nodes["SPNickBg"].Sprite.color = new Color32(57, 80, 110, 255);
                nodes["GONickName"].Label.color = new Color32(182, 219, 238, 255);
            }

            // EventDelegate binds by method name, so CallUserInfoDetail must stay public and keep
            // this exact name.
            trigger.onClick.Add(new EventDelegate(gameObject.GetComponent<GuildChatItem>(), "CallUserInfoDetail"));

            
        }
        else if(item.info.type == (int)GUILD_MSG_TYPE.POTION_HELP) {
            if(item.rowNum == 0) {
                nodes["GOPotionGrp"].GameObject.SetActive(true);

                UIEventListener.Get(nodes["GOSupportBtn"].GameObject).onClick = ClickSupportBtn;
            }
            else {
                // The collider becomes 220 wide, centered at -55, so it spans -165 to 55 instead
                // of -165 to 165.
                if(item.rowNum == 1 || item.rowNum == 2) {
                    col.center = new Vector3(-55f, 0f, 0f);
                    col.size = new Vector3(220f, 40f, 1f);
                }

                nodes["LBMsg"].GameObject.SetActive(true);
                nodes["LBMsg"].Label.text = string.Empty;
            }
        }
        else {
            // Reached by non-header rows of NORMAL messages and by every row of the remaining
            // types.
            nodes["LBMsg"].Label.text = item.row;
            nodes["LBMsg"].GameObject.SetActive(true);

            if(item.info.type == (int)GUILD_MSG_TYPE.NORMAL) {
                // Body text compares nick here, while the header above compares uuid.
                if(Global.Data.User.Nick == item.info.nick) {
                    nodes["LBMsg"].Label.color = new Color32(255, 255, 255, 255);
                }
                else {
                    nodes["LBMsg"].Label.color = new Color32(182, 219, 238, 255);
                }
            }
            else {
                // Default for every other type; only MIMIC_REWARD and JOIN_REQ override it.
                Color32 color = new Color32(194, 255, 135, 255);

                switch((GUILD_MSG_TYPE)item.info.type) {
                    case GUILD_MSG_TYPE.MIMIC_REWARD: {
                            color = new Color32(255, 186, 210, 255);
                            break;
                        }
                    case GUILD_MSG_TYPE.JOIN_REQ: {
                            color = new Color32(255, 221, 34, 255);
                            break;
                        }
                }

                nodes["LBMsg"].Label.color = color;
            }
        }
    }

    private void OpenJoinReqPanel() {
        UserSummary.Req pReq = new UserSummary.Req();
        pReq.nick = item.info.nick;

        Singleton<ApiTrans>.Inst.PushSync(pReq, OnRecv);
    }

    /// <summary>
    /// On failure, shows a popup that uses the result string as a UI text key.
    /// </summary>
    private void OnRecv(string result, string reply, ReqBase req) {
        if(result != "success") {
            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL, new object[] { Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText(result) });
            return;
        }

    	UserSummary.Ack pAck = NJson.Decode<UserSummary.Ack>(reply);
        Global.Manager.UI.Panel.ShowPanel(UI_PANEL.GUILD_USER_INFO_PANEL, new object[] { GuildUserInfoPanel.VIEW_TYPE.JOIN, item.info, pAck });
    }

    public void CallUserInfoDetail() {
        UserSummary.Req pReq = new UserSummary.Req();
        pReq.nick = item.info.nick;

        Singleton<ApiTrans>.Inst.PushSync(pReq, OnRecvInfo);
    }

    private void ClickSupportBtn(GameObject go) {
        AppLogger.Info("Click......Support");
    }

    /// <summary>
    /// Failures are dropped silently. The whole item is passed on, not just item.info.
    /// </summary>
    private void OnRecvInfo(string result, string reply, ReqBase req) {
        if(result != "success") {
            return;
        }

        UserSummary.Ack pAck = NJson.Decode<UserSummary.Ack>(reply);
        Global.Manager.UI.Panel.ShowPanel(UI_PANEL.GUILD_USER_INFO_PANEL, new object[] { GuildUserInfoPanel.VIEW_TYPE.COMMEND, item, pAck });
    }
}
