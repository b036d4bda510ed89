/*
 * Fills one guild row of a candy ranking from a server summary entry: rank, emblem, name, member
 * count and two candy totals. Unlike the character row it has no null check, so Init must receive
 * a non-null entry. CallDetailInfo requests details for the guild's GID, and OpenInfoPanel handles
 * the reply by opening the guild info panel or showing an error popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Core.Utils;

using App;
using App.UI;
using App.Enum;

using App.Net;
using static App.Net.GetRank;


public class GuildCandyRankItem : MonoBehaviour
{
    //< Field
    GuildCandyScoreAck.Summary item;
    Dictionary<string,UnityNode> nodes;


    #region Init Method

    public void Init(GuildCandyScoreAck.Summary item)
    {
        this.item = item;

        if ( null == nodes )
            nodes = Global.Manager.UI.Util.GetAllChild(this.transform);

        SetData();
    }

    void SetData()
    {
        SetRank();
        SetGuildInfo();
    }

    void SetRank()
    { 
         nodes["LBRanking"].Label.text = item.ranking.ToString();    
    }

    void SetGuildInfo()
    {
        Dictionary<int, Table.Sheet.GuildIcon.Item> guildIconItems = Core.Utils.Singleton<Table.Manager>.Inst.Data.pGuildIcon.Items;

        // The emblem's bg, color and mark values each index the guild icon table, so all three
        // must be existing keys.
        nodes["GOFlagBg"].Sprite.color = Global.Manager.UI.Util.ConvertColorHex(guildIconItems[item.guildEmblem.bg].BG_Color);
        nodes["GOMark"].Sprite.color = Global.Manager.UI.Util.ConvertColorHex(guildIconItems[item.guildEmblem.color].Icon_Color);
        nodes["GOMark"].Sprite.spriteName = guildIconItems[item.guildEmblem.mark].Icon;

        nodes["LBGuildName"].Label.text = item.guildName;
        // This shows current members over the configured guild maximum, for example "12/30" for 12
        // members and a limit of 30.
        nodes["LBCapacity"].Label.text = item.Count + "/" + Core.Utils.Singleton<TableConst>.Instance.Guild_Max_Member;
        nodes["LBCandy1"].Label.text = item.Candy1.ToString();
        nodes["LBCandy2"].Label.text = item.Candy2.ToString();
    }

    void CallDetailInfo()
    {
        Global.Data.Guild.SummaryReq(item.GID, new App.Data.Guild.OnRecv(OpenInfoPanel));
    }
    void OpenInfoPanel(System.Exception error, ReqBase reqBase)
    {
        try
        {
            // A request error is rethrown so it reaches the same popup path as a failed cast.
            if ( null != error )
                throw error;

            GuildSummary.Ack ack = (GuildSummary.Ack)reqBase;

            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.NEW_GUILD_INFO_PANEL, ack.guild);
        }
        catch ( System.Exception e )
        {
            // The exception message is passed to UIText as a text key for the popup body.
            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL, new object[]{Global.Manager.UI.Util.UIText("UI_ETC_140"),Global.Manager.UI.Util.UIText(e.Message)});
        }
    }
    #endregion

}
