/*
 * Requires both terms checkboxes to be ticked before confirming. Each Init clears both flags,
 * hides the check marks, unhooks the confirm button and shows its cover. Each toggle flips one
 * flag and its check mark; the confirm handler is attached only while both flags are true. Confirm
 * sends the push key and loads a scene that depends on the user's sleep state.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Table;
using Core.Utils;
using App.Net;

public class TermsPanel : TSBasePanel
{
    private Dictionary<string, App.UI.UnityNode> nodes;

    /// <summary>
    /// These flags track the check marks; both start false and flip together with them.
    /// </summary>
    private bool terms1;
    private bool terms2;

    public TermsPanel() : base()
    {
        
    }

    public override void Init(App.Enum.UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);

        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);

            // Listeners are wired once per instance; SetData still resets the state on every open.
            SetEvent();
        }

        SetData();
    }

    private void SetData()
    {
        nodes["GOTerms1Chk"].GameObject.SetActive(false);
        nodes["GOTerms2Chk"].GameObject.SetActive(false);

        terms1 = false;
        terms2 = false;
        UIEventListener.Get(nodes["GOConfirmBtn"].GameObject).onClick = null;
        nodes["SPConfirmCover"].GameObject.SetActive(true);
    }

    private void SetEvent()
    {
        UIEventListener.Get(nodes["GOTerms1ChkBtnGrp"].GameObject).onClick = ClickTermsChk;
        UIEventListener.Get(nodes["GOTerms2ChkBtnGrp"].GameObject).onClick = ClickTermsChk;
        UIEventListener.Get(nodes["GOTerms1InfoBtnGrp"].GameObject).onClick = ClickTermsInfo;
        UIEventListener.Get(nodes["GOTerms2InfoBtnGrp"].GameObject).onClick = ClickTermsInfo;
    }

    private void ClickTermsChk(GameObject go)
    {
        var chkGo = string.Empty;

        // Both check buttons share this handler, which picks the flag by the clicked object's
        // name.
        switch (go.name)
        {
            case "GOTerms1ChkBtnGrp":
                chkGo = "GOTerms1Chk";
                terms1 = !terms1;
                break;
            case "GOTerms2ChkBtnGrp":
                chkGo = "GOTerms2Chk";
                terms2 = !terms2;
                break;
        }

        if (nodes[chkGo].GameObject.activeSelf)
        {
            nodes[chkGo].GameObject.SetActive(false);
        }
        else
        {
            nodes[chkGo].GameObject.SetActive(true);
        }

        // For example, ticking 1 and then 2 enables confirm; unticking either one disables it
        // again.
        if (terms1 && terms2)
        {
            UIEventListener.Get(nodes["GOConfirmBtn"].GameObject).onClick = ClickConfirm;
            nodes["SPConfirmCover"].GameObject.SetActive(false);
        }
        else
        {
            UIEventListener.Get(nodes["GOConfirmBtn"].GameObject).onClick = null;
            nodes["SPConfirmCover"].GameObject.SetActive(true);
        }
    }

    private void ClickTermsInfo(GameObject go)
    {
        // Opens the terms addresses stored in the language table row for the current language.
        Table.Sheet.Language.Item lan = Singleton<Manager>.Inst.Data.pLanguage.Items[Global.Info.Language];
        switch (go.name)
        {
            case "GOTerms1InfoBtnGrp":
                Application.OpenURL(lan.Trems1);
                break;
            case "GOTerms2InfoBtnGrp":
                Application.OpenURL(lan.Trems2);
                break;
        }
    }

    private void ClickConfirm(GameObject go)
    {
        // The request is pushed with no callback, so the scene loads without waiting for a reply.
        Singleton<ApiTrans>.Inst.Push(new PushKeySet.Req(Global.Info.PushKey), null);
        // Sleep state 1 loads Goodnight; any other state loads Scenario.
        if (Global.Data.User.Sleep.state == 1)
        {
			Global.Manager.UI.Panel.LoadScene("Goodnight", false);
        }
        else
        {
        	Global.Manager.UI.Panel.LoadScene("Scenario", false);
        }
    }
}
