/*
 * Shows a scrollable dungeon list with a ticket count and a refill timer. Init copies the sub-info
 * list passed in, then SetData starts a repeating timer coroutine, reads every dungeon table row
 * sorted by Sorting, and creates three pooled list items on the first open. The wrap content then
 * fills each visible item through OnInitializeItem. Table rows and sub-info entries are paired by
 * the same index, so the two lists must line up in order. A tutorial target set through
 * AttachDgNormalSelectItem is given to the first item initialized with idx 1, and closing removes
 * the timer coroutine by its key.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using App.Net;
using UnityEngine;
using Table;
using Table.Sheet;
using Debug = Core.Utils.AppLogger;
using Core.Utils;

public class DgPanel : TSBasePanel
{
	/// <summary>
	/// Child nodes looked up by name; built on the first Init and reused when the same instance
	/// opens again.
	/// </summary>
	private Dictionary<string, App.UI.UnityNode> nodes;
	private GameObject grid;
	private EFUIWrapContent wrap;
	/// <summary>
	/// List items created under the grid. It is filled once, reused by the wrap content, and
	/// searched by CompleteAutoDungeon.
	/// </summary>
	private List<GameObject> prefabPool;

    /// <summary>
    /// Pending tutorial state set by AttachDgNormalSelectItem; it is used up in OnInitializeItem or
    /// reset on close.
    /// </summary>
    private bool bIsTutorial = false;
    GameObject goSelectTutorial;
    int nDungeonNormalTargetIndex = 0;

	/// <summary>
	/// Server state for each dungeon, read at the same index as nowItems.
	/// </summary>
	private List<dungeon_subinfo> subInfo;
	private List<DungeonBasicData.Item> nowItems;

	public DgPanel() : base()
	{		
	}

	public override void Init(App.Enum.UI_PANEL panel, object[] data)
	{
		base.Init(panel, data);
		// Node lookup, pool creation and event wiring run only on the first Init of this instance.
		if (nodes == null)
		{
			nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);
			grid = nodes["GOItemGrid"].GameObject;
			wrap = grid.GetComponent<EFUIWrapContent>();
			prefabPool = new List<GameObject>();
			nowItems = new List<DungeonBasicData.Item>();
			subInfo = new List<dungeon_subinfo>();
			SetEvent();
		}

		// data must hold at least one element. Null keeps the entries from the previous open;
		// otherwise the entries go into the panel's own list, so clearing it later leaves the
		// caller's list alone.
		if (data[0] != null)
		{
			subInfo.Clear();
			List<dungeon_subinfo> list = (List<dungeon_subinfo>)data[0];
			for (int i = 0; i < list.Count; i++)
			{
				subInfo.Add(list[i]);
			}
		}
		SetData();
	}

	private void SetEvent()
	{
		UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
		UIEventListener.Get(nodes["GODgkeyBuyBtn"].GameObject).onClick = ClickDgkeyBuyBtn;
	}

	private void ClickDgkeyBuyBtn (GameObject go)
	{
		Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.DUNGEON_KEY_BUY_PANEL);
	}

	public override void ClickCloseBtn(GameObject go)
	{
		// Closing from the DungeonJoin scene loads Scenario; anywhere else, the main panel
		// refreshes its notifications.
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "DungeonJoin")
		{
			Global.Manager.UI.Panel.LoadScene("Scenario", false);
		}
		else
		{
			MainPanel m = (MainPanel)Global.Manager.UI.Panel.Control[App.Enum.UI_PANEL.MAIN_PANEL];
			m.SetNotify();

		}

        // A tutorial target that was never attached to an item still advances the tutorial on
        // close.
        if (bIsTutorial)
        {
            bIsTutorial = false;
            Global.Manager.UI.Panel.TutorialNextScene(1);
        }
		// CRTimer never ends by itself, so it must be removed by its key here, or it keeps writing
		// to labels after the panel ends.
		Global.Manager.UI.Panel.CoroutineManager.Del("DgPanel_DungeonTimer");
		EndPanel();
	}

	private void SetData()
	{
		Global.Manager.UI.Panel.CoroutineManager.Add("DgPanel_DungeonTimer", CRTimer());
		SetList();
		SetDungeonKey();
        DgTutorialCheck();
	}

	private void SetDungeonKey()
	{
		// Shows the current count over the table maximum, e.g. 2 tickets with a maximum of 5 reads
		// "2/5".
		nodes["LBDgKeyCount"].Label.text = Global.Manager.UI.Data.Dungeon.ticket + "/" + Singleton<TableConst>.Instance.Dungeon_Ticket_Max;
	}

	/// <summary>
	/// 리스트 세팅
	/// </summary>
	private void SetList ()
	{
		SetListItem();

		// On the first open, nowItems[0..2] and subInfo[0..2] are read, so both lists need at
		// least three entries then.
		if (prefabPool.Count < 1)
		{
			for (int i = 0; i < 3; i++)
			{
				AllcateIcon(nowItems[i], subInfo[i]);
			}
		}

		SortList();
	}

	/// <summary>
	/// 리스트의 내용을 세팅합니다.
	/// </summary>
	private void SetListItem()
	{
		nowItems.Clear();
		// Each table row is collected and sorted by Sorting in ascending order; List.Sort is not
		// stable, so rows with equal Sorting may appear in any order.
		foreach (var data in Singleton<Manager>.Inst.Data.pDungeonBasicData.Items)
		{
			DungeonBasicData.Item item = data.Value;
			nowItems.Add(item);
		}
		nowItems.Sort(delegate (DungeonBasicData.Item x, DungeonBasicData.Item y)
		{
			return x.Sorting.CompareTo(y.Sorting);
		});
		// The wrap content calls this back for each item it places.
		wrap.onInitializeItem = OnInitializeItem;
	}

	/// <summary>
	/// 프리팹을 하나 생성하여 그리드에 넣음
	/// </summary>
	private void AllcateIcon (DungeonBasicData.Item item, dungeon_subinfo SubInfo)
	{
		GameObject go = Global.Manager.Resource.LoadUiResource("UI/Dungeon/DgSelecterItem");
		Global.Manager.UI.Util.SetChild(grid, go);
		prefabPool.Add(go);
	}

	/// <summary>
	/// 아이템 세팅
	/// </summary>
	public void OnInitializeItem (GameObject go, int wrapIndex, int realIndex)
	{
		// An index past the last row hides the object, e.g. with 5 rows, realIndex 5 is hidden.
		if (nowItems.Count > realIndex)
		{
			DungeonBasicData.Item item = nowItems[Mathf.Abs(realIndex)];
			DgSelecterItem unit = go.GetComponent<DgSelecterItem>();
			// subInfo is read at the same realIndex, so it needs an entry for each row that is
			// shown.
			unit.Init(item, subInfo[realIndex].idx, subInfo[realIndex].iistate, subInfo[realIndex].iremainsecond);
			go.name = item.DungeonID.ToString();
			go.SetActive(true);

            // The tutorial target goes to one item only; the flags are reset so that later
            // refreshes do not attach it again.
            if(bIsTutorial && subInfo[realIndex].idx == 1)
            {
                go.GetComponent<DgSelecterItem>().AttachDgSelectPanelTutorial(goSelectTutorial, nDungeonNormalTargetIndex);
                bIsTutorial = false;
                nDungeonNormalTargetIndex = 0;
            }
            
		}
		else
		{
			go.SetActive(false);
		}
	}

	/// <summary>
	/// 리스트를 갱신시킨다.
	/// </summary>
	private void SortList()
	{
		// Bounds the scroll range by the row count, then repositions the items, which calls
		// OnInitializeItem again.
		wrap.SetMinMaxIndex(nowItems.Count);
		wrap.ResetClipping();
		wrap.SortBasedOnScrollMovement();
	}

	private void SetTimeCounter ()
	{
		// A positive value shows the remaining time followed by a table text. Zero or less shows a
		// table text inside an NGUI colour tag. The count label is refreshed on each tick too.
		int ticketRemainTime = Global.Manager.UI.Data.Dungeon.TicketRemain();
		if (ticketRemainTime > 0)
		{
			string next = Singleton<Manager>.Inst.Data.pUIText.Items["UI_Dungeon_002"].Text;
			nodes["LBDgKeyTimer"].Label.text = Global.Manager.UI.Util.ConvetSecToTimeString(ticketRemainTime, 1) + " " + next; 
		}
		else
		{
			nodes["LBDgKeyTimer"].Label.text = "[FFC300FF]  " + Singleton<Manager>.Inst.Data.pUIText.Items["UI_ETC_067"].Text + "[-]";
		}
		SetDungeonKey();
	}

	private IEnumerator CRTimer()
	{
		while (true)
		{
            SetTimeCounter();
            // Labels refresh every half second for as long as the coroutine stays registered.
            yield return new WaitForSeconds(0.5f);
		}
	}

	/// <summary>
	/// 던전 정보 요청했을때 실행
	/// </summary>
	protected void AckDungeonInfo(string result, string reply, ReqBase req)
	{
		try
		{
			// An error result throws before subInfo is cleared, so a failed reply is only logged
			// and the current list stays.
			Core.Utils.Singleton<ApiTrans>.Inst.IfErrorThrowException(result);
			subInfo.Clear();
			DungeonInfo.Ack ack = NJson.Decode<DungeonInfo.Ack>(reply);
			for (int i = 0; i < ack.listsubinfo.Count; i++)
			{
				subInfo.Add(ack.listsubinfo[i]);
			}
			Global.Manager.UI.Panel.CoroutineManager.Add("DgPanel_DungeonTimer", CRTimer());
			SetList();
			SetDungeonKey();
		}
		catch (Exception e)
		{
			Core.Utils.AppLogger.OnException(e);
		}
	}

    /// <summary>
    /// Takes effect at the next OnInitializeItem call for an item whose idx is 1.
    /// </summary>
    public void AttachDgNormalSelectItem(GameObject goPaneltutorial, int nTargetIndex)
    {
        bIsTutorial = true;
        goSelectTutorial = goPaneltutorial;
        nDungeonNormalTargetIndex = nTargetIndex;
    }

    public void CompleteAutoDungeon(int nDungeonIndex)
    {
        // Changes the state of only the first pooled item with a matching dungeon index; if none
        // matches, nothing happens.
        for (int i = 0; i < prefabPool.Count; i++)
        {
            if (prefabPool[i].GetComponent<DgSelecterItem>().GetDungeonIndex() == nDungeonIndex)
            {
                prefabPool[i].GetComponent<DgSelecterItem>().ChangeDungeonState( );
                break;
            }
        }
    }

    void DgTutorialCheck()
    {
        // Advances the tutorial by 2 only when the progress point is 9 or 12 while the scene index
        // is 2.
        int nCurScenePoint = Global.Manager.UI.Panel.GetProgressTutorialIndex();
        int nCueSceneIndex = Global.Manager.UI.Panel.GetSceneIndex();

        if (nCurScenePoint == 9 && nCueSceneIndex == 2)
        {
            Global.Manager.UI.Panel.TutorialNextScene(2);
        }
        else if (nCurScenePoint == 12 && nCueSceneIndex == 2)
        {
            Global.Manager.UI.Panel.TutorialNextScene(2);
        }
    }
}
