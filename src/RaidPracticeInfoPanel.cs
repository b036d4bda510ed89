/*
 * Shows one raid's boss before practice and starts practice on confirm. Init reads the raid index
 * and an optional confirm action from data, fills the boss name, stage text and HP bar, and binds
 * the two buttons. When an action was given, such as RaidPartyPanel's party-saving practice entry,
 * confirm runs it. Otherwise confirm builds a practice RaidBegin itself and loads the Raid scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RaidPracticeInfoPanel : TSBasePanel
{
    private Dictionary<string, App.UI.UnityNode> nodes;
    private int nowRaidIdx;
    private Table.Sheet.Guild_Raid.Item raidTableInfo;
    private Action actionSaveParty;

    public override void Init(App.Enum.UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);
        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);
        }
        nowRaidIdx = (int)data[0];
        // Reset on each Init so that an action from an earlier opening cannot fire.
        actionSaveParty = null;
        if (data.Length > 1)
        {
            actionSaveParty = (Action)data[1];
        }
        raidTableInfo = Core.Utils.Singleton<Table.Manager>.Inst.Data.pGuild_Raid.Items[nowRaidIdx];
        SetData();
        SetClickEvent();
    }

    private void SetData()
    {
        Table.Sheet.Monster.Item boss = Core.Utils.Singleton<Table.Manager>.Inst.Data.pMonster.Items[raidTableInfo.Boss_ID];
        nodes["SPBossIcon"].Sprite.spriteName = raidTableInfo.CharacterIcon;
        nodes["LBBossName"].Label.text = Global.Manager.UI.Util.UIText("UI_Character_004") + raidTableInfo.Raid_Level + " " + boss.Name;

        string bossNumText;
        // Raid_Level 1 to 3 each have their own text; any other value uses the fourth.
        switch (raidTableInfo.Raid_Level)
        {
            case 1:
                bossNumText = Global.Manager.UI.Util.UIText("UI_RAID_05");
                break;
            case 2:
                bossNumText = Global.Manager.UI.Util.UIText("UI_RAID_06");
                break;
            case 3:
                bossNumText = Global.Manager.UI.Util.UIText("UI_RAID_07");
                break;
            default:
                bossNumText = Global.Manager.UI.Util.UIText("UI_RAID_08");
                break;
        }
        nodes["LBBossNum"].Label.text = bossNumText;

        UISlider hpSlider = nodes["GOBossHP"].GameObject.GetComponent<UISlider>();
        // Current HP is built from this same max, so the ratio is 1 and the bar shows full. HP
        // 1000 with HP_Rate 1.5 gives 1500 and "(100.00%)", and the clamp keeps the slider at 1 or
        // below.
        double maxHp = (double)boss.HP * (double)raidTableInfo.HP_Rate;
        Core.BigInt.BigInteger currentHp = (Core.BigInt.BigInteger)maxHp;
        double hpRate = (currentHp / (Core.BigInt.BigInteger)maxHp).ToFloat();
        if (hpRate > 1d)
        {
            hpRate = 1d;
        }
        nodes["LBHPNum"].Label.text = new Core.BigInt.BigInteger(currentHp).ToDisplay(false) + " (" + (hpRate * 100d).ToString("0.00") + "%)";
        hpSlider.value = (float)hpRate;
    }

    private void SetClickEvent()
    {
        nodes["GOQuitBtnGrp"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodes["GOQuitBtnGrp"].GameObject.GetComponent<UIButton>().onClick, OnClickCloseBtn);
        nodes["GOStartRaidBtn"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodes["GOStartRaidBtn"].GameObject.GetComponent<UIButton>().onClick, OnClickConfirmBtn);
    }

    private void OnClickCloseBtn()
    {
        EndPanel();
    }

    private void OnClickConfirmBtn()
    {
        // With an action, confirm only runs it; this panel does not close itself here.
        if (actionSaveParty != null)
        {
            actionSaveParty();
            return;
        }
        // Without an action no party is saved, and practice starts straight from the table's boss
        // id.
        App.Net.RaidBossBegin.Ack practiceBegin = new App.Net.RaidBossBegin.Ack();
        practiceBegin.boss = raidTableInfo.Boss_ID;
        practiceBegin.practice = 1;
        Global.Data.User.RaidBegin = practiceBegin;
        Global.Data.User.RaidIndex = raidTableInfo.Index;
        Global.Manager.UI.Panel.LoadScene("Raid", false);
    }
}
