/*
 * Shows a purchase popup for a box sold in either the guild shop or the fruit shop, chosen by the
 * shop type passed to Init. Init reads the shop row and its box description from the table
 * manager, builds a list of one or two ItemCost entries, and decides whether the probability
 * button is visible. SetData then fills the title, the buy buttons, the balance displays and the
 * box contents from that state. The buy buttons send a purchase request for the stored row; on
 * success the guild panel is refreshed and this panel closes. The desc, itemCost, shopType and row
 * fields are set in Init and read by the setup and click handlers, so Init must run first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Table;
using Sheet = Table.Sheet;
using App.UI;
using App.Net;
using static Global;
using Core;
using Core.Utils;
using Core.BigInt;

/// <summary>
/// Popup panel for buying one guild or fruit shop box, reinitialized through Init each time it is
/// opened.
/// </summary>
public class NewGoldenBellPanel : TSBasePanel
{
    /// <summary>
    /// A guild item whose Probability_Info text differs from this value gets the probability button
    /// hidden; fruit-shop items hide it in every case.
    /// </summary>
    private const string PROBABILITY_INFO = "https://probability.example/info";
    /// <summary>
    /// Number of numbered child slots, named "1" up to "5", under InfoGrp/InBoxInfo; SetBoxInfo
    /// fills the first ones from the box description and hides the rest up to this count.
    /// </summary>
    private const int MAX_SHOW_ITEM = 5;

    /// <summary>
    /// 1 for a single price and 2 when a fruit row also has a second price; Init resets it to 1
    /// before the shop branches.
    /// </summary>
    private int sellType=0;
    /// <summary>
    /// Taken from data[1] in Init: 1 reads the guild shop table and 2 the fruit shop table.
    /// ClickBuyBtn sends a guild-shop request for 1 and a fruit-shop request for anything else.
    /// </summary>
    private int shopType = 0;

    /// <summary>
    /// Prices in the order Init adds them: entry 0 is the row's first price and entry 1, for fruit
    /// rows only, the second. Its count of 1 or 2 decides which button layout SetBtn and the
    /// balance groups use.
    /// </summary>
    private List<ItemCost> itemCost;

    /// <summary>
    /// Child nodes found by name under this panel; null until the first Init, which uses that null
    /// as its one-time setup check.
    /// </summary>
    private Dictionary<string, UnityNode> nodes = null;

    /// <summary>
    /// Box description looked up by the current row's BoxID; supplies the title, icon and the
    /// contents list.
    /// </summary>
    private Sheet.ArmsBoxDesc.Item desc;

    /// <summary>
    /// Only the row for the current shopType is assigned in Init; the other keeps whatever an
    /// earlier Init left in it.
    /// </summary>
    private Sheet.FruitShop.Item fruitItem;
    private Sheet.GuildShop.Item guildItem;


    /// <summary>
    /// Reset to true on each Init, then cleared for fruit items and for guild items whose
    /// probability info does not match; SetBtn reads it.
    /// </summary>
    private bool isShowProbBtn = true;
    public NewGoldenBellPanel() 
		: base()
	{
	}

    /// <summary>
    /// Expects data[0] to be the shop row index and data[1] the shop type, both boxed ints; the
    /// casts throw if either is missing or of another type. Example: data {7, 2} loads fruit row 7,
    /// and if its SellType_2 is non-zero itemCost gets two entries, so the two-price layout is
    /// shown.
    /// </summary>
    public override void Init(App.Enum.UI_PANEL panel, object[] data)
    {
        // Node lookup, event wiring and list creation happen once per panel instance; later Init
        // calls reuse them.
        if (null == nodes)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);
            SetEvent();

            itemCost = new List<ItemCost>();
        }

        // Cleared before rebuilding so prices from an earlier opening do not add to the count
        // SetBtn relies on.
        itemCost.Clear();

        base.Init(panel, data);

        isShowProbBtn = true;

        int boxId = 0;
        int shopIdx = (int)data[0];

        shopType = (int)data[1];

        sellType = 1;
        if (shopType == 1)
        {
            guildItem = Singleton<Table.Manager>.Inst.Data.pGuildShop.Items[shopIdx];

            sellType = 1;
            boxId = guildItem.BoxID;

            desc = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[boxId];

            itemCost.Add(new ItemCost(guildItem.SellType_1, guildItem.Price_1));

            if(!guildItem.Probability_Info.Equals(PROBABILITY_INFO))
            {
                isShowProbBtn = false;
            }
        }
        else if (shopType == 2)
        {
            fruitItem = Singleton<Table.Manager>.Inst.Data.pFruitShop.Items[shopIdx];

            // A zero second sell type means the row has only its first price.
            if(fruitItem.SellType_2 != 0)
            {
                sellType = 2;
            }

            boxId = fruitItem.BoxID;

            desc = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[boxId];

            itemCost.Add(new ItemCost(fruitItem.SellType_1, fruitItem.Price_1));

            if(sellType == 2)
            {
                itemCost.Add(new ItemCost(fruitItem.SellType_2, fruitItem.Price_2));
            }

            isShowProbBtn = false;
        }

        // Runs only after all fields are set, since every UI step reads desc, itemCost or
        // isShowProbBtn.
        SetData();
    }

    private void SetData()
    {
        SetTite();
        SetBtn();
        SetBoxInfo();
    }

    private void SetTite()
    {
        UILabel label = mainPanel.transform.Find("TitleGrp/Label").GetComponent<UILabel>();

        label.text = desc.Name;

        nodes["SPBellIcon"].Sprite.atlas = Global.Manager.UI.Data.AtlasPool.Get(desc.Icon_Atlas);

        nodes["SPBellIcon"].Sprite.spriteName = desc.Icon_Sprite;
    }

    /// <summary>
    /// Picks the one-price group (BuyBtnGrp1) or the two-price group (BuyBtnGrp2) by
    /// itemCost.Count, then shows the buyable or can't-buy variant of each button by comparing the
    /// user's diamonds or the guild's gold with the price. The second half fills the balance groups
    /// GODiaGrp1 and GODiaGrp2 to match.
    /// </summary>
    private void SetBtn()
    {
        GameObject viewRatioGo = mainPanel.transform.Find("BtnGrp/ViewRatio").gameObject;

        if(isShowProbBtn)
        {
            viewRatioGo.SetActive(true);
        }
        else
        {
            viewRatioGo.SetActive(false);
        }


        GameObject buyBtnGrp_1 = mainPanel.transform.Find("BtnGrp/BuyBtnGrp1").gameObject;
        GameObject buyBtnGrp_2 = mainPanel.transform.Find("BtnGrp/BuyBtnGrp2").gameObject;

        // Example: a single guild-point price of 500 with guildGold "320" shows CantBuyBtnGrp, the
        // GpIcon variants and the guild-point sale title.
        if (itemCost.Count == 1)
        {
            buyBtnGrp_1.SetActive(true);
            buyBtnGrp_2.SetActive(false);

            GameObject buyBtnGrp_3 = mainPanel.transform.Find("BtnGrp/BuyBtnGrp1/BuyBtnGrp").gameObject;
            GameObject cantBuyBtnGrp_3 = mainPanel.transform.Find("BtnGrp/BuyBtnGrp1/CantBuyBtnGrp").gameObject;

            // The handler is removed here and assigned to ClickBuyBtn again at the end of this
            // branch.
            UIEventListener.Get(nodes["GOBuyBtnGrp"].GameObject).onClick = null;

            if (itemCost[0].sellType == (int)App.Enum.ItemMallSell.DIAMOND)
            {
                if (Global.Data.User.Assets[App.Enum.ASSET.DIAMOND].Value >= itemCost[0].price)
                {
                    buyBtnGrp_3.SetActive(true);
                    cantBuyBtnGrp_3.SetActive(false);
                }
                else
                {
                    buyBtnGrp_3.SetActive(false);
                    cantBuyBtnGrp_3.SetActive(true);
                }

                nodes["GOBuyBtnGrp"].transform.Find("DiaIcon").gameObject.SetActive(true);
                nodes["GOCantBuyBtnGrp"].transform.Find("DiaIcon").gameObject.SetActive(true);

                nodes["GOBuyBtnGrp"].transform.Find("GpIcon").gameObject.SetActive(false);
                nodes["GOCantBuyBtnGrp"].transform.Find("GpIcon").gameObject.SetActive(false);

                nodes["LBSaleTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_ETC_072");
            }
            else if (itemCost[0].sellType == (int)App.Enum.ItemMallSell.GUILDPOINT)
            {
                // guildGold is stored as a string and parsed here; int.Parse throws a
                // FormatException if it is not a whole number.
                if (int.Parse(Global.Data.Guild.Data.guildGold) >= itemCost[0].price)
                {
                    buyBtnGrp_3.SetActive(true);
                    cantBuyBtnGrp_3.SetActive(false);
                }
                else
                {
                    buyBtnGrp_3.SetActive(false);
                    cantBuyBtnGrp_3.SetActive(true);
                }

                nodes["GOBuyBtnGrp"].transform.Find("DiaIcon").gameObject.SetActive(false);
                nodes["GOCantBuyBtnGrp"].transform.Find("DiaIcon").gameObject.SetActive(false);

                nodes["GOBuyBtnGrp"].transform.Find("GpIcon").gameObject.SetActive(true);
                nodes["GOCantBuyBtnGrp"].transform.Find("GpIcon").gameObject.SetActive(true);

                nodes["LBSaleTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_ETC_307");
            }

            // The buyable and sold-out labels show the same price, with group separators from "n0"
            // (1500 becomes "1,500" under an English culture).
            nodes["LBDiaCost1"].Label.text = itemCost[0].price.ToString("n0");
            nodes["LBSoldOutDiaCost1"].Label.text = itemCost[0].price.ToString("n0");

            UIEventListener.Get(nodes["GOBuyBtnGrp"].GameObject).onClick = ClickBuyBtn;
        }
        else
        {
            buyBtnGrp_1.SetActive(false);
            buyBtnGrp_2.SetActive(true);

            GameObject buyDiaBtnGrp_3 = mainPanel.transform.Find("BtnGrp/BuyBtnGrp2/BuyBtnGrpDia").gameObject;
            GameObject cantBuyDiaBtnGrp_3 = mainPanel.transform.Find("BtnGrp/BuyBtnGrp2/CantBuyBtnGrpDia").gameObject;

            GameObject buyGPBtnGrp_3 = mainPanel.transform.Find("BtnGrp/BuyBtnGrp2/BuyBtnGrpGp").gameObject;
            GameObject cantBuyGPBtnGrp_3 = mainPanel.transform.Find("BtnGrp/BuyBtnGrp2/CantBuyBtnGrpGp").gameObject;
            
            // Each cost toggles only the button pair for its own currency; a sell type that is
            // neither diamond nor guild point changes no button.
            foreach (ItemCost cost in itemCost)
            {
                if(cost.sellType == (int)App.Enum.ItemMallSell.DIAMOND)
                {
                    if (Global.Data.User.Assets[App.Enum.ASSET.DIAMOND].Value >= cost.price)
                    {
                        buyDiaBtnGrp_3.SetActive(true);
                        cantBuyDiaBtnGrp_3.SetActive(false);
                    }
                    else
                    {
                        buyDiaBtnGrp_3.SetActive(false);
                        cantBuyDiaBtnGrp_3.SetActive(true);
                    }
                }
                else if (cost.sellType == (int)App.Enum.ItemMallSell.GUILDPOINT)
                {
                    if (int.Parse(Global.Data.Guild.Data.guildGold) >= cost.price)
                    {
                        buyGPBtnGrp_3.SetActive(true);
                        cantBuyGPBtnGrp_3.SetActive(false);
                    }
                    else
                    {
                        buyGPBtnGrp_3.SetActive(false);
                        cantBuyGPBtnGrp_3.SetActive(true);
                    }
                }
            }

            // Diamond labels take entry 0 and guild-point labels entry 1, matching the order Init
            // adds the fruit row's first and second prices.
            nodes["LBDiaCost2"].Label.text = itemCost[0].price.ToString("n0");
            nodes["LBSoldOutDiaCost2"].Label.text = itemCost[0].price.ToString("n0");

            nodes["LBGPCost2"].Label.text = itemCost[1].price.ToString("n0");
            nodes["LBSoldOutGPCost2"].Label.text = itemCost[1].price.ToString("n0");
        }

        GameObject diaGrp1 = nodes["GODiaGrp1"].transform.Find("LabelGrp/Label").gameObject;
        GameObject diaGrp2 = nodes["GODiaGrp2"].transform.Find("LabelGrp/Label").gameObject;

        UILabel dia1 = diaGrp1.GetComponent<UILabel>();
        UILabel dia2 = diaGrp2.GetComponent<UILabel>();

        // Both shortcut buttons start hidden; only a diamond balance in the first group turns its
        // button back on below.
        nodes["GODiaGrp1"].transform.Find("LabelGrp/btn").gameObject.SetActive(false);
        nodes["GODiaGrp2"].transform.Find("LabelGrp/btn").gameObject.SetActive(false);

        // With one price only the first balance group shows, with the icon of that price's
        // currency; with two prices the first group shows diamonds and the second guild gold.
        if (itemCost.Count == 1)
        {
            if(itemCost[0].sellType == (int)App.Enum.ItemMallSell.DIAMOND)
            {
                dia1.text = Global.Data.User.Assets[App.Enum.ASSET.DIAMOND].Value.ToString("n0");

                nodes["GODiaGrp1"].transform.Find("LabelGrp/DiaIcon").gameObject.SetActive(true);
                nodes["GODiaGrp1"].transform.Find("LabelGrp/GPIcon").gameObject.SetActive(false);
                nodes["GODiaGrp1"].transform.Find("LabelGrp/btn").gameObject.SetActive(true);

            }
            else if (itemCost[0].sellType == (int)App.Enum.ItemMallSell.GUILDPOINT)
            {
                // The guild gold string is shown as stored, without the "n0" formatting the
                // diamond count gets.
                dia1.text = Global.Data.Guild.Data.guildGold;

                nodes["GODiaGrp1"].transform.Find("LabelGrp/DiaIcon").gameObject.SetActive(false);
                nodes["GODiaGrp1"].transform.Find("LabelGrp/GPIcon").gameObject.SetActive(true);
                nodes["GODiaGrp1"].transform.Find("LabelGrp/btn").gameObject.SetActive(false);
            }

            nodes["GODiaGrp1"].GameObject.SetActive(true);
            nodes["GODiaGrp2"].GameObject.SetActive(false);
        }
        else
        {
            dia1.text = Global.Data.User.Assets[App.Enum.ASSET.DIAMOND].Value.ToString("n0");
            dia2.text = Global.Data.Guild.Data.guildGold;

            nodes["GODiaGrp1"].transform.Find("LabelGrp/DiaIcon").gameObject.SetActive(true);
            nodes["GODiaGrp1"].transform.Find("LabelGrp/GPIcon").gameObject.SetActive(false);

            nodes["GODiaGrp2"].transform.Find("LabelGrp/DiaIcon").gameObject.SetActive(false);
            nodes["GODiaGrp2"].transform.Find("LabelGrp/GPIcon").gameObject.SetActive(true);

            nodes["GODiaGrp1"].transform.Find("LabelGrp/btn").gameObject.SetActive(true);
            nodes["GODiaGrp2"].transform.Find("LabelGrp/btn").gameObject.SetActive(false);

            nodes["GODiaGrp1"].GameObject.SetActive(true);
            nodes["GODiaGrp2"].GameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Fills slot children named "1", "2" and so on with an atlas, icon and two description lines
    /// from the parallel lists in desc, read at the same index, so ItemAtlas, ItemDesc1 and
    /// ItemDesc2 need at least as many entries as ItemIcon. Example: three icons fill slots 1 to 3,
    /// then the second loop hides slots 4 and 5.
    /// </summary>
    private void SetBoxInfo()
    {
        Transform boxInfoTr = mainPanel.transform.Find("InfoGrp/InBoxInfo");

        int i = 0;
        for (; i < desc.ItemIcon.Count; ++i)
        {
            string Icon_Atlas = desc.ItemAtlas[i];
            string Icon_Sprite = desc.ItemIcon[i];
            string Desc1 = desc.ItemDesc1[i];
            string Desc2 = desc.ItemDesc2[i];

            Transform tr = boxInfoTr.Find((i + 1).ToString());

            UISprite icon = tr.Find("Icon").GetComponent<UISprite>();
            UILabel label = tr.Find("Label").GetComponent<UILabel>();

            icon.atlas = Global.Manager.UI.Data.AtlasPool.Get(Icon_Atlas);
            icon.spriteName = Icon_Sprite;

            label.text = Desc1 + "\n" + Desc2;

            tr.gameObject.SetActive(true);
        }

        // Continues from where the first loop stopped; with five icons it runs zero times.
        for (; i < MAX_SHOW_ITEM; ++i)
        {
            Transform tr = boxInfoTr.Find((i + 1).ToString());

            tr.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// All three buy buttons share ClickBuyBtn, which reads shopType to pick the request; the two
    /// balance groups get separate handlers that check itemCost when clicked.
    /// </summary>
    private void SetEvent()
    {
        UIEventListener.Get(nodes["GOBuyBtnGrp"].GameObject).onClick = ClickBuyBtn;
        UIEventListener.Get(nodes["GOBuyDiaBtnGrp2"].GameObject).onClick = ClickBuyBtn;
        UIEventListener.Get(nodes["GOBuyGPBtnGrp2"].GameObject).onClick = ClickBuyBtn;

        UIEventListener.Get(nodes["GODiaGrp1"].GameObject).onClick = ClickFirstDiaBtn;
        UIEventListener.Get(nodes["GODiaGrp2"].GameObject).onClick = ClickSecondDiaBtn;

        UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickEndBtn;

        UIEventListener.Get(nodes["SPIcon"].GameObject).onClick = this.ViewRatioBtnClick;
    }

    private void ClickEndBtn(GameObject go)
    {
        EndPanel();
    }

    /// <summary>
    /// The clicked button's collider stays off while the request is pending, so it cannot be tapped
    /// again; each callback turns it back on before handling either outcome. A failure shows a
    /// popup that uses the error message as a text key; a success refreshes the guild panel's
    /// bought item and points, then closes this panel.
    /// </summary>
    private void ClickBuyBtn(GameObject go)
    {
        go.GetComponent<BoxCollider>().enabled = false;

        if(shopType == 1)
        {
            Global.Data.Guild.BuyGuildMasterShop(guildItem.Index, (ex, pAck) => {

                go.GetComponent<BoxCollider>().enabled = true;

                if (null != ex)
                {
                    string cError = ex.Message;

                    Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL,
                       new object[] { Global.Manager.UI.Util.UIText("UI_ETC_140"),
                            Global.Manager.UI.Util.UIText(cError) });

                    // After a failed guild-shop purchase the shop history is requested; if that
                    // request succeeds, its callback refreshes the guild panel and closes this
                    // panel.
                    Global.Data.Guild.GetGuildShopHistory(this.OnRevGuildShopHistoryByEx);
                }
                else
                {
                    // The cast throws if the panel registered under NEW_GUILD_PANEL is not a
                    // NewGuildPanel.
                    NewGuildPanel panel = (NewGuildPanel)Global.Manager.UI.Panel.Control[App.Enum.UI_PANEL.NEW_GUILD_PANEL];

                    panel.RefreshBuyItem(shopType, guildItem.Index);

                    panel.SetGuildPoint();

                    // This panel ends before the shop confirmation panel is shown.
                    EndPanel();

                    Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.NEW_GUILD_COMMON_PANEL, new object[] { NewGuildCommonPanel.PANEL_TYPE.SHOP_CONFIRM });
                }
            });

        }
        else
        {
            Global.Data.Guild.GuildFruitShop(fruitItem.Index, (ex, pAck) => {

                go.GetComponent<BoxCollider>().enabled = true;

                if (null != ex)
                {
                    string cError = ex.Message;

                    Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL,
                       new object[] { Global.Manager.UI.Util.UIText("UI_ETC_140"),
                            Global.Manager.UI.Util.UIText(cError) });
                    
                }
                else
                {
                    NewGuildPanel panel = (NewGuildPanel)Global.Manager.UI.Panel.Control[App.Enum.UI_PANEL.NEW_GUILD_PANEL];

                    panel.RefreshBuyItem(shopType, fruitItem.Index);

                    panel.SetGuildPoint();

                    EndPanel();
                }
            });
        }

    }

    /// <summary>
    /// Rethrowing a non-null error sends it to the same catch as any failure while refreshing, so
    /// every failure ends in the one error popup.
    /// </summary>
    public void OnRevGuildShopHistoryByEx(Exception error, ReqBase reqBase)
    {
        try
        {                     
            if (null != error)
            {
                throw error;
            }

            {
                NewGuildPanel panel = (NewGuildPanel)Global.Manager.UI.Panel.Control[App.Enum.UI_PANEL.NEW_GUILD_PANEL];

                panel.RefreshBuyItem(shopType, guildItem.Index);

                panel.SetGuildPoint();

                EndPanel();
            }
        }
        catch (Exception ex)
        {
            string cError = ex.Message;

            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL,
                new object[] { Global.Manager.UI.Util.UIText("UI_ETC_140"),
                            Global.Manager.UI.Util.UIText(cError) });
        }
    }

    /// <summary>
    /// Responds only in the one-price layout with a diamond price: closes all sub panels and opens
    /// the shop panel with argument 3. With two prices it does nothing.
    /// </summary>
    private void ClickFirstDiaBtn(GameObject go)
    {
        if(itemCost.Count == 1)
        {
            if (itemCost[0].sellType == (int)App.Enum.ItemMallSell.DIAMOND)
            {
                Global.Manager.UI.Panel.CloseAllSubPanel();
                Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.SHOP_PANEL, new object[] { 3 });
            }
        }
    }

    /// <summary>
    /// Responds only when a second price exists and it is in diamonds; unlike the first handler it
    /// leaves the sub panels open when opening the shop panel.
    /// </summary>
    private void ClickSecondDiaBtn(GameObject go)
    {
        if (itemCost.Count > 1)
        {
            if (itemCost[1].sellType == (int)App.Enum.ItemMallSell.DIAMOND)
            {
                Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.SHOP_PANEL, new object[] { 3 });
            }
        }
    }

    /// <summary>
    /// 확률 보기 버튼 클릭.
    /// </summary>
    private void ViewRatioBtnClick(GameObject go)
    {
        // The address comes from a localized text entry, not from PROBABILITY_INFO.
        Application.OpenURL(Global.Manager.UI.Util.UIText("UI_ETC_274"));
    }

    protected void BuyBoxResp(App.Net.ShopBuyBox.Ack ack)
	{
		if (ack == null) {
			return;
		}
	} 

	/// <summary>
	/// Linear scan of the arms shop table that returns the first row whose BoxID equals idx, or
	/// null when none match.
	/// </summary>
	private Sheet.ArmsShop.Item GetShopInfo(int idx)
	{
		foreach (var pInfo in Singleton<Table.Manager>.Inst.Data.pArmsShop.Items)
		{
			if (pInfo.Value.BoxID == idx)
			{
				return pInfo.Value;
			}
		}

		return null;
	}

    /// <summary>
    /// A currency code, compared with ItemMallSell values, paired with an amount; as a struct, each
    /// list read returns a copy.
    /// </summary>
    private struct ItemCost
    {
        public int sellType;
        public int price;

        public ItemCost(int sellType, int price)
        {
            this.sellType = sellType;
            this.price = price;
        }
    }
}
