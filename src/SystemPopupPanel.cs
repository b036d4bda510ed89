/*
 * Queues system messages and shows them one at a time, each for Event_Notify_LifeTime seconds.
 * Init resets the timer and queues the type and optional int from data, showing that entry at
 * once. When the timer runs out, ChangeNextMessage drops the head entry and either shows the next
 * one with a fresh timer or ends the panel. Mimic types hide the main panel and open a separate
 * panel instead of setting text.
 */
using System.Collections.Generic;
using UnityEngine;
using Core.Utils;
using Table;
using System;
using App.Net;
using App.Enum;
using App.UI;

public class SystemPopupPanel : TSBasePanel
{
    /// <summary>
    /// One queued message; param is used as a format argument or as an event table key, depending
    /// on the type.
    /// </summary>
    public struct SystemPopup
    {
        public SYSTEMPOPUP_TYPE popupType;
        public int param;
    }


    public GameObject RootPanel;
    public UILabel SystemMsgLable;

    public GameObject EventIcon;

    /// <summary>
    /// The countdown for the message on screen; 0 means the countdown is stopped.
    /// </summary>
    private float SystemPopupDeltaTiem;
    private List<SystemPopup> popupList;

    public SystemPopupPanel() : base()
    {
    }

    public override void Init(App.Enum.UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);

        if (popupList == null)
        {
            popupList = new List<SystemPopup>();
        }

        gameObject.SetActive(true);
        SystemPopupDeltaTiem = Singleton<TableConst>.Instance.Event_Notify_LifeTime;

        EventIcon.SetActive(false);

        if (data.Length == 0)
        {
            return;
        }

        SYSTEMPOPUP_TYPE popupType = (SYSTEMPOPUP_TYPE)data[0];

        // param is read only when data has exactly two elements, and it must be a boxed int; any
        // other length uses 0.
        if (data.Length == 2)
        {
            int param = (int)data[1];
            InsertSystemPopup(popupType, param);
            SetLable(popupType, param);
        }
        else
        {
            InsertSystemPopup(popupType);
            SetLable(popupType);
        }
    }

    public void InsertSystemPopup(SYSTEMPOPUP_TYPE popupType, int param = 0)
    {
        var temp = new SystemPopup();
        temp.popupType = popupType;
        temp.param = param;

        popupList.Add(temp);
    }

    void Update()
    {
        // Once the countdown reaches zero it stays stopped until Init or ChangeNextMessage sets it
        // again.
        if (SystemPopupDeltaTiem > 0)
        {
            SystemPopupDeltaTiem -= Time.deltaTime;

            if (SystemPopupDeltaTiem <= 0)
            {
                ChangeNextMessage();
            }
        }
    }

    void ChangeNextMessage()
    {
        if (popupList.Count > 0)
        {
            // The head entry is the one on screen, so it is removed before moving on.
            popupList.RemoveAt(0);
        }

        if (popupList.Count <= 0)
        {
            SystemPopupDeltaTiem = 0f;
            EndPanel();

            return;
        }

        SystemPopupDeltaTiem = Singleton<TableConst>.Instance.Event_Notify_LifeTime;
        SetLable(popupList[0].popupType, popupList[0].param);
    }

    private void SetLable(SYSTEMPOPUP_TYPE type, int param = 0)
    {
        string text = string.Empty;

        mainPanel.SetActive(true);
        
        switch (type)
        {
            case SYSTEMPOPUP_TYPE.RECONNECT:
                text = Singleton<Manager>.Inst.Data.pUIText.Items["UI_ETC_205"].Text;
                break;
            case SYSTEMPOPUP_TYPE.CHECKINGSERVER:
                // Uses the same text key as RECONNECT, with param put into the format string.
                text = string.Format(Singleton<Manager>.Inst.Data.pUIText.Items["UI_ETC_205"].Text, param);
                break;
            case SYSTEMPOPUP_TYPE.EVENTNOTICE:
                EventIcon.SetActive(true);
                // An unknown event id skips straight to the next message, which may end the panel,
                // and returns before the label is set.
                if (!Singleton<Manager>.Inst.Data.pEvent.Items.ContainsKey(param))
                {
                    ChangeNextMessage();
                    return;
                }
                text = Singleton<Manager>.Inst.Data.pEvent.Items[param].Ingame_Notify;
                break;
            case SYSTEMPOPUP_TYPE.MIMIC_NOTIFY:
                {
                    mainPanel.SetActive(false);
                    SetMimicEventPopup();
                    break;
                }
            case SYSTEMPOPUP_TYPE.MIMIC_REWARD:
                {
                    mainPanel.SetActive(false);
                    SetMimicEventPopup();
                    break;
                }
        }

        // Unity's check for an object that is unassigned or destroyed; mimic types leave the text
        // empty.
        if (SystemMsgLable)
        {
            SystemMsgLable.text = text;
        }
    }

    void SetMimicEventPopup()
    {
        Global.Manager.UI.Panel.ShowPanel(UI_PANEL.MIMICEVENT_POPUP_PANEL);
    }
}
