/// <summary>
/// Drives a recycled scroll grid of shop selection icons under the given parent. The constructor
/// builds nowList from one weapon-box entry plus every character row in the table. While the pool
/// is empty, it also creates ten ShopCharSelectIcon objects under "GOItemGrid", each bound to its
/// list entry or left as an empty slot. The EFUIWrapContent then reuses those objects, calling
/// OnInitializeItem to rebind one to the entry at its real index. Each object's name records what
/// it is bound to, and RefrashIcon and SelectIcon read that name back.
/// </summary>
public class ShopCharIcon
{
    /// <summary>
    /// Pairs a table row with flags that pick which ShopCharSelectIcon initialiser is used; tag
    /// holds a Helper or Character row, or null for the weapon box.
    /// </summary>
    class ShopUnit
    {
        public object tag;
        public bool isHepler;
        public bool isWeapon;
        public ShopUnit(object tag, bool isHepler, bool isWeapon)
        {
            this.tag = tag;
            this.isHepler = isHepler;
            this.isWeapon = isWeapon;
        }
    }

    /// <summary>
    /// Child nodes of parent keyed by name; only "GOItemGrid", which carries the wrap component, is
    /// read here.
    /// </summary>
    System.Collections.Generic.Dictionary<string, App.UI.UnityNode> nodes;
    UnityEngine.GameObject parent;
    int nowIdx;
    EFUIWrapContent wrap;
    System.Collections.Generic.List<UnityEngine.GameObject> prefabPools;
    /// <summary>
    /// The wrap's realIndex indexes this list.
    /// </summary>
    System.Collections.Generic.List<ShopUnit> nowList;
    
    public ShopCharIcon(UnityEngine.GameObject parent)
    {
        this.parent = parent;
        this.nodes = Global.Manager.UI.Util.GetAllChild(parent.transform);
        this.wrap = this.nodes["GOItemGrid"].transform.GetComponent<EFUIWrapContent>();
        this.nowList = new System.Collections.Generic.List<ShopUnit>();
        this.prefabPools = new System.Collections.Generic.List<UnityEngine.GameObject>();

        SetData();
    }

    public void SetData()
    {
        SetIcon();
    }

    public void DisActive()
    {
        this.parent.SetActive(false);
    }

    public void OnActive()
    {
        this.parent.SetActive(true);
    }

    void SetList()
    {
        // The weapon box goes first so it takes realIndex 0, and character rows follow in the
        // dictionary's enumeration order; nothing is cleared before appending.
        this.nowList.Add(new ShopUnit(null, false, true));
        foreach (Table.Sheet.Character.Item chInfo in Core.Utils.Singleton<Table.Manager>.Inst.Data.pCharacter.Items.Values)
        {
            this.nowList.Add(new ShopUnit(chInfo, false, false));
        }
    }
//##############################################################
//############################ EF_UIWRAP #######################
//##############################################################
    void SetIcon()
    {
        SetList();

        // The pool is filled only once, and later calls reuse the existing objects.
        if (prefabPools.Count < 1)
        {
            // Ten objects are made whatever the list size: if nowList has 5 entries, indices 5 to
            // 9 become empty slots through AllcateIcon().
            for (int i = 0; i < 10; i++)
            {
                if (this.nowList.Count <= i)
                {
                    AllcateIcon();
                    continue;
                }

                if (this.nowList[i].isWeapon)
                {
                    AllcateIconWeaponBox();
                }
                else if (this.nowList[i].isHepler)
                {
                    AllcateIcon((Table.Sheet.Helper.Item)this.nowList[i].tag);
                }
                else
                {
                    AllcateIcon((Table.Sheet.Character.Item)this.nowList[i].tag);
                }
            }
        }

        // The callback is assigned before SortList so any item initialisation the wrap triggers
        // goes through OnInitializeItem.
        this.wrap.onInitializeItem = this.OnInitializeItem;
        SortList();
    }

    /// <summary>
    /// Builds an empty slot: Init() shows the lock state, and the name "0" makes RefrashIcon skip
    /// it.
    /// </summary>
    void AllcateIcon()
    {
        UnityEngine.GameObject go = Global.Manager.Resource.LoadUiResource("UI/Shop/ShopCharSelectIcon", true);
        Global.Manager.UI.Util.SetChild(this.nodes["GOItemGrid"].GameObject, go, -1);
        ShopCharSelectIcon shopCharSelectIcon = go.GetComponent<ShopCharSelectIcon>();
        shopCharSelectIcon.Init();
        go.name = "0";
        prefabPools.Add(go);
    }

    void AllcateIcon(Table.Sheet.Character.Item item)
    {
        UnityEngine.GameObject go = Global.Manager.Resource.LoadUiResource("UI/Shop/ShopCharSelectIcon", true);
        Global.Manager.UI.Util.SetChild(this.nodes["GOItemGrid"].GameObject, go, -1);
        ShopCharSelectIcon shopCharSelectIcon = go.GetComponent<ShopCharSelectIcon>();
        shopCharSelectIcon.Init(item);
        prefabPools.Add(go);
        // Naming the object after the row ID lets RefrashIcon look it up in UI.Data.Unit and lets
        // SelectIcon match it.
        go.name = item.ID.ToString();
    }

