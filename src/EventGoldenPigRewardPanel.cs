/*
 * Popup for one arms-box reward. Init takes the box index from data[0], shows the box icon from
 * the ArmsBoxDesc table and the count from the event reward table. Closing also passes a state
 * value to the panel manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using App.Data;
using App.UI;
using Core.Utils;
using Table;

public class EventGoldenPigRewardPanel : TSBasePanel
{
    private Dictionary<int, Table.Sheet.GoldenPigEvent_Reward.Item>.Enumerator Reward_iter;
    private KeyValuePair<int, Table.Sheet.GoldenPigEvent_Reward.Item> Reward_pair;

    private Dictionary<string, UnityNode> nodes = null;

    private int nArmBoxIndex = 0;

    #region TS Panel Start
    public override void Init(App.Enum.UI_PANEL panel, params System.Object[] data)
    {
        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);
            SetEvent();
        }

        base.Init(panel, data);

        // data must hold an int at index 0; a missing or non-int value throws here.
        nArmBoxIndex = (int)data[0];

        SetData();
    }
    #endregion

    #region SetEvent
    private void SetEvent()
    {
        UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
        UIEventListener.Get(nodes["GOConfirmBtn"].GameObject).onClick = ClickCloseBtn;
    }
    public override void ClickCloseBtn(GameObject go)
    {
        base.ClickCloseBtn(go);

        Global.Manager.UI.Panel.SetRPSGameEventState(6);
    }
    #endregion

    private void SetData()
    {
        Table.Sheet.ArmsBoxDesc.Item item = Core.Utils.Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[nArmBoxIndex];

        nodes["SPRewardIcon"].Sprite.atlas = Global.Manager.UI.Data.AtlasPool.Get(item.Icon_Atlas);
        nodes["SPRewardIcon"].Sprite.spriteName = item.Icon_Sprite;

        string countText = GetRewardCountText(nArmBoxIndex);
        // An empty count string leaves the label as just x.
        nodes["LBCount"].transform.GetComponent<UILabel>().text = "x" + countText;

    }

    /// <summary>
    /// Returns RewardArmBoxCnt from the last reward row whose RewardArmBox equals nIndex, skipping
    /// rows with Index 0; it returns an empty string when none matches.
    /// </summary>
    public string GetRewardCountText(int nIndex)
    {
        string countText = string.Empty;

        Reward_iter = Core.Utils.Singleton<Table.Manager>.Inst.Data.pGoldenPigEvent_Reward.Items.GetEnumerator();
        while (Reward_iter.MoveNext())
        {
            Reward_pair = Reward_iter.Current;
            if (Reward_pair.Value.Index == 0)
            {
                continue;
            }

            if (Reward_pair.Value.RewardArmBox == nIndex)
            {
                countText = Reward_pair.Value.RewardArmBoxCnt.ToString();
            }
        }
        Reward_iter.Dispose();

        return countText;
    }
}
