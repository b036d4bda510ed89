/*
 * Draws one normal daily mission row: its name, reward box icon and count, a progress bar, its
 * reward state and a refresh button. Init stores the mission and redraws; the first call also
 * caches child nodes and binds the reward click. The reward click sends a reward request for the
 * mission index, and the reply copies the returned fields into the stored mission before
 * redrawing. The refresh click passes the index to Global.Manager.UI.Panel.
 */
using System;
using App.Net;
using UnityEngine;

public class DailyMissionRequestItem : MonoBehaviour
{
	private System.Collections.Generic.Dictionary<string, App.UI.UnityNode>	nodes;
	
	DailyMission pItem;

	/// <summary>
	/// Called both for new rows and for rows the wrap reuses, so every call redraws fully from
	/// pitem.
	/// </summary>
	public void Init(DailyMission pitem)
	{
		if(nodes == null)
		{
			nodes = Global.Manager.UI.Util.GetAllChild(transform);

			pItem = new DailyMission();
			
			SetEvent();
		}
		pItem = pitem;

		SetData();
	}

	private void SetEvent()
	{
		UIEventListener.Get(nodes["GOReward"].GameObject).onClick = ClickReward;
	}

	private void SetData()
	{
		SetDailyMission();
		SetRewardState(pItem.state);
		SetShowRefreshBtn();
	}

	private void SetDailyMission()
	{
		Table.Sheet.DailyMission.Item table = Core.Utils.Singleton<Table.Manager>.Inst.Data.pDailyMission.Items[pItem.index];
		Table.Sheet.ArmsBoxDesc.Item rewardTable = Core.Utils.Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[table.RewardArmBox];

		nodes["SPRewardIcon"].transform.GetComponent<UISprite>().spriteName = rewardTable.Icon_Sprite;
		nodes["SPRewardIcon"].transform.GetComponent<UISprite>().atlas = Global.Manager.UI.Data.AtlasPool.Get(rewardTable.Icon_Atlas);
		nodes["LBRankRewardCnt"].transform.GetComponent<UILabel>().text = "x "+table.RewardArmBoxCnt.ToString();
		
		nodes["LBMissionName"].transform.GetComponent<UILabel>().text = Global.Manager.UI.Panel.GetDailyMissionName(pItem);
		Core.BigInt.BigInteger mValue = new Core.BigInt.BigInteger((Core.BigInt.BigInteger)pItem.value);
		float percent = 1.0f;
		// Progress uses float division capped at 1: 30 of 120 gives a bar scaled to 0.25 wide.
		float value = mValue.ToFloat();
		percent = value / table.TypeValue.ToFloat();
		percent = percent > 1.0f ? 1.0f : percent;
		nodes["SPProcess"].transform.GetComponent<UISprite>().transform.localScale = new Vector3(percent, 1.0f, 1.0f);
		// Shows the float's plain ToString, unlike the "n0" or ToDisplay formatting used for the
		// special mission.
		nodes["LBProcess"].transform.GetComponent<UILabel>().text = value.ToString() + "/" + table.TypeValue.ToString();
	}

	private void SetRewardState(int nState)
	{
		// Background tint channels are on a 0–255 scale and divided by 255 at the end. Incomplete
		// states stay white and completed rows get 165, 160, 175; any other state hides all three
		// objects and leaves the tint at 0, 0, 0, which is black.
		float i = 0.0f;
		float j = 0.0f;
		float Q = 0.0f;
		nodes["GOReward"].transform.gameObject.SetActive(false);
		nodes["GODisableReward"].transform.gameObject.SetActive(false);
		nodes["GOComplete"].transform.gameObject.SetActive(false);
		switch(nState)
		{
		case (int)App.Enum.DAILYMISSIOM_STATE.INCOMPLETE:
			i = 255; j = 255;Q = 255;
			nodes["GODisableReward"].transform.gameObject.SetActive(true);
			break;
		case (int)App.Enum.DAILYMISSIOM_STATE.INCOMPLETE_REWARD:
			i = 255; j = 255;Q = 255;
			nodes["GOReward"].transform.gameObject.SetActive(true);
			break;
		case (int)App.Enum.DAILYMISSIOM_STATE.COMPLETE:
			i = 165; j = 160;Q = 175;
			nodes["GOComplete"].transform.gameObject.SetActive(true);
			break;
		}
		transform.Find("Bg").GetComponent<UISprite>().color = new Color(i / 255, j / 255, Q / 255, 1.0f);
	}

