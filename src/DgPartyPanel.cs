/*
 * Runs the dungeon party screen. On open, it looks up the screen's child widgets, picks the
 * account-level row, removes auto-placed characters from the join list, opens the party-select
 * panel and starts a once-a-second timer that refreshes the key count. It then has two modes,
 * switched by bShowToppanel: a normal start that loads the dungeon scene straight away, and an
 * auto-setup view. In auto setup, a server request returns seconds and stages for the chosen stage
 * count, and its reply fills the title, reward list and top panel. Starting the auto run sends a
 * second request, and that reply loads the scene. Tutorial hooks set bIsTutorial, and the button
 * they point at clears it and advances the tutorial.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DgPartyPanel : TopMainBasePanel
{
    public GameObject goToppanel;

    public UISprite  spMapBG;

    public GameObject goRewardGrid;
    public GameObject goSetupBtn;

    /// <summary>
    /// Maps child object names to their UI nodes. It is filled once, on the first Init, and its
    /// null state marks that first Init.
    /// </summary>
    private Dictionary<string, App.UI.UnityNode> nodes;
    private Table.Sheet.DungeonBasicData.Item item;
    /// <summary>
    /// Collects the selecter items made by AllocateItem.
    /// </summary>
    private List<GameObject> prefabs;
    private App.Net.Dungeon dungeon;
    /// <summary>
    /// Party slots, reused across refreshes. The list only grows; slots past the current party size
    /// are reset to an empty character rather than removed.
    /// </summary>
    private List<DgPartyItem> partyItems;
    private int dgProgressMaxCount;
    /// <summary>
    /// Starts at 1 in Init. SetStartDgBtn and SetDgKeyCounter compare it with the ticket count to
    /// pick the button labels. SetDgProgressKeyCount keeps it between 1 and the smaller of the
    /// ticket count and accountLvItem.Dungeon_Count.
    /// </summary>
    private int dgProgressCount;
    /// <summary>
    /// The first account-level row, in dictionary enumeration order, whose AccountLevel is at least
    /// the user's PartyLv. If no row qualifies, it keeps its earlier value.
    /// </summary>
    private Table.Sheet.AccountLv.Item accountLvItem;
    public GameObject SpriteRenderTarget;
    private UITexture uiTexture;
    /// <summary>
    /// Helper slot, made and initialised once with Helper.Idx and not refreshed later.
    /// </summary>
    private DgPartyItem penguinPartyItem;
    /// <summary>
    /// Set by the Attach* tutorial methods. The handler of the button they point at clears it and
    /// hides the arrow.
    /// </summary>
    private bool bIsTutorial;
    /// <summary>
    /// Level-map row for MaxLevel - 1. It is null when MaxLevel is 1 or less, and SetDungeonReward
    /// then draws nothing.
    /// </summary>
    private Table.Sheet.DungeonLevelInfo.Item pLevel;
    private List<DgRewardInfoItem> rewardInfoItems;
    private UILabel lbStageCount;
    private UILabel lbStageCompleteTimer;
    /// <summary>
    /// True while the auto-setup top panel is shown. It decides whether the chain-start group or
    /// the auto-start group is visible.
    /// </summary>
    private bool bShowToppanel;
    /// <summary>
    /// Seconds for one stage, from the auto-progress reply. The total time is this times iCurStage;
    /// for example, 90 seconds × 3 stages = 270.
    /// </summary>
    private int iCompletedSecond;
    private int iStagePerMin;
    /// <summary>
    /// Stage count chosen for auto play. It starts at 1 and is kept at 1 or more, at most iMaxStage
    /// and at most 10.
    /// </summary>
    private int iCurStage;
    /// <summary>
    /// Equal to the current ticket count. Init sets it and the coroutine refreshes it every second,
    /// so the stage cap follows ticket changes.
    /// </summary>
    private int iMaxStage;
    /// <summary>
    /// Character numbers passed in data[0]. They are removed from the join list in Init and skipped
    /// when party slots are built.
    /// </summary>
    private List<int> AutoPC;


    public override void Init(App.Enum.UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);
        // Node lookup, the lists and the click handlers are set up only on the first Init. Later
        // Inits of the same object reuse them.
        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);

            prefabs = new List<GameObject>();
            partyItems = new List<DgPartyItem>();
            rewardInfoItems = new List<DgRewardInfoItem>();

            // 이벤트 설정.
            SetEvent();

        }

        // Resets to normal mode before the visibility calls, so the top panel starts hidden and
        // the setup button shown.
        bShowToppanel = false;
        SetDgTopPanel();
        SetDgSetupButton();

        dgProgressCount = 1;

        // 변경해야될 계정레벨 얻어오기.
        foreach(KeyValuePair<int, Table.Sheet.AccountLv.Item> item in Core.Utils.Singleton<Table.Manager>.Inst.Data.pAccountLv.Items)
        {
            // The check is >= and the loop breaks at the first match. So with rows of account
            // level 1, 5 and 10 met in that order and PartyLv 6, the row for 10 is chosen.
            if (item.Value.AccountLevel >= Global.Data.User.PartyLv )
            {                
                accountLvItem = item.Value;
                break;
            }
        }

        // 데이터 설정.
        dungeon = Global.Data.User.GetDungeon(Global.Data.User.CurrentDungeon);
        // The table row is keyed by Global.Manager.UI.Data.Dungeon.idx, while the dungeon above
        // comes from CurrentDungeon. Later code uses both.
        this.item = Core.Utils.Singleton<Table.Manager>.Inst.Data.pDungeonBasicData.Items[Global.Manager.UI.Data.Dungeon.idx];

        ConvertTopBg();

        // Registers a named coroutine that runs SetTimeCounter and SetDgKeyCounter once a second
        // for as long as the manager keeps it running.
        Global.Manager.UI.Panel.CoroutineManager.Add("DgPatryPanel_DgTimer", CRDungeonKeyTimer());

        // 1.場選択する画面を開く。
        if (data[0] != null)
        {
            // data must hold at least one element. Each listed character is dropped from the join
            // list, so it neither takes a party slot nor counts toward capacity.
            AutoPC = (List<int>)data[0];

            if (AutoPC != null)
            {
                for (int i = 0; i < AutoPC.Count; i++)
                {
                    if (dungeon.Joins.Contains(AutoPC[i]))
                    {
                        dungeon.Joins.Remove(AutoPC[i]);
                    }
                }
            }

        }
        // Opens the party-select panel with the same auto list, which is null when data[0] was
        // null.
        Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.DUNGEON_PARTY_SELECT_PANEL, new object[] { AutoPC });

        // Runs before iCurStage and iMaxStage are set; the methods it calls do not read them.
        SetData();
        iCurStage = 1;
        iMaxStage = Global.Data.User.DungeonTicket.Count;

        //自動編成時に報酬表示有無を切り替える処理
        if (dungeon.MaxLevel <= 1)
        {
            pLevel = null;
        }
        else
        {
            // Example: MaxLevel 4 looks up level 3 of this dungeon's level set.
            int lv = dungeon.MaxLevel - 1;
            pLevel = Core.Utils.Singleton<Table.Manager>.Inst.GenData.DungeonLevelMapInfo.Find(item.DungeonLevelSetID, lv);
        }

        // Looks up a child named "Texture" under the render target and gives it the join render
        // texture loaded from Resources.
        uiTexture = SpriteRenderTarget.transform.Find("Texture").gameObject.GetComponent<UITexture>();

        if (uiTexture != null)
            uiTexture.mainTexture = Resources.Load("Atlas/Common/DungeonJoinRT") as Texture;

        SetBG();
    }

    /// <summary>
    /// Refreshes key count, party slots, start-button labels and capacity, in that order. Each part
    /// reads the current user data.
    /// </summary>
    public void SetData()
    {
        SetDungeonKey();

        SetSelecterItem();

        SetStartDgBtn();

        SetCapacity();
    }

    private void SetBG()
    {
        // Dungeon index 1 to 3 gets its own background sprite. Any other index uses the first one.
        // Nothing changes when spMapBG is not set.
        switch (dungeon.Index)
        {
            case 1: if (spMapBG) spMapBG.spriteName = "08_Dungeon_Setup_bg_1"; break;
            case 2: if (spMapBG) spMapBG.spriteName = "08_Dungeon_Setup_bg_2"; break;
            case 3: if (spMapBG) spMapBG.spriteName = "08_Dungeon_Setup_bg_3"; break;
            default: if (spMapBG) spMapBG.spriteName = "08_Dungeon_Setup_bg_1"; break;
        }
    }

    public void SetCapacity()
    {
        // Reads the dungeon again from Dungeons by CurrentDungeon, hiding the field, so the count
        // shows the latest join list. With 3 joined and a slot limit of 5, the label ends in "3 /
        // 5".
        App.Net.Dungeon dungeon =  Global.Data.User.Dungeons[Global.Data.User.CurrentDungeon];
        nodes["LBPartyCapacity"].Label.text = Global.Manager.UI.Util.UIText("UI_ETC_146") + " : " +dungeon.Joins.Count + " / " + Core.Utils.Singleton<TableConst>.Instance.Char_Slot_Dungeon;
    }

    void SetTitle()
    {
        // Shows MaxLevel - 1, matching the level sent in the auto requests. Both stage labels show
        // the current stage count.
        int lv = dungeon.MaxLevel - 1;
        nodes["LBDgName"].Label.text        = item.DungeonName;
        nodes["LBLv"].Label.text            = "Lv." + lv.ToString();
        nodes["LBDgLevel"].Label.text       = iCurStage.ToString();
        nodes["LBAutoCount"].Label.text     = iCurStage.ToString();

    }

    void SetDungeonKey()
    {
        // Shown as "current/max", with the max from TableConst.
        nodes["LBDgKeyCount"].Label.text = Global.Data.User.DungeonTicket.Count + "/" + Core.Utils.Singleton<TableConst>.Instance.Dungeon_Ticket_Max;
    }

    /// <summary>
    /// 선택 아이템 창.
    /// </summary>
    void SetSelecterItem()
    {
        // All slots are first reset with an empty character. With five slots from an earlier,
        // larger party and now three members, slots 0 to 2 get characters and slots 3 and 4 stay
        // empty.
        UIGrid grid = nodes["GOPartyItemGrid"].GameObject.GetComponent<UIGrid>();

        for (int i = 0; i < partyItems.Count; ++i)
        {
            partyItems[i].Init(0, null);
        }

        int c = 0;
        // Walks the sorted inventory, so slot order follows inventory sort order. Only joined
        // characters not in the auto list get a slot.
        foreach (int charNo in Global.Manager.UI.Data.SortedCharInven)
        {
            if (!dungeon.Joins.Contains(charNo))
                continue;
            //펭귄은 제외한 슬롯 생성.
            if (AutoPC.Contains(charNo))
                continue;


            // A new prefab is loaded only when the party outgrows the existing slots. Otherwise
            // slot c is reused with its existing transform.
            if (partyItems.Count <= c)
            {
                GameObject go = null;

                go = Global.Manager.Resource.LoadUiResource("UI/Dungeon/DgNewPartyItem", true);
                Global.Manager.UI.Util.SetChild(nodes["GOPartyItemGrid"].GameObject, go);                

                DgPartyItem item = new DgPartyItem();
                item.Init(charNo, go.transform);
                partyItems.Add(item);
            }
            else
            {
                partyItems[c].Init(charNo, null);
            }

            c++;
           
        }
        // Reposition runs after all slots are added, so the grid lays out new children too.
        grid.Reposition();

        //펭귄.
        if (penguinPartyItem == null)
        {
            GameObject go = null;
            go = Global.Manager.Resource.LoadUiResource("UI/Dungeon/DgNewPartyItem", true);
            Global.Manager.UI.Util.SetChild(nodes["GOPenguinSlot"].GameObject, go);

            penguinPartyItem = new DgPartyItem();
            penguinPartyItem.Init(Global.Data.User.Helper.Idx, go.transform);
        }

    }

    /// <summary>
    /// 선택 참여 멤버.
    /// 라벨.
    /// </summary>
    void AllocateItem(int charIdx)
    {        
        // Loads a selecter item under the selecter node, fills it from the unit data for charIdx
        // and tracks it in prefabs.
        GameObject go = Global.Manager.Resource.LoadUiResource("UI/Dungeon/DgPartySelecterItem", true);
        Global.Manager.UI.Util.SetChild(nodes["GOPartySelecter"].GameObject, go );

        DgPartySelecterItem comp = go.GetComponent<DgPartySelecterItem>();

        comp.Init(Global.Manager.UI.Data.Unit[charIdx]) ;

        prefabs.Add(go);
    }
   
    /// <summary>
    /// 던전 시작, 자동 편성 버튼
    /// </summary>
    void SetStartDgBtn()
    {
        App.Net.Dungeon dungeon = Global.Manager.UI.Data.Dungeon.dungeon;

        // In auto mode the chain-start group stays hidden; only the labels change.
        if (!bShowToppanel)
            nodes["GOIsChainGrp"].GameObject.SetActive(true);

        // With dgProgressCount 1 and 0 tickets, both labels switch to the key-charge text. With
        // any ticket left, they show the start texts.
        if (dgProgressCount > Global.Data.User.DungeonTicket.Count)
        {
            nodes["LBStartBtn"].Label.text = Global.Manager.UI.Util.UIText("UI_Dungeon_026");      // 열쇠충전
            nodes["LBSetupBtn"].Label.text = Global.Manager.UI.Util.UIText("UI_Dungeon_026");   // 열쇠충전
        }
        else
        {
            nodes["LBStartBtn"].Label.text = Global.Manager.UI.Util.UIText("UI_Dungeon_018");  // 도전
            nodes["LBSetupBtn"].Label.text = Global.Manager.UI.Util.UIText("UI_DUNGEON_109");  // 도전
        }
    }

   
    /// <summary>
    /// 진행할 던전 갯수 선택.
    /// </summary>
    void SetDgProgressKeyCount(bool isPlus)
    {
        // Steps the count by one and drops any step that would go below 1 or above the ticket
        // count or the account-level cap. For example, with a count of 2, 3 tickets and a cap of
        // 2, a plus step is rejected and the count stays 2.
        int progressCount;

        if (isPlus)
            progressCount = dgProgressCount + 1;
        else
            progressCount = dgProgressCount - 1;
 
        if (progressCount <= 0 )
            return;

        if (progressCount > Global.Data.User.DungeonTicket.Count)
            return;
        else if ( progressCount > accountLvItem.Dungeon_Count) // 계정 Lev에 따른 진행할 수 있는 던전 갯수.
            return;

        dgProgressCount = progressCount;
    }

    /// <summary>
    /// 던전 진행 갯수 조절 버튼.
    /// </summary>
    void SetDgKeyUpDownBtn()
    {
    }

    void SetLevelBtn()
    {
        int level = Global.Manager.UI.Data.Dungeon.level;
        int dgMaxLevel = Global.Manager.UI.Data.Dungeon.dungeon.MaxLevel;


        nodes["GOLvlDown"].GameObject.SetActive(true);
        nodes["GOLvlUp"].GameObject.SetActive(true);

        if ( level <= 1 )
        {
        }
        if(level >= dgMaxLevel )
        {
        }
    }

    void SetDgTopPanel()
    {
        // The top panel is visible only in auto mode, and the setup button (below) only outside
        // it.
        if(bShowToppanel)
            goToppanel.SetActive(true);
        else
            goToppanel.SetActive(false);
    }

    void SetDgSetupButton()
    {
        if (bShowToppanel)
            goSetupBtn.SetActive(false);
        else
            goSetupBtn.SetActive(true);
    }

    void SetEvent()
    {
        // onClick is assigned with =, so each listener holds exactly this handler.
        UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick         = ClickCloseBtn;
        UIEventListener.Get(nodes["GODgkeyBuyBtn"].GameObject).onClick      = ClickDgKeyBuyBtn;   // 열쇠 구매버튼
        UIEventListener.Get(nodes["GOLvlDown"].GameObject).onClick          = ClickLvlDown;   // 던전 레벨 다운
        UIEventListener.Get(nodes["GOLvlUp"].GameObject).onClick            = ClickLvlUpBtn;   // 던전 레벨 업
        UIEventListener.Get(nodes["GOPartyEdit"].GameObject).onClick        = ClickPartySelectPanel;
        UIEventListener.Get(nodes["GOIsChainBtn"].GameObject).onClick       = ClickStartBtn;
        UIEventListener.Get(nodes["GOSetupBtn"].GameObject).onClick         = ClickDungeonSetupBtn; // 던전 설정
        UIEventListener.Get(nodes["GOTopPanelCloseBtn"].GameObject).onClick = ClickTopPanelCloseBtn; // 닫기.
        UIEventListener.Get(nodes["GOStartAutoBtn"].GameObject).onClick     = ClickStartAutoBtn; // 자동 편성.
    }

    void ClickDgKeyBuyBtn(GameObject go)
    {
        // 팝업 표시.
        Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.DUNGEON_KEY_BUY_PANEL);

    }

    /// <summary>
    /// 던전 패널 닫기.
    /// </summary>
    public override void ClickCloseBtn(GameObject go)
    {
        // Closing works in three steps. A party list showing its main group is first switched back
        // to the full list. Failing that, auto setup is cancelled. Only otherwise is dungeon info
        // requested, and the panel closes in the reply.
        GameObject goPartyPanel = Global.Manager.UI.Panel.LoadPanel(App.Enum.UI_PANEL.DUNGEON_PARTY_SELECT_PANEL);
        DgPartyListPanel partyPanel = goPartyPanel.GetComponent<DgPartyListPanel>();

        // Without the list panel component, nothing closes.
        if (partyPanel == null)
            return;

        // 파티가 등록되는 목록 화면일 경우 목록 전체 화면으로 전환한다.
        if (partyPanel.IsShowMainGrp())
        {
            // Pushes this panel onto stackClickUI before switching the list view, as the
            // auto-cancel branch below also does.
            Global.Manager.UI.Panel.stackClickUI.Add(this);
            partyPanel.SetShowMainGrp(false);            
        }
        else
        {
            //자동 편성 상태였다면 취소하고 이 화면에서 끝낸다.
            if (bShowToppanel)
            {
                Global.Manager.UI.Panel.stackClickUI.Add(this);
                CloseAutoSetupInfo();
            }
            else
            {
                // 던전 접속 가능한지 확인한다.
                App.Net.DungeonInfo.Req req = new App.Net.DungeonInfo.Req();
                // Sends the request asynchronously; AckDungeonInfo finishes the close.
                Core.Utils.Singleton<App.Net.ApiTrans>.Inst.Push(req, AckDungeonInfo);
            }
        }
    }

    /// <summary>
    /// 던전 패널 닫기 응답.
    /// </summary>
    protected void AckDungeonInfo(string result, string reply, App.Net.ReqBase req)
    {
        try
        {
            // An error result throws here. The catch only logs it, so the panel stays open.
            Core.Utils.Singleton<App.Net.ApiTrans>.Inst.IfErrorThrowException(result);

            App.Net.DungeonInfo.Ack ack = Core.Utils.NJson.Decode<App.Net.DungeonInfo.Ack>(reply);

            //포탈 패널에서 던전 열린 상태를 바로 갱신할 수 있도록 데이터를 넘긴다.
            this.EndPanel(true);
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.DUNGEON_PANEL, new object[] { ack.listsubinfo });



            GameObject goPartyPanel = Global.Manager.UI.Panel.LoadPanel(App.Enum.UI_PANEL.DUNGEON_PARTY_SELECT_PANEL);
            DgPartyListPanel partyPanel = goPartyPanel.GetComponent<DgPartyListPanel>();

            // Also closes the party-select panel opened in Init.
            partyPanel.EndPanel();

            //#튜토리얼
            int tutorialInx = Global.Manager.UI.Panel.GetProgressTutorialIndex();

            // Tutorial steps 9 and 12 both move to scene 2, but only when the step has started, is
            // not finished and is not waiting on a reward.
            bool isDoTutorial = IsDungeonTutorialConditionCheck(tutorialInx);

            if (isDoTutorial == true)
            {
                switch (tutorialInx)
                {
                    case 9: Global.Manager.UI.Panel.TutorialNextScene(2, true); break;
                    case 12: Global.Manager.UI.Panel.TutorialNextScene(2, true); break;
                }
            }
        }
        catch (System.Exception e)
        {
            Core.Utils.AppLogger.OnException(e, false);
        }
    }

 #region Dungeon Start, Setup

    /// <summary>
    /// 던전시작 버튼.
    /// </summary>
    void ClickStartBtn(GameObject go)
    {
        // 열쇠 부족 체크.
        if (Global.Data.User.DungeonTicket.Count <= 0)
        {
            // With no keys, plays the cancel sound and opens the key purchase panel instead of
            // starting.
            nodes["GOIsChainBtn"].SoundPlay.OnCancle();
            ClickBuyBtn(go);
            return;
        }
        // An empty party shows a popup and does not start.
        if (dungeon.Joins.Count == 0)
        {
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.DUNGEON_POPUP_PANEL, new object[] { Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText("UI_DUNGEON_115") });
            return;
        }

        // Loads the dungeon scene before the apply sound and the tutorial step.
        DungeonBegin();
        nodes["GOIsChainBtn"].SoundPlay.OnApply();
        //#튜토리얼
        if (bIsTutorial == true)
        {
            // Hides the join arrow and moves the tutorial to scene 6.
            bIsTutorial = false;
            nodes["GOIsChainGrp"].transform.Find("TutorialDungeonJoin").gameObject.SetActive(false);

            Global.Manager.UI.Panel.TutorialNextScene(6, true);
        }
    }
    /// <summary>
    /// 던전 설정 창 열기.
    /// </summary>
    /// <param name="go"></param>
    void ClickDungeonSetupBtn(GameObject go)
    {
        // Auto setup needs MaxLevel above 1, since the auto requests use MaxLevel - 1. The checks
        // then run on keys and on party size, in that order.
        if (Global.Manager.UI.Data.Dungeon.dungeon.MaxLevel == 1)
        {
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.DUNGEON_POPUP_PANEL, new object[] { Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText("Dungeon_Rule_1") });
            return;
        }

        if (Global.Data.User.DungeonTicket.Count <= 0)
        {
            ClickBuyBtn(go);
            return;
        }
        if (dungeon.Joins.Count == 0)
        {
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.DUNGEON_POPUP_PANEL, new object[] { Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText("UI_DUNGEON_115") });
            return;
        }

        // Does nothing when auto setup is already shown.
        if (!bShowToppanel)
        {
            // The flag is set before SetStartDgBtn so that call does not show the chain group
            // again. The server request below fills the top panel when its reply arrives.
            bShowToppanel = true;
            SetStartDgBtn();
            //던전 횟수 값 갱신해 주고 화면 표시.            
            ClickDgAutoNumProgress();

            // Switches the groups now; the top panel itself becomes visible in
            // AckDungeonAutoNumProgress.
            nodes["GOIsChainGrp"].GameObject.SetActive(false);
            nodes["GOSetupBtn"].GameObject.SetActive(false);
            nodes["GOStartAutoGrp"].GameObject.SetActive(true);        

            // Tells the panel manager that auto setup is on.
            Global.Manager.UI.Panel.SetAutoDungeonSetUp(bShowToppanel);


            //#튜토리얼
            if (bIsTutorial == true)
            {
                bIsTutorial = false;
                // Hides both auto-setup arrows and moves the tutorial to scene 4.
                nodes["GOSetupBtn"].transform.Find("TutorialDungeonAutoSetup").gameObject.SetActive(false);
                nodes["GOStartAutoGrp"].transform.Find("TutorialDungeonAuto").gameObject.SetActive(false);
                Global.Manager.UI.Panel.TutorialNextScene(4, true);
            }
        }
    }

    /// <summary>
    /// 자동 편성 창 닫는 버튼.
    /// </summary>
    /// <param name="go"></param>
    void ClickTopPanelCloseBtn(GameObject go)
    {
        CloseAutoSetupInfo();
    }

    /// <summary>
    /// 자동 편성 시작 버튼.
    /// </summary>
    /// <param name="go"></param>
    void ClickStartAutoBtn(GameObject go)
    {
        StartAutoBegin();
    }

    public void ClickPartySelectPanel(GameObject go)
    {
        // Opens the select panel again with the same auto list.
        Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.DUNGEON_PARTY_SELECT_PANEL, new object[] { AutoPC });
    }

    /// <summary>
    /// 결성 멤버 초기화.
    /// </summary>
    public void ResetDgParty()
    {
        // Rebuilds slots and capacity after the party changes. Button labels are not refreshed
        // here.
        SetSelecterItem();
        SetCapacity();
    }

    /// <summary>
    /// 결성 멤버 설정
    /// </summary>
    public void ConfirmPartySetting()
    {
        // Counts the joined characters of the current dungeon.
        int chatCount = Global.Data.User.Dungeons[Global.Data.User.CurrentDungeon].Joins.Count;
        int invenCount = Global.Data.User.CharacterInven.Count;
        int stageJoinMax = (int)Core.Utils.Singleton<TableConst>.Instance.Char_Slot_Dungeon;

        Transform trsAlarm = nodes["GOPartyEdit"].transform;

        // The alarm is hidden once the party holds every owned character or fills every dungeon
        // slot. With 3 joined, 10 owned and 5 slots, the alarm tween restarts from the beginning.
        if (chatCount >= invenCount || chatCount >= stageJoinMax)
        {
            trsAlarm.Find("AlarmGrp").gameObject.SetActive(false);

            return;
        }
        else
        {
            trsAlarm.Find("AlarmGrp").gameObject.SetActive(true);
            UITweener TW = trsAlarm.Find("AlarmGrp").gameObject.GetComponent<UITweener>();

            TW.enabled = true;
            TW.ResetToBeginning();
            TW.PlayForward();
        }
    }

    private void SetDungeonReward()
    {
        //レベルマップデータがなければ何もしない
        if (pLevel == null) return;

        // Rebuilds the reward list from scratch on every auto-progress reply.
        UIGrid grid = goRewardGrid.GetComponent<UIGrid>();

        //前回のリワードを削除
        for (int i = grid.transform.childCount - 1; i >= 0; --i)
        {
            // Destroys from the last child down, so the indices stay valid while children are
            // handled.
            NGUITools.Destroy(grid.transform.GetChild(i).gameObject);
        }

        // Unity's Destroy takes effect at the end of the frame. Detaching the children keeps
        // Reposition from laying out rows that are about to go.
        grid.transform.DetachChildren();


        //前回リストを削除
        for (int i = 0; i < rewardInfoItems.Count; ++i)
        {
            // Also destroys the objects held by the earlier reward entries, so the list can be
            // cleared.
            Transform trans = rewardInfoItems[i].GetParentTransform();
            NGUITools.Destroy(trans);
        }
        rewardInfoItems.Clear();


        // Gets the drop list for the level's box. Each drop becomes one row.
        List<Table.Sheet.ArmsBox.Item> pArmsBoxItemList = Core.Utils.Singleton<Table.Manager>.Inst.GenData.ArmBox.GetBox(pLevel.ArmBox);

        //default Reward = 1;
        int nUI_MAX = 1;

        // 최대 5개의 UI아이템 슬롯만 표시한다.
        for (int i = 0; i < pArmsBoxItemList.Count; ++i)
        {

            // nUI_MAX starts at 1 and the loop breaks at 6, so at most five rows are drawn;
            // further drops are ignored.
            if (nUI_MAX == 6)
                break;

            Table.Sheet.ArmsBox.Item drop = pArmsBoxItemList[i];

            int type = drop.EventType;     // 해당하는 보상타입 가져오기
            int rarity = drop.Rarity;
            // A rarity of 0 is looked up as rarity 1.
            if (rarity == 0)               // 0 으로 되어 있으면 1로 설정니다.
                rarity = 1;




            //;     UI를 갱신하려면, Icon/ItemAtlas/Name 이 필수이다.
            Table.Sheet.DungeonRewardInfo.Item item = Core.Utils.Singleton<Table.Manager>.Inst.GenData.DungeonRewardInfo.Find(type, rarity);
            int showIndex = item.Rarity;

            GameObject goItem = Global.Manager.Resource.LoadUiResource("UI/Dungeon/DgRewardInfoItem", true);
            Global.Manager.UI.Util.SetChild(goRewardGrid, goItem);

            DgRewardInfoItem infoItem = new DgRewardInfoItem();

            string itemAtlas = item.ItemAtlas;
            string icon = item.Icon;
            string name = item.Name;
            // The rate text is the drop ratio divided by 100 by parcent, plus "%".
            string rate = (parcent(drop.Ratio)) + "%";
            
            infoItem.Init(icon, itemAtlas, name, rate, goItem.transform);

            rewardInfoItems.Add(infoItem);
            nUI_MAX++;
        }

        grid.Reposition();
    }

    string parcent(int rate)
    {
        // Divides by 100. Whole results print without decimals. Other results use two decimals, or
        // one decimal when the second decimal is 0. For example, 300 gives "3", 1250 gives "12.50"
        // and then "12.5", and 1205 gives "12.05". N1 and N2 also add culture group separators, so
        // 123456 gives "1,234.56".
        float t = rate / 100f;

        string number = string.Empty;

        if (t == (int)t)
        {
            number = t.ToString();
        }
        else
        {
            number = t.ToString("N2");

            if(number[number.Length - 1].Equals('0'))
            {
                number = t.ToString("N1");
            }
        }

        return number;
    }

    public void ClickDgAutoNumProgress()
    {
        // Same first-level guard as the setup button, with a different popup text.
        if (Global.Manager.UI.Data.Dungeon.dungeon.MaxLevel == 1)
        {
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.DUNGEON_POPUP_PANEL, new object[] { Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText("UI_ETC_090") });
            return;
        }

        App.Net.DungeonAutoNumProgress.Req req = new App.Net.DungeonAutoNumProgress.Req();
        req.iIdx        = Global.Data.User.CurrentDungeon;
        // Sends the level as MaxLevel - 1, the same level SetTitle shows and StartAutoBegin sends.
        req.istageNo    = Global.Manager.UI.Data.Dungeon.dungeon.MaxLevel -1;
        req.joins       = Global.Data.User.Dungeons[Global.Data.User.CurrentDungeon].Joins;
        req.buffs.Clear();
        // Each shop time buff is added with its accumulated time, and that time is then reset to
        // 0, so it goes out once. The same happens in StartAutoBegin.
        if (Global.Data.User.IsLoaded)
        {
            List<App.Net.Shop> venliBuffs = Global.Data.User.ShopTimeBuff;

            for (int i = 0; i < venliBuffs.Count; ++i)
            {
                App.Net.Shop venliBuff = venliBuffs[i];
                req.AddBuffTime(venliBuff.Index, (int)venliBuff.TTL, (int)venliBuff.CoolTime, venliBuff.time);
                venliBuff.time = 0;
            }
        }

        // Sends asynchronously. The reply updates the view, so a stage change shows new times only
        // when it comes back.
        Core.Utils.Singleton<App.Net.ApiTrans>.Inst.Push(req, AckDungeonAutoNumProgress);
    }

    protected void AckDungeonAutoNumProgress(string result, string reply, App.Net.ReqBase req)
    {
        try
        {
            Core.Utils.Singleton<App.Net.ApiTrans>.Inst.IfErrorThrowException(result);

            App.Net.DungeonAutoNumProgress.Ack ack = Core.Utils.NJson.Decode<App.Net.DungeonAutoNumProgress.Ack>(reply);

            // Keeps the per-stage seconds for the time labels and the auto start, and saves them
            // as the auto tick time.
            iCompletedSecond = ack.iCompletedSecond;
            // 설정된 레벨의 가능 층수
            iStagePerMin = ack.iP_StagePerMin;
            //Save Auto Dungeon Pass Time
            Global.Manager.UI.Data.Dungeon.SetAutoDungeonTickTime(iCompletedSecond);

            // Refreshes title, stage buttons, rewards and labels, then enters auto mode and fills
            // the top panel. Level and stage clicks repeat this every time.
            SetTitle();
            SetStageBtn();
            SetDungeonReward();

            SetStartDgBtn();
            bShowToppanel = true;
            SetDgTopPanel();
            SetDgSetupButton();
            SetToppanelInfo();
        }
        catch (System.Exception e)
        {
            Core.Utils.AppLogger.OnException(e, false);
        }
    }

    void StartAutoBegin()
    {
        // Guarded again here because the auto level would otherwise be 0.
        if (Global.Manager.UI.Data.Dungeon.dungeon.MaxLevel == 1)
        {
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.DUNGEON_POPUP_PANEL, new object[] { Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText("UI_ETC_090") });
            return;
        }

        nodes["GOStartAutoBtn"].SoundPlay.OnApply();
        App.Net.DungeonAutoBegin.Req req = new App.Net.DungeonAutoBegin.Req();
        req.idx   = Global.Manager.UI.Data.Dungeon.idx;
        // Sends the chosen stage count and the level MaxLevel - 1.
        req.stageno = iCurStage;
        req.level = Global.Manager.UI.Data.Dungeon.dungeon.MaxLevel - 1;
        req.joins = dungeon.Joins;
        req.buffs.Clear();
        if (Global.Data.User.IsLoaded)
        {
            List<App.Net.Shop> venliBuffs = Global.Data.User.ShopTimeBuff;

            for (int i = 0; i < venliBuffs.Count; ++i)
            {
                App.Net.Shop venliBuff = venliBuffs[i];
                req.AddBuffTime(venliBuff.Index, (int)venliBuff.TTL, (int)venliBuff.CoolTime, venliBuff.time);
                venliBuff.time = 0;
            }
        }

        // Unlike the progress request, this uses PushSync.
        Core.Utils.Singleton<App.Net.ApiTrans>.Inst.PushSync(req, AckDungeonAutoBegin);
    }
    /// <summary>
    /// 던전 시작 응답.
    /// </summary>
    protected void AckDungeonAutoBegin(string result, string reply, App.Net.ReqBase req)
    {
        try
        {
            Core.Utils.Singleton<App.Net.ApiTrans>.Inst.IfErrorThrowException(result);

            App.Net.DungeonAutoBegin.Ack ack = Core.Utils.NJson.Decode<App.Net.DungeonAutoBegin.Ack>(reply);

            // Loads the scene before storing the auto state.
            Global.Manager.UI.Panel.LoadScene("Dungeon", false);

            // Example: 90 seconds per stage and 3 stages give 270 seconds, passed twice to the
            // auto panel and also logged.
            int iTime = iCompletedSecond * iCurStage;
            int lv = dungeon.MaxLevel - 1;
            // Auto mode stores the level as MaxLevel - 1, where DungeonBegin stores the full
            // MaxLevel.
            Global.Manager.UI.Data.Dungeon.SetDungeon(item.DungeonID, lv, true);
            Global.Manager.UI.Data.Dungeon.SetAutoDungeon(1, iCurStage, false);
            Global.Manager.UI.Data.Dungeon.ClearAutoDungeonRewardList(item.DungeonID);
            // 던전   => 시간  층수 클리어 수   / 결과 데이터 ==> 정보화면으로 이동  => 결과에서 자동진행 취소/ 계속 진행
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.DUNGEON_AUTO_PANEL, new object[] { iTime, iTime,  1, iCurStage, item.DungeonID, 1, null });
            Global.Manager.UI.Data.Dungeon.SetDungeonGameKey(ack.gameKey);
            // Sets the ticket count from the server's reply.
            Global.Data.User.DungeonTicket.Set(ack.ticket);

            
            Global.GLog_EnterAutoDungeon(lv, iCurStage, iTime);

            //#튜토리얼
            if (bIsTutorial == true)
            {
                bIsTutorial = false;
                 nodes["GOStartAutoGrp"].transform.Find("TutorialDungeonAuto").gameObject.SetActive(false);
            }
        }
        catch (System.Exception e)
        {
            Core.Utils.AppLogger.OnException(e, false);
        }
    }

    void SetStageBtn()
    {
        // Both stage buttons are always shown.
        nodes["GOLvlDown"].GameObject.SetActive(true);
        nodes["GOLvlUp"].GameObject.SetActive(true);

        if ( iCurStage <= 1 )
        {
        }
        if (iCurStage >= iMaxStage)
        {
        }
    }


    #endregion
    #region Random Lv

    void SetDungeonBasicData()
    {
        nodes["LBDgPartyName"].Label.text = item.DungeonName;
        // Outside auto mode, shows MaxLevel. In auto mode, shows one less unless it is 1: 4 shows
        // 3, 1 stays 1.
        int level = dungeon.MaxLevel;

        if (bShowToppanel)
        {
            if (level != 1)
            {
                level--;
            }
        }
        nodes["LBDgPartyLevel"].Label.text  = "Lv." + level.ToString();
    }

    void ClickLvlDown(GameObject go)
    {
        // Lowers the stage by one but not below 1. Even at 1, it refreshes the view and sends the
        // progress request again.
        if(iCurStage - 1 > 0)
            iCurStage -= 1;


        SetStageBtn();
        SetTitle();
        ClickDgAutoNumProgress();
    }

    void ClickLvlUpBtn(GameObject go)
    {
        // Stage 10 is a hard cap. Below it, the stage rises only while it stays within the ticket
        // count, so with 4 tickets it stops at 4 but still sends the request again.
        if (iCurStage == 10)
            return;



        if (iCurStage + 1 <= iMaxStage)
            iCurStage += 1;

        SetStageBtn();
        SetTitle();
        ClickDgAutoNumProgress();

        //#튜토리얼 
        if (bIsTutorial == true)
        {
            bIsTutorial = false;
            // Hides the add arrow and moves the tutorial to scene 5.
            nodes["GOLvlUp"].transform.Find("TutorialAutoAdd").gameObject.SetActive(false);
            Global.Manager.UI.Panel.TutorialNextScene(5, true);
        }
    }
    #endregion


    private void DungeonBegin()
    {
        // Normal start stores the full MaxLevel with the auto flag off, then loads the scene.
        Global.Manager.UI.Data.Dungeon.SetDungeon(item.DungeonID, dungeon.MaxLevel, false);

        Global.Manager.UI.Panel.LoadScene("Dungeon", false);

        //Dungeon 로그 체크
        Core.Utils.AppLogger.Debug("DungeonBegin : idx:{0}, joins:{1}", Global.Manager.UI.Data.Dungeon.idx, Core.Utils.NJson.Encode(Global.Data.User.GetDungeon(Global.Manager.UI.Data.Dungeon.idx).Joins));
        // 로그 넘기기
        Global.GLog_EnterDungeon();

    }

    private void ClickBuyBtn(GameObject go)
    {
        Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.DUNGEON_KEY_BUY_PANEL);
    }


    #region 던전 Key Counter
    void SetTimeCounter()
    {
        // Shows the time until the next key with a unit word. Once the remaining time is 0 or
        // less, it shows a colour-tagged text instead. It then refreshes the key count.
        int sec = Global.Manager.UI.Data.Dungeon.TicketRemain();
        if (sec > 0)
        {
            // Reading Items by key throws if the UI text table lacks the key.
            string min = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Dungeon_002"].Text;
            nodes["LBDgKeyTimer"].Label.text = Global.Manager.UI.Util.ConvetSecToTimeString(sec, 1) + " " + min;
        }
        else
        {
            nodes["LBDgKeyTimer"].Label.text = "[FFC300FF]  " + Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_067"].Text + "[-]";
        }

        SetDungeonKey();
     


    }

    void SetDgKeyCounter()
    {
        // Returns while the chain group is visible. So labels are refreshed each second only while
        // it is hidden, which is the case in auto mode, where bShowToppanel also keeps it hidden.
        if (nodes["GOIsChainGrp"].GameObject.activeSelf)
            return;

        if (!bShowToppanel)
            nodes["GOIsChainGrp"].GameObject.SetActive(true);

        if (dgProgressCount > Global.Data.User.DungeonTicket.Count)
        {
            nodes["LBStartBtn"].Label.text = Global.Manager.UI.Util.UIText("UI_Dungeon_026");      // 열쇠충전
            nodes["LBSetupBtn"].Label.text = Global.Manager.UI.Util.UIText("UI_Dungeon_026");   // 열쇠충전
        }
        else
        {
            nodes["LBStartBtn"].Label.text = Global.Manager.UI.Util.UIText("UI_Dungeon_018");  // 도전
            nodes["LBSetupBtn"].Label.text = Global.Manager.UI.Util.UIText("UI_DUNGEON_109");  // 도전
        }
    }
    /// <summary>
    /// Never ends by itself; it runs until the coroutine manager stops it.
    /// </summary>
    IEnumerator CRDungeonKeyTimer()
    {
        while (true)
        {
            SetTimeCounter();
            SetDgKeyCounter();

            // Updates the stage cap but does not lower an iCurStage already above it.
            iMaxStage = Global.Data.User.DungeonTicket.Count;

            yield return new WaitForSeconds(1.0f);
        }
    }

    void SetToppanelInfo()
    {
        // The time label uses the same per-stage seconds × stage count as the auto start.
        nodes["LBStageCount"].Label.text = iStagePerMin.ToString();

        int time = iCompletedSecond * iCurStage;

        nodes["LBTimer"].Label.text = Global.Manager.UI.Util.ConvetSecToTimeString(time, 1);
    }



    void CloseAutoSetupInfo()
    {
        // Only in auto mode does the layout return to normal and the tutorial move to scene 3. The
        // visibility calls and the manager notification below run in every case.
        if (bShowToppanel)
        {
            bShowToppanel = false;
            SetStartDgBtn();
            nodes["GOIsChainGrp"].GameObject.SetActive(true);
            nodes["GOSetupBtn"].GameObject.SetActive(true);
            nodes["GOStartAutoGrp"].GameObject.SetActive(false);

            if (bIsTutorial == true)
            {
                Global.Manager.UI.Panel.TutorialNextScene(3, true);
            }
        }
        SetDgTopPanel();
        SetDgSetupButton();

        Global.Manager.UI.Panel.SetAutoDungeonSetUp(bShowToppanel);
    }
    #endregion




    /// <summary>
    /// Dungeon Tutorial Function
    /// </summary>
    #region Dungeon Tutorial Function   

    /// <summary>
    /// 던전들어가기
    /// </summary>
    /// <param name="goAttach"></param>
    public void AttachDungeonJoin(GameObject goAttach)
    {
        // Marks a tutorial as active, shows the arrow anchor on the chain group and places the
        // given object under it.
        bIsTutorial = true;

        nodes["GOIsChainGrp"].transform.Find("TutorialDungeonJoin").gameObject.SetActive(true);
        Global.Manager.UI.Util.SetChild(nodes["GOIsChainGrp"].transform.Find("TutorialDungeonJoin").gameObject, goAttach);
    }

    /// <summary>
    /// 자동편성 버튼 화살표
    /// </summary>
    /// <param name="goAttach"></param>
    public void AttachAutoSetup(GameObject goAttach)
    {
        // Same pattern on the setup button's anchor.
        bIsTutorial = true;

        nodes["GOSetupBtn"].transform.Find("TutorialDungeonAutoSetup").gameObject.SetActive(true);
        Global.Manager.UI.Util.SetChild(nodes["GOSetupBtn"].transform.Find("TutorialDungeonAutoSetup").gameObject, goAttach);
    }
    /// <summary>
    /// Same pattern on the stage-up button, which ClickLvlUpBtn clears.
    /// </summary>
    public void AttachAddKey(GameObject goAttach)
    {
        bIsTutorial = true;

        nodes["GOLvlUp"].transform.Find("TutorialAutoAdd").gameObject.SetActive(true);
        Global.Manager.UI.Util.SetChild(nodes["GOLvlUp"].transform.Find("TutorialAutoAdd").gameObject, goAttach);
    }

    /// <summary>
    /// 자동편성들어가기
    /// </summary>
    /// <param name="goAttach"></param>
    public void AttachAutoJoin(GameObject goAttach)
    {
        // Same pattern on the auto-start group, cleared when the auto start reply arrives.
        bIsTutorial = true;

        nodes["GOStartAutoGrp"].transform.Find("TutorialDungeonAuto").gameObject.SetActive(true);
        Global.Manager.UI.Util.SetChild(nodes["GOStartAutoGrp"].transform.Find("TutorialDungeonAuto").gameObject, goAttach);
    }

    /// <summary>
    /// True only when the step is started, is not finished and is not waiting on a reward.
    /// </summary>
    private bool IsDungeonTutorialConditionCheck(int nTutorialIndex)
    {
        if (Global.Manager.UI.Panel.IsTutorialCheckRewardWait(nTutorialIndex) == false &&  //#튜토리얼정상작동확인(관련체크사항- 중간에 튜토리얼 종료, 정보송출안됨)
            Global.Manager.UI.Panel.IsDoneTutorial(nTutorialIndex) == false &&
            Global.Manager.UI.Panel.IsStartTutorial(nTutorialIndex))
        {
            return true;
        }

        return false;
    }

    #endregion

}
