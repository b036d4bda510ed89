/*
 * Timed guild-event popup: each Init restarts a countdown from a table lifetime and fills the
 * title, description and bubble text from UI text keys chosen by the guild season state. Update
 * counts the time down each frame and ends the panel when it reaches zero. Only the PERSUATION,
 * PICK_UP_BELL and END_PREV_SEASON states set text; any other state leaves the labels as they
 * were.
 */
using UnityEngine;
using System.Collections.Generic;
using Table;
using App.UI;
using Core;
using Core.Utils;

public class MimicEventPopupPanel : TSBasePanel
{
    private Dictionary<string, UnityNode>   nodes                   = null;

    private GameObject                      popupMimic              = null;

    //팝업 유지 시간 처리용.
    private float                           SystemPopupDeltaTiem    = 0.0f;
    private float                           PopupShowTime           = 0.0f;

    public override void Init(App.Enum.UI_PANEL panel, object[] data)
	{
        if (null == nodes)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);

            //팝업 유지 시간.
            SystemPopupDeltaTiem = Singleton<TableConst>.Instance.Event_Notify_LifeTime;
        }
        // The lifetime is read from the table only on the first Init, but every Init restarts the
        // countdown from it.
        PopupShowTime = SystemPopupDeltaTiem;
        PlayMimic();
        // Each state uses its own group of three keys, with the description key listed before the
        // bubble key; for the mimic event, 128 is the title, 130 the description and 129 the
        // bubble.
        switch(Global.Data.Guild.Season.state) {
            case App.Data.Guild.DataSeason.EVENT_STEP.PERSUATION:
                SetMimicEvent();
            break;
            case App.Data.Guild.DataSeason.EVENT_STEP.PICK_UP_BELL:
                SetGoldenBellEvent();
                break;
            case App.Data.Guild.DataSeason.EVENT_STEP.END_PREV_SEASON:
                SetRewardEvent();
                break;
        }

        // Text is set before base.Init runs.
        base.Init(panel, data);
    }

    public void SetMimicEvent() {
        string title = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_128"].Text;
        string msg = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_130"].Text;
        string sub = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_129"].Text;

        nodes["LBPopupTitle"].Label.text = title;
        nodes["LBPopupDesc"].Label.text = msg;
        nodes["LBMimicBubble"].Label.text = sub;
    }

    public void SetGoldenBellEvent() {
        string title = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_131"].Text;
        string msg = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_133"].Text;
        string sub = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_132"].Text;

        nodes["LBPopupTitle"].Label.text = title;
        nodes["LBPopupDesc"].Label.text = msg;
        nodes["LBMimicBubble"].Label.text = sub;
    }

    public void SetRewardEvent() {
        string title = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_134"].Text;
        string msg = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_136"].Text;
        string sub = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_135"].Text;

        nodes["LBPopupTitle"].Label.text = title;
        nodes["LBPopupDesc"].Label.text = msg;
        nodes["LBMimicBubble"].Label.text = sub;
    }

    private void Update()
    {
        // A lifetime of zero or less never starts the countdown, so the panel then does not close
        // by itself.
        if(PopupShowTime > 0.0f)
        {
            PopupShowTime -= Time.deltaTime;

            //타이머 종료시 처리.
            if(PopupShowTime <= 0.0f)
            {
                // Clamped to zero so the outer check fails from then on and EndPanel is called
                // once per countdown.
                PopupShowTime = 0.0f;
                EndPanel();
            }
        }
    }

    private void PlayMimic()
    {
    }
}
