/*
 * Builds and maintains a recycling scroll list of the visible shop buff entries. The constructor
 * finds the grid and its wrap component, fills the filtered list from the shop table and reads the
 * tutorial target ID from tutorial row 2. Init then creates one pooled item per entry on the first
 * call, rebuilds the list, hooks the wrap's item callback and resets scrolling. The wrap calls
 * OnInitializeItem to bind each pooled object to a list entry. Once TutorialBuffItemClear sets
 * bIsBuffTutorialDone, the tutorial target entry stays hidden.
 */
using UnityEngine;
using Core;
using System.Collections.Generic;
using Table;

public class BuffShopList
{
    private GameObject parent;
    private Transform panel;
    private GameObject grid;
    private EFUIWrapContent wrap;

    /// <summary>
    /// Shop rows that passed the filters, sorted by Sorting in ascending order; the wrap's
    /// realIndex indexes into this list.
    /// </summary>
    private List<Table.Sheet.Shop.Item>	nowBuffShopList;
    /// <summary>
    /// Filled only while it is empty, so its size stays at the entry count of the first Init even
    /// when later rebuilds change the list.
    /// </summary>
    private List<GameObject> prefabPool;
    private int nTutorialTargetIndex;
    private bool bIsBuffTutorialDone;

    public BuffShopList(GameObject parent)
    {
        this.parent = parent;
        this.panel = parent.transform.Find("BuffListGrp").Find("ItemGrp").Find("ItemList");
        this.grid = panel.Find("ItemGrid").gameObject;

        this.wrap = grid.GetComponent<EFUIWrapContent>();

        nowBuffShopList = new List<Table.Sheet.Shop.Item>();
        prefabPool = new List<GameObject>();

        SetShopList();

        Table.Sheet.Tutorial_New.Item Data = Core.Utils.Singleton<Table.Manager>.Inst.GenData.TutorialInfoList.Find(2);
        nTutorialTargetIndex = Data.Type_Target;
    }

    public void Init()
    {
        SetBeffIcon();
    }

    public void DisActive()
    {
        parent.SetActive(false);

    }

    public void OnActive()
    {
        parent.SetActive(true);
    }

    private void SetShopList()
    {
        nowBuffShopList.Clear();

        Dictionary<int, Table.Sheet.Shop.Item>.Enumerator e = Core.Utils.Singleton<Table.Manager>.Inst.Data.pShop.Items.GetEnumerator();
        while (e.MoveNext())
        {
            Table.Sheet.Shop.Item data = e.Current.Value;
            if (data.Visible == 1)
            {
                // Entry 16 is shown only once the party level reaches the limit and both
                // per-minute rates are positive; with a limit of 30 and a party level of 25 it is
                // skipped.
                if (data.ID == 16)
                {
                    int BeffSleepModeLevel = (int)TableConst.Instance.SleepMode_Level_Limit;
                    int UserPartyLevel = Global.Data.User.PartyLv;
                    if (BeffSleepModeLevel > UserPartyLevel)
                        continue;
                    else if (Global.Data.User.Reborn.stagePerMin <= 0f || Global.Data.User.Reborn.karmaPerMin <= 0f)
                        continue;
                }

                // The tutorial target entry is dropped unless tutorial 2 has started and is
                // neither finished, awaiting its reward check, nor cleared here, so it appears
                // only while that tutorial is running.
                if ((bIsBuffTutorialDone ||
                    Global.Manager.UI.Panel.IsStartTutorial(2) == false ||
                    Global.Manager.UI.Panel.IsDoneTutorial(2) ||
                    Global.Manager.UI.Panel.IsTutorialCheckRewardWait(2)) &&
                    nTutorialTargetIndex == (int)data.ID)
                {
                    continue;
                }

                nowBuffShopList.Add(data);
            }
        }

        nowBuffShopList.Sort((Table.Sheet.Shop.Item x, Table.Sheet.Shop.Item y) =>
        {
            return x.Sorting.CompareTo(y.Sorting);
        });

        e.Dispose();
    }

    private void SetBeffIcon()
    {
        if (prefabPool.Count < 1)
        {
            for (int i = 0; i < nowBuffShopList.Count; ++i)
            {
                AllcateIcon(nowBuffShopList[i].ID);
            }
        }

        // Rebuilds the list after the pool is made, so the wrap's bounds follow the current
        // filters.
        SetShopList();

        wrap.onInitializeItem = OnInitializeItem;

        SortList();

    }

    private void AllcateIcon(int shopIdx)
    {
        GameObject goPrefab = Global.Manager.Resource.LoadUiResource("UI/Shop/BuffShopItem", true);
        Global.Manager.UI.Util.SetChild(grid, goPrefab, -1);

        BuffShopItem item = goPrefab.GetComponent<BuffShopItem>();
        item.Init(shopIdx);

        prefabPool.Add(goPrefab);
    }

    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // An index past the list end hides the object. A negative index passes this check and is
        // read as its absolute value, so -2 reads entry 2.
        if (nowBuffShopList.Count > realIndex)
        {
            BuffShopItem Item = go.GetComponent<BuffShopItem>();
            Table.Sheet.Shop.Item Data = nowBuffShopList[Mathf.Abs(realIndex)];

            Item.Init(Data.ID);	// 박스 리스트 정보 설정
            go.name = Data.ID.ToString();

            // The tutorial target stays hidden after the tutorial is cleared, even when a recycled
            // object is bound to it.
            if (Item.GetBuffItemIndex() == nTutorialTargetIndex)
            {
                if (bIsBuffTutorialDone)
                    go.SetActive(false);
                else
                    go.SetActive(true);
            }
            else
            {
                go.SetActive(true);
            }
        }
        else
        {
            go.SetActive(false);
        }
    }

    private void SortList()
    {
        // The bounds are set first, so the clipping reset and the repositioning use the new entry
        // count.
        wrap.SetMinMaxIndex(nowBuffShopList.Count);
        wrap.ResetClipping();
        wrap.SortBasedOnScrollMovement();
    }

    public void RefrashItems()
    {
        // Refreshes every pooled object, including those the wrap has hidden.
        for (int i = 0,  iMax = prefabPool.Count; i < iMax; ++i)
        {
            BuffShopItem Item = prefabPool[i].GetComponent<BuffShopItem>();
            Item.SetData();
        }
    }

    public void AttachBuffShopList(GameObject goAttach, int nTargetIndex)
    {
        BuffShopItem Item = null;
        for (int i = 0; i < prefabPool.Count; ++i)
        {
            Item = prefabPool[i].GetComponent<BuffShopItem>();
            if (Item == null)
                continue;

            // Only the first pooled item with a matching ID gets the attachment.
            if (Item.GetBuffItemIndex() == nTargetIndex)
            {
                Item.AttachBuffItemClick(goAttach);
                return;
            }
        }
    }

    public void TutorialBuffItemClear()
    {
        // The flag is set before the rebuild so that SetShopList and OnInitializeItem exclude the
        // target entry.
        bIsBuffTutorialDone = true;
        TutorialBuffItemListVisible(false);
        SetBeffIcon();
    }

    public void TutorialBuffItemListVisible(bool bIsVisible)
    {
        BuffShopItem Item = null;
        for (int i = 0; i < prefabPool.Count; ++i)
        {
            Item = prefabPool[i].GetComponent<BuffShopItem>();
            if (Item == null)
                continue;

            if (Item.GetBuffItemIndex() == nTutorialTargetIndex)
            {
                Item.TutorialBuffItemVisible(bIsVisible);
                return;
            }
        }
    }
}
