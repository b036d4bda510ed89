/*
 * Lets the player buy a PvP ticket with diamonds. It shows the recovery time and cap from the
 * content price table, shows the ticket cost, and enables the buy button only when the diamond
 * balance covers that cost. The buy button sends a request, and a successful reply updates
 * diamonds, server time and ticket state, replays the reward fade, and reruns SetData so the
 * button reflects the new balance.
 */
using App.Enum;
using App.Net;
using Core.BigInt;
using Core.Utils;
using static Global;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PvPTicketBuyPanel : TSBasePanel
{
    private Dictionary<string, App.UI.UnityNode> nodes;

    public override void Init(App.Enum.UI_PANEL panel, object[] data)
    {
        // Unlike the other panels, nodes and the close handler are set up before base.Init runs.
        if (this.nodes == null)
        {
            this.nodes = Manager.UI.Util.GetAllChild(base.transform);
            this.SetEvent();
        }
        base.Init(panel, data);
        this.SetData();
    }

    private void SetData()
    {
        this.SetDesc();
        this.SetBtn();
    }

    private void SetDesc()
    {
        // Reads row 2 of the content price table. Recover_Time is divided by 60 and rounded by
        // Convert.ToInt32, so 1800 gives 30.
        int num = Convert.ToInt32(Math.Abs(Singleton<Table.Manager>.Inst.Data.pContentPrice.Items[2].Recover_Time / 60f));
        this.nodes["LBInfo"].Label.text = string.Format(Manager.UI.Util.UIText("UI_ETC_184"), num, Singleton<Table.Manager>.Inst.Data.pContentPrice.Items[2].Max);
    }

    private void SetBtn()
    {
        int ticketCost = Manager.UI.Data.PvP.ticketCost;
        this.nodes["LBCost"].Label.text = ticketCost.ToString();
        BigInteger boughtCost = Global.Data.User.Assets[ASSET.DIAMOND].Value;
        BigInteger y = (BigInteger)ticketCost;
        // With too few diamonds, the cover is shown and the click handler is cleared, so clicks do
        // nothing. A balance exactly equal to the cost is enough to buy.
        if (boughtCost < y)
        {
            this.nodes["GOBuyBtnCover"].GameObject.SetActive(true);
            UIEventListener.Get(this.nodes["GOBuyBtnGrp"].GameObject).onClick = null;
        }
        else
        {
            this.nodes["GOBuyBtnCover"].GameObject.SetActive(false);
            UIEventListener.Get(this.nodes["GOBuyBtnGrp"].GameObject).onClick = new UIEventListener.VoidDelegate(this.ClickBuyBtn);
        }
    }

    private void SetEvent()
    {
        UIEventListener.Get(this.nodes["GOCloseBtnGrp"].GameObject).onClick = new UIEventListener.VoidDelegate(this.ClickCloseBtn);
    }

    private void ClickBuyBtn(GameObject go)
    {
        PvPTicketBuy.Req req = new PvPTicketBuy.Req();
        // The reply is handled in OnBuyResp.
        Singleton<App.Net.ApiTrans>.Inst.PushSync(req, new OnNetRecv(this.OnBuyResp));
    }

    private void OnBuyResp(string result, string reply, ReqBase reqBase)
    {
        try
        {
            // Any result other than "success" becomes an exception that is logged, leaving
            // diamonds, tickets and the panel unchanged.
            Singleton<App.Net.ApiTrans>.Inst.IfErrorThrowException(result);
            if (result != "success")
            {
                throw new Exception(result);
            }
            PvPTicketBuy.Ack ack = NJson.Decode<PvPTicketBuy.Ack>(reply);
            Global.Data.User.Assets[ASSET.DIAMOND].SetCost(ack.remain.value);
            Global.Utils.ServerTime = ack.serverTime;
            Global.Data.User.PvPTicket.Set(ack.ticket);
            // Shows the reward cover and restarts its fade from the beginning so it plays again on
            // every purchase.
            this.nodes["GORewardCover"].GameObject.SetActive(true);
            TweenAlpha component = this.nodes["GORewardCover"].transform.GetComponent<TweenAlpha>();
            component.ResetToBeginning();
            component.PlayForward();
            this.SetData();
        }
        catch (Exception ex)
        {
            AppLogger.OnException(ex, false);
        }
    }
}
