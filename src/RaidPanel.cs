/*
 * Shows one guild raid stage and what the player may do with it: boss picture, HP bar, reward rate
 * and description, plus the open, battle, practice, party, end and ranking buttons. Init picks
 * which raid table row to show from the server's RaidBossInfo.Ack, then SetData loads that row,
 * finds the player's guild entry and starts a half-second timer coroutine. The grade and level
 * buttons only swap raidTableInfo and nowRaidIdx and redraw through SetRaidInfo. The open, begin,
 * "now" and cancel requests go through ApiTrans, and their callbacks write new server state back
 * into raidBossInfo before redrawing. Update counts down how long the boss speech bubble stays up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using App.UI;
using App.Net;
using Core.BigInt;

public class RaidPanel : TSBasePanel
{
    /// <summary>
    /// Child nodes of the panel keyed by object name. It is built once, and while it is still null
    /// Init treats the call as the panel's first setup.
    /// </summary>
    Dictionary<string, UnityNode> nodesGrp;
    /// <summary>
    /// Seconds the boss speech bubble stays open after a tap; each tap restarts this countdown.
    /// </summary>
    public float showTime = 3f;

    /// <summary>
    /// Raid state sent by the server. Null means the guild has no raid record, and most checks in
    /// this class branch on that.
    /// </summary>
    RaidBossInfo.Ack raidBossInfo;
    /// <summary>
    /// Key into the Guild_Raid sheet. It is kept in step with raidTableInfo and is also the key for
    /// the player's saved parties in RaidJoins.
    /// </summary>
    int nowRaidIdx;
    Table.Sheet.Guild_Raid.Item raidTableInfo;
    /// <summary>
    /// The player's own entry in the guild member list. Its grade (1 or 2) gates opening and ending
    /// raids, and its RaidNum counts battles already used.
    /// </summary>
    Guild.Join myGuildInfo;

    /// <summary>
    /// Which of the three speeches the next tap on the boss shows; it wraps from 3 back to 0.
    /// </summary>
    int charBubbleOrder;
    /// <summary>
    /// Seconds left before the bubble closes. At zero or below, RunCharacterBubble does nothing.
    /// </summary>
    float showDeltaTime;
    UITweener tweenBubble;

    /// <summary>
    /// Runs each time the panel is shown. The node map, labels, click handlers and close callback
    /// are set up only on the first call; the raid row is chosen again on every call.
    /// </summary>
    public override void Init(App.Enum.UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);

        if (nodesGrp == null)
        {
            nodesGrp = Global.Manager.UI.Util.GetAllChild(this.transform);

            SetLabel();
            SetClickEvent();

            charBubbleOrder = 0;
            // When the panel's finish event fires, it stops the timer coroutine, hides the panel
            // and then empties onFinshed.
            onFinshed.Add(new EventDelegate(() =>
            {
                Global.Manager.UI.Panel.CoroutineManager.Del("RaidPanel_Timer");
                gameObject.SetActive(false);
                onFinshed.Clear();
            }));
        }

        if (data != null)
        {
            // data[0] must be a RaidBossInfo.Ack. GuildRaid is indexed first by grade, then by
            // level.
            raidBossInfo = (RaidBossInfo.Ack)data[0];
            // With no raid running, level 1 of the next grade is shown, or of the current maximum
            // grade when there is no next one. For example, maxLv 2 shows grade 3 level 1 if grade
            // 3 exists, otherwise grade 2 level 1.
            if (raidBossInfo.raid == null)
            {
                if (Core.Utils.Singleton<Table.Manager>.Inst.GenData.GuildRaid.ContainsKey(raidBossInfo.maxLv + 1))
                {
                    nowRaidIdx = Core.Utils.Singleton<Table.Manager>.Inst.GenData.GuildRaid[raidBossInfo.maxLv + 1][1].Index;
                }
                else
                {
                    nowRaidIdx = Core.Utils.Singleton<Table.Manager>.Inst.GenData.GuildRaid[raidBossInfo.maxLv][1].Index;
                }
            }
            else
            {
                // bossNum is one more than the number of bosses whose HP string parses to zero or
                // less, which is the level of the next boss to fight. For example, HP values "0",
                // "0" and "5000" give bossNum 3.
                int bossNum = 1;
                foreach (KeyValuePair<string, string> hp in raidBossInfo.raid.boss)
                {
                    BigInteger tempHP = (BigInteger)hp.Value;
                    if (tempHP <= (BigInteger)0)
                        bossNum++;
                }
                if (raidBossInfo.raid.state == 1)
                {
                    // If the grade or level is missing from the table, nowRaidIdx is not changed
                    // here and keeps the value it already had.
                    if (Core.Utils.Singleton<Table.Manager>.Inst.GenData.GuildRaid.ContainsKey(raidBossInfo.raid.grade) &&
                        Core.Utils.Singleton<Table.Manager>.Inst.GenData.GuildRaid[raidBossInfo.raid.grade].ContainsKey(bossNum))
                    {
                        nowRaidIdx = Core.Utils.Singleton<Table.Manager>.Inst.GenData.GuildRaid[raidBossInfo.raid.grade][bossNum].Index;
                    }
                }
                else if (raidBossInfo.raid.state == 3)
                {
                    // State 3 shows level 1 of the raid's grade. Any other state falls back to row
                    // 1.
                    if (Core.Utils.Singleton<Table.Manager>.Inst.GenData.GuildRaid.ContainsKey(raidBossInfo.raid.grade))
                    {
                        nowRaidIdx = Core.Utils.Singleton<Table.Manager>.Inst.GenData.GuildRaid[raidBossInfo.raid.grade][1].Index;
                    }
                }
                else
                {
                    nowRaidIdx = 1;
                }
            }
        }
        else
        {
            nowRaidIdx = 1;
        }

        // Runs on every path. nowRaidIdx must by now be a valid key into pGuild_Raid.Items.
        SetData();
    }
    /// <summary>
    /// Loads the table row for nowRaidIdx, redraws everything and registers the timer.
    /// ResetRaidScene also calls it, not only Init.
    /// </summary>
    void SetData()
    {
        raidTableInfo = Core.Utils.Singleton<Table.Manager>.Inst.Data.pGuild_Raid.Items[nowRaidIdx];
        List<Guild.Join> joins = Global.Data.Guild.Data.joins;
        // Find returns null when the player's guild UUID is not in the list; several methods below
        // read myGuildInfo.grade or RaidNum.
        myGuildInfo = joins.Find(x => x.uuid.Equals(Global.Data.User.GuildUUID));
        SetRaidInfo();

        // 타이머            
        Global.Manager.UI.Panel.CoroutineManager.Add("RaidPanel_Timer", RaidTimer());
        // These three also run on every timer tick. Calling them here fills the labels at once
        // instead of half a second later.
        SetRaidStartTime();
        SetRaidCancleBtn();
        SetRaidNotice();
    }
    /// <summary>
    /// Fills the fixed labels with localized text looked up by key.
    /// </summary>
    void SetLabel()
    {
        nodesGrp["LBTopTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_RAID_01");
        nodesGrp["LBRaidEndBtn"].Label.text = Global.Manager.UI.Util.UIText("UI_RAID_10");
        nodesGrp["LBPartyEditBtn"].Label.text = Global.Manager.UI.Util.UIText("UI_RAID_11");
        nodesGrp["LBRaidBattleBtn"].Label.text = Global.Manager.UI.Util.UIText("UI_RAID_12");
        nodesGrp["LBRaidName"].Label.text = Global.Manager.UI.Util.UIText("UI_RAID_01");
        nodesGrp["LBLv"].Label.text = Global.Manager.UI.Util.UIText("UI_Character_004");
        nodesGrp["LBStarLvTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_RAID_02");
        nodesGrp["LBDesc2"].Label.text = Global.Manager.UI.Util.UIText("UI_RAID_04");
    }
    /// <summary>
    /// Each button's onClick list is cleared before the handler is added, so every button keeps
    /// only the one handler registered here. The grade and level buttons share two handlers that
    /// take a direction flag.
    /// </summary>
    void SetClickEvent()
    {
        nodesGrp["GOCloseBtn"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodesGrp["GOCloseBtn"].GameObject.GetComponent<UIButton>().onClick, new EventDelegate.Callback(OnClickCloseBtn));
        nodesGrp["GORankingBtn"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodesGrp["GORankingBtn"].GameObject.GetComponent<UIButton>().onClick, new EventDelegate.Callback(OnClickRankBtn));
        nodesGrp["GORaidEndBtn"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodesGrp["GORaidEndBtn"].GameObject.GetComponent<UIButton>().onClick, new EventDelegate.Callback(OnClickRaidCancleBtn));
        nodesGrp["GOGradeDownBtn"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodesGrp["GOGradeDownBtn"].GameObject.GetComponent<UIButton>().onClick, new EventDelegate.Callback(() => {
            OnClickGradeBtn(false);
        }));
        nodesGrp["GOGradeUpBtn"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodesGrp["GOGradeUpBtn"].GameObject.GetComponent<UIButton>().onClick, new EventDelegate.Callback(() => {
            OnClickGradeBtn(true);
        }));
        nodesGrp["GONext"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodesGrp["GONext"].GameObject.GetComponent<UIButton>().onClick, new EventDelegate.Callback(() => {
            OnClickLevelBtn(true);
        }));
        nodesGrp["GOPrev"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodesGrp["GOPrev"].GameObject.GetComponent<UIButton>().onClick, new EventDelegate.Callback(() => {
            OnClickLevelBtn(false);
        }));
        nodesGrp["GOOpenRaidBtn"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodesGrp["GOOpenRaidBtn"].GameObject.GetComponent<UIButton>().onClick, new EventDelegate.Callback(OnClickRaidOpenBtn));
        nodesGrp["GOPartyEditBtn"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodesGrp["GOPartyEditBtn"].GameObject.GetComponent<UIButton>().onClick, new EventDelegate.Callback(OnClickPartyEditBtn));
        nodesGrp["GORaidBattleBtn"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodesGrp["GORaidBattleBtn"].GameObject.GetComponent<UIButton>().onClick, new EventDelegate.Callback(OnClickRaidBattleStartBtn));
        nodesGrp["GOCharacterGrp"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodesGrp["GOCharacterGrp"].GameObject.GetComponent<UIButton>().onClick, new EventDelegate.Callback(OnClickCharacter));
        nodesGrp["GOInfoBtn"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodesGrp["GOInfoBtn"].GameObject.GetComponent<UIButton>().onClick, new EventDelegate.Callback(OnClickInfoBtn));
        nodesGrp["GOPracticeBtn"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodesGrp["GOPracticeBtn"].GameObject.GetComponent<UIButton>().onClick, new EventDelegate.Callback(OnClickPraticeBtn));
    }

    /// <summary>
    /// Redraws everything that depends on raidTableInfo or raidBossInfo. It is called after every
    /// grade or level change and after each open or cancel reply.
    /// </summary>
    void SetRaidInfo()
    {
        SetRaidLeftInfo();
        SetRaidRightInfo();
        SetButton();

        // The damage ranking only makes sense once a raid record exists.
        if (raidBossInfo == null || raidBossInfo.raid == null)
        {
            nodesGrp["GORankingBtn"].GameObject.SetActive(false);
        }
        else
        {
            nodesGrp["GORankingBtn"].GameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Draws the boss name, grade, icon and HP bar, and sets the grade and level arrows for the
    /// current row.
    /// </summary>
    void SetRaidLeftInfo()
    {
        Table.Sheet.Monster.Item monsterItem = Core.Utils.Singleton<Table.Manager>.Inst.Data.pMonster.Items[raidTableInfo.Boss_ID];
        nodesGrp["LBBossName"].Label.text = monsterItem.Name;
        nodesGrp["LBRaidLevel"].Label.text = raidTableInfo.Raid_Grade.ToString();

        // 보스 이미지 세팅
        nodesGrp["SPBossIcon"].Sprite.atlas = Global.Manager.UI.Data.AtlasPool.Get(raidTableInfo.Character_BigIcon_Path);
        nodesGrp["SPBossIcon"].Sprite.spriteName = raidTableInfo.Character_BigIcon;

        SetGradeBtn();
        SetLevelBtn();
        
        string txtBossNum = string.Empty;
        // Levels 1 to 3 each have their own boss-number text; any higher level uses the fourth
        // text.
        switch (raidTableInfo.Raid_Level)
        {
            case 1:
                txtBossNum = Global.Manager.UI.Util.UIText("UI_RAID_05");
                break;
            case 2:
                txtBossNum = Global.Manager.UI.Util.UIText("UI_RAID_06");
                break;
            case 3:
                txtBossNum = Global.Manager.UI.Util.UIText("UI_RAID_07");
                break;
            default:
                txtBossNum = Global.Manager.UI.Util.UIText("UI_RAID_08");
                break;
        }
        nodesGrp["LBBossNum"].Label.text = txtBossNum;

        UISlider hpSlider = nodesGrp["GOHPSlider"].GameObject.GetComponent<UISlider>();

        // Full HP is the monster's base HP times the row's HP_Rate. For example, 1000 × 2.5 gives
        // 2500.
        double hp = (double)monsterItem.HP * (double)raidTableInfo.HP_Rate;
        BigInteger currentHP = (BigInteger)hp;
        // 보스 체력 = 몬스터 체력 + 등급 보정치
        if (raidBossInfo != null && raidBossInfo.raid != null)
        {
            // The server's remaining HP replaces the full value only while a raid is running
            // (state 1) and this row's boss has an entry. Otherwise the bar shows full HP.
            if (raidBossInfo.raid.boss.ContainsKey(raidTableInfo.Boss_ID.ToString())
                && raidBossInfo.raid.state == 1)
            {
                currentHP = (BigInteger)raidBossInfo.raid.boss[raidTableInfo.Boss_ID.ToString()];
            }
        }
        // The fraction of HP left is capped at 1, so a server value above the table maximum still
        // shows a full bar.
        double hpPer = (currentHP / (BigInteger)hp).ToFloat();
        if (hpPer > 1f)
            hpPer = 1f;

        // The label shows the HP and the percentage to two decimals. For example, 1250 of 2500
        // shows 50.00%.
        nodesGrp["LBHPValue"].Label.text = new BigInteger(currentHP).ToDisplay(false) + " (" + (hpPer * 100).ToString("0.00") + "%)";
        hpSlider.value = (float)hpPer;

        // 보스 죽음
        if (currentHP <= (BigInteger)0f)
        {
            // A boss at zero HP or below swaps the normal icon group for the dead group, which
            // gets the same icon sprite.
            nodesGrp["GOCharacterDeadGrp"].GameObject.SetActive(true);
            nodesGrp["GOCharIconGrp"].GameObject.SetActive(false);

            // 보스 캐릭터 죽음
            nodesGrp["SPDeadBossIcon"].Sprite.atlas = Global.Manager.UI.Data.AtlasPool.Get(raidTableInfo.Character_BigIcon_Path);
            nodesGrp["SPDeadBossIcon"].Sprite.spriteName = raidTableInfo.Character_BigIcon;
        }
        else
        {
            nodesGrp["GOCharacterDeadGrp"].GameObject.SetActive(false);
            nodesGrp["GOCharIconGrp"].GameObject.SetActive(true);
        }
    }

    /// <summary>
    /// While a raid is running, the grade cannot be changed, so both arrows are hidden.
    /// </summary>
    void SetGradeBtn()
    {
        if (raidBossInfo != null && raidBossInfo.raid != null && raidBossInfo.raid.state == 1)
        {
            nodesGrp["GOGradeUpBtn"].GameObject.SetActive(false);
            nodesGrp["GOGradeDownBtn"].GameObject.SetActive(false);
            return;
        }

        // Down is offered whenever the table has a lower grade.
        if (Core.Utils.Singleton<Table.Manager>.Inst.GenData.GuildRaid.ContainsKey(raidTableInfo.Raid_Grade-1))
        {
            nodesGrp["GOGradeDownBtn"].GameObject.SetActive(true);
        }
        else
        {
            nodesGrp["GOGradeDownBtn"].GameObject.SetActive(false);
        }

        if (Core.Utils.Singleton<Table.Manager>.Inst.GenData.GuildRaid.ContainsKey(raidTableInfo.Raid_Grade+1))
        {
            // Up needs a higher grade in the table and must not go past the highest unlocked
            // grade, maxLv + 1. For example, with maxLv 2, viewing grade 2 allows up to grade 3,
            // but viewing grade 3 hides the arrow.
            if (raidBossInfo == null || raidBossInfo.maxLv+1 < raidTableInfo.Raid_Grade + 1)
            {
                nodesGrp["GOGradeUpBtn"].GameObject.SetActive(false);
            }
            else
            {
                nodesGrp["GOGradeUpBtn"].GameObject.SetActive(true);
            }
        }
        else
        {
            // 난이도 최고
            nodesGrp["GOGradeUpBtn"].GameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The level arrows look only at the levels present in the current grade.
    /// </summary>
    void SetLevelBtn()
    {
        if (Core.Utils.Singleton<Table.Manager>.Inst.GenData.GuildRaid[raidTableInfo.Raid_Grade].ContainsKey(raidTableInfo.Raid_Level - 1))
        {
            nodesGrp["GOPrev"].GameObject.SetActive(true);
        }
        else
        {
            // 레벨 최저
            nodesGrp["GOPrev"].GameObject.SetActive(false);
        }

        if (Core.Utils.Singleton<Table.Manager>.Inst.GenData.GuildRaid[raidTableInfo.Raid_Grade].ContainsKey(raidTableInfo.Raid_Level + 1))
        {
            nodesGrp["GONext"].GameObject.SetActive(true);
        }
        else
        {
            // 레벨 최고
            nodesGrp["GONext"].GameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Draws the right-hand column: star requirement, total reward rate, the optional LBDesc2 line
    /// and the level description.
    /// </summary>
    void SetRaidRightInfo()
    {
        // 상단 별 이미지
        nodesGrp["LBStarLv"].Label.text = raidTableInfo.Desc_Need_Star;

        // The reward rates are summed and divided by 100, then shown with two decimals. For
        // example, rates 150 and 100 show "2.50%".
        double allHolyRate = 0;
        for (int i = 0; i < raidTableInfo.Clear_Reward_Rate_Holy.Count; i++)
        {
            allHolyRate += raidTableInfo.Clear_Reward_Rate_Holy[i];
        }

        double desc1Per = allHolyRate / 100.0f;
        nodesGrp["LBDesc1"].Label.text = Global.Manager.UI.Util.UIText("UI_RAID_03") + " : " + string.Format("{0:F}", desc1Per) + "%";
        // LBDesc2 appears only when Air_able is 1.
        if (raidTableInfo.Air_able == 1)
        {
            nodesGrp["LBDesc2"].GameObject.SetActive(true);
        }
        else
        {
            nodesGrp["LBDesc2"].GameObject.SetActive(false);
        }

        Table.Sheet.Monster.Item monsterItem = Core.Utils.Singleton<Table.Manager>.Inst.Data.pMonster.Items[raidTableInfo.Boss_ID];
        // Level_Desc is a format string where {0} is Level_Desc2 and {1} is the boss name.
        nodesGrp["LBRaidDesc"].Label.text = string.Format(raidTableInfo.Level_Desc, raidTableInfo.Level_Desc2, monsterItem.Name);

        //재정렬
        UIGrid uiGrid = nodesGrp["GORightDescGrid"].GameObject.GetComponent<UIGrid>();
        // Hiding or showing LBDesc2 changes the column's height, so the grid is laid out again.
        if (uiGrid)
        {
            uiGrid.Reposition();
        }
    }

    /// <summary>
    /// Shows either the open button (no raid running) or the party, battle and practice buttons
    /// (raid running). With no raid record, all four are hidden.
    /// </summary>
    void SetButton()
    {
        if (raidBossInfo == null)
        {
            nodesGrp["GOOpenRaidBtn"].GameObject.SetActive(false);
            nodesGrp["GOPracticeBtn"].GameObject.SetActive(false);
            nodesGrp["GOPartyEditBtn"].GameObject.SetActive(false);
            nodesGrp["GORaidBattleBtn"].GameObject.SetActive(false);
            return;
        }

        if (raidBossInfo.raid == null || raidBossInfo.raid.state != 1)
        {
            // 개방버튼 표기
            nodesGrp["GOOpenRaidBtn"].GameObject.SetActive(true);
            nodesGrp["GOPracticeBtn"].GameObject.SetActive(false);
            nodesGrp["GOPartyEditBtn"].GameObject.SetActive(false);
            nodesGrp["GORaidBattleBtn"].GameObject.SetActive(false);

            // 개방 버튼 횟수 표기
            int openMaxCount = (int)Core.Utils.Singleton<TableConst>.Instance.Raid_Open_Count;
            int openRemainCount = 0;
            if (raidBossInfo != null)
            {
                openRemainCount = raidBossInfo.RaidOpenNum;
            }

            // Shows remaining opens out of the maximum. For example, max 3 with RaidOpenNum 1
            // shows "( 2/3 )".
            openRemainCount = openMaxCount - openRemainCount;
            nodesGrp["LBOpenRaidBtn"].Label.text = Global.Manager.UI.Util.UIText("UI_RAID_09") 
                + "\n( " + openRemainCount + "/" + openMaxCount + " )";
            SetRaidOpenBtn();
        }
        else
        {
            // 전투 & 파티설정 버튼 표기
            SetRaidBattleStartBtn();
            SetPracticeBtn();
        }

    }

    /// <summary>
    /// The overlay sprite greys the open button out whenever CheckRaidOpen refuses.
    /// </summary>
    void SetRaidOpenBtn()
    {
        if (CheckRaidOpen() == false)
        {
            // 비활성화
            nodesGrp["SPOpenRaidDeactivate"].GameObject.SetActive(true);
        }
        else
        {
            // 활성화
            nodesGrp["SPOpenRaidDeactivate"].GameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A real battle can start only if all of these hold: a raid is running, the guild still has
    /// battles left, no other attack is within Raid_Time, the grade is unlocked, the shown level is
    /// the next boss to fight, and the player has a non-empty saved party for this row.
    /// </summary>
    public bool IsBattleStart()
    {
        if (raidBossInfo == null || raidBossInfo.raid == null)
            return false;

        int bossNum = 1;
        foreach (KeyValuePair<string, string> hp in raidBossInfo.raid.boss)
        {
            BigInteger tempHP = (BigInteger)hp.Value;
            if (tempHP <= (BigInteger)0)
                bossNum++;
        }

        // Reads myGuildInfo.RaidNum, so the guild entry found in SetData must exist.
        if (raidBossInfo.raid.state == 1
            && myGuildInfo.RaidNum < Core.Utils.Singleton<TableConst>.Instance.Raid_Battle_Count)
        {

            // ttl is subtracted from Global.Utils.Secs(), so it is read as a time on that clock.
            // While fewer than Raid_Time seconds have passed since then, another attack counts as
            // running.
            if (raidBossInfo.now != null)
            {
                long nowTime = Global.Utils.Secs();
                long attackTime = raidBossInfo.now.ttl;
                long tempTime = nowTime - attackTime;

                float raidTime = Core.Utils.Singleton<TableConst>.Instance.Raid_Time;
                if ((long)raidTime > tempTime)
                    return false;
            }

            if (raidBossInfo.maxLv + 1 < raidTableInfo.Raid_Grade)
                return false;

            // Only the first boss still alive can be fought. For example, with two bosses dead,
            // only level 3 passes.
            if (bossNum != raidTableInfo.Raid_Level)
                return false;

            if (Global.Data.User.RaidJoins.ContainsKey(nowRaidIdx) == false 
                || Global.Data.User.RaidJoins[nowRaidIdx].join.Count <= 0)
                return false;

            return true;
        }
        return false;
    }

    /// <summary>
    /// Practice needs a running raid, an unlocked grade and a saved party. Unlike battle, it
    /// ignores the battle count, any other attack and which boss is alive.
    /// </summary>
    bool IsPracticeStart()
    {
        if (raidBossInfo == null || raidBossInfo.raid == null)
            return false;

        if (raidBossInfo.raid.state != 1)
        {
            return false;
        }

        if (raidBossInfo.maxLv + 1 < raidTableInfo.Raid_Grade)
            return false;

        if (Global.Data.User.RaidJoins.ContainsKey(nowRaidIdx) == false ||
            Global.Data.User.RaidJoins[nowRaidIdx].join.Count <= 0)
            return false;

        return true;
    }


    /// <summary>
    /// Used while a raid is running. The battle button's overlay follows IsBattleStart, and its
    /// label shows battles left.
    /// </summary>
    void SetRaidBattleStartBtn()
    {
        nodesGrp["GOOpenRaidBtn"].GameObject.SetActive(false);

        nodesGrp["GOPartyEditBtn"].GameObject.SetActive(true);
        nodesGrp["GORaidBattleBtn"].GameObject.SetActive(true);
        nodesGrp["GOPracticeBtn"].GameObject.SetActive(true);
        if (IsBattleStart() == true)
        {
            nodesGrp["SPRaidBattleBtnDeactivate"].GameObject.SetActive(false);
        }
        else
        {
            nodesGrp["SPRaidBattleBtnDeactivate"].GameObject.SetActive(true);
        }

        // 전투버튼 텍스트 설정
        int nowBattleCount = myGuildInfo.RaidNum;

        int battleMaxCount = (int)Core.Utils.Singleton<TableConst>.Instance.Raid_Battle_Count;

        // Remaining battles are clamped at zero. For example, max 5 with RaidNum 7 shows "( 0/5
        // )".
        int battleRemainCount = battleMaxCount - nowBattleCount;
        if (battleRemainCount < 0)
            battleRemainCount = 0;

        nodesGrp["LBRaidBattleBtn"].Label.text = Global.Manager.UI.Util.UIText("UI_RAID_12")
            + "( " + battleRemainCount + "/" + battleMaxCount + " )";
    }

    /// <summary>
    /// The practice button's overlay follows IsPracticeStart.
    /// </summary>
    void SetPracticeBtn()
    {
        if (IsPracticeStart())
        {
            nodesGrp["SPPracticeBtnDeactivate"].GameObject.SetActive(false);
        }
        else
        {
            nodesGrp["SPPracticeBtnDeactivate"].GameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Either the "someone is attacking" alarm or the hint message is shown, never both. With no
    /// raid, neither is shown.
    /// </summary>
    void SetRaidNotice()
    {
        if (raidBossInfo == null || raidBossInfo.raid == null)
        {
            nodesGrp["GOAlarmGrp"].GameObject.SetActive(false);
            nodesGrp["GOmessageGrp"].GameObject.SetActive(false);
            return;
        }

        // With no current attacker, the alarm is hidden and the message logic decides the hint.
        if (raidBossInfo.now == null)
        {
            nodesGrp["GOAlarmGrp"].GameObject.SetActive(false);
            // 메시지 알림
            SetMessageAlarm();
            return;
        }
        else
        {
            // 공격중 알림
            SetRaidAlarm();
        }
    }

    /// <summary>
    /// Once more than Raid_Time seconds have passed since ttl, the alarm and the battle button's
    /// overlay are hidden. If exactly Raid_Time seconds have passed, the else branch runs.
    /// </summary>
    void SetRaidAlarm()
    {
        long nowTime = Global.Utils.Secs();
        long attackTime = raidBossInfo.now.ttl;
        long tempTime = nowTime - attackTime;

        float raidTime = Core.Utils.Singleton<TableConst>.Instance.Raid_Time;
        if ((long)raidTime < tempTime)
        {
            nodesGrp["GOAlarmGrp"].GameObject.SetActive(false);
            nodesGrp["SPRaidBattleBtnDeactivate"].GameObject.SetActive(false);
            return;
        }
        else
        {
            // The timer calls this every half second. Returning when the alarm is already up means
            // the text is only written when the alarm first appears.
            if (nodesGrp["GOAlarmGrp"].GameObject.activeSelf)
                return;

            nodesGrp["GOAlarmGrp"].GameObject.SetActive(true);
            nodesGrp["SPRaidBattleBtnDeactivate"].GameObject.SetActive(true);
            string tempTxt = string.Format(Global.Manager.UI.Util.UIText("UI_RAID_13"), raidBossInfo.now.nick);
            nodesGrp["LBRaidAlarm"].Label.text = tempTxt;
        }
    }

    void SetMessageAlarm()
    {
        // Hidden first, so it stays off unless every check below passes. The hint appears only
        // when a battle cannot start, the player has no saved party for this row, and opens
        // remain.
        nodesGrp["GOmessageGrp"].GameObject.SetActive(false);

        // 진행 중인 경우X
        if (IsBattleStart())
        {
            return;
        }


        // 파티
        if (Global.Data.User.RaidJoins.ContainsKey(nowRaidIdx) == false 
            || Global.Data.User.RaidJoins[nowRaidIdx].join.Count <= 0)
        {
            // 현재 남은 기회
            if (raidBossInfo.RaidOpenNum < Core.Utils.Singleton<TableConst>.Instance.Raid_Open_Count)
            {
                // 여전히 기회 존재
                nodesGrp["GOmessageGrp"].GameObject.SetActive(true);
                nodesGrp["LBMessage"].Label.text = Global.Manager.UI.Util.UIText("UI_RAID_39");
            }
        }
    }

    /// <summary>
    /// Stops the timer before hiding, so the coroutine does not keep redrawing a hidden panel.
    /// </summary>
    void OnClickCloseBtn()
    {
        Global.Manager.UI.Panel.CoroutineManager.Del("RaidPanel_Timer");
        EndPanel();

        gameObject.SetActive(false);
    }

    void OnClickRankBtn()
    {
        Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.RAID_DAMAGE_RANK_PANEL);
    }

    /// <summary>
    /// Ending a raid needs a raid record, guild grade 1 or 2, a running raid and no attack within
    /// Raid_Time. If an attack is recent, only the notice is redrawn.
    /// </summary>
    void OnClickRaidCancleBtn()
    {
        if (raidBossInfo == null || raidBossInfo.raid == null)
        {
            return;
        }
        // 레이드 도전 권한이 없음
        if (myGuildInfo.grade != 1 && myGuildInfo.grade != 2)
        {
            return;
        }
        
        // 진행중이지 않은 경우
        if (raidBossInfo.raid.state != 1)
        {
            return;
        }

        // 누가 이미 치고 있으면 갱신해 줌
        if (raidBossInfo.now != null)
        {
            long nowTime = Global.Utils.Secs();
            long attackTime = raidBossInfo.now.ttl;
            long tempTime = nowTime - attackTime;

            float raidTime = Core.Utils.Singleton<TableConst>.Instance.Raid_Time;
            if ((long)raidTime > tempTime)
            {
                SetRaidNotice();
                return;
            }
        }

        // The server is asked for the current attacker before anything is ended, because the local
        // copy can be out of date.
        App.Net.RaidBossNow.Req req = new App.Net.RaidBossNow.Req();
        Core.Utils.Singleton<ApiTrans>.Inst.Push(req, (result, reply, reqBase) =>
        {
            if (result == "success")
            {
                App.Net.RaidBossNow.Ack ack = Core.Utils.NJson.Decode<App.Net.RaidBossNow.Ack>(reply);
                
                raidBossInfo.now = ack.now;
                // With no attacker on the server, a confirm panel is shown, and SetRaidCancel runs
                // only if the player confirms. Otherwise the new attacker is stored and the alarm
                // redrawn.
                if (raidBossInfo.now == null)
                {
                    System.Action actionEvent = () =>
                    {
                        SetRaidCancel();
                    };

                    Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.CONFRIM_PANEL, new object[] { "UI_ETC_223", "UI_ETC_224", actionEvent });
                }
                else
                {
                    SetRaidNotice();
                }
            }
            else
            {
                // Every request failure shows the same popup: the UI_ETC_140 text as title and the
                // result string used as a text key.
                Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[] {
                Global.Manager.UI.Util.UIText("UI_ETC_140"),
                Global.Manager.UI.Util.UIText(result)});
                return;
            }
        });
        return;
    }

    /// <summary>
    /// Sends the end request and replaces the whole raidBossInfo with the reply. Then it redraws
    /// through SetRaidInfo, which does not touch the timer-driven labels.
    /// </summary>
    void SetRaidCancel()
    {
        App.Net.RaidBossCancel.Req req = new App.Net.RaidBossCancel.Req();
        Core.Utils.Singleton<ApiTrans>.Inst.Push(req, (result, reply, reqBase) =>
        {
            if (result == "success")
            {
                App.Net.RaidBossCancel.Ack ack = Core.Utils.NJson.Decode<App.Net.RaidBossCancel.Ack>(reply);
                raidBossInfo = ack;

                SetRaidInfo();
            }
            else
            {
                Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[] {
                Global.Manager.UI.Util.UIText("UI_ETC_140"),
                Global.Manager.UI.Util.UIText(result)});
                return;
            }
        });
    }

    // 레이드 개방
    bool CheckRaidOpen()
    {
        // With no raid record, only grade 1 may be opened. With a record, the caller needs guild
        // grade 1 or 2, no running raid, opens left and an unlocked grade.
        if (raidBossInfo == null)
        {
            // 아직 해당 길드의 개방 내용이 없음 => 1단계 활성화
            if (raidTableInfo.Raid_Grade != 1)
                return false;
            else
                return true;
        }
        // 레이드 개방 권한이 없음
        if (myGuildInfo.grade != 1 && myGuildInfo.grade != 2)
        {
            return false;
        }

        // 이미 레이드 오픈
        if (raidBossInfo.raid != null && raidBossInfo.raid.state == 1)
        {
            return false;
        }

        // 개방 횟수 모두 사용
        if (raidBossInfo.RaidOpenNum >= Core.Utils.Singleton<TableConst>.Instance.Raid_Open_Count)
        {
            return false;
        }

        if (raidBossInfo.maxLv + 1 < raidTableInfo.Raid_Grade)
            return false;

        return true;
    }

    void OnClickRaidOpenBtn()
    {
        if (CheckRaidOpen() == false)
            return;

        App.Net.RaidBossOpen.Req req = new App.Net.RaidBossOpen.Req();
        // The request carries the grade, not the row index. The server picks the raid for that
        // grade.
        req.idx = raidTableInfo.Raid_Grade;
        Core.Utils.Singleton<ApiTrans>.Inst.Push(req, (result, reply, reqBase) =>
        { 
            if (result == "success")
            {
                App.Net.RaidBossOpen.Ack ack = Core.Utils.NJson.Decode<App.Net.RaidBossOpen.Ack>(reply);

                // If the guild had no record, a local one is built so later code can read maxLv,
                // now and the open count.
                if (raidBossInfo == null)
                {
                    raidBossInfo = new App.Net.RaidBossInfo.Ack();
                    raidBossInfo.openDate = Global.Utils.Secs();
                    raidBossInfo.openNum = 1;
                    raidBossInfo.maxLv = 0;
                    raidBossInfo.now = null;
                }

                raidBossInfo.raid = ack.raid;

                // After opening, the view jumps to level 1 of the grade the server returned,
                // whatever level was being shown before.
                raidTableInfo = Core.Utils.Singleton<Table.Manager>.Inst.GenData.GuildRaid[raidBossInfo.raid.grade][1];
                nowRaidIdx = raidTableInfo.Index;
                List<Guild.Join> joins = Global.Data.Guild.Data.joins;
                myGuildInfo = joins.Find(x => x.uuid.Equals(Global.Data.User.GuildUUID));

                SetRaidInfo();
            }
            else
            {
                Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[] {
                Global.Manager.UI.Util.UIText("UI_ETC_140"),
                Global.Manager.UI.Util.UIText(result)});
                return;
            }
        });
    }

    /// <summary>
    /// Checks IsBattleStart again before sending, since the state may have changed since the button
    /// was drawn.
    /// </summary>
    void OnClickRaidBattleStartBtn()
    {
        if (raidBossInfo == null)
            return;

        if (IsBattleStart() == false)
            return;

        App.Net.RaidBossBegin.Req req = new App.Net.RaidBossBegin.Req();
        req.idx = raidTableInfo.Raid_Grade;
        Core.Utils.Singleton<ApiTrans>.Inst.Push(req, (result, reply, reqBase) =>
        {
            if (result == "success")
            {
                App.Net.RaidBossBegin.Ack ack = Core.Utils.NJson.Decode<App.Net.RaidBossBegin.Ack>(reply);

                // A battle in the reply means someone else is attacking. It is stored as the
                // current attacker and the panel stays open.
                if (ack.battle != null)
                {
                    raidBossInfo.now = ack.battle;
                    SetRaidNotice();
                    return;
                }

                // The fight index is worked out again from the boss HP, the same way Init does.
                // The shown row is the fallback when grade or level is missing from the table.
                int bossNum = 1;
                foreach (KeyValuePair<string, string> hp in raidBossInfo.raid.boss)
                {
                    BigInteger tempHP = (BigInteger)hp.Value;
                    if (tempHP <= (BigInteger)0)
                        bossNum++;
                }

                if (Core.Utils.Singleton<Table.Manager>.Inst.GenData.GuildRaid.ContainsKey(raidBossInfo.raid.grade)  &&
                    Core.Utils.Singleton<Table.Manager>.Inst.GenData.GuildRaid[raidBossInfo.raid.grade].ContainsKey(bossNum))
                {
                    Global.Data.User.RaidIndex = Core.Utils.Singleton<Table.Manager>.Inst.GenData.GuildRaid[raidBossInfo.raid.grade][bossNum].Index;
                }
                else
                {
                    Global.Data.User.RaidIndex = raidTableInfo.Index;
                }
                Global.Data.User.RaidBegin = ack;
                // 레이드 참여 증가
                Global.Data.Guild.AddRaidJoinNum(Global.Data.User.GuildUUID);
                // The timer is stopped before the scene change so it does not keep running.
                Global.Manager.UI.Panel.CoroutineManager.Del("RaidPanel_Timer");

                Global.Manager.UI.Panel.LoadScene("Raid", false);
            }
            else
            {
                Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[] {
                Global.Manager.UI.Util.UIText("UI_ETC_140"),
                Global.Manager.UI.Util.UIText(result)});
                return;
            }
        });
    }

    /// <summary>
    /// Opens the practice info panel for the shown row, but only if IsPracticeStart allows it.
    /// </summary>
    void OnClickPraticeBtn()
    {
        if (IsPracticeStart() == false)
            return;

        Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.RAID_PRACTICEINFO_PANEL, new object[] { nowRaidIdx });
    }

    /// <summary>
    /// Public re-entry point. A given battle replaces the current attacker; null keeps the stored
    /// one. Then everything is redrawn, and the timer is registered again through SetData.
    /// </summary>
    public void ResetRaidScene(RaidBoss.Battle now = null)
    {
        // 이미 공격중인 사람이 있는 경우 그 사람의 currentBoss 정보 등록
        if (now != null)
        {
            raidBossInfo.now = now;
        }

        SetData();
    }

    /// <summary>
    /// The party panel gets the row index and the current raid state.
    /// </summary>
    void OnClickPartyEditBtn()
    {
        Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.RAID_PARTY_PANEL, new object[] { nowRaidIdx , raidBossInfo});
    }

    /// <summary>
    /// Moves one grade up or down while keeping the level. With no raid record the grade is forced
    /// to 1; otherwise it is capped at maxLv + 1. For example, with maxLv 1 and grade 2 shown,
    /// pressing up stays on grade 2.
    /// </summary>
    void OnClickGradeBtn(bool isPlus)
    {
        int nextGrade;
        if (isPlus == true)
            nextGrade = raidTableInfo.Raid_Grade + 1;
        else
            nextGrade = raidTableInfo.Raid_Grade - 1;

        if (raidBossInfo == null)
        {
            nextGrade = 1;
        }
        else
        {
            if (raidBossInfo.maxLv + 1 < nextGrade)
                nextGrade = raidBossInfo.maxLv + 1;
        }

        // If the target grade or level is missing, the row stays the same, but the panel is still
        // redrawn.
        if (Core.Utils.Singleton<Table.Manager>.Inst.GenData.GuildRaid.ContainsKey(nextGrade) &&
            Core.Utils.Singleton<Table.Manager>.Inst.GenData.GuildRaid[nextGrade].ContainsKey(raidTableInfo.Raid_Level))
        {
            raidTableInfo = Core.Utils.Singleton<Table.Manager>.Inst.GenData.GuildRaid[nextGrade][raidTableInfo.Raid_Level];
            nowRaidIdx = raidTableInfo.Index;
        }

        SetRaidInfo();
    }

    /// <summary>
    /// Moves one level within the current grade. A missing level leaves the row as it is.
    /// </summary>
    void OnClickLevelBtn(bool isNext)
    {
        int levelInfo;
        if (isNext == true)
            levelInfo = raidTableInfo.Raid_Level + 1;
        else
            levelInfo = raidTableInfo.Raid_Level - 1;

        if (Core.Utils.Singleton<Table.Manager>.Inst.GenData.GuildRaid[raidTableInfo.Raid_Grade].ContainsKey(levelInfo))
        {
            raidTableInfo = Core.Utils.Singleton<Table.Manager>.Inst.GenData.GuildRaid[raidTableInfo.Raid_Grade][levelInfo];
            nowRaidIdx = raidTableInfo.Index;
        }

        SetRaidInfo();
    }

    void OnClickInfoBtn()
    {
        Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.RAID_INFO_PANEL);
    }

    /// <summary>
    /// Each tap shows the next of the three speeches in turn and restarts the bubble timer. The
    /// open tween plays only if the bubble was hidden.
    /// </summary>
    void OnClickCharacter()
    {
        if (charBubbleOrder >= 3)
        {
            charBubbleOrder = 0;
        }

        string bubbleTxt = string.Empty;

        switch (charBubbleOrder)
        {
            case 0:
                bubbleTxt = raidTableInfo.Speech1;
                break;
            case 1:
                bubbleTxt = raidTableInfo.Speech2;
                break;
            case 2:
                bubbleTxt = raidTableInfo.Speech3;
                break;
            default:
                bubbleTxt = raidTableInfo.Speech1;
                break;
        }
        charBubbleOrder++;

        nodesGrp["LBBossBubble"].Label.text = bubbleTxt;

        showDeltaTime = showTime;
        if (nodesGrp["GOBubbleGrp"].GameObject.activeSelf == false)
        {
            nodesGrp["GOBubbleGrp"].GameObject.SetActive(true);

            if (tweenBubble == null)
            {
                tweenBubble = nodesGrp["GOBubbleGrp"].GameObject.GetComponent<UITweener>();
            }

            // Clearing onFinished removes the hide callback RunCharacterBubble adds before
            // reversing. Otherwise that callback would hide the bubble as soon as the open tween
            // finished.
            tweenBubble.onFinished.Clear();
            tweenBubble.PlayForward();
        }
    }

    /// <summary>
    /// Counts the bubble timer down each frame. On reaching zero, it plays the tween in reverse and
    /// hides the group when the tween finishes.
    /// </summary>
    void RunCharacterBubble()
    {
        if(showDeltaTime <= 0)
        {
            return;
        }

        showDeltaTime -= Time.deltaTime;
        if (showDeltaTime <= 0)
        {
            showDeltaTime = 0;

            // tweenBubble is only fetched when a tap finds the bubble hidden, so it can still be
            // null here.
            if (tweenBubble)
            {
                tweenBubble.onFinished.Clear();
                tweenBubble.onFinished.Add(new EventDelegate(() =>
                {
                    nodesGrp["GOBubbleGrp"].GameObject.SetActive(false);
                }));
                tweenBubble.PlayReverse();
            }
        }
    }

    /// <summary>
    /// LBTime is hidden first and shown again only on the paths below. With no raid record, it
    /// stays hidden.
    /// </summary>
    void SetRaidStartTime()
    {
        nodesGrp["LBTime"].GameObject.SetActive(false);
        if (raidBossInfo == null)
            return;

        if (raidBossInfo.raid == null || raidBossInfo.raid.state != 1)
        {
            // 레이드 진행중이 아님
            int openMaxCount = (int)Core.Utils.Singleton<TableConst>.Instance.Raid_Open_Count;
            // This test also passes when RaidOpenNum equals the maximum, so the countdown shows
            // even when no opens are left.
            int openRemainCount = raidBossInfo.RaidOpenNum;
            // 기회가 남은 경우
            if (openRemainCount <= openMaxCount)
            {
                nodesGrp["LBTime"].GameObject.SetActive(true);
                nodesGrp["LBTimeTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_RAID_26");

                // Counts down to the next local midnight, using DateTime.Now rather than
                // Global.Utils.Secs. For example, at 21:30 it shows 9000 seconds.
                System.DateTime tomorrow = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day).AddDays(1);

                System.TimeSpan remainTime = tomorrow - System.DateTime.Now; // 남은시간
                nodesGrp["LBTime"].Label.text = Global.Manager.UI.Util.ConvertSecToTimeTypeString((long)remainTime.TotalSeconds, 1);
            }
        }
        else
        {
            nodesGrp["LBTime"].GameObject.SetActive(true);
            long nowTime = Global.Utils.Secs();
            long openDate = raidBossInfo.raid.openDate;
            // While a raid is running, the label shows time elapsed since the raid opened, not
            // time remaining.
            long remainTime = nowTime - openDate;
            nodesGrp["LBTimeTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_RAID_28");
            nodesGrp["LBTime"].Label.text = Global.Manager.UI.Util.ConvertSecToTimeTypeString(remainTime, 1);
        }
    }

    /// <summary>
    /// The end button appears only for guild grades 1 and 2 during a running raid. While another
    /// player's attack is within Raid_Time, its disable overlay is shown.
    /// </summary>
    void SetRaidCancleBtn()
    {
        if (raidBossInfo == null || raidBossInfo.raid == null)
        {
            nodesGrp["GORaidEndBtn"].GameObject.SetActive(false);
            return;
        }
        if (myGuildInfo.grade != 1 && myGuildInfo.grade != 2)
        {
            // 레이드 종료 버튼은 없음
            nodesGrp["GORaidEndBtn"].GameObject.SetActive(false);
            return;
        }
        // 이미 리레이드가 열리지 않음
        if (raidBossInfo.raid.state != 1)
        {
            nodesGrp["GORaidEndBtn"].GameObject.SetActive(false);
            return;
        }

        // 아무도 공격하지 않고 있음
        if (raidBossInfo.now == null || string.IsNullOrEmpty(raidBossInfo.now.nick))
        {
            nodesGrp["GORaidEndBtn"].GameObject.SetActive(true);
            return;
        }
        // 누군가 공격중인 경우
        else
        {
            nodesGrp["GORaidEndBtn"].GameObject.SetActive(true);
            long nowTime = Global.Utils.Secs();
            long attackTime = raidBossInfo.now.ttl;
            long tempTime = nowTime - attackTime;

            float raidTime = Core.Utils.Singleton<TableConst>.Instance.Raid_Time;
            // Once Raid_Time has passed since ttl, the disable overlay is removed and the button
            // can be used.
            if ((long)raidTime < tempTime)
            {
                nodesGrp["SPRaidEndBtnDisable"].GameObject.SetActive(false);
                return;
            }
            else
            {
                nodesGrp["SPRaidEndBtnDisable"].GameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Runs until it is removed under "RaidPanel_Timer". Every half second it refreshes the time
    /// label, the alarm and message, and the end button.
    /// </summary>
    IEnumerator RaidTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);

            // An exception is logged and the loop goes on, so one failed tick does not stop the
            // timer. Any method after the one that threw is skipped for that tick.
            try
            {
                SetRaidStartTime();
                SetRaidNotice();
                SetRaidCancleBtn();
            }
            catch (System.Exception e)
            {
                Core.Utils.AppLogger.OnException(e, false);
            }
        }
    }

    /// <summary>
    /// Drives the bubble countdown, which needs per-frame Time.deltaTime rather than the
    /// half-second timer.
    /// </summary>
    void Update()
    {
        RunCharacterBubble();
    }
}
