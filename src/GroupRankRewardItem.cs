/*
 * Renders one member row of a group ranking together with the reward that rank earns. Init copies
 * the row values, builds the node map and click handler once, hides the value tooltip and runs
 * SetData. SetData writes rank, name, medal and value, then finds the reward by looking up the
 * group table, then the reward table, then the box table. Clicking the value shows the full number
 * for a short time, using a coroutine registered with the panel coroutine manager under a key
 * built from idx.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Core.Utils;

using App.Net;
using App.UI;
using App.Enum;


public class GroupRankRewardItem : MonoBehaviour
{
    //< Field
    Dictionary<string,UnityNode> nodes;
    
    /// <summary>
    /// idx also keys the tooltip coroutine, so rows that share an idx share one coroutine entry.
    /// </summary>
    int idx;
    int level;
    int ranking;
    string nick = string.Empty;
    int value;
    string strvalue = string.Empty;
    int grouptype;
    int grouptier;
    int ranktype;
    int groupcnt;

    #region Init Method

    public void Init(int idx, int level, int ranking, string nick, int value, int grouptype, int grouptier, int ranktype, int groupcnt, string strvalue)
    {
        this.idx = idx;
        this.level = level;
        this.ranking = ranking;
        this.nick = nick;
        this.value = value;
        this.grouptype = grouptype;
        this.grouptier = grouptier;
        this.ranktype = ranktype;
        this.groupcnt = groupcnt;
        this.strvalue = strvalue;

        if ( null == nodes )
        {
            nodes = Global.Manager.UI.Util.GetAllChild(this.transform);
            // The click handler is attached only on the first Init, so repeated Init calls don't
            // stack listeners.
            SetEvent();
        }
        // The tooltip is hidden on every Init so a reused row never opens with it visible.
        nodes["GOValueDescGrp"].GameObject.SetActive(false);
        SetData();
    }
    
    void SetData()
    {
        SetRank();
        SetUserInfo();
        SetRewardBox();
    }

    void SetEvent()
    {
        UIEventListener.Get(nodes["GOValue"].GameObject).onClick = ClickValueDesc;
    }

    void SetRank()
    {
        nodes["LBRanking"].Label.text = ranking.ToString();
    }

    void SetUserInfo()
    {
        nodes["LBLevel"].Label.text = level.ToString();

        if ( nick == string.Empty)
            nodes["LBName"].Label.text = Global.Manager.UI.Util.UIText("UI_ETC_301");
        else
            nodes["LBName"].Label.text = nick.ToString();

        // 메달을 추가해준다.
        nodes["SPMedal"].Sprite.gameObject.SetActive(false);
        // Unlike the character-score row, the medal here depends on the ranking alone.
        string strIconName = Global.Manager.UI.Util.GetStageRankMedalIconName(ranking);
        if ( strIconName.Length > 0 )
        {
            nodes["SPMedal"].Sprite.gameObject.SetActive(true);
            nodes["SPMedal"].Sprite.spriteName = strIconName;
        }

        nodes["LBMaxValue"].Label.text = value.ToString();
        
        // When strvalue is empty the plain int value is shown. Otherwise strvalue is parsed as a
        // big integer and shown in short display form, and the full "n0" form goes into the
        // tooltip label.
        if ( strvalue == string.Empty )
        {
            nodes["LBMaxValue"].Label.text = value.ToString();
        }
        else
        {
            Core.BigInt.BigInteger bigvalue = (Core.BigInt.BigInteger) strvalue;
            nodes["LBMaxValue"].Label.text = bigvalue.ToDisplay();

            nodes["LBValueDesc"].transform.GetComponent<UILabel>().text = bigvalue.ToString("n0");
        }
    }

    void SetRewardBox()
    {
        // All reward parts start hidden with their "none" labels shown, and that layout stays when
        // the rank earns nothing.
        nodes["GORankAddReward"].transform.gameObject.SetActive(false);
        nodes["LBAddRewardNone"].transform.gameObject.SetActive(true);
        nodes["GORankReward"].transform.gameObject.SetActive(false);
        nodes["LBRewardNone"].transform.gameObject.SetActive(true);

        Table.Sheet.Ranking_Group.Item item = Core.Utils.Singleton<Table.Manager>.Inst.GenData.RankingGroupInfoList.Find(ranktype, grouptier);

        // A reward exists only for a non-empty group and a rank inside it. For example, with
        // groupcnt 5, rank 5 gets a reward and rank 6 keeps the "none" labels.
        if ( groupcnt >= 1 && ranking <= groupcnt )
        {
            Table.Sheet.Ranking_Reward.Item rankItem = Core.Utils.Singleton<Table.Manager>.Inst.GenData.RankingRewardInfoList.Find(item.Reward_Type, item.Reward_Set, ranking);

            Table.Sheet.ArmsBoxDesc.Item mainRewardItem = Core.Utils.Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[rankItem.ArmBox_Main];
            Table.Sheet.ArmsBoxDesc.Item subRewardItem = null;
            // The sub box needs a non-zero id and a group strictly larger than the
            // GROUP_RANK_ADD_REWARD_CNT constant. For example, with that constant at 10, a group
            // of 10 gets only the main box and a group of 11 gets both.
            if ( rankItem.ArmBox_Sub != 0 && groupcnt > Core.Utils.Singleton<Table.Manager>.Inst.Data.pCONST.Items["GROUP_RANK_ADD_REWARD_CNT"].Value )
            {
                subRewardItem = Core.Utils.Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[rankItem.ArmBox_Sub];
            }

            nodes["SPRewardIcon"].transform.GetComponent<UISprite>().spriteName = mainRewardItem.Icon_Sprite;
            nodes["SPRewardIcon"].transform.GetComponent<UISprite>().atlas = Global.Manager.UI.Data.AtlasPool.Get(mainRewardItem.Icon_Atlas);
            nodes["LBRankRewardCnt"].transform.GetComponent<UILabel>().text = "x " + rankItem.ArmBox_Main_Count.ToString();
            nodes["GORankReward"].transform.gameObject.SetActive(true);
            nodes["LBRewardNone"].transform.gameObject.SetActive(false);
            if ( subRewardItem != null )
            {
                nodes["GORankAddReward"].transform.gameObject.SetActive(true);
                nodes["LBAddRewardNone"].transform.gameObject.SetActive(false);
                nodes["SPAddRewardIcon"].transform.GetComponent<UISprite>().spriteName = subRewardItem.Icon_Sprite;
                nodes["SPAddRewardIcon"].transform.GetComponent<UISprite>().atlas = Global.Manager.UI.Data.AtlasPool.Get(subRewardItem.Icon_Atlas);
                nodes["LBAddRewardCnt"].transform.GetComponent<UILabel>().text = "x " + rankItem.ArmBox_Sub_Count.ToString();
            }
            else
            {
                nodes["GORankAddReward"].transform.gameObject.SetActive(false);
                nodes["LBAddRewardNone"].transform.gameObject.SetActive(true);
            }
        }
    }
    #endregion

    void ClickValueDesc(GameObject go)
    {
        // Rows without a big-number string have no tooltip text, so the click does nothing.
        if ( strvalue == string.Empty )
            return;

        nodes["GOValueDescGrp"].GameObject.SetActive(true);

        Global.Manager.UI.Panel.CoroutineManager.Add("ShowItemValueDesc"+idx.ToString(), CRShowItemValueDesc());
    }

    /// <summary>
    /// Each pass waits two seconds, hides the tooltip and removes its own entry from the coroutine
    /// manager; errors are logged without being rethrown.
    /// </summary>
    IEnumerator CRShowItemValueDesc()
    {
        while ( true )
        {
            yield return new WaitForSeconds(2f);
            try
            {
                nodes["GOValueDescGrp"].GameObject.SetActive(false);
                Global.Manager.UI.Panel.CoroutineManager.Del("ShowItemValueDesc" + idx.ToString());
            }
            catch ( System.Exception e )
            {
                AppLogger.OnException(e, false);
            }
        }
    }
}
