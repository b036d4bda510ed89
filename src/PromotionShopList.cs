/*
 * Builds the promotion shop. It picks which billing table rows this player can buy, lists them in
 * a recycling scroll view, and runs a featured package box with its own purchase flow. SetShopList
 * gathers single products through GetNoneSerise and series products through GetSerise. Both use
 * the same Check* predicates, which read the player's units, levels and purchase records in
 * IAPInfo. SetIcon creates at most five row objects once and lets the wrap content reuse them
 * through OnInitializeItem. SetSpecialBox shows either the featured item or a sold-out countdown
 * that SoldOutInfo updates, and IAPResp rebuilds all three parts after a purchase.
 */
using System.Collections.Generic;
using System;
using App.Net;
using static Table.Sheet.Billing;
using UnityEngine;
using static Platform.IAPBase;

using Core.Utils;
using Table;

using App.UI;
using App.Enum;
using Table.Sheet;
using Table.Ganerate;
public class PromotionShopList
{
    GameObject parent;
    Transform specialBox;
    Transform soldOut;
    Transform panel;
    GameObject grid;
    EFUIWrapContent wrap;

    /// <summary>
    /// Sorted rows the list shows; the index passed to PromotionShopItem.Init and OnInitializeItem
    /// is a position in this list.
    /// </summary>
    public List<BillingItem> nowBillingList;
    /// <summary>
    /// Row objects created by AllcateIcon; while it is empty, SetIcon creates new rows, and once
    /// filled the wrap content only reuses them.
    /// </summary>
    List<GameObject> prefabPool;

    /// <summary>
    /// Candidates for the featured box: rows with Tab 1 and a nonzero Sale_period. It is built from
    /// the table on the first SetSpecialBox call and kept afterwards.
    /// </summary>
    List<Item> rightTabs;

    /// <summary>
    /// Unix-epoch seconds of the midnight after the daily item's recorded purchase day, set by
    /// SetSpecialBox; zero makes SoldOutInfo do nothing.
    /// </summary>
    long ttl;
    Item specialItem;
    /// <summary>
    /// Last Sale_Type 2 row met in rightTabs, taken whether or not it passes the filters; its
    /// purchase date drives the sold-out countdown.
    /// </summary>
    Item daySpcialItem;
    /// <summary>
    /// Resolves every child by a fixed hierarchy path, so renaming a node in the prefab makes Find
    /// return null and the chained Find calls throw.
    /// </summary>
    public PromotionShopList(GameObject parent)
    {
        this.parent = parent;
        panel = parent.transform.Find("CashListGrp").Find("ItemGrp").Find("ItemList");
        grid = panel.Find("ItemGrid").gameObject;

        specialBox = parent.transform.Find("SpecialBox").Find("PackageItem");
        soldOut = parent.transform.Find("SpecialBox").Find("SoldOutIcon");

        wrap = grid.GetComponent<EFUIWrapContent>();

        nowBillingList = new List<BillingItem>();
        prefabPool = new List<GameObject>();
    }

    /// <summary>
    /// SetIcon calls SetShopList again itself, so the list is rebuilt after SetSpecialBox has run.
    /// </summary>
    public void Init()
    {
        SetShopList();
        SetSpecialBox();
        SetIcon();
    }

    public void DisActive()
    {
        parent.SetActive(false);
    }

    public void OnActive()
    {
        parent.SetActive(true);
    }
    
    

    /// <summary>
    /// IAPInfo.SetData runs before filtering because every Check* predicate reads purchase records
    /// from IAPInfo. List.Sort is not stable, so rows with equal Tab_1 have no guaranteed order.
    /// </summary>
    public void SetShopList()
    {
        nowBillingList.Clear();
        Global.Manager.UI.Data.IAPInfo.SetData();
        nowBillingList.AddRange(GetNoneSerise());
        nowBillingList.AddRange(GetSerise());

        nowBillingList.Sort(sortByTab);
    }

    /// <summary>
    /// Orders rows by ascending Tab_1 of their table item.
    /// </summary>
    static Comparison<BillingItem> sortByTab = (x, y) =>
    {
        return x.item.Tab_1.CompareTo(y.item.Tab_1);
    };

