/*
 * Builds and drives a scrolling grid of selection icons for characters and helpers. The
 * constructor finds the child nodes and the wrap component on GOItemGrid, then calls SetData.
 * SetData fills nowList from the helper table and then the character table, creates up to ten
 * pooled icon prefabs, and hands OnInitializeItem to the wrap so that recycled icons are rebound
 * to list positions as the list scrolls. Each pooled GameObject's name holds the ID it currently
 * shows, or "0" when it is blank. The selection, party, bubble and refresh methods find icons by
 * comparing that name.
 */
using App.UI;
using Core.Utils;
using System.Collections.Generic;
using UnityEngine;

public class CharIcon
{
    /// <summary>
    /// Child nodes of parent keyed by name; only GOItemGrid is read here.
    /// </summary>
    Dictionary<string, UnityNode> nodes;
    GameObject parent;
    /// <summary>
    /// ID of the selected icon; it starts at 0, so the first SelectIcon call also deselects any
    /// blank icon named "0".
    /// </summary>
    int nowIdx;
    EFUIWrapContent wrap;
    /// <summary>
    /// Icon instances that the wrap recycles; the pool is filled once, in SetIcon.
    /// </summary>
    List<GameObject> prefabPools;
    /// <summary>
    /// Entries in display order, with helpers first and then characters; the wrap's realIndex
    /// indexes into this list.
    /// </summary>
    List<Unit> nowList;

    /// <summary>
    /// 캐릭터 아이콘들 CharIcon의 생성자
    /// </summary>
    public CharIcon(GameObject parent)
    {
        this.parent = parent;
        nodes = Global.Manager.UI.Util.GetAllChild(parent.transform);
        wrap = nodes["GOItemGrid"].transform.GetComponent<EFUIWrapContent>();
        nowList = new List<Unit>();
        prefabPools = new List<GameObject>();
        // Runs last because SetIcon needs wrap, nodes and both lists already created.
        SetData();
    }

    public void SetData()
    {
        SetIcon();
    }

    public void DisActive()
    {
        parent.SetActive(false);
    }

    public void OnActive()
    {
        parent.SetActive(true);
    }

    /// <summary>
    /// 리스트 정보 세팅
    /// </summary>
    void SetList()
    {

        // Helpers are added before characters, so helpers take the lowest indices.
        foreach (Table.Sheet.Helper.Item item in Singleton<Table.Manager>.Inst.Data.pHelper.Items.Values)
        {
            nowList.Add(new Unit(item, true));
        }
        foreach (Table.Sheet.Character.Item item in Singleton<Table.Manager>.Inst.Data.pCharacter.Items.Values)
        {
            nowList.Add(new Unit(item, false));
        }
    }

    /// <summary>
    /// 캐릭터 아이템들 세팅
    /// </summary>
    void SetIcon()
    {
        SetList();
        // The pool is built only when empty, so later SetIcon calls reuse the existing icons.
        if (prefabPools.Count < 1)
        {
            // Ten icons are made whatever the list size; with 4 entries, indices 4 to 9 become
            // blank icons named "0".
            for (int i = 0; i < 10; i++)
            {
                if (nowList.Count <= i)
                    AllcateIcon();
                else if (nowList[i].isHepler == false)
                    AllcateIcon((Table.Sheet.Character.Item)nowList[i].tag);
                else
                    AllcateIcon((Table.Sheet.Helper.Item)nowList[i].tag);
            }
        }
        // The wrap calls this back for each icon it repositions, passing the list position as
        // realIndex.
        wrap.onInitializeItem = OnInitializeItem;
        SortList();
    }

    /// <summary>
    /// 아이템의 프리팹을 생성한다.
    /// </summary>
    void AllcateIcon()
    {
        GameObject packObj = Global.Manager.Resource.LoadUiResource("UI/Character/CharSelectIcon");
        Global.Manager.UI.Util.SetChild(nodes["GOItemGrid"].GameObject, packObj);
        CharSelectIcon charSelectIcon = packObj.GetComponent<CharSelectIcon>();

        charSelectIcon.init();
        // "0" marks a blank icon, and RefrashIcon skips icons with that name.
        packObj.name = "0";
        prefabPools.Add(packObj);
    }

