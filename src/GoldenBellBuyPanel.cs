/*
 * Confirmation dialog for buying one golden bell. Init receives the calling GoldenBellItem row and
 * its table Item, shows the price, and on Buy sends the guild purchase request and sets the shop
 * panel's holdBuy flag so other rows ignore taps. On success the row plays its ring sequence and
 * the dialog closes. On failure holdBuy is cleared and an error popup shows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static Table.Sheet.Goldenbell;
using App.Net;
using App.Enum;
using App.UI;

public class GoldenBellBuyPanel : TSBasePanel
{
    private Dictionary<string, UnityNode> nodes;
    private Item item;

    GoldenBellItem parent;

    public override void Init(UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);

        // Node lookup and click wiring happen once per panel instance; later Init calls only swap
        // parent and item and refresh the price.
        if (this.nodes == null)
        {
            this.nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);
            SetEvent();
        }

        // data must hold the calling row at index 0 and its Item at index 1, the order
        // GoldenBellItem.ClickBuyBtn passes them in.
        parent = (GoldenBellItem)data[0];
        item = (Item)data[1];

        SetData();
    }

    void SetEvent()
    {
        UIEventListener.Get(nodes["GOBuyBtn"].GameObject).onClick = ClickBuyBtn;
        UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
    }

    private void SetData()
    {
        // "n0" adds group separators and drops decimals, so a price of 12000 shows as "12,000" in
        // an English culture.
        nodes["LBCost"].Label.text = item.Price.ToString("n0");
    }

    void ClickBuyBtn(GameObject go)
    {
        Global.Data.Guild.GoldenBell(item.ItemID, onRecv);

        GoldenBellPanel gbp = (GoldenBellPanel)Global.Manager.UI.Panel.Control[UI_PANEL.GOLDEN_BELL_SHOP_PANEL];
        gbp.holdBuy = true;
    }

    void onRecv(Exception error, AckBase pAck)
    {
        try
        {
            if (error != null)                
            {
                // Rethrowing lets a request error and any exception from the success path share
                // the same popup handling.
                throw error;
            }

            parent.InitGoldenbell();
            EndPanel();
        }
        catch(Exception e)
        {
            GoldenBellPanel gbp = (GoldenBellPanel)Global.Manager.UI.Panel.Control[UI_PANEL.GOLDEN_BELL_SHOP_PANEL];
            gbp.holdBuy = false;
            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL, new object[] { Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText(e.Message) });
        }
    }
}
