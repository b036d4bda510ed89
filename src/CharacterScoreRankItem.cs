/*
 * Fills one row of a character-score ranking list from a server summary entry. Init stores the
 * entry, builds the child node map on first use, then SetData writes rank, level, name, medal,
 * guild emblem and power into those nodes. Every setter does nothing when the entry is null. A row
 * can be given another entry by calling Init again, because the node map is built only once and
 * each setter overwrites or re-hides what it touched.
 */
using System.Collections.Generic;
using UnityEngine;

using Core.Utils;

using App;
using App.UI;
using App.Enum;

using App.Net;
using static App.Net.GetRank;


public class CharacterScoreRankItem : MonoBehaviour
{
    //< Field
    CharacterScoreAck.Summary item;
    Dictionary<string,UnityNode> nodes;


    #region Init Method

    public void Init(CharacterScoreAck.Summary item)
    {
        this.item = item;

        // The child lookup runs once per component, and later Init calls reuse the same map.
        if ( null == nodes )
            nodes = Global.Manager.UI.Util.GetAllChild(this.transform);

        SetData();
    }

    void SetData()
    {
        SetRank();
        SetUserInfo();
        SetGuildInfo();
    }

    void SetRank()
    {
        if ( null != item )
        {
            nodes["LBRanking"].Label.text = item.ranking.ToString();
        }
    }

    void SetUserInfo()
    {
        if ( null != item )
        {
            nodes["LBLevel"].Label.text = item.level.ToString();

            // An empty nick falls back to a localized placeholder text key.
            if ( item.nick == string.Empty)
                nodes["LBName"].Label.text = Global.Manager.UI.Util.UIText("UI_ETC_301");
            else
                nodes["LBName"].Label.text = item.nick.ToString();

            // The medal is hidden first so a reused row never keeps the medal from its previous
            // entry.
            nodes["SPMedal"].Sprite.gameObject.SetActive(false);

            List<CharacterScoreAck.Summary> summaryScoreList = Global.Data.Ranking.newcharacterScoreRankList;
            // A medal is shown only when this entry's idx also appears in the global ranking list
            // and the rank maps to a non-empty icon name; otherwise it stays hidden.
            for ( int ii = 0; ii < summaryScoreList.Count; ++ii )
            {
                CharacterScoreAck.Summary scoreSummary = summaryScoreList[ii];
                if ( scoreSummary != null && scoreSummary.idx == item.idx )
                {
                    int iRank = item.ranking;
                    string strIconName = Global.Manager.UI.Util.GetStageRankMedalIconName(iRank);
                    if ( strIconName.Length > 0 )
                    {
                        nodes["SPMedal"].Sprite.gameObject.SetActive(true);
                        nodes["SPMedal"].Sprite.spriteName = strIconName;
                    }
                }
            }
        }
    }
    void SetGuildInfo()
    {
        if ( null != item )
        {
            Dictionary<int, Table.Sheet.GuildIcon.Item> guildIconItems = Core.Utils.Singleton<Table.Manager>.Inst.Data.pGuildIcon.Items;
            // A guild name of "0" is treated as no guild, so the flag group is hidden and "-" is
            // shown instead.
            if ( item.guildName != "0" )
            {
                nodes["GOFlagGrp"].GameObject.SetActive(true);
                nodes["LBGuildName"].Label.text = item.guildName;

                // The emblem's bg, color and mark values each index the guild icon table
                // separately, so all three must be existing keys.
                nodes["GOFlagBg"].Sprite.color = Global.Manager.UI.Util.ConvertColorHex(guildIconItems[item.guildEmblem.bg].BG_Color);
                nodes["GOMark"].Sprite.color = Global.Manager.UI.Util.ConvertColorHex(guildIconItems[item.guildEmblem.color].Icon_Color);
                nodes["GOMark"].Sprite.spriteName = guildIconItems[item.guildEmblem.mark].Icon;
            }
            else
            {
                nodes["GOFlagGrp"].GameObject.SetActive(false);
                nodes["LBGuildName"].Label.text = "-";
            }

            // Power is written whether or not the entry has a guild.
            nodes["LBStage1"].Label.text = item.CharacterPower.ToString();
        }
    }
    #endregion



}
