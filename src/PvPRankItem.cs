/*
 * Fills one row of the PvP ranking list from a server summary entry. Init caches the row's named
 * child nodes on first use, stores the entry, and then writes the rank, level, nickname, guild,
 * points, win/tie/lose record and stage-rank medal in turn. A row can be reinitialised with a new
 * entry, because every setter overwrites or hides what it touches.
 */
using Core.Utils;
using static Global;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class PvPRankItem : MonoBehaviour
{
    private Dictionary<string, App.UI.UnityNode> nodes;

    private App.Net.RankTopList.PvPAck.Summary item;

    public void Init(App.Net.RankTopList.PvPAck.Summary item)
    {
        if (this.nodes == null)
        {
            this.nodes = Manager.UI.Util.GetAllChild(base.transform);
        }
        this.item = item;
        this.SetData();
    }

    private void SetData()
    {
        this.SetRank();
        this.SetLevel();
        this.SetName();
        this.SetGuild();
        this.SetPoint();
        this.SetRecord();
        this.SetStageRankMedal();
    }

    private void SetRank()
    {
        this.nodes["LBRanking"].Label.text = this.item.ranking.ToString();
    }

    private void SetLevel()
    {
        this.nodes["LBLevel"].Label.text = this.item.level.ToString();
    }

    private void SetName()
    {
        this.nodes["LBName"].Label.text = this.item.nick;
    }

    private void SetGuild()
    {
        // A null or empty guild name shows "-" and hides the flag. Otherwise the emblem's bg,
        // color and mark ids each select a row of the guild icon table, and a missing id throws
        // KeyNotFoundException.
        if (this.item.guildName != null && this.item.guildName != string.Empty)
        {
            Dictionary<int, Table.Sheet.GuildIcon.Item> items = Singleton<Table.Manager>.Inst.Data.pGuildIcon.Items;
            this.nodes["LBGuildName"].Label.text = this.item.guildName;
            this.nodes["GOFlagBg"].Sprite.color = Manager.UI.Util.ConvertColorHex(items[this.item.guildEmblem.bg].BG_Color);
            this.nodes["GOMark"].Sprite.color = Manager.UI.Util.ConvertColorHex(items[this.item.guildEmblem.color].Icon_Color);
            this.nodes["GOMark"].Sprite.spriteName = items[this.item.guildEmblem.mark].Icon;
            this.nodes["GOFlagGrp"].GameObject.SetActive(true);
        }
        else
        {
            this.nodes["LBGuildName"].Label.text = "-";
            this.nodes["GOFlagGrp"].GameObject.SetActive(false);
        }
    }

    private void SetPoint()
    {
        this.nodes["LBPoint"].Label.text = this.item.points.ToString();
    }

    private void SetRecord()
    {
        // Shown as win/tie/lose; for example, 10 wins, 2 ties and 3 losses give "10/2/3".
        this.nodes["LBRecord"].Label.text = this.item.win + "/" + this.item.tie + "/" + this.item.lose;
    }

    private void SetStageRankMedal()
    {
        // Hidden first so a reused row does not keep the previous player's medal. It is shown only
        // for a nonzero rank with a non-empty icon name.
        this.nodes["SPMedal"].GameObject.SetActive(false);
        int stageRank = Global.Data.Ranking.GetStageRank(this.item.nick);
        if (stageRank != 0)
        {
            string stageRankMedalIconName = Manager.UI.Util.GetStageRankMedalIconName(stageRank);
            if (!string.IsNullOrEmpty(stageRankMedalIconName))
            {
                this.nodes["SPMedal"].Sprite.gameObject.SetActive(true);
                this.nodes["SPMedal"].Sprite.spriteName = stageRankMedalIconName;
            }
        }
    }
}
