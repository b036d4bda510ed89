/*
 * Drives a purchase popup for one buff shop item. Init builds the named-node map and binds the
 * close and buy clicks once, stores the Item passed as the first data element, resets the buy
 * groups and calls SetData. SetData first runs CheckEndPanel, which may close the panel when the
 * item can no longer be bought and greys the buy button when diamonds are short, then fills the
 * title, level, description and cost labels. Buying goes through the shared BuffShop data object,
 * whose callback Next reruns SetData. The tutorial methods attach markers to the buy and close
 * buttons, and the close click uses the tutorial scene index to decide what to undo.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using App.Enum;
using App.Net;
using App.UI;
using Core.BigInt;
using Core.Utils;
using Table;
using static Table.Sheet.Shop;
using UnityEngine;

public class BuffShopBuyPanel : TSBasePanel
{
    #region Fields

    /// <summary>
    /// Child nodes of mainPanel looked up by name; filled on the first Init only and reused
    /// afterwards, so the click handlers are bound just once.
    /// </summary>
    private Dictionary<string, UnityNode> nodes;
    /// <summary>
    /// Shop sheet row shown by this panel; its ID indexes the BuffShop data and the sale and event
    /// lookups.
    /// </summary>
    private Item info;
    /// <summary>
    /// Set by the Attach methods; ClickBuyItem and ClickCloseBtn run their tutorial branch once and
    /// then clear it.
    /// </summary>
    private bool bIsTutorial;
    /// <summary>
    /// End time passed to ToLocalTime in ResetEventIcon; zero means nothing is tracked and the
    /// check returns at once.
    /// </summary>
    private long eventEndTime;

    #endregion
    
    #region public
    public override void Init(UI_PANEL panel, object[] data)
    {
        // Only the first Init builds the node map and binds click handlers; later Inits of the
        // reused panel skip this.
        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);
            SetEvent();
        }
        base.Init(panel, data);
        // data[0] must be a shop Item; any other type makes this cast throw InvalidCastException.
        info = (Item)data[0];

        // Start with the buy group shown; CheckEndPanel swaps in the disabled button if diamonds
        // are short.
        nodes["GODisableBuyBtn"].GameObject.SetActive(false);
        nodes["GOBuyGrp"].GameObject.SetActive(true);

        SetData();
    }

    /// <summary>
    /// Called on Init and from every buy callback. CheckEndPanel runs first, and the remaining Set
    /// calls still run after it returns even if it has called EndPanel.
    /// </summary>
    public void SetData()
    {
        CheckEndPanel();
        SetTitle();
        SetLevel();
        SetDesc();
        SetCost();
    }
    #endregion

    #region Event
    private void SetEvent()
    {
        UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
        UIEventListener.Get(nodes["GOBuyBtn"].GameObject).onClick = ClickBuyItem;
    }
    #endregion

    #region SetUI
    /// <summary>
    /// Closes the panel through EndPanel when the item can no longer be bought, and swaps the buy
    /// group for the disabled button when diamonds are below the cost.
    /// </summary>
    private void CheckEndPanel()
    {
        int price = Global.Manager.UI.Data.BuffShop[info.ID].GetPrice();
        float fCost = 0f;
        int cost = 0;

        // Discounted cost: with price 150 and a sale ratio of 20, fCost = 150 * 0.8 = 120; a ratio
        // of zero or below keeps the full price. SetCost repeats the same formula.
        if (Global.Info.SuddenEvents != null)
        {
            int saleRatio = Global.Info.SuddenEvents.GetSaleRatio(SUDDEN_EVENT_SALE_CATEGORY.SHOP, SUDDEN_EVENT_PRICE_TYPE.DIAMOND, info.ID);
            if(saleRatio > 0)
                fCost = price * ((100 - saleRatio) / (float)100);
            else
                fCost = price;
        }
        else
        {
            fCost = price;
        }

        // The cast truncates toward zero, e.g. 149.5 becomes 149.
        cost = (int)fCost;
        App.UI.BuffShop buffData = Global.Manager.UI.Data.BuffShop[info.ID];

        if (info.BuyingCash == (int)ASSET.RUBY)
        {
            // Ruby items are checked only when off cooldown, except ACCOUNT_STAR_UP, which is
            // checked at any time.
            if (buffData.CoolTime() == 0f || info.Type == (int)SHOP_BUFF.ACCOUNT_STAR_UP)
            {
                bool isHavecost = Global.Data.User.Assets[(ASSET)info.BuyingCash].Value >= cost;
                // The party cap is reached when the buff level is at least PartyLv times
                // Shop_AccLv_Condition; e.g. party level 5 with a factor of 2 stops the item at
                // level 10.
                bool condition = buffData.Level >= Global.Data.User.PartyLv * Singleton<TableConst>.Instance.Shop_AccLv_Condition;
                bool isMaxLevel = buffData.Level >= info.Max_Level;
                bool isNull = buffData == null;
                bool isZoro = info.Max_Level == 0;
                // Buyable when below both the party cap and Max_Level, or when Max_Level is 0, and
                // in each case only if the user holds enough of the BuyingCash asset.
                bool canBuy = ((!condition && !isMaxLevel) || isNull || isZoro) && isHavecost;

                // Reaching the party cap closes the panel even when canBuy is true.
                if (condition || !canBuy)
                    EndPanel();
            }
        }

        // This check compares against diamonds, whatever BuyingCash is.
        if (Global.Data.User.Assets[ASSET.DIAMOND].Value < cost)
        {
            nodes["GOBuyGrp"].GameObject.SetActive(false);
            nodes["GODisableBuyBtn"].GameObject.SetActive(true);
        }
            

        // Key 30 closes the panel while its cooldown is running.
        if (info.Key == 30 && buffData.CoolTime() != 0f)
            EndPanel();

        Table.Sheet.Tutorial_New.Item tutorialData2 = Singleton<Manager>.Inst.GenData.TutorialInfoList.Find(2);
        // A time-scale item other than the one targeted by tutorial entry 2 closes at speed 3 when
        // GetTime exceeds Game_Speed_3_Buy_Limit minus its Lifetime; e.g. a limit of 3600 and a
        // lifetime of 1800 close it once GetTime is above 1800.
        if (info.Key != tutorialData2.Type_Target && info.Type == (int)SHOP_BUFF.TIME_SCALE_UP)
        {
            if (Global.Manager.UI.Data.GameSpeed.GetSpeed() == 3)
            {
                float conditionTime = Singleton<TableConst>.Instance.Game_Speed_3_Buy_Limit;
                if (Global.Manager.UI.Data.GameSpeed.GetTime() > conditionTime - info.Lifetime)
                    EndPanel();
            }
        }
    }

    private void SetTitle()
    {
        nodes["LBTitle"].Label.text = info.Name;
    }

    /// <summary>
    /// The level is the shop record's Level when a record exists, otherwise 0, which
    /// GetInfoLevelStr shows with the UI_ETC_106 text.
    /// </summary>
    private void SetLevel()
    {
        Shop shopinfo = Global.Manager.UI.Data.BuffShop[info.ID].BuffShopItem;
        int price = Global.Manager.UI.Data.BuffShop[info.ID].GetPrice();
        int level = 0;
        if (shopinfo != null)
        {
            if (price != -1)
                level = shopinfo.Level;
            else
                level = shopinfo.Level;
        }
        nodes["LBLevel"].Label.text = GetInfoLevelStr(level);
    }

    private void SetDesc()
    {
        // Any exception while formatting is logged; labels set before the failure keep their
        // values.
        try
        {
            Shop shopinfo = Global.Manager.UI.Data.BuffShop[info.ID].BuffShopItem;
            // Brace placeholders in Description choose the path, but the substitution is applied
            // to Description_Popup.
            MatchCollection match = Regex.Matches(info.Description, "{([^}]*)}");
            // The level is clamped to at least 1, so the value is Reward_Init + (level - 1) *
            // Reward_Inc; e.g. init 10, inc 5 and level 3 give 20.
            int level = shopinfo == null ? 1 : shopinfo.Level;
            level = level < 1 ? 1 : level;
            if (match.Count > 0)
            {
                nodes["LBDesc"].Label.text = Global.Utils.ToRichTextFmt(match, info.Description_Popup, info.Reward_Init + (level - 1) * info.Reward_Inc);
            }
            else
            {
                string desc = info.Description_Popup;
                switch ((SHOP_BUFF)info.Type)
                {
                case SHOP_BUFF.TIME_SCALE_UP:
                    // For these IDs, when the record has a non-zero TTL, the speed time is
                    // appended on a new line as a time string.
                    if (info.ID == 12 ||info.ID == 26 || info.ID == 30 || info.ID == 18)
                    {
                        if (shopinfo != null && shopinfo.TTL != 0)
                        {
                            long tttt = (long) Global.Manager.UI.Data.GameSpeed.GetTime();
                            desc = desc + '\n' + Global.Manager.UI.Util.ConvetSecToTimeString(tttt);
                        }
                    }
                    break;

                case SHOP_BUFF.GOLD_BUY:
                    // The gold purchase text ends with the user's current gold in display form.
                    desc += ' ' + Global.Data.User.Assets[ASSET.GOLD].Value.ToDisplay();
                    break;
                }
                nodes["LBDesc"].Label.text = desc;
            }

            GameObject goWarnGrp = nodes["GOWarnGrp"].GameObject;

            // Type 9 shows the warning group with the UI_ETC_298 text; every other type hides it.
            if (info.Type == 9)
            {
                goWarnGrp.SetActive(true);
                nodes["LBWarnDesc"].Label.text = Singleton<Manager>.Inst.Data.pUIText.Items["UI_ETC_298"].Text;
            }
            else
            {
                goWarnGrp.SetActive(false);
            }
        }
        catch (System.Exception e)
        {
            DebugX.LogWarning(e);
        }
    }


    /// <summary>
    /// Uses the same discount and truncation as CheckEndPanel. Once a capped item (Max_Level
    /// non-zero) reaches its cap it shows "-" instead of a price, and it writes the same string to
    /// both the normal and the disabled cost labels.
    /// </summary>
    private void SetCost()
    {
        Shop shopinfo = Global.Manager.UI.Data.BuffShop[info.ID].BuffShopItem;
        int price = Global.Manager.UI.Data.BuffShop[info.ID].GetPrice();
        float fCost = 0f;
        int cost = 0;

        if(Global.Info.SuddenEvents != null)
        {
            int saleRatio = Global.Info.SuddenEvents.GetSaleRatio(SUDDEN_EVENT_SALE_CATEGORY.SHOP, SUDDEN_EVENT_PRICE_TYPE.DIAMOND, info.ID);
            if(saleRatio > 0)
                fCost = price * ((100 - saleRatio) / (float)100);
            else
                fCost = price;
        }
        else
        {
            fCost = price;
        }

        cost = (int)fCost;

        bool isMaxLevel = shopinfo != null && shopinfo.Level >= info.Max_Level && info.Max_Level != 0;
        string strPrice =  isMaxLevel ? "-" : cost.ToString("n0");

        nodes["LBCost"].Label.text = strPrice ;
        nodes["LBDisableCost"].Label.text = strPrice ;
    }

    /// <summary>
    /// Time-scale items get an empty string, gold purchases get stage gold times Shop_Par, and the
    /// rest get the UI_Character_004 text plus the level, or UI_ETC_106 when the level is 0.
    /// </summary>
    private string GetInfoLevelStr(int level)
    {
        string str = string.Empty;
        switch ((SHOP_BUFF)info.Type)
        {
        case SHOP_BUFF.TIME_SCALE_UP:
            break;

        case SHOP_BUFF.GOLD_BUY:
            str = (Global.Manager.Battle.Scenario.StageGainGolds() * info.Shop_Par).ToDisplay();
            break;

        default:
            if (level > 0)
                str = Singleton<Manager>.Inst.Data.pUIText.Items["UI_Character_004"].Text + ' ' + level;
            else
                str = Singleton<Manager>.Inst.Data.pUIText.Items["UI_ETC_106"].Text;
            break;
        }
        return str;
    }
    #endregion

    #region Buy Item
    /// <summary>
    /// The purchase is requested first; Next refreshes the panel whenever the callback fires.
    /// </summary>
    private void ClickBuyItem(GameObject go)
    {
        Global.Manager.UI.Data.BuffShop.BuyGoodsByAsset(info.ID, Next);

        // In tutorial scene 5 the first buy hides the marker, shows the disabled button and
        // unbinds the buy click so it cannot repeat, then moves to scene 6 and clears tutorial 2.
        // ClickCloseBtn rebinds the click in scene 6.
        if (bIsTutorial && Global.Manager.UI.Panel.GetSceneIndex() == 5)
        {
            bIsTutorial = false;
            nodes["GOBuyBtn"].transform.Find("TutorialSpeedBuy").gameObject.SetActive(false);
            nodes["GODisableBuyBtn"].GameObject.SetActive(true);
            nodes["GOBuyGrp"].GameObject.SetActive(false);
            UIEventListener.Get(nodes["GOBuyBtn"].GameObject).onClick = null;
            Global.Manager.UI.Panel.TutorialNextScene(6);
            Global.Manager.UI.Panel.ClearTutorial(2);
        }
    }

    /// <summary>
    /// Refreshes the panel whatever isSuccess is.
    /// </summary>
    protected void Next(bool isSuccess)
    {
        SetData();
    }
    #endregion

    #region Event Icon
    /// <summary>
    /// Shows the event icon when a goods event exists for this ID and stores the TICKET end time
    /// for Update to watch. With no event it hides the icon and leaves eventEndTime at zero.
    /// </summary>
    private void SetEventIcon()
    {
        eventEndTime = 0;
        Table.Sheet.Event.Item eventInfo = Global.Info.Events.GetEvent(SHOP_EVENT.GOODS, info.ID);
        if (eventInfo == null)
        {
            nodes["GOEventIcon"].GameObject.SetActive(false);
            return;
        }
        nodes["GOEventIcon"].GameObject.SetActive(true);

        eventEndTime = Global.Info.Events.GetEventEndTime(SHOP_EVENT.TICKET, info.ID);
    }

    /// <summary>
    /// Once the local time is past the end time, it hides the icon and recomputes the cost labels.
    /// </summary>
    private void ResetEventIcon()
    {
        if (eventEndTime == 0)
            return;

        System.DateTime endDate = Global.Utils.ToLocalTime(eventEndTime);
        System.DateTime curDate = Global.Utils.ToLocalTime();

        if (System.DateTime.Compare(curDate, endDate) > 0)
        {
            nodes["GOEventIcon"].GameObject.SetActive(false);
            SetCost();
        }
    }
    #endregion

    #region Update
    public void Update()
    {
        ResetEventIcon();
    }
    #endregion

    #region Tutorial
    /// <summary>
    /// Enters tutorial mode: it shows the TutorialSpeedBuy child, parents goAttach under it, hides
    /// the disabled button and raises the buy button's tutorial depth.
    /// </summary>
    public void AttachBuffItemBuy(GameObject goAttach)
    {
        bIsTutorial = true;
        nodes["GOBuyBtn"].transform.Find("TutorialSpeedBuy").gameObject.SetActive(true);
        Global.Manager.UI.Util.SetChild(nodes["GOBuyBtn"].transform.Find("TutorialSpeedBuy").gameObject, goAttach);
        nodes["GODisableBuyBtn"].GameObject.SetActive(false);
        Global.Manager.UI.Panel.ChangeTutorialDepthSorting(nodes["GOBuyBtn"].GameObject, true);
    }

    /// <summary>
    /// Parents goAttach under the close button's TutorialClose child; ClickCloseBtn hides it again
    /// in scene 6.
    /// </summary>
    public void AttachBuffClose(GameObject goAttach)
    {
        bIsTutorial = true;
        nodes["GOCloseBtn"].transform.Find("TutorialClose").gameObject.SetActive(true);
        Global.Manager.UI.Util.SetChild(nodes["GOCloseBtn"].transform.Find("TutorialClose").gameObject, goAttach);
    }

    /// <summary>
    /// In tutorial scene 6 it rebinds the buy click removed by ClickBuyItem and hides the close
    /// marker. In other scenes it hides the buy marker and restores its depth. The panel closes in
    /// every case.
    /// </summary>
    public override void ClickCloseBtn(GameObject go)
    {
        if (bIsTutorial)
        {
            bIsTutorial = false;
            if (Global.Manager.UI.Panel.GetSceneIndex() == 6)
            {
                UIEventListener.Get(nodes["GOBuyBtn"].GameObject).onClick = ClickBuyItem;
                nodes["GOCloseBtn"].transform.Find("TutorialClose").gameObject.SetActive(false);
            }
            else
            {
                nodes["GOBuyBtn"].transform.Find("TutorialSpeedBuy").gameObject.SetActive(false);
                Global.Manager.UI.Panel.ChangeTutorialDepthSorting(nodes["GOBuyBtn"].GameObject, false);
            }
        }

        EndPanel();
    }
    #endregion 
}
