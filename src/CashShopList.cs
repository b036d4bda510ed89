/*
 * Builds the main cash-shop item list and the separate package ("special") box inside one shop UI
 * object. SetShopList gathers main-tab billing rows, both standalone and series rows, filters each
 * through sale-period, sale-condition, purchase-history and series checks, and sorts the survivors
 * by Sorting into nowBillingList. Pooled CashShopItem rows are bound to this list by index through
 * the wrap-content callbacks. SetSpecialBox picks one package-tab row to show, or switches to a
 * sold-out view with a countdown target in ttl. Buying the package goes through BuyBtnClick and
 * IAPResp, which store the returned purchase record and then rebuild the box and list.
 */
using System;
using System.Collections.Generic;
using Core.Utils;
using Table;
using Table.Ganerate;
using static Table.Sheet.Billing;
using UnityEngine;
using EnumAsset = App.Enum.ASSET;
using UiEnum = App.Enum.UI_PANEL;

public class CashShopList
{
    GameObject parent;
    Transform specialBox;
    Transform soldOut;
    Transform panel;
    GameObject grid;
    EFUIWrapContent wrap;
    /// <summary>
    /// Filtered rows ordered by Sorting; cleared and rebuilt on every SetShopList call.
    /// </summary>
    public List<App.UI.BillingItem> nowBillingList;
    /// <summary>
    /// Row objects made by AllcateIcon; they are created only while this pool is empty, so at most
    /// five ever exist and the wrap content reuses them.
    /// </summary>
    List<GameObject> prefabPool;
    /// <summary>
    /// Package-tab rows whose Sale_period is not NONE, collected on the first SetSpecialBox call
    /// and cached for later calls.
    /// </summary>
    List<Item> rightTabs;
    /// <summary>
    /// Seconds from 1970-01-01 to the start of the day after the daily package's last purchase;
    /// zero means no countdown has been set.
    /// </summary>
    long ttl;
    /// <summary>
    /// Package row currently shown in the special box, or null when no package row passes the
    /// checks.
    /// </summary>
    Item specialItem;
    /// <summary>
    /// Last DAILY-type package row met in rightTabs; it is never reset to null, and its purchase
    /// record drives the sold-out countdown.
    /// </summary>
    Item daySpcialItem;

    /// <summary>
    /// Resolves children by fixed hierarchy paths, so the parent must contain
    /// CashListGrp/ItemGrp/ItemList/ItemGrid carrying an EFUIWrapContent, plus
    /// SpecialBox/PackageItem and SpecialBox/SoldOutIcon.
    /// </summary>
    public CashShopList(GameObject parent)
    {
        this.parent = parent;
        this.panel = parent.transform.Find("CashListGrp/ItemGrp/ItemList");
        this.grid = this.panel.Find("ItemGrid").gameObject;
        this.specialBox = parent.transform.Find("SpecialBox/PackageItem");
        this.soldOut = parent.transform.Find("SpecialBox/SoldOutIcon");
        this.wrap = this.grid.GetComponent<EFUIWrapContent>();
        this.nowBillingList = new List<App.UI.BillingItem>();
        this.prefabPool = new List<GameObject>();

    }

    /// <summary>
    /// SetShopList must run before SetIcon, because SetIcon sizes the row pool from
    /// nowBillingList.Count before it rebuilds the list itself.
    /// </summary>
    public void Init()
    {
        SetShopList();
        SetSpecialBox();
        SetIcon();
    }

    public void DisActive()
    {
        this.parent.SetActive(false);
    }

    public void OnActive()
    {
        this.parent.SetActive(true);
    }


    public void SetShopList()
    {
        this.nowBillingList.Clear();
        // IAPInfo is refreshed before filtering because CheckHistoryBuy and CheckUnionBuy read the
        // purchase records from it.
        Global.Manager.UI.Data.IAPInfo.SetData();
        var noneList = GetNoneSerise();
        var serList = GetSerise();


        this.nowBillingList.AddRange(noneList);
        this.nowBillingList.AddRange(serList);

        // List.Sort is not stable, so rows with equal Sorting values may come out in any order.
        this.nowBillingList.Sort(
            (x, y) => x.item.Sorting.CompareTo(y.item.Sorting)
        );
    }

