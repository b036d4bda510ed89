/*
 * Shows a confirmation panel in one of two modes, selected by a PANEL_TYPE in data[0]. Init builds
 * the node lookup and binds the close button only once. SetData runs on every Init and fills the
 * title, description and confirm label from the UI text table, then rebinds the confirm button for
 * the mode. JOIN's confirm just closes the panel. WITHDRAW's confirm ends the guild panel, resets
 * chatting and closes this panel.
 */
using UnityEngine;
using System.Collections.Generic;

using App.UI;
using App.Net;
using static App.Const;
using App.Enum;
using Core.Utils;

public class GuildCommonPanel : TSBasePanel {
    public enum PANEL_TYPE {
        JOIN,
        WITHDRAW
    }

    private Dictionary<string, UnityNode> nodes;
    
    /// <summary>
    /// data[0] must be a PANEL_TYPE, or the cast throws.
    /// </summary>
    public override void Init(UI_PANEL panel, object[] data) {
        base.Init(panel, data);

        if(nodes == null) {
            nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);
            // The close handler never changes, so it is bound once; the confirm handler depends on
            // the mode and is reassigned in SetData.
            SetEvent();
        }

        SetData((PANEL_TYPE)data[0]);
    }

    public void SetData(PANEL_TYPE type) {
        switch(type) {
            case PANEL_TYPE.JOIN: {
                    SetTitle("UI_GUILD_005");
                    SetDesc("UI_GUILD_056");
                    SetBtn("UI_ETC_011");


                    UIEventListener.Get(nodes["GOConfrimBtn"].GameObject).onClick = ClickCloseBtn;
                    break;
                }
            case PANEL_TYPE.WITHDRAW: {
                    SetTitle("UI_GUILD_057");
                    SetDesc("UI_GUILD_058");
                    SetBtn("UI_GUILD_011");

                    UIEventListener.Get(nodes["GOConfrimBtn"].GameObject).onClick = ClickWithdrawBtn;
                    break;
                }
        }
    }

    private void SetTitle(string code) {
        nodes["LBTitle"].Label.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items[code].Text;
    }

    private void SetDesc(string code) {
        nodes["LBDesc"].Label.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items[code].Text;
    }

    private void SetBtn(string code) {
        nodes["LBConfirmBtn"].Label.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items[code].Text;
    }
    
    

    private void SetEvent() {
        UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
    }

    private void ClickWithdrawBtn(GameObject go) {
        // LoadPanel is used here to get the guild panel object so it can be ended alongside this
        // one.
        GameObject pObj = Global.Manager.UI.Panel.LoadPanel(UI_PANEL.NEW_GUILD_PANEL);
        TSBasePanel pBase = pObj.GetComponent<TSBasePanel>();
        
        pBase.EndPanel();
        Global.Manager.UI.Panel.ResetChating(false);

        EndPanel();
    }

    /// <summary>
    /// A non-null error is rethrown so the catch shows it as a popup. On success, ending the guild
    /// panel waits for this panel's tween to finish.
    /// </summary>
    private void RecvWithdraw(System.Exception error, AckBase req) {
        try {
            if(error != null) {
                throw error;
            }
            
            AddAniTweenFinishEvent(() => {
                GameObject pObj = Global.Manager.UI.Panel.LoadPanel(UI_PANEL.NEW_GUILD_PANEL);
                TSBasePanel pBase = pObj.GetComponent<TSBasePanel>();
                
                pBase.EndPanel();
            });
            Global.Manager.UI.Panel.ResetChating(false);

            EndPanel();
        }
        catch(System.Exception e) {
            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL, new object[] { Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText(e.Message) });
        }
    }
}
