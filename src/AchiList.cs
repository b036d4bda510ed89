/*
 * Builds the ordered list of achievement IDs and drives a recycling scroll grid of AchiItem rows
 * over it. SetList sorts IDs into three groups: claimable first, then in progress, then maxed,
 * each in table order. SetPrefabList creates the row instances only once, then hooks
 * OnInitializeItem into the wrap content, which re-binds a row to nowItems[realIndex].
 * RefreshAchiList reruns the same path, so after the first call only the order and layout are
 * rebuilt.
 */
using UnityEngine;
using Core.Utils;
using System.Collections.Generic;
using App.UI;
using Table;
using App.Enum;
using App.Net;

public class AchiList
{
    private GameObject parent;
    private Dictionary<string, UnityNode> nodes;

    private EFUIWrapContent weaponWrap;
    private Transform panel;

    GameObject grid;
    private List<GameObject> prefabPool;

    EFUIWrapContent wrap;

    private List<int> nowItems;
    List<int> rewardItem;
    List<int> unrewardItem;
    List<int> maxItem;

    public AchiList(GameObject parent)
    {
        this.parent = parent;
        nodes = Global.Manager.UI.Util.GetAllChild(parent.transform);
        panel = parent.transform.Find("AchiList");
        grid = nodes["GOAchiItemGrid"].GameObject;
        wrap = grid.GetComponent<EFUIWrapContent>();

        nowItems = new List<int>();
        rewardItem = new List<int>();
        unrewardItem = new List<int>();
        maxItem = new List<int>();

        prefabPool = new List<GameObject>();
    }
    public void Init()
    {
        SetPrefabList();
    }
    /// <summary>
    /// Get List and set CategoryPanel
    /// </summary>
    public void SetList()
    {
        // Recovers the wrap content if the grid component was not found in the constructor.
        if (wrap == null)
        {
            wrap = nodes["GOAchiItemGrid"].transform.GetComponent<EFUIWrapContent>();
            grid = nodes["GOAchiItemGrid"].GameObject;
        }
        // All four lists are cleared first because SetList runs again on every refresh.
        nowItems.Clear();
        rewardItem.Clear();
        unrewardItem.Clear();
        maxItem.Clear();
        foreach (var Data in Singleton<Manager>.Inst.Data.pAchievement.Items)
        {
            int achieveIdx = Data.Value.ID;
            if (Global.Data.User.Achievements.ContainsKey(Data.Value.ID))
            {
                App.Net.Achievement achievementCk = Global.Data.User.Achievements[achieveIdx];
                if (Data.Value.MaxLevel <= achievementCk.level)
                {
                    maxItem.Add(Data.Value.ID);
                }
                else if (achievementCk.value >= Data.Value.Ach_Level[achievementCk.level])
                {
                    rewardItem.Add(Data.Value.ID);
                }
                else
                {
                    unrewardItem.Add(Data.Value.ID);
                }
            }
            else 
            {
                unrewardItem.Add(Data.Value.ID);
            }
        }

        for (int i = 0, max = rewardItem.Count; i < max; i++)
        {
            nowItems.Add(rewardItem[i]);
        }

        for (int i = 0, max = unrewardItem.Count; i < max; i++)
        {
            nowItems.Add(unrewardItem[i]);
        }

        for (int i = 0, max = maxItem.Count; i < max; i++)
        {
            nowItems.Add(maxItem[i]);
        }
    }

    private void SetPrefabList()
    {
        SetList();

        // The pool is filled only on the first call, and later calls reuse those rows. With 20 IDs
        // it creates 7 rows; with 8 or fewer it creates one row per ID.
        if (prefabPool.Count < 1)
        {
            int count = nowItems.Count > 8 ? 7 : nowItems.Count;

            for (int i = 0; i < count; i++)
            {
                AllcatePrefab(nowItems[i]);
            }
        }

        wrap.onInitializeItem = OnInitializeItem;
        SortList();
    }

    public void DisActive()
    {
        parent.SetActive(false);
    }

    public void OnActive()
    {
        parent.SetActive(true);
    }

    private void AllcatePrefab(int idx)
    {
        GameObject goItem = Global.Manager.Resource.LoadUiResource("UI/Achi/AchiItem", true);
        Global.Manager.UI.Util.SetChild(grid, goItem, -1);

        AchiItem profileWeapon = goItem.GetComponent<AchiItem>();

        profileWeapon.Init(idx);

        prefabPool.Add(goItem);
    }


    /// <summary>
    /// Called by the wrap content for a row it positions. A realIndex past the end of nowItems
    /// hides the row instead of binding it.
    /// </summary>
    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (nowItems.Count > realIndex) {
            AchiItem data = go.GetComponent<AchiItem>();
            int idx = nowItems[Mathf.Abs(realIndex)];
            data.Init(idx);

            go.name = idx.ToString();
            go.SetActive(true);
        }
        else {
            go.SetActive(false);
        }
    }

    private void SortList()
    {
        // Tells the wrap content how many IDs there are, then resets clipping and repositions rows
        // for the new order.
        wrap.SetMinMaxIndex(nowItems.Count);
        wrap.ResetClipping();
        wrap.SortBasedOnScrollMovement();
    }

    public void RefreshAchiList() 
    {
        SetPrefabList();
    }
}
