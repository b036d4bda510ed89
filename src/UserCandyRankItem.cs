/*
 * Fills one candy ranking row from a score summary: rank, level, nickname, a guild block and two
 * candy counts. Init stores the summary, caches the node map on first use, and writes every label,
 * reading the item fields without a null check.
 */
using Core.Utils;
using Table;
using Table.Sheet;
using UnityEngine;

public class UserCandyRankItem : MonoBehaviour
{
    public App.Net.GetRank.UserCandyScoreAck.Summary item;
    private System.Collections.Generic.Dictionary<string, App.UI.UnityNode> nodes;

    public void Init(App.Net.GetRank.UserCandyScoreAck.Summary item)
    {
        this.item = item;

        if (nodes == null)
        {
            this.nodes = Global.Manager.UI.Util.GetAllChild(this.transform);
        }

        SetData();
    }

    private void SetData()
    {
        SetRank();
        SetGuildInfo();
        SetUserInfo();
    }

    private void SetRank()
    {
        this.nodes["LBRanking"].Label.text = this.item.ranking.ToString();
    }

    private void SetUserInfo()
    {
        this.nodes["LBLevel"].Label.text = this.item.level.ToString();
        this.nodes["LBName"].Label.text = this.item.nick.ToString();
    }

    private void SetGuildInfo()
    {
        var guildIconTable = Singleton<Manager>.Inst.Data.pGuildIcon.Items;

        // A guild name of "0" counts as no guild, so the emblem group is hidden and the name shows
        // "-".
        if (item.guildName != "0")
        {
            nodes["GOGuildGrp"].GameObject.SetActive(true);

            nodes["LBGuildName"].Label.text = item.guildName;

            // The emblem's bg, color and mark values each index the guild icon table separately,
            // so the background color, mark color and mark sprite can come from different rows.
            nodes["GOFlagBg"].Sprite.color = Global.Manager.UI.Util.ConvertColorHex(guildIconTable[item.guildEmblem.bg].BG_Color);
            nodes["GOMark"].Sprite.color = Global.Manager.UI.Util.ConvertColorHex(guildIconTable[item.guildEmblem.color].Icon_Color);
            nodes["GOMark"].Sprite.spriteName = guildIconTable[item.guildEmblem.mark].Icon;
        }
        else
        {
            nodes["GOGuildGrp"].GameObject.SetActive(false);

            nodes["LBGuildName"].Label.text = "-";
        }

        // The candy counts are written in both branches.
        nodes["LBCandy1"].Label.text = item.Candy1.ToString();
        nodes["LBCandy2"].Label.text = item.Candy2.ToString();
    }
}
