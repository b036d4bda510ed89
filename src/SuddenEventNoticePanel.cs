/*
 * Briefly shows a notice text chosen by sale event category, then closes itself. Init stores the
 * category from data[0] and the lifetime from the constants table. SetData picks the text, and
 * Update counts the lifetime down each frame and ends the panel when it reaches zero. An unknown
 * category zeroes the lifetime and ends the panel at once.
 */
using UnityEngine;
using System.Collections.Generic;
using Table;
using Core.Utils;
using App.Enum;

public class SuddenEventNoticePanel : TSBasePanel
{
    private Dictionary<string, App.UI.UnityNode> nodes;

    /// <summary>
    /// Seconds left before closing, reduced by Time.deltaTime every frame.
    /// </summary>
    private float PopupShowTime;

    private SUDDEN_EVENT_SALE_CATEGORY EventType;

    public SuddenEventNoticePanel() : base()
    {
    }

    public override void Init(App.Enum.UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);

        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);
        }

        // With an empty array nothing is set up, and Update ends the panel once the lifetime is
        // not positive.
        if (data.Length == 0)
        {
            return;
        }

        EventType = (SUDDEN_EVENT_SALE_CATEGORY)data[0];

        PopupShowTime = Singleton<TableConst>.Instance.TIME_SALE_EVENT_POPUP_LIFETIME;

        SetData();
    }

    private void SetData()
    {
        nodes["GOInfoGrp"].GameObject.SetActive(true);

        // Several categories share one text key; for example, all three weapon trans categories
        // show the same notice.
        if (EventType == SUDDEN_EVENT_SALE_CATEGORY.ARMS_SHOP)
        {
            nodes["LBSystemMsg"].Label.text = Global.Manager.UI.Util.UIText("SuddenEvent_Noti_Weapon");
        }
        else if (EventType == SUDDEN_EVENT_SALE_CATEGORY.SHOP)
        {
            nodes["LBSystemMsg"].Label.text = Global.Manager.UI.Util.UIText("SuddenEvent_Noti_Buff");
        }
        else if (EventType == SUDDEN_EVENT_SALE_CATEGORY.WEAPON_TRANS_GET 
            || EventType == SUDDEN_EVENT_SALE_CATEGORY.WEAPON_TRANS_REFRESH 
            || EventType == SUDDEN_EVENT_SALE_CATEGORY.WEAPON_TRANS_BUY)
        {
            nodes["LBSystemMsg"].Label.text = Global.Manager.UI.Util.UIText("SuddenEvent_Noti_Trans");
        }
        else if (EventType == SUDDEN_EVENT_SALE_CATEGORY.GAME_REBORN)
        {
            nodes["LBSystemMsg"].Label.text = Global.Manager.UI.Util.UIText("SuddenEvent_Noti_Return");
        }
        else if (EventType == SUDDEN_EVENT_SALE_CATEGORY.SLEEP_RESET
            || EventType == SUDDEN_EVENT_SALE_CATEGORY.SLEEP_DISCOUNT)
        {   
            nodes["LBSystemMsg"].Label.text = Global.Manager.UI.Util.UIText("SuddenEvent_Noti_Sleep");
        }
        else
        {
            nodes["GOInfoGrp"].GameObject.SetActive(false);
            PopupShowTime = 0f;
            EndPanel();
        }
    }

    private void Update()
    {
        // A lifetime at or below zero ends the panel on the next frame, so a table value of 0
        // closes it at once.
        if (PopupShowTime > 0)
        {
            PopupShowTime -= Time.deltaTime;
            if (PopupShowTime <= 0)
            {
                PopupShowTime = 0;
                EndPanel();
            }
        }
        else
        {
            PopupShowTime = 0;
            EndPanel();
        }
    }
}
