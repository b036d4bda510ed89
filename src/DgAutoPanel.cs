/*
 * Shows the state of an automatic dungeon run: a countdown timer, a stage progress bar and a list
 * of the rewards collected so far. It also lets the player leave to the scenario scene. Init reads
 * the run state from the data array, merges the first rewards into RewardItemSort and starts a
 * once-per-second poll coroutine; SetData then lays out the state, progress and list. The poll
 * reads the shared dungeon data, switches to the completed state and merges new rewards.
 * SetRewardInfo turns the merged rewards into display rows in rewardItemInfoList, which the wrap
 * content reads through OnInitializeItem. Tutorial hooks attach guide objects to the close and
 * reward buttons and hide them once those buttons are used.
 */
using App.Enum;
using Core;
using Core.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using App.Net;
using App.UI;


public class DgAutoPanel : TSBasePanel
{
    public GameObject goitemGrid;
    public GameObject goIngGrp;
    public UILabel lbIngTimer;
    public GameObject goCompleteGrp;
    public UILabel lbCompleteTimer;
    public GameObject goProgressBar;

    /// <summary>
    /// Child nodes looked up by name; filled on the first Init only, so a reused panel keeps its
    /// button bindings.
    /// </summary>
    private Dictionary<string, App.UI.UnityNode> nodes;

    private EFUIWrapContent wrap = null;


    /// <summary>
    /// Row objects created under the grid. Its count is compared with RewardItemSort.Count, so new
    /// rows are loaded only when the number of merged keys grows.
    /// </summary>
    private List<GameObject> prefabPool;
    private List<DgAutoRewardItem> autuRewardItems;

    private int nDungeonIndex;
    private int nDungeonState;  // 0:미완료 1:진행 2:완료
    /// <summary>
    /// Seconds left on the run. The timer coroutine lowers it once per second and never lets it go
    /// below 0.
    /// </summary>
    private int nDungeonRemainSecond;
    /// <summary>
    /// Total seconds the run needs. Init uses it to find the time per stage, and SetProgress uses
    /// it to fill the bar.
    /// </summary>
    private int nDungeonClearSecond;
    private int nCurrentStage;
    private int nMaxStage;

    bool bIsTutorial = false;
    private float fTutorialShowPlayTime = 0f;

    /// <summary>
    /// Display-ready data for one row of the reward list.
    /// </summary>
    private class RewardItemInfoTest
    {
        public int nRewardType;
        public int nRewardGrade;
        public string strRewardAtlasName;
        public string strRewardIconName;
        public int nRewardLevel;
        public int nRewardCount;
        /// <summary>
        /// Table index for arms and weapons, 0 for common rewards. FindRewardItemListIndex uses it
        /// with the type to find an existing row.
        /// </summary>
        public int nRewardIndex;

        public RewardItemInfoTest(int nRewardType, int nRewardGrade, string strRewardAtlasName, string strRewardIconName, int nRewardLevel, int nRewardCount, int nRewardIndex)
        {
            this.nRewardType = nRewardType;
            this.nRewardGrade = nRewardGrade;
            this.strRewardAtlasName = strRewardAtlasName;
            this.strRewardIconName = strRewardIconName;
            this.nRewardLevel = nRewardLevel;
            this.nRewardCount = nRewardCount;
            this.nRewardIndex = nRewardIndex;
        }
    }

    /// <summary>
    /// Rows in the order the wrap content shows them. Each entry is added once, and later merges
    /// only change its count.
    /// </summary>
    private List<RewardItemInfoTest> rewardItemInfoList;

    /// <summary>
    /// Merged rewards. Common rewards are keyed by type and arms or weapons by their table value,
    /// so repeats add to one entry.
    /// </summary>
    private Dictionary<int, RewardItem> RewardItemSort;

    #region UNITY_FUNC
    /// <summary>
    /// Data layout: [0] remaining seconds, [1] clear seconds, [2] current stage, [3] max stage, [4]
    /// dungeon index, [5] state, [6] RewardList (may be null). Indexes 1 and 2 are read only in
    /// state 1.
    /// </summary>
    public override void Init(UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);


        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(this.transform);
            wrap = goitemGrid.GetComponent<EFUIWrapContent>();

