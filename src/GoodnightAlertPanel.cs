/*
 * Shows a dialog with a toggle whose state is written to PlayerPrefs under "GoodnightAlertCheck"
 * as 1 or 0 on every change. Init resets the toggle to checked and writes it at once, so the
 * stored flag is 1 unless the player unchecks it before closing. Node lookup and click wiring run
 * only on the first Init of an instance.
 */
using App.Enum;
using App.UI;
using Core.Utils;
using System.Collections.Generic;
using UnityEngine;

public class GoodnightAlertPanel : TSBasePanel
{
    private Dictionary<string, UnityNode> nodes;
    bool bCheck = true;
    public GoodnightAlertPanel() : base()
    {
    }

    public override void Init(UI_PANEL panel, params object[] data)
    {
        base.Init(panel, data);
        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);
            SetEvent();
        }

        bCheck = true;

        ShowCheckAndSave();
    }

    private void SetEvent()
    {
        UIEventListener.Get(nodes["GOCloseBtnGrp"].GameObject).onClick = CloseBtnClick;
        UIEventListener.Get(nodes["GOOnceaDayBtn"].GameObject).onClick = OnceaDayBtnClick;
    }

    private void SetTitle(string title)
    {
        nodes["LBTitle"].Label.text = title;
    }

    private void SetMsg(string msg)
    {
        nodes["LBMsg"].Label.text = msg;
    }

    private void OnceaDayBtnClick(GameObject go)
    {
        bCheck = !bCheck;
        ShowCheckAndSave();
    }

    private void ShowCheckAndSave()
    {
        // The child named "check" under the button is the visible tick mark, and its active state
        // follows bCheck.
        nodes["GOOnceaDayBtn"].transform.Find("check").gameObject.SetActive(bCheck);
        SaveStageBackCheck(bCheck);
    }

    void SaveStageBackCheck(bool bCheck)
    {
        int minimize = 0;

        if (bCheck)
            minimize = 1;
        else
            minimize = 0;

        PlayerPrefs.SetInt("GoodnightAlertCheck", minimize);
        PlayerPrefs.Save();
    }

    private void CloseBtnClick(GameObject go)
    {
        ClickCloseBtn(go);
    }
}