	/// <summary>
	/// Public so the panel can re-run it after the normal refresh count changes. Mission type 101
	/// and completed missions never show the button. Otherwise, with NORMAL_MISSION_RESET_COUNT at
	/// 3, a used count of 2 is clickable and 3 is dimmed with no handler.
	/// </summary>
	public void SetShowRefreshBtn()
	{
		Table.Sheet.DailyMission.Item table = Core.Utils.Singleton<Table.Manager>.Inst.Data.pDailyMission.Items[pItem.index];

		if(table.MissionType == 101 || pItem.state == (int)App.Enum.DAILYMISSIOM_STATE.COMPLETE)
		{
			nodes["GORefreshBtn"].transform.gameObject.SetActive(false);
		}
		else
		{
			// The used count is read through the UI panel manager, not kept on the row.
			int iRecount = Global.Manager.UI.Panel.GetDailyMissionRecount(App.Enum.DAILYMISSION_CLASS.NORMAL);
			nodes["GORefreshBtn"].transform.gameObject.SetActive(true);
			if((int)Core.Utils.Singleton<Table.Manager>.Inst.Data.pCONST.Items["NORMAL_MISSION_RESET_COUNT"].Value > iRecount)
			{
				nodes["GORefreshBtn"].transform.Find("Icon").GetComponent<UISprite>().spriteName = "Mission_BTN_Reset";
				UIEventListener.Get(nodes["GORefreshBtn"].GameObject).onClick = ClickRefresh;
			}
			else
			{
				nodes["GORefreshBtn"].transform.Find("Icon").GetComponent<UISprite>().spriteName = "Mission_BTN_Reset_Dis";
				UIEventListener.Get(nodes["GORefreshBtn"].GameObject).onClick = null;
			}
		}
	}

	private void ClickReward(UnityEngine.GameObject go)
	{
		Core.Utils.Singleton<App.Net.ApiTrans>.Inst.PushSync(new DailyMissionReward.Req(pItem.index), AckDailyMissionNormalReward);
	}

	/// <summary>
	/// On "success" the index, class, state and value are overwritten from the reply, followed by a
	/// full redraw. "__daily_mission_not_complete" shows a popup whose action asks the UI manager
	/// to close the daily mission panel; other results change nothing.
	/// </summary>
	protected void AckDailyMissionNormalReward(string result, string reply, ReqBase reqBase)
	{
		try
		{				
			if(result == "success")
			{
				Core.Utils.Singleton<App.Net.ApiTrans>.Inst.IfErrorThrowException(result);
				DailyMissionReward.Ack ack = Core.Utils.NJson.Decode<DailyMissionReward.Ack>(reply);

				pItem.index = ack.daily_mission_content.index;
				pItem.mission_class = ack.daily_mission_content.mission_class;
				pItem.state = ack.daily_mission_content.state;
				pItem.value = ack.daily_mission_content.value;
				
				SetData();
			}
			else if(result == "__daily_mission_not_complete")
			{			
				System.Action action = delegate {
					Global.Manager.UI.Panel.DailyMissionEndPanel();
				};

				
				Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.ACTION_POPUP_PANEL, new object[]{Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText("UI_RANKING_56"), action});
			}
		}
		catch(Exception ex) {
			Core.Utils.AppLogger.OnException(ex,false);
		}
	}

	private void ClickRefresh(UnityEngine.GameObject go)
	{
		Global.Manager.UI.Panel.ClickDailyMissionRefreshBtn(pItem.index);
	}
}
