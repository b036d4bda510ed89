/*
 * Runs a rock-paper-scissors event panel in which each round's outcome is rolled first against
 * table-configured windows, and the opponent's hand is then chosen to match that outcome.
 * SetGameState is the single state machine: button handlers and timed coroutines call it, and some
 * states chain straight into others (SELECT into RESULT_EFFECT, REWARD into RESTART or
 * RESTART_AUTO, RESTART_AUTO into START). Ticket counts come from the server through two
 * asynchronous requests, and their replies refresh the ticket label and the restart button. Child
 * widgets are looked up by name into dictionaries, so the prefab's child names must match the keys
 * used here, and Init must run before any state change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using App.UI;
using Core;
using Table;

/// <summary>
/// Drives the panel through the RPS_GAME_STATE cycle with the private fields below. Init resets the
/// choices and result statuses but not the win and lose chain counters, so chains carry over when
/// the same panel instance is opened again.
/// </summary>
public class EventRPSBasePanel : TSBasePanel
{
    /// <summary>
    /// Inspector-assigned roots. Each group root is scanned into a node dictionary by GetNodes, and
    /// the button objects get click handlers in SetEvent or when the start and restart buttons are
    /// refreshed.
    /// </summary>
    public GameObject goTitleGrp;
    public GameObject goNpcGrp;
    public GameObject goPcGrp;
    public GameObject goRpsGrp;
    public GameObject goRewardGrp;
    public GameObject goSelectGrp;
    public GameObject goTicketGrp;

    public GameObject goBtnClose;
    public GameObject goStartBtn;
    public GameObject goRestartBtn;
    /// <summary>
    /// Shown only during RESULT_EFFECT and hidden by every other state that touches it. It gets no
    /// click handler in this class.
    /// </summary>
    public GameObject goRestartBtnDummy;
    public GameObject goRewardBtn;
    public GameObject goSelectLeftBtn;
    public GameObject goSelectCenterBtn;
    public GameObject goSelectRightBtn;
    public GameObject goNPCResult;
    public GameObject goPCResult;
    public GameObject goResultBg;
    public GameObject goTicketTimer;
    public UILabel lbTicketTimer;

    //Node
    Dictionary<string, UnityNode> titleGrpNodes = null;
    /// <summary>
    /// Name-to-node maps for each group's children, filled by GetNodes. A child name missing from
    /// the prefab makes the dictionary indexer throw KeyNotFoundException at its first lookup.
    /// </summary>
    Dictionary<string, UnityNode> npcGrpNodes = null;
    Dictionary<string, UnityNode> pcGrpNodes = null;
    Dictionary<string, UnityNode> rpsGrpNodes = null;
    Dictionary<string, UnityNode> selectGrpNodes = null;
    Dictionary<string, UnityNode> ticketGrpNodes = null;
    Dictionary<string, UnityNode> npcResultNodes = null;
    Dictionary<string, UnityNode> pcResultNodes = null;

    //Var
    RPS_GAME_STATE eCurGameState = RPS_GAME_STATE.NONE;
    /// <summary>
    /// Local ticket count. Init sets it from cached user data, and each server reply overwrites it;
    /// nothing here decrements it. It gates the start button, the restart button and the
    /// auto-restart after a draw.
    /// </summary>
    int nCurGameTicket = 0;
    int nMaxGameTicket = 0;
    RPS_NPC_STATUS eCurNPCStatus = RPS_NPC_STATUS.NONE;
    RPS_CHOICE eNPCChoice = RPS_CHOICE.NONE;
    RPS_CHOICE ePCChoice = RPS_CHOICE.NONE;
    RPS_RESULT_STATUS eNPCResultStatus = RPS_RESULT_STATUS.NONE;
    RPS_RESULT_STATUS ePCResultStatus = RPS_RESULT_STATUS.NONE;
    /// <summary>
    /// Seconds left on the choice countdown. START sets it to 3, and CRRPSSelectCounter counts it
    /// down.
    /// </summary>
    int nRPSSelectCounter = 0;
    /// <summary>
    /// Step of the NPC hand animation. It cycles 1, 2, 3 and then back to 0.
    /// </summary>
    int nHandRollingCounter = 0;
    /// <summary>
    /// Consecutive NPC wins and losses, counted by CalculateRPS. A draw clears both, and a count
    /// above 1 selects the chain version of the NPC status.
    /// </summary>
    int nWinChainCount = 0;
    int nLoseChainCount = 0;
    /// <summary>
    /// Combined score per owned character index. SetPCData rebuilds it to pick the player portrait.
    /// </summary>
    Dictionary<int, float> dicCharScore = null;

    /// <summary>
    /// ROCK starts at 1 so that NONE (0) means no hand is chosen yet; NONE shows the neutral hand
    /// sprite.
    /// </summary>
    enum RPS_CHOICE
    {
        NONE = 0,
        ROCK = 1,
        PAPER,
        SCISSORS,
        MAX
    }

    /// <summary>
    /// States handled by SetGameState. NONE and MAX have no case there.
    /// </summary>
    enum RPS_GAME_STATE
    {
        NONE = 0,
        IDLE,
        START,
        SELECT,
        RESULT_EFFECT,
        REWARD,
        RESTART,
        RESTART_AUTO,
        MAX
    }

    /// <summary>
    /// Selects the NPC portrait and dialogue block. COUNTER has no portrait case in SetNPCImage,
    /// which would hide every portrait, but START sets COUNTER without calling SetNPCImage.
    /// </summary>
    enum RPS_NPC_STATUS
    {
        NONE = 0,
        IDLE,
        COUNTER,
        WIN,
        WIN_CHAIN,
        DRAW,
        LOSE,
        LOSE_CHAIN,
        MAX
    }

    /// <summary>
    /// The values are explicit because SendRPSResult sends the player's status as an int: 1 win, 2
    /// lose, 3 draw.
    /// </summary>
    enum RPS_RESULT_STATUS
    {
        NONE = 0,
        WIN = 1,
        LOSE = 2,
        DRAW = 3,
        MAX
    }

    public override void Init(App.Enum.UI_PANEL panel, object[] data)
    {
        // titleGrpNodes doubles as a first-run flag, so node lookup and click binding happen only
        // on the first Init of this instance.
        if (titleGrpNodes == null)
        {
            GetNodes();
            SetEvent();
        }

        base.Init(panel, data);

        // The request is asynchronous, so the count read just below comes from cached user data
        // and is replaced when AckRPSEventInfo arrives.
        RequestRPSInfo();

        nCurGameTicket = Global.Data.User.RPSTicket.Count;
        nMaxGameTicket = Global.Data.User.RPSTicket.RPSEventTicketMax();

        // Per-round display state is reset here; the chain counters are not.
        eCurNPCStatus = RPS_NPC_STATUS.IDLE;
        eNPCChoice = RPS_CHOICE.NONE;
        ePCChoice = RPS_CHOICE.NONE;
        eNPCResultStatus = RPS_RESULT_STATUS.NONE;
        ePCResultStatus = RPS_RESULT_STATUS.NONE;

        // 데이터 설정
        SetData();

        // 게임 상태 초기화
        SetGameState(RPS_GAME_STATE.IDLE);

        // 가위바위보 초기화
        SetNPCChoice();
        SetPCChoice();
    }

    //노드 받기
    void GetNodes()
    {
        // Each group is scanned only while its map is still null, so a second call rescans
        // nothing.
        if (titleGrpNodes == null)
        {
            titleGrpNodes = Global.Manager.UI.Util.GetAllChild(goTitleGrp.transform);
        }

        if (npcGrpNodes == null)
        {
            npcGrpNodes = Global.Manager.UI.Util.GetAllChild(goNpcGrp.transform);
        }

        if (pcGrpNodes == null)
        {
            pcGrpNodes = Global.Manager.UI.Util.GetAllChild(goPcGrp.transform);
        }

        if (rpsGrpNodes == null)
        {
            rpsGrpNodes = Global.Manager.UI.Util.GetAllChild(goRpsGrp.transform);
        }

        if (selectGrpNodes == null)
        {
            selectGrpNodes = Global.Manager.UI.Util.GetAllChild(goSelectGrp.transform);
        }

        if (ticketGrpNodes == null)
        {
            ticketGrpNodes = Global.Manager.UI.Util.GetAllChild(goTicketGrp.transform);
        }

        if (npcResultNodes == null)
        {
            npcResultNodes = Global.Manager.UI.Util.GetAllChild(goNPCResult.transform);
        }

        if (pcResultNodes == null)
        {
            pcResultNodes = Global.Manager.UI.Util.GetAllChild(goPCResult.transform);
        }
    }

    //이벤트 설정
    void SetEvent()
    {
        // The start button is not bound here. SetStartButton binds or clears its handler according
        // to the ticket count while in IDLE.
        UIEventListener.Get(goBtnClose).onClick = ClickCloseBtn;
        UIEventListener.Get(goRestartBtn).onClick = RestartBtnClick;
        UIEventListener.Get(goRewardBtn).onClick = RewardBtnClick;
        UIEventListener.Get(goSelectLeftBtn).onClick = SelectLeftBtnClick;
        UIEventListener.Get(goSelectCenterBtn).onClick = SelectCenterBtnClick;
        UIEventListener.Get(goSelectRightBtn).onClick = SelectRightBtnClick;
    }

    public override void ClickCloseBtn(GameObject go)
    {
        // Every coroutine this panel registers is removed by the same key used in its Add call
        // before the panel ends. These keys must stay in sync with the Add calls in SetGameState.
        Global.Manager.UI.Panel.CoroutineManager.Del("RPSEventPanel_IdleConversation");
        Global.Manager.UI.Panel.CoroutineManager.Del("RPSEventPanel_TicketTimer");
        Global.Manager.UI.Panel.CoroutineManager.Del("RPSEventPanel_SelectCounter");
        Global.Manager.UI.Panel.CoroutineManager.Del("RPSEventPanel_HandRolling");
        Global.Manager.UI.Panel.CoroutineManager.Del("RPSEventPanel_GameStateResultEffect");
        EndPanel();
    }

    void StartBtnClick(GameObject go)
    {
        SetGameState(RPS_GAME_STATE.START);
    }

    void RestartBtnClick(GameObject go)
    {
        SetGameState(RPS_GAME_STATE.START);
    }

    void SelectLeftBtnClick(GameObject go)
    {
        // The left, center and right buttons map to rock, paper and scissors. The choice is stored
        // before SELECT because SELECT derives the NPC hand from it.
        ePCChoice = RPS_CHOICE.ROCK;
        SetGameState(RPS_GAME_STATE.SELECT);
    }

    void SelectCenterBtnClick(GameObject go)
    {
        ePCChoice = RPS_CHOICE.PAPER;
        SetGameState(RPS_GAME_STATE.SELECT);
    }

    void SelectRightBtnClick(GameObject go)
    {
        ePCChoice = RPS_CHOICE.SCISSORS;
        SetGameState(RPS_GAME_STATE.SELECT);
    }

    void RewardBtnClick(GameObject go)
    {
        Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.GAME_EVENT_RPS_REWARD_LIST_PANEL);
    }

    /// <summary>
    /// Public entry for outside callers. The int is cast without validation, and a value with no
    /// case still runs SetNPCConversation.
    /// </summary>
    public void SetGameEventState(int nGameState)
    {
        SetGameState((RPS_GAME_STATE)nGameState);
    }

    //게임 진행
    void SetGameState(RPS_GAME_STATE eGameState)
    {
        // The state is stored before the switch, so a nested SetGameState call from inside a case
        // overwrites it. After a chained call returns, eCurGameState holds the last state entered,
        // not the one this call began with.
        eCurGameState = eGameState;

        switch (eCurGameState)
        { 
            //대기 상태
            case RPS_GAME_STATE.IDLE:
                goStartBtn.SetActive(true);
                goRestartBtn.SetActive(false);
                goRestartBtnDummy.SetActive(false);
                goRewardGrp.SetActive(true);
                goSelectGrp.SetActive(false);
                goNPCResult.SetActive(false);
                goPCResult.SetActive(false);
                goResultBg.SetActive(false);
                goTicketGrp.SetActive(true);
                goTicketTimer.SetActive(true);


                // The ticket label and start button use nCurGameTicket, which is still the cached
                // value if the server reply has not arrived yet.
                SetRPSTicket();
                SetStartButton();

                eCurNPCStatus = RPS_NPC_STATUS.IDLE;
                SetNPCImage();

                rpsGrpNodes["LBSecond"].Label.text = string.Empty;

                eNPCChoice = RPS_CHOICE.NONE;
                SetNPCChoice();

                ePCChoice = RPS_CHOICE.NONE;
                SetPCChoice();

                // The idle dialogue and free-ticket timer coroutines start here. In the shown
                // code, IDLE is reached only from Init or SetGameEventState.
                Global.Manager.UI.Panel.CoroutineManager.Add("RPSEventPanel_IdleConversation", CRIdleConversation());
                Global.Manager.UI.Panel.CoroutineManager.Add("RPSEventPanel_TicketTimer", CRRPSTicketTimer());
                
                break;

            //시작 상태
            case RPS_GAME_STATE.START:

                // Only the idle dialogue is stopped. The ticket timer coroutine keeps updating its
                // label while the timer object is hidden.
                Global.Manager.UI.Panel.CoroutineManager.Del("RPSEventPanel_IdleConversation");

                goStartBtn.SetActive(false);
                goRestartBtn.SetActive(false);
                goRestartBtnDummy.SetActive(false);
                goTicketGrp.SetActive(false);
                goRewardGrp.SetActive(false);
                goSelectGrp.SetActive(true);
                goResultBg.SetActive(false);
                goTicketTimer.SetActive(false);

                eCurNPCStatus = RPS_NPC_STATUS.COUNTER;

                eNPCChoice = RPS_CHOICE.NONE;
                SetNPCChoice();

                ePCChoice = RPS_CHOICE.NONE;
                SetPCChoice();

                // Three-second countdown: CRRPSSelectCounter shows 3, 2, 1 at one-second steps and
                // picks a hand for the player when the count reaches 0 with no choice made.
                nRPSSelectCounter = 3;
                Global.Manager.UI.Panel.CoroutineManager.Add("RPSEventPanel_SelectCounter", CRRPSSelectCounter());

                nHandRollingCounter = 0;
                Global.Manager.UI.Panel.CoroutineManager.Add("RPSEventPanel_HandRolling", CRRPSHandRolling());

                break;

            //선택 상태
            case RPS_GAME_STATE.SELECT:

                // Both timing coroutines are removed before the final hands are set. Otherwise the
                // hand animation would keep writing eNPCChoice and the countdown could trigger an
                // auto-pick.
                Global.Manager.UI.Panel.CoroutineManager.Del("RPSEventPanel_SelectCounter");
                Global.Manager.UI.Panel.CoroutineManager.Del("RPSEventPanel_HandRolling");

                goRewardGrp.SetActive(true);
                goSelectGrp.SetActive(false);
                goResultBg.SetActive(false);
                goTicketTimer.SetActive(false);
                
                // Order matters here. CalculateResult rolls the outcome; CalculateRPS needs that
                // outcome and ePCChoice to pick the NPC hand and status; only then are the sprites
                // shown and the result sent.
                CalculateResult();
                CalculateRPS();
                SetNPCChoice();
                SetPCChoice();
                SendRPSResult();

                // Chains straight into RESULT_EFFECT within the same call. That inner call runs
                // SetNPCConversation, and this outer call runs it again afterwards, so the line
                // finally shown is a second random pick from the same status block.
                SetGameState(RPS_GAME_STATE.RESULT_EFFECT);

                break;

            //결과 연출 상태
            case RPS_GAME_STATE.RESULT_EFFECT:
                
                goRestartBtnDummy.SetActive(true);
                goNPCResult.SetActive(true);
                goPCResult.SetActive(true);
                goResultBg.SetActive(true);

                SetResultEffect();
                SetNPCImage();

                // After its wait, CRGameStateResultEffect moves the game to REWARD.
                Global.Manager.UI.Panel.CoroutineManager.Add("RPSEventPanel_GameStateResultEffect", CRGameStateResultEffect());

                break;

            //보상 상태
            case RPS_GAME_STATE.REWARD:

                Global.Manager.UI.Panel.CoroutineManager.Del("RPSEventPanel_GameStateResultEffect");

                if (ePCResultStatus == RPS_RESULT_STATUS.WIN)
                {
                    Table.Sheet.GameEvent.Item data = null;
                    // The reward comes from game-event table entry 1, the same entry
                    // SetNPCConversation reads its dialogue keys from. Its RewardArmbox is passed
                    // to the reward panel as that panel's data.
                    data = Core.Utils.Singleton<Table.Manager>.Inst.Data.pGameEvent.Items[1];

                    if (data != null)
                    {
                        Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.GAME_EVENT_RPS_REWARD_PANEL, new object[] { data.RewardArmbox });
                    }
                }
                //무승부시 이전과 동일
                if (ePCResultStatus == RPS_RESULT_STATUS.DRAW)
                {
                    // A draw with tickets left replays at once through RESTART_AUTO, which chains
                    // into START. The count tested is whatever the last server reply set. For
                    // example, REWARD on a draw calls RESTART_AUTO, which calls START; START sets
                    // COUNTER, so all three calls end by showing a line from the COUNTER block.
                    if (nCurGameTicket > 0)
                    {
                        SetGameState(RPS_GAME_STATE.RESTART_AUTO);
                    }
                    else
                    {
                        SetGameState(RPS_GAME_STATE.RESTART);
                    }
                }
                else
                {
                    // A win or a loss ends at RESTART, where the player has to press restart.
                    SetGameState(RPS_GAME_STATE.RESTART);
                }

                break;

            //재시작 상태
            case RPS_GAME_STATE.RESTART:

                // The NPC returns to its idle portrait and both hands reset. The restart button is
                // bound only when tickets remain.
                eCurNPCStatus = RPS_NPC_STATUS.IDLE;

                goStartBtn.SetActive(false);
                goRestartBtn.SetActive(true);
                goRestartBtnDummy.SetActive(false);
                goTicketGrp.SetActive(true);
                goRewardGrp.SetActive(true);
                goSelectGrp.SetActive(false);
                goNPCResult.SetActive(false);
                goPCResult.SetActive(false);
                goResultBg.SetActive(false);
                goTicketTimer.SetActive(true);

                SetRPSTicket();
                // SetRestartButton checks eCurGameState, so it takes effect here and again from
                // AckRPSResult if that reply arrives while the state is still RESTART.
                SetRestartButton();

                eNPCChoice = RPS_CHOICE.NONE;
                SetNPCChoice();

                ePCChoice = RPS_CHOICE.NONE;
                SetPCChoice();

                SetNPCImage();

                rpsGrpNodes["LBSecond"].Label.text = string.Empty;

                break;

            //재시작 상태 (오토)
            case RPS_GAME_STATE.RESTART_AUTO:

                // Same layout as RESTART, but the ticket label and restart binding are not
                // refreshed, because this state immediately chains into START.
                eCurNPCStatus = RPS_NPC_STATUS.IDLE;

                goStartBtn.SetActive(false);
                goRestartBtn.SetActive(true);
                goRestartBtnDummy.SetActive(false);
                goTicketGrp.SetActive(true);
                goRewardGrp.SetActive(true);
                goSelectGrp.SetActive(false);
                goNPCResult.SetActive(false);
                goPCResult.SetActive(false);
                goResultBg.SetActive(false);
                goTicketTimer.SetActive(true);
                
                eNPCChoice = RPS_CHOICE.NONE;
                SetNPCChoice();

                ePCChoice = RPS_CHOICE.NONE;
                SetPCChoice();

                SetNPCImage();

                rpsGrpNodes["LBSecond"].Label.text = string.Empty;

                SetGameState(RPS_GAME_STATE.START);

                break;
        }

        // Runs for every call, nested calls included. It uses eCurNPCStatus as it stands after all
        // nested calls have returned, so the outermost call's line is the one left on screen.
        SetNPCConversation();
    }

    //어떤 값을 불어올것인지 처리
    void SetData()
    {
        // Fills the title, ticket label and player portrait once per Init.
        SetTitle();
        SetRPSTicket();
        SetPCData();
    }

    //타이틀 설정
    void SetTitle()
    {
        // The date label text comes from UI text key Event_1_UI_9. The null check covers a node
        // that has no UILabel component.
        UILabel title = titleGrpNodes["LBDate"].GameObject.GetComponent<UILabel>();
        if (title != null)
        {
            title.text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["Event_1_UI_9"].Text;
        }
    }

    //보유 가위바위보 변경
    void SetRPSTicket()
    {
        UILabel ticket = ticketGrpNodes["LBCount"].GameObject.GetComponent<UILabel>();
        if (ticket != null)
        {
            // The format string from Event_1_UI_11 receives the current count and then the max
            // count as its two arguments.
            ticket.text = string.Format(Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["Event_1_UI_11"].Text, nCurGameTicket, nMaxGameTicket);
        }
    }

    //NPC 대사 변경
    void SetNPCConversation()
    {
        int startLine = 0;
        // Each NPC status starts a block of five slots in the event entry's StringValue: IDLE 0,
        // COUNTER 5, WIN 10, WIN_CHAIN 15, DRAW 20, LOSE 25, LOSE_CHAIN 30. Any other value falls
        // back to 0.
        switch (eCurNPCStatus)
        {
            case RPS_NPC_STATUS.IDLE:
                startLine = 0;
                break;
            case RPS_NPC_STATUS.COUNTER:
                startLine = 5;
                break;
            case RPS_NPC_STATUS.WIN:
                startLine = 10;
                break;
            case RPS_NPC_STATUS.WIN_CHAIN:
                startLine = 15;
                break;
            case RPS_NPC_STATUS.DRAW:
                startLine = 20;
                break;
            case RPS_NPC_STATUS.LOSE:
                startLine = 25;
                break;
            case RPS_NPC_STATUS.LOSE_CHAIN:
                startLine = 30;
                break;
        }

        // With int bounds, Range excludes its maximum, so nCase is 0 to 3. For WIN the line index
        // is 10 to 13.
        int nCase = UnityEngine.Random.Range(0, 4);
        int nLine = startLine + nCase;

       
        string strValue = string.Empty;

        Table.Sheet.GameEvent.Item data = null;
        data = Core.Utils.Singleton<Table.Manager>.Inst.Data.pGameEvent.Items[1];

        if (data != null)
        {
            // A null key leaves strValue empty, so the balloon is still shown but has blank text.
            var str = data.StringValue[nLine];
            if (str != null)
            {
                strValue = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items[str].Text;
            }
        }

        npcGrpNodes["SPBalloon"].GameObject.SetActive(true);
        npcGrpNodes["LBNPCTalk"].GameObject.SetActive(true);
        npcGrpNodes["LBNPCTalk"].Label.text = strValue;
    }

    void SetNPCImage()
    {
        // All portraits are hidden first, then only the one matching eCurNPCStatus is shown. NONE
        // and COUNTER match no case and leave every portrait hidden.
        npcGrpNodes["SPCharacter_Idle"].GameObject.SetActive(false);
        npcGrpNodes["SPCharacter_Win"].GameObject.SetActive(false);
        npcGrpNodes["SPCharacter_WinChain"].GameObject.SetActive(false);
        npcGrpNodes["SPCharacter_Draw"].GameObject.SetActive(false);
        npcGrpNodes["SPCharacter_Lose"].GameObject.SetActive(false);
        npcGrpNodes["SPCharacter_LoseChain"].GameObject.SetActive(false);

        switch (eCurNPCStatus)
        {
            case RPS_NPC_STATUS.IDLE:
                npcGrpNodes["SPCharacter_Idle"].GameObject.SetActive(true);
                break;
            case RPS_NPC_STATUS.WIN:
                npcGrpNodes["SPCharacter_Win"].GameObject.SetActive(true);
                break;
            case RPS_NPC_STATUS.WIN_CHAIN:
                npcGrpNodes["SPCharacter_WinChain"].GameObject.SetActive(true);
                break;
            case RPS_NPC_STATUS.DRAW:
                npcGrpNodes["SPCharacter_Draw"].GameObject.SetActive(true);
                break;
            case RPS_NPC_STATUS.LOSE:
                npcGrpNodes["SPCharacter_Lose"].GameObject.SetActive(true);
                break;
            case RPS_NPC_STATUS.LOSE_CHAIN:
                npcGrpNodes["SPCharacter_LoseChain"].GameObject.SetActive(true);
                break;
        }
    }

    void SetPCData()
    {
        float WeaponPoint = 0f;
        float LevelPoint = 0f;
        float SkillPoint = 0f;
        float TotalPoint = 0f;

        // The score map is reused across Inits by clearing it instead of reallocating.
        if (dicCharScore == null)
        {
            dicCharScore = new Dictionary<int, float>();
        }
        else
        {
            dicCharScore.Clear();
        }

        foreach (var item in Global.Data.User.CharacterInven)
        {
            var character = item.Value;
            var characterIndex = character.idx;

            WeaponPoint = 0f;
            // Characters flagged isHelper get no weapon score. The total is weapon points plus
            // grade points plus skill points.
            if (!Global.Manager.UI.Data.Unit[characterIndex].isHelper)
            {
                WeaponPoint = Global.Manager.UI.Data.GetWeaponPointByCharIndex(characterIndex, true);
            }

            LevelPoint = Global.Manager.UI.Data.GetCharacterGradePointByCharIndex(characterIndex);
            SkillPoint = Global.Manager.UI.Data.GetSkillPointByCharIndex(characterIndex);
           

            TotalPoint = WeaponPoint + LevelPoint + SkillPoint;

            // Add throws if two inventory entries share the same character idx.
            dicCharScore.Add(characterIndex, TotalPoint);
        }

        // Highest total wins and ties go to the lowest index; for example, scores {3:120, 7:120,
        // 5:90} pick index 3. First throws if the inventory is empty, so at least one owned
        // character is required.
        var list = dicCharScore.OrderByDescending(i => i.Value).ThenBy(i => i.Key).Select(i => i);
        int nCharacterIndex = list.First().Key;

        Table.Sheet.Character.Item data = Core.Utils.Singleton<Table.Manager>.Inst.Data.pCharacter.Items[nCharacterIndex];

        pcGrpNodes["SPCharacter"].Sprite.spriteName = data.CharacterIcon;

        // Only an exactly empty nickname is replaced by NONAME.
        if (Global.Data.User.Nick == string.Empty)
        {
            pcGrpNodes["LBName"].Label.text = "NONAME";
        }
        else
        {
            pcGrpNodes["LBName"].Label.text = Global.Data.User.Nick;
        }
    }

    //시작버튼 활성화 비활성화
    void SetStartButton()
    {
        // Acts only in IDLE. With no tickets the click handler is cleared, so the disabled icon
        // does nothing.
        if (eCurGameState == RPS_GAME_STATE.IDLE)
        {
            if (nCurGameTicket > 0)
            {
                goStartBtn.transform.Find("SPIconEnable").gameObject.SetActive(true);
                goStartBtn.transform.Find("SPIconDisable").gameObject.SetActive(false);
                UIEventListener.Get(goStartBtn).onClick = StartBtnClick;
            }
            else
            {
                goStartBtn.transform.Find("SPIconEnable").gameObject.SetActive(false);
                goStartBtn.transform.Find("SPIconDisable").gameObject.SetActive(true);
                UIEventListener.Get(goStartBtn).onClick = null;
            }
        }
    }

    //재시작버튼 활성화 비활성화
    void SetRestartButton()
    {
        // Acts only in RESTART, so calls from AckRPSResult in any other state change nothing.
        if (eCurGameState == RPS_GAME_STATE.RESTART)
        {
            if (nCurGameTicket > 0)
            {
                goRestartBtn.transform.Find("SPIconEnable").gameObject.SetActive(true);
                goRestartBtn.transform.Find("SPIconDisable").gameObject.SetActive(false);
                UIEventListener.Get(goRestartBtn).onClick = RestartBtnClick;
            }
            else
            {
                goRestartBtn.transform.Find("SPIconEnable").gameObject.SetActive(false);
                goRestartBtn.transform.Find("SPIconDisable").gameObject.SetActive(true);
                UIEventListener.Get(goRestartBtn).onClick = null;
            }
        }
    }

    /// <summary>
    /// Shows exactly one of the four NPC hand sprites, with NONE showing the neutral hand.
    /// SetPCChoice below does the same for the player's side.
    /// </summary>
    void SetNPCChoice()
    {
        switch (eNPCChoice)
        {
            case RPS_CHOICE.NONE:
                rpsGrpNodes["SPNPCHand"].GameObject.SetActive(true);
                rpsGrpNodes["SPNPCRock"].GameObject.SetActive(false);
                rpsGrpNodes["SPNPCPaper"].GameObject.SetActive(false);
                rpsGrpNodes["SPNPCScissors"].GameObject.SetActive(false);
                break;

            case RPS_CHOICE.ROCK:
                rpsGrpNodes["SPNPCHand"].GameObject.SetActive(false);
                rpsGrpNodes["SPNPCRock"].GameObject.SetActive(true);
                rpsGrpNodes["SPNPCPaper"].GameObject.SetActive(false);
                rpsGrpNodes["SPNPCScissors"].GameObject.SetActive(false);
                break;

            case RPS_CHOICE.PAPER:
                rpsGrpNodes["SPNPCHand"].GameObject.SetActive(false);
                rpsGrpNodes["SPNPCRock"].GameObject.SetActive(false);
                rpsGrpNodes["SPNPCPaper"].GameObject.SetActive(true);
                rpsGrpNodes["SPNPCScissors"].GameObject.SetActive(false);
                break;

            case RPS_CHOICE.SCISSORS:
                rpsGrpNodes["SPNPCHand"].GameObject.SetActive(false);
                rpsGrpNodes["SPNPCRock"].GameObject.SetActive(false);
                rpsGrpNodes["SPNPCPaper"].GameObject.SetActive(false);
                rpsGrpNodes["SPNPCScissors"].GameObject.SetActive(true);
                break;
        }
    }

    void SetPCChoice()
    {
        switch (ePCChoice)
        {
            case RPS_CHOICE.NONE:
                rpsGrpNodes["SPPCHand"].GameObject.SetActive(true);
                rpsGrpNodes["SPPCRock"].GameObject.SetActive(false);
                rpsGrpNodes["SPPCPaper"].GameObject.SetActive(false);
                rpsGrpNodes["SPPCScissors"].GameObject.SetActive(false);
                break;

            case RPS_CHOICE.ROCK:
                rpsGrpNodes["SPPCHand"].GameObject.SetActive(false);
                rpsGrpNodes["SPPCRock"].GameObject.SetActive(true);
                rpsGrpNodes["SPPCPaper"].GameObject.SetActive(false);
                rpsGrpNodes["SPPCScissors"].GameObject.SetActive(false);
                break;

            case RPS_CHOICE.PAPER:
                rpsGrpNodes["SPPCHand"].GameObject.SetActive(false);
                rpsGrpNodes["SPPCRock"].GameObject.SetActive(false);
                rpsGrpNodes["SPPCPaper"].GameObject.SetActive(true);
                rpsGrpNodes["SPPCScissors"].GameObject.SetActive(false);
                break;

            case RPS_CHOICE.SCISSORS:
                rpsGrpNodes["SPPCHand"].GameObject.SetActive(false);
                rpsGrpNodes["SPPCRock"].GameObject.SetActive(false);
                rpsGrpNodes["SPPCPaper"].GameObject.SetActive(false);
                rpsGrpNodes["SPPCScissors"].GameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Shows one result sprite per side, then replays both sides' position and alpha tweens from
    /// the beginning. onFinished is cleared before each replay, dropping any callbacks attached
    /// earlier.
    /// </summary>
    void SetResultEffect()
    {
        // A NONE status matches no case and leaves whatever result sprites were already active.
        switch (eNPCResultStatus)
        {
            case RPS_RESULT_STATUS.WIN:
                npcResultNodes["SPResultWin"].GameObject.SetActive(true);
                npcResultNodes["SPResultDraw"].GameObject.SetActive(false);
                npcResultNodes["SPResultLose"].GameObject.SetActive(false);
                break;

            case RPS_RESULT_STATUS.DRAW:
                npcResultNodes["SPResultDraw"].GameObject.SetActive(true);
                npcResultNodes["SPResultWin"].GameObject.SetActive(false);
                npcResultNodes["SPResultLose"].GameObject.SetActive(false);
                break;

            case RPS_RESULT_STATUS.LOSE:
                npcResultNodes["SPResultLose"].GameObject.SetActive(true);
                npcResultNodes["SPResultWin"].GameObject.SetActive(false);
                npcResultNodes["SPResultDraw"].GameObject.SetActive(false);
                break;
        }

        TweenPosition posNpc = goNPCResult.GetComponent<TweenPosition>();
        if (posNpc != null)
        {
            posNpc.onFinished.Clear();
            posNpc.ResetToBeginning();
            posNpc.PlayForward();
        }

        TweenAlpha alphaNpc = goNPCResult.GetComponent<TweenAlpha>();
        if (alphaNpc != null)
        {
            alphaNpc.onFinished.Clear();
            alphaNpc.ResetToBeginning();
            alphaNpc.PlayForward();
        }

        switch (ePCResultStatus)
        {
            case RPS_RESULT_STATUS.WIN:
                pcResultNodes["SPResultWin"].GameObject.SetActive(true);
                pcResultNodes["SPResultDraw"].GameObject.SetActive(false);
                pcResultNodes["SPResultLose"].GameObject.SetActive(false);
                break;

            case RPS_RESULT_STATUS.DRAW:
                pcResultNodes["SPResultDraw"].GameObject.SetActive(true);
                pcResultNodes["SPResultWin"].GameObject.SetActive(false);
                pcResultNodes["SPResultLose"].GameObject.SetActive(false);
                break;

            case RPS_RESULT_STATUS.LOSE:
                pcResultNodes["SPResultLose"].GameObject.SetActive(true);
                pcResultNodes["SPResultWin"].GameObject.SetActive(false);
                pcResultNodes["SPResultDraw"].GameObject.SetActive(false);
                break;
        }

        TweenPosition posPc = goPCResult.GetComponent<TweenPosition>();
        if (posPc != null)
        {
            posPc.onFinished.Clear();
            posPc.ResetToBeginning();
            posPc.PlayForward();
        }

        TweenAlpha alphaPc = goPCResult.GetComponent<TweenAlpha>();
        if (alphaPc != null)
        {
            alphaPc.onFinished.Clear();
            alphaPc.ResetToBeginning();
            alphaPc.PlayForward();
        }
    }

    //가위바위보 선택 타이머
    IEnumerator CRRPSSelectCounter()
    {
        while (true)
        {
           
            // The label is drawn before the wait, so the player sees 3, 2, 1 and then a blank once
            // the count reaches 0.
            SetTimer();
            yield return new WaitForSeconds(1f);

            if (nRPSSelectCounter > 0)
            {
                nRPSSelectCounter--;
            }
            else
            {
                nRPSSelectCounter = 0;
            }

            if (nRPSSelectCounter == 0)
            {
                if (ePCChoice == RPS_CHOICE.NONE)
                {
                    // SelectRandomRPS moves the game to SELECT, which removes this coroutine by
                    // its key.
                    SelectRandomRPS();
                }
            }
        }
    }

    //가위 바위 보 타이머 표시
    void SetTimer()
    {
        if (nRPSSelectCounter > 0)
        {
            rpsGrpNodes["LBSecond"].Label.text = string.Format(Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["Event_1_UI_4"].Text, nRPSSelectCounter);
        }
        else
        {
            rpsGrpNodes["LBSecond"].Label.text = string.Empty;
        }
    }

    //가위 바위 보 랜덤으로 선택
    void SelectRandomRPS()
    {
        // Range(1, 100) yields 1 to 99, giving 1–33 scissors, 34–66 rock and 67–99 paper. This
        // roll only picks the hand; the outcome is rolled separately in CalculateResult.
        int random = UnityEngine.Random.Range(1, 100);
        if (random > 0 && random <= 33)
        {
            ePCChoice = RPS_CHOICE.SCISSORS;
        }
        else if (random > 33 && random <= 66)
        {
            ePCChoice = RPS_CHOICE.ROCK;
        }
        else if (random > 66 && random <= 100)
        {
            ePCChoice = RPS_CHOICE.PAPER;
        }

        SetGameState(RPS_GAME_STATE.SELECT);
    }

    //가위 바위 보 NPC 선택하기 전 손연출
    IEnumerator CRRPSHandRolling()
    {
        while (true)
        {
            // The counter advances before each 0.1-second wait and is read after it. The NPC hand
            // therefore cycles scissors, rock, paper every 0.3 seconds until SELECT removes the
            // coroutine.
            nHandRollingCounter++;
            yield return new WaitForSeconds(0.1f);

            if (nHandRollingCounter == 1)
            {
                eNPCChoice = RPS_CHOICE.SCISSORS;
                SetNPCChoice();
            }
            else if (nHandRollingCounter == 2)
            {
                eNPCChoice = RPS_CHOICE.ROCK;
                SetNPCChoice();
            }
            else if (nHandRollingCounter == 3)
            {
                eNPCChoice = RPS_CHOICE.PAPER;
                SetNPCChoice();
                nHandRollingCounter = 0;
            }
        }
    }

    //대기 상태 NPC 대사
    IEnumerator CRIdleConversation()
    {
        // Every five seconds a fresh idle line is picked, but only while the state is still IDLE.
        while (true)
        {
            yield return new WaitForSeconds(5f);
            if (eCurGameState == RPS_GAME_STATE.IDLE)
            {
                SetNPCConversation();
            }
        }
    }

    //가위바위보 교체 타이머
    IEnumerator CRGameStateResultEffect()
    {
        // Entering REWARD removes this coroutine's own key.
        yield return new WaitForSeconds(1.5f); //타임라인 총시간
        SetGameState(RPS_GAME_STATE.REWARD);
    }

    //결과값 계산
    void CalculateResult()
    {
        // The window from the GAME_EVENT_RPS_WIN_* constants gives the player WIN and the NPC
        // LOSE. The window from the LOSE_* constants gives the reverse, and the DRAW_* window
        // gives a draw.
        int nLoseMinRate = (int)Core.Utils.Singleton<TableConst>.Instance.GAME_EVENT_RPS_WIN_MIN_NUMBER;
        int nLoseMaxRate = (int)Core.Utils.Singleton<TableConst>.Instance.GAME_EVENT_RPS_WIN_MAX_NUMBER;
        int nWinMinRate = (int)Core.Utils.Singleton<TableConst>.Instance.GAME_EVENT_RPS_LOSE_MIN_NUMBER;
        int nWinMaxRate = (int)Core.Utils.Singleton<TableConst>.Instance.GAME_EVENT_RPS_LOSE_MAX_NUMBER;
        int nDrawMinRate = (int)Core.Utils.Singleton<TableConst>.Instance.GAME_EVENT_RPS_DRAW_MIN_NUMBER;
        int nDrawMaxRate = (int)Core.Utils.Singleton<TableConst>.Instance.GAME_EVENT_RPS_DRAW_MAX_NUMBER;

        // The roll is 1 to 99, and each window is open at its min and closed at its max; for
        // example, min 0 and max 40 match rolls 1 to 40. A roll in no window keeps the previous
        // round's statuses, which are NONE after Init.
        int random = UnityEngine.Random.Range(1, 100);
        if (random > nLoseMinRate && random <= nLoseMaxRate)
        {
            ePCResultStatus = RPS_RESULT_STATUS.WIN;
            eNPCResultStatus = RPS_RESULT_STATUS.LOSE;
        }
        else if (random > nWinMinRate && random <= nWinMaxRate)
        {
            ePCResultStatus = RPS_RESULT_STATUS.LOSE;
            eNPCResultStatus = RPS_RESULT_STATUS.WIN;
        }
        else if (random > nDrawMinRate && random <= nDrawMaxRate)
        {
            ePCResultStatus = RPS_RESULT_STATUS.DRAW;
            eNPCResultStatus = RPS_RESULT_STATUS.DRAW;
        }
    }

    //가위바위보 계산
    void CalculateRPS()
    {
        // The outcome is fixed first and the NPC hand is chosen to produce it. For example, a
        // player WIN with ROCK gives the NPC SCISSORS.
        switch (ePCResultStatus)
        {
            case RPS_RESULT_STATUS.WIN:

                switch (ePCChoice)
                {
                    case RPS_CHOICE.ROCK:
                        eNPCChoice = RPS_CHOICE.SCISSORS;
                        break;

                    case RPS_CHOICE.PAPER:
                        eNPCChoice = RPS_CHOICE.ROCK;
                        break;

                    case RPS_CHOICE.SCISSORS:
                        eNPCChoice = RPS_CHOICE.PAPER;
                        break;
                }

                // A player win is an NPC loss, so the lose chain grows. Two player wins in a row
                // make nLoseChainCount 2 and set the status to LOSE_CHAIN.
                nWinChainCount = 0;
                nLoseChainCount++;

                if (nLoseChainCount == 1)
                {
                    eCurNPCStatus = RPS_NPC_STATUS.LOSE;
                }
                else
                {
                    eCurNPCStatus = RPS_NPC_STATUS.LOSE_CHAIN;
                }

                break;

            case RPS_RESULT_STATUS.LOSE:

                switch (ePCChoice)
                {
                    case RPS_CHOICE.ROCK:
                        eNPCChoice = RPS_CHOICE.PAPER;
                        break;

                    case RPS_CHOICE.PAPER:
                        eNPCChoice = RPS_CHOICE.SCISSORS;
                        break;

                    case RPS_CHOICE.SCISSORS:
                        eNPCChoice = RPS_CHOICE.ROCK;
                        break;
                }

                nLoseChainCount = 0;
                nWinChainCount++;

                if (nWinChainCount == 1)
                {
                    eCurNPCStatus = RPS_NPC_STATUS.WIN;
                }
                else
                {
                    eCurNPCStatus = RPS_NPC_STATUS.WIN_CHAIN;
                }

                break;

            case RPS_RESULT_STATUS.DRAW:

                switch (ePCChoice)
                {
                    case RPS_CHOICE.ROCK:
                        eNPCChoice = RPS_CHOICE.ROCK;
                        break;

                    case RPS_CHOICE.PAPER:
                        eNPCChoice = RPS_CHOICE.PAPER;
                        break;

                    case RPS_CHOICE.SCISSORS:
                        eNPCChoice = RPS_CHOICE.SCISSORS;
                        break;
                }

                // A draw breaks both chains.
                nWinChainCount = 0;
                nLoseChainCount = 0;
                eCurNPCStatus = RPS_NPC_STATUS.DRAW;

                break;
        }
    }

    //티켓 정보 요청
    void RequestRPSInfo()
    {
        var req = new App.Net.RPSEventTicketGet.Req();
        // AckRPSEventInfo handles the reply.
        Core.Utils.Singleton<App.Net.ApiTrans>.Inst.Push(req, AckRPSEventInfo);
    }

    //티켓 정보 답장
    void AckRPSEventInfo(string result , string reply , App.Net.ReqBase reqBase)
    {
        try
        {
            // An error result throws into the catch, which logs it and leaves the ticket count and
            // label unchanged.
            Core.Utils.Singleton<App.Net.ApiTrans>.Inst.IfErrorThrowException(result);
            var ack = Core.Utils.NJson.Decode<App.Net.RPSEventTicketGet.Ack>(reply);

            // The reply's ticket data replaces the cached user data before the local count is read
            // back from it.
            Global.Data.User.RPSTicket.Set(ack.ticket);

            nCurGameTicket = Global.Data.User.RPSTicket.TicketCount;
            SetRPSTicket();
        }
        catch(Exception e)
        {
            Core.Utils.AppLogger.OnException(e, false);
            return;
        }
    }

    //결과값 소모
    void SendRPSResult()
    {
        var req = new App.Net.RPSEventRewardSet.Req();
        // Only the player's outcome is sent, as its enum int. The reply carries the updated ticket
        // data.
        req.result = (int)ePCResultStatus;
        Core.Utils.Singleton<App.Net.ApiTrans>.Inst.Push(req, AckRPSResult);
    }

    void AckRPSResult(string result , string reply , App.Net.ReqBase reqBase)
    {
        try
        {
            Core.Utils.Singleton<App.Net.ApiTrans>.Inst.IfErrorThrowException(result);
            var ack = Core.Utils.NJson.Decode<App.Net.RPSEventRewardSet.Ack>(reply);

            Global.Data.User.RPSTicket.Set(ack.ticket);

            nCurGameTicket = Global.Data.User.RPSTicket.TicketCount;

            // The restart binding is refreshed here because the reply can arrive after the state
            // has already reached RESTART with the older count.
            SetRestartButton();
            SetRPSTicket();
        }
        catch (Exception e)
        {
            Core.Utils.AppLogger.OnException(e, false);
            return;
        }
    }

    //가위바위보 무료 타이머 설정
    void SetTimeCounter()
    {
        // Remaining time for the free ticket. Zero or a negative value shows the zero-time text.
        var remain = Global.Data.User.RPSTicket.Remain;

        if (remain > 0)
        {
            lbTicketTimer.text = Global.Manager.UI.Util.ConvetSecToTimeString(remain,1);
        }
        else
        {
            lbTicketTimer.text = Global.Manager.UI.Util.ConvetSecToTimeString(0L, 1);
        }
    }

    //가위바위보 무료 타이머 시작
    IEnumerator CRRPSTicketTimer()
    {
        // Refreshes twice a second for as long as the coroutine is registered. In the shown code
        // it is removed only when the panel is closed.
        while (true)
        {
            SetTimeCounter();
            yield return new WaitForSeconds(0.5f);
        }
    }
}
