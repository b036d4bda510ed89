/*
 * Shows an event panel where the player's marker advances along a paged track of stage cells built
 * from the event info table, next to a ticket count, the event dates and a list of purchasable
 * rewards. Init builds everything, and CheckStage asks the server for fresh progress when a stage
 * maps to a later track position; the reply updates user data and redraws. When stored progress is
 * ahead of the last shown position, SetStageInfo queues one step per position, and a named
 * coroutine replays the steps every 0.4 seconds while the page buttons are locked. Prev fields
 * hold the last shown position, Current fields the page on view, and Move fields the target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using App.Data;
using Table.Sheet;
using Core.Utils;
using App.UI;
using Table;
using App.Net;

public class EventGoldenPigBasePanel : TSBasePanel
{
    /// <summary>
    /// Set by SetEventDate from a matching period event; if none matches, they keep the DateTime
    /// default.
    /// </summary>
    private DateTime dtStartDate = new DateTime();
    private DateTime dtEndDate = new DateTime();

    public GameObject goTitleGrp = null;
    public GameObject goTicketGrp = null;

    public GameObject goRewardGrp = null;
    public GameObject goBtnClose = null;
    public GameObject goHelpBtn = null;
    public GameObject goPrevBtn = null;
    public GameObject goNextBtn = null;
    public GameObject goRewardGrid = null;

    public GameObject goStageGrp = null;
    /// <summary>
    /// The enumerator and pair are kept as fields and reused by GetRewardTableInfo on every lookup.
    /// </summary>
    private Dictionary<int, GoldenPigEvent_Reward.Item>.Enumerator GoldenPigEventReward_iter;
    private KeyValuePair<int, GoldenPigEvent_Reward.Item> GoldenPigEventReward_pair;
    /// <summary>
    /// Rebuilt by SetRewardData from user reward state; SetRewardList matches pooled items to these
    /// rows by idx.
    /// </summary>
    private List<EventRewardItemData> nowRewardList = null;
    /// <summary>
    /// Reward item objects are created once under goRewardGrid; later refreshes update them in
    /// place.
    /// </summary>
    private List<GameObject> rewardPrefabPool = null;

    private Dictionary<int, GoldenPigEvent_Info.Item>.Enumerator GoldenPigEventInfo_iter;
    private KeyValuePair<int, GoldenPigEvent_Info.Item> GoldenPigEventInfo_pair;

    /// <summary>
    /// Cells per page, and also the index of the right-hand connector in stageLineList, so that
    /// list needs at least MAX_STAGE_PER_PAGE + 1 entries.
    /// </summary>
    private const int MAX_STAGE_PER_PAGE = 6;
    /// <summary>
    /// Seeds Prev only on the first Init; later Inits keep Prev so the step animation can start
    /// from it.
    /// </summary>
    private bool bFirstUpdate = false;
    /// <summary>
    /// Last displayed stage, track index and page; this is where the step animation starts.
    /// </summary>
    private int nPrevStage = 0;
    private int nPrevPosIndex = 0;
    private int nPrevStagePage = 0;

    /// <summary>
    /// Position on view; nCurrentStagePage also changes with the Prev/Next buttons.
    /// </summary>
    private int nCurrentStage = 0;
    private int nCurrentPosIndex = 0;
    private int nCurrentStagePage = 0;
    /// <summary>
    /// Last valid zero-based page index, computed during each list build; it stays 0 until the
    /// first build.
    /// </summary>
    private int nMaxStagePage = 0;

    /// <summary>
    /// While this is 1, Prev/Next clicks are ignored so paging cannot fight the animation.
    /// </summary>
    private int nMoveStageState = 0; // 0:stop, 1:move
    /// <summary>
    /// Target of the current animation, taken from live user data in SetStageInfo.
    /// </summary>
    private int nMoveStage = 0;
    private int nMovePosIndex = 0;
    private int nMoveStagePage = 0;

    /// <summary>
    /// Track cells in table order, led by a synthetic start cell at position 0; SetStagePos and
    /// SetSkipStagePos treat the list index as the track position.
    /// </summary>
    private List<EventStageCellData> stageCellList = null;
    /// <summary>
    /// One slot per cell on a page; each slot needs an EventStageCell child.
    /// </summary>
    public List<GameObject> stagePosGrpList = null;
    /// <summary>
    /// Page connectors; only entries 0 and MAX_STAGE_PER_PAGE are toggled, by SetStageLine.
    /// </summary>
    public List<GameObject> stageLineList = null;

    /// <summary>
    /// Named child nodes of goTitleGrp; while it is still null, the one-time setup in Init has not
    /// run.
    /// </summary>
    private Dictionary<string, UnityNode> titleGrpNodes = null;

    /// <summary>
    /// Steps queued by MakeMoveStageData and played in list order by SetMoveStage.
    /// </summary>
    private List<MoveStageData> moveStageDataList = null;

    public class EventRewardItemData
    {
        public int idx = 0;
        public int type = 0;
        public int value = 0;
        public int price = 0;

        public int currCount = 0;
        public int maxCount = 0;

        /// <summary>
        /// 2 when buycount has reached max, 1 when the ticket balance covers price, otherwise 0.
        /// </summary>
        public int btnState = 0;
    }
    /// <summary>
    /// One track cell; state 1 means reached (idx at or below the current position), 0 means not
    /// yet reached.
    /// </summary>
    public class EventStageCellData
    {
        public int idx = 0;
        public int state = 0;
        public int stage = 0;
        public int minStage = 0;
        public int maxStage = 0;
        public int point = 0;
    }
    /// <summary>
    /// One animation step; nMoveEnable stays 1 until SetMoveStage plays the step.
    /// </summary>
    public class MoveStageData
    {
        public int nPage = 0;
        public int nPos = 0;
        public int nMoveEnable = 0;
    }

    #region TS Panel Start
    public override void Init(App.Enum.UI_PANEL panel, params System.Object[] data)
    {
        // GetNodes assigns titleGrpNodes, so later Inits skip rewiring the listeners and keep the
        // queue list.
        if (titleGrpNodes == null)
        {
            GetNodes();
            SetEvent();

            moveStageDataList = new List<MoveStageData>();
        }
        base.Init(panel, data);

        // SetEventDate reads titleGrpNodes and SetReward fills lists made by GetNodes, so these
        // calls must come after the setup above.
        SetTicket();
        SetEventDate();
        SetReward();

        // First
        if (bFirstUpdate == false)
        {
            bFirstUpdate = true;

            // On the first open Prev equals live progress, so SetStageInfo finds no gap and draws
            // without animation.
            nPrevStage = Global.Manager.Battle.Now.StageNo;
            nPrevPosIndex = Global.Data.User.GoldenPigEvent.index;
            nPrevStagePage = GetStagePageIndex(nPrevPosIndex);
        }
        nCurrentStage = Global.Manager.Battle.Now.StageNo;
        nCurrentPosIndex = Global.Data.User.GoldenPigEvent.index;
        // Example: track index 7 is on page 7 / 6 = 1.
        nCurrentStagePage = GetStagePageIndex(nCurrentPosIndex);

        // Cells are rebuilt before drawing because their reached state uses the nCurrentPosIndex
        // set just above.
        InitStageData();
        SetStageInfo();
    }
    #endregion

    public void SetRefreshInfo()
    {
        SetTicket();
        SetReward();
    }

    /// <summary>
    /// Requests progress only when the stage's track position lies beyond the shown one, and first
    /// saves the shown position as Prev so the reply animates from it. Example: if the current
    /// position is 3 and the stage maps to 5, a request is sent; if it maps to 3 or lower, nothing
    /// happens.
    /// </summary>
    public void CheckStage(int nStage)
    {
        int nCheckPosIndex = GetStagePosIndex(nStage);

        if(nCurrentPosIndex < nCheckPosIndex)
        {
            nPrevStage = Global.Manager.Battle.Now.StageNo;
            nPrevPosIndex = nCurrentPosIndex;
            nPrevStagePage = GetStagePageIndex(nPrevPosIndex);

            Core.Utils.Singleton<ApiTrans>.Inst.Push(new GoldenPigEventInfoGet.Req(), AckGoldenPigEventInfo);
        }
    }

    /// <summary>
    /// Writes the reply into user data, then acts on joinstate: 0 shows a notice, 1 refreshes the
    /// ticket and the track (which may start the step animation), and 2 shows a notice and closes.
    /// Any other value only updates data. A non-success result does nothing, and exceptions are
    /// logged, not rethrown.
    /// </summary>
    protected void AckGoldenPigEventInfo(string result, string reply, ReqBase reqBase)
    {
        try
        {
            if (result == "success")
            {
                Core.Utils.Singleton<ApiTrans>.Inst.IfErrorThrowException(result);

                GoldenPigEventInfoGet.Ack ackData = Core.Utils.NJson.Decode<GoldenPigEventInfoGet.Ack>(reply);
                Global.Data.User.GoldenPigEvent.joinstate = ackData.joinstate;
                Global.Data.User.GoldenPigEvent.index = ackData.index;
                Global.Data.User.SetGoldenPigEventInfoAsset(ackData.remain.idx, ackData.remain.cost, ackData.remain.value);

                if (ackData.joinstate == 0)
                {
                    Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[] {
                        Global.Manager.UI.Util.UIText("UI_ETC_140"),
                        Global.Manager.UI.Util.UIText("UI_GOLDEN_PIG_05")
                    });
                }
                else if (ackData.joinstate == 1)
                {
                    SetTicket();
                    SetStageInfo();
                }
                else if (ackData.joinstate == 2)
                {
                    Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[] {
                        Global.Manager.UI.Util.UIText("UI_ETC_140"),
                        Global.Manager.UI.Util.UIText("UI_GOLDEN_PIG_10")
                    });

                    EndPanel();
                }
            }
        }
        catch (System.Exception e)
        {
            Core.Utils.AppLogger.OnException(e);
        }
    }
    #region GetNodes
    private void GetNodes()
    {
        if(titleGrpNodes == null)
        {
            // Created only once; the two lists below are recreated on every call.
            titleGrpNodes = Global.Manager.UI.Util.GetAllChild(goTitleGrp.transform);
            rewardPrefabPool = new List<GameObject>();
        }

        nowRewardList = new List<EventRewardItemData>();
        stageCellList = new List<EventStageCellData>();
    }
    #endregion

    #region SetEvent
    private void SetEvent()
    {
        UIEventListener.Get(goBtnClose).onClick = ClickCloseBtn;
        UIEventListener.Get(goHelpBtn).onClick = OnClick_HelpBtn;
        UIEventListener.Get(goPrevBtn).onClick = OnClick_PrevBtn;
        UIEventListener.Get(goNextBtn).onClick = OnClick_NextBtn;
    }
    /// <summary>
    /// Snaps Prev to live progress and drops queued steps and the timer, so reopening does not
    /// replay a half-finished animation.
    /// </summary>
    public override void ClickCloseBtn(GameObject go)
    {
        nPrevStage = Global.Manager.Battle.Now.StageNo;
        nPrevPosIndex = Global.Data.User.GoldenPigEvent.index;
        nPrevStagePage = GetStagePageIndex(nPrevPosIndex);

        nMoveStageState = 0;
        moveStageDataList.Clear();

        Global.Manager.UI.Panel.CoroutineManager.Del("GoldenPigEventPopup_Timer");

        EndPanel();
    }
    private void OnClick_HelpBtn(GameObject go)
    {
        Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.GAME_EVENT_GOLDENPIG_HELP_PANEL);
    }
    private void OnClick_PrevBtn(GameObject go)
    {
        if (nMoveStageState == 1)
        {
            return;
        }

        // The page clamps at 0, and the character only shows if nCurrentPosIndex falls on the page
        // drawn.
        nCurrentStagePage--;
        if (nCurrentStagePage < 0)
        {
            nCurrentStagePage = 0;
        }

        SetStage(nCurrentStagePage, nCurrentPosIndex);
    }
    private void OnClick_NextBtn(GameObject go)
    {
        if(nMoveStageState == 1)
        {
            return;
        }

        nCurrentStagePage++;
        // Clamps at nMaxStagePage, which is the last valid page index, not a page count.
        if(nCurrentStagePage >= nMaxStagePage)
        {
            nCurrentStagePage = nMaxStagePage;
        }

        SetStage(nCurrentStagePage, nCurrentPosIndex);
    }
    #endregion

    #region GoldenPigTimer
    /// <summary>
    /// Plays one step every 0.4 seconds until SetMoveStage finds none left and removes this
    /// coroutine by name. Exceptions are logged so one failing step does not end the loop.
    /// </summary>
    IEnumerator CRGoldenPigEventPopupTimer()
    {
        while(true)
        {
            try
            {
                SetMoveStage();
            }
            catch(System.Exception e)
            {
                Core.Utils.AppLogger.OnException(e);
            }

            yield return new WaitForSeconds(0.4f);
        }
    }

    private void SetMoveStage()
    {
        // Plays the first pending step: it is marked done, then its page is redrawn with cells
        // reached up to its position and an animated character. Example: Prev 4 and target 7 play
        // positions 5, 6 and 7 on successive ticks.
        bool bFind = false;
        for (int i = 0; i < moveStageDataList.Count; i++)
        {
            MoveStageData moveData = moveStageDataList[i];
            if (moveData != null)
            {
                if (moveData.nMoveEnable == 1)
                {
                    moveData.nMoveEnable = 0;
                    SetSkipStage(moveData.nPage, moveData.nPos);
                    bFind = true;
                    break;
                }
            }
        }

        // With no steps left, both Prev and Current snap to live progress, so the next comparison
        // in SetStageInfo starts from here.
        if (bFind == false)
        {
            // Stop
            nMoveStageState = 0;

            nPrevStage = Global.Manager.Battle.Now.StageNo;
            nPrevPosIndex = Global.Data.User.GoldenPigEvent.index;
            nPrevStagePage = GetStagePageIndex(nPrevPosIndex);

            nCurrentStage = Global.Manager.Battle.Now.StageNo;
            nCurrentPosIndex = Global.Data.User.GoldenPigEvent.index;
            nCurrentStagePage = GetStagePageIndex(nCurrentPosIndex);

            // Stop CoroutineManager
            Global.Manager.UI.Panel.CoroutineManager.Del("GoldenPigEventPopup_Timer");
        }
    }
    #endregion

    #region SetDate
    private void SetEventDate()
    {
        // Every period event of type 1 is checked, and if several match, the last one enumerated
        // sets the dates.
        int nType = 1;
        // 마지막 값 get
        Dictionary<string, PeriodEvent>.Enumerator peIter = Global.Data.User.PeriodEventList.GetEnumerator();
        while (peIter.MoveNext())
        {
            KeyValuePair<string, PeriodEvent> p = peIter.Current;
            if (p.Value.type == nType)
            {
                dtStartDate = Global.Utils.ToLocalTime(p.Value.start_date);
                dtEndDate = Global.Utils.ToLocalTime(p.Value.end_date);
            }
        }
        peIter.Dispose();

        string startData = dtStartDate.ToString("yyyy-MM-dd");
        string endData = dtEndDate.ToString("yyyy-MM-dd");
        string result = startData + " ~ " + endData;

        titleGrpNodes["LBDate"].Label.text = result;
    }
    #endregion
    #region SetTicket
    private void SetTicket()
    {
        // The balance is parsed as a BigInteger so ToDisplay can format it for the label.
        Core.BigInt.BigInteger ticketValue = new Core.BigInt.BigInteger(Global.Data.User.GoldenPigEvent.remain.value);

        // title Ticket
        UILabel ticketLabel = goTicketGrp.transform.Find("LBTicket").GetComponent<UILabel>();
        ticketLabel.text = "x" + ticketValue.ToDisplay();
    }
    #endregion

    #region SetReward
    public void SetReward()
    {
        SetRewardData();
        SetRewardList();
    }
    private void SetRewardData()
    {
        // Rows come from user reward state; entries with index 0 or with no matching table row are
        // skipped, and type is fixed at 99.
        nowRewardList.Clear();

        Dictionary<string, GoldenPigEventReward>.Enumerator it = Global.Data.User.GoldenPigEventRewardList.GetEnumerator();
        while(it.MoveNext())
        {
            KeyValuePair<string, GoldenPigEventReward> p = it.Current;
            if(p.Value.index == 0)
            {
                continue;
            }

            GoldenPigEvent_Reward.Item tableData = GetRewardTableInfo(p.Value.index);
            if (tableData != null)
            {
                EventRewardItemData itemData = new EventRewardItemData();
                itemData.idx = p.Value.index;
                itemData.type = 99;
                itemData.value = p.Value.rewardarmbox;
                itemData.price = tableData.Need_Point;
                itemData.currCount = p.Value.buycount;
                itemData.maxCount = p.Value.max;

                // Sold out takes priority over affordability. Example: with price 50 and a balance
                // of 80, buying 1 of 3 gives 1, but 3 of 3 gives 2 whatever the balance.
                if (p.Value.buycount >= p.Value.max)
                {
                    itemData.btnState = 2;
                }
                else
                {
                    // Convert.ToInt64 throws if the value cannot become a long, and the exception
                    // leaves SetReward.
                    long currPntCount = System.Convert.ToInt64(Global.Data.User.GoldenPigEvent.remain.value);
                    if (currPntCount >= itemData.price)
                    {
                        itemData.btnState = 1;
                    }
                    else
                    {
                        itemData.btnState = 0;
                    }
                }

                nowRewardList.Add(itemData);
            }
        }
        it.Dispose();
    }
    /// <summary>
    /// Linear scan of the reward table that returns the last row whose Index matches, or null. Rows
    /// with Index 0 are skipped, so 0 never matches.
    /// </summary>
    public GoldenPigEvent_Reward.Item GetRewardTableInfo(int nRewardIndex)
    {
        GoldenPigEvent_Reward.Item rewardTableData = null;

        GoldenPigEventReward_iter = Core.Utils.Singleton<Table.Manager>.Inst.Data.pGoldenPigEvent_Reward.Items.GetEnumerator();
        while (GoldenPigEventReward_iter.MoveNext())
        {
            GoldenPigEventReward_pair = GoldenPigEventReward_iter.Current;
            if (GoldenPigEventReward_pair.Value.Index == 0)
            {
                continue;
            }

            if (GoldenPigEventReward_pair.Value.Index == nRewardIndex)
            {
                rewardTableData = GoldenPigEventReward_pair.Value;
            }
        }
        GoldenPigEventReward_iter.Dispose();

        return rewardTableData;
    }
    /// <summary>
    /// The first call creates one item per row. Later calls add and remove nothing: each pooled
    /// item is refreshed from the row with the same idx, if there is one.
    /// </summary>
    private void SetRewardList()
    {
        if (rewardPrefabPool.Count < 1)
        {
            for (int i = 0; i < nowRewardList.Count; i++)
            {
                AllcateReward(nowRewardList[i]);
            }
        }
        else
        {
            int nCnt = rewardPrefabPool.Count;
            for (int i = 0; i < nCnt; i++)
            {
                if (rewardPrefabPool[i] != null)
                {
                    EventRewardItem itemGo = rewardPrefabPool[i].GetComponent<EventRewardItem>();
                    if(itemGo != null)
                    {
                        for (int j = 0; j < nowRewardList.Count; j++)
                        {
                            if(nowRewardList[j].idx == itemGo.idx)
                            {
                                itemGo.SetData(nowRewardList[j]);
                                itemGo.SetInfo();
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Loads the item prefab, parents it to the grid, and initialises it with the row and this
    /// panel's GameObject before pooling it.
    /// </summary>
    private void AllcateReward(EventRewardItemData pData)
    {
        GameObject item = Global.Manager.Resource.LoadUiResource("UI/GameEvent/EventRewardItem");
        Global.Manager.UI.Util.SetChild(goRewardGrid, item);

        EventRewardItem rewardItem = item.GetComponent<EventRewardItem>();
        rewardItem.ClearData();
        rewardItem.Init(pData, this.gameObject);
        rewardPrefabPool.Add(item);
    }
    #endregion
    #region SetStage
    /// <summary>
    /// Compares the last shown position with live progress. Forward movement queues steps and
    /// starts the timer, while an equal or backward position just redraws at live progress.
    /// </summary>
    private void SetStageInfo()
    {
        nMoveStage = Global.Manager.Battle.Now.StageNo;
        nMovePosIndex = Global.Data.User.GoldenPigEvent.index;
        nMoveStagePage = GetStagePageIndex(nMovePosIndex);

        if (nPrevPosIndex != nMovePosIndex)
        {
            if (nPrevPosIndex < nMovePosIndex)
            {
                nMoveStageState = 1;
            }
            else
            {
                nMoveStageState = 0;
            }
        }
        else
        {
            nMoveStageState = 0;
        }

        if (nMoveStageState == 0)
        {
            // Normal
            nCurrentStage = Global.Manager.Battle.Now.StageNo;
            nCurrentPosIndex = Global.Data.User.GoldenPigEvent.index;
            nCurrentStagePage = GetStagePageIndex(nCurrentPosIndex);

            SetStage(nCurrentStagePage, nCurrentPosIndex);
        }
        else if(nMoveStageState == 1)
        {
            // Move
            MakeMoveStageData(nPrevPosIndex, nMovePosIndex);

            // Start CoroutineManager
            Global.Manager.UI.Panel.CoroutineManager.Del("GoldenPigEventPopup_Timer");
            Global.Manager.UI.Panel.CoroutineManager.Add("GoldenPigEventPopup_Timer", CRGoldenPigEventPopupTimer());
        }
    }

    /// <summary>
    /// Same flow as SetStageInfo, but the target is the track position of the given stage and Prev
    /// comes from live progress; the static branch still redraws at live progress.
    /// </summary>
    private void SetStageInfoTest(int nCurStage)
    {
        nPrevStage = nCurrentStage;
        nPrevPosIndex = Global.Data.User.GoldenPigEvent.index;
        nPrevStagePage = GetStagePageIndex(nPrevPosIndex);

        nMoveStage = nCurStage;
        nMovePosIndex = GetStagePosIndex(nMoveStage);
        nMoveStagePage = GetStagePageIndex(nMovePosIndex);

        if (nPrevPosIndex != nMovePosIndex)
        {
            if (nPrevPosIndex < nMovePosIndex)
            {
                nMoveStageState = 1;
            }
            else
            {
                nMoveStageState = 0;
            }
        }
        else
        {
            nMoveStageState = 0;
        }

        if (nMoveStageState == 0)
        {
            // Normal
            nCurrentStage = Global.Manager.Battle.Now.StageNo;
            nCurrentPosIndex = Global.Data.User.GoldenPigEvent.index;
            nCurrentStagePage = GetStagePageIndex(nCurrentPosIndex);

            SetStage(nCurrentStagePage, nCurrentPosIndex);
        }
        else if (nMoveStageState == 1)
        {
            // Move
            MakeMoveStageData(nPrevPosIndex, nMovePosIndex);

            // Start CoroutineManager
            Global.Manager.UI.Panel.CoroutineManager.Del("GoldenPigEventPopup_Timer");
            Global.Manager.UI.Panel.CoroutineManager.Add("GoldenPigEventPopup_Timer", CRGoldenPigEventPopupTimer());
        }
    }
    /// <summary>
    /// Queues one step for each position after the start up to and including the end. Example: 4 to
    /// 7 gives positions 5, 6 and 7 on pages 0, 1 and 1. The list is empty when end is not greater
    /// than start.
    /// </summary>
    private void MakeMoveStageData(int nCurPosIndex, int nEndPosIndex)
    {
        moveStageDataList.Clear();

        for (int i = nCurPosIndex; i < nEndPosIndex; i++)
        {
            MoveStageData moveData = new MoveStageData();
            moveData.nPage = GetStagePageIndex(i + 1);
            moveData.nPos = i + 1;
            moveData.nMoveEnable = 1;

            moveStageDataList.Add(moveData);
        }
    }

    /// <summary>
    /// Uses the reached state from the table build and places the character without animation.
    /// </summary>
    public void SetStage(int nStagePage, int nPosIndex)
    {
        // Stage List
        SetStageList(nStagePage);

        // Stage Character
        SetCharacterPos(nPosIndex, false);
    }
    /// <summary>
    /// Overrides the reached state up to nPosIndex and animates the character into place.
    /// </summary>
    public void SetSkipStage(int nStagePage, int nPosIndex)
    {
        // Stage List
        SetSkipStageList(nStagePage, nPosIndex);

        // Stage Character
        SetCharacterPos(nPosIndex, true);
    }

    private int GetStagePageIndex(int nCurStagePosIndex)
    {
        int nStagePageIndex = 0;

        // Integer division: positions 0–5 are on page 0, and positions 6–11 on page 1.
        nStagePageIndex = nCurStagePosIndex / MAX_STAGE_PER_PAGE;

        return nStagePageIndex;
    }
    private void InitStageData()
    {
        stageCellList.Clear();

        // 시작지점 [0번가방]
        EventStageCellData stageCycle = new EventStageCellData();
        stageCycle.idx = 0;
        stageCycle.state = 1;
        stageCycle.stage = 0;
        stageCycle.minStage = 0;
        stageCycle.maxStage = 0;
        stageCycle.point = 0;
        stageCellList.Add(stageCycle);

        GoldenPigEventInfo_iter = Core.Utils.Singleton<Table.Manager>.Inst.Data.pGoldenPigEvent_Info.Items.GetEnumerator();
        while (GoldenPigEventInfo_iter.MoveNext())
        {
            GoldenPigEventInfo_pair = GoldenPigEventInfo_iter.Current;
            if (GoldenPigEventInfo_pair.Value.Index == 0)
            {
                continue;
            }

            EventStageCellData stageData = new EventStageCellData();
            stageData.idx = GoldenPigEventInfo_pair.Value.Index;
            // A cell counts as reached when its Index is at or below nCurrentPosIndex; cells are
            // appended in table enumeration order.
            if (nCurrentPosIndex < stageData.idx)
            {
                stageData.state = 0;
            }
            else
            {
                stageData.state = 1;
            }
            stageData.stage = GoldenPigEventInfo_pair.Value.Stage;
            stageData.minStage = GoldenPigEventInfo_pair.Value.MinStage;
            stageData.maxStage = GoldenPigEventInfo_pair.Value.MaxStage;
            stageData.point = GoldenPigEventInfo_pair.Value.Get_Point;

            stageCellList.Add(stageData);
        }
        GoldenPigEventInfo_iter.Dispose();
    }
    private void SetStageList(int nStagePage)
    {
        int nCount = stageCellList.Count;
        // Shows cells from page*6 up to min(page*6+6, count), exclusive.
        int nStartCount = nStagePage * MAX_STAGE_PER_PAGE;
        int nEndCount = nStartCount + MAX_STAGE_PER_PAGE;
        if(nEndCount > nCount)
        {
            nEndCount = nCount;
        }

        // Gives ceil(count/6) - 1. Example: 13 cells give 13/6 - 1 = 1, plus 1 for the remainder,
        // so 2; 12 cells give 1. An empty list gives -1.
        nMaxStagePage = (nCount / MAX_STAGE_PER_PAGE) - 1;
        int nMod = nCount % MAX_STAGE_PER_PAGE;
        if(nMod > 0)
        {
            nMaxStagePage += 1;
        }

        // Stage Pos
        SetStagePos(nStartCount, nEndCount);

        // Page Info
        SetStagePageInfo(nStagePage, nMaxStagePage);

        // Set Line
        SetStageLine(nStagePage, nMaxStagePage);
    }
    private void SetSkipStageList(int nStagePage, int nPosIndex)
    {
        int nCount = stageCellList.Count;
        int nStartCount = nStagePage * MAX_STAGE_PER_PAGE;
        int nEndCount = nStartCount + MAX_STAGE_PER_PAGE;
        if (nEndCount > nCount)
        {
            nEndCount = nCount;
        }

        nMaxStagePage = (nCount / MAX_STAGE_PER_PAGE) - 1;
        int nMod = nCount % MAX_STAGE_PER_PAGE;
        if (nMod > 0)
        {
            nMaxStagePage += 1;
        }

        // Stage Pos
        SetSkipStagePos(nStartCount, nEndCount, nPosIndex);

        // Page Info
        SetStagePageInfo(nStagePage, nMaxStagePage);

        // Set Line
        SetStageLine(nStagePage, nMaxStagePage);
    }

    private void SetStagePos(int nStartCount, int nEndCount)
    {
        // Every slot is hidden first, so a short last page leaves its spare slots hidden.
        for (int i = 0; i < stagePosGrpList.Count; i++)
        {
            GameObject stageObj = stagePosGrpList[i].transform.Find("EventStageCell").gameObject;
            EventStageCell stageGO = stageObj.GetComponent<EventStageCell>();
            stageGO.gameObject.SetActive(false);
        }

        int nIndex = 0;
        for (int i = nStartCount; i < nEndCount; i++)
        {
            if (stageCellList[i] != null && stagePosGrpList[nIndex] != null)
            {
                GameObject stageObj = stagePosGrpList[nIndex].transform.Find("EventStageCell").gameObject;
                EventStageCell stageGO = stageObj.GetComponent<EventStageCell>();
                stageGO.gameObject.SetActive(true);
                stageGO.ClearData();
                stageGO.Init(stageCellList[i]);
            }

            nIndex++;
        }
    }
    private void SetSkipStagePos(int nStartCount, int nEndCount, int nPosIndex)
    {
        for (int i = 0; i < stagePosGrpList.Count; i++)
        {
            GameObject stageObj = stagePosGrpList[i].transform.Find("EventStageCell").gameObject;
            EventStageCell stageGO = stageObj.GetComponent<EventStageCell>();
            stageGO.gameObject.SetActive(false);
        }

        int nIndex = 0;
        for (int i = nStartCount; i < nEndCount; i++)
        {
            if (stageCellList[i] != null && stagePosGrpList[nIndex] != null)
            {
                GameObject stageObj = stagePosGrpList[nIndex].transform.Find("EventStageCell").gameObject;
                EventStageCell stageGO = stageObj.GetComponent<EventStageCell>();
                stageGO.gameObject.SetActive(true);
                stageGO.ClearData();
                stageGO.Init(stageCellList[i]);

                // Reached state follows the list index against the step position rather than the
                // table state, so cells light up one step at a time.
                if (i <= nPosIndex)
                {
                    stageGO.SetState(1);
                }
                else
                {
                    stageGO.SetState(0);
                }
            }

            nIndex++;
        }
    }

    /// <summary>
    /// Returns the Index of the last table row whose MinStage..MaxStage range holds the stage, or 0
    /// when no row does.
    /// </summary>
    private int GetStagePosIndex(int nCurStage)
    {
        int nCurPosIndex = 0;

        GoldenPigEventInfo_iter = Core.Utils.Singleton<Table.Manager>.Inst.Data.pGoldenPigEvent_Info.Items.GetEnumerator();
        while (GoldenPigEventInfo_iter.MoveNext())
        {
            GoldenPigEventInfo_pair = GoldenPigEventInfo_iter.Current;
            if (GoldenPigEventInfo_pair.Value.Index == 0)
            {
                continue;
            }
            if (nCurStage >= GoldenPigEventInfo_pair.Value.MinStage && nCurStage <= GoldenPigEventInfo_pair.Value.MaxStage)
            {
                nCurPosIndex = GoldenPigEventInfo_pair.Value.Index;
            }
        }
        GoldenPigEventInfo_iter.Dispose();

        if (nCurPosIndex < 0)
        {
            nCurPosIndex = 0;
        }

        return nCurPosIndex;
    }
    private void SetCharacterPos(int nStagePosIndex, bool bAnimation)
    {
        for (int i = 0; i < stagePosGrpList.Count; i++)
        {
            GameObject stageObj = stagePosGrpList[i].transform.Find("EventStageCell").gameObject;
            EventStageCell stageGO = stageObj.GetComponent<EventStageCell>();

            // Matches on each cell's StagePosIndex, so the character appears only when that
            // position is on the page drawn.
            if (nStagePosIndex == stageGO.StagePosIndex)
            {
                stageGO.SetCharacter(true, bAnimation);
            }
            else
            {
                stageGO.SetCharacter(false, false);
            }
        }
    }

    private void SetStagePageInfo(int nCurPage, int nMaxPage)
    {
        // Shows one-based numbers; e.g. page 1 with max 2 shows 2/3.
        int nCurPageView = nCurPage + 1;
        int nMaxPageView = nMaxPage + 1;

        UILabel pageLabel = goStageGrp.transform.Find("LB_Page").GetComponent<UILabel>();
        pageLabel.text = nCurPageView.ToString() + "/" + nMaxPageView.ToString();
    }
    private void SetStageLine(int nCurPage, int nMaxPage)
    {
        // The left connector is hidden on the first page and the right one on the last, and middle
        // pages show both. With a single page, only the first-page branch runs.
        if (nCurPage == 0)
        {
            stageLineList[0].SetActive(false);
        }
        else if(nCurPage >= nMaxPage)
        {
            stageLineList[MAX_STAGE_PER_PAGE].SetActive(false);
        }
        else
        {
            stageLineList[0].SetActive(true);
            stageLineList[MAX_STAGE_PER_PAGE].SetActive(true);
        }
    }
    #endregion
}
