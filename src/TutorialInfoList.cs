/*
 * Builds the scrollable tutorial list. It takes the tutorial state map from the UI panel manager
 * and orders the ids reward-waiting first, then not done, then done. These ids feed an
 * EFUIWrapContent whose OnInitializeItem callback refills a small, once-created pool of
 * TutorialItem prefabs as the list scrolls. RefreshTutorialInfo rebuilds the order and re-sorts
 * without fetching the map again.
 */
using UnityEngine;
using System.Collections.Generic;
using App.UI;

public class TutorialInfoList
{
	GameObject parent = null;
	Dictionary<string, UnityNode> nodes;
	GameObject grid = null;
	Transform panel;
	
	EFUIWrapContent wrap;
	List<GameObject> prefabPool;
	
	List<int> nowItem;
	List<int> notdoneItem;
	List<int> rewardWaitItem;
	List<int> doneItem;
	
	Dictionary<int, int> pTutorialInfo;
	
	/// <summary>
	/// Requires a child node named GOTutorialItemGrid that carries an EFUIWrapContent.
	/// </summary>
	public TutorialInfoList(GameObject parent)
	{
		this.parent = parent;
		this.nodes = Global.Manager.UI.Util.GetAllChild(parent.transform);
		this.panel = parent.transform.Find("TutorialInfoList");
		this.grid = this.nodes["GOTutorialItemGrid"].GameObject;
		this.wrap = grid.GetComponent<EFUIWrapContent>();
		
		prefabPool = new List<GameObject>();
		nowItem = new List<int>();
		notdoneItem = new List<int>();
		rewardWaitItem = new List<int>();
		doneItem = new List<int>();
		pTutorialInfo = new Dictionary<int, int>();
	}
	
	public void Init()
	{
		SetData();
		
		SetPrefabList();
	}
	
	public void SetData()
	{
		pTutorialInfo = Global.Manager.UI.Panel.GetTutorialInfo();
	}
	
	/// <summary>
	/// Ids missing from the generated table are skipped. Values 1, 0 and 2 go to three groups,
	/// appended in that order, and any other value is dropped. Within a group, dictionary order is
	/// kept.
	/// </summary>
	public void SetList()
	{
		if(wrap == null)
		{
			wrap = nodes["GOTutorialItemGrid"].transform.GetComponent<EFUIWrapContent>();
			grid = nodes["GOTutorialItemGrid"].GameObject;
		}
		
		nowItem.Clear();
		rewardWaitItem.Clear();
		notdoneItem.Clear();
		doneItem.Clear();
		
		Dictionary<int, int>.Enumerator eter = pTutorialInfo.GetEnumerator();
		while(eter.MoveNext())
		{
			if( Table.Manager.Inst.GenData.TutorialInfoList.ContainsKey(eter.Current.Key) == false )
			{
				continue;
			}
			
			if(eter.Current.Value == 1) rewardWaitItem.Add(eter.Current.Key);
			else if(eter.Current.Value == 0) notdoneItem.Add(eter.Current.Key);
			else if(eter.Current.Value == 2) doneItem.Add(eter.Current.Key);
		}
		
		for(int i = 0; i < rewardWaitItem.Count; i++)
		{
			nowItem.Add(rewardWaitItem[i]);
		}
		for(int i = 0; i < notdoneItem.Count; i++)
		{
			nowItem.Add(notdoneItem[i]);
		}
		for(int i = 0; i < doneItem.Count; i++)
		{
			nowItem.Add(doneItem[i]);
		}
	}

	void SetPrefabList()	
	{
		SetList();
		
		// The pool is filled only on the first call, capped at seven: 4 ids give 4 prefabs, 20 ids
		// give 7. Later refreshes reuse the pool.
		if( prefabPool.Count < 1 )
		{
			int tCount = nowItem.Count > 6 ? 7 : nowItem.Count; 
			
			for( int i = 0; i < tCount; i++ )
			{
				AllcatePrefab(nowItem[i]);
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
	
	void AllcatePrefab(int idx)
	{
		GameObject item = Global.Manager.Resource.LoadUiResource("UI/Tutorial/TutorialItem", true);
		Global.Manager.UI.Util.SetChild(grid, item, -1);
		
		TutorialItem script = item.GetComponent<TutorialItem>();
		script.Init(idx, pTutorialInfo[idx]);
		
		item.SetActive(true);
		prefabPool.Add(item);
	}
	
	/// <summary>
	/// A realIndex at or beyond the list length hides the recycled item; otherwise the item is
	/// filled with that id and its state and renamed to the id.
	/// </summary>
	public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		if(nowItem.Count > realIndex)
		{
			TutorialItem item = go.GetComponent<TutorialItem>();
			int itemIdx = nowItem[Mathf.Abs(realIndex)];
			int itemState = pTutorialInfo[itemIdx];
			item.Init(itemIdx, itemState);
			go.name = itemIdx.ToString();
			
			go.SetActive(true);
		}
		else
		{
			go.SetActive(false);
		}
	}
	
	void SortList()
	{
		wrap.SetMinMaxIndex(nowItem.Count);
		wrap.ResetClipping();
		wrap.SortBasedOnScrollMovement();
	}
	
	public void RefreshTutorialInfo()
	{
		SetPrefabList();
	}
}
