/*
 * Lets the player write a title and body and send them as a guild inbox message. Init wires the
 * body input's change event and the buttons once; every opening then clears both inputs and sets
 * the label texts. Sending strips line breaks and calls SendInbox. RecvSendMail then either shows
 * an error popup or closes the panel.
 */
using UnityEngine;
using System.Collections.Generic;

using App.UI;
using App.Net;
using App.Data;

public class NewGuildMsgPanel : TSBasePanel
{
    Dictionary<string, UnityNode> nodes;
        
    /// <summary>
    /// Inspector-assigned body input whose change event updates CountLabel.
    /// </summary>
    public UIInput ContextInput;
    public UILabel CountLabel;

	public override void Init( App.Enum.UI_PANEL panel, params object[] data ) 
    {
        if( nodes == null) 
        {
            nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform); 
            ContextInput.onChange.Add(new EventDelegate(OnChange));
            SetEvent();
        }
        base.Init( panel, data );
        SetData();
	}

    void SetData()
    {
        SetInfoData();
    }

    void SetEvent()
    {
        UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
        UIEventListener.Get(nodes["GOSendBtn"].GameObject).onClick = ClickSendBtn;
    }

    void SetInfoData()
    {
        nodes["LBMsgTitle"].Label.text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_053"].Text;
        nodes["LBMsgContext"].Label.text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_054"].Text;
        nodes["GOContextInput"].transform.GetComponent<UIInput>().value = string.Empty;
        nodes["GOTitleInput"].transform.GetComponent<UIInput>().value = string.Empty;
    }

    void OnChange()
    {
        // Shows the body length over 200, so 45 characters gives "45 / 200"; the 200 is only
        // displayed here.
        CountLabel.text = ContextInput.value.Length.ToString() + " / 200";
    }

    void ClickSendBtn(GameObject go)
    {
        string title = nodes["GOTitleInput"].transform.GetComponent<UIInput>().value;
        string context = nodes["GOContextInput"].transform.GetComponent<UIInput>().value;

        // Only \n characters are removed, so a body of "hi\nall" is sent as "hiall".
        title = title.Replace("\n",string.Empty);
        context = context.Replace("\n",string.Empty);
        
        Global.Data.Guild.SendInbox( title, context, RecvSendMail );
    }

    void RecvSendMail(System.Exception ex, ReqBase req = null)
    {
        // An error keeps the panel open with the typed text and shows the popup; success closes
        // the panel.
        if( ex != null )  
        {
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, 
                                            Global.Manager.UI.Util.UIText("UI_ETC_140"), 
                                            Global.Manager.UI.Util.UIText(ex.Message));
        }
        else
        {
            EndPanel();
        }          
    }  
}
