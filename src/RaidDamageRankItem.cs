/*
 * Fills one row of the raid damage ranking from a raid join record and its list position: rank,
 * damage, the member's medal, level and name, the boss name and icon, and up to five main and five
 * stand-by party icons. Init must run first. It caches the child node lookup, stores the join and
 * finds the matching guild member, then either hides the row or calls the setters that read those
 * fields. Rows are reused, so each setter overwrites or clears what a previous record left behind.
 */
#region

using Core.BigInt;
using Core.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using static Table.Sheet.Guild_Raid;
using static Table.Sheet.Monster;
using UnityEngine;

#endregion

public class RaidDamageRankItem : MonoBehaviour
{
    private Dictionary<string, App.UI.UnityNode> nodes;
    private List<CharIconItem> mainPartyItem;
    private List<CharIconItem> subPartyItem;

    private App.Net.RaidBoss.Join nowJoin;
    private int rank;
    private App.Net.Guild.Join guildMemInfo;


    public void Init(App.Net.RaidBoss.Join join, int rank = -1)
    {
        // The node lookup is built once per component, and later Init calls on a recycled row
        // reuse it.
        if (nodes == null) nodes = Global.Manager.UI.Util.GetAllChild(transform);


        nowJoin = join;
        // The stored rank is one more than the argument, so position 0 displays as 1 and the
        // default -1 displays as 0.
        this.rank = rank + 1;

        if (nowJoin == null)
        {
            SetActive(false);
            return;
        }

        var allGuildMembers = Global.Data.Guild.Data.joins;
        // A row whose join uuid is not among the current guild members is hidden, because the
        // name, level and medal all come from that member record.
        guildMemInfo = allGuildMembers.Find(x => x.uuid.Equals(join.uuid));
        if (guildMemInfo == null)
        {
            SetActive(false);
            return;
        }

        SetActive(true);
        SetData();
    }

    public void SetActive(bool isActive)
    {
        gameObject.SetActive(isActive);
    }


    private void SetData()
    {
        SetRank();
        SetMedal();
        SetUserInfo();
        SetBossInfo();
        SetMainPartyList();
        SetSubPartyList();
    }
    
    
    private void SetRank()
    {
        nodes["LBRank"].Label.text = rank.ToString();
        nodes["LBDamage"].Label.text = new BigInteger(nowJoin.damage).ToDisplay();
    }


    private void SetMedal()
    {
        // The medal is hidden first so a reused row does not keep the previous member's medal; it
        // is shown again only for a non-zero stage rank whose icon name is non-empty.
        nodes["SPMedal"].Sprite.gameObject.SetActive(false);
        var rank = Global.Data.Ranking.GetStageRank(guildMemInfo.nick);
        if (rank != 0)
        {
            var medalName = Global.Manager.UI.Util.GetStageRankMedalIconName(rank);
            if (!string.IsNullOrEmpty(medalName))
            {
                nodes["SPMedal"].Sprite.gameObject.SetActive(true);
                nodes["SPMedal"].Sprite.spriteName = medalName;
            }
        }
    }


    private void SetUserInfo()
    {
        nodes["LBLevel"].Label.text = guildMemInfo.partyLv.ToString();
        nodes["LBName"].Label.text = guildMemInfo.nick;
    }


    private void SetBossInfo()
    {
        // A linear scan finds the first raid table row whose boss id equals the join's boss. If
        // none matches, the boss labels keep their previous text.
        Table.Sheet.Guild_Raid.Item raidTableInfo = null;
        foreach (var data in Singleton<Table.Manager>.Inst.Data.pGuild_Raid.Items)
        {
            var tableInfo = data.Value;
            if (tableInfo.Boss_ID == nowJoin.boss)
            {
                raidTableInfo = tableInfo;
                break;
            }
        }

        if (raidTableInfo == null) return;
        var bossTableInfo = Singleton<Table.Manager>.Inst.Data.pMonster.Items[raidTableInfo.Boss_ID];

        nodes["LBBossName"].Label.text = bossTableInfo.Name;
        nodes["SPBossIcon"].Sprite.spriteName = raidTableInfo.CharacterIcon;
    }


    private void SetMainPartyList()
    {
        // Five icon slots are created under the main grid on first use and reused on every later
        // call.
        if (mainPartyItem == null)
        {
            mainPartyItem = new List<CharIconItem>();

            for (var i = 0; i < 5; ++i)
            {
                var item = Global.Manager.Resource.LoadUiResource("UI/Raid/RaidPartyItem");
                Global.Manager.UI.Util.SetChild(nodes["GOMainPartyItemGrid"].GameObject, item);
                var iconItem = new CharIconItem(item);
                iconItem.RemoveCollider();
                mainPartyItem.Add(iconItem);
            }
        }

        // Slots are filled in the collection's enumeration order, each key converted to an int and
        // passed with its value. Entries past the fifth are dropped.
        var enumerator = nowJoin.joins.GetEnumerator();
        var listIndex = 0;
        while (enumerator.MoveNext())
        {
            var info = enumerator.Current;
            if (listIndex >= mainPartyItem.Count) break;
            var key = Convert.ToInt32(info.Key);
            mainPartyItem[listIndex].Init(key, info.Value);
            ++listIndex;
        }

        // Leftover slots are reset with 0; for example, three entries leave slots 3 and 4 cleared.
        for (var i = listIndex; i < mainPartyItem.Count; ++i) mainPartyItem[i].Init(0);

        var grid = nodes["GOMainPartyItemGrid"].GameObject.GetComponent<UIGrid>();
        if (grid) grid.Reposition();
    }


    private void SetSubPartyList()
    {
        if (subPartyItem == null)
        {
            subPartyItem = new List<CharIconItem>();

            for (var i = 0; i < 5; ++i)
            {
                var item = Global.Manager.Resource.LoadUiResource("UI/Raid/RaidPartyItem");
                Global.Manager.UI.Util.SetChild(nodes["GOSubPartyItemGrid"].GameObject, item);
                // Unlike the main party icons, stand-by icons are built with the slot numbers 1 to
                // 5.
                var iconItem = new CharIconItem(item, i + 1);
                iconItem.RemoveCollider();
                subPartyItem.Add(iconItem);
            }
        }

        var enumerator = nowJoin.standBy.GetEnumerator();
        var listIndex = 0;
        while (enumerator.MoveNext())
        {
            var info = enumerator.Current;
            if (listIndex >= subPartyItem.Count) break;
            var key = Convert.ToInt32(info.Key);
            subPartyItem[listIndex].Init(key, info.Value);
            ++listIndex;
        }

        // Leftover stand-by slots are cleared by the same rule as the main party.
        for (var i = listIndex; i < subPartyItem.Count; ++i) subPartyItem[i].Init(0);

        var grid = nodes["GOSubPartyItemGrid"].GameObject.GetComponent<UIGrid>();
        if (grid) grid.Reposition();
    }
}
