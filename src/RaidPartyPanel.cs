/*
 * Lets the player place up to five main and five standby characters for one guild raid, then save
 * that party, start a raid battle or enter practice. Both picks are five-slot lists of character
 * ids, where 0 marks an empty slot. Every edit changes these lists, and RefreshItem then redraws
 * the slot widgets, list marks, counters and buttons from them. Before each request the lists are
 * packed to their non-zero ids and then rebuilt to five slots. Selection takes two taps through
 * selectPartyItem, and Update re-checks the battle alarm every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RaidPartyPanel : TSBasePanel
{
    /// <summary>
    /// Named child nodes of the panel, built on the first Init and reused when the panel is shown
    /// again.
    /// </summary>
    private Dictionary<string, App.UI.UnityNode> nodes;
    private EFUIWrapContent partyListWrap;
    /// <summary>
    /// Pool of 16 list entries created once; entries past the candidate count stay hidden.
    /// </summary>
    private List<GameObject> partyListPrefabs;
    private List<RaidPartyItem> mainSelectPartyPrefabs;
    private List<RaidPartyItem> subSelectPartyPrefabs;
    /// <summary>
    /// Character ids that may join this raid, rebuilt from the inventory on each Init.
    /// </summary>
    private List<int> partyListItems;
    /// <summary>
    /// After Init each list has exactly selectItemNum slots, with 0 meaning empty; other methods
    /// index slots 0 to 4 directly.
    /// </summary>
    private List<int> mainPartyLists;
    private List<int> subPartyLists;
    /// <summary>
    /// Character id picked by a first tap and waiting for a second tap; 0 means nothing is picked.
    /// </summary>
    private int selectPartyItem;
    private int nowRaidIdx;
    /// <summary>
    /// Optional server info. Init assigns it only when data has a second element, so otherwise it
    /// keeps the value from an earlier Init.
    /// </summary>
    private App.Net.RaidBossInfo.Ack raidBossInfo;
    private App.Net.Guild.Join myGuildInfo;
    private Table.Sheet.Guild_Raid.Item raidTableInfo;
    /// <summary>
    /// Slot count of each party list, used for list sizes, counters and widget counts.
    /// </summary>
    private const int selectItemNum = 5;

    /// <summary>
    /// Chooses the target list when AddSelectPartyList is given an explicit slot index.
    /// </summary>
    public enum ListType : int
    {
        Main = 0,
        Sub = 1,
    }

    public override void Init(App.Enum.UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);
        // nodes doubles as a first-run flag: lookups, the wrap callback and click bindings are set
        // up only once per panel instance.
        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);
            partyListWrap = nodes["GOCharGrid"].GameObject.GetComponent<EFUIWrapContent>();
            partyListWrap.onInitializeItem = PartyOnInitializeItem;
            partyListItems = new List<int>();
            SetClickEvent();
        }
        if (mainPartyLists == null)
        {
            mainPartyLists = new List<int>();
            subPartyLists = new List<int>();
        }
        // Resets both lists to five empty slots before copying the saved party, so slots beyond
        // the saved entries stay 0.
        mainPartyLists.Clear();
        subPartyLists.Clear();
        for (int i = 0; i < selectItemNum; i++)
        {
            mainPartyLists.Add(0);
            subPartyLists.Add(0);
        }

        // data[0] must be the raid table index; data[1], if present, must be the boss info reply.
        nowRaidIdx = (int)data[0];
        raidTableInfo = Core.Utils.Singleton<Table.Manager>.Inst.Data.pGuild_Raid.Items[nowRaidIdx];

        // Saved join and standBy ids fill the first slots in order; each saved list may hold at
        // most five ids, since the slots are fixed at five.
        if (Global.Data.User.RaidJoins.ContainsKey(nowRaidIdx))
        {
            for (int i = 0; i < Global.Data.User.RaidJoins[nowRaidIdx].join.Count; i++)
            {
                mainPartyLists[i] = Global.Data.User.RaidJoins[nowRaidIdx].join[i];
            }
            for (int i = 0; i < Global.Data.User.RaidJoins[nowRaidIdx].standBy.Count; i++)
            {
                subPartyLists[i] = Global.Data.User.RaidJoins[nowRaidIdx].standBy[i];
            }
        }

        List<App.Net.Guild.Join> joins = Global.Data.Guild.Data.joins;
        // Finds the player's guild by uuid; the battle checks later read RaidNum from it.
        myGuildInfo = joins.Find(x => x.uuid.Equals(Global.Data.User.GuildUUID));

        if (data.Length >= 2)
        {
            raidBossInfo = (App.Net.RaidBossInfo.Ack)data[1];
        }

        // Order matters here: the candidates and pooled entries must exist before the wrap is
        // sized, and the slot widgets must exist before SetSelectParty fills them.
        SetPartyListSetting();
        PartyListSortList();
        InitSelectParty();
        SetSelectParty();
        selectPartyItem = 0;
        SetRaidBattleStartBtn();
        SetPracticeBtn();
        SetPartyCountLabel();
        SetData();
    }

    /// <summary>
    /// Redraws everything derived from the two lists and drops any pending selection; call it after
    /// each change to mainPartyLists or subPartyLists.
    /// </summary>
    private void RefreshItem()
    {
        selectPartyItem = 0;
        PartyListSortList();
        SetSelectParty();
        for (int i = 0; i < partyListPrefabs.Count; i++)
        {
            // Lets each pooled entry update its mark against the new lists.
            partyListPrefabs[i].GetComponent<RaidPartyListItem>().SetMark();
        }
        SetPartyCountLabel();
        SetRaidBattleStartBtn();
        SetPracticeBtn();
    }

    /// <summary>
    /// Counts non-zero slots; for example, main [4,0,6,0,0] shows "2/5".
    /// </summary>
    private void SetPartyCountLabel()
    {
        int mainCount = 0;
        int subCount = 0;
        for (int i = 0; i < selectItemNum; i++)
        {
            if (mainPartyLists[i] != 0)
            {
                mainCount++;
            }
            if (subPartyLists[i] != 0)
            {
                subCount++;
            }
        }
        nodes["LBMainPartyNum"].Label.text = mainCount + "/" + selectItemNum;
        nodes["LBSubPartyNum"].Label.text = subCount + "/" + selectItemNum;
    }

    private void SetData()
    {
        nodes["LBTip"].Label.text = string.Format(Global.Manager.UI.Util.UIText("UI_RAID_25"), Core.Utils.Singleton<TableConst>.Instance.Raid_Char_Enter_Time);
        // Ranking is offered only when the reply carries a raid.
        if (raidBossInfo == null || raidBossInfo.raid == null)
        {
            nodes["GORankingBtn"].GameObject.SetActive(false);
        }
        else
        {
            nodes["GORankingBtn"].GameObject.SetActive(true);
        }
        SetBossInfo();
    }

    private void SetBossInfo()
    {
        nodes["SPBossIcon"].Sprite.spriteName = raidTableInfo.CharacterIcon;
        nodes["LBLevel"].Label.text = Global.Manager.UI.Util.UIText("UI_Character_004") + raidTableInfo.Raid_Grade.ToString();
        Table.Sheet.Monster.Item boss = Core.Utils.Singleton<Table.Manager>.Inst.Data.pMonster.Items[raidTableInfo.Boss_ID];
        nodes["LBBossName"].Label.text = boss.Name;
    }

    private void SetPartyListSetting()
    {
        SetPartyListItem();
        SetPartyList();
    }

    private void SetPartyListItem()
    {
        partyListItems.Clear();
        foreach (KeyValuePair<string, App.Net.Character> pair in Global.Data.User.CharacterInven)
        {
            App.Net.Character character = pair.Value;
            var characterTable = Core.Utils.Singleton<Table.Manager>.Inst.Data.pCharacter;
            // A character is left out only when the raid has Air_able 1 and the character table
            // lists it with ATK_Attribute 2. Ids missing from the table are kept, and under any
            // other Air_able value every owned character is listed.
            bool excludedAirAttacker = raidTableInfo.Air_able == 1
                && characterTable.Items.ContainsKey(character.idx)
                && characterTable.Items[character.idx].ATK_Attribute == 2;
            if (!excludedAirAttacker)
            {
                partyListItems.Add(character.idx);
            }
        }
    }

    private void SetPartyList()
    {
        // Runs only on the first Init; later Inits reuse the same 16 objects.
        if (partyListPrefabs == null)
        {
            partyListPrefabs = new List<GameObject>();
            for (int i = 0; i < 16; i++)
            {
                // The first entries get candidates and the rest are created hidden; for example,
                // 10 candidates give 10 shown and 6 hidden entries.
                if (partyListItems.Count > i)
                {
                    PartyListAllcatelon(partyListItems[i]);
                }
                else
                {
                    PartyListAllcatelon(0);
                }
            }
        }
    }

    /// <summary>
    /// Loads one list entry under the grid; a charIdx of 0 produces a hidden placeholder.
    /// </summary>
    private void PartyListAllcatelon(int charIdx)
    {
        GameObject itemObject = Global.Manager.Resource.LoadUiResource("UI/Raid/RaidPartyListItem", true);
        Global.Manager.UI.Util.SetChild(nodes["GOCharGrid"].GameObject, itemObject, -1);
        if (charIdx > 0)
        {
            RaidPartyListItem listItem = itemObject.GetComponent<RaidPartyListItem>();
            listItem.Init(charIdx);
            itemObject.SetActive(true);
        }
        else
        {
            itemObject.SetActive(false);
        }
        partyListPrefabs.Add(itemObject);
    }

    /// <summary>
    /// Wrap callback that binds a pooled entry to the candidate at realIndex, renames it to the
    /// character id, and hides entries past the end. A negative realIndex passes the count check
    /// and is read at its absolute value, so -2 reads entry 2.
    /// </summary>
    public void PartyOnInitializeItem(GameObject go, int warpIndex, int realIndex)
    {
        if (partyListItems.Count > realIndex)
        {
            int charIdx = partyListItems[Mathf.Abs(realIndex)];
            RaidPartyListItem listItem = go.GetComponent<RaidPartyListItem>();
            listItem.Init(charIdx);
            go.name = charIdx.ToString();
            go.SetActive(true);
        }
        else
        {
            go.SetActive(false);
        }
    }

    private void PartyListSortList()
    {
        // Limits the wrap to the candidate count and re-lays its entries.
        partyListWrap.SetMinMaxIndex(partyListItems.Count);
        partyListWrap.ResetClipping();
        partyListWrap.SortBasedOnScrollMovement();
    }

    /// <summary>
    /// Creates the five main and five standby slot widgets only once; each gets a 1-based slot
    /// number and starts empty.
    /// </summary>
    private void InitSelectParty()
    {
        if (mainSelectPartyPrefabs == null)
        {
            mainSelectPartyPrefabs = new List<RaidPartyItem>();
            for (int i = 0; i < selectItemNum; i++)
            {
                GameObject itemObject = Global.Manager.Resource.LoadUiResource("UI/Raid/RaidPartyItem", true);
                Global.Manager.UI.Util.SetChild(nodes["GOMainPartyItemGrid"].GameObject, itemObject, -1);
                RaidPartyItem partyItem = new RaidPartyItem(itemObject, i + 1, true);
                partyItem.Init(0);
                mainSelectPartyPrefabs.Add(partyItem);
            }
            nodes["GOMainPartyItemGrid"].GameObject.GetComponent<UIGrid>().Reposition();
        }
        if (subSelectPartyPrefabs == null)
        {
            subSelectPartyPrefabs = new List<RaidPartyItem>();
            for (int i = 0; i < selectItemNum; i++)
            {
                GameObject itemObject = Global.Manager.Resource.LoadUiResource("UI/Raid/RaidPartyItem", true);
                Global.Manager.UI.Util.SetChild(nodes["GOSubPartyItemGrid"].GameObject, itemObject, -1);
                RaidPartyItem partyItem = new RaidPartyItem(itemObject, i + 1);
                partyItem.Init(0);
                subSelectPartyPrefabs.Add(partyItem);
            }
            nodes["GOSubPartyItemGrid"].GameObject.GetComponent<UIGrid>().Reposition();
        }
    }

    private void SetSelectParty()
    {
        SetMainSelectParty();
        SetSubSelectParty();
    }

    private void SetMainSelectParty()
    {
        // Widget i shows mainPartyLists[i]; this relies on the list and the widget list both
        // having five entries.
        for (int i = 0; i < mainPartyLists.Count; i++)
        {
            mainSelectPartyPrefabs[i].Init(mainPartyLists[i]);
        }
    }

    private void SetSubSelectParty()
    {
        for (int i = 0; i < subPartyLists.Count; i++)
        {
            subSelectPartyPrefabs[i].Init(subPartyLists[i]);
        }
    }

    /// <summary>
    /// True when charIdx sits in any slot; passing 0 returns true whenever some slot is empty.
    /// </summary>
    public bool IsSelectItem(int charIdx)
    {
        for (int i = 0; i < mainPartyLists.Count; i++)
        {
            if (mainPartyLists[i] == charIdx)
            {
                return true;
            }
        }
        for (int i = 0; i < subPartyLists.Count; i++)
        {
            if (subPartyLists[i] == charIdx)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True only when all ten slots hold a non-zero id.
    /// </summary>
    public bool IsPartyListFull()
    {
        for (int i = 0; i < mainPartyLists.Count; i++)
        {
            if (mainPartyLists[i] == 0)
            {
                return false;
            }
        }
        for (int i = 0; i < subPartyLists.Count; i++)
        {
            if (subPartyLists[i] == 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// True only for an id in a main slot; a standby id or an absent id returns false either way.
    /// </summary>
    public bool IsMainParty(int charIdx)
    {
        for (int i = 0; i < mainPartyLists.Count; i++)
        {
            if (mainPartyLists[i] == charIdx)
            {
                return true;
            }
        }
        for (int i = 0; i < subPartyLists.Count; i++)
        {
            if (subPartyLists[i] == charIdx)
            {
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Gives the 1-based standby position, or 0 when absent; for example, sub [3,8,0,0,0] gives 2
    /// for id 8.
    /// </summary>
    public int GetSubPartyOrder(int charIdx)
    {
        for (int i = 0; i < subPartyLists.Count; i++)
        {
            if (subPartyLists[i] == charIdx)
            {
                return i + 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Clears every slot holding charIdx in both lists, duplicates included, then redraws.
    /// </summary>
    public void DeleteSelectPartyList(int charIdx)
    {
        for (int i = 0; i < mainPartyLists.Count; i++)
        {
            if (mainPartyLists[i] == charIdx)
            {
                mainPartyLists[i] = 0;
            }
        }
        for (int i = 0; i < subPartyLists.Count; i++)
        {
            if (subPartyLists[i] == charIdx)
            {
                subPartyLists[i] = 0;
            }
        }
        RefreshItem();
    }

    public void AddSelectPartyList(int charIdx, ListType type = ListType.Main, int addIndex = -1)
    {
        // With addIndex -1 the type is ignored. The id goes into the first empty main slot,
        // otherwise the first empty standby slot, and nothing changes when all ten are full.
        if (addIndex == -1)
        {
            for (int i = 0; i < mainPartyLists.Count; i++)
            {
                if (mainPartyLists[i] == 0)
                {
                    mainPartyLists[i] = charIdx;
                    SetMainSelectParty();
                    RefreshItem();
                    return;
                }
            }
            for (int i = 0; i < subPartyLists.Count; i++)
            {
                if (subPartyLists[i] == 0)
                {
                    subPartyLists[i] = charIdx;
                    SetSubSelectParty();
                    RefreshItem();
                    return;
                }
            }
            return;
        }

        // With an explicit index, the id is swapped into that slot of the chosen list.
        if (type == ListType.Main)
        {
            ChangeSelectPartyList(charIdx, mainPartyLists, addIndex);
        }
        if (type == ListType.Sub)
        {
            ChangeSelectPartyList(charIdx, subPartyLists, addIndex);
        }
        RefreshItem();
    }

    /// <summary>
    /// Swaps charIdx into selectList[addIndex], and the slot's old occupant moves to wherever
    /// charIdx was. For example, with main [7,...] and sub [9,...], moving 9 to main slot 0 reads
    /// 7, sets sub[0] to 7, then sets main[0] to 9. If charIdx was in no slot, the old occupant is
    /// dropped.
    /// </summary>
    private void ChangeSelectPartyList(int charIdx, List<int> selectList, int addIndex)
    {
        int replacedCharIdx = selectList[addIndex];
        for (int i = 0; i < mainPartyLists.Count; i++)
        {
            if (mainPartyLists[i] == charIdx)
            {
                mainPartyLists[i] = replacedCharIdx;
            }
        }
        for (int i = 0; i < subPartyLists.Count; i++)
        {
            if (subPartyLists[i] == charIdx)
            {
                subPartyLists[i] = replacedCharIdx;
            }
        }
        selectList[addIndex] = charIdx;
    }

    private bool IsBattleStart()
    {
        if (raidBossInfo == null || raidBossInfo.raid == null)
        {
            return false;
        }

        // bossStep is the number of bosses at zero HP or below, plus one; HPs "0", "0", "500" give
        // 3. Each value must parse as a long, or Convert throws.
        int bossStep = 1;
        foreach (KeyValuePair<string, string> pair in raidBossInfo.raid.boss)
        {
            long bossHp = Convert.ToInt64(pair.Value);
            if (bossHp <= 0L)
            {
                bossStep++;
            }
        }

        // Requires raid state 1 and a guild RaidNum below Raid_Battle_Count; otherwise the method
        // returns false.
        if (raidBossInfo.raid.state == 1 && myGuildInfo.RaidNum < Core.Utils.Singleton<TableConst>.Instance.Raid_Battle_Count)
        {
            if (raidBossInfo.now != null)
            {
                // A recorded battle blocks the start until Raid_Time has passed. With Raid_Time
                // 300.9, truncated to 300, an elapsed 299 is refused and 300 is allowed.
                long elapsed = Global.Utils.Secs() - raidBossInfo.now.ttl;
                float raidTime = Core.Utils.Singleton<TableConst>.Instance.Raid_Time;
                if ((long)raidTime > elapsed)
                {
                    return false;
                }
            }
            // Grades up to maxLv + 1 are open; with maxLv 2, Raid_Grade 3 passes and 4 fails.
            if (raidBossInfo.maxLv + 1 < raidTableInfo.Raid_Grade)
            {
                return false;
            }
            // Only the row whose Raid_Level equals bossStep can be started.
            if (bossStep != raidTableInfo.Raid_Level)
            {
                return false;
            }

            List<int> mainMembers = new List<int>();
            for (int i = 0; i < mainPartyLists.Count; i++)
            {
                if (mainPartyLists[i] != 0)
                {
                    mainMembers.Add(mainPartyLists[i]);
                }
            }
            // At least one non-zero main slot is required; standby members alone are not enough.
            return mainMembers.Count > 0;
        }
        return false;
    }

    /// <summary>
    /// Applies the same gates as IsBattleStart, except for the battle count, the running-battle
    /// wait and the boss step.
    /// </summary>
    private bool IsPracticeStart()
    {
        if (raidBossInfo == null || raidBossInfo.raid == null)
        {
            return false;
        }
        if (raidBossInfo.raid.state != 1)
        {
            return false;
        }
        if (raidBossInfo.maxLv + 1 < raidTableInfo.Raid_Grade)
        {
            return false;
        }

        List<int> mainMembers = new List<int>();
        for (int i = 0; i < mainPartyLists.Count; i++)
        {
            if (mainPartyLists[i] != 0)
            {
                mainMembers.Add(mainPartyLists[i]);
            }
        }
        return mainMembers.Count > 0;
    }

    private void SetRaidBattleStartBtn()
    {
        // The deactivate overlay shows whenever IsBattleStart is false.
        if (IsBattleStart())
        {
            nodes["SPRaidBattleBtnDeactivate"].GameObject.SetActive(false);
        }
        else
        {
            nodes["SPRaidBattleBtnDeactivate"].GameObject.SetActive(true);
        }
        int usedCount = myGuildInfo.RaidNum;
        int maxCount = (int)Core.Utils.Singleton<TableConst>.Instance.Raid_Battle_Count;
        // The remaining count is clamped at 0; RaidNum 5 with a count of 3 shows "( 0/3 )".
        int remainCount = maxCount - usedCount;
        if (remainCount < 0)
        {
            remainCount = 0;
        }
        nodes["LBRaidBattleBtn"].Label.text = Global.Manager.UI.Util.UIText("UI_RAID_12") + "( " + remainCount + "/" + maxCount + " )";
    }

    private void SetPracticeBtn()
    {
        nodes["SPPracticeBtnDeactivate"].GameObject.SetActive(!IsPracticeStart());
    }

    /// <summary>
    /// Runs every frame from Update; with no raid or no recorded battle, the alarm stays hidden.
    /// </summary>
    private void SetRaidAlarm()
    {
        if (raidBossInfo == null || raidBossInfo.raid == null)
        {
            nodes["GOAlarmGrp"].GameObject.SetActive(false);
            return;
        }
        if (raidBossInfo.now == null)
        {
            nodes["GOAlarmGrp"].GameObject.SetActive(false);
            return;
        }

        long elapsed = Global.Utils.Secs() - raidBossInfo.now.ttl;
        float raidTime = Core.Utils.Singleton<TableConst>.Instance.Raid_Time;
        // Once Raid_Time has passed, both the alarm and the deactivate overlay are hidden,
        // overriding what SetRaidBattleStartBtn set.
        if ((long)raidTime < elapsed)
        {
            nodes["GOAlarmGrp"].GameObject.SetActive(false);
            nodes["SPRaidBattleBtnDeactivate"].GameObject.SetActive(false);
        }
        else
        {
            // Within Raid_Time, this early return makes showing the alarm, the overlay and the
            // text happen once per appearance rather than every frame.
            if (nodes["GOAlarmGrp"].GameObject.activeSelf)
            {
                return;
            }
            nodes["GOAlarmGrp"].GameObject.SetActive(true);
            nodes["SPRaidBattleBtnDeactivate"].GameObject.SetActive(true);
            nodes["LBRaidAlarm"].Label.text = string.Format(Global.Manager.UI.Util.UIText("UI_RAID_13"), raidBossInfo.now.nick);
        }
    }

    /// <summary>
    /// Each handler list is cleared before the add, so a repeated call still binds each button
    /// once.
    /// </summary>
    private void SetClickEvent()
    {
        nodes["GOCloseBtn"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodes["GOCloseBtn"].GameObject.GetComponent<UIButton>().onClick, OnClickCloseBtn);
        nodes["GOPartyEditBtn"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodes["GOPartyEditBtn"].GameObject.GetComponent<UIButton>().onClick, OnClickSaveBtn);
        nodes["GORaidBattleBtn"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodes["GORaidBattleBtn"].GameObject.GetComponent<UIButton>().onClick, OnClickBattleStartBtn);
        nodes["GORankingBtn"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodes["GORankingBtn"].GameObject.GetComponent<UIButton>().onClick, OnClickRankBtn);
        nodes["GOPracticeBtn"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodes["GOPracticeBtn"].GameObject.GetComponent<UIButton>().onClick, OnClickPraticeBtn);
        nodes["GOInfoBtn"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodes["GOInfoBtn"].GameObject.GetComponent<UIButton>().onClick, OnClickInfoBtn);
    }

    private void OnClickCloseBtn()
    {
        EndPanel();
    }

    private void OnClickRankBtn()
    {
        Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.RAID_DAMAGE_RANK_PANEL);
    }

    /// <summary>
    /// Replaces both lists with their non-zero ids in order, so main [0,4,0,6,0] becomes [4,6].
    /// Always follow it with RestorePartyLists, since the other methods index five slots.
    /// </summary>
    private void RemoveEmptyItem()
    {
        List<int> mainMembers = new List<int>();
        for (int i = 0; i < mainPartyLists.Count; i++)
        {
            if (mainPartyLists[i] != 0)
            {
                mainMembers.Add(mainPartyLists[i]);
            }
        }
        List<int> subMembers = new List<int>();
        for (int i = 0; i < subPartyLists.Count; i++)
        {
            if (subPartyLists[i] != 0)
            {
                subMembers.Add(subPartyLists[i]);
            }
        }
        mainPartyLists = mainMembers;
        subPartyLists = subMembers;
    }

    /// <summary>
    /// Copies the packed lists into new objects and pads them to five. The lists handed to a
    /// request are then no longer the panel's, and later edits leave them alone. [4,6] becomes
    /// [4,6,0,0,0], so gaps move to the end.
    /// </summary>
    private void RestorePartyLists()
    {
        mainPartyLists = new List<int>(mainPartyLists);
        subPartyLists = new List<int>(subPartyLists);
        while (mainPartyLists.Count < selectItemNum) mainPartyLists.Add(0);
        while (subPartyLists.Count < selectItemNum) subPartyLists.Add(0);
        SetSelectParty();
    }

    /// <summary>
    /// Sends the packed party as join and standBy, along with the raid grade and boss id;
    /// RaidTeamSaveAck handles the reply.
    /// </summary>
    private void OnClickSaveBtn()
    {
        RemoveEmptyItem();
        App.Net.RaidBossTeam.Req bossTeam = new App.Net.RaidBossTeam.Req();
        bossTeam.idx = raidTableInfo.Raid_Grade;
        bossTeam.boss = raidTableInfo.Boss_ID;
        bossTeam.team.join = mainPartyLists;
        bossTeam.team.standBy = subPartyLists;
        RestorePartyLists();
        Core.Utils.Singleton<App.Net.ApiTrans>.Inst.Push(bossTeam, (string result, string reply, App.Net.ReqBase reqBase) =>
        {
            RaidTeamSaveAck(result, reply, bossTeam);
        });
    }

    /// <summary>
    /// On "success" the party is stored locally, the raid panel is reset and this panel closes.
    /// Otherwise result is used as a text key for the error popup.
    /// </summary>
    private void RaidTeamSaveAck(string result, string reply, App.Net.RaidBossTeam.Req bossTeam)
    {
        if (result == "success")
        {
            SaveGlobalRaidJoins(raidTableInfo.Index, bossTeam.team);
            RaidPanel raidPanel = Global.Manager.UI.Panel.loadedPanel[App.Enum.UI_PANEL.RAID_PANEL].GetComponent<RaidPanel>();
            if (raidPanel)
            {
                raidPanel.ResetRaidScene(null);
            }
            EndPanel();
        }
        else
        {
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[] { Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText(result) });
        }
    }

    /// <summary>
    /// Creates the entry for index if it is missing, then makes its join and standBy hold team's
    /// ids in order.
    /// </summary>
    private void SaveGlobalRaidJoins(int index, App.Net.Account.RaidJoin team)
    {
        if (!Global.Data.User.RaidJoins.ContainsKey(index))
        {
            Global.Data.User.RaidJoins.Add(index, new App.Net.Account.RaidJoin());
        }

        App.Net.Account.RaidJoin savedJoin = Global.Data.User.RaidJoins[index];
        savedJoin.join.Clear();
        for (int i = 0; i < team.join.Count; i++)
        {
            if (savedJoin.join.Count > i)
            {
                savedJoin.join[i] = team.join[i];
            }
            else
            {
                savedJoin.join.Add(team.join[i]);
            }
        }
        savedJoin.standBy.Clear();
        for (int i = 0; i < team.standBy.Count; i++)
        {
            if (savedJoin.standBy.Count > i)
            {
                savedJoin.standBy[i] = team.standBy[i];
            }
            else
            {
                savedJoin.standBy.Add(team.standBy[i]);
            }
        }
    }

    /// <summary>
    /// Repeats the start checks before sending anything.
    /// </summary>
    private void OnClickBattleStartBtn()
    {
        if (raidBossInfo == null)
        {
            return;
        }
        if (!IsBattleStart())
        {
            return;
        }

        RemoveEmptyItem();
        App.Net.RaidBossBegin.Req bossBegin = new App.Net.RaidBossBegin.Req();
        bossBegin.idx = raidTableInfo.Raid_Grade;
        bossBegin.team = new App.Net.Account.RaidJoin();
        bossBegin.team.join = mainPartyLists;
        bossBegin.team.standBy = subPartyLists;
        RestorePartyLists();
        Core.Utils.Singleton<App.Net.ApiTrans>.Inst.Push(bossBegin, (string result, string reply, App.Net.ReqBase reqBase) =>
        {
            if (result == "success")
            {
                App.Net.RaidBossBegin.Ack beginAck = Core.Utils.NJson.Decode<App.Net.RaidBossBegin.Ack>(reply);
                // If the reply has a battle, it is stored as the current one, the alarm is
                // refreshed and the raid panel is reset with it, and this panel stays open.
                // Without one, the party is saved and the Raid scene loads with the reply as
                // RaidBegin.
                if (beginAck.battle != null)
                {
                    raidBossInfo.now = beginAck.battle;
                    SetRaidAlarm();
                    RaidPanel raidPanel = Global.Manager.UI.Panel.loadedPanel[App.Enum.UI_PANEL.RAID_PANEL].GetComponent<RaidPanel>();
                    if (raidPanel)
                    {
                        raidPanel.ResetRaidScene(beginAck.battle);
                    }
                    return;
                }
                SaveGlobalRaidJoins(raidTableInfo.Index, bossBegin.team);
                Global.Data.User.RaidIndex = raidTableInfo.Index;
                Global.Data.User.RaidBegin = beginAck;
                Global.Manager.UI.Panel.LoadScene("Raid", false);
            }
            else
            {
                Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[] { Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText(result) });
            }
        });
    }

    private void OnClickPraticeBtn()
    {
        if (!IsPracticeStart())
        {
            return;
        }
        // Opens the practice info panel with this raid index and GoPraticeMode as its confirm
        // action.
        Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.RAID_PRACTICEINFO_PANEL, new object[] { nowRaidIdx, new Action(GoPraticeMode) });
    }

    /// <summary>
    /// Saves the party as OnClickSaveBtn does. In the callback, after RaidTeamSaveAck has handled
    /// the reply, it sets a RaidBegin with practice 1 and the boss id and loads the Raid scene
    /// whatever the result was.
    /// </summary>
    public void GoPraticeMode()
    {
        if (!IsPracticeStart())
        {
            return;
        }

        RemoveEmptyItem();
        App.Net.RaidBossTeam.Req bossTeam = new App.Net.RaidBossTeam.Req();
        bossTeam.idx = raidTableInfo.Raid_Grade;
        bossTeam.boss = raidTableInfo.Boss_ID;
        bossTeam.team.join = mainPartyLists;
        bossTeam.team.standBy = subPartyLists;
        RestorePartyLists();
        Core.Utils.Singleton<App.Net.ApiTrans>.Inst.Push(bossTeam, (string result, string reply, App.Net.ReqBase reqBase) =>
        {
            RaidTeamSaveAck(result, reply, bossTeam);
            App.Net.RaidBossBegin.Ack practiceBegin = new App.Net.RaidBossBegin.Ack();
            practiceBegin.boss = raidTableInfo.Boss_ID;
            practiceBegin.practice = 1;
            Global.Data.User.RaidBegin = practiceBegin;
            Global.Data.User.RaidIndex = raidTableInfo.Index;
            Global.Manager.UI.Panel.LoadScene("Raid", false);
        });
    }

    private void OnClickInfoBtn()
    {
        Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.RAID_INFO_PANEL);
    }

    public bool IsHaveSelect()
    {
        return selectPartyItem != 0;
    }

    /// <summary>
    /// Two-tap selection: the first tap stores the id and returns true. A second tap on the same id
    /// removes it from the party, and a tap on another id swaps the two; both clear the selection
    /// and return false.
    /// </summary>
    public bool SetSelectPartyItem(int selectPartyCharIdx)
    {
        if (selectPartyItem == 0)
        {
            selectPartyItem = selectPartyCharIdx;
            return true;
        }
        if (selectPartyItem == selectPartyCharIdx)
        {
            DeleteSelectPartyList(selectPartyCharIdx);
        }
        else
        {
            ChangeSelectPartyList(selectPartyCharIdx);
        }
        RefreshItem();
        return false;
    }

    /// <summary>
    /// Swaps the picked id into slot partyIndex of the main or standby list.
    /// </summary>
    public void ChangeSelectPartyItem(bool isMain, int partyIndex)
    {
        AddSelectPartyList(selectPartyItem, isMain ? ListType.Main : ListType.Sub, partyIndex);
    }

    /// <summary>
    /// Swaps the picked id and changeCharIdx between their slots. Standby matches are checked after
    /// main ones, so a standby hit wins. An id found in neither list falls back to the defaults,
    /// standby slot 0.
    /// </summary>
    public void ChangeSelectPartyList(int changeCharIdx)
    {
        bool selectedInMain = false;
        int selectedIndex = 0;
        bool changeInMain = false;
        int changeIndex = 0;
        for (int i = 0; i < mainPartyLists.Count; i++)
        {
            if (mainPartyLists[i] == selectPartyItem)
            {
                selectedInMain = true;
                selectedIndex = i;
            }
            if (mainPartyLists[i] == changeCharIdx)
            {
                changeInMain = true;
                changeIndex = i;
            }
        }
        for (int i = 0; i < subPartyLists.Count; i++)
        {
            if (subPartyLists[i] == selectPartyItem)
            {
                selectedInMain = false;
                selectedIndex = i;
            }
            if (subPartyLists[i] == changeCharIdx)
            {
                changeInMain = false;
                changeIndex = i;
            }
        }

        if (selectedInMain)
        {
            mainPartyLists[selectedIndex] = changeCharIdx;
        }
        else
        {
            subPartyLists[selectedIndex] = changeCharIdx;
        }
        if (changeInMain)
        {
            mainPartyLists[changeIndex] = selectPartyItem;
        }
        else
        {
            subPartyLists[changeIndex] = selectPartyItem;
        }
        // Clears the selection; callers redraw with RefreshItem.
        selectPartyItem = 0;
    }

    /// <summary>
    /// Runs each frame so the alarm follows the running battle's time.
    /// </summary>
    private void Update()
    {
        SetRaidAlarm();
    }
}
