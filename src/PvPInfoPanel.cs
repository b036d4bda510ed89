/*
 * Drives a tabbed PvP panel with four views: a description page with ticket count and recovery
 * timer, a deck-setting grid saved to the server, a ranking list fetched in two network steps, and
 * a reward table for the player's league. Init caches child-node lookups and wires click handlers
 * once. SetData then refreshes the league badge, and SetPanel shows only the selected tab.
 * SetPanel and ClickCloseBtn remove both keyed timer coroutines first, so at most one tab timer
 * runs at a time and neither outlives closing. Each list tab builds nine pooled items once and
 * lets an EFUIWrapContent recycle them through its onInitializeItem callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Core.Utils;
using App.UI;
using App.Net;
using App.Enum;
using Table.Sheet;
using App;

/// <summary>
/// Tabs are tied to button names in three places that must agree: the ActiveBtn calls in SetPanel,
/// the name switch in ClickTapManu, and the GameObject names of the children of GOSwapGrp.
/// </summary>
public class PvPInfoPanel : TSBasePanel
{
    public Transform BtnGrp;
    public Transform contentTitleGrp;
    public Transform contentDescGrp;
    public Transform contentDeckGrp;
    public Transform contentRankGrp;
    public Transform contentRewardInfoGrp;

    public Transform leagueGrp;

    /// <summary>
    /// Name-keyed lookups of every child under the button, league and title groups, built once by
    /// GetAllChild. A null nodesBtnGrp is what marks the panel as not yet initialised.
    /// </summary>
    Dictionary<string, UnityNode>       nodesBtnGrp = null;
    Dictionary<string, UnityNode>       nodesLeagueGrp = null;
    Dictionary<string, UnityNode>       nodesContentTitleGrp = null;

    /// <summary>
    /// One value per tab. SetPanel and ClickTapManu map them to the buttons GODeckBtn, GORankBtn,
    /// GORewardBtn and GOInfoBtn.
    /// </summary>
    public enum TYPE
    {
        DECK,
        RANK,
        REWARD_INFO,
        DESC,
    }

    /// <summary>
    /// Selected tab. It is reset to DESC only on the first Init, so reopening the panel returns to
    /// the last tab shown.
    /// </summary>
    TYPE                nowType = TYPE.DESC;

    public override void Init(UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);

        // Only the first Init looks up nodes and attaches click handlers; later Inits reuse the
        // cached dictionaries.
        if(nodesBtnGrp == null)
        {
            nodesBtnGrp = Global.Manager.UI.Util.GetAllChild(BtnGrp);
            nodesContentTitleGrp = Global.Manager.UI.Util.GetAllChild(contentTitleGrp);
            nodesLeagueGrp = Global.Manager.UI.Util.GetAllChild(leagueGrp);

            SetEvent();

            nowType = TYPE.DESC;
        }
        // The pending team in the shared PvP UI data is cleared on every open, before any tab is
        // drawn.
        Global.Manager.UI.Data.PvP.ClearTeam();

        SetData();
    }

    /// <summary>
    /// Called from Init and on each tab change: the league badge is refreshed first, then the tab
    /// content.
    /// </summary>
    void SetData()
    {
        SetPvPLeageInfo();
        SetPanel();
    }

    void SetPanel()
    {
        // Every content group and tab highlight is turned off first, so only the chosen tab's
        // group and button end up visible.
        DisActiveContent();
        DisActiveBtn();

        // Both timers are removed by key before the switch re-adds at most one. The rank tab gets
        // the season countdown and the description tab gets the ticket timer; the deck and reward
        // tabs run none.
        Global.Manager.UI.Panel.CoroutineManager.Del("PvPInfoPanel_PvPTicket");
        Global.Manager.UI.Panel.CoroutineManager.Del("PvPInfoPanel_PvPRankTimer");

        switch(nowType)
        {
            case TYPE.DECK:
                ActiveBtn("GODeckBtn");
                SetDeckSettingContent();
                break;
            case TYPE.RANK:
                ActiveBtn("GORankBtn");
                SetRankListContent();
                Global.Manager.UI.Panel.CoroutineManager.Add("PvPInfoPanel_PvPRankTimer", CRPvPEndTimer());
                break;
            case TYPE.REWARD_INFO:
                ActiveBtn("GORewardBtn");
                SetRewardInfoContent();

                break;
            case TYPE.DESC:
                ActiveBtn("GOInfoBtn");
                SetInfoContent();
                Global.Manager.UI.Panel.CoroutineManager.Add("PvPInfoPanel_PvPTicket", CRPvPTicketTimer());

                break;
        }
    }

    /// <summary>
    /// Scans the whole AccountLv table for rows whose PvPLeague equals the player's league. If
    /// several rows match, the last one enumerated wins, and its name and icon fill the league
    /// badge.
    /// </summary>
    void SetPvPLeageInfo()
    {
        int                         myLeague = Global.Data.User.PvP.league;

        var iter = Singleton<Table.Manager>.Inst.Data.pAccountLv.Items.GetEnumerator();
        Table.Sheet.AccountLv.Item  nextContent = null;

        while (iter.MoveNext())
        {
            var accountInfo = iter.Current.Value;

            if(myLeague == accountInfo.PvPLeague)
            {
                nextContent = accountInfo;
            }
        }

        iter.Dispose();

        nodesLeagueGrp["LBLeagueName"].Label.text = nextContent.PvPLeagueName;
        nodesLeagueGrp["SPLeagueIcon"].Sprite.spriteName = nextContent.PvPIconName;
    }

    void DisActiveContent()
    {
        contentDescGrp.gameObject.SetActive(false);
        contentDeckGrp.gameObject.SetActive(false);
        contentRankGrp.gameObject.SetActive(false);
        contentRewardInfoGrp.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each child of GOSwapGrp is expected to hold DeselectedBg and SelectedBg children. All of
    /// them are reset to the deselected look before ActiveBtn highlights one.
    /// </summary>
    void DisActiveBtn()
    {
        for(int i = 0, count = nodesBtnGrp["GOSwapGrp"].transform.childCount; i < count; i++)
        {
            Transform childItem = nodesBtnGrp["GOSwapGrp"].transform.GetChild(i);

            childItem.Find("DeselectedBg").gameObject.SetActive(true);
            childItem.Find("SelectedBg").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// name must be a key of nodesBtnGrp, that is, the name of a tab button somewhere under BtnGrp.
    /// </summary>
    void ActiveBtn(string name)
    {
        nodesBtnGrp[name].transform.Find("DeselectedBg").gameObject.SetActive(false);
        nodesBtnGrp[name].transform.Find("SelectedBg").gameObject.SetActive(true);
    }

    /// <summary>
    /// Close goes to ClickCloseBtn, and every child of GOSwapGrp shares ClickTapManu, which tells
    /// the tabs apart by GameObject name.
    /// </summary>
    void SetEvent()
    {
        UIEventListener.Get(nodesBtnGrp["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;


        for(int i = 0, count = nodesBtnGrp["GOSwapGrp"].transform.childCount; i < count; i++)
        {
            Transform childItem = nodesBtnGrp["GOSwapGrp"].transform.GetChild(i);
            UIEventListener.Get(childItem.gameObject).onClick = ClickTapManu;
        }
    }

    /// <summary>
    /// The timers are removed before the base close so the endless loops in CRPvPEndTimer and
    /// CRPvPTicketTimer stop along with the panel.
    /// </summary>
    public override void ClickCloseBtn(GameObject go)
    {
        Global.Manager.UI.Panel.CoroutineManager.Del("PvPInfoPanel_PvPTicket");
        Global.Manager.UI.Panel.CoroutineManager.Del("PvPInfoPanel_PvPRankTimer");

        base.ClickCloseBtn(go);
    }

    void ClickTapManu(GameObject go)
    {
        // An unrecognised button name falls back to DECK. Clicking the tab already shown returns
        // early; any other tab redraws the whole panel, league badge included.
        TYPE   selectType = TYPE.DECK;

        switch(go.name)
        {
            case "GODeckBtn":
                selectType = TYPE.DECK;
                break;
            case "GORankBtn":
                selectType = TYPE.RANK;
                break;
            case "GORewardBtn":
                selectType = TYPE.REWARD_INFO;
                break;
            case "GOInfoBtn":
                selectType = TYPE.DESC;
                break;
        }

        if(selectType == nowType)
        {
            return;
        }

        nowType = selectType;
        SetData();
    }

    #region DeckSetting


    /// <summary>
    /// deckSettingNode doubles as the first-build flag for the deck tab. nowDeckItem holds
    /// character idx values in inventory enumeration order and sets the wrap range.
    /// </summary>
    Dictionary<string, UnityNode>       deckSettingNode = null;
    List<GameObject>                    deckListPrefab = null;
    EFUIWrapContent                     deckWrap = null;
    List<int>                           nowDeckItem = null;

    void SetDeckSettingContent()
    {
        contentDeckGrp.gameObject.SetActive(true);

        // Node lookup, wrap hookup and save-button wiring happen on the first visit only.
        if(deckSettingNode == null)
        {
            deckSettingNode = Global.Manager.UI.Util.GetAllChild(contentDeckGrp);
            deckWrap = deckSettingNode["GOItemGrid"].transform.GetComponent<EFUIWrapContent>();
            nowDeckItem = new List<int>();
            deckWrap.onInitializeItem = DeckOnInitializeItem;

            SetDeckContentEvent();
        }

        nodesContentTitleGrp["LBContentTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_PVP_019");
        nodesContentTitleGrp["LBTitleDesc"].Label.text = string.Empty;

        SetDeckSettingList();

        // Each visit to this tab starts with an empty pending team, the same as on Init.
        Global.Manager.UI.Data.PvP.ClearTeam();

        DeckSortList();
    }

    void SetDeckContentEvent()
    {
        UIEventListener.Get(deckSettingNode["GOSaveBtn"].GameObject).onClick = ClickDeckSaveBtn;
    }

    void SetDeckSettingList()
    {
        SetDeckItem();
        SetDeckInfoList();
    }

    /// <summary>
    /// Rebuilt on every visit from the character inventory, keeping one idx per entry.
    /// </summary>
    void SetDeckItem()
    {
        var characterDicIter = Global.Data.User.CharacterInven.GetEnumerator();
        nowDeckItem.Clear();

        while (characterDicIter.MoveNext())
        {
            var item = characterDicIter.Current.Value;
            nowDeckItem.Add(item.idx);
        }

        characterDicIter.Dispose();
    }

    void SetDeckInfoList()
    {
        // The nine pooled items are created only on the first visit; later visits keep the same
        // GameObjects and rely on the wrap to re-initialise them. With 4 characters, slots 0–3 get
        // their idx, and slots 4–8 are passed 0 and stay inactive.
        if(deckListPrefab == null)
        {
            deckListPrefab = new List<GameObject>();

            for(int idx = 0; idx < 9; idx++)
            {
                if(nowDeckItem.Count > idx)
                {
                    DeckAllcateIcon(nowDeckItem[idx]);
                }
                else
                {
                    DeckAllcateIcon(0);
                }
            }
        }
    }

    /// <summary>
    /// A charIdx of 0 or below marks an empty slot: the item is still parented under the grid but
    /// left inactive. Every created item, used or not, is added to deckListPrefab.
    /// </summary>
    void DeckAllcateIcon(int charIdx)
    {
        GameObject go = Global.Manager.Resource.LoadUiResource("UI/PvP/PvPDeckCharItem");
        Global.Manager.UI.Util.SetChild(deckSettingNode["GOItemGrid"].GameObject, go);

        if(charIdx > 0)
        {
            PvPDeckCharItem      uiItem = go.GetComponent<PvPDeckCharItem>();
            uiItem.Init(charIdx);

            go.SetActive(true);
        }
        else
        {
            go.SetActive(false);
        }

        deckListPrefab.Add(go);
    }

    /// <summary>
    /// Called by the wrap when it assigns realIndex to a recycled item. Indices at or past the list
    /// end hide the item. Otherwise the item is initialised with that character and renamed to its
    /// idx; for example, realIndex 2 in [101, 205, 318] shows 318 and names the object "318".
    /// Mathf.Abs turns a negative realIndex into its positive counterpart before indexing.
    /// </summary>
    public void DeckOnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if(nowDeckItem.Count > realIndex)
        {
            int destItem = nowDeckItem[Mathf.Abs(realIndex)];

            PvPDeckCharItem         item = go.GetComponent<PvPDeckCharItem>();
            item.Init(destItem);
            go.name = destItem.ToString();
            go.SetActive(true);
        }
        else
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Must run after nowDeckItem is refilled, since the wrap range is taken from its current Count
    /// before clipping is reset and items are repositioned.
    /// </summary>
    void DeckSortList()
    {
        deckWrap.SetMinMaxIndex(nowDeckItem.Count);
        deckWrap.ResetClipping();
        deckWrap.SortBasedOnScrollMovement();
    }

    /// <summary>
    /// Sends the pending SaveTeam as the new team. The connecting panel stays up until OnRevkDeck
    /// closes it.
    /// </summary>
    void ClickDeckSaveBtn(GameObject go)
    {
        PvPTeamSet.Req      req = new PvPTeamSet.Req();
        req.team = Global.Manager.UI.Data.PvP.SaveTeam;

        Global.Manager.UI.Panel.ShowPanel(UI_PANEL.SMALL_CONNECTING_PANEL);
        ApiTrans.Inst.PushSync(req, OnRevkDeck);

    }

    /// <summary>
    /// Closes the connecting panel on both outcomes. On failure, the result string doubles as the
    /// UI text key for the popup body. On success, it shows a confirmation formatted with this
    /// component's GameObject name, replays the GOSaveCover alpha tween from its start, and stores
    /// the team taken from the original request, not from reply.
    /// </summary>
    void OnRevkDeck(string result, string reply, ReqBase reqBase)
    {
        var panel = Global.Manager.UI.Panel.LoadPanel(UI_PANEL.SMALL_CONNECTING_PANEL);
        panel.GetComponent<SubBasePanel>().EndPanel();

        if(result != "success")
        {
            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL, new object[] { Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText(result) });
            return;
        }

        Global.Manager.UI.Panel.ShowPanel(UI_PANEL.SHORT_TIME_PANEL, new object[] { string.Format(Global.Manager.UI.Util.UIText("UI_PVP_029"), name) });
        deckSettingNode["GOSaveCover"].GameObject.SetActive(true);

        var ani = deckSettingNode["GOSaveCover"].transform.GetComponent<TweenAlpha>();
        ani.ResetToBeginning();
        ani.PlayForward();

        PvPTeamSet.Req      rq = (PvPTeamSet.Req)reqBase;
        Global.Data.User.SetPvPTeam(rq.team);
    }

    #endregion

    #region RankList

    /// <summary>
    /// genPvPEndHour caches the local hour for which genPvPStartTime and genPvPEndTime were last
    /// computed. Its starting value of 99 matches no hour, so the first SetPvPEndTimer call always
    /// computes them.
    /// </summary>
    Dictionary<string, UnityNode>       rankListNodes = null;
    List<GameObject>                    rankPrefab = null;
    EFUIWrapContent                     rankWrap = null;
    List<RankTopList.PvPAck.Summary>    nowRankList = null;

    int                                 genPvPEndHour = 99;
    DateTime                            genPvPStartTime;
    DateTime                            genPvPEndTime;

    void SetRankListContent()
    {
        contentRankGrp.gameObject.SetActive(true);

        if (rankListNodes == null)
        {
            rankListNodes = Global.Manager.UI.Util.GetAllChild(contentRankGrp);
            rankWrap = rankListNodes["GOItemGrid"].transform.GetComponent<EFUIWrapContent>();
            rankWrap.onInitializeItem = RankOnInitializeItem;
        }

        nodesContentTitleGrp["LBContentTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_PVP_009");
        SetPvPEndTimer();

        // The grid and the player's own row stay hidden until OnRecvRankList has data, so a failed
        // request leaves them hidden.
        rankListNodes["GOItemGrid"].GameObject.SetActive(false);
        rankListNodes["GOMyRank"].GameObject.SetActive(false);

        RankDataGet.Req     req = new RankDataGet.Req(1);

        Global.Manager.UI.Panel.ShowPanel(UI_PANEL.SMALL_CONNECTING_PANEL);
        // Ranking loads in two steps. This request returns the player's rank, league and group,
        // and OnRecvRankListInfo then asks Global.Data.Ranking for the top list of that league and
        // group. The connecting panel stays open across both steps.
        ApiTrans.Inst.Push(req, OnRecvRankListInfo);

    }

    /// <summary>
    /// On failure the connecting panel is closed here; on success it is left open for
    /// OnRecvRankList to close. The player's own row is filled before the top list arrives.
    /// </summary>
    void OnRecvRankListInfo(string result, string reply, ReqBase reqBase)
    {
        if(result != "success")
        {
            var panel = Global.Manager.UI.Panel.LoadPanel(UI_PANEL.SMALL_CONNECTING_PANEL);
            panel.GetComponent<SubBasePanel>().EndPanel();
            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL, new object[] { Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText(result) });
            return;
        }
        var ack = NJson.Decode<RankDataGet.PvPAck>(reply);

        SetMyRankData(ack.ranking);
        Global.Data.Ranking.GetPvPTop(ack.league, ack.group, OnRecvRankList);
    }

    /// <summary>
    /// Closes the connecting panel in both branches. An exception's Message is used as the UI text
    /// key for the popup.
    /// </summary>
    void OnRecvRankList(Exception ex, object ack)
    {
        var panel = Global.Manager.UI.Panel.LoadPanel(UI_PANEL.SMALL_CONNECTING_PANEL);
        panel.GetComponent<SubBasePanel>().EndPanel();

        if (ex != null)
        {
            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL, new object[] { Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText(ex.Message) });
            return;
        }

        rankListNodes["GOItemGrid"].GameObject.SetActive(true);
        rankListNodes["GOMyRank"].GameObject.SetActive(true);

        var     rAck = (RankTopList.PvPAck)ack;
        nowRankList = rAck.ranker;

        SetRankInfoList();
        RankSortList();
    }

    void SetRankInfoList()
    {
        // Same pooling as the deck tab: nine items built from the first response only, with
        // entries past the list end left inactive.
        if(rankPrefab == null)
        {
            rankPrefab = new List<GameObject>();

            for(int idx = 0; idx < 9; idx++)
            {
                if(nowRankList.Count > idx)
                {
                    RankAllcateIcon(nowRankList[idx]);
                }
                else
                {
                    RankAllcateIcon(null);
                }
            }
        }
    }

    void RankAllcateIcon(RankTopList.PvPAck.Summary item)
    {
        GameObject go = Global.Manager.Resource.LoadUiResource("UI/PvP/PvPRankItem");
        Global.Manager.UI.Util.SetChild(rankListNodes["GOItemGrid"].GameObject, go);

        if(item != null)
        {
            PvPRankItem      uiItem = go.GetComponent<PvPRankItem>();
            uiItem.Init(item);

            go.SetActive(true);
        }
        else
        {
            go.SetActive(false);
        }

        rankPrefab.Add(go);
    }

    /// <summary>
    /// Same mapping as DeckOnInitializeItem, but each recycled item is renamed to the ranker's
    /// nick.
    /// </summary>
    public void RankOnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if(nowRankList.Count > realIndex)
        {
            var         info = nowRankList[Mathf.Abs(realIndex)];

            PvPRankItem     item = go.GetComponent<PvPRankItem>();
            item.Init(info);
            go.name = info.nick.ToString();
            go.SetActive(true);
        }
        else
        {
            go.SetActive(false);
        }
    }

    void RankSortList()
    {
        rankWrap.SetMinMaxIndex(nowRankList.Count);
        rankWrap.ResetClipping();
        rankWrap.SortBasedOnScrollMovement();
    }


    /// <summary>
    /// A rank of 0 is shown as "-". Level, name, guild, points and record come from local user
    /// data, not from the reply.
    /// </summary>
    void SetMyRankData(int rank)
    {
        rankListNodes["LBRanking"].Label.text = rank == 0 ? "-" : rank.ToString();
        rankListNodes["LBLevel"].Label.text = Global.Data.User.PartyLv.ToString();
        rankListNodes["LBName"].Label.text = Global.Data.User.Nick;

        if (Global.Data.Guild.Data != null)
        {
            Guild       gData = Global.Data.Guild.Data;
            var         guildIconDic = Singleton<Table.Manager>.Inst.Data.pGuildIcon.Items;

            rankListNodes["GOFlagGrp"].GameObject.SetActive(true);

            rankListNodes["LBGuildName"].Label.text = Global.Data.Guild.Data.name;
            // Emblem ids are raised to at least 1 with Math.Max, so an id of 0 reads row 1 of the
            // guild icon table.
            rankListNodes["GOFlagBg"].Sprite.color = Global.Manager.UI.Util.ConvertColorHex(guildIconDic[Math.Max(1, gData.emblem.bg)].BG_Color);
            rankListNodes["GOMark"].Sprite.color = Global.Manager.UI.Util.ConvertColorHex(guildIconDic[Math.Max(1, gData.emblem.color)].Icon_Color);
            rankListNodes["GOMark"].Sprite.spriteName = guildIconDic[Math.Max(1, gData.emblem.mark)].Icon;
        }
        else
        {
            rankListNodes["LBGuildName"].Label.text = "-";
            rankListNodes["GOFlagGrp"].GameObject.SetActive(false);
        }

        App.Net.PvP     pvpInfo = Global.Data.User.PvP;
        rankListNodes["LBPoint"].Label.text = pvpInfo.points.ToString();
        // The record reads win/tie/lose; for example, 12 wins, 3 ties and 5 losses give "12/3/5".
        rankListNodes["LBRecord"].Label.text = pvpInfo.win + "/" + pvpInfo.tie + "/" + pvpInfo.lose;

        // The medal is hidden first and shown only when the stage rank maps to a non-empty icon
        // name.
        rankListNodes["SPMedal"].Sprite.gameObject.SetActive(false);
        string medalIcon = Global.Manager.UI.Util.GetStageRankMedalIconName(Global.Data.Ranking.GetMyStageRank());

        if(!string.IsNullOrEmpty(medalIcon))
        {
            rankListNodes["SPMedal"].Sprite.gameObject.SetActive(true);
            rankListNodes["SPMedal"].Sprite.spriteName = medalIcon;
        }
    }

    /// <summary>
    /// Computes a daily window that starts startMin minutes past hour startHour-1 and ends at
    /// startHour:00. It uses today's date while the current hour is at most startHour-1, and
    /// tomorrow's date otherwise. For example, PvP_StartTime 21 and PvP_Time_Delay 300 give
    /// startMin = 60-(600/60) = 50. At 20:55 the window is today 20:50–21:00, so the label shows
    /// UI_PVP_011. At 21:30 it becomes tomorrow 20:50–21:00, and the label counts down to the
    /// start.
    /// </summary>
    void SetPvPEndTimer()
    {
        DateTime            now = Global.Utils.ToLocalTime();

        // Dates are recomputed only when the local hour differs from the cached one, so at most
        // once per hour while the timer runs.
        if(now.Hour != genPvPEndHour)
        {
            int     startHour = (int)TableConst.Instance.PvP_StartTime;
            int     startMin = 60 - ((int)TableConst.Instance.PvP_Time_Delay * 2 / 60);

            // A start hour of 0 is treated as 24, making startHour - 1 equal 23: the window opens
            // in hour 23 and ends at the following midnight.
            if(startHour == 0)
            {
                startHour = 24;
            }

            if(now.Hour <= startHour - 1)
            {
                genPvPStartTime = new DateTime(now.Year, now.Month, now.Day, startHour - 1, startMin, 0);
                genPvPEndTime = new DateTime(now.Year, now.Month, now.Day, startHour - 1, 0, 0).AddHours(1);
            }
            else
            {
                DateTime    nextDay = now.AddDays(1);
                genPvPStartTime = new DateTime(nextDay.Year, nextDay.Month, nextDay.Day, startHour - 1, startMin, 0);
                genPvPEndTime = new DateTime(nextDay.Year, nextDay.Month, nextDay.Day, startHour - 1, 0, 0).AddHours(1);
            }

            genPvPEndHour = now.Hour;
        }

        if(now >= genPvPStartTime && now < genPvPEndTime)
        {
            nodesContentTitleGrp["LBTitleDesc"].Label.text = Global.Manager.UI.Util.UIText("UI_PVP_011");

        }
        else
        {
            string      strRule = Global.Manager.UI.Util.UIText("UI_PVP_010");
            nodesContentTitleGrp["LBTitleDesc"].Label.text = strRule + " : " + Global.Manager.UI.Util.ConvertTimeToLang(genPvPStartTime, now, false);
        }
    }

    /// <summary>
    /// Refreshes the label about every 0.9 seconds. The loop never ends on its own and stops only
    /// when CoroutineManager deletes it by key.
    /// </summary>
    IEnumerator CRPvPEndTimer()
    {
        while(true)
        {
            SetPvPEndTimer();

            yield return new WaitForSeconds(0.9f);
        }
    }

    #endregion

    #region Reward Info

    Dictionary<string, UnityNode>       rwInfoNode = null;
    List<GameObject>                    rewardInfoPrefab = null;
    List<PvPReward.Item>                nowRwInfoItem = null;
    EFUIWrapContent                     rwInfoWrap = null;

    /// <summary>
    /// Table rows for the player's league are listed first. The player's own rank is then
    /// requested, and the reward row is filled when the reply arrives.
    /// </summary>
    void SetRewardInfoContent()
    {
        contentRewardInfoGrp.gameObject.SetActive(true);

        if(rwInfoNode == null)
        {
            rwInfoNode = Global.Manager.UI.Util.GetAllChild(contentRewardInfoGrp);
            rwInfoWrap = rwInfoNode["GOItemGrid"].transform.GetComponent<EFUIWrapContent>();
            nowRwInfoItem = new List<PvPReward.Item>();
            rwInfoWrap.onInitializeItem = RwInfoOnInitializeItem;
        }

        nodesContentTitleGrp["LBContentTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_PVP_017");
        nodesContentTitleGrp["LBTitleDesc"].Label.text = Global.Manager.UI.Util.UIText("UI_PVP_018");

        SetRewardItem();
        SetRewardInfoList();
        RwInfoSortList();

        // Unlike the rank tab, no connecting panel is shown here, and OnRecvRankData neither opens
        // nor closes one.
        RankDataGet.Req     req = new RankDataGet.Req(0);
        req.rankType = 1;

        ApiTrans.Inst.PushSync(req, OnRecvRankData);
    }

    void OnRecvRankData(string result, string reply, ReqBase reqBase)
    {
        if(result != "success")
        {
            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL, new object[] { Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText(result) });
            return;
        }
        var ack = NJson.Decode<RankDataGet.PvPAck>(reply);

        SetMyRewardInfo(ack.ranking);
    }

    /// <summary>
    /// Rebuilt on every visit from the PvPReward table, keeping table order and only the rows whose
    /// League equals the player's current league.
    /// </summary>
    void SetRewardItem()
    {
        var         rwInfoIter = Singleton<Table.Manager>.Inst.Data.pPvPReward.Items.GetEnumerator();
        nowRwInfoItem.Clear();

        while (rwInfoIter.MoveNext())
        {
            var item = rwInfoIter.Current.Value;

            if(item.League == Global.Data.User.PvP.league)
            {
                nowRwInfoItem.Add(item);
            }
        }

        rwInfoIter.Dispose();
    }

    void SetRewardInfoList()
    {
        if(rewardInfoPrefab == null)
        {
            rewardInfoPrefab = new List<GameObject>();

            for(int idx = 0; idx < 9; idx++)
            {
                if(nowRwInfoItem.Count > idx)
                {
                    RwInfoAllcateIcon(nowRwInfoItem[idx]);
                }
                else
                {
                    RwInfoAllcateIcon(null);
                }
            }
        }
    }

    void RwInfoAllcateIcon(PvPReward.Item item)
    {
        GameObject go = Global.Manager.Resource.LoadUiResource("UI/PvP/PvPRewardInfoItem");
        Global.Manager.UI.Util.SetChild(rwInfoNode["GOItemGrid"].GameObject, go);

        if(item != null)
        {
            PvPRewardInfoItem      uiItem = go.GetComponent<PvPRewardInfoItem>();
            uiItem.Init(item);

            go.SetActive(true);
        }
        else
        {
            go.SetActive(false);
        }

        rewardInfoPrefab.Add(go);
    }

    public void RwInfoOnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if(nowRwInfoItem.Count > realIndex)
        {
            var         info = nowRwInfoItem[Mathf.Abs(realIndex)];

            PvPRewardInfoItem     item = go.GetComponent<PvPRewardInfoItem>();
            item.Init(info);
            go.name = info.Index.ToString();
            go.SetActive(true);
        }
        else
        {
            go.SetActive(false);
        }
    }

    void RwInfoSortList()
    {
        rwInfoWrap.SetMinMaxIndex(nowRwInfoItem.Count);
        rwInfoWrap.ResetClipping();
        rwInfoWrap.SortBasedOnScrollMovement();
    }

    /// <summary>
    /// A rank of 0 hides the whole GOMyReward row. Otherwise, the first tier in nowRwInfoItem whose
    /// Rank_Min..Rank_Max range contains the rank supplies the rewards; for example, rank 15 falls
    /// in an 11–20 tier.
    /// </summary>
    void SetMyRewardInfo(int rank)
    {
        if(rank == 0)
        {
            rwInfoNode["GOMyReward"].GameObject.SetActive(false);
            return;
        }

        rwInfoNode["GOMyReward"].GameObject.SetActive(true);
        rwInfoNode["LBRanking"].Label.text = rank.ToString();

        PvPReward.Item      imsiItem = nowRwInfoItem.Find(x => rank >= x.Rank_Min && rank <= x.Rank_Max);

        // Slots 1 to 4 are reactivated first, since a box slot hidden on an earlier visit would
        // otherwise stay hidden. Slot 1 shows PvP coin and slot 2 gems. Slots 3 and 4 map to
        // RewardBox[0] and RewardBox[1]; a box type of 0 hides the slot, otherwise its icon comes
        // from ArmsBoxDesc.
        for(int i = 1; i < 5; i++)
        {
            rwInfoNode["GOReward_" + i.ToString()].GameObject.SetActive(true);

            switch(i)
            {
                case 1:
                    // "n0" formats with group separators and no decimals; for example, 12000
                    // becomes "12,000" under an English culture.
                    rwInfoNode["LBCost_" + i.ToString()].Label.text = "X " + imsiItem.RewardPvPCoin.ToString("n0");
                    break;
                case 2:
                    rwInfoNode["LBCost_" + i.ToString()].Label.text = "X " + imsiItem.RewardGem.ToString("n0");
                    break;
                case 3:
                case 4:
                    int         boxType = imsiItem.RewardBox[i - 3];

                    if(boxType == 0)
                    {
                        rwInfoNode["GOReward_" + i.ToString()].GameObject.SetActive(false);
                    }
                    else
                    {
                        rwInfoNode["SPIcon_" + i.ToString()].Sprite.spriteName = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[boxType].Small_Icon_Sprite;
                        rwInfoNode["LBCost_" + i.ToString()].Label.text = "X " + imsiItem.RewardBoxCount[i - 3].ToString();
                    }
                    
                    break;
            }
        }
    }

    #endregion
    #region info

    /// <summary>
    /// pvpDesc lists the text keys that NextDesc shows in turn. pvpInfoDesc persists across tab
    /// switches, because SetInfoContent sets the text only on its first build.
    /// </summary>
    Dictionary<string, UnityNode>       descNodes = null;
    List<string>                        pvpDesc = new List<string>(new string[] { "UI_PVP_005", "UI_PVP_006", "UI_PVP_007", "UI_PVP_008" });
    int                                 pvpInfoDesc = 0;

    void SetInfoContent()
    {
        contentDescGrp.gameObject.SetActive(true);

        if(descNodes == null)
        {
            descNodes = Global.Manager.UI.Util.GetAllChild(contentDescGrp);

            SetDescEvent();
            SetMimicDesc();
        }


        nodesContentTitleGrp["LBContentTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_PVP_002");
        nodesContentTitleGrp["LBTitleDesc"].Label.text = Global.Manager.UI.Util.UIText("UI_PVP_003");
    }

    void SetDescEvent()
    {
        UIEventListener.Get(descNodes["GOInfoContentNextBtnGrp"].GameObject).onClick = NextDesc;
        UIEventListener.Get(descNodes["GOAddTicketBtnGrp"].GameObject).onClick = ClickBuyTicket;
    }

    /// <summary>
    /// Advances cyclically: from the last key, at index 3, the increment gives 4, which wraps back
    /// to 0.
    /// </summary>
    void NextDesc(GameObject go)
    {
        if(++pvpInfoDesc >= pvpDesc.Count)
        {
            pvpInfoDesc = 0;
        }

        SetMimicDesc();
    }

    void SetMimicDesc()
    {
        string      destDesc = pvpDesc[pvpInfoDesc];
        string      desc = Global.Manager.UI.Util.UIText(destDesc);

        descNodes["LBInfoContent"].Label.text = desc;
    }

    void SetPvPTicket()
    {
        PvPTicket ticket    = Global.Data.User.PvPTicket;

        // Shows current tickets over the table's recovery maximum, for example "3/5".
        descNodes["LBAddTicket"].Label.text = ticket.Count + "/" + TableConst.Instance.PvPCount_RecoverMax;
    }

    /// <summary>
    /// Remain is truncated to whole seconds. Above 0, the label shows the formatted countdown
    /// followed by the UI_Dungeon_002 text; otherwise it shows the UI_ETC_067 text wrapped in the
    /// [FFC300FF]...[-] colour markup. The ticket count is refreshed on the same tick.
    /// </summary>
    void SetPvPTicketTimeCounter()
    {
        int     sec = (int)Global.Data.User.PvPTicket.Remain;

        if(sec > 0)
        {
            string          temp = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Dungeon_002"].Text;

            descNodes["LBPvPTicketTimer"].Label.text = Global.Manager.UI.Util.ConvetSecToTimeString(sec, 1) + " " + temp;
        }
        else
        {
            descNodes["LBPvPTicketTimer"].Label.text = "[FFC300FF]  " + Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_067"].Text + "[-]";
        }

        SetPvPTicket();
    }

    void ClickBuyTicket(GameObject go)
    {
        Global.Manager.UI.Panel.ShowPanel(UI_PANEL.PVP_TICKET_BUY_PANEL);
    }

    /// <summary>
    /// Started only while the description tab is shown. It runs about every 0.9 seconds until
    /// deleted by key in SetPanel or ClickCloseBtn.
    /// </summary>
    IEnumerator CRPvPTicketTimer()
    {
        while(true)
        {
            SetPvPTicketTimeCounter();

            yield return new WaitForSeconds(0.9f);
        }
    }

    #endregion
}
