/*
 * Fills one row of the PvP reward table from a PvPReward table item. Init caches the named child
 * nodes once, then writes the rank range label and up to four reward slots. Slot 1 shows PvP
 * coins, slot 2 gems, and slots 3 and 4 the first two box entries; each box slot is hidden when
 * its box id is 0.
 */
using Core.Utils;
using static Global;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PvPRewardInfoItem : MonoBehaviour
{
    private Dictionary<string, App.UI.UnityNode> nodes;

    private Table.Sheet.PvPReward.Item item;

    public void Init(Table.Sheet.PvPReward.Item item)
    {
        if (this.nodes == null)
        {
            this.nodes = Manager.UI.Util.GetAllChild(base.transform);
        }
        this.item = item;
        this.SetData();
    }

    private void SetData()
    {
        this.SetRank();
        this.SetRewardItem();
    }

    private void SetRank()
    {
        // A single rank prints alone. A range prints "min ~ max", and a Rank_Max of 99999 drops
        // the upper bound, so 101 and 99999 give "101 ~ ". Ranges use font size 32 and single
        // ranks 40, both in the same colour.
        string text = this.item.Rank_Min.ToString();
        bool flag = this.item.Rank_Min != this.item.Rank_Max;
        if (flag)
        {
            text = this.item.Rank_Min + " ~ ";
            bool flag2 = this.item.Rank_Max != 99999;
            if (flag2)
            {
                text += this.item.Rank_Max;
            }
            this.nodes["LBRanking"].Label.fontSize = 32;
            this.nodes["LBRanking"].Label.color = new Color32(128, 158, 208, byte.MaxValue);
        }
        else
        {
            this.nodes["LBRanking"].Label.fontSize = 40;
            this.nodes["LBRanking"].Label.color = new Color32(128, 158, 208, byte.MaxValue);
        }
        this.nodes["LBRanking"].Label.text = text;
    }

    private void SetRewardItem()
    {
        try
        {
            // The loop covers slots 1 to 4. Each slot is reactivated first, so a slot hidden for
            // an earlier item reappears.
            for (int i = 1; i < 5; i++)
            {
                this.nodes["GOReward_" + i].GameObject.SetActive(true);
                switch (i)
                {
                    case 1:
                        // "n0" formats with digit grouping and no decimals; for example, 12345
                        // becomes "X 12,345" under a culture that groups with commas.
                        this.nodes["LBCost_" + i].Label.text = "X " + this.item.RewardPvPCoin.ToString("n0");
                        break;
                    case 2:
                        this.nodes["LBCost_" + i].Label.text = "X " + this.item.RewardGem.ToString("n0");
                        break;
                    case 3:
                    case 4:
                        {
                            // Slots 3 and 4 read RewardBox and RewardBoxCount at indexes 0 and 1.
                            // A box id of 0 hides the slot, and any other id must exist in
                            // ArmsBoxDesc.
                            int num = this.item.RewardBox[i - 3];
                            bool flag = num == 0;
                            if (flag)
                            {
                                this.nodes["GOReward_" + i].GameObject.SetActive(false);
                            }
                            else
                            {
                                this.nodes["SPIcon_" + i].Sprite.spriteName = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[num].Small_Icon_Sprite;
                                this.nodes["LBCost_" + i].Label.text = "X " + this.item.RewardBoxCount[i - 3];
                            }
                            break;
                        }
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception, such as a missing node or table row, is logged by message only, and
            // the slots after it in the loop keep their previous contents.
            AppLogger.Error(ex.Message, new object[0]);
        }
    }
}
