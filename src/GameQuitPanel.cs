/*
 * Quit confirmation panel whose quit button ends the application through Application.Quit and
 * whose close button uses the base close handling; both are wired once, on the first Init.
 */
using System.Collections.Generic;
using UnityEngine;
using App.UI;

public class GameQuitPanel : TSBasePanel
{
    private Dictionary<string, UnityNode> nodes = null;

    public override void Init(App.Enum.UI_PANEL panel, object[] data) {
        base.Init(panel, data);

        if (null == nodes) {
            nodes = Global.Manager.UI.Util.GetAllChild(this.transform);

            SetEvent();
        }
    }

    private void SetEvent() {
        UIEventListener.Get(nodes["GOQuiteBtn"].GameObject).onClick = ClickGameQuitBtn;
        UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
    }

    private void ClickGameQuitBtn(GameObject go) {
        Application.Quit();
    }
}
