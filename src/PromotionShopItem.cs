/*
 * Displays one billing product from the parent shop list and runs its purchase flow. Init stores
 * the parent and an index, and SetData reads that entry of parent.nowBillingList and loads the
 * matching table rows. SetPackageInfo then fills the title, icon, badges and sale condition, and
 * SetPackageBtn picks a button state from the user's IAP history. Purchase calls go through
 * Global.Data.User.Purchase with IAPResp as the callback, which stores the returned record,
 * applies rewards, refreshes the parent and calls SetData again. Update calls CheckTimer every
 * frame to redraw the sale countdown from Sale_End against the global time.
 */
using App.Enum;
using App.Net;
using Core.Utils;
using Platform;
using System;
using System.Collections.Generic;
using Table;
using Table.Sheet;
using UnityEngine;

public class PromotionShopItem : MonoBehaviour
{
    /// <summary>
    /// Button states applied by SetButtonPurchaseStatus. AVAILABLE and EXPIRE both show the buy
    /// group with a price, IN_PROGRESS shows the reward group with a remaining-day count and no
    /// click handler, and VERIFICATION shows the reward group wired to RewardBtnClick.
    /// </summary>
    public enum PURCHASE_STATUS
    {
        AVAILABLE,
        IN_PROGRESS,
        EXPIRE,
        VERIFICATION
    }

    /// <summary>
    /// Root of every child lookup by path (InfoGrp, BtnGrp and their children). SetData hides it
    /// first and shows it again once data has been loaded.
    /// </summary>
    public GameObject packageGrp;

    /// <summary>
    /// Shown when Sale_Icon_Type is 4 or 6. Its own TimeGrp then carries the countdown in place of
    /// the one under InfoGrp.
    /// </summary>
    public GameObject goRecommendationGrp;

    public GameObject goSale;

    public GameObject goBonus;

    /// <summary>
    /// Position of this entry in parent.nowBillingList, re-read on every SetData call.
    /// </summary>
    private int idx;

    /// <summary>
    /// Type of the list entry. The value 99999 makes SetData stop before loading any table rows.
    /// </summary>
    private int type;

    /// <summary>
    /// Tab of the billing row. Tabs 1 and 3 change the icon, the click path and the info button.
    /// </summary>
    private int tab;

    private Billing.Item item;

    private ArmsBoxDesc.Item desc;

    private ArmsBox.Item armBoxItem;

    private ArmsShop.Item armsShopItem;

    private PromotionShopList parent;

    /// <summary>
    /// Product ids scanned by SetPackageBtn for event types 19 to 22. The first two, 223 and 224,
    /// are skipped in the date scan.
    /// </summary>
    private List<int> listkamorIndex;

    private EFUIPartclePlay partclePlay;

    private UILabel timeLabel;

    private UITweener timeLabelTween;

    private UILabel lbBillingCost;

    /// <summary>
    /// Whole seconds from the global time to Sale_End, fractions truncated. It is written only for
    /// Sale_period 2 when the end lies in the future.
    /// </summary>
    private long remainTime;

    /// <summary>
    /// Decides which TimeGrp CheckTimer writes to: the recommendation group's when true, the
    /// InfoGrp one otherwise.
    /// </summary>
    private bool recommend;

    /// <summary>
    /// Reset to totalTimeLableShowTime by OnClickTimeBtn.
    /// </summary>
    private float timeLableShowTime;

    public float totalTimeLableShowTime;

    /// <summary>
    /// Runs when Unity creates the component. The serialized value of the public
    /// totalTimeLableShowTime, if any, is applied after this and replaces the 5 set here.
    /// </summary>
    public PromotionShopItem()
    {
        List<int> list = new List<int>
        {
            223,
            224,
            236,
            237,
            238,
            239,
            240,
            271
        };
        listkamorIndex = list;
        totalTimeLableShowTime = 5f;
    }

    public void Awake()
    {
        // The particle effect is created once under this transform and is played in IAPResp after
        // a successful purchase.
        partclePlay = new EFUIPartclePlay(base.transform, "Effect/eff_shop_open");
    }

