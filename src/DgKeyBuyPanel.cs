/*
 * Sells dungeon tickets for diamonds. SetData shows the buy button or the disabled button
 * depending on whether the user's diamonds cover the ticket cost, writes the cost on it and
 * refreshes the diamond label. A buy click sends a ticket-buy request. The reply updates diamonds,
 * server time and tickets, plays a fade on a cover, redraws through SetData and logs the purchase.
 * Update polls an event end time every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Core.BigInt;
using Core.Utils;
using App.Enum;
using App.Net;
using App.UI;
using Table;
using JsonFx.Json;

public class DgKeyBuyPanel : TSBasePanel
{
	#region private member veriables
	private Dictionary<string, UnityNode> nodes;
	/// <summary>
	/// Read by ResetEventIcon every frame; Init resets it to 0.
	/// </summary>
	private long eventEndTime;
	#endregion

	#region override function
	public override void Init(UI_PANEL panel, object[] data)
	{
		base.Init(panel, data);

		if (nodes == null)
		{
			nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);
			SetEvent();
		}

		eventEndTime = 0;
		SetData();
	}

	#endregion

	#region private function
	void SetData()
	{
		int cost = Global.Manager.UI.Data.Dungeon.ticketCost;

		GameObject goTarget = null;
		nodes["GOBuyBtnGrp"].GameObject.SetActive(false);
		nodes["GODisableBuyBtnGrp"].GameObject.SetActive(false);

		// With too few diamonds, the buy click is removed and the disabled group is shown.
		// goTarget points at whichever group is shown, and its BuyCost child gets the price.
		if (Global.Data.User.Assets[ASSET.DIAMOND].Value < cost)
		{
			UIEventListener.Get(nodes["GOBuyBtnGrp"].GameObject).onClick = null;
			nodes["GODisableBuyBtnGrp"].GameObject.SetActive(true);
			goTarget = nodes["GODisableBuyBtnGrp"].GameObject;
		}
		else
		{
			UIEventListener.Get(nodes["GOBuyBtnGrp"].GameObject).onClick = ClickBuyBtn;
			nodes["GOBuyBtnGrp"].GameObject.SetActive(true);
			goTarget = nodes["GOBuyBtnGrp"].GameObject;
		}

		UILabel keyCost = goTarget.transform.Find("BuyCost").GetComponent<UILabel>();
		keyCost.text = Global.Manager.UI.Data.Dungeon.ticketCost.ToString();

        nodes["GOEventIcon"].GameObject.SetActive(false);
        SetAsset();
    }

    void ResetEventIcon()
    {
        // While the value is 0, as Init sets it, nothing is checked.
        if (eventEndTime == 0) return;

        DateTime target = Global.Utils.ToLocalTime(eventEndTime);
        DateTime local = Global.Utils.ToLocalTime();
        
        // Once local time passes the end time, SetData redraws the buttons and hides the event
        // icon.
        if (DateTime.Compare(local, target) > 0)
        {
            SetData();
        }
    }
    #endregion

    #region event fucntion
    private void SetEvent()
	{
		UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
	}

	private void ClickBuyBtn(GameObject go)
	{
		Singleton<ApiTrans>.Inst.PushSync(new DungeonTicketBuy.Req(), OnBuyResp);
	}
    #endregion

    #region asset function
    void SetAsset()
	{
		// Walks the fixed path BtnGrp/DiaGrp/LabelGrp/Label under mainPanel; renaming any of these
		// breaks the lookup.
		Transform tBtnGrp = mainPanel.transform.Find("BtnGrp");

		Transform asset = tBtnGrp.Find("DiaGrp").Find("LabelGrp");

		UILabel uiLabel = asset.Find("Label").GetComponent<UILabel>();
		// "n0" adds group separators with no decimals, e.g. 12345 shows "12,345" in an English
		// culture.
		uiLabel.text = Global.Data.User.Assets[ASSET.DIAMOND].Value.ToString("n0");
	}

	public override void UpdateAsset(ASSET type)
	{
		base.UpdateAsset(type);

		if (type == ASSET.DIAMOND)
		{
			SetAsset();
		}
	}
    #endregion

    #region packet function
    void OnBuyResp(string result, string reply, ReqBase reqBase)
	{
		try
		{
			Singleton<ApiTrans>.Inst.IfErrorThrowException(result);

			// Only "success" continues; any other result that passed the check above is thrown
			// here.
			if (result != "success")
			{
				throw new Exception(result);
			}

			DungeonTicketBuy.Ack ack = NJson.Decode<DungeonTicketBuy.Ack>(reply);

			Global.Data.User.Assets[ASSET.DIAMOND].SetCost(ack.remain.value);
			Global.Utils.ServerTime = ack.serverTime;

			// The count before the purchase, kept for the log.
			int beforeCount = Global.Data.User.DungeonTicket.Count;

			Global.Data.User.DungeonTicket.Set(ack.ticket);

			nodes["SPActionCover"].GameObject.SetActive(true);
			TweenAlpha ta = nodes["SPActionCover"].transform.GetComponent<TweenAlpha>();
			// Rewinds the tween so the fade replays on every purchase.
			ta.ResetToBeginning();
			ta.PlayForward();

			// Redraws so the buy button reflects the diamonds left after paying.
			SetData();

			Global.Manager.UI.Panel.GetDungeonTicket();
			// The cost string is parsed and made positive, e.g. "-50" logs 50.
			Global.GLog_BuyDungeonKey(Math.Abs(int.Parse(ack.remain.cost)), beforeCount, Global.Data.User.DungeonTicket.Count);
		}
		catch (Exception e)
		{
			// Failures are only logged; steps that ran before the throw keep their effect.
			AppLogger.OnException(e);
		}
	}
	#endregion

	/// <summary>
	/// Unity calls this every frame.
	/// </summary>
	public void Update()
	{
		ResetEventIcon();
	}
}
