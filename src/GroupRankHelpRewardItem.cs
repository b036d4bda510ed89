/*
 * Shows one reward tier row in the ranking help list. Init builds the child node map once, stores
 * the reward type, set and minimum rank, and SetData uses those three values to find the tier in
 * the ranking-reward table. SetRankInfo writes the rank range, and SetRewardBox writes the main
 * box icon and count plus an optional sub box. Both setters repeat the same table lookup with the
 * stored keys, so the three values must identify an existing row.
 */
using UnityEngine;
using System.Collections.Generic;

using Core.Utils;

using App.Net;
using App.UI;
using App.Enum;

using static App.Net.GetRankReward;


public class GroupRankHelpRewardItem : MonoBehaviour
{
    //< Field
    Dictionary<string,UnityNode> nodes;
    /// <summary>
    /// These three fields are the lookup key into the ranking-reward table and are set before
    /// SetData runs.
    /// </summary>
    int rewardtype;
    int rewardset;
    int rewardrankmin;
        
    #region Init Method

    public void Init(int rewardtype, int rewardset, int rewardrankmin)
    {
        if ( null == nodes )
            nodes = Global.Manager.UI.Util.GetAllChild(this.transform);
        
        this.rewardtype = rewardtype;
        this.rewardset = rewardset;
        this.rewardrankmin = rewardrankmin;

        SetData();
    }
    
    void SetData()
    {
        SetRankInfo();
        SetRewardBox();
    }
    
    void SetRankInfo()
    {
        Table.Sheet.Ranking_Reward.Item item = Core.Utils.Singleton<Table.Manager>.Inst.GenData.RankingRewardInfoList.Find(rewardtype, rewardset, rewardrankmin);

        int rankMin = item.Rank_Min;
        int rankMax = item.Rank_Max;

        // A single-rank tier shows one number, so min 1 and max 1 gives "1"; a range such as 4 and
        // 10 gives "4 ~ 10".
        if ( rankMin == rankMax )
            nodes["LBName"].transform.GetComponent<UILabel>().text = rankMin.ToString();
        else
            nodes["LBName"].transform.GetComponent<UILabel>().text = rankMin.ToString() + " ~ " + rankMax.ToString();
    }

    void SetRewardBox()
    {
        // This sets the default layout: the main reward is shown, and the sub reward slot is
        // replaced by its "none" label.
        nodes["GORankAddReward"].transform.gameObject.SetActive(false);
        nodes["LBAddRewardNone"].transform.gameObject.SetActive(true);
        nodes["GORankReward"].transform.gameObject.SetActive(true);
        nodes["LBRewardNone"].transform.gameObject.SetActive(false);

        Table.Sheet.Ranking_Reward.Item item = Core.Utils.Singleton<Table.Manager>.Inst.GenData.RankingRewardInfoList.Find(rewardtype, rewardset, rewardrankmin);

        Table.Sheet.ArmsBoxDesc.Item mainRewardItem = Core.Utils.Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[item.ArmBox_Main];
        Table.Sheet.ArmsBoxDesc.Item subRewardItem = null;
        // A sub box id of 0 means the tier has no sub reward; any other id must exist in the box
        // table.
        if ( item.ArmBox_Sub != 0 )
        {
            subRewardItem      = Core.Utils.Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[item.ArmBox_Sub];
        }

        nodes["SPRewardIcon"].transform.GetComponent<UISprite>().spriteName = mainRewardItem.Icon_Sprite;
        nodes["SPRewardIcon"].transform.GetComponent<UISprite>().atlas = Global.Manager.UI.Data.AtlasPool.Get(mainRewardItem.Icon_Atlas);
        nodes["LBRankRewardCnt"].transform.GetComponent<UILabel>().text = "x " + item.ArmBox_Main_Count.ToString();
        
        // Unlike the group rows, this row shows the sub reward without checking group size.
        if ( subRewardItem != null )
        {
            nodes["GORankAddReward"].transform.gameObject.SetActive(true);
            nodes["LBAddRewardNone"].transform.gameObject.SetActive(false);
            nodes["SPAddRewardIcon"].transform.GetComponent<UISprite>().spriteName = subRewardItem.Icon_Sprite;
            nodes["SPAddRewardIcon"].transform.GetComponent<UISprite>().atlas = Global.Manager.UI.Data.AtlasPool.Get(subRewardItem.Icon_Atlas);
            nodes["LBAddRewardCnt"].transform.GetComponent<UILabel>().text = "x " + item.ArmBox_Sub_Count.ToString();
        }
        else
        {
            nodes["GORankAddReward"].transform.gameObject.SetActive(false);
            nodes["LBAddRewardNone"].transform.gameObject.SetActive(true);
        }
    }
    #endregion
}
