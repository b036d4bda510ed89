/*
 * Message panel with a title, a message, and link, logout and close buttons. Init reads the title
 * and message keys from data[0] and data[1], and optional actions from data[2] and data[3]. The
 * link and logout buttons run their action, if one was given, and then close through the base
 * handler.
 */
using System.Collections.Generic;
using UnityEngine;
using App.UI;

public class LogoutPanel : TSBasePanel
{
    private Dictionary<string, UnityNode>   nodes       = null;
    private System.Action                   actionLink  = null;
    private System.Action                   actionLogout= null;

    public override void Init(App.Enum.UI_PANEL panel, object[] data)
	{
        // Here nodes are looked up and events wired before base.Init, and only once.
        if (null == nodes) {
            nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);

            SetEvent();
        }

        base.Init(panel, data);

        // Cleared on every Init so actions from an earlier opening do not run when this call
        // supplies fewer items.
        actionLink = null;
        actionLogout = null;

        // data must hold at least two strings; fewer items throw an index error, and non-strings
        // throw an invalid cast.
        string title = (string)data[0];
        string msg = (string)data[1];

        if (data.Length > 2) {
            actionLink = (System.Action)data[2];
        }   

        if (data.Length > 3) {
            actionLogout = (System.Action)data[3];
        }
        
        SetContext(title, msg);
        SetButton();
	}

    private void SetEvent() {
        UIEventListener.Get(nodes["GOCloseBtnGrp"].GameObject).onClick = ClickCloseBtn;
        UIEventListener.Get(nodes["GOLinkBtnGrp"].GameObject).onClick  = ClickLinkBtn;
        UIEventListener.Get(nodes["GOLogoutBtnGrp"].GameObject).onClick= ClickLogoutBtn;
    }

    private void SetContext(string title, string msg) {
        // Both values are treated as keys and passed through UIText before display.
        nodes[ "LBTitle" ].Label.text = Global.Manager.UI.Util.UIText( title );
        nodes["LBMsg"].Label.text = Global.Manager.UI.Util.UIText(msg);
    }

    private void SetButton() {
        // The button group is made visible again on every Init.
        nodes["GOBtnGrp"].GameObject.SetActive(true);
    }

    private void ClickLinkBtn(GameObject go) {
        if(actionLink != null) {
            actionLink();
        }

        ClickCloseBtn(go);
    }

    private void ClickLogoutBtn(GameObject go) {
        if (actionLogout != null) {
            actionLogout();
        }

        ClickCloseBtn(go);
    }
}