            prefabPool = new List<GameObject>();
            rewardItemInfoList = new List<RewardItemInfoTest>();

            SetEvent();
        }



        nDungeonRemainSecond = (int)data[0];
        nMaxStage = (int)data[3];
        nDungeonIndex = (int)data[4];
        nDungeonState = (int)data[5];
        // In progress: each stage takes clear/max seconds. Example: clear 600, max 10 gives 60 per
        // stage; remaining 450 at stage 3 gives 450 - 60*7 = 30 seconds until the current stage
        // completes.
        if (1 ==nDungeonState)
        {
            nDungeonClearSecond = (int)data[1];
            nCurrentStage = (int)data[2];
            int nStageTickTime = 0;
            int nStageTickComplete = nDungeonClearSecond / nMaxStage;
            nStageTickTime = nDungeonRemainSecond - nStageTickComplete * (nMaxStage - nCurrentStage);
            Global.Manager.UI.Data.Dungeon.SetCompleteAutoDungeonTime(nStageTickTime);
            Global.Manager.UI.Data.Dungeon.SetAutoDungeonTickTime(nStageTickComplete);
        }
        else
        {
            // Any state other than 1 is shown as finished: no time left and the bar labelled at
            // the last stage.
            nDungeonRemainSecond = 0;
            nCurrentStage = nMaxStage;
        }


        
        // Both collections are emptied so that reopening the panel does not add the new list onto
        // the old totals.
        if (null == RewardItemSort)
        {
            RewardItemSort = new Dictionary<int, RewardItem>();
        }
        else
        {
            RewardItemSort.Clear();
        }
        rewardItemInfoList.Clear();


        RewardList itemlist = (RewardList)data[6];
        if (itemlist != null)
        {
            for (int i = 0; i < itemlist.Count; i++)
            {
                RefreshRewardItem(itemlist[i]);
            }
        }
        
        
        // The poll is registered by name; DgStageBack and AckDungeonAutoClear remove it by that
        // name before leaving.
        Global.Manager.UI.Panel.CoroutineManager.Add("DgAutoStageCheck", CDgAutoStageCheck());
        ShowRewardNoNotice();
        SetData();
    }




    #endregion

    #region SETTING
    void SetEvent()
    {
        UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = this.ClosePanel;
        UIEventListener.Get(nodes["GOIngRewardBtn"].GameObject).onClick = this.ClickGetIngRewardBtn;
        UIEventListener.Get(nodes["GOCompleteRewardBtn"].GameObject).onClick = this.ClickCompleteRewardBtn;
    }

    /// <summary>
    /// Order matters here. The state decides which groups are visible before the progress, list
    /// binding and rows are filled in.
    /// </summary>
    void SetData()
    {
        SetState();
        SetProgress();
        SetList();
        SetRewardInfo();
    }

    /***************************************************
    * @brief 진행, 완료에 따른 처리
    ***************************************************/
    void SetState()
    {
        // States 1 and 2 both start the countdown, and only while seconds remain. State 0 hides
        // every timer group and both reward buttons.
        switch(nDungeonState)
        {
            // 1.진행
            case 1:
                {
                    ShowIngAutoDungeon(true);
                    if (nDungeonRemainSecond > 0)
                    {
                        Global.Manager.UI.Panel.CoroutineManager.Add("DgAutoPanel_Timer", CRDgAutoPanelTimer());
                    }                    
                }
                break;
            // 2.완료
            case 2:
                {
                    ShowIngAutoDungeon(false);
                    if (nDungeonRemainSecond > 0)
                    {
                        Global.Manager.UI.Panel.CoroutineManager.Add("DgAutoPanel_Timer", CRDgAutoPanelTimer());
                    }
                    
                }
                break;
            // 0.미완료
            default:
                {
                    ClearTimeAutoDungeon(false);
                }
                break;
        }
    }

    /***************************************************
    * @brief 진행바
    ***************************************************/
    void SetProgress()
    {
        // The labels show the current stage over the max stage, for example "3" and "10".
        nodes["LBLow"].Label.text = nCurrentStage.ToString();
        nodes["LBHigh"].Label.text = nMaxStage.ToString();

        UIProgressBar progressBar = goProgressBar.GetComponent<UIProgressBar>();

        // Example: clear 600, remaining 450 gives a fill of 150, so the bar is at 0.25. If the
        // remaining time is larger than the clear time, the fill is negative and the bar shows
        // full. When the run is complete the bar is set to 1.
        if(!Global.Manager.UI.Data.Dungeon.IsAutoComplete)
        {
            float fFillTime = (float)nDungeonClearSecond - (float)nDungeonRemainSecond;

            if(fFillTime < 0)
            {
                fFillTime = nDungeonClearSecond;
            }

            progressBar.value = fFillTime / (float)nDungeonClearSecond;
        }
        else
        {            
            progressBar.value = 1;
        }
        
    }
    #endregion

    #region LIST
    /***************************************************
    * @brief 리스트 처리
    ***************************************************/
    void SetList()
    {
        SetListItem();
        SortList();
    }

    void SetListItem()
    {
        // Binds the row fill callback; calling it again simply rebinds the same method.
        wrap.onInitializeItem = this.OnInitializeItem;
    }

    void AllcateIcon(RewardItemInfoTest info)
    {
        // Loads one row object and parents it to the grid. Its content is written later by
        // OnInitializeItem, not here.
        GameObject goItem = global::Global.Manager.Resource.LoadUiResource("UI/Dungeon/DgAutoRewardItem");
        global::Global.Manager.UI.Util.SetChild(this.goitemGrid, goItem);

        prefabPool.Add(goItem);
    }

    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Slots whose realIndex falls inside the row list are filled and shown. Any others are
        // hidden, so spare pooled rows stay invisible.
        if (rewardItemInfoList.Count > realIndex)
        {           
            RewardItemInfoTest tempInfo = rewardItemInfoList[Mathf.Abs(realIndex)];
            DgAutoRewardItem dgAutoRewardItem = go.GetComponent<DgAutoRewardItem>();
            dgAutoRewardItem.Init(tempInfo.nRewardType, tempInfo.nRewardGrade, 
                                  tempInfo.strRewardAtlasName, tempInfo.strRewardIconName, 
                                  tempInfo.nRewardLevel, tempInfo.nRewardCount, 
                                  tempInfo.nRewardIndex);

            go.SetActive(true);
        }
        else
        {
            go.SetActive(false);
        }
    }

    void SortList()
    {
        // Limits scrolling to the number of rows, then resets the clip area and lays the rows out
        // again so new entries appear.
        wrap.SetMinMaxIndex(rewardItemInfoList.Count);
        wrap.ResetClipping();
        wrap.SortBasedOnScrollMovement();
    }
    #endregion

    #region UI
    void ClickGetIngRewardBtn(GameObject go)
    {
        // Opens the chain panel with the merged reward totals and the current state. The
        // complete-reward button below does the same.
        global::Global.Manager.UI.Panel.ShowPanel(UI_PANEL.DUNGEON_CLEAR_CHAIN_PANEL, new object[] { RewardItemSort, nDungeonState });

        // When the tutorial has put a guide on the reward button, it is hidden once and the
        // tutorial moves to step 5.
        if (bIsTutorial)
        {
            bIsTutorial = false;
            nodes["GOCompleteRewardBtn"].transform.Find("TutorialAutoReward").gameObject.SetActive(false);
            Global.Manager.UI.Panel.TutorialNextScene(5 );
        }
    }

    void ClickCompleteRewardBtn(GameObject go)
    {
        global::Global.Manager.UI.Panel.ShowPanel(UI_PANEL.DUNGEON_CLEAR_CHAIN_PANEL, new object[] { RewardItemSort, nDungeonState });

        if (bIsTutorial)
        {
            bIsTutorial = false;
            nodes["GOCompleteRewardBtn"].transform.Find("TutorialAutoReward").gameObject.SetActive(false);
            Global.Manager.UI.Panel.TutorialNextScene(5 );
        }

    }

    public void CloseAutoPanel()
    {
        // The close-button guide is hidden only while tutorial progress is at index 12.
        if (bIsTutorial
            && Global.Manager.UI.Panel.GetProgressTutorialIndex() == 12)
        {
            bIsTutorial = false;
            nodes["GOCloseBtn"].transform.Find("TutorialAuto").gameObject.SetActive(false);
        }

        // A stored flag of 1 skips the confirmation. Otherwise the confirmation panel gets a
        // callback that leaves only when the player confirms.
        bool IsOn = GetStageBackCheck();

        if( IsOn == true )
        {
            DgStageBack();
        }
        else
        {
            System.Action okCallback = () =>
            {
                DgStageBack();
            };

            Global.Manager.UI.Panel.ShowPanel( UI_PANEL.DUNGEON_STAGE_BACK_PANEL, new object[] { okCallback } );
        }
        
    }

    /// <summary>
    /// Both named coroutines are removed before the scene load so they stop touching this panel's
    /// labels and bar.
    /// </summary>
    public void DgStageBack()
    {
        Global.Manager.UI.Panel.CoroutineManager.Del("DgAutoPanel_Timer");

        Global.Manager.UI.Panel.CoroutineManager.Del("DgAutoStageCheck");

        Global.Manager.UI.Panel.LoadScene("Scenario");
        EndPanel();
    }

    private void ClosePanel(GameObject go)
    {
        CloseAutoPanel();
    }

    /// <summary>
    /// Ticks once per second. The try/catch keeps the loop alive after a logged exception, so the
    /// countdown continues.
    /// </summary>
    IEnumerator CRDgAutoPanelTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);

            try
            {
                nDungeonRemainSecond--;

                if (nDungeonRemainSecond < 0)
                {
                    nDungeonRemainSecond = 0;
                }

                SetDgAutoPanelTimer();
            }
            catch (Exception err)
            {
                AppLogger.OnException(err);
            }
        }
    }

    /// <summary>
    /// Writes to the in-progress label in state 1 and to the completed label in state 2; other
    /// states update neither.
    /// </summary>
    void SetDgAutoPanelTimer()
    {
        if(1 == nDungeonState)
        {
            lbIngTimer.text = Global.Manager.UI.Util.ConvetSecToTimeString(nDungeonRemainSecond);
        }
        // 완료후
        else if(2 == nDungeonState)
        {
            lbCompleteTimer.text = Global.Manager.UI.Util.ConvetSecToTimeString(nDungeonRemainSecond);
        }
    }
    #endregion

    #region PACKET
    /// <summary>
    /// IfErrorThrowException throws on an error result, so the catch skips closing the panel and
    /// loading the scene.
    /// </summary>
    protected void AckDungeonAutoClear(string result, string reply, App.Net.ReqBase req)
    {
        try
        {
            Singleton<App.Net.ApiTrans>.Inst.IfErrorThrowException(result);

            EndPanel();
            Global.Manager.UI.Panel.CoroutineManager.Del("DgAutoPanel_Timer");
            Global.Manager.UI.Panel.CoroutineManager.Del("DgAutoStageCheck");
            Global.Manager.UI.Panel.LoadScene("Scenario");
        }
        catch (Exception err)
        {
            AppLogger.OnException(err);
        }
    }
    #endregion

    #region PUBLIC_FUNC
    public void ClickDgAutoEnd(GameObject go)
    {

    }

    /// <summary>
    /// Reaching the max stage marks the run complete and zeroes the timer, but SetState is not
    /// called here, so only the progress bar and labels are redrawn.
    /// </summary>
    public override void UpdateAsset(ASSET type)
    {
        base.UpdateAsset(type);

        // 진행도를 갱신
        nCurrentStage = Global.Manager.UI.Data.Dungeon.AutoCurStageCnt;

        if(nCurrentStage == nMaxStage)
        {
            nDungeonState = 2;
            nDungeonRemainSecond = 0;
        }

        SetProgress();
    }

    /// <summary>
    /// Once-per-second poll of the shared dungeon data for stage count, completion and new rewards.
    /// </summary>
    IEnumerator CDgAutoStageCheck()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);

            try
            {               
                nCurrentStage = Global.Manager.UI.Data.Dungeon.AutoCurStageCnt;

                // On completion the panel switches to the completed layout; with 0 seconds left,
                // SetState starts no new timer.
                if (Global.Manager.UI.Data.Dungeon.IsAutoComplete)
                {
                    nDungeonState = 2;
                    nDungeonRemainSecond = 0;
                    SetState();
                }

                SetProgress();


                // New rewards are merged into the existing totals and rows, then cleared in the
                // shared data so the next tick does not add them again.
                if (Global.Manager.UI.Data.Dungeon.IsNewAutoDungeonReward(nDungeonIndex))
                {
                    RewardList newRewardItemlist = Global.Manager.UI.Data.Dungeon.GetAutoDungeonReward(nDungeonIndex);
                    for (int i = 0; i < newRewardItemlist.Count; i++)
                    {
                        RefreshRewardItem(newRewardItemlist[i]);
                    }
                    SetRewardInfo();

                    SetListItem();
                    SortList();

                    Global.Manager.UI.Data.Dungeon.ClearAutoDungeonRewardList(nDungeonIndex);
                }
            }
            catch (Exception err)
            {
                AppLogger.OnException(err);
            }
        }
    }


    /***************************************************
    * @brief 보상아이템 갱신
    ***************************************************/
    void RefreshRewardItem(RewardItem rewardItem)
    {
        // Common rewards add counts under their type: gold 100 then gold 50 gives one entry of
        // 150. For arms and weapons the first drop keeps its count and each repeat adds 1.
        switch ((REWARD_TYPE)rewardItem.type)
        {
            // 공통보상
            default:
                {
                    if (RewardItemSort.ContainsKey(rewardItem.type))
                    {
                        RewardItem nowRewardItem = RewardItemSort[rewardItem.type];
                        nowRewardItem.count += rewardItem.count;
                    }
                    else
                    {
                        RewardItem nowRewardItem = new RewardItem();
                        nowRewardItem.value = rewardItem.value;
                        nowRewardItem.type = rewardItem.type;
                        nowRewardItem.count = rewardItem.count;
                        RewardItemSort.Add(nowRewardItem.type, nowRewardItem);
                    }
                }
                break;
            // 무기
            case REWARD_TYPE.ARMS:
            case REWARD_TYPE.WEAPON:
                {

                    if (RewardItemSort.ContainsKey(rewardItem.value))
                    {
                        RewardItem nowRewardItem = RewardItemSort[rewardItem.value];
                        nowRewardItem.count++;
                    }
                    else
                    {
                        RewardItem nowRewardItem = new RewardItem();
                        nowRewardItem.value = rewardItem.value;
                        nowRewardItem.type = rewardItem.type;
                        nowRewardItem.count = rewardItem.count;
                        RewardItemSort.Add(nowRewardItem.value, nowRewardItem);
                    }
                                         
                }
                break;
        }
    }

    /***************************************************
    * @brief 보상아이템 UI처리
    ***************************************************/
    void SetRewardInfo()
    {
        // For each merged reward, either updates the count on its existing row or builds a new row
        // from the table data.
        IEnumerator rewardItemSortEnumerator = RewardItemSort.GetEnumerator();

        while (rewardItemSortEnumerator.MoveNext())
        {
            RewardItemInfoTest tempRewardItemInfo = null;

            RewardItem sortRewardItem = ((KeyValuePair<int, RewardItem>)rewardItemSortEnumerator.Current).Value;

            int nRewardType = 0;
            int nRewardGrade = 0;
            string strAtlasName = string.Empty;
            string strIconName = string.Empty;
            int nRewardLevel = 0;
            int nRewardCount = 0;

            // -1 means no row yet exists for this type and table index.
            int nRewardIndex = FindRewardItemListIndex(sortRewardItem.type, sortRewardItem.value);

            if( nRewardIndex != -1)
            {
                RewardItemInfoTest tempInfo = rewardItemInfoList[(int)nRewardIndex];
                tempInfo.nRewardCount = sortRewardItem.count;
            }
            else
            {
                switch ((REWARD_TYPE)sortRewardItem.type)
                {
                    // 공통보상
                    case REWARD_TYPE.STONE:
                    case REWARD_TYPE.DIAMOND:
                    case REWARD_TYPE.GOLD:
                    case REWARD_TYPE.KARMA:
                        {
                            nRewardType = (int)sortRewardItem.type;
                            nRewardCount = sortRewardItem.count;
                            tempRewardItemInfo = new RewardItemInfoTest(nRewardType, nRewardGrade, strAtlasName, strIconName, nRewardLevel, nRewardCount, 0);
                        }
                        break;
                    // 무기
                    case REWARD_TYPE.ARMS:
                    case REWARD_TYPE.WEAPON:
                        {

                            // The arm's grade, atlas and icon come from the arms table, indexed by
                            // the reward value.
                            Table.Sheet.Arms.Item pArm = Singleton<global::Table.Manager>.Inst.Data.pArms.Items[sortRewardItem.value];

                            nRewardType = (int)sortRewardItem.type;
                            nRewardGrade = pArm.Grade;
                            strAtlasName = pArm.Atlas_Name;

                            strIconName = pArm.Arm_Icon;
                            nRewardLevel = 1;
                            nRewardCount = sortRewardItem.count;
                            tempRewardItemInfo = new RewardItemInfoTest(nRewardType, nRewardGrade, strAtlasName, strIconName, nRewardLevel, nRewardCount, sortRewardItem.value);
                        }
                        break;
                    // 무기상자
                    case REWARD_TYPE.ARMS_BOX:
                        {

                        }
                        break;
                }

                // Types that build no row here leave tempRewardItemInfo null, so nothing is added
                // to the list.
                if (null != tempRewardItemInfo)
                {
                    rewardItemInfoList.Add(tempRewardItemInfo);
                }

                // Loads row objects until the pool is as large as the number of merged keys.
                // Example: pool 2 and keys 3 adds one row.
                for (int j = prefabPool.Count; j < RewardItemSort.Count; j++)
                {
                    
                    AllcateIcon(tempRewardItemInfo);
                }
            }

            
        }
        // Runs after every rebuild so the empty-reward notice follows the current totals.
        ShowRewardNoNotice();
    }

    // 가지고 있는 아이템에서 아이템 타입과 인덱스로 정보 검색
    int FindRewardItemListIndex(int nRewardType, int nRewardIndex)
    {
        int nItemIndex = 0;
        IEnumerator rewardItemInfoListEnumerator = rewardItemInfoList.GetEnumerator();

        while (rewardItemInfoListEnumerator.MoveNext())
        {
            switch ((REWARD_TYPE)nRewardType)
            {
                // 무기
                case REWARD_TYPE.ARMS:
                case REWARD_TYPE.WEAPON:
                    {
                        if (((RewardItemInfoTest)rewardItemInfoListEnumerator.Current).nRewardType == nRewardType
                            && ((RewardItemInfoTest)rewardItemInfoListEnumerator.Current).nRewardIndex == nRewardIndex)
                        {
                            return nItemIndex;
                        }
                    }
                    break;
                // 공통보상
                default:
                    {
                        if (((RewardItemInfoTest)rewardItemInfoListEnumerator.Current).nRewardType == nRewardType)
                        {
                            return nItemIndex;
                        }
                    }
                    break;
            }

            nItemIndex++;
        }

        return -1;
    }

    // 보상아이템을 가공해서 저장
    public void ChangeRewardInfo(RewardList itemlist)
    {
        RewardItemSort.Clear();
        rewardItemInfoList.Clear();

        for (int i = 0; i < itemlist.Count; i++)
        {
            RefreshRewardItem(itemlist[i]);
        }
        SetRewardInfo();
        SetList();
    }

    // 자동일정이 끝나고 화면에 나왔을 때
    public void AttachDgAutoClose(GameObject goAttach)
    {
        global::Global.Manager.UI.Util.SetChild(nodes["GOCloseBtn"].transform.Find("TutorialAuto").gameObject, goAttach);
        nodes["GOCloseBtn"].transform.Find("TutorialAuto").gameObject.SetActive(false);
        nodes["GOCloseBtn"].GameObject.SetActive(false);
        Global.Manager.UI.Panel.CoroutineManager.Add("TutorialJoinAuto", CRTutorialJoinAuto());
    }

    // 보상받기 생극
    public void AttachDgReward(GameObject goAttach)
    {
        bIsTutorial = true;
        global::Global.Manager.UI.Util.SetChild(nodes["GOCompleteRewardBtn"].transform.Find("TutorialAutoReward").gameObject, goAttach);
        nodes["GOCompleteRewardBtn"].transform.Find("TutorialAutoReward").gameObject.SetActive(true);
    }

    /// <summary>
    /// Counts in 0.5-second steps. The check is strictly above 5, so the close button and guide
    /// reappear after 11 steps (5.5 seconds), and the coroutine then removes itself.
    /// </summary>
    IEnumerator CRTutorialJoinAuto()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            try
            {
                fTutorialShowPlayTime += 0.5f;

                if(fTutorialShowPlayTime > 5f)
                {
                    bIsTutorial = true;
                    nodes["GOCloseBtn"].GameObject.SetActive(true);
                    nodes["GOCloseBtn"].transform.Find("TutorialAuto").gameObject.SetActive(true);
                    fTutorialShowPlayTime = 0f;

                    Global.Manager.UI.Panel.CoroutineManager.Del("TutorialJoinAuto");
                }
            }
            catch (Exception err)
            {
                AppLogger.OnException(err);
            }
        }
    }

    /// <summary>
    /// Shows the in-progress timer, group and button, and hides their completed counterparts, or
    /// the other way round.
    /// </summary>
    void ShowIngAutoDungeon(bool bIsIng)
    {
        nodes["GOIngTime"].GameObject.SetActive(bIsIng);

        nodes["GOCompleteTime"].GameObject.SetActive(!bIsIng);

        goIngGrp.SetActive(bIsIng);
        goCompleteGrp.SetActive(!bIsIng);

        nodes["GOIngRewardBtn"].GameObject.SetActive(bIsIng);
        nodes["GOCompleteRewardBtn"].GameObject.SetActive(!bIsIng);
    }

    /// <summary>
    /// Sets all six timer groups and reward buttons to the same visibility.
    /// </summary>
    void ClearTimeAutoDungeon(bool bIsShow)
    {
        nodes["GOIngTime"].GameObject.SetActive(bIsShow);
        nodes["GOCompleteTime"].GameObject.SetActive(bIsShow);

        goIngGrp.SetActive(bIsShow);
        goCompleteGrp.SetActive(bIsShow);


        nodes["GOIngRewardBtn"].GameObject.SetActive(bIsShow);
        nodes["GOCompleteRewardBtn"].GameObject.SetActive(bIsShow);
    }

    void ShowRewardNoNotice()
    {
        // The notice is shown only when there are no merged rewards.
        bool bIsShow = (RewardItemSort.Count == 0) ? true : false;
        nodes["LBNoRewardNoti"].GameObject.SetActive(bIsShow);
    }

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a missing key, so without a stored flag the confirmation
    /// panel is shown.
    /// </summary>
    bool GetStageBackCheck()
	{
        int result = PlayerPrefs.GetInt("StageBackCheck");
        bool returnValue = false;

        if( result == 1 )
        {
            returnValue = true;
        }
        else
        {
            returnValue = false;
        }

        return returnValue;
    }
    #endregion
}
