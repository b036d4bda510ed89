/*
 * Lists the guild master shop (GuildShop table) items in a scrolling wrap grid. Init lazily
 * creates the prefab pool, wrap component and list. SetShopIcon instantiates one item prefab per
 * table row only while the pool is empty, then hooks OnInitializeItem so the wrap rebinds recycled
 * rows by index. RefreshBuyItem redraws only the item whose index was bought.
 */
using System.Collections.Generic;
using UnityEngine;
using App.UI;
using Core.Utils;
using System;
using static Global;

using Table.Sheet;

public class NewGuildMasterShop : MonoBehaviour
{
	public GameObject masterShopPanel;
	public GameObject masterShopGrid;
	
	List<GameObject> prefabPool;

	EFUIWrapContent wrap;
	
	List<GuildShop.Item> nowGuildMasterShopList;

	public void Init()
	{
		if (prefabPool == null)
		{
			prefabPool = new List<GameObject>();
		}

		if (wrap == null)
		{
			wrap = masterShopGrid.GetComponent<EFUIWrapContent>();
		}

		if (nowGuildMasterShopList == null)
		{
			nowGuildMasterShopList = new List<GuildShop.Item>();
			SetShopList();
		}
		SetShopIcon();
	}


	private void SetShopIcon()
	{
		// Prefabs are created only while the pool is empty, so later Init calls reuse them.
		if (prefabPool.Count < 1)
		{
			for (int i = 0; i < nowGuildMasterShopList.Count; ++i)
			{
				AllcateIcon(nowGuildMasterShopList[i]);
			}
		}
		
		SetShopList();
		wrap.onInitializeItem = OnInitializeItem;
		SortList();
	}

	private void SetShopList()
	{
		if (nowGuildMasterShopList == null)
			return;

		// Cleared and refilled from the table, so the list always matches it in the table's order.
		nowGuildMasterShopList.Clear();
		foreach (var item in Singleton<Table.Manager>.Inst.Data.pGuildShop.Items)
		{
			GuildShop.Item set = item.Value;

			nowGuildMasterShopList.Add(set);
		}
	}

	private void AllcateIcon(GuildShop.Item item)
	{
		GameObject temp = Manager.Resource.LoadUiResource("UI/Shop/NewGuildMasterShopItem", true);
		Manager.UI.Util.SetChild(masterShopGrid, temp, -1);
		
		NewGuildMasterShopItem pItem = temp.GetComponent<NewGuildMasterShopItem>();
		pItem.Init(item);
		prefabPool.Add(temp);
	}

	public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		// Rows past the end of the list are hidden; Mathf.Abs turns a negative realIndex such as
		// -2 into entry 2.
		if (nowGuildMasterShopList.Count > realIndex)
		{
			NewGuildMasterShopItem item = go.GetComponent<NewGuildMasterShopItem>();
			var setItem = nowGuildMasterShopList[Mathf.Abs(realIndex)];

			item.Init(setItem);
			go.name = setItem.Index.ToString();
			go.SetActive(true);
		}
		else
		{
			go.SetActive(false);
		}
	}

	private void SortList()
	{
		wrap.SetMinMaxIndex(nowGuildMasterShopList.Count);
		wrap.ResetClipping();
		wrap.SortBasedOnScrollMovement();
	}

	public void RefreshShopList()
	{
		if (nowGuildMasterShopList == null) return;

		SetShopList();
		SortList();
	}

	public void RefreshBuyItem(int index)
	{
		if (prefabPool == null) return;

		foreach (GameObject go in prefabPool)
		{
			NewGuildMasterShopItem item = go.GetComponent<NewGuildMasterShopItem>();
			if (item == null) continue;

			// Only the matching item re-reads its count; the others keep what they last drew.
			if (item.itemIndex == index)
			{
				item.Refresh();
			}
		}
	}
}