    /// <summary>
    /// Must run before the entry is usable, since SetData and the click handlers all read parent
    /// and idx.
    /// </summary>
    public void Init(PromotionShopList parent, int idx)
    {
        this.idx = idx;
        this.parent = parent;
        SetData();
    }

    /// <summary>
    /// Reloads the entry from the parent's current list. It is also called again from IAPResp after
    /// a purchase, so every field it sets may already hold data from the previous pass.
    /// </summary>
    private void SetData()
    {
        packageGrp.SetActive(false);
        type = parent.nowBillingList[idx].type;
        tab = parent.nowBillingList[idx].item.Tab;
        // Returning here leaves packageGrp hidden and keeps item, desc and armBoxItem as they
        // were.
        if (type == 99999)
        {
            return;
        }
        item = parent.nowBillingList[idx].item;
        // Only the first box returned for ArmsBoxID is used. Its EventType drives SetPackageBtn.
        armBoxItem = Singleton<Table.Manager>.Inst.GenData.ArmBox.GetBox(item.ArmsBoxID)[0];
        desc = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[item.ArmsBoxID];
        armsShopItem = null;
        // Both branches show the group and fill it. Tab 1 also resolves armsShopItem, which
        // PackageBuyBtnClick passes on for that tab.
        if (tab == 1)
        {
            armsShopItem = GetArmsShopItem();
            packageGrp.SetActive(true);
            SetPackageData();
        }
        else
        {
            packageGrp.SetActive(true);
            SetPackageData();
        }
    }

    /// <summary>
    /// Linear scan over the ArmsShop rows. It returns the first row with SellType 8 whose Price
    /// equals this item's ProductID, in the dictionary's enumeration order, or null when none
    /// matches.
    /// </summary>
    private ArmsShop.Item GetArmsShopItem()
    {
        ArmsShop.Item result = null;
        foreach (ArmsShop.Item pArms in Singleton<Table.Manager>.Inst.Data.pArmsShop.Items.Values)
        {
            if (pArms.SellType != 8)
            {
                continue;
            }
            if (pArms.Price == item.ProductID)
            {
                result = pArms;
                break;
            }
        }
        return result;
    }

    private void SetPackageData()
    {
        SetPackageInfo();
        SetPackageBtn();
    }

    private string GetPackageIconObject()
    {
        string result;
        if (desc.Icon_Atlas == "Atlas/Common/Shop Icon")
        {
            result = "BoxIcon";
        }
        else
        {
            result = "CharacterIcon";
        }
        return result;
    }