    /// <summary>
    /// Returns standalone main-tab rows (SeriesID 0 or below) that pass the period, condition and
    /// history checks; series rows are left to GetSerise.
    /// </summary>
    List<App.UI.BillingItem> GetNoneSerise()
    {

        var list = new List<App.UI.BillingItem>();
        foreach (var item in Singleton<Manager>.Inst.Data.pBilling.Items)
        {
            var info = item.Value;

            if (info.Tab != (int)Table.Enum.BillingTabType.MAIN) continue;
            if (info.SeriesID > 0) continue;
            if (!CheckSalePeriod(info)) continue;
            if (!CheckSaleCondition(info)) continue;
            if (!CheckHistoryBuy(info)) continue;

            list.Add(new App.UI.BillingItem(info));
        }
        return list;
    }




    /// <summary>
    /// The first row of each series gates the whole series by its Tab and by CheckPrecedBuy. After
    /// that, every row is filtered on its own, so several rows of one series can be listed
    /// together.
    /// </summary>
    List<App.UI.BillingItem> GetSerise()
    {
        var list = new List<App.UI.BillingItem>();

        foreach (var data in Singleton<Manager>.Inst.GenData.BillingSeries)
        {
            var front = data.Value[0];
            if (front.Tab != (int)Table.Enum.BillingTabType.MAIN) continue;
            if (!CheckPrecedBuy(front)) continue;


            for (int i = 0; i < data.Value.Count; i++)
            {
                var item = data.Value[i];
                if (!CheckSalePeriod(item)) continue;
                if (!CheckSaleCondition(item)) continue;
                if (!CheckHistoryBuy(item)) continue;
                if (!CheckUnionBuy(item)) continue;

                list.Add(
                    new App.UI.BillingItem(item)
                    );
            }
        }

        return list;
    }

    /// <summary>
    /// Returns false at the first failing rule. A character rule whose unit id is missing from Unit
    /// passes. Level bounds are inclusive, and a zero value turns a rule off. Example for the tail:
    /// with Condition_Reborn 2 and Condition_Stage 50, Reborn.count 3 returns true at the reborn
    /// check; count 2 needs MaxLv of 50 or more; count 1 returns false.
    /// </summary>
    bool CheckSaleCondition(Item item)
    {
        if (item.Condition_NoneChar != 0
            && (Global.Manager.UI.Data.Unit.ContainsKey(item.Condition_NoneChar)
            && Global.Manager.UI.Data.Unit[item.Condition_NoneChar].isHave))
            return false;

        if (item.Condition_Char != 0
            && (Global.Manager.UI.Data.Unit.ContainsKey(item.Condition_Char)
            && !Global.Manager.UI.Data.Unit[item.Condition_Char].isHave))
            return false;

        if (item.Condition_NonCostume != 0 && Global.Manager.UI.Data.IsHaveGroupCostume(item.Condition_NonCostume))
            return false;


        if (item.Condition_AccLv_Min != 0 && Global.Data.User.PartyLv < item.Condition_AccLv_Min)
            return false;

        if (item.Condition_AccLv_Max != 0 && Global.Data.User.PartyLv > item.Condition_AccLv_Max)
            return false;

        if (item.Condition_Reborn != 0 && Global.Data.User.Reborn.count > item.Condition_Reborn)
            return true;

        if (item.Condition_Stage != 0)
        {
            if (Global.Data.User.Reborn.count == item.Condition_Reborn
                && Global.Data.User.MaxLv >= item.Condition_Stage)
                return true;
            return false;
        }
        return true;
    }

