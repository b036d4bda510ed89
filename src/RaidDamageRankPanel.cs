/*
 * Shows the guild's raid damage ranking. Only raid joins whose uuid belongs to a current guild
 * member are kept, and they are sorted by damage from highest to lowest. Five row prefabs are
 * created once, and the wrap content recycles them through OnInitializeItem, which binds the list
 * entry at a given index to a row.
 */
using static App.Net.RaidBoss;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class RaidDamageRankPanel : TSBasePanel
{
    private Dictionary<string, App.UI.UnityNode> nodes;
    private List<GameObject> prefabPool;
    private EFUIWrapContent wrap;
    private List<Join> guildRanks;


    public override void Init(App.Enum.UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);

        // One-time setup runs on the first Init. The title label is set only here, so later Init
        // calls keep the grade shown the first time.
        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);
            prefabPool = new List<GameObject>();
            wrap = nodes["GORankGrid"].GameObject.GetComponent<EFUIWrapContent>();
            SetLabel();
            guildRanks = new List<Join>();
        }

        SetClickEvent();
        SetRankList();
    }


    private void SetLabel()
    {
        if (Global.Data.User.RaidInfo == null || Global.Data.User.RaidInfo.raid == null) return;
        nodes["LBTitle"].Label.text = string.Format(Global.Manager.UI.Util.UIText("UI_RAID_14"), Global.Data.User.RaidInfo.raid.grade);
    }


    private void SetRankList()
    {
        // Every pooled row is hidden before the rebuild. If the user has no raid data, the method
        // returns here and the rows stay hidden.
        for (var i = 0; i < prefabPool.Count; ++i) prefabPool[i].SetActive(false);

        guildRanks.Clear();

        if (Global.Data.User.RaidInfo == null || Global.Data.User.RaidInfo.raid == null) return;
        MakeRankList();

        guildRanks.Sort(CompareDamage);
        // Rows are created only while the pool is empty. A position without an entry gets a null
        // join, which hides the row; for example, two entries fill rows 0 and 1 and hide rows 2 to
        // 4.
        if (prefabPool.Count < 1)
            for (var i = 0; i < 5; ++i)
            {
                if (guildRanks.Count <= i)
                    AllcateIcon(null, -1);
                else
                    AllcateIcon(guildRanks[i], i + 1);
            }

        wrap.onInitializeItem = OnInitializeItem;

        SortList();
    }


    private void MakeRankList()
    {
        var allGuildMembers = Global.Data.Guild.Data.joins;
        for (var i = 0; i < Global.Data.User.RaidInfo.raid.joins.Count; ++i)
        {
            var rankInfoItem = Global.Data.User.RaidInfo.raid.joins[i];
            var member = allGuildMembers.Find(x => x.uuid.Equals(rankInfoItem.uuid));
            if (member != null)
            {
                guildRanks.Add(rankInfoItem);
            }
        }
    }


    /// <summary>
    /// Orders by descending damage. Both values go through 64-bit integers, and a larger x returns
    /// -1 so it sorts first; for example, 500 against 300 gives -1.
    /// </summary>
    public int CompareDamage(Join x, Join y)
    {
        double xDamage = System.Convert.ToInt64(x.damage);
        double yDamage = System.Convert.ToInt64(y.damage);
        if (xDamage == yDamage) return 0;
        if (xDamage < yDamage) return 1;
        return -1;
    }


    private void SortList()
    {
        if (guildRanks == null) return;

        // Limits the wrap content's index range to the number of entries before resetting it.
        wrap.SetMinMaxIndex(guildRanks.Count);
        wrap.ResetClipping();
        wrap.SortBasedOnScrollMovement();
    }
    
    
    private void AllcateIcon(Join join, int rank)
    {
        var go = Global.Manager.Resource.LoadUiResource("UI/Raid/RaidDamageRankItem");
        Global.Manager.UI.Util.SetChild(wrap.gameObject, go);
        var item = go.GetComponent<RaidDamageRankItem>();
        item.Init(join, rank);
        prefabPool.Add(go);
    }


    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (guildRanks == null) return;
        // The absolute real index picks both the entry and the rank argument. RaidDamageRankItem
        // shows that rank plus one, so entry 0 reads rank 1. An index past the end of the list
        // hides the row.
        if (guildRanks.Count > realIndex)
        {
            var info = guildRanks[Mathf.Abs(realIndex)];
            var item = go.GetComponent<RaidDamageRankItem>();
            item.Init(info, Mathf.Abs(realIndex));
            go.name = info.uuid.ToString();
            go.SetActive(true);
        }
        else
        {
            go.SetActive(false);
        }
    }


    private void SetClickEvent()
    {
        // Clearing before adding keeps repeated Init calls from stacking close handlers.
        nodes["GOCloseBtn"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodes["GOCloseBtn"].GameObject.GetComponent<UIButton>().onClick, OnClickCloseBtn);
    }


    private void OnClickCloseBtn()
    {
        EndPanel();
    }
}
