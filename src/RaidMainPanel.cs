/*
 * Drives the raid battle display. Init resolves the current raid row and its boss from the tables,
 * computes the boss's maximum HP and fills the account, party and boss widgets. It then starts a
 * coroutine that every 0.1 seconds refreshes the rage gauges, timer and boss HP from the running
 * raid battle. The party area uses ten pooled slots: stand-by members are filled first and
 * main-party members after them. SetDeadPC and SetBattleEnterPc pass battle events on to every
 * slot.
 */
#region

using Core.BigInt;
using Core.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using static Table.Sheet.Guild_Raid;
using static Table.Sheet.Monster;
using UnityEngine;

#endregion

public class RaidMainPanel : BasePanel
{
    private Dictionary<string, App.UI.UnityNode> nodes;
    private List<GameObject> charItem;

    private GameObject gameSpd;
    public GameObject leftAnchorPivotObject;

    private Table.Sheet.Guild_Raid.Item raidTableInfo;
    private double bossHpMaxValue;

    private int nowRaidIdx;
    private int gageMax;

    public override void Init(App.Enum.UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);

        // The node lookup, slot list and speed button are built only on the first Init.
        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);

            charItem = new List<GameObject>();

            SetBasePrefab();
        }

        // This is the number of rage gauges SetRageInfo walks. Nodes SPCharingFront_n and
        // SPCharingIcon_n must exist for each n up to it.
        gageMax = (int)Singleton<TableConst>.Instance.Raid_Rage_Count;

        // The timer coroutine is registered under a fixed key with the panel coroutine manager,
        // and its loop never ends on its own.
        Global.Manager.UI.Panel.CoroutineManager.Add("RaidMainPanel_Timer", RaidTimer());

        nowRaidIdx = Global.Data.User.RaidIndex;
        raidTableInfo = Singleton<Table.Manager>.Inst.Data.pGuild_Raid.Items[nowRaidIdx];

        var bossTableInfo = Singleton<Table.Manager>.Inst.Data.pMonster.Items[raidTableInfo.Boss_ID];
        // Maximum HP is the monster's base HP times the raid's HP rate, as a double; for example,
        // HP 5000 with rate 2 gives 10000.
        bossHpMaxValue = (double)bossTableInfo.HP * (double)raidTableInfo.HP_Rate;

        SetData();
        SetScreenResolution(leftAnchorPivotObject);
    }


    protected override void SetBasePrefab()
    {
        base.SetBasePrefab();

        var tr = nodes["GOGameSpdGrp"].transform;
        gameSpd = Global.Manager.Resource.LoadUiResource("UI/Button/GameSpd");
        Global.Manager.UI.Util.SetChild(tr.gameObject, gameSpd);
    }


    private void SetData()
    {
        SetAccountInfo();
        SetPartyPrefabItem();
        SetAccountInfo();
        UpdateGameSpdIcon();
        SetBossInfo();
    }


    private void SetAccountInfo()
    {
        nodes["SPAccountIcon"].Sprite.spriteName = Global.Manager.UI.Data.GetAccountIcon();
        nodes["SPAccountBg"].Sprite.spriteName = Global.Manager.UI.Data.GetAccountBg();
        nodes["LBPartyLv"].Label.text = Global.Data.User.PartyLv.ToString();
    }
    
    
    public void UpdateGameSpdIcon()
    {
        gameSpd.GetComponent<GameSpdBtn>().ResetGameSpeed();
    }


    private void SetBossInfo()
    {
        var bossTableInfo = Singleton<Table.Manager>.Inst.Data.pMonster.Items[raidTableInfo.Boss_ID];
        nodes["LBBossName"].Label.text = bossTableInfo.Name;
        nodes["SPBossIcon"].Sprite.spriteName = raidTableInfo.CharacterIcon;
        
        string bossGradeTableText = string.Empty;
        // The raid level is read as a mob grade. Normal, Elite and Unique each get their own text,
        // and every other value shares one.
        switch((Mob.MobGrade)raidTableInfo.Raid_Level)
        {
            case Mob.MobGrade.Normal:
                bossGradeTableText = Global.Manager.UI.Util.UIText("UI_RAID_05");
                break;
            case Mob.MobGrade.Elite:
                bossGradeTableText = Global.Manager.UI.Util.UIText("UI_RAID_06");
                break;
            case Mob.MobGrade.Unique:
                bossGradeTableText = Global.Manager.UI.Util.UIText("UI_RAID_07");
                break;
            default:
                bossGradeTableText = Global.Manager.UI.Util.UIText("UI_RAID_08");
                break;
        }
        
        nodes["LBBossNum"].Label.text = bossGradeTableText;
        
        SetBossHp();
    }


    private void SetBossHp()
    {
        var nowState = (App.Game.Raid)Global.Manager.Battle.Now;
        // Outside the battle state the HP widgets are left untouched.
        if (nowState.State != App.Enum.STAGE_STATE.BATTLE) return;

        var maxBossHpValue = new BigInteger(bossHpMaxValue);
        var nowHpValue = nowState.GetBossHp();
        var hpMaxValue = bossHpMaxValue;
        // Current HP is parsed from its string form with the invariant culture so the ratio can be
        // computed in doubles; for example, 2500 of 10000 sets the slider to 0.25 and shows 25.00
        // %.
        var nowHpConvert = System.Convert.ToDouble(nowHpValue.ToString(), System.Globalization.CultureInfo.InvariantCulture);
        var bossSliderVaule = nowHpConvert / hpMaxValue;

        nodes["GOBossHP"].GameObject.GetComponent<UISlider>().value = (float)bossSliderVaule;

        var hpPercentText = (bossSliderVaule * 100).ToString("0.00");
        nodes["LBHPNum"].Label.text = nowHpValue.ToDisplay() + " / " + maxBossHpValue.ToDisplay() + " ( " + hpPercentText + " % )";
    }


    private void SetPartyPrefabItem()
    {
        var partyMaxCount = 10;

        // Ten slots are created on the first call only; later calls reuse them.
        if (charItem.Count < partyMaxCount)
            for (var i = 0; i < partyMaxCount; i++)
            {
                var item = Global.Manager.Resource.LoadUiResource("UI/Raid/RaidCharItem");
                Global.Manager.UI.Util.SetChild(nodes["GOPartyGrp"].GameObject, item);

                charItem.Add(item);
            }

        // Stand-by members must be placed first, because the main party starts at the slot after
        // the last stand-by member.
        SetSubPartyItem();
        SetMainPartyItem();

        var joinsCount = Global.Data.User.RaidJoins[raidTableInfo.Index].join.Count + Global.Data.User.RaidJoins[raidTableInfo.Index].standBy.Count;
        // Slots beyond the stand-by plus main counts are hidden; for example, three stand-by and
        // five main members hide slots 8 and 9.
        for (var i = joinsCount; i < charItem.Count; ++i) charItem[i].SetActive(false);

        nodes["GOPartyGrp"].Grid.Reposition();
    }


    public void SetDeadPC(int charIdx)
    {
        for (var i = 0; i < charItem.Count; ++i)
        {
            var item = charItem[i].GetComponent<RaidCharItem>();
            if (item) item.DeadPc(charIdx);
        }
    }
    
    
    public void SetBattleEnterPc(int charIdx)
    {
        for (var i = 0; i < charItem.Count; ++i)
        {
            var item = charItem[i].GetComponent<RaidCharItem>();
            if (item) item.BattleEnterPC(charIdx);
        }
    }


    private void SetMainPartyItem()
    {
        var enumerator = Global.Manager.UI.Data.SortedCharInven.GetEnumerator();

        // Main members appear in the inventory's sorted order, not in the join list's order.
        var joinIdxList = Global.Data.User.RaidJoins[raidTableInfo.Index].join;
        var listIdx = Global.Data.User.RaidJoins[raidTableInfo.Index].standBy.Count;
        while (enumerator.MoveNext())
        {
            var inputIdx = enumerator.Current;
            if (inputIdx == 0) continue;

            var findRes = joinIdxList.Find(x => x == inputIdx);
            // A zero from Find means the unit is not in the join list, so it gets no slot.
            if (findRes == 0) continue;

            var item = charItem[listIdx].GetComponent<RaidCharItem>();
            item.Init(Global.Manager.UI.Data.Unit[inputIdx], true);
            charItem[listIdx].name = (inputIdx).ToString();

            ++listIdx;
        }
    }


    private void SetSubPartyItem()
    {
        var subPartyIdxList = Global.Data.User.RaidJoins[raidTableInfo.Index].standBy;
        // The stand-by list is read from its end, so slot i gets the entry at count-1-i together
        // with order number count-i. For example, [7, 9] puts 9 in slot 0 as number 2 and 7 in
        // slot 1 as number 1.
        var sortIndex = subPartyIdxList.Count - 1;
        for (var i = 0; i < subPartyIdxList.Count; ++i)
        {
            var inputIdx = subPartyIdxList[sortIndex];
            
            try
            {
                var item = charItem[i].GetComponent<RaidCharItem>();

                if (inputIdx == 0)
                {
                    --sortIndex;
                    continue;
                }
                item.Init(Global.Manager.UI.Data.Unit[inputIdx], false, sortIndex + 1);

                charItem[sortIndex].name = inputIdx.ToString();
                --sortIndex;
            }
            catch (Exception ex)
            {
                // A failing slot is logged with its index and the whole stand-by list, and the
                // loop moves on to the next slot.
                DebugX.LogWarning($"SetSubPartyItem. idx:{inputIdx}, json:{NJson.Encode(subPartyIdxList)}, ex:{ex.Message}");
            }
        }
    }


    private void SetTimer()
    {
        if (nodes == null) return;

        var remainTimeOver = (App.Game.Raid)Global.Manager.Battle.Now;
        // Remaining time is truncated to a whole number before formatting.
        nodes["LBTimer"].Label.text = Global.Manager.UI.Util.ConvetSecToTimeString((long)remainTimeOver.RemainTime);
    }


    private void SetRageInfo(int count, float RageGuage)
    {
        // Gauges up to count are full with their icon shown, the next gauge is filled by RageGuage
        // read as a percentage, and the rest are empty. For example, count 1 and gauge 40 with
        // three gauges gives fills of 1, 0.4 and 0.
        for (var i = 1; i <= gageMax; ++i)
        {
            var gageFront = "SPCharingFront_" + i;
            var gageIcon = "SPCharingIcon_" + i;

            if (i <= count)
            {
                nodes[gageFront].Sprite.fillAmount = 1;
                nodes[gageIcon].GameObject.SetActive(true);
            }
            else
            {
                nodes[gageIcon].GameObject.SetActive(false);
                nodes[gageFront].Sprite.fillAmount = 0;
                if (i == count + 1) nodes[gageFront].Sprite.fillAmount = RageGuage / 100;
            }
        }
    }


    private IEnumerator RaidTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);

            // Exceptions are logged inside the loop, so one failed refresh does not stop later
            // ticks.
            try
            {
                if (Global.Manager.Battle.Now != null)
                {
                    if (Global.Manager.Battle.Now != null)
                    {
                        SetRageInfo(Global.Manager.Battle.Now.RageCount, Global.Manager.Battle.Now.RageGuage);
                    }

                    SetTimer();
                    SetBossHp();
                }
            }
            catch (Exception e)
            {
                AppLogger.OnException(e);
            }
        }
    }
}
