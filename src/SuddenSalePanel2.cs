/*
 * Shows a timed sale popup that lists the billing items of every active server sale event in
 * category 14, and closes itself when the sale time runs out. Init builds nowBillingList from
 * Global.Info.SuddenEvents and creates at most five item objects under the grid. It then hands the
 * list to the wrap content, whose OnInitializeItem callback binds those objects to list indexes.
 * SetSuddenSaleInfo works out the remaining seconds from either the client sale table or the
 * server events. It then starts a once-per-second coroutine that counts down, updates lbSaleTimer
 * and calls EndPanel at expiry. The coroutine is registered under one name, and each place that
 * starts or stops it removes that name first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using App;
using App.UI;
using App.Enum;
using App.Net;
using Core.Utils;
using Table.Sheet;
using Core;
using Core.BigInt;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;

public class SuddenSalePanel2 : TSBasePanel
{
    public GameObject goBoxIconGrp;
    public GameObject goWeaponIconGrp;  // 장비 관련 GameObject
    public GameObject goPackageIconGrp; // package 관련 GameObject
    public GameObject goCharacterIconGrp; // character 관련 GameObject
    public GameObject goCashIconGrp; // cash 관련 GameObject
    public GameObject goCostumeIconGrp; // costume 관련 GameObject
    public GameObject goInboxInfoGrp;   // mailbox 아이템관련
    public GameObject goBonusInfoGrp;   // 보너스 아이템 관련
    public GameObject goDiaCostGrp;     // 가격 관련
    public GameObject goCharConditionGrp;   // 스테이지 관련
    private int nItemSellType;
    public GameObject diaPlusBtn;       // plus버튼관련
    public GameObject goViewRatio;      // 비율관련
    public GameObject goNotice;         // 한국용 확률 몇 % 이미지
    public GameObject goBoxNotice;      // 한국용 확률 몇 % 박스

    private UILabel lbBillingCost;

    private List<ParticleSystem> effects;

    public UILabel lbSaleRatio;
    public UILabel lbSaleTimer;


    /// <summary>
    /// Sale category that SetSuddenSaleInfo matches against server events; Init and SetTestItem
    /// both set it to 14.
    /// </summary>
    private int nSuddenSaleCategory;
    private int nSuddenSaleRatio;
    /// <summary>
    /// Remaining sale time in seconds; the timer coroutine subtracts one per pass and clamps it to
    /// 0 once it goes negative.
    /// </summary>
    private long nSuddenSaleRemainTime;
    /// <summary>
    /// 0 while the sale runs, 1 once the countdown has passed zero; SetSuddenSale2PopupTimer sees
    /// 1, resets it to 0 and closes the panel.
    /// </summary>
    private int nSuddenSaleState;

    public GameObject grid;
    private EFUIWrapContent wrap;
    public List<BillingItem> nowBillingList;
    /// <summary>
    /// Item objects created by AllcateIcon; SetIcon creates new ones only while this pool is empty.
    /// </summary>
    private List<GameObject> prefabPool;

    public SuddenSalePanel2(GameObject parent)
    {
        // Caches the grid's wrap content and starts with empty billing and pool lists; SetIcon
        // reads the component again if wrap is still null.
        wrap = grid.GetComponent<EFUIWrapContent>();
        nowBillingList = new List<BillingItem>();
        prefabPool = new List<GameObject>();
    }

    public override void Init(UI_PANEL panel, params object[] data)
    {
        base.Init(panel, data);
        // Set before SetSuddenSaleInfo, which compares server events against this category.
        nSuddenSaleCategory = 14;

        SetShopList();
        SetIcon();

        Transform BtnGrp = mainPanel.transform.Find("BtnGrp");

        Transform CloseBtn = BtnGrp.Find("CloseBtn");//Close

        UIEventListener.Get(CloseBtn.gameObject).onClick = ClickCloseBtn;

        // The countdown must start in the running state, because a leftover 1 would close the
        // panel on the first pass.
        nSuddenSaleState = 0;
        SetSuddenSaleInfo();

        // The probability notice image stays visible only for the KO language, and every other
        // language hides it.
        if (Global.Info.Language != "KO")
        {
            goNotice.SetActive(false);
        }
    }

    public override void EndPanel()
    {
        // Removes the countdown started by SetSuddenSaleInfo or SetTestItem before the base panel
        // shuts down.
        Global.Manager.UI.Panel.CoroutineManager.Del("SuddenSale2Popup_Timer");
        base.EndPanel();
    }

    public void SetShopList()
    {
        if (nowBillingList == null)
        {
            nowBillingList = new List<BillingItem>();
        }

        // The list is rebuilt from scratch on each call, so the second call made from SetIcon
        // after Init does not duplicate entries.
        nowBillingList.Clear();
        Global.Manager.UI.Data.IAPInfo.SetData();

        if (Global.Info.SuddenEvents != null)
        {
            var events = Global.Info.SuddenEvents;
            if (events.Count > 0)
            {
                Dictionary<string, App.Net.SuddenEvent>.Enumerator enumerator = events.GetEnumerator();

                // An event is kept only if the current time in seconds lies within
                // start_date..end_date with both ends included; with start 1000 and end 2000, a
                // timestamp of 2000 is kept and 2001 is skipped.
                var curTimeStamp = Global.Utils.Secs();
                while (enumerator.MoveNext())
                {
                    var row = enumerator.Current;

                    if (curTimeStamp < row.Value.start_date || row.Value.end_date < curTimeStamp)
                    {
                        continue;
                    }

                    if (((row.Value.category == 14)))
                    { 
                        // Each category 14 event becomes a BillingItem built from the billing
                        // table row at its shop_idx, carrying the event's sale_ratio.
                        nowBillingList.Add(new BillingItem(Singleton<Table.Manager>.Inst.Data.pBilling.Items[row.Value.shop_idx], row.Value.sale_ratio));
                    }
                }

                // Disposed by hand because the enumerator is driven manually rather than by
                // foreach.
                enumerator.Dispose();
            }
        }
    }

    public void SetIcon()
    {
        if (prefabPool == null)
        {
            prefabPool = new List<GameObject>();
        }

        // Item objects are created only once, while the pool is empty: one per billing item,
        // capped at five. For example, 3 items give 3 objects and 8 items give 5. Other list
        // indexes are then served by OnInitializeItem re-initializing the existing objects.
        if (prefabPool.Count < 1)
        {
            if (nowBillingList.Count < 5)
            {
                for (var i = 0; i < nowBillingList.Count; i++) AllcateIcon(i);
            }
            else
            {
                for (var i = 0; i < 5; i++) AllcateIcon(i);
            }
        }

        // The constructor may already have set wrap, so the component is fetched from the grid
        // again only if it is still null.
        if (wrap == null) wrap = grid.GetComponent<EFUIWrapContent>();

        // Rebuilds nowBillingList before the callback is installed and before SortList reads its
        // count.
        SetShopList();
        
        wrap.onInitializeItem = OnInitializeItem;
        SortList();
    }

    private void AllcateIcon(int realIndex)
    {
        GameObject go = Global.Manager.Resource.LoadUiResource("UI/Shop/SuddenSale2Item");
        Global.Manager.UI.Util.SetChild(grid, go);

        SuddenSale2Item item = go.GetComponent<SuddenSale2Item>();
        item.Init(this, realIndex);

        prefabPool.Add(go);
    }

    /// <summary>
    /// Wrap content callback: an object whose realIndex falls inside nowBillingList is
    /// re-initialized for that index and shown, while any index at or past the count is hidden;
    /// with 3 items, index 3 is hidden.
    /// </summary>
    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (nowBillingList.Count > realIndex)
        {
            SuddenSale2Item item = go.GetComponent<SuddenSale2Item>();
            item.Init(this, Mathf.Abs(realIndex));
            go.SetActive(true);
        }
        else
        {
            go.SetActive(false);
        }
    }

    public void SortList()
    {
        // Gives the wrap content the current list count, then resets clipping and re-sorts by
        // scroll position so the items are laid out for the new list.
        wrap.SetMinMaxIndex(nowBillingList.Count);
        wrap.ResetClipping();
        wrap.SortBasedOnScrollMovement();
    }

    public override void ClickCloseBtn(GameObject go)
    {
        EndPanel();
    }

    //============================SetData 영역====================//
    private void SetSuddenSaleInfo()
    {
        // Sale 테이블에 값이 있으면 우선해서 동작.
        if (Singleton<TableConst>.Instance.TIME_SALE_EVENT_CLIENT_SIDE == 1f)
        {
            // Client-side mode (TIME_SALE_EVENT_CLIENT_SIDE equal to 1) scans the sale event table
            // for the first row that is enabled, has Sale_Type 14 and has a StartDay..EndDay range
            // containing GlobalTime. It takes the seconds until that row's EndDay as the remaining
            // time.
            foreach (KeyValuePair<int, Table.Sheet.SuddenEvent.Item> item in Singleton<Table.Manager>.Inst.Data.pSuddenEvent.Items)
            {
                var startDay = Convert.ToDateTime(item.Value.StartDay);
                var endDay = Convert.ToDateTime(item.Value.EndDay);
                var curTime = Global.Utils.GlobalTime;

                if (startDay <= curTime && endDay >= curTime)
                {
                    if (item.Value.Sale_Enable != 1)
                        continue;

                    if (item.Value.Sale_Type == 14)
                    {
                        // 종료 타임 설정
                        var endDateTime = Convert.ToDateTime(item.Value.EndDay);
                        var timespan = endDateTime - curTime;
                        // Only a positive span is stored, and the long cast drops fractions, so
                        // 90.7 seconds left gives 90. If no row matches, the field keeps its
                        // previous value; at 0 the first timer pass goes to -1 and closes the
                        // panel.
                        if ((float)timespan.TotalSeconds > 0f)
                        {
                            nSuddenSaleRemainTime = (long)timespan.TotalSeconds;
                        }
                        break;
                    }
                }
            }
        }
        else
        {
            // Server mode uses the first active event in nSuddenSaleCategory and stores end_date
            // minus the current seconds; an end of 5000 at a current time of 4400 gives 600
            // seconds.
            if (Global.Info.SuddenEvents != null)
            {
                var events = Global.Info.SuddenEvents;
                if (events.Count > 0)
                {
                    Dictionary<string, App.Net.SuddenEvent>.Enumerator enumerator = events.GetEnumerator();

                    var curTimeStamp = Global.Utils.Secs();
                    while (enumerator.MoveNext())
                    {
                        var row = enumerator.Current;

                        if (curTimeStamp < row.Value.start_date || row.Value.end_date < curTimeStamp)
                        {
                            continue;
                        }

                        if (row.Value.category == nSuddenSaleCategory)
                        {
                            long nowTime = Global.Utils.Secs();
                            long endTime = row.Value.end_date;
                            long remainTime = endTime - nowTime;
                            nSuddenSaleRemainTime = remainTime;
                            break;
                        }
                    }

                    enumerator.Dispose();
                }
            }
        }

        // Deleting before adding keeps a single countdown running when the timer is restarted.
        Global.Manager.UI.Panel.CoroutineManager.Del("SuddenSale2Popup_Timer");
        Global.Manager.UI.Panel.CoroutineManager.Add("SuddenSale2Popup_Timer", CRSuddenSale2PopupTimer());
    }

    /// <summary>
    /// Runs until it is removed. Each pass subtracts one, marks the sale ended once the value drops
    /// below zero, and then refreshes the label. The decrement comes before the display, so a start
    /// of 3 shows 2, 1 and 0, and the fourth pass closes the panel. Exceptions are logged and the
    /// loop keeps going.
    /// </summary>
    IEnumerator CRSuddenSale2PopupTimer()
    {
        while (true)
        {
            try
            {
                nSuddenSaleRemainTime -= 1;

                if (nSuddenSaleRemainTime < 0) //mod 할인 종료 되면 자동으로 닫힘. 
                {
                    nSuddenSaleState = 1;
                    nSuddenSaleRemainTime = 0;
                }

                // 남은 시간 표시
                SetSuddenSale2PopupTimer();
            }
            catch (Exception e)
            {
                AppLogger.OnException(e);
            }

            yield return new WaitForSeconds(1.0f);
        }
    }

    void SetSuddenSale2PopupTimer()
    {
        // Closes the panel once the countdown has marked the sale ended, resetting time and state
        // first; otherwise the remaining seconds are formatted into lbSaleTimer by
        // ConvetSecToTimeString with argument 1.
        if (nSuddenSaleState == 1) //mod 할인 종료 되면 자동으로 닫힘. 
        {
            nSuddenSaleRemainTime = 0;
            nSuddenSaleState = 0;
            EndPanel();
            return;
        }

        lbSaleTimer.text = Global.Manager.UI.Util.ConvetSecToTimeString(nSuddenSaleRemainTime, 1);
    }

    /// <summary>
    /// Sets the panel up like Init, but without a data array and with a fixed countdown instead of
    /// times read from sale events.
    /// </summary>
    public void SetTestItem(int nCategory, int ItemIndex)
    {
        base.Init(UI_PANEL.SUDDEN_SALE_PANEL2);
        SetShopList();
        SetIcon();

        Transform BtnGrp = mainPanel.transform.Find("BtnGrp");
        Transform CloseBtn = BtnGrp.Find("CloseBtn");//Close
        UIEventListener.Get(CloseBtn.gameObject).onClick = ClickCloseBtn;

        nSuddenSaleCategory = 14;
        nSuddenSaleState = 0;
        if (Global.Info.Language != "KO")
        {
            goNotice.SetActive(false);
        }
        long nowTime = Global.Utils.Secs();
        // 43200 seconds is 12 hours, so remainTime always comes out as 43200.
        long endTime = nowTime + 43200; // 12시간.
        long remainTime = endTime - nowTime;
        nSuddenSaleRemainTime = remainTime;

        Global.Manager.UI.Panel.CoroutineManager.Del("SuddenSale2Popup_Timer");
        Global.Manager.UI.Panel.CoroutineManager.Add("SuddenSale2Popup_Timer", CRSuddenSale2PopupTimer());
    }
}
