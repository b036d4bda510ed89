/*
 * Popup with a description label and one button that at first just closes the panel; after
 * SetButtonEvent, the same button runs the supplied action, plays the yes-group sound and then
 * closes.
 */
using UnityEngine;
using System.Collections.Generic;
using Table;
using App.UI;
using Core;

public class FreeADPanel : TSBasePanel {
    private System.Action action = null;
    private Dictionary<string, UnityNode> nodes = null;

    public override void Init(App.Enum.UI_PANEL panel, object[] data) {
        base.Init(panel, data);

        if (null == nodes) {
            nodes = Global.Manager.UI.Util.GetAllChild(this.transform);

            SetEvent();
        }
    }

    private void SetEvent() {
        UIEventListener.Get(nodes["GOQuiteBtn"].GameObject).onClick = ClickCloseBtn;
    }

    public void SetText(string text) {
        nodes["LBDesc"].GameObject.GetComponent<UILabel>().text = text;
    }

    public void SetButtonEvent(System.Action _action) {
        // Replaces the close-only handler; because SetEvent runs only on the first Init, the
        // replacement and the stored action stay in place for later openings.
        UIEventListener.Get(nodes["GOQuiteBtn"].GameObject).onClick = ClickActionBtn;
        action = _action;
    }

    private void ClickActionBtn(GameObject go) {
        if(action != null) action();
        nodes["GOYesBtnGrp"].SoundPlay.OnApply();

        ClickCloseBtn(go);
    }
}
