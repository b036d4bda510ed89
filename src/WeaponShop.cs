/*
 * Builds the equipment box shop list with one icon per row of the arms shop table, filled from the
 * box description table. Each icon shows a buy or an unavailable button, depending on whether the
 * user's asset of the row's sell type exceeds the price. The buy and info buttons both open the
 * item info panel with the box index, which they look up through btnInfo. A later Init releases
 * the previous icons and clears both maps before rebuilding. A scroll-stop handler snaps a list
 * shorter than its panel back to the start.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using App;
using App.Enum;
using Core;
using Core.BigInt;
using Table.Sheet;
using Core.Utils;

/// <summary>
/// 메인로비-게임상점-장비상자 panel
/// 2016.10.06
/// </summary>
public class WeaponShop
{
    GameObject parent;
    Transform grid;
    Transform panel;

    /// <summary>
    /// Created box icons keyed by BoxID; a BoxID that appears twice in the table would make
    /// Dictionary.Add throw.
    /// </summary>
    Dictionary<int, GameObject> boxIcons;
    /// <summary>
    /// Maps each clickable button object to the box index it opens.
    /// </summary>
    Dictionary<GameObject, int> btnInfo;

    public WeaponShop(GameObject parent)
    {
        this.parent = parent;
        this.panel = parent.transform.Find("ShopListGrp").Find("ListGrp");
        this.grid = panel.Find("ListGrid");
    }

    public void Init()
    {
        // The first call only creates the maps, while later calls release the icons of the
        // previous build so SetBoxList does not add them twice.
        if (boxIcons == null)
        {
            ResetInfo();
        }
        else
        {
            ColorIcon();
        }
        // Assigned rather than added, so repeated Init calls keep a single handler.
        panel.GetComponent<UIScrollView>().onStoppedMoving = FinishScrollView;
        SetBoxList();
    }

    public void DisActive()
    {
        parent.SetActive(false);
    }

    public void OnActive()
    {
        parent.SetActive(true);
    }

    void ResetInfo()
    {
        boxIcons = new Dictionary<int, GameObject>();
        btnInfo = new Dictionary<GameObject, int>();
    }

    void SetBoxList()
    {
        foreach (var item in Singleton<Table.Manager>.Inst.Data.pArmsShop.Items)
        {
            SetBoxItem(item.Value.BoxID);
        }
        // Repositions the grid once, after all icons are added.
        grid.GetComponent<UIGrid>().Reposition();
    }

    void SetBoxItem(int boxIdx)
    {
        GameObject go = Global.Manager.Resource.LoadUiResource("UI/Shop/ItemBoxIcon");
        Global.Manager.UI.Util.SetChild(grid.gameObject, go);

        UILabel title = go.transform.Find("Title").GetComponent<UILabel>();
        UISprite bg = go.transform.Find("BgGrp").Find("Bg").GetComponent<UISprite>();
        UISprite inBg = go.transform.Find("BgGrp").Find("InBg").GetComponent<UISprite>();
        UISprite icon = go.transform.Find("ItemBoxGrp").Find("BoxIcon").GetComponent<UISprite>();

        Transform btnGrp = go.transform.Find("BtnGrp");
        GameObject infoBtn = btnGrp.Find("InfoBtnGrp").gameObject;
        GameObject buyBtn = btnGrp.Find("BuyBtnGrp").gameObject;
        GameObject cantBuyBtn = btnGrp.Find("CantBuyBtnGrp").gameObject;

        var boxInfo = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[boxIdx];

        title.text = boxInfo.Name;
        bg.color = Global.Manager.UI.Util.ConvertColor(boxInfo.IconBackBgColor);
        inBg.color = Global.Manager.UI.Util.ConvertColor(boxInfo.IconInBgColor);
        icon.spriteName = boxInfo.Icon_Sprite;

        var shopInfo = GetShopInfo(boxIdx);
        // Buying needs strictly more of the asset than the price: with a price of 100, holding 100
        // shows the unavailable button and holding 101 shows the buy button. Only the buy path
        // gives buyBtn a click handler and a btnInfo entry.
        if (Global.Data.User.Assets[(ASSET)shopInfo.SellType].Value > (BigInteger)shopInfo.Price)
        {
            buyBtn.transform.Find("Title").GetComponent<UILabel>().text = Global.Manager.UI.Util.UIText("UI_ArmShop_004");
            buyBtn.transform.Find("Label").GetComponent<UILabel>().text = BigInteger.ToDisplay((double)shopInfo.Price, false);
            buyBtn.SetActive(true);
            cantBuyBtn.SetActive(false);
            btnInfo.Add(buyBtn, boxIdx);
            UIEventListener.Get(buyBtn).onClick = ClickBuyBtn;
        }
        else
        {
            cantBuyBtn.transform.Find("Title").GetComponent<UILabel>().text = Global.Manager.UI.Util.UIText("UI_ArmShop_004");
            cantBuyBtn.transform.Find("Label").GetComponent<UILabel>().text = BigInteger.ToDisplay((double)shopInfo.Price, false);
            buyBtn.SetActive(false);
            cantBuyBtn.SetActive(true);
        }

        btnInfo.Add(infoBtn, boxIdx);
        // The info button uses the same handler, so it also opens the info panel for this box.
        UIEventListener.Get(infoBtn).onClick = ClickBuyBtn;

        boxIcons.Add(boxIdx, go);
    }

    void ColorIcon()
    {
        foreach (var item in boxIcons)
        {
            Global.Manager.Resource.Release(item.Value);
        }
        ResetInfo();
    }

    /// <summary>
    /// Parses an "r,g,b,a" string such as "255,128,0,255" into a Color32; a string with fewer than
    /// four parts throws IndexOutOfRangeException.
    /// </summary>
    UnityEngine.Color32 ConvertColor(string str)
    {
        var colors = str.Split(',');
        UnityEngine.Color32 color = new UnityEngine.Color32(
            (byte)Convert.ToInt32(colors[0]),
            (byte)Convert.ToInt32(colors[1]),
            (byte)Convert.ToInt32(colors[2]),
            (byte)Convert.ToInt32(colors[3])
            );
        return color;
    }

    /// <summary>
    /// Returns the first arms shop row with this BoxID, or null; SetBoxItem passes IDs read from
    /// the same table, so it always finds a row there.
    /// </summary>
    ArmsShop.Item GetShopInfo(int idx)
    {
        foreach (var item in Singleton<Table.Manager>.Inst.Data.pArmsShop.Items)
        {
            if (item.Value.BoxID == idx)
            {
                return item.Value;
            }
        }

        return null;
    }

    void ClickBuyBtn(GameObject go)
    {
        // The indexer throws if go has no btnInfo entry, and only buttons registered in SetBoxItem
        // get this handler.
        Global.Manager.UI.Panel.ShowPanel(UI_PANEL.BUY_ITEM_INFO_PNAEL, btnInfo[go]);
    }

    void FinishScrollView()
    {
        // Content height is cellHeight times the child count, so 3 rows of 200 give 600, and it is
        // compared with the z component of the panel's base clip region. When the content is
        // smaller, the panel position and clip offset are reset to zero so the list sits at its
        // start.
        float contents_h = grid.GetComponent<UIGrid>().cellHeight * grid.childCount;
        float panel_h = panel.transform.GetComponent<UIPanel>().baseClipRegion.z;

        if (contents_h < panel_h)
        {
            panel.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            panel.transform.GetComponent<UIPanel>().clipOffset = new Vector2(0.0f, 0.0f);
        }
    }
}
