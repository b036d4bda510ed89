/*
 * Drives the guild screen panel. On the first Init it caches the named child nodes, grabs the
 * member and chat wrap-scroll components, creates empty object pools and wires the fixed buttons;
 * every Init then refreshes the emblem and title. The member list and chat list are virtualised: a
 * fixed set of item objects (6 members, 35 chat lines) is built once into a pool, and the wrap
 * component's onInitializeItem callback rebinds each pooled object to a data index as it scrolls.
 * The season countdown and the candy totals are polled by two coroutines, and each is guarded by a
 * bool flag that stays set until its server reply arrives. Server callbacks either open a
 * follow-up panel or show a popup with the error message.
 */
using App.Net;
using System.Collections.Generic;
using System;
using System.Net.Sockets;
using UnityEngine;
using Core.Utils;
using Table;
using App.UI;
using App.Enum;
using System.Collections;
using Table.Sheet;

public class GuildPanel : TSBasePanel
{
    /// <summary>
    /// Mid of the newest chat entry (index 0) at the last chat re-layout; ChatSortList compares
    /// against it to skip re-laying out when nothing new arrived.
    /// </summary>
    public string lastMid = string.Empty;
    /// <summary>
    /// Child nodes keyed by name, filled once in Init; its null check is also what keeps SetEvent
    /// and the pool setup to a single run.
    /// </summary>
    private Dictionary<string, UnityNode> nodes;

    private GameObject memberGrid;
    private EFUIWrapContent memberWrap;
    /// <summary>
    /// Member row instances made by MemberAllcateIcon; once it is non-empty, MemberSetList only
    /// rebinds data and never creates rows again.
    /// </summary>
    private List<GameObject> memberPrefabPool;
    /// <summary>
    /// Replaced by reference in SetListItem with the guild's joins list, so the wrap callback reads
    /// the current data rather than a copy.
    /// </summary>
    private List<Guild.Join> nowItems;

    private GameObject chatGrid;
    public EFUIWrapContent chatWrap;
    private List<GameObject> chatPrefabPool;

    /// <summary>
    /// Its grade decides the withdraw, message and settings button states; if it is null, those
    /// methods throw inside their try blocks and only log.
    /// </summary>
    private Guild.Join item;

    /// <summary>
    /// Set once the season target time has passed and a candy request has gone out, and cleared in
    /// OnRecvMimicCandy; while it is set, GetTime returns empty text and no second request is sent.
    /// </summary>
    private bool isUpdateSeasonTime = false;
    /// <summary>
    /// Keeps CRUpdateCandy from overlapping requests; RecvMimiCandy clears it when the reply
    /// arrives.
    /// </summary>
    private bool isCandyUpdating = false;


    /// <summary>
    /// Chat entry count recorded at the last successful re-layout in ChatSortList.
    /// </summary>
    public int nowChatCnt = 0;

