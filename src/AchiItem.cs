/*
 * Renders one achievement row from the achievement table entry and the user's progress, and
 * handles claiming its reward. Init caches the row's named child nodes, stores the achievement ID
 * and draws the row through SetRewardData. A click on the enabled reward button requests the
 * reward. Its completion callback redraws this row, updates the asset panel's achievement notice
 * and has the panel rebuild the sorted list, since a claim can move the row to another group.
 */
using UnityEngine;
using Core.Utils;
using System.Collections.Generic;
using App.UI;
using Table;
using App.Enum;
using App.Net;

public class AchiItem : MonoBehaviour
{
    private Dictionary<string, UnityNode> nodes;
    private int idx;

    public void Init(int idx)
    {
        // Child nodes are looked up only on the first Init, so a row that the list reuses for a
        // different ID keeps its cache.
        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(this.transform);
        }
        this.idx = idx;
        SetRewardData();
    }

    private void SetData()
    {
        // Picks the completed layout when the stored level has reached the table's MaxLevel,
        // otherwise the normal one; a missing user entry counts as not started.
        if (!Global.Data.User.Achievements.ContainsKey(idx))
        {
            SetRewardData();
            return;
        }
        App.Net.Achievement achievenCk = Global.Data.User.Achievements[idx];
        Table.Sheet.Achievement.Item itemCk = Singleton<Manager>.Inst.Data.pAchievement.Items[idx];
        if (achievenCk.level >= itemCk.MaxLevel)
        {
            SetDisActiveData();
        }
        else
        {
            SetRewardData();
        }
    }

    /// <summary>
    /// Set rewardable Data
    /// </summary>
    private void SetRewardData()
    {
        Table.Sheet.Achievement.Item itemCk = Singleton<Manager>.Inst.Data.pAchievement.Items[idx];
        App.Net.Achievement achievenCk;
        if (Global.Data.User.Achievements.ContainsKey(idx))
        {
            achievenCk = Global.Data.User.Achievements[idx];
        }
        else
        {
            // Not started yet: the row is drawn as level 0 with value 0, and this object is not
            // added to the user's achievements.
            achievenCk = new App.Net.Achievement();
            achievenCk.idx = itemCk.ID;
            achievenCk.level = 0;
            achievenCk.value = 0;
        }

        this.transform.GetComponent<UIWidget>().alpha = 1.0f;
        nodes["LBLevel"].Label.text = "Lv. " + (achievenCk.level + 1);
        int nMaxValue = 1;
        float fProcessRate = 1.0f;

        if (itemCk.MaxLevel > achievenCk.level)
        {
            // The goal for the current level is Ach_Level[level]. For example, value 3 of goal 10
            // gives a bar scale of 0.3, and value 15 is clamped to 1.0.
            nMaxValue = itemCk.Ach_Level[achievenCk.level];
            fProcessRate = (float)achievenCk.value / (float)nMaxValue;
            fProcessRate = fProcessRate > 1.0f ? 1.0f : fProcessRate;

            nodes["LBLevel"].Label.text = "Lv. " + (achievenCk.level + 1);
            nodes["GOBtnGrp"].GameObject.SetActive(true);
            nodes["LBCostEnable"].Label.text = itemCk.Reward[achievenCk.level].ToString();
            nodes["LBCostDisable"].Label.text = itemCk.Reward[achievenCk.level].ToString();
            // reward activation
            if (achievenCk.value >= nMaxValue)
            {
                nodes["GORewardBtnEnableGrp"].GameObject.SetActive(true);
                nodes["GORewardBtnDisable"].GameObject.SetActive(false);
            }
            else
            {
                nodes["GORewardBtnEnableGrp"].GameObject.SetActive(false);
                nodes["GORewardBtnDisable"].GameObject.SetActive(true);
            }
        }
        else
        {
            // At or past MaxLevel the level label becomes a fixed UI text and the buttons are
            // hidden. The bar keeps the initial full scale of 1, and the text shows value/0.
            nMaxValue = 0;
            nodes["LBLevel"].Label.text = Singleton<Manager>.Inst.Data.pUIText.Items["UI_ETC_067"].Text;
            nodes["GOBtnGrp"].GameObject.SetActive(false);
        }
        
        nodes["GOProcessGrp"].GameObject.SetActive(true);
        nodes["SPProcessFront"].transform.localScale = new Vector3(fProcessRate, 1.0f, 1.0f);
        nodes["LBProcess"].Label.text = achievenCk.value + "/" + (nMaxValue);
        nodes["LBTitle"].Label.text = itemCk.Name;

        // Assigning with = rather than += keeps a single handler when the same row is initialised
        // repeatedly.
        UIEventListener.Get(nodes["GORewardBtnEnable"].GameObject).onClick = rewardClick;
        nodes["SPAchiIcon"].Sprite.spriteName = itemCk.Icon;
    }

    /// <summary>
    /// Set complete Data
    /// </summary>
    private void SetDisActiveData()
    {
        nodes["GORewardBtnEnableGrp"].GameObject.SetActive(false);
        nodes["GORewardBtnDisable"].GameObject.SetActive(true);
        nodes["GOInfoGrpDisable"].GameObject.SetActive(false);
        nodes["GOProcessGrp"].GameObject.SetActive(false);
    }

    /// <summary>
    /// GET REWARD
    /// </summary>
    /// <param name="go"></param>
    private void rewardClick(GameObject go)
    {
        Global.Manager.UI.Data.Achievement.GetAchiReward(idx, CompleteReward);

    }

    private void CompleteReward()
    {
        Init(idx);
        AssetPanel assetPanel = (AssetPanel)Global.Manager.UI.Panel.Control[UI_PANEL.ASSET_PANEL];
        assetPanel.SetAchiNotify();
        
        Global.Manager.UI.Panel.RefreshAchiList();
    }
}
