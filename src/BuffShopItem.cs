/*
 * Shows one row of the buff shop list, reading its Item and live state from the shared BuffShop
 * data by array index. Init stores the index, resets the flags and calls SetData. For a free
 * NOT_BUY item SetData shows only the goodnight button; otherwise it chooses which button groups
 * are visible (on sale, sold out, regen timer, ad) and sets the event, sale and sudden-event
 * icons. Buy clicks open the buy panel, start an ad purchase or open the goodnight panel, and
 * isJob drops clicks until the ad callback Next runs. Update ticks the cooldown label, and the row
 * reinitialises itself when the cooldown ends.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using App.Enum;
using App.Net;
using Core.BigInt;
using Core.Utils;
using Table;
using static Table.Sheet.Shop;
using UnityEngine;

public class BuffShopItem : MonoBehaviour
{
    #region public field
    /// <summary>
    /// Ad button background shown when the button is usable; goAdBtnBgDisable is its counterpart,
    /// and SetBtnActive always sets the two opposite to each other.
    /// </summary>
    public GameObject goAdBtnBgEnable;
    public GameObject goAdBtnBgDisable;
    #endregion

    #region privaie field
    /// <summary>
    /// Besides indexing BuffShop data, idx is passed as the ID to sale, event and purchase calls
    /// and compared with fixed values in SetBtn and Next.
    /// </summary>
    private int idx; // array idx
    private Item info; // 버프 상점 상품 정보
    private UILabel timer;
    /// <summary>
    /// Set when the regen group is shown for an item still on cooldown; Update then calls RunTimer
    /// every frame.
    /// </summary>
    private bool isTimer;
    /// <summary>
    /// While set, Update calls IsLoadedAd every frame; Init clears it.
    /// </summary>
    private bool isAD;
    /// <summary>
    /// Set when an ad purchase starts and cleared at the end of Next, so BtnClick ignores clicks in
    /// between.
    /// </summary>
    private bool isJob; // 상품 입력중
    private bool bIsTutorial;
    #endregion

    /// <summary>
    /// Filled in Awake, so Init and every label method must run after Awake.
    /// </summary>
    private Dictionary<string, App.UI.UnityNode> nodes;
    /// <summary>
    /// Non-zero once SetEventIcon finds a goods event; Update then checks its expiry every frame.
    /// </summary>
    private long eventEndTime;

    #region public
    public int GetBuffItemIndex()
    {
        return idx;
    }

    #endregion

    #region Monobehavior
    public void Awake()
    {
        nodes = Global.Manager.UI.Util.GetAllChild(transform);
    }

    public void Update()
    {
        if (isTimer)
            RunTimer();

        if (isAD)
            IsLoadedAd();

        if (eventEndTime != 0)
            ResetEventIcon();
    }

    #endregion

    #region SetUI
    /// <summary>
    /// Also the reset path: RunTimer calls this when the cooldown ends, which clears the timer, ad
    /// and event state before SetData sets them again as needed.
    /// </summary>
    public void Init(int idx)
    {
        this.idx = idx;
        info = Global.Manager.UI.Data.BuffShop[idx].Info;
        isTimer = false;
        isAD =false ;
        eventEndTime = 0;
        SetData();
    }

    public void SetData()
    {
        SetInfo();
        // A free NOT_BUY item shows only the goodnight button and skips price, event and sale
        // setup.
        if (info.BuyingCash == (int)ASSET.FREE && info.Type == (int)SHOP_BUFF.NOT_BUY)
        {
            SetGoodnightBtn();
        }
        else
        {
            SetBtn();
            SetBtnActive();
            SetEventIcon();
            SetSaleIcon();
            SetSuddenEventIcon();
        }
    }

    private void SetInfo()
    {
        UILabel lbTitle = nodes["LBTitle"].Label;
        UISprite buffIcon = nodes["SPBuffIcon"].Sprite;
        UILabel lbLvlInfo = nodes["LBLvlInfo"].Label;
        UILabel lbDesc = nodes["LBBuffDesc"].Label;
        lbTitle.text = info.Name;
        Shop shopinfo = Global.Manager.UI.Data.BuffShop[idx].BuffShopItem;
        int price = Global.Manager.UI.Data.BuffShop[idx].GetPrice();
        int level = 0;
        buffIcon.spriteName = info.Icon_Name;
        // The level stays 0 when the item has no shop record.
        if (shopinfo != null)
        {
            if (price != -1)
                level = shopinfo.Level;
            else
                level = shopinfo.Level;
        }
        lbLvlInfo.text = GetInfoLevelStr(level);
        // The raw description is set first, so it stays on screen if the formatting below throws.
        lbDesc.text = info.Description;
        // 설명부분 {} 안에있는부분 스트링 포맷처리 
        try
        {
            MatchCollection match = Regex.Matches(info.Description, "{([^}]*)}");
            // A level of 0 counts as 1 here, so the value is Reward_Init + (vlevel - 1) *
            // Reward_Inc; e.g. 100, 20 and level 4 give 160.
            int vlevel = (level > 0 ? level : 1);
            if (match.Count > 0)
                lbDesc.text = Global.Utils.ToRichTextFmt(match, info.Description,
                    info.Reward_Init + ((vlevel - 1) * info.Reward_Inc));
            else
                lbDesc.text = info.Description;
        }
        catch (System.Exception e)
        {
            DebugX.LogWarning(e);
        }
    }

    /// <summary>
    /// Time-scale and NOT_BUY items get no level text, gold purchases show stage gold times
    /// Shop_Par, and the rest show the level or the UI_ETC_106 text when the level is 0.
    /// </summary>
    private string GetInfoLevelStr(int level)
    {
        string str = string.Empty;
        switch (info.Type)
        {
        case (int)SHOP_BUFF.TIME_SCALE_UP:
            break;

        case (int)SHOP_BUFF.GOLD_BUY:
            str = (Global.Manager.Battle.Scenario.StageGainGolds() * info.Shop_Par).ToDisplay();
            break;
        case (int)SHOP_BUFF.NOT_BUY:
            str = string.Empty;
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

    /// <summary>
    /// The local info is the shop record and shadows the field, so this.info is the sheet row
    /// throughout this method.
    /// </summary>
    private void SetBtn()
    {
        Transform tfRegenBtnGrp = nodes["GORegenBtnGrp"].transform;

        Shop info = Global.Manager.UI.Data.BuffShop[idx].BuffShopItem;
        int price = Global.Manager.UI.Data.BuffShop[idx].GetPrice();
        float fCost = 0f;
        int cost = 0;

        // For index 16 fCost stays 0 and the shown price is 0. Other indices apply the
        // sudden-event discount using idx as the ID; e.g. price 200 at 25% gives 150.
        if(idx != 16)
        {
            if(Global.Info.SuddenEvents != null)
            {
                int saleRatio = Global.Info.SuddenEvents.GetSaleRatio(SUDDEN_EVENT_SALE_CATEGORY.SHOP, SUDDEN_EVENT_PRICE_TYPE.DIAMOND, idx);
                if(saleRatio > 0)
                    fCost = price * ((100 - saleRatio) / (float)100);
                else
                    fCost = price;
            }
            else
            {
                fCost = price;
            }
        }

        cost = (int)fCost;
        
        // A capped item (Max_Level non-zero) at its cap shows "-" and the UI_ETC_048 title instead
        // of the price and UI_Shop_008.
        bool isMaxLevel = info != null && info.Level >= this.info.Max_Level && this.info.Max_Level != 0;
        string strPrice = isMaxLevel ? "-" : cost.ToString("n0");
        string strBtnTitle = isMaxLevel ? Singleton<Manager>.Inst.Data.pUIText.Items["UI_ETC_048"].Text : Singleton<Manager>.Inst.Data.pUIText.Items["UI_Shop_008"].Text;

        UILabel lbBtnSaleTitle = nodes["LBSaleCost"].Label;
        UILabel lbBtnSaleTitle2 = nodes["LBSaleTitle"].Label;
        lbBtnSaleTitle2.text = Singleton<Manager>.Inst.Data.pUIText.Items["UI_ArmShop_004"].Text;
        lbBtnSaleTitle.text = strPrice;
        UILabel lbBtnSoldOutTitle = nodes["LBSolodOutTitle"].Label;
        UILabel lbBtnSoldOutCost = nodes["LBSoldOutCost"].Label;

        UILabel lbBtnRegenTitle = nodes["LBRegeonTitle"].Label;
        // The Time child of the regen group is the label RunTimer writes to.
        timer = tfRegenBtnGrp.Find("Time").GetComponent<UILabel>();

        // AD
        UILabel lbADtitle = nodes["LBADTitle"].Label;

        lbBtnSoldOutTitle.text = strBtnTitle;
        lbBtnSoldOutCost.text = strPrice;
        lbBtnRegenTitle.text = Singleton<Manager>.Inst.Data.pUIText.Items["UI_Shop_007"].Text;
        lbADtitle.text = Singleton<Manager>.Inst.Data.pUIText.Items["UI_ETC_047"].Text;

        // All three buttons share BtnClick, which branches on the clicked object's name, so these
        // GameObject names must match its cases.
        UIEventListener.Get(nodes["GOBuyBtnGrp"].GameObject).onClick = BtnClick;
        UIEventListener.Get(nodes["GOADBuyBtnGrp"].GameObject).onClick = BtnClick;
        UIEventListener.Get(nodes["GONotBuyBtnGrp"].GameObject).onClick = BtnClick;
    }

    /// <summary>
    /// Hides every group, then runs its checks in order. A branch that returns skips the rest,
    /// including the regen timer step at the end.
    /// </summary>
    private void SetBtnActive()
    {
        GameObject goOnSaleBtnGrp = nodes["GOOnSaleBtnGrp"].GameObject;
        GameObject goSoldOutBtnGrp = nodes["GOSoldOutBtnGrp"].GameObject;
        GameObject goRegenBtnGrp = nodes["GORegenBtnGrp"].GameObject;
        GameObject goADBtnGrp = nodes["GOADGrp"].GameObject;
        GameObject goNotBuyBtnGrp = nodes["GONotBuyGrp"].GameObject;

        goOnSaleBtnGrp.SetActive(false);
        goSoldOutBtnGrp.SetActive(false);
        goRegenBtnGrp.SetActive(false);
        goADBtnGrp.SetActive(false);
        goNotBuyBtnGrp.SetActive(false);
        
        App.UI.BuffShop buffData = Global.Manager.UI.Data.BuffShop[idx];

        // ID 13 stops its timer here; the regen step below can start it again.
        if(buffData.Info.ID == 13)
        {
            isTimer =false;
        }

        int price = Global.Manager.UI.Data.BuffShop[idx].GetPrice();
        float fCost = 0f;
        int cost = 0;

        if(Global.Info.SuddenEvents != null)
        {
            int saleRatio = Global.Info.SuddenEvents.GetSaleRatio(SUDDEN_EVENT_SALE_CATEGORY.SHOP, SUDDEN_EVENT_PRICE_TYPE.DIAMOND, buffData.Info.ID);
            if(saleRatio > 0)
                fCost = price * ((100 - saleRatio) / (float)100);
            else
                fCost = price;
        }
        else
        {
            fCost = price;
        }

        cost = ( int) fCost;
        
        // When the cost is positive and the user holds less of the BuyingCash asset, only the
        // sold-out group is shown.
        if (cost > 0)
        {
            bool isHavecost = Global.Data.User.Assets[(ASSET)info.BuyingCash].Value >= cost;
            if (!isHavecost)
            {
                goSoldOutBtnGrp.SetActive(true);
                return;
            }
        }

        // An ad-paid speed item during a speed period shows the ad group with the disabled look,
        // its click unbound and its UIButton disabled.
        if (info.Type == (int)SHOP_BUFF.TIME_SCALE_UP && info.BuyingCash == (int)ASSET.AD && Global.Manager.UI.Data.GameSpeed.IsPeriodSpd())
        {
            UIEventListener.Get(nodes["GOADBuyBtnGrp"].GameObject).onClick = null;
            goADBtnGrp.SetActive(true);

            // AD 버튼 활성화/비활성화 상태 설정
            // true : goAdBtnBgEnable / false : goAdBtnBgDisable
            goAdBtnBgEnable.SetActive(false);
            goAdBtnBgDisable.SetActive(true);

            // AD 버튼 기능 비활성화
            nodes["GOADBuyBtnGrp"].GameObject.GetComponent<UIButton>().isEnabled = false;
            return;
        }

        // Ruby items off cooldown, or ACCOUNT_STAR_UP at any time, start as sold out and switch to
        // on sale when buyable.
        if (info.BuyingCash == (int)ASSET.RUBY && (buffData.CoolTime() == 0f || info.Type == (int)SHOP_BUFF.ACCOUNT_STAR_UP))
        {
            bool condition = buffData.Level >= Global.Data.User.PartyLv * Singleton<TableConst>.Instance.Shop_AccLv_Condition;
            bool isMaxLevel = buffData.Level >= info.Max_Level;
            bool isNull = buffData == null;
            bool isZoro = info.Max_Level == 0;
            // Max_Level 0 makes the item buyable even when the party cap is reached.
            bool canBuy = ((!condition && !isMaxLevel) || isNull|| isZoro);

            goSoldOutBtnGrp.SetActive(true);               
            
            // The title names the next party level, e.g. party level 7 shows 8.
            if (condition)
                nodes["LBSolodOutTitle"].Label.text = Singleton<Manager>.Inst.Data.pUIText.Items["UI_ETC_001"].Text + " : " + Singleton<Manager>.Inst.Data.pUIText.Items["UI_Character_004"].Text +  (Global.Data.User.PartyLv + 1);

            if (canBuy) 
            {
                goSoldOutBtnGrp.SetActive(false);
                goOnSaleBtnGrp.SetActive(true);
            }
        }
        else if (info.ID == 12)
        {
            // 호출타임
            float conditionTime = Singleton<TableConst>.Instance.Game_Speed_3_Buy_Limit;
            // ID 12 is on sale while its cooldown is at most Game_Speed_3_Buy_Limit minus
            // Lifetime; e.g. a limit of 3600 and a lifetime of 1800 allow it up to 1800.
            if (buffData.CoolTime() <= (conditionTime - info.Lifetime))
            {
                goSoldOutBtnGrp.SetActive(false);
                goOnSaleBtnGrp.SetActive(true);
            }
            else
            {
                goSoldOutBtnGrp.SetActive(true);
            }
            return;
        }
        else if (buffData == null || buffData.CoolTime() == 0)
        {
            // Other items off cooldown, or without buff data, show the ad group with the enabled
            // look and a working button.
            goADBtnGrp.SetActive(true);
            // AD 버튼 활성화/비활성화 상태 설정
            // true : goAdBtnBgEnable / false : goAdBtnBgDisable
            goAdBtnBgEnable.SetActive(true);
            goAdBtnBgDisable.SetActive(false);

            // AD 버튼 기능 활성화
            nodes["GOADBuyBtnGrp"].GameObject.GetComponent<UIButton>().isEnabled = true;
        }

        // Items with a table cooldown that is still running also show the regen group and start
        // the per-frame timer, alongside any group chosen above.
        if (buffData != null && info.Cooltime > 0)
        {
            if (buffData.CoolTime() > 0)
            {
                isTimer = true;
                goRegenBtnGrp.SetActive(true);
            }            
        }
    }

    /// <summary>
    /// For GOLD_BUY the record's CoolTime is treated as an end time, and the current seconds are
    /// subtracted. At zero or below the row is reinitialised, and the label shows a zero time.
    /// </summary>
    private void RunTimer()
    {
        App.UI.BuffShop buffData = Global.Manager.UI.Data.BuffShop[idx];
        long t = (long) Global.Manager.UI.Data.BuffShop[idx].BuffShopItem.CoolTime;
        if(buffData.Info.Type == (int)SHOP_BUFF.GOLD_BUY)
            t -= Global.Utils.Secs();

        if (t <= 0)
        {
            t = 0;
            Init(idx);
        }
        string s = Global.Manager.UI.Util.ConvetSecToTimeString(t);
        timer.text = s;
    }

    /// <summary>
    /// Unbinds the ad click and shows a cover over the ad button.
    /// </summary>
    private void IsLoadedAd()
    {
        UIEventListener.Get(nodes["GOADBuyBtnGrp"].GameObject).onClick = null;
        nodes["GOADCoverBtn"].GameObject.SetActive(true);
    }

    private void BtnClick(GameObject go)
    {
        // Clicks are dropped while an ad purchase is pending.
        if (isJob)
            return;

        switch (go.name)
        {
        case "GOBuyBtnGrp":
            // Passes this row's Item as data[0], which BuffShopBuyPanel.Init casts back.
            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.BUFF_SHOP_BUY_PANEL, new object[] { info });
            // The tutorial moves to scene 5 and this row's marker is hidden, handing the tutorial
            // to the buy panel.
            if(bIsTutorial)
            {
                Global.Manager.UI.Panel.TutorialNextScene(5);
                TutorialBuffItemVisible(false);
                
            }
            break;

        case "GOADBuyBtnGrp":
            // isJob stays set until the ad purchase callback reaches Next.
            isJob = true;
            ItemBuyAD();
            break;

        case "GONotBuyBtnGrp":
            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.GOODNIGHT_SHOP_PANEL , new object[] { 0 });
            break;
        }
    }

    /// <summary>
    /// Turns an error result into an exception and logs it; successful replies do nothing.
    /// </summary>
    private void AckSleepInfo(string result, string reply, ReqBase reqBase)
    {
        try
        {
            Core.Utils.Singleton<ApiTrans>.Inst.IfErrorThrowException(result);
        }
        catch (System.Exception ex)
        {
            AppLogger.OnException(ex);
        }
    }
    #endregion
    #region Buy Item
    /// <summary>
    /// Buys with the item's asset; Next refreshes the row when the callback fires.
    /// </summary>
    private void ItemBuyCost()
    {
        Global.Manager.UI.Data.BuffShop.BuyGoodsByAsset(idx, Next);
    }

    /// <summary>
    /// The default true lets it be called without a result. The row refreshes only on success, but
    /// isJob is cleared in every case.
    /// </summary>
    protected void Next(bool isSuccess = true)
    {
        if (isSuccess)
        {
            SetData();
            // Ad items also get a result message shown in the ad-free panel.
            if (Global.Manager.UI.Data.BuffShop[idx].Info.BuyingCash == (int)ASSET.AD)
            {
                string resultText = string.Empty;
                bool conecting = false;
                
                // If the connecting panel is open, it is closed, and the message becomes
                // UI_ETC_130 followed by a formatted line. Otherwise UI_ETC_281 itself is the
                // format string, filled with the item type and hour count.
                if (Global.Manager.UI.Panel.IsActive(UI_PANEL.CONNECTING_PANEL))
                {
                    GameObject go = Global.Manager.UI.Panel.LoadPanel(UI_PANEL.CONNECTING_PANEL); ;
                    go.GetComponent<SubBasePanel>().EndPanel();
                    conecting = true;
                    resultText = Global.Manager.UI.Util.UIText("UI_ETC_130");
                }
                else
                {
                    resultText = Global.Manager.UI.Util.UIText("UI_ETC_281");
                   
                }

                string resultFm = "\n\n" + Global.Manager.UI.Util.UIText("UI_ETC_010") + ": {0} {1}";
                string itemType = string.Empty;
                string hourCount = string.Empty;
                // Only indices 11 and 13 fill the item type and count; other ad items format with
                // empty strings.
                if (idx == 11)
                {
                    itemType = nodes["LBTitle"].Label.text;
                    // Index 11 uses its title and the literal 15 followed by the UI_ETC_123 text.
                    hourCount = string.Format("{0}{1}", 15, Global.Manager.UI.Util.UIText("UI_ETC_123"));
                }
                else if (idx == 13)
                {
                    itemType = Global.Manager.UI.Util.UIText("UI_ETC_271");
                    hourCount = nodes["LBLvlInfo"].Label.text;
                }

                string resultString = string.Empty;
                if (conecting)
                    resultString = resultText + string.Format(resultFm, itemType,hourCount);
                else
                    resultString = string.Format(resultText, itemType, hourCount);

                Global.Manager.UI.Panel.ShowPanel(UI_PANEL.AD_FREE_PANEL);

                // The text is set only if the panel is active after ShowPanel.
                if (Global.Manager.UI.Panel.IsActive(UI_PANEL.AD_FREE_PANEL))
                {
                    GameObject go = Global.Manager.UI.Panel.LoadPanel(UI_PANEL.AD_FREE_PANEL);
                    go.GetComponent<FreeADPanel>().SetText(resultString);
                }

                Global.GLog_RewardAd(idx, "UnityAds");
            }
        }
        isJob = false;
    }
    #endregion
    #region Buy Ad
    /// <summary>
    /// Ad purchase; Next clears isJob when the callback fires.
    /// </summary>
    private void ItemBuyAD()
    {
        Global.Manager.UI.Data.BuffShop.BuyGoodByAD(idx, Next);
    }

    #endregion

    #region Event Icon
    /// <summary>
    /// With no events or no event for idx it hides the icon and leaves eventEndTime unchanged.
    /// Otherwise it shows the icon and message and stores the end time that Update watches.
    /// </summary>
    private void SetEventIcon()
    {
        GameObject goEvent = nodes["GOEventIcon"].GameObject;
        if (Global.Info.Events == null)
        {
            goEvent.SetActive(false);
            return;
        }
        Table.Sheet.Event.Item eventInfo = Global.Info.Events.GetEvent(SHOP_EVENT.GOODS, idx);
        if (eventInfo == null)
        {
            goEvent.SetActive(false);            
            return;
        }

        goEvent.SetActive(true);
        // The event message overwrites the sale title that SetBtn filled from UI_ArmShop_004.
        nodes["LBSaleTitle"].Label.text = eventInfo.Shop_Message;

        eventEndTime = Global.Info.Events.GetEventEndTime(SHOP_EVENT.GOODS, idx);
    }

    /// <summary>
    /// Runs from Update only while eventEndTime is non-zero. After expiry it hides the icon and
    /// restores the button labels through SetBtn.
    /// </summary>
    private void ResetEventIcon()
    {
        System.DateTime endDate = Global.Utils.ToLocalTime(eventEndTime);
        System.DateTime curDate = Global.Utils.ToLocalTime();

        if (System.DateTime.Compare(curDate, endDate) > 0)
        {
            nodes["GOEventIcon"].GameObject.SetActive(false);
            SetBtn();
        }
    }
    #endregion

    #region Sudden Event Icon
    /// <summary>
    /// The meditation markers are always hidden on this path. The sale badge shows the sudden-event
    /// ratio as a percent, e.g. 30 gives "30%", and is hidden at zero or when there are no sudden
    /// events.
    /// </summary>
    private void SetSuddenEventIcon()
    {
        nodes["SPMedidate"].GameObject.SetActive(false);
        nodes["LBMedidate"].GameObject.SetActive(false);

        UISprite spSale = nodes["SPSale"].Sprite;
        UILabel lbSale = nodes["LBSale"].Label;

        if(Global.Info.SuddenEvents != null)
        {
            int saleRatio = Global.Info.SuddenEvents.GetSaleRatio(SUDDEN_EVENT_SALE_CATEGORY.SHOP, SUDDEN_EVENT_PRICE_TYPE.DIAMOND, info.ID);
            if(saleRatio > 0)
            {
                spSale.gameObject.SetActive(true);
                lbSale.gameObject.SetActive(true);
                lbSale.text = saleRatio.ToString() + "%";
            }
            else
            {
                spSale.gameObject.SetActive(false);
                lbSale.gameObject.SetActive(false);
            }
        }
        else
        {
            spSale.gameObject.SetActive(false);
            lbSale.gameObject.SetActive(false);
        }
    }
    #endregion

    #region GoodnightShop
    /// <summary>
    /// Hides every other group and the sale badge, then shows the not-buy group titled with the
    /// item name. The meditation markers show only while GetEnableEvent for SLEEP_RESET returns
    /// above zero.
    /// </summary>
    private void SetGoodnightBtn()
    {
        GameObject goOnSaleBtnGrp = nodes["GOOnSaleBtnGrp"].GameObject;
        GameObject goRegenBtnGrp = nodes["GORegenBtnGrp"].GameObject;
        GameObject goSoldOutBtnGrp = nodes["GOSoldOutBtnGrp"].GameObject;
        GameObject goADBtnGrp = nodes["GOADGrp"].GameObject;
        GameObject goNotBuyBtnGrp = nodes["GONotBuyGrp"].GameObject;
        UISprite spSale = nodes["SPSale"].Sprite;
        UILabel lbSale = nodes["LBSale"].Label;

        goOnSaleBtnGrp.SetActive(false);
        goRegenBtnGrp.SetActive(false);
        goSoldOutBtnGrp.SetActive(false);
        goADBtnGrp.SetActive(false);
        goNotBuyBtnGrp.SetActive(false);
        spSale.gameObject.SetActive(false);
        lbSale.gameObject.SetActive(false);

        nodes["LBNotBuyDesc"].Label.text = info.Name;
        nodes["LBRegeonTitle"].Label.text = Singleton<Manager>.Inst.Data.pUIText.Items["UI_Shop_007"].Text;

        goNotBuyBtnGrp.SetActive(true);

        nodes["LBNotBuyTitle"].Label.text = info.Name;

        UISprite spMedidate = nodes["SPMedidate"].Sprite;
        UILabel lbMedidate = nodes["LBMedidate"].Label;

        if(Global.Info.SuddenEvents != null)
        {
            int saleRatio = Global.Info.SuddenEvents.GetEnableEvent(SUDDEN_EVENT_SALE_CATEGORY.SLEEP_RESET);
            if(saleRatio > 0)
            {
                spMedidate.gameObject.SetActive(true);
                lbMedidate.gameObject.SetActive(true);
            }
            else
            {
                spMedidate.gameObject.SetActive(false);
                lbMedidate.gameObject.SetActive(false);
            }
        }
        else
        {
            spMedidate.gameObject.SetActive(false);
            lbMedidate.gameObject.SetActive(false);
        }
    }
    #endregion

    #region Tutorial
    /// <summary>
    /// Shows the TutorialItemClick marker and raises the button's depth before parenting goAttach
    /// under it.
    /// </summary>
    public void AttachBuffItemClick(GameObject goAttach)
    {
        TutorialBuffItemVisible(true);
        Global.Manager.UI.Util.SetChild(nodes["GOBuyBtnGrp"].transform.Find("TutorialItemClick").gameObject, goAttach);
    }

    /// <summary>
    /// Also sets bIsTutorial, which BtnClick reads to advance the tutorial to scene 5.
    /// </summary>
    public void TutorialBuffItemVisible(bool bIsVisible)
    {
        bIsTutorial = bIsVisible;
        nodes["GOBuyBtnGrp"].transform.Find("TutorialItemClick").gameObject.SetActive(bIsVisible);
        Global.Manager.UI.Panel.ChangeTutorialDepthSorting(nodes["GOBuyBtnGrp"].GameObject, bIsTutorial);
    }
    #endregion

    #region Sale Icon
    /// <summary>
    /// Only ID 30 shows the sale group.
    /// </summary>
    private void SetSaleIcon()
    {
        if(info.ID == 30)
        {
            nodes["GOSaleGrp"].GameObject.SetActive(true);
        }             
        else
        {
            nodes["GOSaleGrp"].GameObject.SetActive(false);
        }            
    }
#endregion
}
