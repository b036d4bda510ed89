/*
 * Shows the string in data[0] and ends the panel 1.5 seconds later, using a coroutine started on
 * each Init.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Table;
using Core.Utils;

public class ShortTimeMsgPanel : TSBasePanel
{
    private Dictionary<string, App.UI.UnityNode> nodes;

    public ShortTimeMsgPanel() : base()
    {
    }

    public override void Init(App.Enum.UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);

        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);
        }

        nodes["LBMsg"].Label.text = (string)data[0];

        StartCoroutine(CREndPanel());
    }

    private IEnumerator CREndPanel()
    {
        yield return new WaitForSeconds(1.5f);
        EndPanel();
    }
}
