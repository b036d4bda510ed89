/*
 * Shows one pending season reward for a group ranking the player belonged to, and lets the player
 * claim it. Init stores the server entry, sets the no-previous-season flag when the ranking is
 * zero, and SetData fills the rank, ranking-type title, reward boxes and claim button state.
 * Clicking the claim button sends a reward request for the entry's rank type. On success,
 * AckRankReward disables the button, opens the reward popup and lowers the user's count of
 * unclaimed season rewards.
 */
using UnityEngine;
using System.Collections.Generic;

using Core.Utils;

using App.Net;
using App.UI;
using App.Enum;


public class GroupRankWaitRewardItem : MonoBehaviour
{
    //< Field
    Dictionary<string,UnityNode> nodes;
    App.Net.GetRankRewardInfo.Ack.RankingGroup info;
    /// <summary>
    /// This is true when the entry's ranking is 0; the rank then shows "-" and both reward slots
    /// show their "none" labels.
    /// </summary>
    bool bNoPreSeason = false;

    #region Init Method

    public void Init(App.Net.GetRankRewardInfo.Ack.RankingGroup item)
    {
        if ( null == nodes )
        {
            nodes = Global.Manager.UI.Util.GetAllChild(this.transform);
            info = new App.Net.GetRankRewardInfo.Ack.RankingGroup();
            // The listener is attached only on the first Init, together with the node map.
            SetEvent();
        }

        info = item;

        if ( item.ranking == 0 )
        {
            bNoPreSeason = true;
        }
        else
        {
            bNoPreSeason = false;
        }
        

        SetData();
    }
    
    void SetEvent()
    {
        UIEventListener.Get(nodes["GOReward"].GameObject).onClick = ClickRewardClick;
    }

    void SetData()
    {
        SetRank();
        SetUserInfo();
        SetRewardBox();
        SetCheckRewardBtn();
    }

    void SetRank()
    {
        if ( bNoPreSeason )
            nodes["LBRanking"].Label.text = "-";
        else
            nodes["LBRanking"].Label.text = info.ranking.ToString();
    }

    void SetUserInfo()
    {
        string strName = string.Empty;
        // Only the four group rank types get a title; any other value leaves the name label empty.
        switch ((RANK_TYPE)info.ranktype)
        {
            case RANK_TYPE.GROUP_STAGE:
                strName = Global.Manager.UI.Util.UIText("UI_RANKING_22");
                break;
            case RANK_TYPE.GROUP_WEAPON:
                strName = Global.Manager.UI.Util.UIText("UI_RANKING_15");
                break;
            case RANK_TYPE.GROUP_CHARACTER:
                strName = Global.Manager.UI.Util.UIText("UI_RANKING_16");
                break;
            case RANK_TYPE.GROUP_KARMA:
                strName = Global.Manager.UI.Util.UIText("UI_RANKING_48");
                break;
            default : break;
        }

        nodes["LBName"].Label.text = strName;
    }
    void SetRewardBox()
    {
        // Every reward part is hidden first, and each branch below turns on just the parts it
        // needs.
        nodes["GORankReward"].GameObject.SetActive(false);
        nodes["GORankAddReward"].GameObject.SetActive(false);
        nodes["LBRewardNone"].GameObject.SetActive(false);
        nodes["LBAddRewardNone"].GameObject.SetActive(false);


        if ( bNoPreSeason )
        {
            nodes["LBRewardNone"].GameObject.SetActive(true);
            nodes["LBAddRewardNone"].GameObject.SetActive(true);
        }
        else
        {
            nodes["GORankReward"].GameObject.SetActive(true);

            // The group row found by type and tier supplies the reward type and set, which
            // together with the ranking select the reward row. The box table then gives the icons
            // for its main and sub boxes.
            Table.Sheet.Ranking_Group.Item rankGroup = Core.Utils.Singleton<Table.Manager>.Inst.GenData.RankingGroupInfoList.Find(info.ranktype, info.ranktier);
            Table.Sheet.Ranking_Reward.Item item = Core.Utils.Singleton<Table.Manager>.Inst.GenData.RankingRewardInfoList.Find(rankGroup.Reward_Type, rankGroup.Reward_Set, info.ranking);
            Table.Sheet.ArmsBoxDesc.Item mainRewardItem = Core.Utils.Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[item.ArmBox_Main];
            Table.Sheet.ArmsBoxDesc.Item subRewardItem = null;
            // The sub box appears only for a non-zero sub id and a member count strictly above the
            // GROUP_RANK_ADD_REWARD_CNT constant.
            if ( item.ArmBox_Sub != 0 && info.groupmemcnt > Core.Utils.Singleton<Table.Manager>.Inst.Data.pCONST.Items["GROUP_RANK_ADD_REWARD_CNT"].Value )
            {
                subRewardItem = Core.Utils.Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[item.ArmBox_Sub];
            }

            nodes["SPRewardIcon"].transform.GetComponent<UISprite>().spriteName = mainRewardItem.Icon_Sprite;
            nodes["SPRewardIcon"].transform.GetComponent<UISprite>().atlas = Global.Manager.UI.Data.AtlasPool.Get(mainRewardItem.Icon_Atlas);
            nodes["LBRankRewardCnt"].transform.GetComponent<UILabel>().text = "x " + item.ArmBox_Main_Count.ToString();
            if ( subRewardItem != null )
            {
                nodes["GORankAddReward"].transform.gameObject.SetActive(true);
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
    }

    void SetCheckRewardBtn()
    {
        // A checkreward value of 1 enables the claim button; any other value shows the disabled
        // one.
        if ( info.checkreward == 1 )
        {
            nodes["GOReward"].GameObject.SetActive(true);
            nodes["GODisableReward"].GameObject.SetActive(false);
        }
        else
        {
            nodes["GOReward"].GameObject.SetActive(false);
            nodes["GODisableReward"].GameObject.SetActive(true);
        }
    }
    #endregion

    void ClickRewardClick(GameObject go)
    {
        Singleton<ApiTrans>.Inst.PushSync(new App.Net.GetRankReward.Req( info.ranktype ), AckRankReward);
    }

    public void AckRankReward(string result, string reply, App.Net.ReqBase req)
    {
        try
        {
            // Results other than "success" leave the row unchanged, and exceptions from the check
            // or the UI calls are logged.
            if ( result == "success" )
            {
                Singleton<ApiTrans>.Inst.IfErrorThrowException(result);

                // The button swaps to its disabled form so the same reward can't be claimed again
                // from this row.
                nodes["GOReward"].GameObject.SetActive(false);
                nodes["GODisableReward"].GameObject.SetActive(true);

                // 보상을 받았으니 보상 확인 팝업 표시
                Global.Manager.UI.Panel.ShowPanel(UI_PANEL.GROUPREWARD_PANEL, info.ranktype, info.ranktier, info.ranking, info.groupmemcnt);
                

                // 보상갯수 체크
                int rankingrewardcount = Global.Data.User.GetRankSeasonRewardCount;
                // The stored unclaimed count drops by one per claim, and only the exact value 0
                // clears the season reward notification. For example, 1 becomes 0 and the notice
                // is cleared, while 3 becomes 2 and the notice stays.
                --rankingrewardcount;
                Global.Data.User.SetRankSeasonRewardCount(rankingrewardcount);

                // 보상갯수가 0 이라면
                if ( rankingrewardcount == 0 )
                {
                    Global.Manager.UI.Panel.RankSeasonRewardNotiCheck(false);
                }
            }
        }
        catch ( System.Exception e )
        {
            AppLogger.OnException(e, false);
        }
    }



}