    void AllcateIcon(Table.Sheet.Helper.Item item)
    {
        UnityEngine.GameObject go = Global.Manager.Resource.LoadUiResource("UI/Shop/ShopCharSelectIcon", true);
        Global.Manager.UI.Util.SetChild(this.nodes["GOItemGrid"].GameObject, go, -1);
        ShopCharSelectIcon shopCharSelectIcon = go.GetComponent<ShopCharSelectIcon>();
        shopCharSelectIcon.Init(item);
        go.name = item.ID.ToString();
        prefabPools.Add(go);
    }

    void AllcateIconWeaponBox()
    {
        UnityEngine.GameObject go = Global.Manager.Resource.LoadUiResource("UI/Shop/ShopCharSelectIcon", true);
        Global.Manager.UI.Util.SetChild(this.nodes["GOItemGrid"].GameObject, go, -1);
        ShopCharSelectIcon shopCharSelectIcon = go.GetComponent<ShopCharSelectIcon>();
        shopCharSelectIcon.InitWeaponBox();
        // "9999" equals ShopCharSelectIcon's weapon box id, and RefrashIcon checks for this exact
        // name.
        go.name = "9999";
        prefabPools.Add(go);
    }

    /// <summary>
    /// Called by the wrap with a pooled object and the list index it now shows; the object is
    /// re-initialised from that entry and renamed so its name keeps matching what it displays.
    /// </summary>
    void OnInitializeItem(UnityEngine.GameObject go, int wrapIndex, int realIndex)
    {
        // Negative indices pass this test and are mirrored by Abs: realIndex -2 with 5 entries
        // reads nowList[2].
        if (this.nowList.Count > realIndex)
        {
            ShopCharSelectIcon shopCharSelectIcon = go.GetComponent<ShopCharSelectIcon>();
            ShopCharIcon.ShopUnit shopUnit = this.nowList[UnityEngine.Mathf.Abs(realIndex)];
            if (shopUnit.isWeapon)
            {
                shopCharSelectIcon.InitWeaponBox();
                go.name = "9999";
            }
            else if (shopUnit.isHepler)
            {
                Table.Sheet.Helper.Item item = (Table.Sheet.Helper.Item)shopUnit.tag;
                shopCharSelectIcon.Init(item);
                go.name = item.ID.ToString();
            }
            else
            {
                Table.Sheet.Character.Item item = (Table.Sheet.Character.Item)shopUnit.tag;
                shopCharSelectIcon.Init(item);
                go.name = item.ID.ToString();
            }
            go.SetActive(true);
        }
        else if (realIndex > UnityEngine.Mathf.Abs(realIndex))
        {
            go.SetActive(false);
            go.name = "0";
        }
        else
        {
            // Indices past the end of nowList reset the object to an empty lock slot named "0".
            ShopCharSelectIcon shopCharSelectIcon = go.GetComponent<ShopCharSelectIcon>();
            shopCharSelectIcon.Init();
            go.name = "0";
        }
    }

    /// <summary>
    /// Re-initialises every pooled object from its name: "0" is skipped and "9999" becomes the
    /// weapon box. Any other name is parsed as an id and looked up in UI.Data.Unit, whose isHelper
    /// picks the row type tag is cast to.
    /// </summary>
    public void RefrashIcon()
    {
        for (int i = 0, count = prefabPools.Count; i < count; i++)
        {
            string idx = prefabPools[i].name;
            if (idx != "0")
            {
                if (idx == "9999")
                {
                    prefabPools[i].GetComponent<ShopCharSelectIcon>().InitWeaponBox();
                    continue;
                }

                App.UI.Unit unit;
                if (!Global.Manager.UI.Data.Unit.TryGetValue(System.Convert.ToInt32(idx), out unit))
                {
                    // Ids missing from UI.Data.Unit leave that object as it was.
                    continue;
                }
                if (unit.isHelper)
                {
                    prefabPools[i].GetComponent<ShopCharSelectIcon>().Init((Table.Sheet.Helper.Item)unit.tag);
                }
                else
                {
                    prefabPools[i].GetComponent<ShopCharSelectIcon>().Init((Table.Sheet.Character.Item)unit.tag);
                }
            }
        }
    }

    /// <summary>
    /// Call after nowList changes: the wrap's index range is set to the list count before clipping
    /// is reset and items are re-sorted.
    /// </summary>
    public void SortList()
    {
        this.wrap.SetMinMaxIndex(nowList.Count);
        this.wrap.ResetClipping();
        this.wrap.SortBasedOnScrollMovement();
    }

    /// <summary>
    /// Highlights pooled objects whose name equals nextIdx and clears the rest; objects rebound
    /// later take their state from ShopCharSelectIcon.SetSelectIcon instead.
    /// </summary>
    public void SelectIcon(int nextIdx)
    {
        for(int i = 0, count = prefabPools.Count; i < count; i++)
        {
            if (prefabPools[i].name == nextIdx.ToString())
            {
                prefabPools[i].GetComponent<ShopCharSelectIcon>().SelectIcon(true);
            }
            else
            {
                prefabPools[i].GetComponent<ShopCharSelectIcon>().SelectIcon(false);
            }
        }
        this.nowIdx = nextIdx;
    }
}
