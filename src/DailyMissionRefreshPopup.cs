/*
 * Confirms a paid daily mission refresh. Init takes a mission class and an optional action, then
 * shows the used and maximum refresh counts and the diamond cost for that class. The buy button is
 * enabled only when the diamond balance covers the cost. Buying runs the action and then closes
 * the popup, and UpdateAsset keeps the diamond label current.
 */
using System;
using Core.BigInt;
using UnityEngine;

public class DailyMissionRefreshPopup : TSBasePanel
{
	private System.Collections.Generic.Dictionary<string, App.UI.UnityNode>	nodes;
	private System.Action action;
	private int iMissionClass;
	private int iCount;
	private int iMaxCount;
	private int iCost;

	public override void Init(App.Enum.UI_PANEL panel, object[] data)
	{
		base.Init(panel, data);
		if(nodes == null)
		{
			nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);
			
			SetEvent();
		}
		// data[0] must be the class as a boxed int. The action is reset to null so that reopening
		// the popup without data[1] cannot run an earlier action.
		iMissionClass = (int)data[0];
		action = null;
		if(data.Length >= 2)
		{
			action = (System.Action)data[1];
		}
		
		SetData();
		SetAsset();
	}
	
	private void SetEvent()
	{
		UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
		UIEventListener.Get(nodes["GOBuyBtnGrp"].GameObject).onClick = ClickBuyBtn;	
	}

	private void SetMsg()
	{
		nodes["LBRefreshRequest"].Label.text = string.Format(Global.Manager.UI.Util.UIText("UI_DailyMission_05"), iCount, iMaxCount);
	}

	private void SetData()
	{
		// A class other than NORMAL or SPECIAL keeps the count, maximum and cost from the previous
		// Init.
		switch(iMissionClass)
		{
		case (int)App.Enum.DAILYMISSION_CLASS.NORMAL:
			iCount = Global.Manager.UI.Panel.GetDailyMissionRecount(App.Enum.DAILYMISSION_CLASS.NORMAL);
			iMaxCount = (int)Core.Utils.Singleton<TableConst>.Instance.NORMAL_MISSION_RESET_COUNT;
			iCost = (int)Core.Utils.Singleton<TableConst>.Instance.NORMAL_MISSION_RESET_COST;
			break;
		case (int)App.Enum.DAILYMISSION_CLASS.SPECIAL:
			iCount = Global.Manager.UI.Panel.GetDailyMissionRecount(App.Enum.DAILYMISSION_CLASS.SPECIAL);
			iMaxCount = (int)Core.Utils.Singleton<TableConst>.Instance.SPECIAL_MISSION_RESET_COUNT;
			iCost = (int)Core.Utils.Singleton<TableConst>.Instance.SPECIAL_MISSION_RESET_COST;
			break;
		}

		SetMsg();
		nodes["GOBuyBtnGrp"].transform.Find("BuyCost").transform.GetComponent<UILabel>().text = iCost.ToString();
		nodes["GODisableBuyBtnGrp"].transform.Find("BuyCost").transform.GetComponent<UILabel>().text = iCost.ToString();
		
		nodes["GOBuyBtnGrp"].GameObject.SetActive(false);
		nodes["GODisableBuyBtnGrp"].GameObject.SetActive(false);
		
		// Example: with a cost of 50, a balance of 40 shows the disabled group, while 50 or more
		// shows the buy group, which is the only one with a click handler.
		if(Global.Data.User.Assets[App.Enum.ASSET.DIAMOND].Value < (BigInteger)iCost) 
		{
			nodes["GODisableBuyBtnGrp"].GameObject.SetActive(true);
		}
		else
		{
			nodes["GOBuyBtnGrp"].GameObject.SetActive(true);
		}
	}
	
	private void SetAsset()
	{	
		Transform tmp;	
		UILabel valueText;
		
		tmp = nodes["GODiaGrp"].transform.Find("LabelGrp");
		valueText = tmp.Find("Label").GetComponent<UILabel>();
		valueText.text= Global.Data.User.Assets[App.Enum.ASSET.DIAMOND].Value.ToString("n0");
	}
	
	public override void UpdateAsset(App.Enum.ASSET type)
	{
		base.UpdateAsset(type);
		if (type == App.Enum.ASSET.DIAMOND)
		{
			SetAsset();
		}
	}
	
	/// <summary>
	/// The action runs before the popup closes; if it is null, the button only closes the popup.
	/// </summary>
	private void ClickBuyBtn(UnityEngine.GameObject go)
	{
		if(action != null)
		{
			action();
		}
		ClickCloseBtn (go);
	}
}
