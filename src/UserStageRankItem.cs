/*
 * Fills one daily-stage ranking row from a summary: rank, level, name with a fallback, a medal, a
 * guild block and two stage values. Each setter does nothing when the summary is null, so the row
 * keeps its earlier text. The medal shows only when the summary's idx also appears in
 * Global.Data.Ranking.newStageRankList, and its icon comes from the ranking.
 */
using Core.Utils;
using Table;
using Table.Sheet;
using UnityEngine;

public class UserStageRankItem : MonoBehaviour
{
    private App.Net.GetRank.DailyStageAck.Summary item;
    private System.Collections.Generic.Dictionary<string, App.UI.UnityNode> nodes;
	
    public void Init(App.Net.GetRank.DailyStageAck.Summary item)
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
		SetUserInfo();
		SetGuildInfo();
    }

    private void SetRank()
    {
        if (item != null)
        {
            this.nodes["LBRanking"].Label.text = this.item.ranking.ToString();
        }
    }

    private void SetUserInfo()
    {
        if (item != null)
        {
			this.nodes["LBLevel"].Label.text = this.item.level.ToString();

			// An empty nickname is replaced by a fallback text.
			if (this.item.nick == string.Empty)
			{
				this.nodes["LBName"].Label.text = Global.Manager.UI.Util.UIText("UI_ETC_301");
			}
			else
			{
				this.nodes["LBName"].Label.text = this.item.nick.ToString();
			}

            // The medal is hidden first so a reused row does not keep an earlier entry's medal.
            this.nodes["SPMedal"].Sprite.gameObject.SetActive(false);
            var mn = Global.Data.Ranking.newStageRankList;
            for (var idx = 0; idx < mn.Count; idx++)
            {
                // This local item shadows the field; this.item is the row's summary, item is the
                // list entry being compared.
                var item = mn[idx];
                if (item != null)
                {
                    if (item.idx == this.item.idx)
                    {
                        var ranking = this.item.ranking;

                        var medalIconName = Global.Manager.UI.Util.GetStageRankMedalIconName(ranking);
                        // An empty icon name means the rank has no medal, so the sprite stays
                        // hidden; a duplicate idx in the list only reapplies the same icon.
                        if (0 < medalIconName.Length)
                        {
                            this.nodes["SPMedal"].Sprite.gameObject.SetActive(true);
                            this.nodes["SPMedal"].Sprite.spriteName = medalIconName;
                        }
                    }
                }
            }
        }
    }

    private void SetGuildInfo()
    {
        if (item != null)
        {
            var guildIconTable = Singleton<Manager>.Inst.Data.pGuildIcon.Items;

            // A guild name of "0" counts as no guild, so the flag is hidden and the name shows
            // "-".
            if (item.guildName != "0")
            {
                nodes["GOFlagGrp"].GameObject.SetActive(true);

                nodes["LBGuildName"].Label.text = item.guildName;

                // The emblem's bg, color and mark values each index the icon table separately.
                nodes["GOFlagBg"].Sprite.color = Global.Manager.UI.Util.ConvertColorHex(guildIconTable[item.guildEmblem.bg].BG_Color);
                nodes["GOMark"].Sprite.color = Global.Manager.UI.Util.ConvertColorHex(guildIconTable[item.guildEmblem.color].Icon_Color);
                nodes["GOMark"].Sprite.spriteName = guildIconTable[item.guildEmblem.mark].Icon;
            }
            else
            {
                nodes["GOFlagGrp"].GameObject.SetActive(false);

                nodes["LBGuildName"].Label.text = "-";
            }

            // The max stage goes in the first column and the stage sum in the second.
            nodes["LBStage1"].Label.text = item.MaxStage.ToString();
            nodes["LBStage2"].Label.text = item.SumStage.ToString();
        }
    }

}
