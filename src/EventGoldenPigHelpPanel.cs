/*
 * Help panel whose OK and close buttons both just end the panel. Child nodes are collected and
 * listeners wired only on the first Init, while the node map is still null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using App.Data;
using Table.Sheet;
using Core.Utils;
using App.UI;
using Table;

public class EventGoldenPigHelpPanel : TSBasePanel
{
    public GameObject goBtnOk;
    public GameObject goBtnClose;

    private Dictionary<string, UnityNode> nodes = null;

    #region TS Panel Start
    public override void Init(App.Enum.UI_PANEL panel, params System.Object[] data)
    {
        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);
            SetEvent();
        }

        base.Init(panel, data);
    }
    #endregion

    #region SetEvent
    private void SetEvent()
    {
        UIEventListener.Get(goBtnOk).onClick = ClickCloseBtn;
        UIEventListener.Get(goBtnClose).onClick = ClickCloseBtn;
    }
    public override void ClickCloseBtn(GameObject go)
    {
        EndPanel();
    }
    #endregion
}