    /// <summary>
    /// Fills the info area. A tab-3 row without a box or costume returns early, skipping the title,
    /// badges, timer and sale condition.
    /// </summary>
    private void SetPackageInfo()
    {
        UILabel titleLabel = packageGrp.transform.Find("InfoGrp").Find("TitleGrp").Find("Label").GetComponent<UILabel>();
        Transform iconGrp = packageGrp.transform.Find("InfoGrp").Find("IconGrp");
        UISprite boxIcon = iconGrp.Find("BoxIcon").GetComponent<UISprite>();
        UILabel descLabel = packageGrp.transform.Find("InfoGrp").Find("DescGrp").Find("LBDesc")
            .GetComponent<UILabel>();
        Transform costumeItemGrp = iconGrp.Find("GOCostumeItemGrp");
        UISprite costumeIcon = costumeItemGrp.Find("SPMainItemIcon").GetComponent<UISprite>();
        // The default look is the box sprite from desc's atlas, with the costume group hidden. The
        // tab branches below override it.
        costumeItemGrp.gameObject.SetActive(false);
        descLabel.text = item.Sale_String;
        boxIcon.gameObject.SetActive(true);
        boxIcon.atlas = Global.Manager.UI.Data.AtlasPool.Get(desc.Icon_Atlas);
        boxIcon.spriteName = desc.Icon_Sprite;
        if (tab == 3)
        {
            // For tab 3 the costume row is keyed by the first Class_Type of the first box. When it
            // is found, the box icon is swapped for the costume's sale image.
            ArmsBox.Item boxItem = Singleton<Table.Manager>.Inst.GenData.ArmBox.GetBox(item.ArmsBoxID)[0];
            if (boxItem == null)
            {
                return;
            }
            Table.Sheet.Costume.Item costume = Singleton<Table.Manager>.Inst.Data.pCostume.Items[boxItem.Class_Type[0]];
            if (costume == null)
            {
                return;
            }
            costumeItemGrp.gameObject.SetActive(true);
            boxIcon.gameObject.SetActive(false);
            costumeIcon.atlas = Global.Manager.UI.Data.AtlasPool.Get(costume.Shop_Sale_Img_Path);
            costumeIcon.spriteName = costume.Shop_Sale_Img;
        }
        else if (tab == 1)
        {
            // Tab 1 keeps desc's sprite name but takes it from a fixed atlas.
            boxIcon.atlas = Global.Manager.UI.Data.AtlasPool.Get("Atlas/Common/NewShopBMAtlas");
            boxIcon.spriteName = desc.Icon_Sprite;
        }
        titleLabel.text = item.Product_Name;
        // All badges are cleared first so a reload does not keep badges from an earlier pass.
        goRecommendationGrp.SetActive(false);
        goSale.SetActive(false);
        goBonus.SetActive(false);
        // Sale_Icon_Type 6 matches both checks, so it shows the recommendation and bonus badges
        // together. 4 shows only the recommendation badge, and 5 only the bonus badge.
        if (item.Sale_Icon_Type == 4 || item.Sale_Icon_Type == 6)
        {
            goRecommendationGrp.SetActive(true);
            recommend = true;
        }
        if (item.Sale_Icon_Type == 5 || item.Sale_Icon_Type == 6)
        {
            goBonus.SetActive(true);
        }
        if (item.Sale_Value != 0)
        {
            goSale.SetActive(true);
            // A Sale_Value of 30 shows as "30%".
            goSale.transform.Find("Label").GetComponent<UILabel>().text = item.Sale_Value + "%";
        }
        // Only Sale_period 2 computes remainTime. Other periods hide both time groups here, but
        // CheckTimer later sets their visibility every frame from Sale_End alone.
        if (item.Sale_period == 2)
        {
            // Convert.ToDateTime parses Sale_End with the current culture, and this call sits
            // outside any try block.
            DateTime from = Convert.ToDateTime(item.Sale_End);
            DateTime globalTime = Global.Utils.GlobalTime;
            TimeSpan timeSpan = from - globalTime;
            if (timeSpan.TotalSeconds > 0.0)
            {
                remainTime = (long)timeSpan.TotalSeconds;
            }
        }
        else
        {
            GameObject timeGrp = packageGrp.transform.Find("InfoGrp").Find("TimeGrp").gameObject;
            timeGrp.SetActive(false);
            goRecommendationGrp.transform.Find("TimeGrp").gameObject.SetActive(false);
        }
        SetSaleType(item.Sale_Type);
    }

    /// <summary>
    /// Cases 0, 5, 6 and 7 hide the condition group, and 1 to 4 show it with a localized format
    /// string and fixed arguments. Any other value leaves the group's active state as it was.
    /// </summary>
    private void SetSaleType(int saleType)
    {
        GameObject conditionGrp = packageGrp.transform.Find("InfoGrp").Find("ConditionGrp").gameObject;
        UILabel conditionLabel = conditionGrp.transform.Find("Label").GetComponent<UILabel>();
        switch (saleType)
        {
            case 0:
            case 5:
            case 6:
            case 7:
                conditionGrp.SetActive(false);
                break;
            case 1:
                conditionGrp.SetActive(true);
                conditionLabel.text = string.Format(Global.Manager.UI.Util.UIText("UI_ETC_315"), 1);
                break;
            case 2:
                conditionGrp.SetActive(true);
                conditionLabel.text = string.Format(Global.Manager.UI.Util.UIText("UI_ETC_316"), 1, 0, 1);
                break;
            case 3:
                conditionGrp.SetActive(true);
                conditionLabel.text = string.Format(Global.Manager.UI.Util.UIText("UI_ETC_317"), 1, 0, 1);
                break;
            case 4:
                conditionGrp.SetActive(true);
                conditionLabel.text = string.Format(Global.Manager.UI.Util.UIText("UI_ETC_318"), 1, 0, 1);
                break;
        }
    }

