/*
 * Shows one guild member row with party level, nickname, grade text and last access time, and can
 * open that member's user info panel. CallUserInfoDetail sends a user summary request by nickname.
 * OnRecv decodes the reply and opens the panel in its COMMEND view with the member and the reply.
 */
using System.Collections.Generic;
using UnityEngine;

using Table;
using App.Enum;
using App.Net;

using App.UI;

public class NewGuildMemberPanelItem : MonoBehaviour 
{
    public enum CANDY_TYPE {SEASON, ACCUM}

    Dictionary<string, UnityNode> nodes;
    
    Guild.Join item = null;
    int rank;
    
	public void Init(Guild.Join item)
    {
        if( nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);
        }
        this.item = item;
        SetData();
    }

    void SetData()
    {
        SetName();
        SetGrade();
        SetLastOnline();
    }

    void SetName()
    {
        nodes["LBLevel"].Label.text = item.partyLv.ToString();
        nodes["LBName"].Label.text = item.nick;
    }

        
    void SetGrade()
    {
        nodes["LBGrade"].Label.text = Global.Manager.UI.Util.GetStrGuildGrade(item.grade);
    }

    void SetLastOnline()
    {
        // Formats the current time against the member's lastAccess, both passed through
        // ToLocalTime first.
        string lst = Global.Manager.UI.Util.ConvertTimeToLangShort(Global.Utils.ToLocalTime(),Global.Utils.ToLocalTime(item.lastAccess), true, true);
        nodes["LBlastOnline"].Label.text = lst;
    }
       
    void CallUserInfoDetail()
    {
        // Nothing is requested while the player has no guild data.
        if( Global.Data.Guild.Data == null)
            return;
        
        UserSummary.Req obj = new UserSummary.Req();
        obj.nick = item.nick;
        
        Core.Utils.Singleton<ApiTrans>.Inst.PushSync( obj, OnRecv );
    }

    void OnRecv(string result, string reply, ReqBase req)
    {
        try
        {
            // Any result other than "success" becomes an exception carrying the result text, shown
            // through the error popup.
            if( result != "success" )
            {
                throw new System.Exception(result);
            }

            // The reply JSON is decoded into a UserSummary.Ack; a decode failure also lands in the
            // popup.
            UserSummary.Ack ack = Core.Utils.NJson.Decode<UserSummary.Ack>( reply);
            
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.NEW_GUILD_USER_INFO_PANEL, NewGuildUserInfoPanel.VIEW_TYPE.COMMEND, item, ack);
                      
        }
        catch (System.Exception e)
        {
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, 
                                                Global.Manager.UI.Util.UIText("UI_ETC_140"), 
                                                Global.Manager.UI.Util.UIText(e.Message));     
        }       
    }
}
