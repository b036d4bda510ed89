/*
 * Lists the guild fruit-shop (FruitShop table) items in a scrolling wrap grid. Init lazily creates
 * the prefab pool, wrap component and item list, and loads the open effect once. SetShopIcon
 * builds one item prefab per table row on the first call only, then hooks OnInitializeItem so the
 * wrap rebinds recycled rows by index. Items call back into PlayEffectFruitOpen, and
 * RefreshBuyItem drives their purchase animation or redraw.
 */
using System.Collections.Generic;
using UnityEngine;

using Core.Utils;
using System;
using static Global;

using Table.Sheet;

public class NewGuildGoldenBellShop : MonoBehaviour
{
	public GameObject goldenBellShopPanel;
	public GameObject goldenBellShopGrid;

	/// <summary>
	/// Every instantiated item object, walked by RefreshBuyItem.
	/// </summary>
	List<GameObject> prefabPool;

	EFUIWrapContent wrap;

	List<FruitShop.Item> nowGuildGoldenBellShopList;

	public void Init()
	{
		if (prefabPool == null)
		{
			prefabPool = new List<GameObject>();
		}

		if (wrap == null)
		{
			wrap = goldenBellShopGrid.GetComponent<EFUIWrapContent>();
		}

		if (nowGuildGoldenBellShopList == null)
		{
			nowGuildGoldenBellShopList = new List<FruitShop.Item>();
			SetShopList();
		}

		SetParticle();
		SetShopIcon();
	}

	private void SetShopIcon()
	{
		// Instantiation happens only while the pool is empty, so repeated Init calls reuse the
		// same item objects.
		if (prefabPool.Count < 1)
		{
			for (int i = 0; i < nowGuildGoldenBellShopList.Count; ++i)
			{
				AllcateIcon(nowGuildGoldenBellShopList[i]);
			}
		}

		SetShopList();

		wrap.onInitializeItem = OnInitializeItem;

		SortList();
	}

	private void SetShopList()
	{
		if (nowGuildGoldenBellShopList == null)
			return;

		// Cleared and refilled so the list mirrors the table after every call.
		nowGuildGoldenBellShopList.Clear();
		foreach (var item in Singleton<Table.Manager>.Inst.Data.pFruitShop.Items)
		{
			FruitShop.Item set = item.Value;

			nowGuildGoldenBellShopList.Add(set);
		}
	}

	private void AllcateIcon(FruitShop.Item item)
	{
		GameObject temp = Manager.Resource.LoadUiResource("UI/Shop/NewGuildGoldenBellShopItem", true);
		Manager.UI.Util.SetChild(goldenBellShopGrid, temp, -1);
		
		NewGuildGoldenBellShopItem pItem = temp.GetComponent<NewGuildGoldenBellShopItem>();
		pItem.Init(this, item);

		prefabPool.Add(temp);
	}

	public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		// Rows past the end of the list are hidden; Mathf.Abs turns a negative realIndex such as
		// -2 into entry 2.
		if (nowGuildGoldenBellShopList.Count > realIndex)
		{
			NewGuildGoldenBellShopItem item = go.GetComponent<NewGuildGoldenBellShopItem>();
			var setItem = nowGuildGoldenBellShopList[Mathf.Abs(realIndex)];

			item.Init(this, setItem);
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
		wrap.SetMinMaxIndex(nowGuildGoldenBellShopList.Count);
		wrap.ResetClipping();
		wrap.SortBasedOnScrollMovement();
	}

	public void RefreshShopList()
	{
		if (nowGuildGoldenBellShopList == null) return;

		SetShopList();
		SortList();
	}

	public void RefreshBuyItem(int index)
	{
		if (prefabPool == null) return;

		foreach (GameObject go in prefabPool)
		{
			NewGuildGoldenBellShopItem item = go.GetComponent<NewGuildGoldenBellShopItem>();
			if (item == null) continue;

			// The bought item runs its purchase animation, and every other item just redraws.
			if (item.itemIndex == index)
			{
				item.Refresh(true);
			}
			else
			{
				item.Refresh();
			}
		}
	}

	GameObject effObj = null;
	private void SetParticle()
	{
		// The effect is loaded and attached only once.
		if (effObj != null) return;
		
		effObj = Manager.Resource.LoadUiResource("Effect/eff_UI_goldenbell_open", true);

		GameObject Root = transform.Find("InfoGrp").gameObject;
		Transform goEffect = NGUITools.AddChild(Root, effObj).transform;
		goEffect.name = "FruitOpen";
	}

	public void PlayEffectFruitOpen(Vector3 Pos)
	{
		// SetParticle must have run first, which Init does. This moves effObj, the object
		// LoadUiResource returned, and plays the ParticleSystem on each of its direct children, so
		// each child must carry one.
		effObj.transform.position = Pos;

		int childCount = effObj.transform.childCount;

		for (int i = 0; i < childCount; ++i)
		{
			ParticleSystem effectObj = effObj.transform.GetChild(i).GetComponent<ParticleSystem>();
			effectObj.Play();
		}
	}
}