    /// <summary>
    /// NONE rows are never on sale and ALLTIME rows always are. PERIOD rows are on sale only while
    /// GlobalTime lies between Sale_Start and Sale_End, both ends included. Any other value falls
    /// through to true.
    /// </summary>
    public bool CheckSalePeriod(Item item)
    {
        switch (item.Sale_period)
        {
            case (int)Table.Enum.BillingSaleType.NONE:
                return false;

            case (int)Table.Enum.BillingSaleType.ALLTIME:
                break;

            case (int)Table.Enum.BillingSaleType.PERIOD:
                {
                    int checkStart = DateTime.Compare(Convert.ToDateTime(item.Sale_Start), Global.Utils.GlobalTime);
                    int checkEnd = DateTime.Compare(Convert.ToDateTime(item.Sale_End), Global.Utils.GlobalTime);
                    if (checkStart > 0 || checkEnd < 0)
                        return false;
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// Decides whether a series that follows another may appear; a Series_Condition below 1 means
    /// there is no prerequisite. Prerequisite rows that are in their period and still purchasable
    /// are counted. The follow-up shows only when that count is zero, or when the prerequisite's
    /// first row fails CheckSaleCondition. Example: one in-period row still buyable gives count 1,
    /// so the follow-up needs series[0] to fail its conditions.
    /// </summary>
    bool CheckPrecedBuy(Item item)
    {
        if (item.Series_Condition < 1)
            return true;
        BillingSeries series = Singleton<Manager>.Inst.GenData.BillingSeries[item.Series_Condition];

        int count = 0;
        for (int i = 0, max = series.Count; i < max; i++)
        {
            if (!CheckSalePeriod(series[i])) continue;

            if (CheckHistoryBuy(series[i]))
                count++;
        }
        if (count == 0)
            return true;
        else if (!CheckSaleCondition(series[0]))
            return true;

        return false;
    }

    /// <summary>
    /// True means the row may still be sold. A product with no IAPInfo record is always sellable.
    /// Otherwise Sale_Type decides, and every blocking case also requires State 3. INF, UNION and
    /// unknown types return true here; UNION is judged by CheckUnionBuy.
    /// </summary>
    bool CheckHistoryBuy(Item item)
    {
        bool containsIAP = Global.Manager.UI.Data.IAPInfo.ContainsKey(item.ProductID);
        if (!containsIAP)
            return true;
        App.Net.IAP info = Global.Manager.UI.Data.IAPInfo[item.ProductID];


        switch (item.Sale_Type)
        {
            case (int)Table.Enum.BillingSaleCount.INF:
                return true;

            case (int)Table.Enum.BillingSaleCount.ONCE:
                if (info.State == 3)
                    return false;
                break;

            case (int)Table.Enum.BillingSaleCount.DAILY:
                // DAILY compares only the month and day of the purchase time with GlobalTime, and
                // MONTHLY compares only the month.
                if (info._d.Month == Global.Utils.GlobalTime.Month)
                if (info._d.Day == Global.Utils.GlobalTime.Day && info.State == 3)
                   return false;

                break;

            case (int)Table.Enum.BillingSaleCount.MONTHLY:

                if (info._d.Month == Global.Utils.GlobalTime.Month && info.State == 3)
                    return false;
                break;

            case (int)Table.Enum.BillingSaleCount.RANGECOUNT:
                if (info.State != 3)
                    return true;

                // RANGECOUNT blocks only when the recorded purchase time lies strictly between
                // Sale_Start and Sale_End.
                int checkStart = DateTime.Compare(Convert.ToDateTime(item.Sale_Start), info._d);
                int checkEnd = DateTime.Compare(Convert.ToDateTime(item.Sale_End), info._d);

                if (checkStart < 0 && checkEnd > 0)
                    return false;
                break;
        }

        return true;
    }

    /// <summary>
    /// Only UNION rows are checked against their own series: any series row whose recorded purchase
    /// time is still ahead of GlobalTime hides this row. The product-132 branch can return true
    /// first. Product 132 is otherwise refused at the end.
    /// </summary>
    bool CheckUnionBuy(Item item)
    {
        if (item.Sale_Type == (int)Table.Enum.BillingSaleCount.UNION)
        {

            var series = Singleton<Manager>.Inst.GenData.BillingSeries[item.SeriesID];
            for (int i = 0, max = series.Count; i < max; i++)
            {
                if (!Global.Manager.UI.Data.IAPInfo.ContainsKey(series[i].ProductID))
                    continue;
                DateTime buyTime = Global.Manager.UI.Data.IAPInfo[series[i].ProductID]._d;

                var seriesItem = Singleton<Manager>.Inst.Data.pBilling.Items[series[i].ProductID];
                if (item.ProductID == 132
                    && seriesItem.GoodsOption[1] == 0
                    && buyTime > Global.Utils.GlobalTime)
                {
                    //황금열쇠 만료시간 연장로직
                    if (Global.Manager.UI.Data.IAPInfo.ContainsKey(item.ProductID)
                        && Global.Manager.UI.Data.IAPInfo[item.ProductID]._d > Global.Utils.GlobalTime)
                        return false;

                    var now = Global.Utils.GlobalTime;
                    // Example: GoodsOption[0] 10080 with a limit of 3 gives 10080 − 3·1440 = 5760,
                    // so the row shows when the linked purchase time is more than 5760 minutes
                    // after now.
                    float remainMin = seriesItem.GoodsOption[0] //분단위 reset 초기화 시간
                        - Singleton<TableConst>.Instance.GoldFever_Upgrade_Time_Limit * 24f * 60f;
                    if (remainMin > 0 && buyTime > now.AddMinutes(remainMin))
                    {
                        return true;
                    }

                }
                if (buyTime > Global.Utils.GlobalTime)
                    return false;
            }
        }

        if (item.ProductID == 132)//아무것도 연동이 없는데 등장하면 안되는것들
            return false;

        return true;
    }

    /// <summary>
    /// Returns CheckHistoryBuy's result unchanged.
    /// </summary>
    bool CheckBoughtItem(Item item)
    {
        if (CheckHistoryBuy(item))
            return true;

        return false;
    }

    /// <summary>
    /// Creates rows only while the pool is empty: one per entry when fewer than five, otherwise
    /// five. The list is then rebuilt again, and the wrap content is re-indexed against the new
    /// count.
    /// </summary>
    public void SetIcon()
    {
        if (this.prefabPool.Count < 1)
        {
            if (this.nowBillingList.Count < 5)
            {
                for (int i = 0; i < this.nowBillingList.Count; i++)
                    AllcateIcon(i);
            }
            else
            {
                for (int i = 0; i < 5; i++)
                    AllcateIcon(i);
            }
        }
        SetShopList();

        // Assigned before SortList, which re-lays out the rows through the wrap content.
        this.wrap.onInitializeItem = OnInitializeItem;
        SortList();


    }

    /// <summary>
    /// Loads a CashShopItem row, attaches it under the grid, binds it to this list at realIndex and
    /// keeps it in the pool.
    /// </summary>
    void AllcateIcon(int realIndex)
    {
        GameObject cash = Global.Manager.Resource.LoadUiResource("UI/Shop/CashShopItem");
        Global.Manager.UI.Util.SetChild(this.grid, cash);
        CashShopItem itemCS = cash.GetComponent<CashShopItem>();
        itemCS.Init(this, realIndex);
        this.prefabPool.Add(cash);
    }

    /// <summary>
    /// Wrap-content callback: a row whose realIndex is below nowBillingList.Count is rebound and
    /// shown, and any other row is hidden. Mathf.Abs turns a negative realIndex such as −2 into
    /// index 2.
    /// </summary>
    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (this.nowBillingList.Count > realIndex)
        {
            CashShopItem itemCS = go.GetComponent<CashShopItem>();
            itemCS.Init(this, Mathf.Abs(realIndex));
            go.SetActive(true);
        }
        else
            go.SetActive(false);
    }

    /// <summary>
    /// Bounds scrolling to the current list count, then resets clipping and repositions the rows.
    /// </summary>
    public void SortList()
    {
        this.wrap.SetMinMaxIndex(this.nowBillingList.Count);
        this.wrap.ResetClipping();
        this.wrap.SortBasedOnScrollMovement();
    }

    /// <summary>
    /// Updates only the index bounds, without repositioning rows.
    /// </summary>
    public void ResetList()
    {
        this.wrap.SetMinMaxIndex(this.nowBillingList.Count);
    }


    /// <summary>
    /// Among package rows passing all three checks, the lowest SeriesID wins, and ties go to the
    /// lowest Series_Sequence. Example: (2,1), (1,3), (1,2) selects (1,2).
    /// </summary>
    void SetSpecialBox()
    {
        this.specialItem = null;
        if (this.rightTabs == null)
        {
            rightTabs = new List<Item>();
            foreach (var item in Singleton<Manager>.Inst.Data.pBilling.Items)
            {
                if (item.Value.Tab == (int)Table.Enum.BillingTabType.PACKAGE
                && item.Value.Sale_period != (int)Table.Enum.BillingSaleType.NONE)
                    this.rightTabs.Add(item.Value);
            }
        }
        for (int i = 0, max = this.rightTabs.Count; i < max; i++)
        {
            Item item = this.rightTabs[i];
            int idx = item.ProductID;

            // Recorded before the filters, so a DAILY row counts even when it is out of period or
            // blocked by history.
            if (item.Sale_Type == (int)Table.Enum.BillingSaleCount.DAILY)
                this.daySpcialItem = item;

            if (!CheckSalePeriod(item))
                continue;
            if (!CheckSaleCondition(item))
                continue;
            if (!CheckHistoryBuy(item))
                continue;

            if (this.specialItem != null)
            {
                if (this.specialItem.SeriesID > item.SeriesID)
                {
                    this.specialItem = item;
                }
                else if (this.specialItem.SeriesID == item.SeriesID
                        && this.specialItem.Series_Sequence > item.Series_Sequence)
                {
                    this.specialItem = item;
                }

            }
            else
            {
                this.specialItem = item;
            }
        }

        // With no DAILY package row, the method stops here, leaving the box and sold-out objects
        // as they were, even when a specialItem was chosen.
        if (daySpcialItem == null)
            return;
        if (this.specialItem == null)
        {
            this.specialBox.gameObject.SetActive(false);
            this.soldOut.gameObject.SetActive(true);
            // Reads the daily package's purchase record through the indexer, so this branch
            // expects IAPInfo to hold that ProductID.
            DateTime finish = Global.Manager.UI.Data.IAPInfo[this.daySpcialItem.ProductID]._d;
            DateTime addDay = finish.AddDays(1);
            // A last purchase at 15:30 on some day yields midnight at the start of the following
            // day; time of day is dropped.
            DateTime lastDay = new DateTime(addDay.Year, addDay.Month, addDay.Day);

            var diff = lastDay - new DateTime(1970, 1, 1);
            this.ttl = Convert.ToInt64(diff.TotalSeconds);
            return;
        }
        SetPackageInfo(this.specialItem.ProductID);
        SetPackageBtn(this.specialItem.ProductID);
    }




    /// <summary>
    /// Fills the box from the ArmsBoxDesc row named by the product's ArmsBoxID. Entry 0 of ItemIcon
    /// and ItemDesc1 goes to the box icon and label, and child i of GoodsGrp takes entry i+1, so
    /// both arrays need at least childCount+1 entries.
    /// </summary>
    void SetPackageInfo(int idx)
    {
        this.specialBox.gameObject.SetActive(true);
        this.soldOut.gameObject.SetActive(false);
        Item item = Singleton<Manager>.Inst.Data.pBilling.Items[idx];
        Table.Sheet.ArmsBoxDesc.Item armesItem = Singleton<Manager>.Inst.GenData.ArmsBoxDesc[item.ArmsBoxID];
        UILabel title = this.specialBox.transform.Find("Title").GetComponent<UILabel>();
        Transform itemBoxGrp = this.specialBox.transform.Find("ItemBoxGrp");
        UISprite exitArmsIcon = itemBoxGrp.Find("BoxIcon").GetComponent<UISprite>();
        UILabel exitArmsLabel = itemBoxGrp.Find("Label").GetComponent<UILabel>();

        Transform goodsGrp = this.specialBox.transform.Find("GoodsGrp");


        exitArmsLabel.text = armesItem.ItemDesc1[0];
        exitArmsIcon.spriteName = armesItem.ItemIcon[0];


        for (int i = 0, max = goodsGrp.childCount; i < max; i++)
        {
            Transform child = goodsGrp.GetChild(i);
            child.Find("Icon").GetComponent<UISprite>().spriteName = armesItem.ItemIcon[i + 1];
            child.Find("Label").GetComponent<UILabel>().text = armesItem.ItemDesc1[i + 1];
        }


        title.text = item.Product_Name;
    }

    /// <summary>
    /// When the purchase record's State equals BillingState.SENT, the reward button replaces the
    /// buy button; both buttons call BuyBtnClick.
    /// </summary>
    void SetPackageBtn(int idx)
    {
        Item item = Singleton<Manager>.Inst.Data.pBilling.Items[idx];
        Transform btnGrp = this.specialBox.transform.Find("BtnGrp");
        Transform buyBtnGrp = btnGrp.Find("BuyBtnGrp");
        Transform rewardBtnGrp = btnGrp.Find("RewardBtnGrp");
        if (Global.Manager.UI.Data.IAPInfo.ContainsKey(idx)
        && Global.Manager.UI.Data.IAPInfo[item.ProductID].State == (int)Table.Enum.BillingState.SENT)
        {
            rewardBtnGrp.gameObject.SetActive(true);
            buyBtnGrp.gameObject.SetActive(false);
            UIEventListener.Get(rewardBtnGrp.gameObject).onClick = BuyBtnClick;
        }
        else
        {
            rewardBtnGrp.gameObject.SetActive(false);
            buyBtnGrp.gameObject.SetActive(true);
            UIEventListener.Get(buyBtnGrp.gameObject).onClick = BuyBtnClick;
        }

        UILabel priceText = buyBtnGrp.Find("Label").GetComponent<UILabel>();
        UISprite unitIcon = buyBtnGrp.Find("Icon").GetComponent<UISprite>();
        // Uses store metadata keyed by ProductCode when it exists, naming the icon sprite from its
        // ISO currency code. Otherwise only the label is set, from GetGoodsCountryPrice.
        if (Platform.IAPBase.Meta.ContainsKey(item.ProductCode))
        {
            Platform.IAPBase.IAPDesc iapInfo = Platform.IAPBase.Meta[item.ProductCode];
            unitIcon.spriteName = "icon_money_" + iapInfo.isoCurrencyCode;
            priceText.text = (iapInfo.localizedPrice).ToString();
        }
        else
        {
            priceText.text = Global.Manager.UI.Util.GetGoodsCountryPrice(item.ProductID);
        }



    }

    /// <summary>
    /// Refreshes box content and buttons for the current specialItem, which must not be null.
    /// </summary>
    void SetSpecialItem()
    {
        SetPackageInfo(this.specialItem.ProductID);
        SetPackageBtn(this.specialItem.ProductID);
    }





    /// <summary>
    /// Remaining seconds are ttl minus Secs() minus TzBySec. Nothing changes when ttl is zero or
    /// the remainder is negative or over 24 hours. A remainder of 3600 shows a one-hour countdown;
    /// at exactly zero the label is written and SetSpecialBox re-evaluates the box.
    /// </summary>
    public void SoldOutInfo()
    {
        if (ttl == 0)
            return;
        long inter = this.ttl - Global.Utils.Secs() - Global.Utils.TzBySec;
        if (inter > 24 * 3600 || inter < 0)
            return;

        UILabel timer = soldOut.Find("TimerGrp/Label").GetComponent<UILabel>();
        timer.text = Global.Manager.UI.Util.ConvetSecToTimeString(inter, 1);

        if (inter <= 0)
        {
            SetSpecialBox();
        }
    }

    /// <summary>
    /// If the shown package has left its sale period, the whole view is rebuilt instead of buying.
    /// Otherwise the connecting panel opens, IAPResp receives the result, and any exception is
    /// logged.
    /// </summary>
    void BuyBtnClick(GameObject go)
    {
        try
        {
            if (!CheckSalePeriod(Singleton<Manager>.Inst.Data.pBilling.Items[this.specialItem.ProductID]))
            {
                Init();
                return;
            }

            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.CONNECTING_PANEL);
            Global.Data.User.Purchase(this.specialItem.ProductID, IAPResp);
        }
        catch (Exception e)
        {
            AppLogger.OnException(e);
        }
    }

    /// <summary>
    /// An error result throws into the catch, and the finally block closes the connecting panel in
    /// every case. The returned iap record replaces the stored one before the rebuild, so the
    /// history checks see the new purchase.
    /// </summary>
    void IAPResp(string result, string reply, App.Net.ReqBase reqBase)
    {

        try
        {
            Singleton<App.Net.ApiTrans>.Inst.IfErrorThrowException(result);
            var recv = NJson.Decode<App.Net.IapEndProcess.Ack>(reply);
            var rewardList = recv.rewardList;

            if (recv.iap != null)
            {
                Global.Manager.UI.Data.IAPInfo[recv.iap.ProuctId] = recv.iap;
            }

            if (rewardList != null)
            {
                Global.Box.Arms.ApplyRewardList(rewardList);
                // specialItem still points at the bought package here, because SetSpecialBox runs
                // only afterwards.
                var item = Singleton<Manager>.Inst.Data.pBilling.Items[this.specialItem.ProductID];
                Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.BOX_OPEN_PANEL, new object[] { rewardList, item.ArmsBoxID });
                Global.Info.IsShowIapPopUp = false;
                Global.Manager.UI.Panel.ForceRefrashWeapon();
            }

            // The box is re-chosen first, then the list is rebuilt and the rows are re-indexed;
            // SetIcon rebuilds the list once more itself.
            SetSpecialBox();
            SetShopList();
            SetIcon();
        }
        catch (Exception e)
        {
            AppLogger.OnException(e);
        }
        finally
        {
            var iapPanel = Global.Manager.UI.Panel.LoadPanel(App.Enum.UI_PANEL.CONNECTING_PANEL).GetComponent<SubBasePanel>();
            iapPanel.EndPanel();
        }
    }
}
