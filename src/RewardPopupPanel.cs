/*
 * Shows a popup for one arms box with its icon, a count label and an optional description. Init
 * reads the box index, an optional flag for the description and an optional count string from
 * data. SetData then fills the icon and labels from the ArmsBoxDesc row for that index.
 */
using System.Collections.Generic;
using UnityEngine;

using Core.BigInt;
using Core.Utils;
using App.Net;
using App.UI;
using App.Manager;
using App.Data;
using App.Enum;


public class RewardPopupPanel : TSBasePanel
{
    private Dictionary<string, UnityNode> nodes;
    private int iArmsBoxIndex;
    private string strBoxCnt;
    private bool bShowDesc;

    public override void Init(UI_PANEL panel, object[] data)
    {
        if (nodes == null)
        {
            // The node lookup and button handlers are built on the first Init, before the base
            // Init runs.
            nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);
            SetEvent();
        }
        base.Init(panel,data);
        iArmsBoxIndex = (int)data[0];
        // data[1] and data[2] are optional; when they are missing, the description is hidden and
        // the count string is empty.
        if (data.Length >= 2)
        {
            bShowDesc = (bool)data[1];
        }
        else
        { 
            bShowDesc = false;
        }

        if (data.Length >= 3)
        {
            strBoxCnt = (string)data[2];
        }
        else
        {
            strBoxCnt = string.Empty;
        }


        SetData();
    }
    private void SetEvent()
    {
        UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
        UIEventListener.Get(nodes["GOConfirmBtn"].GameObject).onClick = ClickCloseBtn;
    }

    private void SetData()
    {
        // Nothing is filled when ArmBox has no entry for the index; the displayed values
        // themselves come from ArmsBoxDesc.
        if (Singleton<Table.Manager>.Inst.GenData.ArmBox.ContainsKey(iArmsBoxIndex) == false)
            return;

        var item = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[iArmsBoxIndex];

        nodes["SPRewardIcon"].Sprite.atlas = Global.Manager.UI.Data.AtlasPool.Get(item.Icon_Atlas);
        nodes["SPRewardIcon"].Sprite.spriteName = item.Icon_Sprite;
        // Without a count string, the table's Total text is shown; otherwise the string is
        // prefixed, so "3" shows as "X 3".
        if (strBoxCnt == string.Empty)
        {
            nodes["LBCount"].transform.GetComponent<UILabel>().text = item.Total;
        }
        else
        {
            nodes["LBCount"].transform.GetComponent<UILabel>().text = "X " + strBoxCnt;
        }

        nodes["LBDesc"].transform.gameObject.SetActive(bShowDesc);
    }
}