    /// <summary>
    /// On a reused panel, nodes is already set, so later calls skip the lookups and wiring and only
    /// refresh through SetData; every node key used here must exist or the dictionary lookup
    /// throws.
    /// </summary>
    public override void Init(UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);
        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);

            memberGrid = nodes["GOMemberItemGrid"].GameObject;
            memberWrap = memberGrid.GetComponent<EFUIWrapContent>();
            memberPrefabPool = new List<GameObject>();

            chatGrid = nodes["GOChatItemGrid"].GameObject;
            chatWrap = chatGrid.GetComponent<EFUIWrapContent>();
            chatPrefabPool = new List<GameObject>();

            nowItems = new List<Guild.Join>();

            SetEvent();
        }
        SetData();
    }

    /// <summary>
    /// Also re-run from OnRecvMimicCandy so the header reflects the new season data.
    /// </summary>
    public void SetData()
    {
        SetEmblem();
        SetGulidTitle();
    }

    private void SetEvent()
    {
        // 탈퇴하기
        UIEventListener.Get(nodes["GOWithdrawBtn"].GameObject).onClick = ClickWithdrawBtn;

        UIEventListener.Get(nodes["GOCharacter"].GameObject).onClick = ClickCandyInfoBtn;

        //X Btn
        UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickClosePanelBtn;
    }

    /// <summary>
    /// A grade 1 member cannot leave while the joins list has more than one entry: the cover is
    /// shown and the click is cleared. With joins.Count of 1 the cover is hidden and the handler is
    /// restored.
    /// </summary>
    private void SetWithdrawBtn()
    {
        try
        {
            List<Guild.Join> joins = Global.Data.Guild.Data.joins;

            if (item.grade == 1 && joins.Count > 1)
            {
                // 길드 길이가 1보다 크고 그랜드 마스터면 탈퇴 못함
                nodes["GOWithdrawBtnCover"].GameObject.SetActive(true);
                UIEventListener.Get(nodes["GOWithdrawBtn"].GameObject).onClick = null;
                return;
            }

            //탈퇴하기
            nodes["GOWithdrawBtnCover"].GameObject.SetActive(false);
            UIEventListener.Get(nodes["GOWithdrawBtn"].GameObject).onClick = ClickWithdrawBtn;
        }
        catch (Exception e)
        {
            AppLogger.Error("GuildPanel.SetWithdrawBtn : {0}", e.Message);
        }
    }

    /// <summary>
    /// Grades 3 or lower (1, 2, 3) get a visible, clickable message button; any higher grade hides
    /// it and drops the handler.
    /// </summary>
    private void SetMsgBtn()
    {
        try
        {
            if (item.grade <= 3)
            {
                nodes["GOMsgBtn"].GameObject.SetActive(true);
                UIEventListener.Get(nodes["GOMsgBtn"].GameObject).onClick = ClickMsgBtn;
            }
            else
            {
                nodes["GOMsgBtn"].GameObject.SetActive(false);
                UIEventListener.Get(nodes["GOMsgBtn"].GameObject).onClick = null;
            }

        }
        catch (Exception e)
        {
            AppLogger.Error("GuildPanel.SetMsgBtn : {0}", e.Message);
        }
    }


    /// <summary>
    /// Uses the same grade threshold as SetMsgBtn but toggles a cover instead of hiding the button.
    /// The raid button's onClick list is cleared before adding so repeated calls leave exactly one
    /// handler.
    /// </summary>
    private void SetSettingBtn()
    {
        try
        {
            if (item.grade <= 3)
            {
                nodes["GOSettingBtnCover"].GameObject.SetActive(false);
                UIEventListener.Get(nodes["GOSettingBtn"].GameObject).onClick = ClickSettingBtn;
            }
            else
            {
                nodes["GOSettingBtnCover"].GameObject.SetActive(true);
                UIEventListener.Get(nodes["GOSettingBtn"].GameObject).onClick = null;
            }

            nodes["GOGuildRaidBtn"].GameObject.GetComponent<UIButton>().onClick.Clear();
            EventDelegate.Add(nodes["GOGuildRaidBtn"].GameObject.GetComponent<UIButton>().onClick, ClickRaidBtn);
        }
        catch (Exception e)
        {
            AppLogger.Error("GuildPanel.SetSettingBtn : {0}", e.Message);
        }
    }

    /// <summary>
    /// Plays the button's sound first, so the clicked object needs an EFUISoundPlay component, then
    /// opens the common panel in withdraw mode with the user's guild value.
    /// </summary>
    private void ClickWithdrawBtn(GameObject go)
    {
        GuildCommonPanel.PANEL_TYPE type = GuildCommonPanel.PANEL_TYPE.WITHDRAW;

        go.GetComponent<EFUISoundPlay>().OnApply();
        Global.Manager.UI.Panel.ShowPanel(UI_PANEL.GUILD_COMMON_PANEL, type, Global.Data.User.Guild);
    }

    private void ClickSettingBtn(GameObject go)
    {
        go.GetComponent<EFUISoundPlay>().OnApply();
        Global.Manager.UI.Panel.ShowPanel(UI_PANEL.GUILD_CREATE_PANEL, GuildCreatePanel.PANEL_TYPE.EDIT);
    }

    /// <summary>
    /// Fetches join data first; the reward info panel only opens from OnRecvMimiJoins after the
    /// reply.
    /// </summary>
    private void ClickCandyInfoBtn(GameObject go)
    {
        Global.Data.Guild.MimicJoins(OnRecvMimiJoins);
    }
    
    /// <summary>
    /// The callback ends this panel whatever the result, then hands the raw result and reply to the
    /// main panel if that control resolves to a live object.
    /// </summary>
    private void ClickRaidBtn()
    {
        Singleton<ApiTrans>.Inst.Push(new RaidBossInfo.Req(),
            (result, reply, reqBase) =>
            {
                EndPanel();
                MainPanel m_Panel = (MainPanel)Global.Manager.UI.Panel.Control[UI_PANEL.MAIN_PANEL];

                if (m_Panel)
                {
                    m_Panel.LoadRaidPanel(result, reply);
                }
                return;
            }
        );
    }

    /// <summary>
    /// Rethrowing a non-null error sends it down the same catch path, which shows a popup using the
    /// exception message as a text key.
    /// </summary>
    private void OnRecvMimiJoins(Exception error, ReqBase req)
    {
        try
        {
            if (error != null)
            {
                throw error;
            }
            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.GUILD_REWARD_INFO_PANEL);
        }
        catch (Exception e)
        {
            Global.Manager.UI.Panel.ShowPanel(
                UI_PANEL.POPUP_PANEL,
                Global.Manager.UI.Util.UIText("UI_ETC_140"),
                Global.Manager.UI.Util.UIText(e.Message));
        }
    }

    private void ClickMsgBtn(GameObject go)
    {
        Global.Manager.UI.Panel.ShowPanel(UI_PANEL.GUILD_MSG_PANEL);
    }

    /// <summary>
    /// Clears the guild's Visible flag and removes both named coroutines before ending the panel,
    /// so no timer keeps writing to this panel's labels afterwards.
    /// </summary>
    private void ClickClosePanelBtn(GameObject go)
    {
        Global.Data.Guild.Visible = false;
        Global.Manager.UI.Panel.CoroutineManager.Del("GuildPanel_Timer");
        Global.Manager.UI.Panel.CoroutineManager.Del("GuildPanel_CandyUpdate");
        EndPanel();
    }

    /// <summary>
    /// Reads the label's text rather than the UIInput value; an empty string sends nothing, and the
    /// input is cleared only after a send.
    /// </summary>
    public void SendChatEnter()
    {
        string msg = nodes["LBGuildChat"].Label.text;
        if (msg.Length < 1)
        {
            return;
        }
        Global.Data.Guild.SendChat(msg);
        nodes["GOGuildChatInput"].transform.GetComponent<UIInput>().value = string.Empty;
    }

    /// <summary>
    /// Ticks SetMimicSeason every 0.5 s and loops until the coroutine is stopped from outside.
    /// </summary>
    IEnumerator CRGuildTimer()
    {
        while (true)
        {
            SetMimicSeason();
            yield return new WaitForSeconds(0.5f);
        }

    }

    private void SetGulidDesc()
    {
        nodes["LBGulidDesc"].Label.text = string.Empty;
    }

    public void SetGulidTitle()
    {
        Guild guild = Global.Data.Guild.Data;

        nodes["LBGuildName"].Label.text = "tempGuild";
        // Passes join type 1 with limit 3; the text returned depends on which GUILD_JOIN_TYPE
        // member has value 1.
        nodes["LBGuildType"].Label.text = SetGuildType(1, 3);
        // Shows "current/max", with the max taken from the TableConst guild member limit.
        nodes["LBGuildCapacity"].Label.text = "1" + "/" + Singleton<TableConst>.Instance.Guild_Max_Member;
        nodes["LBTotalMaxStage"].Label.text = "1";
        nodes["LBGulidDesc"].Label.text = "temptemptemp";
    }

    /// <summary>
    /// All three lookups use row 1 of the guild icon table, so that row must exist or the indexer
    /// throws.
    /// </summary>
    private void SetEmblem()
    {
        Dictionary<int, GuildIcon.Item> iconData = Singleton<Table.Manager>.Inst.Data.pGuildIcon.Items;

        int bgTable = 1;
        int markTable = 1;
        int icon = 1;

        nodes["GOFlagBg"].Sprite.color = Global.Manager.UI.Util.ConvertColorHex(iconData[bgTable].BG_Color);
        nodes["GOMark"].Sprite.color = Global.Manager.UI.Util.ConvertColorHex(iconData[markTable].Icon_Color);
        nodes["GOMark"].Sprite.spriteName = iconData[icon].Icon;
    }

    /// <summary>
    /// PUBLIC and INVITE both produce "label/levelText" followed by the limit, so limit 3 ends the
    /// text with "3". PRIVATE produces only its label, and any other type returns an empty string.
    /// </summary>
    private string SetGuildType(int type, int limit)
    {
        string desc = string.Empty;

        switch (type)
        {
            case (int)GUILD_JOIN_TYPE.PUBLIC:
                desc += Global.Manager.UI.Util.UIText("UI_GUILD_008");      //자유
                desc += "/";
                desc += Global.Manager.UI.Util.UIText("UI_Character_004");  //레벨
                desc += limit;
                break;

            case (int)GUILD_JOIN_TYPE.INVITE:
                desc += Global.Manager.UI.Util.UIText("UI_GUILD_009");      //승락
                desc += "/";
                desc += Global.Manager.UI.Util.UIText("UI_Character_004");  //레벨
                desc += limit;
                break;

            case (int)GUILD_JOIN_TYPE.PRIVATE:
                desc += Global.Manager.UI.Util.UIText("UI_GUILD_010");      //비공개
                break;
            default:
                break;
        }

        return desc;
    }

    #region Mimic

    private void SetMimicRewardBtn()
    {
        nodes["GOMimicOpenBtn"].GameObject.SetActive(false);
    }

    /// <summary>
    /// State 1 and state 2 count down to Season.next and state 3 counts down to Season.end, each
    /// with its own prefix text; any other state leaves the label unchanged and returns before the
    /// expiry check.
    /// </summary>
    private void SetMimicSeason()
    {
        DateTime now = Global.Utils.ToLocalTime();
        long target;
        DateTime localTime = new DateTime();
        switch (Global.Data.Guild.Season.state)
        {
            case 1:
                target = Global.Data.Guild.Season.next;
                localTime = Global.Utils.ToLocalTime(target);

                nodes["LBSeasonInfo"].Label.text = Global.Manager.UI.Util.UIText("UI_GUILD_087") + GetTime(now, localTime);
                break;
            case 2:
                target = Global.Data.Guild.Season.next;
                localTime = Global.Utils.ToLocalTime(target);

                nodes["LBSeasonInfo"].Label.text = Global.Manager.UI.Util.UIText("UI_GUILD_088") + GetTime(now, localTime);
                break;
            case 3:
                target = Global.Data.Guild.Season.end;
                localTime = Global.Utils.ToLocalTime(target);

                nodes["LBSeasonInfo"].Label.text = Global.Manager.UI.Util.UIText("UI_GUILD_086") + GetTime(now, localTime);
                break;
            default:
                return;
        }

        // diff is negative here, and TimeSpan.Seconds is only the seconds component (−59..59), not
        // the total. For example, 3.5 s late gives −3, so sub panels close and the method returns
        // without setting the flag, and the next tick requests again. 1.2 s late gives −1, so the
        // flag is set. 61 s late also gives −1.
        if (localTime <= now && !isUpdateSeasonTime)
        {
            TimeSpan diff = localTime - now;

            Global.Data.Guild.MimicCandy(OnRecvMimicCandy);

            if (diff.Seconds < -2)
            {
                Global.Manager.UI.Panel.CloseAllSubPanel();
                return;
            }

            isUpdateSeasonTime = true;
        }
    }

    /// <summary>
    /// Clears the guard so the countdown text and the expiry check resume, clears candy data when
    /// the new state is 1, then refreshes the header.
    /// </summary>
    private void OnRecvMimicCandy(Exception error, ReqBase req)
    {
        isUpdateSeasonTime = false;

        if (Global.Data.Guild.Season.state == 1)
        {
            Global.Data.Guild.MimicCandyClear();
        }

        SetData();
    }

    /// <summary>
    /// While a season update is pending the suffix is empty and the label shows only the prefix;
    /// otherwise it is " : " plus the remaining time text.
    /// </summary>
    private string GetTime(DateTime now, DateTime next)
    {
        if (isUpdateSeasonTime) { return string.Empty; }

        return " : " + Global.Manager.UI.Util.ConvertTimeToLang(next, now, false);
    }

    private void SetMimicCandyInfo()
    {
        nodes["LBCandyInfoTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_GUILD_014") + " : ";
    }

    /// <summary>
    /// Reads three fixed candy keys from the guild's map; a null map or a missing key shows 0 for
    /// that slot.
    /// </summary>
    public void SetCandyCost()
    {
        StringMap<int> candyMap = Global.Data.Guild.Data.candy;
        int candy1 = 0, candy2 = 0, candy3 = 0;

        if (candyMap != null)
        {
            if (candyMap.ContainsKey(7010))
                candy1 = candyMap[7010];

            if (candyMap.ContainsKey(7020))
                candy2 = candyMap[7020];

            if (candyMap.ContainsKey(7030))
                candy3 = candyMap[7030];
        }

        nodes["LBCandyInfo1"].Label.text = candy1.ToString();
        nodes["LBCandyInfo2"].Label.text = candy2.ToString();
        nodes["LBCandyInfo3"].Label.text = candy3.ToString();
    }

    /// <summary>
    /// In state 2 the bell opens the shop at full opacity; in any other state the icon is dimmed to
    /// 0.3 and a click shows the description instead. The count shows remaining bells: 5 table rows
    /// and 2 bell entries give "2" removed, so "3/5".
    /// </summary>
    private void SetGoldenBtn()
    {
        nodes["GODescGrp"].GameObject.SetActive(false);

        if (Global.Data.Guild.Season.state == 2)
        {
            UIEventListener.Get(nodes["GOGoldenBell"].GameObject).onClick = ClickGoldenBellBtn;
            nodes["SPGoldenBellIcon"].Sprite.alpha = 1.0f;
        }
        else
        {
            nodes["SPGoldenBellIcon"].Sprite.alpha = 0.3f;
            UIEventListener.Get(nodes["GOGoldenBell"].GameObject).onClick = ClickGoldenBellDesc;
        }

        int totalCount = Singleton<Table.Manager>.Inst.Data.pGoldenbell.Items.Count;

        nodes["LBGoldBellCnt"].Label.text = (totalCount - Global.Data.Guild.Data.bell.Count) + "/" + totalCount;
    }

    private void ClickGoldenBellBtn(GameObject go)
    {
        Global.Data.Guild.MimicJoins(OnRevMimicJoins);
    }

    private void OnRevMimicJoins(Exception error, ReqBase reqBase)
    {
        try
        {
            if (error != null)
            {
                throw error;
            }

            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.GOLDEN_BELL_SHOP_PANEL);
        }
        catch (Exception e)
        {
            Global.Manager.UI.Panel.ShowPanel(
                UI_PANEL.POPUP_PANEL,
                Global.Manager.UI.Util.UIText("UI_ETC_140"),
                Global.Manager.UI.Util.UIText(e.Message));
        }
    }

    /// <summary>
    /// Each click starts its own 3 s hide coroutine, so an earlier click can hide the group sooner
    /// than 3 s after a later one.
    /// </summary>
    private void ClickGoldenBellDesc(GameObject go)
    {
        nodes["GODescGrp"].GameObject.SetActive(true);
        StartCoroutine(HideGoldenDesc());
    }

    public void ClickMimicOpenBtn(GameObject go)
    {
        Global.Data.Guild.MimicReward(OnRevMimicReward);
    }

    /// <summary>
    /// Casts the reply to the reward Ack and turns each gains key into an int item id with type 2
    /// and its count. A key that is not numeric makes Convert.ToInt32 throw, which ends in the
    /// error popup.
    /// </summary>
    public void OnRevMimicReward(Exception error, ReqBase reqBase)
    {
        try
        {
            if (error != null)
            {
                throw error;
            }

            GuildMimicReward.Ack mimicReward = (GuildMimicReward.Ack)reqBase;
            RewardList list = new RewardList();

            foreach (string key in mimicReward.gains.Keys)
            {
                int count = mimicReward.gains[key];

                RewardItem rewardItem = new RewardItem();
                rewardItem.type = 2;
                rewardItem.value = Convert.ToInt32(key);
                rewardItem.count = count;
                list.Add(rewardItem);
            }

            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.BOX_OPEN_PANEL, list, 99999);
        }
        catch (Exception e)
        {
            Global.Manager.UI.Panel.ShowPanel(
                UI_PANEL.POPUP_PANEL,
                Global.Manager.UI.Util.UIText("UI_ETC_140"),
                Global.Manager.UI.Util.UIText(e.Message));
        }
    }

    private IEnumerator HideGoldenDesc()
    {
        yield return new WaitForSeconds(3.0f);
        nodes[ "GODescGrp" ].GameObject.SetActive(false);
    }

    #endregion

    private void RecvMimiCandy(Exception ex, ReqBase req)
    {
        SetCandyCost();
        isCandyUpdating = false;
    }

    /// <summary>
    /// Every 10 s, requests candy only when the user has a guild id and UUID set and no earlier
    /// request is pending.
    /// </summary>
    IEnumerator CRUpdateCandy()
    {
        while (true)
        {
            if (Global.Data.User.Guild != 0 && Global.Data.User.GuildUUID != string.Empty && !isCandyUpdating)
            {
                isCandyUpdating = true;
                Global.Data.Guild.MimicCandy(RecvMimiCandy);
            }
            yield return new WaitForSeconds(10.0f);
        }
    }

    /// <summary>
    /// Binds data and re-lays out the wrap first; the 6 rows are created only when the pool is
    /// empty, with null filling the slots beyond the member count.
    /// </summary>
    private void MemberSetList()
    {
        SetListItem();

        // 자원을 반복해서 만들지 않는다.
        if (memberPrefabPool.Count < 1)
        {
            for (int ii = 0; ii < 6; ii++)
            {
                if (nowItems.Count > ii)
                {
                    MemberAllcateIcon(nowItems[ii]);
                }
                else
                {
                    // 아이템이 없으면 NULL로 설정해준다
                    MemberAllcateIcon(null);
                }
            }
        }
    }

    void SetListItem()
    {
        nowItems = Global.Data.Guild.Data.joins;
        memberWrap.onInitializeItem = MemberOnInitializeItem;
        MemberSortList();
    }

    /// <summary>
    /// A negative realIndex passes the count check and is read at its absolute value; an index past
    /// the list end hides the pooled object.
    /// </summary>
    public void MemberOnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (nowItems.Count > realIndex)
        {
            Guild.Join item = nowItems[Mathf.Abs(realIndex)];

            GuildPanelItem guildPanelItem = go.GetComponent<GuildPanelItem>();
            guildPanelItem.Init(item, GuildPanelItem.CANDY_TYPE.SEASON);
            go.name = item.nick.ToString();
            go.SetActive(true);
        }
        else
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Loads and parents a new row under the member grid, binds it or hides it, and hooks its click
    /// to CallUserInfoDetail by method name. The hook is added even for hidden rows, so later
    /// rebinding only needs Init.
    /// </summary>
    void MemberAllcateIcon(Guild.Join item)
    {
        GameObject guildItem = Global.Manager.Resource.LoadUiResource("UI/Guild/GuildPanelItem");
        Global.Manager.UI.Util.SetChild(memberGrid, guildItem);

        UIEventTrigger trigger = guildItem.GetComponent<UIEventTrigger>();

        if (item != null)
        {
            GuildPanelItem guildPanelItem = guildItem.GetComponent<GuildPanelItem>();
            guildPanelItem.Init(item, GuildPanelItem.CANDY_TYPE.SEASON);
            guildItem.SetActive(true);
        }
        else
        {
            guildItem.SetActive(false);
        }

        if (trigger != null)
        {
            EventDelegate ed = new EventDelegate();
            ed.Set(guildItem.GetComponent<GuildPanelItem>(), "CallUserInfoDetail");
            trigger.onClick.Add(ed);
        }
        memberPrefabPool.Add(guildItem);
    }

    /// <summary>
    /// Sets the scroll range to the member count, then resets clipping and repositions the rows.
    /// </summary>
    void MemberSortList()
    {
        memberWrap.SetMinMaxIndex(nowItems.Count);
        memberWrap.ResetClipping();
        memberWrap.SortBasedOnScrollMovement();
    }

    /// <summary>
    /// Rebuilds the chat data before relaying the list, so ChatSetList and ChatSortList see the
    /// fresh chatList.
    /// </summary>
    public void RefreshChatList()
    {
        Global.Manager.UI.Data.GuildChat.SetData();
        ChatSetList();
    }

    /// <summary>
    /// The 35 chat objects are built once; every call still reassigns the callback and asks
    /// ChatSortList to re-lay out.
    /// </summary>
    void ChatSetList()
    {
        GuildChat.ChatList chatList = Global.Manager.UI.Data.GuildChat.chatList;

        // 자원을 반복해서 만들지 않는다.
        if (chatPrefabPool.Count < 1)
        {
            for (int ii = 0; ii < 35; ii++)
            {
                if (chatList.Count > ii)
                {
                    ChatAllcateIcon(chatList[ii]);
                }
                else
                {
                    ChatAllcateIcon(null);
                }
            }
        }

        chatWrap.onInitializeItem = ChatOnInitializeItem;
        ChatSortList();
    }

    /// <summary>
    /// Only type 2 entries get the join-request click; a type 2 entry needs a UIEventTrigger on the
    /// prefab, or the Add call throws.
    /// </summary>
    void ChatAllcateIcon(GuildChat.Item item)
    {
        GameObject guildChatItem = Global.Manager.Resource.LoadUiResource("UI/Guild/GuildChatItem");
        Global.Manager.UI.Util.SetChild(chatGrid, guildChatItem);

        GuildChatItem gChatItem = guildChatItem.GetComponent<GuildChatItem>();

        UIEventTrigger trigger = guildChatItem.GetComponent<UIEventTrigger>();

        if (item != null)
        {
            gChatItem.Init(item);
            guildChatItem.SetActive(true);
        }
        else
        {
            guildChatItem.SetActive(false);
        }

        // 로그타입이 길드가입 신청이면 이벤트 리스너에 가입 신청 팝업 연결
        if (item != null && item.info.type == 2)
        {
            EventDelegate ed = new EventDelegate();
            ed.Set(guildChatItem.GetComponent<GuildChatItem>(), "OpenJoinReqPanel");
            trigger.onClick.Add(ed);
        }
        chatPrefabPool.Add(guildChatItem);
    }

    /// <summary>
    /// The trigger's click list is cleared before re-adding because a pooled object may still carry
    /// the handler from the entry it showed before.
    /// </summary>
    void ChatOnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        GuildChat.ChatList chatList = Global.Manager.UI.Data.GuildChat.chatList;

        if (chatList.Count > realIndex)
        {
            GuildChat.Item item = chatList[Mathf.Abs(realIndex)];

            GuildChatItem gChatItem = go.GetComponent<GuildChatItem>();
            gChatItem.Init(item);

            go.SetActive(true);

            UIEventTrigger trigger = go.GetComponent<UIEventTrigger>();
            trigger.onClick.Clear();

            // 로그타입이 길드가입 신청이면 이벤트 리스너에 가입 신청 팝업 연결
            if (item.info.type == 2)
            {
                EventDelegate ed = new EventDelegate();
                ed.Set(go.GetComponent<GuildChatItem>(), "OpenJoinReqPanel");
                trigger.onClick.Add(ed);
            }
        }
        else
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Returns early when the list is empty or its newest mid matches lastMid, so a refresh with no
    /// new messages does not reset the scroll position.
    /// </summary>
    void ChatSortList()
    {
        GuildChat.ChatList chatList = Global.Manager.UI.Data.GuildChat.chatList;
        int count = chatList.Count;
        if (count < 1)
        {
            return;
        }

        // 신규 메시지가 없다 - 갱신할 필요가 없다
        if (lastMid == chatList[0].info.mid)
        {
            return;
        }

        chatWrap.SetMinMaxIndex(chatList.Count);
        chatWrap.ResetClipping();
        chatWrap.SortBasedOnScrollMovement();

        // 채팅 갱신 내용 완료를 기억
        nowChatCnt = count;
        lastMid = chatList[0].info.mid;
    }
}
