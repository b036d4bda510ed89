/*
 * Shows the player's tutorial list in a recycled scrolling grid. SetData reloads per-tutorial
 * states, orders them and refreshes the wrap content. Only a small pool of item objects is
 * created, and OnInitializeItem rebinds them to list positions.
 */
using System.Collections.Generic;
using UnityEngine;
using static Global;
using App.UI;
using App.Enum;

public class TutorialInfoPanel : TSBasePanel
{
	private Dictionary<string, UnityNode> nodes;
	private GameObject grid;

	private EFUIWrapContent wrap;   
	private List<GameObject> prefabPool;

	private List<int> nowItem;
	private List<int> notdoneItem;
	private List<int> rewardWaitItem;
	private List<int> doneItem;
	private Dictionary<int, int> pTutorialInfo;

	public override void Init(UI_PANEL panel, object[] data)
	{
		base.Init(UI_PANEL.TUTORIAL_INFO_PANEL, data);
		// nodes is null only on the first Init, so lookups, lists and click handlers are set up
		// once while data is reloaded on every call.
		if (nodes == null) 
		{
			nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);
			grid = nodes["GOItemGrid"].GameObject;  
			wrap = grid.GetComponent<EFUIWrapContent>();

			prefabPool = new List<GameObject>();
			nowItem = new List<int>();
			notdoneItem = new List<int>();
			rewardWaitItem = new List<int>();
			doneItem = new List<int>();

			pTutorialInfo = new Dictionary<int, int>();
			SetEvent();
		}
		SetData();
	}

	private void SetEvent()
	{
		UIEventListener.Get(nodes["GOCloseGrp"].GameObject).onClick  = ClickCloseBtn;
		UIEventListener.Get(nodes["GOReward"].GameObject).onClick = ClickRewardInfo;
	}

	public void SetData()
	{
		pTutorialInfo = Global.Manager.UI.Panel.GetTutorialInfo();
		SetList();
		SetPrefabList();
	}

	/// <summary>
	/// Builds nowItem with reward-waiting items (state 1) first, then not done (0), then done (2);
	/// keys missing from the tutorial table and states outside 0 to 2 are left out.
	/// </summary>
	private void SetList()
	{
		nowItem.Clear();
		rewardWaitItem.Clear();
		notdoneItem.Clear();
		doneItem.Clear();

		foreach (var item in pTutorialInfo)
		{
			if (!Core.Utils.Singleton<Table.Manager>.Inst.GenData.TutorialInfoList.ContainsKey(item.Key))
				continue;
			if (item.Value == 1)
			{
				rewardWaitItem.Add(item.Key);
			}
			else if (item.Value == 0)
			{
				notdoneItem.Add(item.Key);
			}
			else if (item.Value == 2)
			{
				doneItem.Add(item.Key);
			}
		}

		for (int i = 0; i < rewardWaitItem.Count; i++)
		{
			nowItem.Add(rewardWaitItem[i]);
		}

		for (int i = 0; i < notdoneItem.Count; i++)
		{
			nowItem.Add(notdoneItem[i]);
		}

		for (int i = 0; i < doneItem.Count; i++)
		{
			nowItem.Add(doneItem[i]);
		}

	}

	private void SetPrefabList()
	{
		// The pool is filled only when it is empty, with at most seven objects: 10 items give 7
		// pooled objects and 4 items give 4.
		if (prefabPool.Count < 1)
		{
			int createPool = nowItem.Count > 6 ? 7 : nowItem.Count;
			for (int i = 0; i < createPool; ++i)
			{
				AllcatePrefab(nowItem[i]);
			}
		}
		SetList();
		wrap.onInitializeItem = OnInitializeItem;
		SortList();
	}

	private void AllcatePrefab(int idx)
	{
		GameObject go = Global.Manager.Resource.LoadUiResource("UI/Tutorial/TutorialItem", true);
		Global.Manager.UI.Util.SetChild(grid, go, -1);

		TutorialItem item = go.GetComponent<TutorialItem>();
		// idx always comes from nowItem, which is built from pTutorialInfo keys, so this lookup
		// finds a state.
		item.Init(idx, pTutorialInfo[idx]);

		go.SetActive(true);
		prefabPool.Add(go);
	}

	/// <summary>
	/// 외부 호출
	/// </summary>
	/// <param name="go"></param>
	/// <param name="warpIndex"></param>
	/// <param name="realIndex"></param>
	public void OnInitializeItem(GameObject go, int warpIndex, int realIndex)
	{
		// Positions at or past the list end deactivate the object; because of Abs, a negative
		// realIndex such as -2 reads nowItem[2].
		if (nowItem.Count > realIndex)
		{
			TutorialItem cs = go.GetComponent<TutorialItem>();
			int idx = nowItem[Mathf.Abs(realIndex)];
			int value = pTutorialInfo[idx];

			cs.Init(idx, value);
			go.name = idx.ToString();
			go.SetActive(true);
		}
		else
		{
			go.SetActive(false);
		}
	}

	private void SortList()
	{
		// Gives the wrap content the current item count as its index bound, then resets clipping
		// and re-sorts the rows.
		wrap.SetMinMaxIndex(nowItem.Count);
		wrap.ResetClipping();
		wrap.SortBasedOnScrollMovement();
	}

	/// <summary>
	/// Re-reads the states and rebuilds the list without creating new pooled objects.
	/// </summary>
	public void RefreshTutorialInfo()
	{
		SetData();
	}

	private void ClickRewardInfo(GameObject go)
	{
		Global.Manager.UI.Panel.ShowPanel(UI_PANEL.ACHI_PANEL);
		EndPanel();
	}
}
