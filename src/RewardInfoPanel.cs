/*
 * Shows what an inbox accept granted. Init takes the InBox and the InBoxAccept.Ack from data[0]
 * and data[1], caches nodes and the close handler once, and redraws. The title depends on the box
 * category, and the body is one line per reward, each built by BoradcostInfo as NGUI-tagged text
 * ending in " x count", with a grade color tag and grade name for weapons.
 */
using System;
using System.Collections.Generic;
using Core.Utils;
using UnityEngine;
using App.Net;
using Table;
using App.UI;
using App.Enum;

public class RewardInfoPanel : TSBasePanel 
{
	private System.Collections.Generic.Dictionary<string, App.UI.UnityNode> nodes;
	private App.Net.InBoxAccept.Ack rewardInfo;
    private App.Net.InBox box;

	public override void Init(App.Enum.UI_PANEL panel, object[] data)
	{
		base.Init(panel, data);

        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);
            SetEvent();
        }

        // The order matches what PostItem.InboxReq passes: the box, then the reply.
        this.box = (App.Net.InBox)data[0];
        this.rewardInfo = (App.Net.InBoxAccept.Ack)data[1];
		SetData ();
    }

	private void SetData()
	{
		SetTitle();
		SetRewardInfo();
	}

	private void SetTitle()
	{
        // Category 7 gets its own title and description; every other category gets a common title
        // and an empty description.
        if (this.box.category == 7)
        {
            nodes["LBTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_ETC_191");
            nodes["LBDesc"].Label.text = Global.Manager.UI.Util.UIText("UI_ETC_192");
        }
        else
        {
            nodes["LBTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_ETC_010");
            nodes["LBDesc"].Label.text = string.Empty;
        }
	}

    private void SetEvent()
    {
        UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
    }

	private void SetRewardInfo()
	{
        var reward = string.Empty;

		// rewardList is read without a null check, so the reply must carry a list; an empty list
		// leaves the label empty.
		for(int i = 0, cnt = this.rewardInfo.rewardList.Count; i < cnt; ++i)
		{
			reward += BoradcostInfo(this.rewardInfo.rewardList[i]);

            // Lines are joined with no trailing newline, so three rewards give "a\nb\nc".
            if (i != cnt - 1)
                reward += "\n";
		}

        nodes["LBReward"].Label.text = reward;
	}

    private string BoradcostInfo(App.Net.RewardItem reward)
    {
        // Every line starts with NGUI's "[-]" tag, which restores the previous color before any
        // grade color is added.
        var Money = "[-]";

        var table = Singleton<Table.Manager>.Inst;
        // A type that matches no case adds nothing, so the line reads "[-] x" followed by the
        // count.
        switch ((REWARD_TYPE)reward.type)
        {
            case REWARD_TYPE.STONE:
                Money += Global.Manager.UI.Util.UIText("UI_ETC_056");
                break;
            case REWARD_TYPE.DIAMOND:
                Money += Global.Manager.UI.Util.UIText("UI_ETC_057");
                break;
            case REWARD_TYPE.GOLD:
                Money += Global.Manager.UI.Util.UIText("UI_ETC_043");
                break;
            case REWARD_TYPE.PVP_TICKET:
                Money += Global.Manager.UI.Util.UIText("UI_ETC_182");
                break;
            case REWARD_TYPE.PVP_COIN:
                Money += Global.Manager.UI.Util.UIText("UI_ETC_181");
                break;
            case REWARD_TYPE.DUNGEON_TICKET:
                Money += Global.Manager.UI.Util.UIText("UI_ETC_078");
                break;
            case REWARD_TYPE.ARMS_BOX:
                Money += table.GenData.ArmsBoxDesc[reward.value].Name;
                break;
            case REWARD_TYPE.ARMS:
                // The weapon entry for reward.value is refreshed before it is read, then its grade
                // picks both the color tag and the grade-name key.
                Global.Manager.UI.Data.Weapon.Refreash(reward.value);
                var weapon = Global.Manager.UI.Data.Weapon.items[reward.value];

                var textdesc = string.Empty;
                switch (weapon.GetGrade())
                {
                    // Grade 1 adds a name but no color tag.
                    case 1:
                        textdesc = "UI_ArmGradeName_001";
                        break;
                    case 2:
                        Money += "[00FF0CFF]";
                        textdesc = "UI_ArmGradeName_002";
                        break;
                    case 3:
                        Money += "[00DFFFFF]";
                        textdesc = "UI_ArmGradeName_003";
                        break;
                    case 4:
                        Money += "[FF7FF6FF]";
                        textdesc = "UI_ArmGradeName_004";
                        break;
                    case 5:
                        Money += "[FF361FFF]";
                        textdesc = "UI_ArmGradeName_005";
                        break;
                    case 6:
                        Money += "[FFA96AFF]";
                        textdesc = "UI_ArmGradeName_006";
                        break;
                }

                // For a grade 3 weapon with count 1 the line becomes "[-][00DFFFFF][grade name]
                // weapon name x 1".
                Money += "[" + table.Data.pUIText.Items[textdesc].Text + "] ";
                Money += table.Data.pArms.Items[weapon.Base.Idx].Name;
                break;
            case REWARD_TYPE.COSTUME:
                Money += table.Data.pCostume.Items[reward.value].Name;
                break;
            case REWARD_TYPE.RAID_POINT:
                Money += Global.Manager.UI.Util.UIText("UI_ETC_222");
                break;
        }

        Money = Money + " x " + reward.count;

        return Money;
    }
}