    /// <summary>
    /// 아이템의 프리팹을 생성한다.
    /// </summary>
    void AllcateIcon(Table.Sheet.Character.Item item)
    {
        GameObject packObj = Global.Manager.Resource.LoadUiResource("UI/Character/CharSelectIcon");
        Global.Manager.UI.Util.SetChild(nodes["GOItemGrid"].GameObject, packObj);
        CharSelectIcon charSelectIcon = packObj.GetComponent<CharSelectIcon>();

        charSelectIcon.init(item);
        // The name carries the ID so that the lookups by ID can find this icon.
        packObj.name = item.ID.ToString();
        prefabPools.Add(packObj);
    }

    /// <summary>
    /// 아이템의 프리팹을 생성한다.
    /// </summary>
    void AllcateIcon(Table.Sheet.Helper.Item item)
    {
        GameObject packObj = Global.Manager.Resource.LoadUiResource("UI/Character/CharSelectIcon");
        Global.Manager.UI.Util.SetChild(nodes["GOItemGrid"].GameObject, packObj);
        CharSelectIcon charSelectIcon = packObj.GetComponent<CharSelectIcon>();

        charSelectIcon.init(item);
        packObj.name = item.ID.ToString();
        prefabPools.Add(packObj);
    }


    /// <summary>
    /// 아이템 갯수만큼 있는 프리팹풀의 세팅을 위함
    /// </summary>
    void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // A position inside the list binds that entry's data and shows the icon. A position at or
        // past the end, such as realIndex 12 with 10 entries, falls to the final branch: the icon
        // is reset blank, named "0", and its active state is left alone.
        if (nowList.Count > realIndex)
        {
            CharSelectIcon script = go.GetComponent<CharSelectIcon>();
            Unit t = nowList[Mathf.Abs(realIndex)];
            if(t.isHepler==false)
            {
                Table.Sheet.Character.Item item = (Table.Sheet.Character.Item)t.tag;
                script.init(item);
                go.name = item.ID.ToString();
            }
            else
            {
                Table.Sheet.Helper.Item item = (Table.Sheet.Helper.Item)t.tag;
                script.init(item);
                go.name = item.ID.ToString();
            }
            go.SetActive(true);
        }
        else if (realIndex > Mathf.Abs(realIndex))
        {
            go.SetActive(false);
            go.name = "0";
        }
        else
        {
            CharSelectIcon script = go.GetComponent<CharSelectIcon>();
            script.init();   
            go.name = "0";
        }
    }

    public void RefrashIcon()
    {
        // Re-inits each non-blank icon from Global.Manager.UI.Data.Unit, using the icon's name
        // parsed as the integer key; that unit's isHelper flag picks the table item type its tag
        // is cast to.
        int i = 0, cnt = prefabPools.Count;
        for (; i < cnt; i++)
        {
            string name = prefabPools[i].name;
            if (name == "0") continue;
            App.UI.Unit unit = Global.Manager.UI.Data.Unit[System.Convert.ToInt32(name)];
            if(unit.isHelper == true)
                prefabPools[i].GetComponent<CharSelectIcon>().init((Table.Sheet.Helper.Item)unit.tag);
            else
                prefabPools[i].GetComponent<CharSelectIcon>().init((Table.Sheet.Character.Item)unit.tag);
        }
    }

   


    /// <summary>
    /// 리스트 움직임에 대한 그리드 이벤트 처리 
    /// </summary>
    public void SortList()
    {
        // Gives the wrap the entry count, then resets clipping and re-sorts the icons to the
        // current scroll position.
        wrap.SetMinMaxIndex(nowList.Count);
        wrap.ResetClipping();
        wrap.SortBasedOnScrollMovement();
    }

    /// <summary>
    /// 아이콘 선택,해지
    /// </summary>
    public void SelectIcon(int nextIdx)
    {
        // The icon named nextIdx is selected and the one named the previous nowIdx is deselected.
        // The nextIdx test comes first, so choosing the same ID again leaves it selected.
        int i = 0, cnt = prefabPools.Count;
        for (; i < cnt; i++)
        {
            if (prefabPools[i].name == nextIdx.ToString())
                prefabPools[i].GetComponent<CharSelectIcon>().SelectIcon(true);
            else if (prefabPools[i].name == nowIdx.ToString())
                prefabPools[i].GetComponent<CharSelectIcon>().SelectIcon(false);
        }

        nowIdx = nextIdx;
    }

    /// <summary>
    /// 파티에 있는 캐릭터 아이콘에 파티 설정이라는 마크 부착
    /// </summary>
    public void SetInParty(int idx)
    {
        // Only icons whose name currently equals idx are marked; an entry that no pooled icon
        // shows is not found.
        int i = 0, cnt = prefabPools.Count;
        for (; i < cnt; i++)
        {
            if (prefabPools[i].name == idx.ToString())
                prefabPools[i].GetComponent<CharSelectIcon>().SetInParty();
        }
    }

    /// <summary>
    /// 캐릭터 아이콘을 선택될 때 옆에 말풍선 뜨는 것
    /// </summary>
    public void SetShowBubble(int nCharIdx)
    {
        int i = 0, cnt = prefabPools.Count;
        for (; i < cnt; i++)
        {
            // Shows the bubble on matching icons and hides it on every other pooled icon.
            if (prefabPools[i].name == nCharIdx.ToString())
                prefabPools[i].GetComponent<CharSelectIcon>().SetShowBubble(true);
            else
                prefabPools[i].GetComponent<CharSelectIcon>().SetShowBubble(false);
        }
    }

    /// <summary>
    /// 튜토리얼 패널의 캐릭터 리스트에 던전 강화 아이콘 부착
    /// </summary>
    public void AttachCharIconPanelTutorial(GameObject goAttach, int nTargetIndex)
    {
        bool bIsTargetUpgrade = false;
        for (int i = 0; i < prefabPools.Count; i++)
        {
            // Each icon checks whether nTargetIndex is its own, and the first one that returns
            // true ends the search.
            bIsTargetUpgrade = prefabPools[i].GetComponent<CharSelectIcon>().AttachCharIconTutorial(goAttach, nTargetIndex);
            if (bIsTargetUpgrade)   // 옮겨 붙였으면 깔끔하게 끝내기
                break;
        }
    }

    /// <summary>
    /// 튜토리얼 패널의 캐릭터 리스트에 캐릭터 강화 아이콘 부착
    /// </summary>
    public void AttachCharGradePanelTutorial(GameObject goAttach, int nTargetIndex)
    {
        bool bIsTargetUpgrade = false;
        for (int i = 0; i < prefabPools.Count; i++)
        {
            bIsTargetUpgrade = prefabPools[i].GetComponent<CharSelectIcon>().AttachCharGradeTutorial(goAttach, nTargetIndex);
            if (bIsTargetUpgrade)   // 옮겨 붙였으면 깔끔하게 끝내기
                break;
        }
    }

    public void AttachTutorialShow(bool bIsShow, int nTargetIndex)
    {
        bool bIsTargetUpgrade = false;
        for (int i = 0; i < prefabPools.Count; i++)
        {
            // Stops at the first icon that reports nTargetIndex as its own.
            bIsTargetUpgrade = prefabPools[i].GetComponent<CharSelectIcon>().AttachTutorialShow(bIsShow, nTargetIndex);
            if (bIsTargetUpgrade)   // 옮겨 붙였으면 깔끔하게 끝내기
                break;
        }
    }

    /// <summary>
    /// Pairs a table row with a flag that tells whether tag is a Helper or a Character item, and
    /// that flag chooses the cast.
    /// </summary>
    class Unit
    {
        public object tag;
        public bool isHepler;
        public Unit(object tag,bool isHepler)
        {
            this.tag = tag;
            this.isHepler = isHepler;
        }
    }
}
