/*
 * Shows one reward entry of the golden pig event and lets the player buy it with event tickets.
 * Init caches the child nodes and wires the click handler on first use, then SetInfo fills the
 * icon, the count labels and the button state from the current reward data. A click sends a
 * reward-get request with the reward index. On success the response updates the user's event asset
 * and buy count, shows the reward panel and refreshes the event panel; failure codes become
 * popups. The box count comes from an EventGoldenPigBasePanel on the parent object.
 */
using System.Collections.Generic;
using UnityEngine;
using App.Net;
using App.UI;
using Core.BigInt;

using App.Enum;
using Core.Utils;

public class EventRewardItem : MonoBehaviour
{
    public GameObject goRewardBtn;
    public GameObject goNoTicket;
    public GameObject goComplete;
    
    /// <summary>
    /// Set only on the first Init call; later calls keep the first parent even if another one is
    /// passed.
    /// </summary>
    private GameObject goParent;

    /// <summary>
    /// Maps child names to nodes, built on the first Init; until then it is null, so SetInfo before
    /// Init would throw.
    /// </summary>
    private Dictionary<string, UnityNode> nodes = null;

    // data
    EventGoldenPigBasePanel.EventRewardItemData rewardData;

    /// <summary>
    /// Returns -1 while no reward data is held, for example after ClearData.
    /// </summary>
    public int idx {
        get
        {
            if(rewardData == null)
            {
                return -1;
            }
            return rewardData.idx;
        }
    }