    /// <summary>
    /// Checks run in a fixed order. A history record in state 2 wins first, then event types 19 to
    /// 22 check a whole family of products, then 17 and 18 check this product's own timed record,
    /// and everything else gets the plain buy button.
    /// </summary>
    private void SetPackageBtn()
    {
        // Stays 0 when the user has no history for this product, so neither of the state checks
        // below can match.
        int state = 0;
        if (Global.Data.User.IAPHistory.ContainsKey(item.ProductID))
        {
            state = Global.Data.User.IAPHistory[item.ProductID].State;
        }
        if (Global.Data.User.IAPHistory.ContainsKey(item.ProductID) && state == 2)
        {
            SetButtonPurchaseStatus(PURCHASE_STATUS.VERIFICATION, 0);
        }
        else if (armBoxItem.EventType == 19 || armBoxItem.EventType == 20 || armBoxItem.EventType == 21 || armBoxItem.EventType == 22)
        {
            int latestProductId = 0;
            DateTime latestDate = default(DateTime);
            DateTime globalTime = Global.Utils.GlobalTime;
            foreach (int productId in listkamorIndex)
            {
                if (Global.Data.User.IAPHistory.ContainsKey(productId) && Global.Data.User.IAPHistory[productId].State == 3)
                {
                    if (productId == 223 || productId == 224)
                    {
                        continue;
                    }
                    DateTime d = Global.Data.User.IAPHistory[productId]._d;
                    if (d > latestDate)
                    {
                        latestDate = d;
                        latestProductId = productId;
                    }
                }
            }
            if (latestProductId != 0)
            {
                Transform btnGrp = packageGrp.transform.Find("BtnGrp");
                Transform infoBtnGrp = btnGrp.Find("InfoBtnGrp");
                GameObject infoBtn = infoBtnGrp.gameObject;
                Billing.Item value = null;
                // Finds the billing row of the latest product by a linear scan over all billing
                // rows.
                foreach (Billing.Item billing in Singleton<Table.Manager>.Inst.Data.pBilling.Items.Values)
                {
                    if (billing.ProductID == latestProductId)
                    {
                        value = billing;
                        break;
                    }
                }
                // Remaining days are the whole days until purchase date plus RewardCount_Total,
                // plus the record's _da. Example: bought day 0 at 12:00 with a total of 30, now
                // day 10 at 18:00, gives 19 days 18 hours, so Days is 19, then _da is added.
                int nRemainDay = 0;
                // When no billing row matches, no button state is applied at all.
                if (value != null)
                {
                    DateTime endDate = latestDate.AddDays(Singleton<Table.Manager>.Inst.GenData.ArmBox.GetBox(value.ArmsBoxID)[0].RewardCount_Total);
                    if (endDate > globalTime)
                    {
                        nRemainDay = (endDate - globalTime).Days;
                        if (Global.Data.User.IAPHistory.ContainsKey(latestProductId))
                        {
                            nRemainDay += Global.Data.User.IAPHistory[latestProductId]._da;
                        }
                        SetButtonPurchaseStatus(PURCHASE_STATUS.IN_PROGRESS, nRemainDay);
                    }
                    else
                    {
                        SetButtonPurchaseStatus(PURCHASE_STATUS.EXPIRE, 0);
                    }
                }
            }
            else
            {
                ActiveBuyBtn();
            }
        }
        else if (armBoxItem.EventType == 17 || armBoxItem.EventType == 18)
        {
            if (Global.Data.User.IAPHistory.ContainsKey(item.ProductID) && state == 3)
            {
                DateTime d = Global.Data.User.IAPHistory[item.ProductID]._d;
                DateTime globalTime2 = Global.Utils.GlobalTime;
                DateTime endDate2;
                switch (armBoxItem.EventType)
                {
                    case 17:
                        endDate2 = d.AddDays(15.0);
                        break;
                    case 18:
                        endDate2 = d.AddDays(7.0);
                        break;
                    default:
                        endDate2 = d.AddDays(0.0);
                        break;
                }
                if (endDate2 > globalTime2)
                {
                    TimeSpan timeSpan = endDate2 - globalTime2;
                    int nRemainDay2 = timeSpan.Days;
                    SetButtonPurchaseStatus(PURCHASE_STATUS.IN_PROGRESS, nRemainDay2);
                }
                else
                {
                    SetButtonPurchaseStatus(PURCHASE_STATUS.EXPIRE, 0);
                }
            }
            else
            {
                SetButtonPurchaseStatus(PURCHASE_STATUS.EXPIRE, 0);
            }
        }
        else
        {
            ActiveBuyBtn();
        }
    }

