/*
 * Drives the sleep-mode shop panel. Init caches the panel's child nodes, the SLEEP_RESET shop row
 * and ContentPrice row 5. SetButton then picks one of three layouts by comparing how long ago the
 * user's sleep began with the row's Cooltime. Update calls RunTimerSleepMode every frame. That
 * method repeats the comparison, refreshes the countdown label and the diamond price, and calls
 * SetButton again when the state changes. The free start and the paid reset both send a SleepBegin
 * request and, on success, store the returned sleep state and load the Goodnight scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Core;
using Core.Utils;
using Core.BigInt;
using Table;
using App.Net;

public class GoodnightShopPanel : TSBasePanel
{
	//---------------------------------------------------------------------
	//	초기화(Init)
	//---------------------------------------------------------------------
	private Dictionary<string, App.UI.UnityNode> nodesGrp;
	/// <summary>
	/// Shop row returned by GetShopItem. Its Cooltime is the full wait after a sleep begins, and
	/// both SetButton and RunTimerSleepMode compare against it.
	/// </summary>
	Table.Sheet.Shop.Item info;
    /// <summary>
    /// ContentPrice row 5, the same row ImmidatePrice reads. Max times Recover_Time is the length
    /// of the paid-reset window at the end of the cooldown.
    /// </summary>
    Table.Sheet.ContentPrice.Item contentPrice;

	int nSuddenEvent;
	public override void Init(App.Enum.UI_PANEL panel, System.Object[] data)
    {
		base.Init(panel, data);
		// data[0] must hold a boxed int, or the unboxing cast throws.
		nSuddenEvent = (int)data[0];
		info = GetShopItem();
		contentPrice = Singleton<Table.Manager>.Inst.Data.pContentPrice.Items[5];
		// Cleared so that Update does nothing until SetButton decides a countdown is running.
		isGoodnightTimer = false;




		// Child lookup runs once; later Init calls on the same panel reuse the cached map.
		if(nodesGrp == null)
		{
			nodesGrp = Global.Manager.UI.Util.GetAllChild(this.transform);
		}
		// Order matters: SetButton runs after SetLabel, so in the countdown state its title
		// replaces the default one.
		SetLabel();
		SetClickEvent();
		SetButton();
		SetSuddenEventIcon();

	}

    void SetLabel()
    {
		nodesGrp["LBTitle"].Label.text = Global.Manager.UI.Util.UIText("Shop_Name_016");
		nodesGrp["LBBubble"].Label.text = Global.Manager.UI.Util.UIText("UI_SLEEPMODE_26");
		nodesGrp["LBDesc"].Label.text = Global.Manager.UI.Util.UIText("Shop_Description_016_1");
		nodesGrp["LBSleepBtnTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_SLEEPMODE_37");
		nodesGrp["LBSleepBtn"].Label.text = Global.Manager.UI.Util.UIText("UI_SLEEPMODE_05");
		nodesGrp["LBSleepEnableTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_SLEEPMODE_38");


		nodesGrp["LBSleepBuyBtnTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_SLEEPMODE_39");
	}
    void SetSuddenEventIcon()
    {
		if(Global.Info.SuddenEvents != null)
        {
			// The icon pair is shown only when the SLEEP_RESET sudden event returns a positive
			// value. Zero, a negative value or a null event list all hide it.
			int dwSleepTime = Global.Info.SuddenEvents.GetEnableEvent(App.Enum.SUDDEN_EVENT_SALE_CATEGORY.SLEEP_RESET);
			if(dwSleepTime > 0)
            {
				nodesGrp["SPMedidate"].GameObject.SetActive(true);
				nodesGrp["LBMedidate"].GameObject.SetActive(true);
            }
            else
            {
				nodesGrp["SPMedidate"].GameObject.SetActive(false);
				nodesGrp["LBMedidate"].GameObject.SetActive(false);
			}
        }
		else
        {
			nodesGrp["SPMedidate"].GameObject.SetActive(false);
			nodesGrp["LBMedidate"].GameObject.SetActive(false);
		}
    }




	void SetClickEvent()
    {
		// Clearing first keeps repeated Init calls from stacking a second close handler.
		nodesGrp["GOCloseBtn"].GameObject.GetComponent<UIButton>().onClick.Clear();
		EventDelegate.Add(nodesGrp["GOCloseBtn"].GameObject.GetComponent<UIButton>().onClick, new EventDelegate.Callback(OnClickCloseBtn));
	}




	/// <summary>
	/// True while a countdown is shown; RunTimerSleepMode returns at once when false.
	/// </summary>
	bool isGoodnightTimer;
	/// <summary>
	/// Label that receives the countdown: LBSleepEnable inside the paid window, LBSleepBtn before
	/// it.
	/// </summary>
	UILabel timeLabel;

	void SetButton()
    {


		// Length of the paid window. For example, Max 4 and Recover_Time 3600 give 14400. With
		// Cooltime 28800 and 20000 elapsed, 8800 remain and the paid branch runs; with 10000
		// elapsed, 18800 remain and the plain countdown runs.
		float remainTime = contentPrice.Max * contentPrice.Recover_Time;

		long nowTime = Global.Utils.Secs();
		long startTime =Global.Data.User.Sleep.begin;

		long diffTime = nowTime - startTime;
		// Cooldown is over: the start button gets its handler and no timer runs.
		if (info.Cooltime < diffTime)
		{
			isGoodnightTimer = false;

			nodesGrp["GOsleepGrp"].GameObject.SetActive(true);
			nodesGrp["GOSleepBuyGrp"].GameObject.SetActive(false);
			nodesGrp["GOsleepBtnEnable"].GameObject.SetActive(false);
			nodesGrp["GOBgEnable"].GameObject.SetActive(false);






			nodesGrp["GOsleepBtn"].GameObject.GetComponent<UIButton>().onClick.Clear();
			EventDelegate.Add(nodesGrp["GOsleepBtn"].GameObject.GetComponent<UIButton>().onClick, new EventDelegate.Callback(OnClickGoodNightStart));


			nodesGrp["LBSleepBtnTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_SLEEPMODE_37");
			nodesGrp["LBSleepBtn"].Label.text = Global.Manager.UI.Util.UIText("UI_SLEEPMODE_05");
		}
		else if (info.Cooltime > diffTime && info.Cooltime - diffTime <= remainTime)
		{
			// The remaining wait fits in the paid window. The buy group shows the countdown and
			// the price, and its button sends the paid request.
			isGoodnightTimer = true;
			timeLabel = nodesGrp["LBSleepEnable"].Label;


			nodesGrp["GOsleepGrp"].GameObject.SetActive(false);
			nodesGrp["GOSleepBuyGrp"].GameObject.SetActive(true);

			nodesGrp["GOsleepBtnEnable"].GameObject.SetActive(true);





			
			nodesGrp["GOSleepBuyBtn"].GameObject.GetComponent<UIButton>().onClick.Clear();
			EventDelegate.Add(nodesGrp["GOSleepBuyBtn"].GameObject.GetComponent<UIButton>().onClick, new EventDelegate.Callback(OnClickGoodNightInit));

			// Fills in the current price and the cover shown when diamonds are short.
			SetSleepInitBtn();
		}
		else
		{
			// Reached when the remaining wait is longer than the paid window, or when diffTime
			// equals Cooltime exactly. The button shows the countdown with its handlers cleared,
			// so tapping it does nothing.
			isGoodnightTimer = true;
			timeLabel = nodesGrp["LBSleepBtn"].Label;


			nodesGrp["LBSleepBtnTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_SLEEPMODE_38");

			nodesGrp["GOsleepGrp"].GameObject.SetActive(true);
			nodesGrp["GOSleepBuyGrp"].GameObject.SetActive(false);
			nodesGrp["GOsleepBtnEnable"].GameObject.SetActive(false);
			nodesGrp["GOBgEnable"].GameObject.SetActive(false);
			
			nodesGrp["GOsleepBtn"].GameObject.GetComponent<UIButton>().onClick.Clear();
		}
    }

	void SetSleepInitBtn()
    {
		int imidatePrice = ImmidatePrice();
		// n0 formats the price with group separators and no decimals. The cover appears when the
		// diamond balance is below the price.
		nodesGrp["LBSleepBuyDiaCost"].Label.text = imidatePrice.ToString("n0");
		if(Global.Data.User.Assets[App.Enum.ASSET.DIAMOND].Value < imidatePrice)
        {
			nodesGrp["GOCoverBg"].GameObject.SetActive(true);
		}
		else
        {
			nodesGrp["GOCoverBg"].GameObject.SetActive(false);
		}
    }

    #region EVENT

    private void OnClickCloseBtn()
	{
		this.EndPanel();
	}

	private void OnClickGoodNightStart()
	{
		// Free start. On success the server's sleep record replaces the local one, so Sleep.begin
		// and the timers count from the new value, and then the Goodnight scene loads. Any other
		// result string is used as a UI text key for a popup.
		Singleton<ApiTrans>.Inst.Push(new App.Net.SleepBegin.Req(App.Define.MeasureType.SLEEP_BEGIN), (result, reply, reqBase) =>
		{
			
			if (result.Equals("success"))
			{
				var ack = Core.Utils.NJson.Decode<App.Net.SleepBegin.Ack>(reply);

				Global.Data.User.Sleep.Set(ack.sleep);

				Global.GLog_GoodNightStart(Global.Data.User.Stage, Global.Data.User.PartyLv);

				Global.Manager.UI.Panel.LoadScene("Goodnight", false);
			}
			else
			{
				Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[] { Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText(result) });
			}
			
		});
	}
	private void OnClickGoodNightInit()
	{
		// Paid reset. It follows the same flow as the free start, and the diamond balance is then
		// set from ack.remain when the server sends one.
		Singleton<ApiTrans>.Inst.Push(new App.Net.SleepBegin.Req(App.Define.MeasureType.SLEEP_PAY), (result, reply, reqBase) =>
		{

			if (result.Equals("success"))
			{
				var ack = Core.Utils.NJson.Decode<App.Net.SleepBegin.Ack>(reply);

				Global.Data.User.Sleep.Set(ack.sleep);

				Global.Manager.UI.Panel.LoadScene("Goodnight", false);

				if(ack.remain != null)
                {
					Global.Data.User.Assets[App.Enum.ASSET.DIAMOND].SetCost(ack.remain.value);
				}
			}
			else
			{
				Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[] { Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText(result) });
			}

		});
	}

	#endregion //EVENT

	protected Table.Sheet.Shop.Item GetShopItem()
	{
		// Returns the first shop row, in table enumeration order, whose Type is SLEEP_RESET, or
		// null when none matches. The enumerator is disposed by hand because the loop does not use
		// foreach.
		Table.Sheet.Shop.Item shopInfo = null;

		var itrShop = Singleton<Table.Manager>.Inst.Data.pShop.Items.GetEnumerator();
		while (itrShop.MoveNext())
		{
			var shopInfoIt = itrShop.Current;
			var info = shopInfoIt.Value;
			if (info.Type == (int)App.Enum.SHOP_PANEL_CATE.SLEEP_RESET)
			{
				shopInfo = info;
				break;
			}
		}
		itrShop.Dispose();

		return shopInfo;
	}

	/// <summary>
	/// Diamond cost of skipping the rest of the cooldown. It is 0 once the cooldown has ended, and
	/// also 0 while the remaining wait is longer than Max recover steps.
	/// </summary>
	public int ImmidatePrice()
	{
		Table.Sheet.Shop.Item info = GetShopItem();

		long nowTime = Global.Utils.Secs();
		long startTime = Global.Data.User.Sleep.begin;

		long diffTime = nowTime - startTime;
		if (info.Cooltime < diffTime)
		{
			return 0;
		}



		long remainTick = info.Cooltime - diffTime;

		



		Table.Sheet.ContentPrice.Item contentPrice = Singleton<Table.Manager>.Inst.Data.pContentPrice.Items[5];

		if(contentPrice.Recover_Time * contentPrice.Max < remainTick)
        {
			return 0;
        }
		// Each started Recover_Time step beyond the first costs Price_Inc. With Recover_Time 3600
		// and remainTick 8800, ceil(2.44) is 3, giving 2 × Price_Inc; a Price_Inc of 10 makes that
		// 20. Any remainTick from 1 to 3600 gives 0.
		int price = ((int)Mathf.CeilToInt((float)remainTick / (float)contentPrice.Recover_Time) -1) * contentPrice.Price_Inc;

		
		


		// Caps the result at Price_Max.
		if(contentPrice.Price_Max < price)
        {
			price = contentPrice.Price_Max;
        }




		return price;
	}



	/// <summary>
	/// Repeats SetButton's three-way test each frame so that the layout and the countdown stay
	/// current.
	/// </summary>
	void RunTimerSleepMode()
    {
		if (!isGoodnightTimer)
        {
			return;
        }

		float remainTime = contentPrice.Max * contentPrice.Recover_Time;

		long nowTime = Global.Utils.Secs();
		long startTime = Global.Data.User.Sleep.begin;

		long diffTime = nowTime - startTime;
		if (info.Cooltime < diffTime)
		{
			isGoodnightTimer = false;
			// The cooldown just ended: switch to the start layout, which also stops the timer.
			SetButton();
		}
		else if (info.Cooltime > diffTime && info.Cooltime - diffTime <= remainTime)
		{
			// Only the paid branch of SetButton turns GOsleepBtnEnable on. An inactive one
			// therefore means the countdown has just crossed into the paid window, and the layout
			// is rebuilt once.
			if(nodesGrp["GOsleepBtnEnable"].GameObject.activeSelf == false)
            {
				SetButton();
			}
			if(timeLabel != null)
            {
				timeLabel.text = Global.Manager.UI.Util.ConvetSecToTimeString(info.Cooltime - diffTime, 1);
			}

			// Refreshed each frame because the price drops each time the remaining wait crosses a
			// Recover_Time step, and the diamond balance can change.
			SetSleepInitBtn();
		}
		else
		{
			if (timeLabel != null)
			{
				timeLabel.text = Global.Manager.UI.Util.ConvetSecToTimeString(info.Cooltime - diffTime, 1);
			}
		}
	}
	public void Update()
    {
		RunTimerSleepMode();
    }
}
