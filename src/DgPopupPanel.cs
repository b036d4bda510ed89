/*
 * Shows a simple popup whose title and message come from data[0] and data[1], both cast to string,
 * and closes through the base close handler.
 */
using System.Collections.Generic;
using Core;
using App;
using App.UI;
using App.Enum;
using Table;

public class DgPopupPanel : TSBasePanel
{
    Dictionary<string, UnityNode> nodes;

    public override void Init(UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);

        // Nodes and the close binding are set up once; the title and message are replaced on every
        // Init.
        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);
            SetEvent();
        }

        SetTitle((string)data[0]);
        SetMsg((string)data[1]);
    }

    void SetEvent()
    {
        UIEventListener.Get(nodes["GOCloseBtnGrp"].GameObject).onClick = ClickCloseBtn;
    }

    void SetTitle(string title)
    {
        nodes["LBTitle"].Label.text = title;
    }
    void SetMsg(string msg)
    {
        nodes["LBMsg"].Label.text = msg;
    }
}