    /// <summary>
    /// Proceeds only when billing reports it is initialized. If the parent's CheckSalePeriod
    /// rejects the billing row, the whole list is rebuilt through parent.Init instead of buying.
    /// Otherwise the connecting panel opens and the purchase result arrives in IAPResp. Exceptions
    /// are logged and not rethrown.
    /// </summary>
    private void BuyBtnClick(GameObject go)
    {
        try
        {
            if (Singleton<DradevoPlatform>.Inst.CheckBillingInitialize())
            {
                if (!parent.CheckSalePeriod(Singleton<Table.Manager>.Inst.Data.pBilling.Items[item.ProductID]))
                {
                    parent.Init();
                }
                else
                {
                    Global.Manager.UI.Panel.ShowPanel(UI_PANEL.CONNECTING_PANEL);
                    Global.Data.User.Purchase(item.ProductID, IAPResp);
                }
            }
        }
        catch (Exception ex)
        {
            AppLogger.OnException(ex, false);
        }
    }

    /// <summary>
    /// Opens a detail panel rather than buying directly. Tab 1 passes the shop row's SellType and
    /// armsShopItem, and tab 3 resolves the costume the same way SetPackageInfo does. For tab 3,
    /// GoodsType 11 opens the buy panel and other types open the costume info panel, while other
    /// tabs open the buy panel with 100.
    /// </summary>
    private void PackageBuyBtnClick(GameObject go)
    {
        if (tab == 1)
        {
            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.BUY_ITEM_INFO_PNAEL, armsShopItem.SellType, item, armsShopItem);
        }
        else if (tab == 3)
        {
            ArmsBox.Item boxItem = Singleton<Table.Manager>.Inst.GenData.ArmBox.GetBox(item.ArmsBoxID)[0];
            if (boxItem == null)
            {
                return;
            }
            Table.Sheet.Costume.Item costume = Singleton<Table.Manager>.Inst.Data.pCostume.Items[boxItem.Class_Type[0]];
            if (costume != null)
            {
                if (item.GoodsType == 11)
                {
                    Global.Manager.UI.Panel.ShowPanel(UI_PANEL.BUY_ITEM_INFO_PNAEL, 200, costume.Costume_ID, item);
                }
                else
                {
                    Global.Manager.UI.Panel.ShowPanel(UI_PANEL.COSUTME_INFO_PANEL, costume.Costume_ID, 2);
                }
            }
        }
        else
        {
            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.BUY_ITEM_INFO_PNAEL, 100, item);
        }
    }

    /// <summary>
    /// Callback for both purchase paths. An error result throws and goes straight to the catch. The
    /// finally block always closes the connecting panel, whether the call succeeded or failed.
    /// </summary>
    private void IAPResp(string result, string reply, ReqBase reqBase)
    {
        try
        {
            AppLogger.Debug("CashShopItem.IAPResp. result:{0}, reply:{1}", result, reply);
            Singleton<ApiTrans>.Inst.IfErrorThrowException(result);
            IapEndProcess.Ack ack = NJson.Decode<IapEndProcess.Ack>(reply);
            RewardList rewardList = ack.rewardList;
            if (ack.iap != null)
            {
                // Stores the returned record under its own product id, replacing any older record.
                // The SetData call at the end reads this record to choose the new button state.
                Global.Data.User.IAPHistory[ack.iap.ProuctId] = ack.iap;
            }
            Global.Box.Arms.ApplyRewardList(rewardList);
            // Only GoodsType 2 with a reward list opens the box-open panel and forces a weapon
            // refresh.
            if (item.GoodsType == 2 && rewardList != null)
            {
                Global.Manager.UI.Panel.ShowPanel(UI_PANEL.BOX_OPEN_PANEL, rewardList, item.ArmsBoxID);
                Global.Info.IsShowIapPopUp = false;
                Global.Manager.UI.Panel.ForceRefrashWeapon();
            }
            // For products listed in PeriodIap, the battle speed is raised to Game_Speed_2 when it
            // is at or below that value. A higher current speed is left unchanged.
            if (Singleton<Table.Manager>.Inst.GenData.PeriodIap.ContainsKey(item.ProductID) && Global.Manager.Battle.Now.TimeScale <= Singleton<TableConst>.Instance.Game_Speed_2)
            {
                Global.Manager.Battle.Now.TimeScale = Singleton<TableConst>.Instance.Game_Speed_2;
                if (Global.Manager.UI.Panel.IsActive(UI_PANEL.MAIN_PANEL))
                {
                    MainPanel mainPanel = (MainPanel)Global.Manager.UI.Panel.Control[UI_PANEL.MAIN_PANEL];
                    mainPanel.SetGameSpdData();
                    mainPanel.ProcessGameSpdTimer();
                }
            }
            // Every GoodsType except 1 also refreshes the parent's icon and list. SetShopList then
            // runs again below for all types before this entry redraws itself.
            if (item.GoodsType != 1)
            {
                parent.SetShopList();
                parent.SetIcon();
                parent.ResetList();
            }
            partclePlay.Play();
            parent.SetShopList();
            SetData();
        }
        catch (Exception ex)
        {
            AppLogger.OnException(ex, false);
        }
        finally
        {
            GameObject connectingPanel = Global.Manager.UI.Panel.LoadPanel(UI_PANEL.CONNECTING_PANEL);
            connectingPanel.GetComponent<SubBasePanel>().EndPanel();
        }
    }

    /// <summary>
    /// Shows the time label, restarts its tween and starts the show-time budget from the configured
    /// total.
    /// </summary>
    private void OnClickTimeBtn(GameObject go)
    {
        AppearTimeAni();
        timeLableShowTime = totalTimeLableShowTime;
    }

    private void AppearTimeAni()
    {
        timeLabel.gameObject.SetActive(true);
        // The Unity object bool check skips the tween when none is assigned.
        if (timeLabelTween)
        {
            timeLabelTween.enabled = true;
            timeLabelTween.ResetToBeginning();
            timeLabelTween.PlayForward();
        }
    }

    /// <summary>
    /// Only plays the tween backwards. The label GameObject stays active.
    /// </summary>
    private void DisappearTimeAni()
    {
        if (timeLabelTween)
        {
            timeLabelTween.PlayReverse();
        }
    }

    /// <summary>
    /// Runs every frame, so the countdown text and its lookups are refreshed each frame.
    /// </summary>
    private void Update()
    {
        CheckTimer();
    }

    /// <summary>
    /// Lookups are repeated on each call. Handlers that a state does not use are set to null,
    /// because the same entry is reconfigured after a purchase and must not keep handlers from its
    /// previous state.
    /// </summary>
    private void SetButtonPurchaseStatus(PURCHASE_STATUS ePurchaseStatus, int nRemainDay)
    {
        Transform btnGrp = packageGrp.transform.Find("BtnGrp");
        Transform buyBtnGrp = btnGrp.Find("BuyBtnGrp");
        Transform rewardBtnGrp = btnGrp.Find("RewardBtnGrp");
        UILabel priceLabel = buyBtnGrp.Find("Label").GetComponent<UILabel>();
        lbBillingCost = buyBtnGrp.Find("Label").GetComponent<UILabel>();
        GameObject timeBtnGrp = btnGrp.Find("TimeBtnGrp").gameObject;
        GameObject recommendBtnGrp = btnGrp.Find("RecommendBtnGrp").gameObject;
        GameObject infoBtnGrp = btnGrp.Find("InfoBtnGrp").gameObject;
        bool showPrice = false;
        switch (ePurchaseStatus)
        {
            case PURCHASE_STATUS.AVAILABLE:
            case PURCHASE_STATUS.EXPIRE:
                {
                    buyBtnGrp.gameObject.SetActive(true);
                    rewardBtnGrp.gameObject.SetActive(false);
                    infoBtnGrp.SetActive(true);
                    UIEventListener.Get(buyBtnGrp.gameObject).onClick = PackageBuyBtnClick;
                    UIEventListener.Get(rewardBtnGrp.gameObject).onClick = null;
                    UIEventListener.Get(infoBtnGrp.gameObject).onClick = InfoBtnClick;
                    showPrice = true;
                    break;
                }
            case PURCHASE_STATUS.IN_PROGRESS:
                {
                    buyBtnGrp.gameObject.SetActive(false);
                    rewardBtnGrp.gameObject.SetActive(true);
                    infoBtnGrp.SetActive(true);
                    UILabel remainLabel = rewardBtnGrp.Find("Label").GetComponent<UILabel>();
                    remainLabel.text = string.Format(Global.Manager.UI.Util.UIText("UI_ETC_267"), nRemainDay);
                    UIEventListener.Get(buyBtnGrp.gameObject).onClick = null;
                    UIEventListener.Get(rewardBtnGrp.gameObject).onClick = null;
                    UIEventListener.Get(infoBtnGrp.gameObject).onClick = InfoBtnClick;
                    showPrice = false;
                    break;
                }
            case PURCHASE_STATUS.VERIFICATION:
                {
                    buyBtnGrp.gameObject.SetActive(false);
                    rewardBtnGrp.gameObject.SetActive(true);
                    infoBtnGrp.SetActive(true);
                    UILabel rewardLabel = rewardBtnGrp.Find("Label").GetComponent<UILabel>();
                    rewardLabel.text = Global.Manager.UI.Util.UIText("UI_ETC_091");
                    UIEventListener.Get(buyBtnGrp.gameObject).onClick = null;
                    UIEventListener.Get(rewardBtnGrp.gameObject).onClick = RewardBtnClick;
                    UIEventListener.Get(infoBtnGrp.gameObject).onClick = InfoBtnClick;
                    showPrice = false;
                    break;
                }
            default:
                {
                    buyBtnGrp.gameObject.SetActive(false);
                    rewardBtnGrp.gameObject.SetActive(false);
                    infoBtnGrp.SetActive(false);
                    UIEventListener.Get(buyBtnGrp.gameObject).onClick = null;
                    UIEventListener.Get(rewardBtnGrp.gameObject).onClick = null;
                    UIEventListener.Get(infoBtnGrp.gameObject).onClick = null;
                    showPrice = false;
                    break;
                }
        }
        // The price comes from the store metadata keyed by the platform's store product code.
        // Without metadata for that code the label reads "Unknown".
        if (showPrice)
        {
            string storeProductCode = Singleton<DradevoPlatform>.Inst.GetStoreProductCode(item);
            if (IAPBase.Meta.ContainsKey(storeProductCode))
            {
                IAPBase.IAPDesc iapDesc = IAPBase.Meta[storeProductCode];
                priceLabel.text = iapDesc.localizedPrice;
            }
            else
            {
                priceLabel.text = "Unknown";
            }
        }
    }

    /// <summary>
    /// Same layout as the AVAILABLE state, except that tab 3 hides the info button. Unlike
    /// SetButtonPurchaseStatus, it leaves the reward group's click handler untouched.
    /// </summary>
    private void ActiveBuyBtn()
    {
        Transform btnGrp = packageGrp.transform.Find("BtnGrp");
        Transform buyBtnGrp = btnGrp.Find("BuyBtnGrp");
        Transform rewardBtnGrp = btnGrp.Find("RewardBtnGrp");
        UILabel priceLabel = buyBtnGrp.Find("Label").GetComponent<UILabel>();
        GameObject infoBtnGrp = btnGrp.Find("InfoBtnGrp").gameObject;
        rewardBtnGrp.gameObject.SetActive(false);
        buyBtnGrp.gameObject.SetActive(true);
        infoBtnGrp.SetActive(true);
        if (tab == 3)
        {
            infoBtnGrp.SetActive(false);
        }
        string storeProductCode = Singleton<DradevoPlatform>.Inst.GetStoreProductCode(item);
        if (IAPBase.Meta.ContainsKey(storeProductCode))
        {
            IAPBase.IAPDesc iapDesc = IAPBase.Meta[storeProductCode];
            priceLabel.text = iapDesc.localizedPrice;
        }
        else
        {
            priceLabel.text = "Unknown";
        }
        UIEventListener.Get(buyBtnGrp.gameObject).onClick = PackageBuyBtnClick;
        UIEventListener.Get(infoBtnGrp.gameObject).onClick = InfoBtnClick;
    }

    /// <summary>
    /// Shows the product name and description in the large popup.
    /// </summary>
    private void InfoBtnClick(GameObject go)
    {
        string bigTitle = item.Product_Name;
        string description = item.Description;
        Global.Manager.UI.Panel.ShowPanel(UI_PANEL.BIG_POPUP_PANEL, bigTitle, description);
    }

    /// <summary>
    /// Used in the VERIFICATION state and calls Purchase again for the same product. Unlike
    /// BuyBtnClick, it does not check the sale period first. The response is handled by IAPResp.
    /// </summary>
    private void RewardBtnClick(GameObject go)
    {
        try
        {
            if (Singleton<DradevoPlatform>.Inst.CheckBillingInitialize())
            {
                Global.Manager.UI.Panel.ShowPanel(UI_PANEL.CONNECTING_PANEL);
                Global.Data.User.Purchase(item.ProductID, IAPResp);
            }
        }
        catch (Exception ex)
        {
            AppLogger.OnException(ex, false);
        }
    }

    /// <summary>
    /// An empty Sale_End hides the relevant time group. Otherwise it formats days, hours, minutes
    /// and seconds until the end, and a past end shows all zeros. Example: 1 day 2:03:04.9
    /// remaining shows 1, 2, 3, 4. Only the group chosen by recommend is touched.
    /// </summary>
    public void CheckTimer()
    {
        try
        {
            GameObject timeGrp = packageGrp.transform.Find("InfoGrp").Find("TimeGrp").gameObject;
            UILabel timeGrpLabel = timeGrp.transform.Find("Label").GetComponent<UILabel>();
            GameObject recommendTimeGrp = goRecommendationGrp.transform.Find("TimeGrp").gameObject;
            UILabel recommendTimeLabel = recommendTimeGrp.transform.Find("Label").GetComponent<UILabel>();
            if (item.Sale_End == string.Empty)
            {
                if (recommend)
                {
                    recommendTimeGrp.SetActive(false);
                }
                else
                {
                    timeGrp.SetActive(false);
                }
                return;
            }
            DateTime from = Convert.ToDateTime(item.Sale_End);
            DateTime globalTime = Global.Utils.GlobalTime;
            TimeSpan timeSpan = from - globalTime;
            if (timeSpan.TotalSeconds > 0.0)
            {
                if (recommend)
                {
                    recommendTimeGrp.SetActive(true);
                    recommendTimeLabel.text = string.Format(Global.Manager.UI.Util.UIText("UI_ETC_314"), timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
                }
                else
                {
                    timeGrp.SetActive(true);
                    timeGrpLabel.text = string.Format(Global.Manager.UI.Util.UIText("UI_ETC_314"), timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
                }
            }
            else if (recommend)
            {
                recommendTimeGrp.SetActive(true);
                recommendTimeLabel.text = string.Format(Global.Manager.UI.Util.UIText("UI_ETC_314"), 0, 0, 0, 0);
            }
            else
            {
                timeGrp.SetActive(true);
                timeGrpLabel.text = string.Format(Global.Manager.UI.Util.UIText("UI_ETC_314"), 0, 0, 0, 0);
            }
        }
        catch (Exception ex)
        {
            AppLogger.OnException(ex, false);
        }
    }
}
