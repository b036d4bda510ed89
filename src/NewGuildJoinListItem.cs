/*
 * Fills one row of the guild search list with a guild's emblem, name, join rule, member count and
 * points. On a click it fetches that guild's full summary and opens the guild info panel. Init can
 * run many times on the same row as the list scrolls; it caches the node map once and redraws from
 * the new item each time.
 */
using UnityEngine;
using System.Collections.Generic;

using Table;
using App.Net;
using App.Enum;

using App.UI;

public class NewGuildJoinListItem : MonoBehaviour
{
    Dictionary<string, UnityNode> nodes;

    /// <summary>
    /// The list entry currently bound to this row, replaced on each Init.
    /// </summary>
    GuildList.Item item = null;

    public void Init(GuildList.Item item)
    {
        if(nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);
        }
        this.item = item;

        SetData();
    }

    void SetData()
    {
        SetEmblem();
        SetGuildName();
        SetGuildType();
        SetGuildCapacity();
        SetTotalStage();
    }

    void SetEmblem()
    {
        Dictionary<int,Table.Sheet.GuildIcon.Item> iconData = Core.Utils.Singleton<Table.Manager>.Inst.Data.pGuildIcon.Items;
        // Ids below 1 fall back to icon row 1, the same rule the info panel uses for emblems.
        int bg = item.emblem.bg < 1 ? 1 : item.emblem.bg;
        int color = item.emblem.color < 1 ? 1 : item.emblem.color;
        int mark = item.emblem.mark < 1 ? 1 : item.emblem.mark;

        nodes["GOFlagBg"].Sprite.color = (Color)Global.Manager.UI.Util.ConvertColorHex(iconData[bg].BG_Color);
        nodes["GOMark"].Sprite.color = (Color)Global.Manager.UI.Util.ConvertColorHex(iconData[color].Icon_Color);
        nodes["GOMark"].Sprite.spriteName = iconData[mark].Icon;
    }

    void SetGuildName()
    {
        nodes["LBGulidName"].Label.text = item.name;
    }

    void SetGuildType()
    {
        string str = string.Empty;
        switch((GUILD_JOIN_TYPE)item.joinType)
        {
            case GUILD_JOIN_TYPE.PUBLIC:
                str+=Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_008"].Text;
                str+="/";
                str+=Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Character_004"].Text+" ";
                str+=item.minLv;
                break;
            case GUILD_JOIN_TYPE.INVITE: 
                str+=Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_009"].Text;
                str+="/";
                str+=Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Character_004"].Text+" ";
                str+=item.minLv;
                break;
            case GUILD_JOIN_TYPE.PRIVATE: 
                str+=Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_010"].Text;
                break;
        }
        
        nodes["LBType"].Label.text = str;
    }

    void SetGuildCapacity()
    {
        // Uses the entry's joinNum rather than a member list; joinNum 12 with a limit of 30 shows
        // "12/30".
        nodes["LBCapacity"].Label.text = item.joinNum + "/" + Core.Utils.Singleton<TableConst>.Instance.Guild_Max_Member;
    }

    void SetTotalStage()
    {
        nodes["LBTotalStage"].Label.text = item.points.ToString();
    }

    /// <summary>
    /// Bound by name through an EventDelegate in NewGuildJoinListPanel.AllcateIcon, so renaming it
    /// breaks that click binding. It sends a summary request for this row's guild id.
    /// </summary>
    void CallDetailInfo()
    {
        Global.Data.Guild.SummaryReq(item.gid, OpenInfoPanel);
    }
    
    void OpenInfoPanel(System.Exception error, ReqBase reqBase = null)
    {
        try
        {   
            // Any error, including a failed cast below, ends in the shared error popup.
            if( error != null )
            {
                throw error;
            }       

            // The response is cast to GuildSummary.Ack, and its guild becomes data[0] of
            // NewGuildInfoPanel.Init.
            GuildSummary.Ack data = (GuildSummary.Ack)reqBase;
            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.NEW_GUILD_INFO_PANEL, data.guild);
        }
        catch(System.Exception ex)
        {
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, 
                                            Global.Manager.UI.Util.UIText("UI_ETC_140"), 
                                            Global.Manager.UI.Util.UIText(ex.Message));
        }
    }
}