    /// <summary>
    /// When data is already held, the passed reward is ignored and the existing data is shown
    /// again; call ClearData or SetData first to show a different reward.
    /// </summary>
    public void Init(EventGoldenPigBasePanel.EventRewardItemData reward, GameObject parent)
    {
        if(goParent == null)
        {
            goParent = parent;
        }
        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);
            // Runs inside the nodes guard, so the click handler is wired only on the first Init.
            SetEvent();
        }

        if(rewardData == null)
        {
            rewardData = reward;
            SetInfo();
        }
        else
        {
            SetInfo();
        }
    }

    public void ClearData()
    {
        rewardData = null;
    }

    /// <summary>
    /// Replaces the data without refreshing the view; call SetInfo afterwards to show it.
    /// </summary>
    public void SetData(EventGoldenPigBasePanel.EventRewardItemData reward)
    {
        rewardData = reward;
    }

    public void SetInfo()
    {
        SetIcon();
        SetRewardCount();
        SetButton();
    }

    private void SetIcon()
    {
        switch (rewardData.type)
        {
            case (int)REWARD_TYPE.STONE:
            case (int)REWARD_TYPE.DIAMOND:
            case (int)REWARD_TYPE.GOLD:
            case (int)REWARD_TYPE.CHARACTER:
            case (int)REWARD_TYPE.DUNGEON_TICKET:
            case (int)REWARD_TYPE.PVP_COIN:
            case (int)REWARD_TYPE.SHOP_BUFF:
            case (int)REWARD_TYPE.COSTUME:
                break;
            case (int)REWARD_TYPE.ARMS:
                int grade = Singleton<Table.Manager>.Inst.Data.pArms.Items[rewardData.value].Grade;
                break;
            case (int)REWARD_TYPE.ARMS_BOX:
                // Only arms boxes change the icon, taking atlas and sprite from ArmsBoxDesc keyed
                // by rewardData.value; other types keep whatever icon the prefab has.
                nodes["SPItemIcon"].Sprite.atlas = Global.Manager.UI.Data.AtlasPool.Get(Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[rewardData.value].Icon_Atlas);
                string spriteName = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[rewardData.value].Icon_Sprite;
                nodes["SPItemIcon"].Sprite.spriteName = spriteName;
                break;
        }
      
    }

    private void SetRewardCount()
    {
        string strCount = string.Empty;
        string LBLimit = string.Empty;
        switch (rewardData.type)
        {
            case (int)REWARD_TYPE.STONE:
            case (int)REWARD_TYPE.DIAMOND:
            case (int)REWARD_TYPE.GOLD:
            case (int)REWARD_TYPE.PVP_TICKET:
            case (int)REWARD_TYPE.PVP_COIN:
                nodes["LBUnit"].GameObject.SetActive(false);
                nodes["LBLimit"].GameObject.SetActive(true);
                // Currency types show the current count through BigInteger display formatting,
                // after a cast to long.
                strCount = new BigInteger((long)rewardData.currCount).ToDisplay(false);
                nodes["LBLimit"].Label.text = strCount;
                break;
            case (int)REWARD_TYPE.ARMS:
            case (int)REWARD_TYPE.DUNGEON_TICKET:
            case (int)REWARD_TYPE.ARMS_BOX:
                nodes["LBUnit"].GameObject.SetActive(true);
                nodes["LBLimit"].GameObject.SetActive(true);
                EventGoldenPigBasePanel go = goParent.GetComponent<EventGoldenPigBasePanel>();
                if(go != null)
                {
                    // The box count comes from the parent's reward table row for this index; "0"
                    // is shown when the parent component or the row is missing, and a count of 5
                    // shows as "X 5".
                    Table.Sheet.GoldenPigEvent_Reward.Item rewardTableInfo = go.GetRewardTableInfo(rewardData.idx);
                    if(rewardTableInfo != null)
                    {
                        strCount = rewardTableInfo.RewardArmBoxCnt.ToString();
                    }
                    else
                    {
                        strCount = "0";
                    }
                }
                else
                {
                    strCount = "0";
                }
                nodes["LBUnit"].Label.text = "X " + strCount;
                
                LBLimit = Global.Manager.UI.Util.UIText("UI_GOLDEN_PIG_03");
                // Arguments are maxCount, currCount and maxCount as slots 0, 1 and 2; which of
                // them appear depends on the localized text.
                LBLimit = string.Format(LBLimit, rewardData.maxCount, rewardData.currCount, rewardData.maxCount);
                nodes["LBLimit"].Label.text = LBLimit;
                break;
            case (int)REWARD_TYPE.CHARACTER:
            case (int)REWARD_TYPE.COSTUME:
                nodes["LBUnit"].GameObject.SetActive(false);
                nodes["LBLimit"].GameObject.SetActive(true);
                nodes["LBLimit"].Label.text = "1";
                break;
            // Shop buffs hide both labels; characters and costumes always show "1".
            case (int)REWARD_TYPE.SHOP_BUFF:
                nodes["LBUnit"].GameObject.SetActive(false);
                nodes["LBLimit"].GameObject.SetActive(false);
                break;
        }
            
        
    }

    private void SetButton()
    {// 티켓보유 >> 판매가격
        // The price check comes before the sold-out check, so a sold-out reward the player cannot
        // afford shows the no-ticket state. With price 10 and 8 tickets, the no-ticket view shows
        // "10"; with 12 tickets and currCount below maxCount, the buy button shows "10".
        int haveTicket = System.Convert.ToInt32(Global.Data.User.GoldenPigEvent.remain.value);
        
        if (rewardData.price > haveTicket)
        {
            goRewardBtn.SetActive(false);
            goNoTicket.SetActive(true);

            UILabel goldenPigTicketPrice = goNoTicket.transform.Find("LBPrice").GetComponent<UILabel>();

            goldenPigTicketPrice.text = rewardData.price.ToString();

            goComplete.SetActive(false);
            
        }
        else if (rewardData.currCount >= rewardData.maxCount)
        {
            goRewardBtn.SetActive(false);
            goNoTicket.SetActive(false);
            goComplete.SetActive(true);
        }
        else
        {
            goRewardBtn.SetActive(true);
            UILabel goldenPigTicketPrice = goRewardBtn.transform.Find("LBPrice").GetComponent<UILabel>();

            goldenPigTicketPrice.text = rewardData.price.ToString();
            goNoTicket.SetActive(false);
            goComplete.SetActive(false);
        }
        
        
    }

    void SetEvent()
    {
        UIEventListener.Get(goRewardBtn).onClick = ClickRewardBtn;
    }

    private void ClickRewardBtn(GameObject go)
    {
        // Only indexes above zero send a request; otherwise the click does nothing.
        if (rewardData.idx > 0)
        {
            Singleton<ApiTrans>.Inst.Push(
                    new GoldenPigEventRewardGet.Req(rewardData.idx),
                    GoldenPigEventRewardResp);
        }
        
    }

    /// <summary>
    /// A result other than "success" is thrown, so the catch block can map the server code to a
    /// popup.
    /// </summary>
    protected void GoldenPigEventRewardResp(string result, string reply, ReqBase reqBase)
    {
        try
        {
            if (result != "success") 
            {
                throw new System.Exception(result);
            }

            if (result == "success")
            {
                GoldenPigEventRewardGet.Ack ack = NJson.Decode<GoldenPigEventRewardGet.Ack> (reply);

                // User data is updated before the panels, so the refresh shows the new ticket
                // count and buy count.
                Global.Data.User.SetGoldenPigEventInfoAsset(ack.remain.idx, ack.remain.cost, ack.remain.value);
                Global.Data.User.SetGoldenPigEventRewardBuyCount(ack.index, ack.buycount); //rewardIndex, buyCount
                Global.Manager.UI.Panel.ShowPanel(UI_PANEL.GAME_EVENT_GOLDENPIG_REWARD_PANEL, new object[] { ack.rewardarmbox });
                Global.Manager.UI.Panel.RefreshGoldPigEvent();
            }
        }
        catch (System.Exception e)
        {
            if (e.Message == "__over_limit_reward") 
            {
                Global.Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL, new object[] {
                    Global.Manager.UI.Util.UIText ("UI_ETC_140"),
                    Global.Manager.UI.Util.UIText ("UI_GOLDEN_PIG_07")
                });
            }
            else if(e.Message == "__not_enough_asset")
            {
                Global.Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL, new object[] {
                    Global.Manager.UI.Util.UIText ("UI_ETC_140"),
                    Global.Manager.UI.Util.UIText ("UI_GOLDEN_PIG_08")
                });
            }
            else if(e.Message == "__time_end")
            {
                // When the event has ended, the event panel is closed before the popup is shown.
                Global.Manager.UI.Panel.ClosePanel(UI_PANEL.GAME_EVENT_GOLDENPIG_PANEL);
                Global.Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL, new object[] {
                    Global.Manager.UI.Util.UIText ("UI_ETC_140"),
                    Global.Manager.UI.Util.UIText ("UI_GOLDEN_PIG_06")
                });
            }

            // Every failure is logged, including those that already showed a popup; unknown codes
            // are only logged.
            AppLogger.OnException(e, false);
        }
    }
}
