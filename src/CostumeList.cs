/*
 * Fills a pooled, wrapped scroll list with CostumeItem entries for one unit's costumes. Init sets
 * up selection and wearing indices from the unit's equipped costume, then SetCostumeList creates
 * five items once and hands the index range to the wrap component. The wrap calls OnInitializeItem
 * to bind each visible item. SetSelectIdx and SetWearingIdx record panel-side choices and turn off
 * the default that marks the first item.
 */
using UnityEngine;
using System.Collections.Generic;
using App.UI;
using App.Enum;
using App.Net;
using Table;
using Core.Utils;

public class CostumeList
{
    private GameObject parent;

	private int nowCharIdx;

	private Dictionary<string, UnityNode> nodes;

	private List<GameObject> prefabPool;

    private EFUIWrapContent wrap;
    private List<int> costumeIdxList;

	private UIScrollView itemScrollView;

	private GameObject grid;

	/// <summary>
	/// False right after Init. While false, OnInitializeItem marks the first item as selected or
	/// wearing if either index is 0. Any SetSelectIdx or SetWearingIdx call sets it true.
	/// </summary>
	private bool temp = false;

	private int selectIdx;	// 유저가 현재 선택되어 있는 의상 idx

	private int wearingIdx;	// 유저가 착용하고 있는 의상 idx
    
    public CostumeList(GameObject parent)
    {
		this.parent = parent;
		nodes = Global.Manager.UI.Util.GetAllChild(parent.transform);

		grid = nodes["GOItemGrid"].GameObject;

        wrap = grid.GetComponent<EFUIWrapContent>();
		
		prefabPool = new List<GameObject>();
	}

	/// <summary>
	/// Returns false when the unit has no costumes. Every pooled item is hidden in that case.
	/// </summary>
	public bool Init(int charIdx)
	{
        parent.SetActive(true);

		// charIdx
		nowCharIdx = charIdx;
		
		// init
		itemScrollView = parent.transform.Find("ItemGrp").Find("ItemList").gameObject.GetComponent<UIScrollView>();
		
		itemScrollView.enabled = false;

		temp = false;

		SetCostumeIdx();

		return SetCostumeList();
	}

	/// <summary>
	/// Only runs for owned units. A zero selection is seeded from the equipped costume. A nonzero
	/// selection also becomes the wearing index.
	/// </summary>
	private void SetCostumeIdx()
	{
        
		bool isValiableCharacter = true;

		if(!Global.Manager.UI.Data.Unit[nowCharIdx].isHave)
			isValiableCharacter = false;

		if(isValiableCharacter)
		{
			bool helper = Global.Manager.UI.Data.Unit[nowCharIdx].isHelper;

			if(helper)
			{
				if(selectIdx == 0)
				{
					wearingIdx = selectIdx = Global.Data.User.Helper.Costume;
				}
				else
				{
					wearingIdx = selectIdx;
				}
			}
			else
			{
				if(selectIdx == 0)
				{
					wearingIdx = selectIdx = Global.Data.User.CharacterInven[nowCharIdx].costume;
				}
				else
				{
					wearingIdx = selectIdx;
				}
			}
		}
        
 	}

	private bool SetCostumeList()
	{
		costumeIdxList = Global.Manager.UI.Data.GetCharCostumeList(nowCharIdx);

		for(int n = 0; n < prefabPool.Count; n++)
		{
			prefabPool[n].SetActive(false);
		}

		if(costumeIdxList.Count == 0)
        {
			return false;
        }


		// Scrolling is enabled only when there are more than three costumes.
		if(costumeIdxList.Count > 3)
			itemScrollView.enabled = true;
		else
			itemScrollView.enabled = false;

        // Five items are created only once and then reused for every refresh and unit.
        if (prefabPool.Count < 1)
        {
            for (int i = 0; i < 5; i++)
            {
                if (costumeIdxList.Count <= i)
                    AllcateIcon(0);
                else
                    AllcateIcon(costumeIdxList[i]);
            }
        }

        wrap.onInitializeItem = OnInitializeItem;

        SortList();

		return true;
	}

    private void SortList()
    {
        wrap.SetMinMaxIndex(costumeIdxList.Count);
        wrap.ResetClipping();
        wrap.SortBasedOnScrollMovement();
    }

	/// <summary>
	/// Loads a CostumeItem prefab under the grid and binds its click to CostumeItem.SelectItem by
	/// name.
	/// </summary>
	private void AllcateIcon(int costumeIdx)
	{
        GameObject prefab = Global.Manager.Resource.LoadUiResource("UI/Character/CostumeItem",true);

		Global.Manager.UI.Util.SetChild(grid, prefab);

		CostumeItem ci = prefab.GetComponent<CostumeItem>();

		UIEventTrigger uiEventTrigger = prefab.GetComponent<UIEventTrigger>();
		
		if (uiEventTrigger != null && ci != null)
		{
			EventDelegate event1 = new EventDelegate();
			event1.Set(prefab.GetComponent<CostumeItem>(), "SelectItem");
			uiEventTrigger.onClick.Add(event1);
		}

		prefabPool.Add(prefab);
	}

    /// <summary>
    /// Indices at or beyond the list count hide the item. A negative realIndex passes this check
    /// and is read through its absolute value, so -2 reads entry 2.
    /// </summary>
    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if(costumeIdxList.Count > realIndex)
        {
            int costumeIdx = costumeIdxList[Mathf.Abs(realIndex)];

            CostumeItem ci = go.GetComponent<CostumeItem>();

            ci.select = selectIdx == costumeIdx ? true : false;
            ci.wearing = wearingIdx == costumeIdx ? true : false;

			if(!temp)
			{
				if(selectIdx == 0 && realIndex == 0)
					ci.select = true;

				if(wearingIdx == 0 && realIndex == 0)
					ci.wearing = true;
			}

			ci.Init(costumeIdx, nowCharIdx);
            go.name = costumeIdx.ToString();
            go.SetActive(true);
        }
        else
        {
            go.SetActive(false);
        }
    }
	
	public void RefreshList()
	{
        SetCostumeList();
	}

	public void SetSelectIdx(int idx = 0)
	{
		selectIdx = idx;
		temp = true;
	}

	public void SetWearingIdx(int idx = 0)
	{
		wearingIdx = idx;
		temp = true;
	}

    public void UpdateAsset()
    {
        RefreshList();
    }

	public void OnActive()
    {
		parent.SetActive(true);
    }

    public void DisActive()
    {
		parent.SetActive(false);
    }
}
