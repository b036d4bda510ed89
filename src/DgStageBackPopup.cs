/*
 * Confirmation popup for leaving a stage, with a "once a day" toggle. The toggle is saved to
 * PlayerPrefs as 1 or 0 under "StageBackCheck" each time the popup opens and each time it changes.
 * The close button runs the optional callback passed in data[0] and then closes the panel.
 */
#region

using System.Collections.Generic;
using App.UI;

#endregion

public class DgStageBackPopup : TSBasePanel
{
    private Dictionary<string, UnityNode> nodes;
    private bool bCheck = true;
    private System.Action actionYes;

    public DgStageBackPopup()
    {
    }

    public override void Init(App.Enum.UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);
        // Node lookup and click binding happen only on the first Init, since the panel may be
        // opened again.
        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);
            SetEvent();
        }

        // Each opening resets the toggle to checked and saves it at once.
        bCheck = true;
        ShowCheckAndSave();

        if (data.Length > 0)
        {
            // The first data item must be a System.Action, or the cast throws.
            actionYes = (System.Action)data[0];
        }
    }


    private void SetEvent()
    {
        UIEventListener.Get(nodes["GOCloseBtnGrp"].GameObject).onClick = ClickStageBack;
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

    private void OnceaDayBtnClick(UnityEngine.GameObject go)
    {
        bCheck = !bCheck;
        ShowCheckAndSave();
    }

    private void ShowCheckAndSave()
    {
        nodes["GOOnceaDayBtn"].transform.Find("check").gameObject.SetActive(bCheck);
        SaveStageBackCheck(bCheck);

    }

    private void SaveStageBackCheck(bool bCheck)
    {
        int ncheck = 0;
        if (bCheck == true)
        {
            ncheck = 1;
        }
        else
        {
            ncheck = 0;
        }

        UnityEngine.PlayerPrefs.SetInt("StageBackCheck", ncheck);
        UnityEngine.PlayerPrefs.Save();
    }

    private void ClickStageBack(UnityEngine.GameObject go)
    {
        // The callback runs before the panel closes.
        if (actionYes != null)
        {
            actionYes();
        }

        ClickCloseBtn(go);
    }
}
