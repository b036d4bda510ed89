/*
 * Shows one player's profile as a guild popup in one of three modes, chosen by the first Init
 * argument: plain view, member management or join-request review. Init caches child nodes by name,
 * stores the mode and its payload, hides all three groups, and then fills only the group for that
 * mode from the UserSummary.Ack and the guild member or chat item passed in. In management and
 * join modes, buttons send grade changes through Data.Guild.EditMem. Each reply callback shows an
 * error popup on failure; on success it refreshes guild data, and it also closes the panel after a
 * kick-out or an approval.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Core.Utils;
using System;
using Core.BigInt;
using App.Net;
using static App.Data.Guild;
using static Global;
using App.Enum;
using Join = App.Net.Guild.Join;

/// <summary> 유저정보패널 </summary>
public class NewGuildUserInfoPanel : TSBasePanel
{
    /// <summary>
    /// Selects which group Init shows and which extra arguments ParameterSet reads. VIEW reads
    /// nothing past data[0]. JOIN reads a chat item and a summary. COMMEND reads a guild member and
    /// a summary.
    /// </summary>
    public enum VIEW_TYPE
    {
        VIEW,
        COMMEND,
        JOIN,
    }

    //------------------------------------------------------------------------- 
    // 플레이어 정보
    //------------------------------------------------------------------------- 

    /// <summary> 개발자가 사용하기 쉽게 컨트롤 정보 저장 </summary>
    private Dictionary<string, App.UI.UnityNode> nodes = null;
    /// <summary>
    /// Shared by ClickAccountIcon and the UnActive coroutine, so that only one bubble is shown at a
    /// time and it can be hidden early.
    /// </summary>
    private GameObject nowBubble;
    private IEnumerator nowCoroutine;
    private VIEW_TYPE nowView = VIEW_TYPE.VIEW;
    /// <summary>
    /// Stays unset in VIEW mode, so the Set* methods that read it are only reached from the JOIN
    /// and COMMEND paths.
    /// </summary>
    private UserSummary.Ack summaryInfo;
    private Join memberInfo;
    private GuildChatList.Item chatItem;
    /// <summary>
    /// Holds the grade requested by ClickMemGradeEdit until RecvMemEdit confirms it, because the
    /// reply callback only gets an error and the request.
    /// </summary>
    int editGrade;
    //------------------------------------------------------------------------- 
    // 시스템 & 초기화
    //------------------------------------------------------------------------- 
    /// <summary> 초기화 함수 </summary>
    public override void Init(UI_PANEL panel, params object[] data)
    {
        // Nodes are looked up once per panel instance, so a reopened panel reuses the cached name
        // map.
        if (nodes == null)
            nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);

        nowView = (VIEW_TYPE)data[0];

        // Order matters. ParameterSet must store summaryInfo and memberInfo before SetData reads
        // them, and UnableGrp hides every group so that only the one SetData enables stays
        // visible.
        SetEvent();
        UnableGrp();
        ParameterSet(data);
        SetData();
        SetSubTitleLabel();
        base.Init(panel, data);
    }

    public override void OpenAniEndEvent()
    {
        // Runs after the open animation, then activates the table and lays its rows out at once
        // instead of waiting for a later frame.
        UITable table = nodes["GOUITable"].GameObject.GetComponent<UITable>();
        if (table)
        {
            table.gameObject.SetActive(true);
            table.repositionNow = true;
            table.Reposition();
        }

        UIScrollView scrollView = nodes["GODragScollView"].GameObject.GetComponent<UIScrollView>();
        if (scrollView)
        {
            // Moves the scroll view back to the start so the re-laid-out content is shown from its
            // top.
            scrollView.ResetPosition();
        }
    }

    /// <summary>
    /// Expects data[1] and data[2] to match the mode. A wrong type throws an InvalidCastException
    /// from the cast.
    /// </summary>
    void ParameterSet(params object[] data)
    {
        switch (nowView)
        {
            case VIEW_TYPE.VIEW:
                break;

            case VIEW_TYPE.JOIN:
                chatItem = (GuildChatList.Item)data[1];
                summaryInfo = (UserSummary.Ack)data[2];
                break;

            case VIEW_TYPE.COMMEND:
                memberInfo = (Join)data[1];
                summaryInfo = (UserSummary.Ack)data[2];
                break;
        }
    }

    //------------------------------------------------------------------------- 
    // 시스템 & 초기화
    //------------------------------------------------------------------------- 

    public void SetData()
    {
        switch (nowView)
        {
            case VIEW_TYPE.VIEW:
                SetViewType();
                break;
            case VIEW_TYPE.JOIN:
                SetJoinType();
                break;
            case VIEW_TYPE.COMMEND:
                SetCommendType();
                break;
        }
    }

    void UnableGrp()
    {
        // Hides the management, info and join groups so that only the mode's own group is turned
        // on afterwards.
        nodes["GOGuildCommederGrp"].GameObject.SetActive(false);
        nodes["GOUserInfoGrp"].GameObject.SetActive(false);
        nodes["GOGulidJoinGrp"].GameObject.SetActive(false);
    }

    /// <summary>
    /// VIEW mode only shows the info and icon groups and fills no labels, so they keep whatever
    /// text the prefab holds.
    /// </summary>
    void SetViewType()
    {
        nodes["GOUserInfoGrp"].GameObject.SetActive(true);
        nodes["GOIconGrp"].GameObject.SetActive(true);
    }

    void SetCommendType()
    {
        nodes["GOUserInfoGrp"].GameObject.SetActive(true);
        nodes["GOGuildCommederGrp"].GameObject.SetActive(true);
        SetMainIcon(summaryInfo.partyLv);
        SetGuildInfo();
        SetNickName();
        SetCommendBtn();
        SetBasicInfo();
        SetBattleInfo();
        SetEcononmy();
        SetCandy();
    }

    void SetJoinType()
    {
        nodes["GOUserInfoGrp"].GameObject.SetActive(true);
        nodes["GOGulidJoinGrp"].GameObject.SetActive(true);
        // The guild description row inside the table is hidden in join review, where the player is
        // not yet a member.
        nodes["GOUITable"].transform.Find("GulidDescGrp").gameObject.SetActive(false);
        SetMainIcon(summaryInfo.partyLv);
        SetNickName();
        SetLastAccessTime();
        SetJoinBtn();
        SetBasicInfo();
        SetBattleInfo();
        SetEcononmy();
        SetCandy();
    }

    // 길드정보
    void SetGuildInfo()
    {
        // Builds three lines: the guild name, the member's grade text, and a localized "last
        // access" label with the time since summaryInfo.lastAccess.
        string str = string.Empty;
        str += Data.Guild.Data.name + "\n";
        str += Manager.UI.Util.GetStrGuildGrade(memberInfo.grade) + "\n";
        str += Manager.UI.Util.UIText("UI_GUILD_069");
        str += " : ";
        str += Manager.UI.Util.ConvertTimeToLang(Utils.ToLocalTime(), Utils.ToLocalTime(summaryInfo.lastAccess), true);
        nodes["LBGuildInfo"].Label.text = str;
    }

    void SetLastAccessTime()
    {
        // Join review reuses the LBGuildInfo label but shows only the last-access line.
        string str = string.Empty;
        str += Manager.UI.Util.UIText("UI_GUILD_069");
        str += " : ";
        str += Manager.UI.Util.ConvertTimeToLang(Utils.ToLocalTime(), Utils.ToLocalTime(summaryInfo.lastAccess), true);
        nodes["LBGuildInfo"].Label.text = str;
    }

    void SetNickName()
    {
        nodes["LBUserNick"].Label.text = summaryInfo.nick;
    }

    void SetCommendBtn()
    {
        // Clears every listener and shows the disabled versions first, so each early return below
        // leaves all actions unavailable.
        UIEventListener.Get(nodes["GORankUpBtn"].GameObject).onClick = null;
        UIEventListener.Get(nodes["GORankDownBtn"].GameObject).onClick = null;
        UIEventListener.Get(nodes["GOKickOutBtn"].GameObject).onClick = null;
        UIEventListener.Get(nodes["GOVoteBtn"].GameObject).onClick = null;
        nodes["GORankUpDisableBtn"].GameObject.SetActive(true);
        nodes["GORankDownDisableBtn"].GameObject.SetActive(true);
        nodes["GOKickOutDiableBtn"].GameObject.SetActive(true);
        nodes["GORankUpBtn"].GameObject.SetActive(false);
        nodes["GORankDownBtn"].GameObject.SetActive(false);
        nodes["GOKickOutBtn"].GameObject.SetActive(false);
        // Viewing your own record enables no action.
        if (Data.User.GuildUUID == memberInfo.uuid)
        {
            return;
        }

        List<Join> list = Data.Guild.Data.joins;
        // Looks up the viewer's own record by matching uuid against Data.User.GuildUUID. If that
        // record is not in the guild's joins list, nothing is enabled.
        Join myInfo = list.Find(x => x.uuid.Equals(Data.User.GuildUUID));
        if (myInfo == null)
        {
            return;
        }

        // A lower grade number is a higher rank: rank-up decrements it. The viewer needs a grade
        // under 3 and must outrank the member. For example, viewer 2 and member 3 enables rank-up.
        if (myInfo.grade < 3 && myInfo.grade < memberInfo.grade)
        {
            nodes["GORankUpBtn"].GameObject.SetActive(true);
            nodes["GORankUpDisableBtn"].GameObject.SetActive(false);
            UIEventListener.Get(nodes["GORankUpBtn"].GameObject).onClick = ClickMemGradeEdit;
        }

        // Rank-down also needs the member's grade to be under 4. A member at grade 4 can be
        // promoted or kicked but not demoted, and a member at grade 3 can be demoted to 4.
        if (myInfo.grade < 3 && myInfo.grade < memberInfo.grade && memberInfo.grade < 4)
        {
            nodes["GORankDownBtn"].GameObject.SetActive(true);
            nodes["GORankDownDisableBtn"].GameObject.SetActive(false);
            UIEventListener.Get(nodes["GORankDownBtn"].GameObject).onClick = ClickMemGradeEdit;
        }

        if (myInfo.grade < 3 && myInfo.grade < memberInfo.grade)
        {
            nodes["GOKickOutBtn"].GameObject.SetActive(true);
            nodes["GOKickOutDiableBtn"].GameObject.SetActive(false);
            UIEventListener.Get(nodes["GOKickOutBtn"].GameObject).onClick = ClickKickOutBtn;
        }
    }

    void SetJoinBtn()
    {
        List<Join> list = Data.Guild.Data.joins;

        // The applicant is matched against current members by nickname, not uuid. Approval is
        // offered only when no member has that nick and the viewer's grade is under 3.
        Join findObj = list.Find(x => x.nick.Equals(summaryInfo.nick));
        Join myInfo = list.Find(x => x.uuid.Equals(Data.User.GuildUUID));
        if (findObj == null && myInfo.grade < 3)
        {
            nodes["GOApplyDisableBtn"].GameObject.SetActive(false);
            nodes["GOApplyBtn"].GameObject.SetActive(true);
            UIEventListener.Get(nodes["GOApplyBtn"].GameObject).onClick = ClickJoinApplyBtn;
        }
        else
        {
            nodes["GOApplyDisableBtn"].GameObject.SetActive(true);
            nodes["GOApplyBtn"].GameObject.SetActive(false);
            UIEventListener.Get(nodes["GOApplyBtn"].GameObject).onClick = null;
        }
    }

    void ClickMemGradeEdit(GameObject go)
    {
        // Steps from the member's current grade, with the button name deciding the direction. For
        // example, grade 3 becomes 2 on rank-up and 4 on rank-down.
        editGrade = memberInfo.grade;
        if (go.name == "GORankUpBtn")
        {
            editGrade--;
        }
        else
        {
            editGrade++;
        }
        go.GetComponent<EFUISoundPlay>().OnApply();


        // Wrapped in a delegate so the request can either run at once or wait for the confirmation
        // panel.
        System.Action act = delegate
        {
            Data.Guild.EditMem((App.Enum.GUILD_MEM_GRD)editGrade, memberInfo.uuid,
                RecvMemEdit);
        };

        // A result of grade 1 (for example, raising a grade-2 member) asks for confirmation before
        // it is sent.
        if (editGrade == 1) // 길드장으로 위임
        {
            Manager.UI.Panel.ShowPanel(UI_PANEL.CONFRIM_PANEL,
                new object[] { "UI_ETC_140", "UI_ETC_144", act });
        }
        else
        {
            act();
        }
    }


    protected void RecvMemEdit(Exception error, ReqBase reqBase)
    {
        try
        {
            // Rethrowing sends network errors and any failure in the success path to the same
            // popup, where ex.Message is used as a UI text key.
            if (error != null)
                throw error;
            // Updates the cached grade so the next rank click steps from the new value.
            memberInfo.grade = editGrade;
            Manager.UI.Panel.ResetGuildInfoData();
        }
        catch (Exception ex)
        {
            Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL,
                new object[] { Manager.UI.Util.UIText("UI_ETC_140"), Manager.UI.Util.UIText(ex.Message) });
        }
    }

    void ClickKickOutBtn(GameObject go)
    {
        // The quit request is only sent from the confirmation panel's callback, after the player
        // accepts the message naming the member.
        go.GetComponent<EFUISoundPlay>().OnApply();


        System.Action act = delegate
        {
            Data.Guild.EditMem(GUILD_MEM_GRD.QUIT, memberInfo.uuid, RecvMemKickOut);
        };

        // Reads the text table directly and fills its placeholder with the member's nickname.
        string str = string.Format(Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_153"].Text, summaryInfo.nick);
        Manager.UI.Panel.ShowPanel(UI_PANEL.CONFRIM_PANEL,
            new object[] { Manager.UI.Util.UIText("UI_GUILD_028"), str, act });
    }


    void ClickMasterVoteEdit(GameObject go)
    {
        // On confirmation, votes and then reruns SetData to refresh the current mode's view.
        System.Action act = delegate
        {
            Data.Guild.Vote(1, 1);
            SetData();
        };

        string str = Manager.UI.Util.UIText("UI_GUILD_126");
        // The table constant is substituted into the confirmation text as the number of members
        // needed.
        float value = Singleton<TableConst>.Instance.Guild_Master_Ban_Need_Member;
        str = string.Format(str, value.ToString());

        Manager.UI.Panel.ShowPanel(UI_PANEL.CONFRIM_PANEL,
            new object[] { "UI_ETC_140", str, act });
    }


    protected void RecvMemKickOut(Exception error, ReqBase reqBase)
    {
        try
        {
            if (error != null)
                throw error;
            // The panel closes before guild data refreshes, because the kicked member's record is
            // no longer valid here.
            EndPanel();
            Manager.UI.Panel.ResetGuildInfoData();
        }
        catch (Exception ex)
        {
            Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL,
                new object[] { Manager.UI.Util.UIText("UI_ETC_140"), Manager.UI.Util.UIText(ex.Message) });
        }
    }

    void ClickJoinApplyBtn(GameObject go)
    {
        go.GetComponent<EFUISoundPlay>().OnApply();
        // Approval targets the chat item's mid as the member id, not an id from the summary.
        Data.Guild.EditMem(GUILD_MEM_GRD.APPROVE, chatItem.mid, RecvJoinApply);
    }

    private void RecvJoinApply(Exception error, ReqBase reqBase)
    {
        try
        {
            if (error != null)
                throw error;

            // Closes the panel and refreshes guild data once the join is approved.
            EndPanel();
            Manager.UI.Panel.ResetGuildInfoData();
        }
        catch (Exception ex)
        {
            Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL,
                new object[] { Manager.UI.Util.UIText("UI_ETC_140"), Manager.UI.Util.UIText(ex.Message) });
        }
    }

    void SetCandy()
    {
        // Walks the guild candy table in its enumeration order. The nth entry fills label
        // LBCandyn, counting from 1, so the prefab needs one label per table entry.
        var dic = Singleton<Table.Manager>.Inst.Data.pGuildCandy.Items.GetEnumerator();
        int i = 1;
        while (dic.MoveNext())
        {
            long id = dic.Current.Key;
            // Candy the player does not hold shows as "0". The asset value is a numeric string
            // parsed into a BigInteger and printed with digit grouping.
            string str = summaryInfo.assets.ContainsKey(id) ? summaryInfo.assets[id] : "0";
            nodes["LBCandy" + i++].Label.text = new BigInteger(str).ToString("n0");
        }
        // The enumerator is disposed by hand because it is driven with MoveNext instead of
        // foreach.
        dic.Dispose();
    }

    void SetBasicInfo()
    {
        string str = string.Empty;
        // Shows max level, rebirth count and gold. A missing gold asset shows as 0 instead of
        // failing the lookup.
        str += Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_003"].Text + " : " + summaryInfo.maxLv + "\n";
        str += Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_004"].Text + " : " + summaryInfo.reborn + "\n";
        string gold = "0";
        if (summaryInfo.assets.ContainsKey(103)) // 골드
        {
            gold = summaryInfo.assets[103];
        }
        str += Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_005"].Text + " : " + new BigInteger(gold).ToDisplay(false) + "\n";
        nodes["LBBasic"].Label.text = str;
    }

    void SetBattleInfo()
    {

        // Each stat line is added only when its value is non-zero. A stat the summary lacks reads
        // as 0 from GetSummaryStats and is skipped too.
        string str = string.Empty;
        float stat = GetSummaryStats("ATK");
        if (stat != 0)
        {
            str += Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_017"].Text + " : " + Manager.UI.Data.GetStatsString(STAT_TARGET.GROUP, STATS.ATK, App.UI.Data.STATS_UNIT_TYPE.WEAPON, (BigInteger)stat, false) + "\n";
        }
        stat = GetSummaryStats("DEF");
        if (stat != 0)
        {
            str += Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_018"].Text + " : " + Manager.UI.Data.GetStatsString(STAT_TARGET.GROUP, STATS.DEF, App.UI.Data.STATS_UNIT_TYPE.WEAPON, (BigInteger)stat, false) + "\n";
        }
        stat = GetSummaryStats("HP");
        if (stat != 0)
        {
            str += Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_016"].Text + " : " + Manager.UI.Data.GetStatsString(STAT_TARGET.GROUP, STATS.HP, App.UI.Data.STATS_UNIT_TYPE.WEAPON, (BigInteger)stat, false) + "\n";
        }
        stat = GetSummaryStats("PVP_ATK");
        if (stat != 0)
        {
            str += Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_045"].Text + " : " + Manager.UI.Data.GetStatsString(STAT_TARGET.GROUP, STATS.PVP_ATK, App.UI.Data.STATS_UNIT_TYPE.WEAPON, (BigInteger)stat, false) + "\n";
        }
        stat = GetSummaryStats("PVP_DEF");
        if (stat != 0)
        {
            str += Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_046"].Text + " : " + Manager.UI.Data.GetStatsString(STAT_TARGET.GROUP, STATS.PVP_DEF, App.UI.Data.STATS_UNIT_TYPE.WEAPON, (BigInteger)stat, false) + "\n";
        }
        stat = GetSummaryStats("PVP_HP");
        if (stat != 0)
        {
            str += Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_047"].Text + " : " + Manager.UI.Data.GetStatsString(STAT_TARGET.GROUP, STATS.PVP_HP, App.UI.Data.STATS_UNIT_TYPE.WEAPON, (BigInteger)stat, false) + "\n";
        }


        stat = GetSummaryStats("CRIT");
        if (stat != 0)
        {
            str += Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_019"].Text + " : " + Manager.UI.Data.GetStatsString(STAT_TARGET.GROUP, STATS.CRIT, App.UI.Data.STATS_UNIT_TYPE.WEAPON, (BigInteger)stat, false) + "\n";
        }
        stat = GetSummaryStats("CPOW");
        if (stat != 0)
        {
            str += Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_020"].Text + " : " + Manager.UI.Data.GetStatsString(STAT_TARGET.GROUP, STATS.CPOW, App.UI.Data.STATS_UNIT_TYPE.WEAPON, (BigInteger)stat, false) + "\n";
        }
        stat = GetSummaryStats("EVD_CRIT");
        if (stat != 0)
        {
            str += Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_043"].Text + " : " + Manager.UI.Data.GetStatsString(STAT_TARGET.GROUP, STATS.EVD_CRIT, App.UI.Data.STATS_UNIT_TYPE.WEAPON, (BigInteger)stat, false) + "\n";
        }
        stat = GetSummaryStats("CPOW_DEF");
        if (stat != 0)
        {
            str += Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_044"].Text + " : " + Manager.UI.Data.GetStatsString(STAT_TARGET.GROUP, STATS.EVD_CRIT, App.UI.Data.STATS_UNIT_TYPE.WEAPON, (BigInteger)stat, false) + "\n";
        }
        stat = GetSummaryStats("HIT");
        if (stat != 0)
        {
            str += Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_021"].Text + " : " + Manager.UI.Data.GetStatsString(STAT_TARGET.GROUP, STATS.HIT, App.UI.Data.STATS_UNIT_TYPE.WEAPON, (BigInteger)stat, false) + "\n";
        }
        stat = GetSummaryStats("DOD");
        if (stat != 0)
        {
            str += Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_022"].Text + " : " + Manager.UI.Data.GetStatsString(STAT_TARGET.GROUP, STATS.DOD, App.UI.Data.STATS_UNIT_TYPE.WEAPON, (BigInteger)stat, false) + "\n";
        }
        stat = GetSummaryStats("ATTDELAY");
        if (stat != 0)
        {
            str += Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_023"].Text + " : " + Manager.UI.Data.GetStatsString(STAT_TARGET.GROUP, STATS.ATTDELAY, App.UI.Data.STATS_UNIT_TYPE.WEAPON, (BigInteger)stat, false) + "\n";
        }
        stat = GetSummaryStats("MOVSPD");
        if (stat != 0)
        {
            str += Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_024"].Text + " : " + Manager.UI.Data.GetStatsString(STAT_TARGET.GROUP, STATS.ATTDELAY, App.UI.Data.STATS_UNIT_TYPE.WEAPON, (BigInteger)stat, false) + "\n";
        }
        stat = GetSummaryStats("LEVEL_UP");
        if (stat != 0)
        {
            str += Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_027"].Text + " : " + Manager.UI.Data.GetStatsString(STAT_TARGET.GROUP, STATS.LEVEL_UP, App.UI.Data.STATS_UNIT_TYPE.WEAPON, (BigInteger)stat, false) + "\n";
        }
        stat = GetSummaryStats("LEVEL_DOWN");
        if (stat != 0)
        {
            // The last line has no trailing newline. When LEVEL_DOWN is skipped, the previous
            // line's newline stays at the end.
            str += Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_032"].Text + " : " + Manager.UI.Data.GetStatsString(STAT_TARGET.GROUP, STATS.LEVEL_DOWN, App.UI.Data.STATS_UNIT_TYPE.WEAPON, (BigInteger)stat, false);
        }
        nodes["LBBattle"].Label.text = str;
    }

    void SetEcononmy()
    {
        // Unlike the battle block, all four lines are always shown; a missing stat shows as 0.
        string str = string.Empty;
        str += Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_010"].Text + " : " + Manager.UI.Data.GetStatsString(STAT_TARGET.PRICE, STATS.QUEST_REWARD, App.UI.Data.STATS_UNIT_TYPE.WEAPON, (BigInteger)GetSummaryStats("QUEST_REWARD"), false) + "\n";
        str += Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_011"].Text + " : " + Manager.UI.Data.GetStatsString(STAT_TARGET.PRICE, STATS.QUEST_PRICE, App.UI.Data.STATS_UNIT_TYPE.WEAPON, (BigInteger)GetSummaryStats("QUEST_PRICE"), false) + "\n";
        str += Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_012"].Text + " : " + Manager.UI.Data.GetStatsString(STAT_TARGET.PRICE, STATS.HERO_PRICE, App.UI.Data.STATS_UNIT_TYPE.WEAPON, (BigInteger)GetSummaryStats("HERO_PRICE"), false) + "\n";
        str += Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_StatName_013"].Text + " : " + Manager.UI.Data.GetStatsString(STAT_TARGET.PRICE, STATS.QUEST_TIME, App.UI.Data.STATS_UNIT_TYPE.WEAPON, (BigInteger)GetSummaryStats("QUEST_TIME"), false);
        nodes["LBEcononmy"].Label.text = str;
    }

    /// <summary>
    /// Falls back to 0 for an absent key, so callers cannot tell an absent stat from a zero one.
    /// </summary>
    float GetSummaryStats(string key)
    {
        if (summaryInfo.stats.ContainsKey(key))
            return summaryInfo.stats[key];
        else
            return 0f;
    }

    void SetMainIcon(int level)
    {
        // The medal sprite is chosen from the party level, and the same level is shown as text.
        nodes["SPMedal"].Sprite.spriteName = Manager.UI.Data.GetAccountIcon(level);
        nodes["LBPartyLevel"].Label.text = level.ToString();
    }

    void SetEvent()
    {
        // Clicking anywhere in the button group closes the panel.
        UIEventListener.Get(nodes["GOBtnGrp"].GameObject).onClick = ClickCloseBtn;
    }

    private void SetSubTitleLabel()
    {
        UILabel guildInfoTitle = nodes["LBGuildInfoTitle"].Label;
        UILabel lvInfoTitle = nodes["LBPartyInfoTitle"].Label;
        UILabel economyTitle = nodes["LBEconomyInfoTitle"].Label;
        UILabel battleTitle = nodes["LBBattleTitle"].Label;
        UILabel title = nodes["LBTitle"].Label;

        lvInfoTitle.text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_211"].Text;
        economyTitle.text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_007"].Text;
        battleTitle.text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_006"].Text;

        // VIEW mode sets no guild-info title, so that label keeps its prefab text.
        if (nowView == VIEW_TYPE.COMMEND)
        {
            guildInfoTitle.text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_022"].Text;
        }
        else if (nowView == VIEW_TYPE.JOIN)
        {
            guildInfoTitle.text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_306"].Text;
        }

        title.text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_147"].Text;
    }

    void ClickAccountIcon(GameObject go)
    {
        // Hides the previous bubble and stops its timer, so an older coroutine cannot later hide
        // the new bubble.
        if (nowBubble != null)
        {
            nowBubble.SetActive(false);
            StopCoroutine(nowCoroutine);
            nowCoroutine = null;
        }

        nowBubble = go.transform.Find("GOBubble").gameObject;
        nowBubble.SetActive(true);
        nowCoroutine = UnActive();
        StartCoroutine(nowCoroutine);
    }

    IEnumerator UnActive()
    {
        // The break makes the loop run once. After 2.5 seconds the bubble is hidden and both
        // shared fields are cleared, so the next click starts fresh.
        while (true)
        {
            yield return new WaitForSeconds(2.5f);
            nowBubble.SetActive(false);
            nowCoroutine = null;
            nowBubble = null;
            break;
        }
    }
}