    /// <summary>
    /// Collects rows that belong to no series (SeriesID 0 or less) and have Promotion_Check 1. Each
    /// must pass the period, condition, purchase-history and store checks in that order, and the
    /// first failing check drops it.
    /// </summary>
    List<BillingItem> GetNoneSerise()
    {
        List<BillingItem> output = new List<BillingItem>();
        foreach (var item in Singleton<Table.Manager>.Inst.Data.pBilling.Items)
        {
            Item choiceItem = item.Value;
            if (choiceItem.Promotion_Check != 1)
            {
                continue;
            }

            if (choiceItem.SeriesID > 0)
            {
                continue;
            }
            if (!CheckSalePeriod(choiceItem))
            {
                continue;
            }
            if (!CheckSaleCondition(choiceItem))
            {
                continue;
            }
            if (!CheckHistoryBuy(choiceItem))
            {
                continue;
            }
            if (!CheckStore(choiceItem))
            {
                continue;
            }

            output.Add(new BillingItem(choiceItem, 0));
        }

        return output;
    }

    /// <summary>
    /// Collects series rows. Only the first entry of a series decides whether the whole series is
    /// promoted and whether its prerequisite series blocks it, so every series needs at least one
    /// entry. After that each entry is filtered one by one, which adds CheckUnionBuy to the
    /// single-product checks.
    /// </summary>
    List<BillingItem> GetSerise()
    {
        List<BillingItem> output = new List<BillingItem>();
        var dic = Singleton<Table.Manager>.Inst.GenData.BillingSeries;
        foreach (KeyValuePair<int, BillingSeries> choiceSerise in dic)
        {
            Item firstItem = choiceSerise.Value[0];
            if (firstItem.Promotion_Check != 1)
            {
                continue;
            }
            if (!CheckPrecedBuy(firstItem))
            {
                continue;
            }

            BillingSeries nowSerise = choiceSerise.Value;
            for (int i = 0, count = nowSerise.Count; i < count; i++)
            {
                Item choiceItem = nowSerise[i];
                if (!CheckSalePeriod(choiceItem))
                {
                    continue;
                }
                if (!CheckSaleCondition(choiceItem))
                {
                    continue;
                }
                if (!CheckHistoryBuy(choiceItem))
                {
                    continue;
                }
                if (!CheckStore(choiceItem))
                {
                    continue;
                }
                // CheckUnionBuy only restricts Sale_Type 5 rows and product 132; for other rows it
                // passes.
                if (!CheckUnionBuy(choiceItem))
                {
                    continue;
                }

                output.Add(new BillingItem(choiceItem, 0));
            }
        }

        return output;
    }

