/*
 * Shows the daily mission screen: normal missions appear as a scrolling list of
 * DailyMissionRequestItem rows, and one special mission sits in a fixed area with two countdowns
 * to the next refresh. Init takes the mission map, refresh counts and refresh timestamps from its
 * data array. SetData then rebuilds everything from dailyMissionListInfo in a set order. Server
 * replies to the refresh and special-reward requests either replace or patch that map, then call
 * the same drawing methods again. nSpecialIndex is written while the special mission is drawn and
 * is the index that the reward click and the big refresh button later send. A coroutine registered
 * under the key "DailyMissionTime" counts both timers down once per second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using App.Net;
using UnityEngine;

public class DailyMissionPanel : TSBasePanel
{
	/// <summary>
	/// Child nodes by name, fetched on the first Init only; while this is null, one-time setup has
	/// not yet run.
	/// </summary>
	private Dictionary<string, App.UI.UnityNode>	nodes           ;
	private EFUIWrapContent	requestItemWrap                         ;
	/// <summary>
	/// Mission map given by Init data[0] or replaced by a refresh reply; every redraw reads from
	/// it.
	/// </summary>
	private DailyMissionMap dailyMissionListInfo                    ;
	/// <summary>
	/// Holds only normal missions; RequestItemAllocateIcon appends to this list and to
	/// dailyMissionPrefab together, so the same position refers to the same mission in both.
	/// </summary>
	private List<DailyMission> dailyMissionList                     ;
	private List<GameObject>	dailyMissionPrefab                  ;
	
	/// <summary>
	/// Refreshes already used per class, compared with the reset-count constants to enable or dim
	/// refresh buttons.
	/// </summary>
	private	int	iNormalRecount                                      ;
	private	int	iSpecialRecount                                     ;
	/// <summary>
	/// Index of the special mission drawn last; sent by the special reward click and the big
	/// refresh button.
	/// </summary>
	private	int	nSpecialIndex                                       ;
	
	/// <summary>
	/// Seconds left until the next normal and special refresh, counted down by CRDailyMissionTime
	/// and clamped at 0 there.
	/// </summary>
	long NormalTime, SpecialTime                                    ;
	
	private const int MAX_SHOW_REQUEST_CNT = 4                      ;
		
	public override void Init(App.Enum.UI_PANEL panel, object[] data)
	{
		base.Init(panel, data);
		if(nodes == null)
		{
			nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);
			requestItemWrap = nodes["GOItemGrid"].transform.GetComponent<EFUIWrapContent>();
			requestItemWrap.onInitializeItem = OnInitializeItem;

			dailyMissionListInfo = new DailyMissionMap();
			dailyMissionList = new List<DailyMission>();
			dailyMissionPrefab = new List<GameObject>();

			SetEvent();
		}
		// data is read by position, and each value only when the array is long enough: [0] mission
		// map, [1] normal count, [2] special count, [3] and [4] normal and special refresh
		// timestamps, which are taken only as a pair. Values not supplied keep what the previous
		// Init left.
		if(data.Length >= 1)
		{
			dailyMissionListInfo.Clear();
			dailyMissionListInfo = (DailyMissionMap)data[0];
		}
		if(data.Length >= 2)
		{
			iNormalRecount = (int)data[1];
		}
		if(data.Length >= 3)
		{
			iSpecialRecount = (int)data[2];
		}
		if(data.Length >= 5)
		{
			SetRefreshTime((long)data[3], (long)data[4]);
		}

		SetData();
	}

	private void SetEvent()
	{
		UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
		UIEventListener.Get(nodes["GOReward"].GameObject).onClick = ClickSpecialReward;
	}

	private void SetData()
	{
		// The wrap is sized from dailyMissionList.Count, so the list must be rebuilt before
		// RequestItemList runs.
		SetRequestItemInfoList();
		RequestItemList();
		SetRecountCnt();
		SetSpecialRecount();
	}

	private void SetRequestItemInfoList()
	{
		// Rows from the previous draw are destroyed so that a redraw does not stack new rows on
		// top of the old ones.
		dailyMissionList.Clear();
		foreach(GameObject go in dailyMissionPrefab)
		{
			if(go != null)
				NGUITools.Destroy(go);
		}
		dailyMissionPrefab.Clear();
		foreach(KeyValuePair<string, DailyMission> iter in dailyMissionListInfo)
		{
			// Only NORMAL missions go to the list; every other class is drawn as the special
			// mission, so if several such entries exist the last one enumerated is what stays on
			// screen.
			switch(iter.Value.mission_class)
			{
			case (int)App.Enum.DAILYMISSION_CLASS.NORMAL:
				RequestItemAllocateIcon(iter.Value);
				break;
			default:
				SetSpecialMission(iter.Value);
				break;
			}
		}
	}

	private void RequestItemList()
	{
		requestItemWrap.SetMinMaxIndex(dailyMissionList.Count);
		requestItemWrap.ResetClipping();
		requestItemWrap.SortBasedOnScrollMovement();
	}

	private void RequestItemAllocateIcon(DailyMission pitem)
	{
		// Each normal mission gets its own row instance, parented under the grid node.
		GameObject obj = Global.Manager.Resource.LoadUiResource("UI/Mission/DailyMissionRequestItem", true);
		Global.Manager.UI.Util.SetChild(nodes["GOItemGrid"].GameObject, obj, -1);
		
		if(pitem != null)
		{
			DailyMissionRequestItem _component = obj.GetComponent<DailyMissionRequestItem>();
			_component.Init(pitem);
			obj.SetActive(true);
		}
		else
		{
			obj.SetActive(false);
		}
		dailyMissionList.Add(pitem);
		dailyMissionPrefab.Add(obj);
	}
	
	/// <summary>
	/// Wrap callback for a child shown at data position realIndex; positions past the end of the
	/// list, or null entries, hide the child. Shown children are renamed to the mission index.
	/// </summary>
	private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{	
		if(dailyMissionList.Count > realIndex)
		{
			DailyMission pitem = dailyMissionList[Math.Abs(realIndex)];				
			
			if(pitem != null)
			{
				DailyMissionRequestItem _component = go.GetComponent<DailyMissionRequestItem>();
				_component.Init(pitem);
				go.name = pitem.index.ToString();
				
				go.SetActive(true);
			}
			else
			{
				go.SetActive(false);
			}			
		}
		else
		{
			go.SetActive(false);
		}
	}

	private void SetSpecialMission(DailyMission pitem)
	{
		if(pitem == null)
			return;

		Table.Sheet.DailyMission.Item table = Core.Utils.Singleton<Table.Manager>.Inst.Data.pDailyMission.Items[pitem.index];
		Table.Sheet.ArmsBoxDesc.Item rewardTable = Core.Utils.Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[table.RewardArmBox];
		
		nodes["SPRewardIcon"].transform.GetComponent<UISprite>().spriteName = rewardTable.Icon_Sprite;
		nodes["SPRewardIcon"].transform.GetComponent<UISprite>().atlas = Global.Manager.UI.Data.AtlasPool.Get(rewardTable.Icon_Atlas);
		nodes["LBRankRewardCnt"].transform.GetComponent<UILabel>().text = "x "+table.RewardArmBoxCnt.ToString();
		
		nodes["LBMissionName"].transform.GetComponent<UILabel>().text = Global.Manager.UI.Panel.GetDailyMissionName(pitem);
		// The progress bar fraction is value divided by TypeValue, capped at 1, so 150 out of 100
		// still shows a full bar.
		Core.BigInt.BigInteger mValue = new Core.BigInt.BigInteger((Core.BigInt.BigInteger)pitem.value);
		float percent = 1.0f;
		Core.BigInt.BigInteger division = (mValue / table.TypeValue);
		percent = (float)division.ToFloat();
		percent = percent > 1.0f ? 1.0f : percent;
		nodes["SPProcess"].transform.GetComponent<UISprite>().transform.localScale = new Vector3(percent, 1.0f, 1.0f);
		// Mission types 208 and 209 format both numbers with ToDisplay; all other types use
		// grouped whole numbers ("n0").
		if(table.MissionType == 208 || table.MissionType == 209)
		{
			nodes["LBProcess"].transform.GetComponent<UILabel>().text = mValue.ToDisplay(false) + "/" + table.TypeValue.ToDisplay(false);

		}
		else
		{
			nodes["LBProcess"].transform.GetComponent<UILabel>().text = mValue.ToString("n0") + "/" + table.TypeValue.ToString("n0");
		}
		// All three state objects are hidden first so that exactly one shows for a known state; an
		// unknown state leaves none visible.
		nodes["GOReward"].transform.gameObject.SetActive(false);
		nodes["GODisableReward"].transform.gameObject.SetActive(false);
		nodes["GOComplete"].transform.gameObject.SetActive(false);
		switch(pitem.state)
		{
		case (int)App.Enum.DAILYMISSIOM_STATE.INCOMPLETE:
			nodes["GODisableReward"].transform.gameObject.SetActive(true);
			break;
		case (int)App.Enum.DAILYMISSIOM_STATE.INCOMPLETE_REWARD:
			nodes["GOReward"].transform.gameObject.SetActive(true);
			break;
		case (int)App.Enum.DAILYMISSIOM_STATE.COMPLETE:
			nodes["GOComplete"].transform.gameObject.SetActive(true);
			break;
		}
		nSpecialIndex = pitem.index;
	}

	private void SetRecountCnt()
	{

	}

	private void SetSpecialRecount()
	{
		// Only the first SPECIAL entry the map enumerates is checked: a completed one hides the
		// button, and if no special entry exists the button is still shown.
		bool bShow = true;
		foreach(KeyValuePair<string, DailyMission> iter in dailyMissionListInfo)
		{
			if(iter.Value.mission_class == (int)App.Enum.DAILYMISSION_CLASS.SPECIAL)
			{
				if(iter.Value.state == (int)App.Enum.DAILYMISSIOM_STATE.COMPLETE)
				{
					nodes["GOBigRefreshBtn"].transform.gameObject.SetActive(false);
					bShow = false;
				}
				break;
			}
		}
		if(bShow == true)
		{
			nodes["GOBigRefreshBtn"].transform.gameObject.SetActive(true);
			// For example, with SPECIAL_MISSION_RESET_COUNT at 3, a used count of 2 gives the
			// active icon and a click handler, while 3 gives the dimmed, half-transparent icon and
			// removes the handler.
			if((int)Core.Utils.Singleton<Table.Manager>.Inst.Data.pCONST.Items["SPECIAL_MISSION_RESET_COUNT"].Value > iSpecialRecount)
			{
				nodes["GOBigRefreshBtn"].transform.Find("Icon").GetComponent<UISprite>().spriteName = "Mission_BTN_Reset";
				// The lambda reads nSpecialIndex when it is clicked, not when it is bound, so it
				// follows later redraws.
				UIEventListener.Get(nodes["GOBigRefreshBtn"].GameObject).onClick = (go)=>
				{
					RefreshBtn(nSpecialIndex);
				};
				nodes["GOBigRefreshBtn"].transform.Find("Icon").GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			}
			else
			{
				nodes["GOBigRefreshBtn"].transform.Find("Icon").GetComponent<UISprite>().spriteName = "Mission_BTN_Reset_Dis";
				UIEventListener.Get(nodes["GOBigRefreshBtn"].GameObject).onClick = null;
				nodes["GOBigRefreshBtn"].transform.Find("Icon").GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.49019608f);
			}
		}
	}

	private IEnumerator CRDailyMissionTime()
	{
		// Runs until both timers reach zero, then removes itself by key; an exception in one tick
		// is logged and the loop goes on.
		while(true){
			try 
			{
				// Example: with NormalTime 2 and SpecialTime 0, the first tick gives 1 and a
				// clamped 0 and updates the labels; the second tick gives 0 and 0 and removes the
				// coroutine without a final label update.
				SpecialTime--;
				NormalTime--;
				if(SpecialTime < 0)
				{
					SpecialTime = 0;
				}
				if(NormalTime < 0)
				{
					NormalTime = 0;
				}
				if(SpecialTime == 0 && NormalTime == 0)
				{
					Global.Manager.UI.Panel.CoroutineManager.Del("DailyMissionTime");
				}
				else
				{
					SetMissionTimeCheck();
				}

			}catch(Exception ex) {
				Core.Utils.AppLogger.OnException(ex,false);
			}

			yield return new WaitForSeconds(1.0f);
		}
	}

	private void SetMissionTimeCheck()
	{
		// 86400 is the number of seconds in a day: 90000 seconds uses the unit-string converter,
		// while 3600 uses the clock-style one.
		int day = ((int)SpecialTime/86400);
		if(day > 0)
		{
			nodes["LBBigTime"].transform.GetComponent<UILabel>().text = Global.Manager.UI.Util.ConvertSecToTimeUnitString(SpecialTime);
		}
		else
		{
			nodes["LBBigTime"].transform.GetComponent<UILabel>().text = Global.Manager.UI.Util.ConvetSecToTimeString(SpecialTime, 1);
		}
		nodes["LBSmallTime"].transform.GetComponent<UILabel>().text = Global.Manager.UI.Util.ConvetSecToTimeString(NormalTime, 1);
	}

	/// <summary>
	/// Any class other than NORMAL or SPECIAL returns 0.
	/// </summary>
	public int GetDailyMissionRecount(App.Enum.DAILYMISSION_CLASS nClass)
	{
		switch(nClass)
		{
		case App.Enum.DAILYMISSION_CLASS.NORMAL:
			return iNormalRecount;
		case App.Enum.DAILYMISSION_CLASS.SPECIAL:
			return iSpecialRecount;
		}
		return 0;
	}

	/// <summary>
	/// Stores the new normal count, then asks every row to re-evaluate its refresh button.
	/// </summary>
	public void SetNormalRecount(int iValue)
	{
		iNormalRecount = iValue;
		foreach(GameObject go in dailyMissionPrefab)
		{
			DailyMissionRequestItem _component = go.GetComponent<DailyMissionRequestItem>();
			_component.SetShowRefreshBtn();
		}
	}

	private void SetRefreshTime(long normal, long special)
	{
		// Removes any running countdown first, so a second call restarts the timer instead of
		// running two at once.
		Global.Manager.UI.Panel.CoroutineManager.Del("DailyMissionTime");
		
		long serverTime = Global.Utils.Secs();
		// Absolute timestamps become remaining seconds: a normal refresh at now + 3600 gives
		// NormalTime 3600. A past timestamp gives a negative value, which still starts the
		// coroutine; its first tick clamps the value to 0.
		NormalTime = normal - serverTime;
		SpecialTime = special - serverTime;
		
		if(NormalTime != 0 || SpecialTime != 0)
		{
			Global.Manager.UI.Panel.CoroutineManager.Add("DailyMissionTime", CRDailyMissionTime());
		}
	}

	public void RefreshBtn(int nIndex)
	{
		// The request is not sent here; it is wrapped in an action that is passed, with the
		// mission class, to the refresh popup, which runs it when the player buys.
		System.Action	action = delegate()
		{
			Core.Utils.Singleton<App.Net.ApiTrans>.Inst.PushSync(new App.Net.RefreshDailyMission.Req(nIndex), AckRefreshDailyMission);
		};
		Table.Sheet.DailyMission.Item table = Core.Utils.Singleton<Table.Manager>.Inst.Data.pDailyMission.Items[nIndex];
		Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.MISSION_DAILY_REFRESH_POPUP, new object[] {table.MissionClass, action});
	}

	
	/// <summary>
	/// On "success" the reply replaces the mission map, diamond balance, timers and both counts,
	/// then redraws everything; any other result changes nothing, and exceptions are logged.
	/// </summary>
	protected void AckRefreshDailyMission(string result, string reply, ReqBase reqBase)
	{
		try
		{
			if(result == "success")
			{
				Core.Utils.Singleton<App.Net.ApiTrans>.Inst.IfErrorThrowException(result);
				App.Net.RefreshDailyMission.Ack ack = Core.Utils.NJson.Decode<App.Net.RefreshDailyMission.Ack>(reply);

				dailyMissionListInfo.Clear();
				dailyMissionListInfo = ack.daily_mission_contents;

				Global.Data.User.Assets[App.Enum.ASSET.DIAMOND].SetCost(ack.asset_remain.value);
				SetRefreshTime(ack.daily_mission.normal_update_date, ack.daily_mission.special_update_date);
				iNormalRecount = ack.daily_mission.normal_recount;
				iSpecialRecount = ack.daily_mission.special_recount;

				SetData();
			}
		}
		catch(Exception ex) {
			Core.Utils.AppLogger.OnException(ex,false);
		}
	}

	private void ClickSpecialReward(UnityEngine.GameObject go)
	{
		Core.Utils.Singleton<App.Net.ApiTrans>.Inst.PushSync(new DailyMissionReward.Req(nSpecialIndex), AckDailyMissionSpecilReward);
	}

	/// <summary>
	/// On "success" the first special entry takes the returned state and value, and only the
	/// special area and big refresh button are redrawn. On "__daily_mission_not_complete" a popup
	/// appears whose action closes this panel.
	/// </summary>
	protected void AckDailyMissionSpecilReward(string result, string reply, ReqBase reqBase)
	{
		try
		{				
			if(result == "success")
			{
				Core.Utils.Singleton<App.Net.ApiTrans>.Inst.IfErrorThrowException(result);
				DailyMissionReward.Ack ack = Core.Utils.NJson.Decode<DailyMissionReward.Ack>(reply);
				
				foreach(KeyValuePair<string, DailyMission> iter in dailyMissionListInfo)
				{
					
					if(iter.Value.mission_class == (int)App.Enum.DAILYMISSION_CLASS.SPECIAL)
					{
						iter.Value.state = ack.daily_mission_content.state;
						iter.Value.value = ack.daily_mission_content.value;
						SetSpecialMission(iter.Value);
						SetSpecialRecount();
						break;
					}
				}
			}
			else if(result == "__daily_mission_not_complete")
			{			
				System.Action action = delegate {
					EndPanel();
				};
				
				
				Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.ACTION_POPUP_PANEL, new object[]{Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText("UI_RANKING_56"), action});
			}
		}
		catch(Exception ex) {
			Core.Utils.AppLogger.OnException(ex,false);
		}
	}


}
