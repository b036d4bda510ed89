/*
 * Builds and drives the scrolling list of ShopType 2 shop entries, laid out with RaidShopItem
 * rows. The constructor caches nodes and registers OnInitializeItem with the wrap component. Init
 * refilters and sorts the entries, creates seven rows once, and hands the count to the wrap
 * component, which then rebinds rows as they scroll. RefrashItems asks every pooled row to redraw
 * its price and content.
 */
using App.UI;
using Core.BigInt;
using Core.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;

public class RaidShopList
{
    private GameObject parent;
    private Dictionary<string, UnityNode> nodes;
    private List<Table.Sheet.ArmsShop.Item> nowItems;
    private List<GameObject> prefabPool;
    private EFUIWrapContent wrap;

    public RaidShopList(GameObject parent)
    {
        this.parent = parent;
        nodes = Global.Manager.UI.Util.GetAllChild(parent.transform);
        nowItems = new List<Table.Sheet.ArmsShop.Item>();
        // Throws KeyNotFoundException if no child named GOItemGrid exists.
        wrap = nodes["GOItemGrid"].GameObject.GetComponent<EFUIWrapContent>();
        wrap.onInitializeItem = OnInitializeItem;
    }

    /// <summary>
    /// SetListItem must run first, because SetList and SetMinMaxIndex both read the freshly filled
    /// nowItems.
    /// </summary>
    public void Init()
    {
        SetListItem();
        SetList();
        wrap.SetMinMaxIndex(nowItems.Count);
        wrap.ResetClipping();
        wrap.SortBasedOnScrollMovement();
    }

    public void DisActive()
    {
        parent.SetActive(false);
    }

    public void OnAction()
    {
        parent.SetActive(true);
    }

    private void SetListItem()
    {
        // Without clearing, a second Init would append duplicates.
        nowItems.Clear();

        foreach (var item in Singleton<Table.Manager>.Inst.Data.pArmsShop.Items)
        {
            var i = item.Value;
            // The raid list keeps ShopType 2 entries only.
            if (i.ShopType != 2)
            {
                continue;
            }

            // A character entry (Type 2) is hidden once its BoxID unit is owned.
            if (i.Type == 2)
            {
                if (Global.Manager.UI.Data.Unit[i.BoxID].isHave)
                {
                    continue;
                }
            }

            // A nonzero Char_Condition shows the entry only while that unit is owned; 0 skips the
            // check.
            if (i.Char_Condition != 0)
            {
                if (!Global.Manager.UI.Data.Unit[i.Char_Condition].isHave)
                {
                    continue;
                }
            }

            nowItems.Add(i);
        }

        // Ascending by Sort through subtraction, e.g. Sort 10 against 4 gives 6, so the entry with
        // 4 comes first. Entries with equal Sort values have no guaranteed order.
        nowItems.Sort((x, y) => { return x.Sort - y.Sort; });
    }

    private void SetList()
    {
        // Rows are created on the first Init only. After that, the wrap component reuses them for
        // whatever entries the list holds.
        if (prefabPool == null)
        {
            prefabPool = new List<GameObject>();
            // Always seven rows. With 9 entries, the first seven are bound and the rest are
            // reached by scrolling. With 2 entries, five rows start hidden.
            for (var i = 0; i < 7; i++)
            {
                if (nowItems.Count > i)
                {
                    AllcateIcon(nowItems[i]);
                }
                else
                {
                    AllcateIcon(null);
                }
            }
        }
    }

    private void AllcateIcon(Table.Sheet.ArmsShop.Item item)
    {
        // Each row is a RaidShopItem prefab placed under the grid and kept in prefabPool.
        var pObjIcon = Global.Manager.Resource.LoadUiResource("UI/Shop/RaidShopItem");
        Global.Manager.UI.Util.SetChild(nodes["GOItemGrid"].GameObject, pObjIcon);

        if (item != null)
        {
            var SC = pObjIcon.GetComponent<RaidShopItem>();
            SC.Init(item);
            pObjIcon.SetActive(true);
        }
        else
        {
            pObjIcon.SetActive(false);
        }

        prefabPool.Add(pObjIcon);
    }

    /// <summary>
    /// Binds the reused row object to the entry at realIndex, or hides it when realIndex is at or
    /// past the count. A negative index is read through Mathf.Abs, so -1 reads entry 1.
    /// </summary>
    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (nowItems.Count > realIndex)
        {
            var data = nowItems[Mathf.Abs(realIndex)];
            var SC = go.GetComponent<RaidShopItem>();
            SC.Init(data);
            go.name = data.Index.ToString();
            go.SetActive(true);
        }
        else
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Hidden rows that never had Init return early inside SetData, because their nodes are null.
    /// </summary>
    public void RefrashItems()
    {
        for (int i = 0, max = prefabPool.Count; i < max; i++)
        {
            var s = prefabPool[i];
            var SC = s.GetComponent<RaidShopItem>();
            SC.SetData();
        }
    }
}
