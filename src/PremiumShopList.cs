/*
 * Builds the premium tab of a shop. It filters billing table rows into a sorted list of buyable
 * items, feeds that list to a recycling wrap grid of item prefabs, and fills a separate featured
 * box with one hotdeal package. The filters share the same checks on sale window, ownership and
 * level conditions, and purchase history, all read against IAPInfo and the global clock. Init
 * builds the list, then the featured box, then the icons. A purchase from the featured box goes
 * through BuyBtnClick and IAPResp, which store the returned record and rebuild all three.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Core.Utils;
using static Global;
using Table;
using App.UI;
using App;
using App.Net;
using App.Enum;
using static Table.Sheet.Billing;

public class PremiumShopList
{
    GameObject parent;
    Transform specialBox;
    Transform soldOut;

    Transform panel;
    GameObject grid;
    EFUIWrapContent wrap;

    /// <summary>
    /// The list the wrap grid reads by realIndex; SetShopList rebuilds it and keeps it sorted by
    /// Sorting, ascending.
    /// </summary>
    public List<BillingItem> nowBillingList;


    /// <summary>
    /// Prefab instances created once; as soon as this is non-empty, SetIcon stops allocating and
    /// the wrap grid recycles these.
    /// </summary>
    List<GameObject> prefabPool;

    /// <summary>
    /// Hotdeal rows that are not hidden, gathered lazily on the first SetSpecialBox call and reused
    /// afterwards.
    /// </summary>
    List<Item> rightTabs;

    /// <summary>
    /// Seconds since 1970 of the midnight after the daily package's last purchase; stays zero until
    /// the sold-out branch sets it, and zero makes SoldOutInfo do nothing.
    /// </summary>
    long ttl;

    /// <summary>
    /// Currently featured package; null when no hotdeal row passes the filters.
    /// </summary>
    Item specialItem;
    Item daySpcialItem;

    /// <summary>
    /// Resolves the fixed child hierarchy under parent, so a renamed child makes Find return null
    /// here or later; no table data is read until Init.
    /// </summary>
    public PremiumShopList(GameObject parent)
    {
        this.parent = parent;
        panel = parent.transform.Find("PremiumListGrp").Find ("ItemGrp").Find ("ItemList");
        grid = panel.Find("ItemGrid").gameObject;

        specialBox = parent.transform.Find ("SpecialBox").Find ("PackageItem");
        soldOut = parent.transform.Find ("SpecialBox").Find ("SoldOutIcon");
        wrap = grid.GetComponent<EFUIWrapContent> ();

        nowBillingList = new List<BillingItem>();

        prefabPool = new List<GameObject>();
    }

    public void Init()
    {
        // Order matters: the list must be filled before SetIcon sizes the pool and sets the wrap
        // range.
        SetShopList ();
        SetSpecialBox ();
        SetIcon();
    }

    public void DisActive()
    {
        parent.SetActive (false);
    }

    public void OnActive()
    {
        parent.SetActive (true);
    }

    public void SetShopList()
    {
        nowBillingList.Clear ();
        // Purchase records are refreshed before filtering because CheckHistoryBuy reads them.
        Global.Manager.UI.Data.IAPInfo.SetData ();
        nowBillingList.AddRange(GetPremiumItemList ());
        // List.Sort is not stable, so items with equal Sorting values may swap places between
        // rebuilds.
        nowBillingList.Sort (delegate(BillingItem x, BillingItem y) {
            return x.item.Sorting.CompareTo(y.item.Sorting);
        });
    }

    /// <summary>
    /// Keeps non-hotdeal rows that belong to no series (SeriesID zero or below) and pass the
    /// period, condition and history checks.
    /// </summary>
    List<BillingItem> GetNoneSerise()
    {
        List<BillingItem> l = new List<BillingItem>();

        foreach(var pair in Singleton<Table.Manager>.Inst.Data.pBilling.Items)
        {
            Item BI = pair.Value;

            if (BI.Tab == (int)SHOP_TYPE.HOTDEAL) continue;
            if (BI.SeriesID > 0)
                continue;

            if (!CheckSalePeriod (BI))
                continue;

            if (!CheckSaleCondition (BI))
                continue;

            if (!CheckHistoryBuy (BI))
                continue;

            l.Add (new BillingItem(BI));
        }

        return l;
    }

    /// <summary>
    /// For each series, the first entry's tab and its preceding series decide whether the whole
    /// series is skipped; each member is then filtered on its own, including the union check.
    /// </summary>
    List<BillingItem> GetSerise()
    {
        List<BillingItem> l = new List<BillingItem>();

        foreach(var pair in Singleton<Table.Manager>.Inst.GenData.BillingSeries)
        {
            Item BI = pair.Value[0];

            if (BI.Tab == (int)SHOP_TYPE.HOTDEAL) continue;

            if (!CheckPrecedBuy (BI))
                continue;

            for (int i = 0, cnt = pair.Value.Count; i < cnt; i++) 
            {
                Item BI2 = pair.Value [i];
                if (!CheckSalePeriod (BI2))
                    continue;

                if (!CheckSaleCondition (BI2))
                    continue;

                if (!CheckHistoryBuy (BI2))
                    continue;

                if (!CheckUnionBuy(BI2))
                    continue;

                l.Add (new BillingItem(BI2));
            }

        }

        return l;
    }

    /// <summary>
    /// Only PREMIUM-tab rows are considered, and a row must pass all four checks, including having
    /// a store entry, to be listed.
    /// </summary>
    private List<BillingItem> GetPremiumItemList()
    {
        List<BillingItem> l = new List<BillingItem>();

        foreach (var pair in Singleton<Table.Manager>.Inst.Data.pBilling.Items) 
        {
            Item BI = pair.Value;

            if(BI.Tab == (int)SHOP_TYPE.PREMIUM)
            {
                if (!CheckSalePeriod(BI))
                    continue;

                if (!CheckSaleCondition(BI))
                    continue;

                if (!CheckHistoryBuy(BI))
                    continue;

                if (!CheckStore(BI))
                    continue;

                l.Add(new BillingItem(BI));
            }
        }

        return l;
    }

    /// <summary>
    /// Checks run in order and any may reject. A nonzero Condition_Reborn decides the result by
    /// itself, so the checks after it are not evaluated; for example, Condition_Reborn 2 with a
    /// reborn count of 3 returns true whatever the stage or prerequisite fields hold.
    /// </summary>
    bool CheckSaleCondition(Item item)
    {
        // A unit id that is missing from the Unit dictionary does not reject the item.
        if(item.Condition_NoneChar != 0)
            if (Global.Manager.UI.Data.Unit.ContainsKey (item.Condition_NoneChar))
                if (Global.Manager.UI.Data.Unit [item.Condition_NoneChar].isHave)
                    return false;

        if(item.Condition_Char != 0)
            if (Global.Manager.UI.Data.Unit.ContainsKey (item.Condition_Char))
                if (!Global.Manager.UI.Data.Unit [item.Condition_Char].isHave)
                    return false;

        if(item.Condition_NonCostume != 0)
            if (Global.Manager.UI.Data.IsHaveGroupCostume (item.Condition_NonCostume))
                return false;

        // Zero means no bound. With min 10 and max 20, a PartyLv of 15 passes and 25 fails.
        if(item.Condition_AccLv_Min != 0)
            if (Global.Data.User.PartyLv < item.Condition_AccLv_Min)
                return false;

        if(item.Condition_AccLv_Max != 0)
            if (Global.Data.User.PartyLv > item.Condition_AccLv_Max)
                return false;

        if(item.Condition_Reborn != 0)
        {
            if (Global.Data.User.Reborn.count >= item.Condition_Reborn)
                return true;
            else
                return false;
        }

        // Reached only when Condition_Reborn is zero, so the result rests on MaxLv reaching
        // Condition_Stage.
        if(item.Condition_Stage != 0)
        {
            if (Global.Data.User.Reborn.count >= item.Condition_Reborn && Global.Data.User.MaxLv >= item.Condition_Stage)
                return true;
            else
                return false;
        }

        // For SERIES_UNION items, any record of the prerequisite product is enough. Otherwise
        // CheckHistoryBuy must return false for it, meaning it is already bought and currently
        // blocked. The table indexer throws if the id is not a row.
        if(item.Condition_BuyProductID != 0)
        {
            Item _item = Singleton<Table.Manager>.Inst.Data.pBilling.Items [item.Condition_BuyProductID];

            if (item.Sale_Type == (int)SHOP_PERIOD_TYPE.SERIES_UNION)
            {
                bool isContain = Global.Manager.UI.Data.IAPInfo.ContainsKey(item.Condition_BuyProductID);

                if(isContain == true)
                    return true;
            }
            else
            {
                if (!CheckHistoryBuy (_item))
                {
                    return true;    
                }
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// HIDE gives false and ALWAYS gives true. LIMIT gives true only when Sale_Start &lt;= now
    /// &lt;= Sale_End, with both ends inclusive: with a start on the 1st, an end on the 10th and
    /// now on the 5th, i is negative and j positive, so the item is on sale. Any other value gives
    /// true, and an unparsable date string throws.
    /// </summary>
    public bool CheckSalePeriod (Item item)
    {
        switch (item.Sale_period) 
        {
        case (int)SHOP_VISIBLE_TYPE.HIDE: return false;

        case (int)SHOP_VISIBLE_TYPE.ALWAYS: return true;

        case (int)SHOP_VISIBLE_TYPE.LIMIT:

            int i = System.Convert.ToDateTime (item.Sale_Start).CompareTo (Utils.GlobalTime);
            int j = System.Convert.ToDateTime (item.Sale_End).CompareTo (Utils.GlobalTime);

            if (i > 0 || j < 0)
                return false;

            break;
        }

        return true;
    }

    /// <summary>
    /// Returns true when there is no preceding series. Otherwise it counts the preceding series'
    /// in-period members that CheckHistoryBuy still allows; if none remain, this series may show.
    /// If some remain, it may show only while the predecessor's first member fails its sale
    /// conditions.
    /// </summary>
    bool CheckPrecedBuy(Item item)
    {
        if (item.Series_Condition < 1)
            return true;

        // The indexer throws if Series_Condition names no generated series.
        Table.Ganerate.BillingSeries l = Singleton<Table.Manager>.Inst.GenData.BillingSeries [item.Series_Condition];

        int cnt = 0;
        for(int i = 0, loop = l.Count; i < loop; i++)
        {
            if (!CheckSalePeriod (l [i]))
                continue;

            if (CheckHistoryBuy (l [i]))
                cnt++;
        }

        if (cnt == 0) return true;

        if (!CheckSaleCondition (l [0]))
            return true;

        return false;
    }

    /// <summary>
    /// True means the item can still be bought. An item never bought is always allowed, and a
    /// record blocks only when its State is RECV_COMPLETE within the item's period type.
    /// </summary>
    bool CheckHistoryBuy(Item item)
    {
        bool contain = Global.Manager.UI.Data.IAPInfo.ContainsKey (item.ProductID);

        if (contain == false)
            return true;

        IAP iap = Global.Manager.UI.Data.IAPInfo [item.ProductID];

        switch (item.Sale_Type) 
        {
        case (int)SHOP_PERIOD_TYPE.NOT:
            return true;

        case (int)SHOP_PERIOD_TYPE.ONE:

            if (iap.State == (int)IAP_STATE.RECV_COMPLETE)
                return false;
            break;

        // Blocks while the record's month and day equal the clock's month and day.
        case (int)SHOP_PERIOD_TYPE.DAY:

            if (iap._d.Month == Utils.GlobalTime.Month)
                if (iap._d.Day == Utils.GlobalTime.Day)
                    if (iap.State == (int)IAP_STATE.RECV_COMPLETE)
                        return false;
            break;

        case (int)SHOP_PERIOD_TYPE.MONTH:

            if (iap._d.Month == Utils.GlobalTime.Month)
                if (iap.State == (int)IAP_STATE.RECV_COMPLETE)
                    return false;

            break;

        // Blocks when a received record falls strictly inside the item's sale window; a purchase
        // exactly on the start or end does not block.
        case (int)SHOP_PERIOD_TYPE.ITERM:
		
            if (iap.State != (int)IAP_STATE.RECV_COMPLETE)
                return true;

            int i = System.Convert.ToDateTime (item.Sale_Start).CompareTo (iap._d);
            int j = System.Convert.ToDateTime (item.Sale_End).CompareTo (iap._d);

            if (i < 0 && j > 0)
                return false;

            break;

        case (int)SHOP_PERIOD_TYPE.SERIES:
        case (int)SHOP_PERIOD_TYPE.SERIES_UNION:

            return true;

        }

        return true;
    }

    /// <summary>
    /// Rows whose Google value equals string.Empty are excluded from the premium list.
    /// </summary>
    bool CheckStore(Item item)
    {
        if (item.Google == string.Empty)
            return false;
        return true;
    }

    /// <summary>
    /// For UNION items it scans series members that have records; a record whose _d is still in the
    /// future blocks this item. The HOTDEAL_GODFEVER product gets a special path inside the loop,
    /// and it returns false after the loop unless that path returned true.
    /// </summary>
    bool CheckUnionBuy(Item item)
    {
        if (item.Sale_Type == (int)SHOP_PERIOD_TYPE.UNION) 
        {	
            Table.Ganerate.BillingSeries l = Singleton<Table.Manager>.Inst.GenData.BillingSeries [item.SeriesID];

            for (int i = 0, cnt = l.Count; i < cnt; i++) 
            {
                if (!Global.Manager.UI.Data.IAPInfo.ContainsKey (l [i].ProductID))
                    continue;

                System.DateTime date = Global.Manager.UI.Data.IAPInfo [l [i].ProductID]._d;
                Item _item = Singleton<Table.Manager>.Inst.Data.pBilling.Items [l [i].ProductID];

                if (item.ProductID == (int)ShopHotdealType.HOTDEAL_GODFEVER && _item.GoodsOption[1] == 0 && date > Utils.GlobalTime)
                {
                    if(Global.Manager.UI.Data.IAPInfo.ContainsKey(item.ProductID) && 
                        Global.Manager.UI.Data.IAPInfo[item.ProductID]._d > Utils.GlobalTime)
                        return false;

                    System.DateTime date2 = Utils.GlobalTime;
                    // Allowed when the minutes are positive and the member's date is further out
                    // than now plus those minutes. For example, with GoodsOption[0] at 10080 and
                    // the constant at 3, the result is 10080 - 4320 = 5760 minutes.
                    float _minute = _item.GoodsOption[0] - Singleton<TableConst>.Instance.GoldFever_Upgrade_Time_Limit * 24f * 60f;

                    if (_minute > 0f && date > date2.AddMinutes (_minute))
                        return true;
                }

                if (date > Utils.GlobalTime)
                    return false;
            }
        }

        if(item.ProductID == (int)ShopHotdealType.HOTDEAL_GODFEVER)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the same value as CheckHistoryBuy.
    /// </summary>
    bool CheckBoughtItem(Item item)
    {
        if (CheckHistoryBuy (item))
            return true;

        return false;
    }


    /// <summary>
    /// The first call creates at most five prefabs, one per list entry; for example, 3 items give 3
    /// prefabs and 12 items give 5, which the wrap grid reuses. It then rebuilds the list, binds
    /// the wrap callback and resets the scroll range.
    /// </summary>
    public void SetIcon()
    {
        if(prefabPool.Count < 1)
        {
            if (nowBillingList.Count < 5) 
            {
                for (int i = 0; i < nowBillingList.Count; i++) 
                {
                    AllcateIcon (i);
                }
            } 
            else 
            {
                for (int i = 0; i < 5; i++) 
                {
                    AllcateIcon (i);
                }
            }
        }

        SetShopList ();

        wrap.onInitializeItem = OnInitializeItem;
        SortList ();

    }

    /// <summary>
    /// Loads a fresh item prefab, parents it under the grid, binds it to realIndex and records it
    /// in the pool.
    /// </summary>
    private void AllcateIcon(int realIndex)
    {
        GameObject prefab = Global.Manager.Resource.LoadUiResource("UI/Shop/PremiumShopItem", true);

        Global.Manager.UI.Util.SetChild(grid, prefab);

        PremiumShopItem spsi = prefab.GetComponent<PremiumShopItem> ();
        spsi.Init (this, realIndex);

        prefabPool.Add(prefab);
    } 

    /// <summary>
    /// Called by the wrap grid when a cell moves to realIndex; indexes past the list end hide the
    /// cell. A negative realIndex passes the Count check and is bound through its absolute value,
    /// so -2 with five items binds entry 2.
    /// </summary>
    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (nowBillingList.Count > realIndex) 
        {
            PremiumShopItem spsi = go.GetComponent<PremiumShopItem> ();
            spsi.Init (this, Mathf.Abs (realIndex));
            go.SetActive (true);
        }
        else
        {
            go.SetActive (false);
        }
    }

    /// <summary>
    /// Unlike ResetList, this also resets clipping and repositions cells for the current scroll.
    /// </summary>
    public void SortList()
    {
        wrap.SetMinMaxIndex (nowBillingList.Count);
        wrap.ResetClipping ();
        wrap.SortBasedOnScrollMovement ();
    }

    public void ResetList()
    {
        wrap.SetMinMaxIndex (nowBillingList.Count);
    }

    /// <summary>
    /// Among the rows that pass the filters, it picks the lowest SeriesID, then the lowest
    /// Series_Sequence, and an earlier row keeps a tie. For example, A(series 2, seq 1), B(series
    /// 1, seq 3) and C(series 1, seq 2) give C.
    /// </summary>
    void SetSpecialBox()
    {
        specialItem = null;

        if (rightTabs == null) 
        {
            rightTabs = new List<Item> ();

            foreach (var pair in Singleton<Table.Manager>.Inst.Data.pBilling.Items) 
            {
                Item Item = pair.Value;
                if (Item.Tab == (int)SHOP_TYPE.HOTDEAL && Item.Sale_period != (int)SHOP_VISIBLE_TYPE.HIDE)
                    rightTabs.Add (Item);
            }
        }

        for(int i = 0, cnt = rightTabs.Count; i < cnt; i++)
        {
            Item temp = rightTabs [i];
            int idx = temp.ProductID;

            // Recorded before the filters so the daily row is known even when it is sold out; the
            // last DAY row in the list wins.
            if(temp.Sale_Type == (int)SHOP_PERIOD_TYPE.DAY)
            {
                daySpcialItem = temp;
            }

            if (!CheckSalePeriod(temp))
                continue;

            if (!CheckSaleCondition(temp))
                continue;

            if (!CheckHistoryBuy(temp))
                continue;


            if (specialItem != null) 
            {
                if (specialItem.SeriesID > temp.SeriesID) 
                {
                    specialItem = temp;

                } 
                else if (specialItem.SeriesID == temp.SeriesID) 
                {
                    if (specialItem.Series_Sequence > temp.Series_Sequence)
                        specialItem = temp;
                } 

            } 
            else 
            {
                specialItem = temp;                
            }
        }

        // Without a daily row, the box is left untouched when nothing qualifies.
        if (daySpcialItem == null)
            return;

        // Sold out: the timer targets the midnight after the daily item's last purchase, so a
        // purchase at 14:30 on the 5th gives 00:00 on the 6th, counted in seconds from 1970-01-01.
        // The IAPInfo indexer throws if the daily item has no record.
        if (specialItem == null) 
        {
            specialBox.gameObject.SetActive (false);
            soldOut.gameObject.SetActive (true);
            System.DateTime date = Global.Manager.UI.Data.IAPInfo [daySpcialItem.ProductID]._d;
            System.DateTime date2 = date.AddDays (1);
            System.DateTime date3 = new System.DateTime (date2.Year, date2.Month, date2.Day);	

            System.TimeSpan timeDiff;
            timeDiff = date3.Subtract (new System.DateTime (1970, 1, 1));
            ttl = System.Convert.ToInt64 (timeDiff.TotalSeconds);

            return;
        }

        SetPackageInfo(specialItem.ProductID);
        SetPackageBtn(specialItem.ProductID);
    }


    /// <summary>
    /// ArmsBoxDesc entry 0 fills the box row and entries 1 onward fill the GoodsGrp children in
    /// order, so each description list needs at least childCount + 1 entries.
    /// </summary>
    void SetPackageInfo(int idx)
    {
        specialBox.gameObject.SetActive (true);
        soldOut.gameObject.SetActive (false);

        Item Item = Singleton<Table.Manager>.Inst.Data.pBilling.Items [idx];
        Table.Sheet.ArmsBoxDesc.Item ArmsBoxDesc = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[Item.ArmsBoxID];

        UILabel Title = specialBox.transform.Find ("Title").GetComponent<UILabel> ();

        Transform ItemBoxGrp = specialBox.transform.Find ("ItemBoxGrp");
        UISprite ItemBoxIcon = ItemBoxGrp.Find ("BoxIcon").GetComponent<UISprite> ();
        UILabel ItemBoxLabel = ItemBoxGrp.Find ("Label").GetComponent<UILabel> ();


        Transform GoodsGrp = specialBox.transform.Find ("GoodsGrp");

        ItemBoxLabel.text = ArmsBoxDesc.ItemDesc1[0];
        ItemBoxIcon.spriteName = ArmsBoxDesc.ItemIcon [0];

        for (int i = 0, cnt = GoodsGrp.childCount; i < cnt; i++) 
        {
            Transform element = GoodsGrp.GetChild (i);

            UISprite elementIcon = element.Find ("Icon").GetComponent<UISprite>();
            UILabel elementLabel = element.Find ("Label").GetComponent<UILabel>();

            elementIcon.spriteName = ArmsBoxDesc.ItemIcon[i+1];
            elementLabel.text = ArmsBoxDesc.ItemDesc1[i+1];

        }

        Title.text = Item.Product_Name;

    }

    /// <summary>
    /// A COMPLETED record shows the reward button, and otherwise the buy button shows; both call
    /// BuyBtnClick. The price is always written into the buy button, even while it is hidden.
    /// </summary>
    void SetPackageBtn(int idx)
    {
        Item Item = Singleton<Table.Manager>.Inst.Data.pBilling.Items [idx];

        Transform BtnGrp = specialBox.transform.Find ("BtnGrp");
        Transform BuyBtn = BtnGrp.Find ("BuyBtnGrp");

        Transform RewardBtn = BtnGrp.Find ("RewardBtnGrp");

        if (Global.Manager.UI.Data.IAPInfo.ContainsKey (idx) && Global.Manager.UI.Data.IAPInfo [Item.ProductID].State == (int)IAP_STATE.COMPLETED) 
        {
            RewardBtn.gameObject.SetActive (true);
            BuyBtn.gameObject.SetActive (false);
            UIEventListener.Get (RewardBtn.gameObject).onClick = BuyBtnClick;
        } 
        else 
        {
            RewardBtn.gameObject.SetActive (false);
            BuyBtn.gameObject.SetActive (true);
            UIEventListener.Get (BuyBtn.gameObject).onClick = BuyBtnClick;
        }


        UILabel Coin = BuyBtn.Find ("Label").GetComponent<UILabel> ();
        UISprite Icon = BuyBtn.Find ("Icon").GetComponent<UISprite>();

        // Store metadata for the product code supplies the currency icon and localized price;
        // without it, the country price lookup fills only the label.
        if (Platform.IAPBase.Meta.ContainsKey (Item.ProductCode)) 
        {
            Platform.IAPBase.IAPDesc meta = Platform.IAPBase.Meta [Item.ProductCode];
            Icon.spriteName = "icon_money_" + meta.isoCurrencyCode;
            Coin.text = meta.localizedPrice.ToString();
        } else
        {
            Coin.text = Global.Manager.UI.Util.GetGoodsCountryPrice(Item.ProductID);
        }

    }

    /// <summary>
    /// Redraws the current featured item without reselecting it; it throws if specialItem is null.
    /// </summary>
    void SetSpecialItem()
    {
        SetPackageInfo (specialItem.ProductID);
        SetPackageBtn (specialItem.ProductID);
    }

    /// <summary>
    /// Remaining seconds are ttl minus now minus TzBySec; the label updates only within 0 to 86400.
    /// For example, ttl - now = 3600 + TzBySec shows 3600 seconds, and reaching exactly 0 reselects
    /// the featured box.
    /// </summary>
    public void SoldOutInfo()
    {
        if (ttl == 0)
            return;

        long ctl = ttl - Utils.Secs () - Utils.TzBySec;

        if(ctl > (24 * 60 * 60) || ctl < 0)
            return;

        UILabel Timer = soldOut.Find ("TimerGrp").Find ("Label").GetComponent<UILabel>();

        Timer.text = Global.Manager.UI.Util.ConvetSecToTimeString (ctl, 1);

        if (ctl <= 0L)
            SetSpecialBox ();
    }

    /// <summary>
    /// Re-checks the sale period at click time; if it has ended, the whole view is rebuilt instead
    /// of starting a purchase.
    /// </summary>
    void BuyBtnClick(GameObject go)
    {
        try
        {
            if(!CheckSalePeriod(Singleton<Table.Manager>.Inst.Data.pBilling.Items [specialItem.ProductID]))
            {
                Init ();
                return;    
            }


            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.CONNECTING_PANEL);
            Global.Data.User.Purchase (specialItem.ProductID, IAPResp);
        }
        catch (System.Exception ex)
        {
            AppLogger.OnException(ex);
        }
    }

    /// <summary>
    /// IfErrorThrowException throws on an error result, which skips straight to the catch, and the
    /// finally block closes the connecting panel on every path.
    /// </summary>
    void IAPResp(string result, string reply, ReqBase reqBase)
    {		
        try
        {
            Singleton<ApiTrans>.Inst.IfErrorThrowException(result);

            IapEndProcess.Ack ack = NJson.Decode<IapEndProcess.Ack>(reply);

            RewardList rewardList = ack.rewardList;
            // Storing the returned record lets the history checks below see the new purchase.
            if(ack.iap != null)
                Global.Manager.UI.Data.IAPInfo[ack.iap.ProuctId] = ack.iap;

            if (rewardList != null) 
            {
                Box.Arms.ApplyRewardList (rewardList);
                Item iapItem = Singleton<Table.Manager>.Inst.Data.pBilling.Items [specialItem.ProductID];
                Global.Manager.UI.Panel.ShowPanel(UI_PANEL.BOX_OPEN_PANEL, rewardList, iapItem.ArmsBoxID);
                Info.IsShowIapPopUp = false;
                Global.Manager.UI.Panel.ForceRefrashWeapon();
            } 

            // Rebuilds the featured box and the list so both reflect the updated record.
            SetSpecialBox ();
            SetShopList ();
            SetIcon ();
        }
        catch (System.Exception ex)
        {
            AppLogger.OnException(ex);
        }
        finally
        {
            GameObject go = Global.Manager.UI.Panel.LoadPanel(App.Enum.UI_PANEL.CONNECTING_PANEL);
            go.GetComponent<SubBasePanel>().EndPanel();
        }
    }
}
