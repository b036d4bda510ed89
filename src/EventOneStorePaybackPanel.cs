/*
 * Small panel with a close button and a button that plays its click sound and then opens a fixed
 * web page through Application.OpenURL.
 */
using System;
using UnityEngine;
using App.Data;
using App.UI;
using App.Net;
using Core.Utils;
using Table;

public class EventOneStorePaybackPanel : TSBasePanel
{
    public GameObject goBtnClose;
    public GameObject goBtnEventURL;

    #region TS Panel Start
    public override void Init(App.Enum.UI_PANEL panel, params System.Object[] data)
    {
        base.Init(panel, data);

        // Listeners are assigned on every Init, but onClick is replaced rather than added to, so
        // repeated opens do not stack handlers.
        SetEvent();
    }
    #endregion

    #region SetEvent
    private void SetEvent()
    {
        UIEventListener.Get(goBtnClose).onClick = ClickCloseBtn;
        UIEventListener.Get(goBtnEventURL).onClick = OnClick_GoURLBtn;
    }

    private void OnClick_GoURLBtn(GameObject go)
    {
        // SFX
        EFUISoundPlay eFSP = goBtnEventURL.GetComponent<EFUISoundPlay>();
        eFSP.OnApply();

        Application.OpenURL("https://www.onestore.co.kr/images/event/EVENT_181205259/preview/main.html");
    }
    public override void ClickCloseBtn(GameObject go)
    {
        EndPanel();
    }
    #endregion
}
