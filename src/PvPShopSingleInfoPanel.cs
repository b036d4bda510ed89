/*
 * Shows a single shop entry and buys it. Init takes the entry from data[0] and, optionally, the
 * owning PvPShopList from data[1], then fills the title, the icon area and the price button.
 * Clicking buy sends a ShopBuyBox request carrying the entry's Index. The response applies the
 * rewards, sets the spent asset to the amount the server returns, closes the panel, rebuilds the
 * owning list and opens the box-open panel with the rewards.
 */
using App.UI;
using Core.BigInt;
using Core.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PvPShopSingleInfoPanel : TSBasePanel
{
    private Dictionary<string, UnityNode> nodes;
    private Table.Sheet.ArmsShop.Item item;
    private PvPShopList parent;

    public override void Init(App.Enum.UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);
        // Nodes and the close handler are set up on the first Init only, because the panel
        // instance is reused with new data.
        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);
            SetEvent();
        }

        // data must hold at least one element, and that element must be an ArmsShop item, or this
        // line throws.
        item = (Table.Sheet.ArmsShop.Item)data[0];

        // parent is never cleared. If data has a single element, parent keeps the list from an
        // earlier Init, or stays null if none was ever passed.
        if (data.Length >= 2)
        {
            parent = (PvPShopList)data[1];
        }

        SetData();
    }

    private void SetData()
    {
        SetTitle();
        SetInfo();
        SetBtn();
    }

    private void SetEvent()
    {
        UIEventListener.Get(nodes["GOCloseBtnGrp"].GameObject).onClick = ClickCloseBtn;
    }

    private void SetTitle()
    {
        nodes["LBTitle"].Label.text = item.Name;
    }

    /// <summary>
    /// Both optional visuals are hidden first, so only the branch that matches Type and TypeOption
    /// turns one back on. Any other combination shows just the description.
    /// </summary>
    private void SetInfo()
    {
        nodes["SPIcon"].GameObject.SetActive(false);
        nodes["GOOneCharPackageGrp"].GameObject.SetActive(false);
        nodes["LBInfoDesc"].Label.text = item.Desc;

        switch (item.Type)
        {
            case 0:
                switch (item.TypeOption)
                {
                    case 1:
                        nodes["SPIcon"].GameObject.SetActive(true);
                        var atlasHy = Global.Manager.UI.Data.AtlasPool.Get("Atlas/Common/Character Icon");
                        nodes["SPIcon"].Sprite.atlas = atlasHy;
                        nodes["SPIcon"].Sprite.spriteName = "face_1000";
                        nodes["SPIcon"].Sprite.MakePixelPerfect();

                        break;
                    case 2:
                        nodes["GOOneCharPackageGrp"].GameObject.SetActive(true);
                        // For a TypeOption 2 package, Char_Condition is used as a character-table
                        // id. The list uses the same id as its ownership requirement.
                        nodes["SPOnePackageIcon"].Sprite.spriteName = Singleton<Table.Manager>.Inst.Data.pCharacter.Items[item.Char_Condition].CharacterIcon;

                        break;
                }
                break;

            // For Type 2, BoxID is a character id, and its sale image is shown from the Big Icon
            // atlas.
            case 2:
                nodes["SPIcon"].GameObject.SetActive(true);
                var atlas = Global.Manager.UI.Data.AtlasPool.Get("Atlas/Common/Big Icon");
                nodes["SPIcon"].Sprite.atlas = atlas;
                nodes["SPIcon"].Sprite.spriteName = Singleton<Table.Manager>.Inst.Data.pCharacter.Items[item.BoxID].Sale_Img;
                nodes["SPIcon"].Sprite.MakePixelPerfect();

                break;
        }
    }

    private void SetBtn()
    {
        // The price comes from the user's ShopBoxMap keyed by the entry's Index, not from the
        // table row.
        var price = Global.Data.User.ShopBoxMap.GetBuyPrice(item.Index);
        nodes["LBBuyCost"].Label.text = new BigInteger(price).ToDisplay(false);

        var asset = (App.Enum.ASSET)item.SellType;

        // The balance is read from the asset chosen by SellType. If it is below the price, the
        // cover is shown and the click handler is cleared, so the button does nothing.
        if (Global.Data.User.Assets[asset].Value < price)
        {
            nodes["GOBuyBtnCover"].GameObject.SetActive(true);
            UIEventListener.Get(nodes["GOBuyBtnGrp"].GameObject).onClick = null;
        }
        else
        {
            nodes["GOBuyBtnCover"].GameObject.SetActive(false);
            UIEventListener.Get(nodes["GOBuyBtnGrp"].GameObject).onClick = ClickBuyBtn;
        }
    }

    private void ClickBuyBtn(GameObject go)
    {
        // The request carries only the entry's Index.
        var req = new App.Net.ShopBuyBox.Req()
        {
            idx = item.Index
        };

        var api = new App.UI.UIApiList.ShopBuyBox();
        api.Req(req, BuyBoxResp);
    }

    protected void BuyBoxResp(App.Net.ShopBuyBox.Ack ack)
    {
        // On a null ack, nothing changes and the panel stays open.
        if (ack == null)
        {
            return;
        }

        var rewardList = ack.rewardList;
        Global.Box.Arms.ApplyRewardList(rewardList);

        var asset = (App.Enum.ASSET)item.SellType;
        // The asset is set to the amount the server returns, rather than the price being
        // subtracted locally.
        Global.Data.User.Assets[asset].SetCost(ack.asset.value);

        EndPanel();

        // Rebuilding the owning list refilters it, so entries whose ownership conditions changed
        // with this purchase appear or drop out.
        if (parent != null)
        {
            parent.Init();
        }

        if (rewardList != null)
        {
            // The box-open panel receives the rewards, the BoxID and the entry, in that order.
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.BOX_OPEN_PANEL, new object[] { rewardList, item.BoxID, item });
            Global.Manager.UI.Panel.ForceRefrashWeapon();
            // Redraws the icon area from the same entry after the panel has been ended.
            SetInfo();
        }
    }
}