    /// <summary>
    /// Returns false at the first failed requirement, and some fields return early. A unit id
    /// missing from the Unit dictionary skips its check instead of failing it, and the level bounds
    /// are inclusive, so with Min 10 and Max 20 a PartyLv of 10 or 20 passes. A zero field means no
    /// requirement.
    /// </summary>
    private bool CheckSaleCondition(Item item)
    {

        if (item.Condition_NoneChar != 0)
        {
            if (Global.Manager.UI.Data.Unit.ContainsKey(item.Condition_NoneChar))
            {
                if (Global.Manager.UI.Data.Unit[item.Condition_NoneChar].isHave)
                {
                    return false;
                }
            }
        }

        if (item.Condition_Char != 0)
        {
            if (Global.Manager.UI.Data.Unit.ContainsKey(item.Condition_Char))
            {
                if (!Global.Manager.UI.Data.Unit[item.Condition_Char].isHave)
                {
                    return false;
                }
            }
        }

        if (item.Condition_NonCostume != 0)
        {

            if (Global.Manager.UI.Data.IsHaveGroupCostume(item.Condition_NonCostume))
            {
                return false;
            }
        }

        if (item.Condition_AccLv_Min != 0)
        {
            if (Global.Data.User.PartyLv < item.Condition_AccLv_Min)
            {
                return false;
            }
        }
        if (item.Condition_AccLv_Max != 0)
        {
            if (Global.Data.User.PartyLv > item.Condition_AccLv_Max)
            {
                return false;
            }
        }
        // Reborn count above Condition_Reborn ends the check with true, skipping the stage and
        // buy-product rules; with Condition_Reborn 2, a reborn count of 3 passes here.
        if (item.Condition_Reborn != 0)
        {
            if (Global.Data.User.Reborn.count > item.Condition_Reborn)
            {
                return true;
            }
        }
        // Needs the reborn count to equal Condition_Reborn and MaxLv to reach the stage, then
        // returns without checking Condition_BuyProductID. With Reborn 2 and Stage 50, count 2 and
        // MaxLv 60 passes, while MaxLv 40 or count 1 fails.
        if (item.Condition_Stage != 0)
        {
            if (Global.Data.User.Reborn.count != item.Condition_Reborn || Global.Data.User.MaxLv < item.Condition_Stage)
            {
                return false;
            }
            return true;
        }

        // Requires a prior purchase: the product must exist in the table or the indexer throws.
        // Sale_Type 7 (this row's own type) only needs a record for that product. Any other type
        // needs CheckHistoryBuy of that product to report it as no longer buyable.
        if (item.Condition_BuyProductID != 0)
        {
            Item needItem = Singleton<Table.Manager>.Inst.Data.pBilling.Items[item.Condition_BuyProductID];
            if (item.Sale_Type == 7)
            {
                bool check = Global.Manager.UI.Data.IAPInfo.ContainsKey(item.Condition_BuyProductID);
                if (check)
                {
                    return true;
                }
            }
            else if (!CheckHistoryBuy(needItem))
            {
                return true;
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// Sale_period 0 always fails and 1 always passes. With 2, the current time must lie between
    /// Sale_Start and Sale_End, both ends included. Any other value passes.
    /// </summary>
    public bool CheckSalePeriod(Item item)
    {
        switch (item.Sale_period)
        {
            case 0:
                return false;
            case 1:
                return true;
            case 2:
                var time = DateTime.Compare(Convert.ToDateTime(item.Sale_Start), Global.Utils.GlobalTime);
                var time2 = DateTime.Compare(Convert.ToDateTime(item.Sale_End), Global.Utils.GlobalTime);
                if (time > 0 || time2 < 0)
                {
                    return false;
                }
                break;
        }

        return true;
    }

    /// <summary>
    /// Gates a series behind the series named in Series_Condition. It counts that series' in-period
    /// entries that CheckHistoryBuy still reports as buyable. With none left, or when the
    /// prerequisite's first entry fails its own sale conditions, this series opens; otherwise it
    /// stays hidden. For example, three prerequisite entries with one still buyable keep it hidden
    /// if that first entry's conditions pass.
    /// </summary>
    private bool CheckPrecedBuy(Item item)
    {
        if (item.Series_Condition < 1)
        {
            return true;
        }

        BillingSeries findSeries = Singleton<Table.Manager>.Inst.GenData.BillingSeries[item.Series_Condition];

        int buyCount = 0;
        for (int i = 0, count = findSeries.Count; i < count; i++)
        {
            if (!CheckSalePeriod(findSeries[i]))
            {
                continue;
            }

            if (CheckHistoryBuy(findSeries[i]))
            {
                buyCount++;
            }
        }

        if (buyCount == 0)
        {
            return true;
        }

        if (!CheckSaleCondition(findSeries[0]))
        {
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// True means the item may be offered again. Products with no purchase record always pass, and
    /// the outcome for recorded ones depends on this item's Sale_Type and the record's State and
    /// date _d.
    /// </summary>
    private bool CheckHistoryBuy(Item item)
    {
        bool buy = Global.Manager.UI.Data.IAPInfo.ContainsKey(item.ProductID);

        if (!buy)
        {
            return true;
        }

        App.Net.IAP iapInfo = Global.Manager.UI.Data.IAPInfo[item.ProductID];
        // Types 0, 5, 6 and unknown values always pass; Sale_Type 5 limits are applied separately
        // by CheckUnionBuy.
        switch (item.Sale_Type)
        {
            case 0:
                return true;
            case 1:
                if (iapInfo.State == 3)
                {
                    return false;
                }

                break;
            // Blocks only when the record has State 3 and the same month and day as now; the year
            // is not compared.
            case 2:
                var now = (DateTime)Global.Utils.GlobalTime;
                if (iapInfo._d.Month == now.Month)
                {
                    if (iapInfo._d.Day == now.Day && iapInfo.State == 3)
                    {
                        return false;
                    }
                }

                break;
            // Blocks when the record has State 3 and the same month as now, whatever the day.
            case 3:
                now = (DateTime)Global.Utils.GlobalTime;
                if (iapInfo._d.Month == now.Month && iapInfo.State == 3)
                {
                    return false;
                }

                break;
            // With State 3, blocks when the recorded purchase lies strictly inside the current
            // Sale_Start to Sale_End window, so a purchase from an earlier window does not block.
            case 4:

                if (iapInfo.State != 3)
                {
                    return true;
                }

                var start = DateTime.Compare(Convert.ToDateTime(item.Sale_Start), iapInfo._d);
                var end = DateTime.Compare(Convert.ToDateTime(item.Sale_End), iapInfo._d);

                if (start < 0 && end > 0)
                {
                    return false;
                }
                break;
            case 5:
                break;
            case 6:
                break;
        }


        return true;
    }

    /// <summary>
    /// Only string.Empty fails; a null Google value is not equal to it and passes.
    /// </summary>
    private bool CheckStore(Item item)
    {
        if (item.Google == string.Empty)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// For Sale_Type 5 it scans the row's series: any entry whose recorded date _d is still later
    /// than now hides this row. Product 132 is otherwise always hidden, and it can only pass
    /// through the early true branch inside the loop.
    /// </summary>
    private bool CheckUnionBuy(Item item)
    {
        if (item.Sale_Type == 5)
        {
            BillingSeries seriesItems = Singleton<Table.Manager>.Inst.GenData.BillingSeries[item.SeriesID];
            for (int i = 0, count = seriesItems.Count; i < count; i++)
            {
                if (!Global.Manager.UI.Data.IAPInfo.ContainsKey(seriesItems[i].ProductID))
                {
                    continue;
                }

                DateTime iapTime = Global.Manager.UI.Data.IAPInfo[seriesItems[i].ProductID]._d;
                Item choiceItem = Singleton<Table.Manager>.Inst.Data.pBilling.Items[seriesItems[i].ProductID];
                // Product 132 can show while another entry with GoodsOption[1] 0 is still active.
                // This needs no active record of 132 itself, and the active entry must end later
                // than now plus the remaining minutes.
                if (item.ProductID == 132 && choiceItem.GoodsOption[1] == 0 && iapTime > Global.Utils.GlobalTime)
                {
                    if (Global.Manager.UI.Data.IAPInfo.ContainsKey(item.ProductID))
                    {
                        var iapData = Global.Manager.UI.Data.IAPInfo[item.ProductID];
                        if (iapData._d > Global.Utils.GlobalTime)
                        {
                            return false;
                        }
                    }

                    DateTime now = (DateTime)Global.Utils.GlobalTime;
                    // GoodsOption[0] minus the limit converted from days to minutes. For example
                    // 43200 minus 7 × 1440 gives 33120, so the active entry must end more than
                    // 33120 minutes from now; zero or less never passes.
                    float remainMinutes = choiceItem.GoodsOption[0] - (Singleton<TableConst>.Instance.GoldFever_Upgrade_Time_Limit * 24f * 60f);

                    if (remainMinutes > 0)
                    {
                        if (iapTime > now.AddMinutes(remainMinutes))
                        {
                            return true;
                        }
                    }
                }

                if (iapTime > Global.Utils.GlobalTime)
                {
                    return false;
                }
            }
        }

        if (item.ProductID == 132)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Gives the same result as CheckHistoryBuy.
    /// </summary>
    bool CheckBoughtItem(Item item)
    {
        if (CheckHistoryBuy(item))
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Row objects are created only while the pool is empty, and at most five of them, from
    /// whatever nowBillingList holds at that moment. An empty list creates none, so a later call
    /// tries again.
    /// </summary>
    public void SetIcon()
    {
        if (prefabPool.Count < 1)
        {
            if (nowBillingList.Count < 5)
            {
                for (int i = 0, count = nowBillingList.Count; i < count; i++)
                {
                    AllcateIcon(i);
                }
            }
            else
            {
                for (int i = 0, count = 5; i < count; i++)
                {
                    AllcateIcon(i);
                }
            }
        }

        // The list is rebuilt here before SortList, so the index range given to the wrap matches
        // the current rows.
        SetShopList();
        wrap.onInitializeItem = OnInitializeItem;
        SortList();
    }


    /// <summary>
    /// Parents a PromotionShopItem row under the grid, binds it to the given list index and keeps
    /// it in the pool.
    /// </summary>
    void AllcateIcon(int realIndex)
    {
        var item = Global.Manager.Resource.LoadUiResource("UI/Shop/PromotionShopItem");
        Global.Manager.UI.Util.SetChild(grid, item);
        PromotionShopItem script = item.GetComponent<PromotionShopItem>();
        script.Init(this, realIndex);
        prefabPool.Add(item);


    }

    /// <summary>
    /// Wrap-content callback run when a reused row scrolls into place. Indexes past the list end
    /// hide the row. A negative index also satisfies the Count check and is bound through
    /// Mathf.Abs, so -2 shows row 2.
    /// </summary>
    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (nowBillingList.Count > realIndex)
        {
            var script = go.GetComponent<PromotionShopItem>();
            script.Init(this, Mathf.Abs(realIndex));
            go.SetActive(true);
        }
        else
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the scroll range to the row count, then resets clipping and repositions the reused
    /// rows; ResetList only updates the range.
    /// </summary>
    public void SortList()
    {
        wrap.SetMinMaxIndex(nowBillingList.Count);
        wrap.ResetClipping();
        wrap.SortBasedOnScrollMovement();
    }

    public void ResetList()
    {
        wrap.SetMinMaxIndex(nowBillingList.Count);
    }

    /// <summary>
    /// Chooses the featured package among rightTabs rows that pass period, condition and history
    /// checks: the lowest SeriesID wins, and ties go to the lowest Series_Sequence. From (3,2),
    /// (3,1) and (5,1) it keeps (3,1).
    /// </summary>
    void SetSpecialBox()
    {
        specialItem = null;

        if (rightTabs == null)
        {
            rightTabs = new List<Item>();
            var dic = Singleton<Table.Manager>.Inst.Data.pBilling.Items;
            foreach (var item in dic)
            {
                Item checkItem = item.Value;
                if (checkItem.Tab == 1 && checkItem.Sale_period != 0)
                {
                    rightTabs.Add(checkItem);
                }
            }
        }

        for (int i = 0, count = rightTabs.Count; i < count; i++)
        {
            Item choiceItem = rightTabs[i];
            int productID = choiceItem.ProductID;

            // Recorded before the filters so that the countdown can still use a daily item that is
            // sold out.
            if (choiceItem.Sale_Type == 2)
            {
                daySpcialItem = choiceItem;
            }

            if (!CheckSalePeriod(choiceItem))
            {
                continue;
            }
            if (!CheckSaleCondition(choiceItem))
            {
                continue;
            }
            if (!CheckHistoryBuy(choiceItem))
            {
                continue;
            }

            if (specialItem != null)
            {
                if (specialItem.SeriesID > choiceItem.SeriesID)
                {
                    specialItem = choiceItem;
                }
                else if (specialItem.SeriesID == choiceItem.SeriesID)
                {
                    if (specialItem.Series_Sequence > choiceItem.Series_Sequence)
                    {
                        specialItem = choiceItem;
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    continue;
                }
            }
            else
            {
                specialItem = choiceItem;
            }
        }

        // Without a Sale_Type 2 row the method returns before either the box or the sold-out icon
        // is updated.
        if (daySpcialItem == null)
        {
            return;
        }

        // No featured item passes: the sold-out icon replaces the box, and the countdown target is
        // computed only when the daily item has a purchase record.
        if (specialItem == null)
        {
            specialBox.gameObject.SetActive(false);
            soldOut.gameObject.SetActive(true);

            if (!Global.Manager.UI.Data.IAPInfo.ContainsKey(daySpcialItem.ProductID))
            {
                return;
            }

            DateTime nowTime = Global.Manager.UI.Data.IAPInfo[daySpcialItem.ProductID]._d;
            DateTime nextDay = nowTime.AddDays(1);
            // Truncates to midnight, so a purchase at 15:40 gives 00:00 of the following day.
            DateTime newNextDay = new DateTime(nextDay.Year, nextDay.Month, nextDay.Day);

            // Subtracting the Unix epoch turns that midnight into whole seconds since 1970-01-01,
            // which SoldOutInfo compares with Global.Utils.Secs().
            TimeSpan datetimeDif = newNextDay - new DateTime(1970, 1, 1);
            ttl = Convert.ToInt64(datetimeDif.TotalSeconds);
            return;
        }
        else
        {
            SetPackageInfo(specialItem.ProductID);
            SetPackageBtn(specialItem.ProductID);
        }
    }

    /// <summary>
    /// ArmsBoxDesc entry 0 fills the main box, and child i of GoodsGrp uses entry i + 1. Three
    /// children therefore read entries 1 to 3, so both arrays need at least childCount + 1 items.
    /// </summary>
    void SetPackageInfo(int idx)
    {
        specialBox.gameObject.SetActive(true);
        soldOut.gameObject.SetActive(false);

        Item showItem = Singleton<Table.Manager>.Inst.Data.pBilling.Items[idx];
        Table.Sheet.ArmsBoxDesc.Item boxItem = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[showItem.ArmsBoxID];

        UILabel title = specialBox.transform.Find("Title").GetComponent<UILabel>();

        Transform boxGroup = specialBox.transform.Find("ItemBoxGrp");
        UISprite icon = boxGroup.Find("BoxIcon").GetComponent<UISprite>();
        UILabel label = boxGroup.Find("Label").GetComponent<UILabel>();

        Transform goodsGroup = specialBox.transform.Find("GoodsGrp");

        label.text = boxItem.ItemDesc1[0];
        icon.spriteName = boxItem.ItemIcon[0];
        for (int i = 0, count = goodsGroup.childCount; i < count; i++)
        {
            Transform child = goodsGroup.GetChild(i);
            child.Find("Icon").GetComponent<UISprite>().spriteName = (boxItem.ItemIcon[i + 1]);
            child.Find("Label").GetComponent<UILabel>().text = (boxItem.ItemDesc1[i + 1]);
        }

        title.text = showItem.Product_Name;
    }

    /// <summary>
    /// Shows the reward button when the product's record has State 2, otherwise the buy button;
    /// both call BuyBtnClick. Price and currency icon are written to the buy button in either case.
    /// </summary>
    void SetPackageBtn(int idx)
    {
        Item showItem = Singleton<Table.Manager>.Inst.Data.pBilling.Items[idx];
        Transform btnGroup = specialBox.transform.Find("BtnGrp");
        Transform buyBtn = btnGroup.Find("BuyBtnGrp");

        Transform rewardBtn = btnGroup.Find("RewardBtnGrp");
        if (Global.Manager.UI.Data.IAPInfo.ContainsKey(idx) && Global.Manager.UI.Data.IAPInfo[showItem.ProductID].State ==2 )
        {
            rewardBtn.gameObject.SetActive(true);
            buyBtn.gameObject.SetActive(false);

            UIEventListener.Get(rewardBtn.gameObject).onClick = BuyBtnClick;
        }
        else
        {
            rewardBtn.gameObject.SetActive(false);
            buyBtn.gameObject.SetActive(true);
            UIEventListener.Get(buyBtn.gameObject).onClick = BuyBtnClick;
        }
        

        UILabel label = buyBtn.Find("Label").GetComponent<UILabel>();
        UISprite sprite = buyBtn.Find("Icon").GetComponent<UISprite>();

        // Uses the store's localized price and currency icon when metadata exists for the product
        // code; otherwise it falls back to the country price from the UI utility.
        if (Platform.IAPBase.Meta.ContainsKey(showItem.ProductCode))
        {
            IAPDesc temp = Platform.IAPBase.Meta[showItem.ProductCode];
            sprite.spriteName = ("icon_money_" + temp.isoCurrencyCode);
            label.text = (temp.localizedPrice).ToString();
        }
        else
        {
            label.text = (Global.Manager.UI.Util.GetGoodsCountryPrice(showItem.ProductID));
        }
    }

    /// <summary>
    /// Requires specialItem to be set.
    /// </summary>
    void SetSpecialItem()
    {
        SetPackageInfo(specialItem.ProductID);
        SetPackageBtn(specialItem.ProductID);
    }

    /// <summary>
    /// Updates the sold-out timer only when the remaining time is between 0 and 24 hours. For
    /// example, ttl minus Secs() of 7200 with TzBySec 3600 shows one hour.
    /// </summary>
    public void SoldOutInfo()
    {
        if (ttl == 0)
        {
            return;
        }

        long remainSec = (ttl - Global.Utils.Secs()) - Global.Utils.TzBySec;

        if (remainSec > 24 * 3600 || remainSec < 0)
        {
            return;
        }

        UILabel timeLabel = soldOut.Find("TimerGrp").Find("Label").GetComponent<UILabel>();
        timeLabel.text = Global.Manager.UI.Util.ConvetSecToTimeString(remainSec, 1);

        // Negative values have already returned above, so the box is rebuilt only when the
        // remaining time reaches exactly zero.
        if (remainSec <= 0)
        {
            SetSpecialBox();
        }
    }

    /// <summary>
    /// Checks the sale period again before purchasing, because the window may have closed while the
    /// panel was open; in that case the whole shop is rebuilt instead.
    /// </summary>
    void BuyBtnClick(GameObject go)
    {
        try
        {
            var check = CheckSalePeriod(Singleton<Table.Manager>.Inst.Data.pBilling.Items[specialItem.ProductID]);
            if (!check)
            {
                Init();
                return;
            }

            // The connecting panel opened here is closed in IAPResp's finally block.
            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.CONNECTING_PANEL);
            Global.Data.User.Purchase(specialItem.ProductID, IAPResp);
        }
        catch (Exception ex)
        {
            AppLogger.OnException(ex, false);
        }
    }

    /// <summary>
    /// Any error from the result check or from decoding goes to the catch, which logs it and skips
    /// the refresh. The finally block always closes the connecting panel.
    /// </summary>
    void IAPResp(string result, string reply, ReqBase reqBase)
    {
        try
        {
            Singleton<ApiTrans>.Inst.IfErrorThrowException(result);
            var iapEndAck = NJson.Decode<IapEndProcess.Ack>(reply);

            RewardList rl = iapEndAck.rewardList;

            // Stores the returned purchase record first, so the rebuild below filters with the new
            // state.
            if (iapEndAck.iap != null)
            {
                Global.Manager.UI.Data.IAPInfo[iapEndAck.iap.ProuctId] = iapEndAck.iap;
            }

            if (rl != null)
            {
                Global.Box.Arms.ApplyRewardList(rl);

                Item item = Singleton<Table.Manager>.Inst.Data.pBilling.Items[specialItem.ProductID];

                Global.Manager.UI.Panel.ShowPanel(UI_PANEL.BOX_OPEN_PANEL, new object[] { rl, item.ArmsBoxID });

                Global.Info.IsShowIapPopUp = false;
                Global.Manager.UI.Panel.ForceRefrashWeapon();
            }


            // Rebuilds the featured box, the list and the rows so that sold-out items disappear.
            SetSpecialBox();
            SetShopList();
            SetIcon();
        }
        catch (Exception e)
        {
            AppLogger.OnException(e, false);
        }
        finally
        {
            GameObject temp = Global.Manager.UI.Panel.LoadPanel(UI_PANEL.CONNECTING_PANEL);
            temp.GetComponent<SubBasePanel>().EndPanel();

        }
    }

}
