/*
 * Draws one row of the raid shop list. Init stores the entry and caches the child nodes on first
 * use. SetData hides every child of the content group, then switches on and fills the group that
 * matches the entry's Type and TypeOption, and finally sets the price and buy-button state.
 * Clicking buy does not purchase. It opens one of several detail panels, chosen by Type and
 * TypeOption. Whether the buy button is enabled depends on the RAID_POINT balance.
 */
using App.UI;
using Core.BigInt;
using Core.Utils;
using System.Collections.Generic;
using UnityEngine;

public class RaidShopItem : MonoBehaviour
{
    private Dictionary<string, UnityNode> nodes;
    private Table.Sheet.ArmsShop.Item item;

    public void Init(Table.Sheet.ArmsShop.Item item)
    {
        // RaidShopList reuses rows while scrolling, so Init runs many times on one component; the
        // node lookup is done only once.
        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);
        }

        this.item = item;

        SetData();
    }

    public void SetData()
    {
        // RefrashItems calls SetData on every pooled row, including rows created hidden that never
        // got Init. For those rows nodes is null, and this returns.
        if (nodes == null)
        {
            return;
        }

        DisActiveInfo();
        SetItem();
        SetPrice();
    }

    /// <summary>
    /// A reused row may still have the previous entry's group active. Switching every content child
    /// off first leaves only the groups turned on below.
    /// </summary>
    private void DisActiveInfo()
    {
        var tran = nodes["GOContentGrp"].transform;

        for (int i = 0, max = tran.childCount; i < max; i++)
        {
            var t = tran.GetChild(i);
            t.gameObject.SetActive(false);
        }
    }

    private void SetItem()
    {
        // Types 0 and 3 share the package layout. Any other Type leaves the content hidden and
        // only sets the price.
        switch (item.Type)
        {
            case 0:
                SetPackageItem();
                break;
            case 1:
                SetArmsItem();
                break;
            case 2:
                SetCharacterItem();
                break;
            case 3:
                SetPackageItem();
                break;
        }
    }

    /// <summary>
    /// Sets the package defaults first: single title and description on, the other subgroups off.
    /// The TypeOption switch then turns on one subgroup. 0 shows a box package whose icon comes
    /// from ArmsBoxDesc by BoxID. 1 shows the all-character group. 2 shows the one-character group.
    /// </summary>
    private void SetPackageItem()
    {
        nodes["GOPackageGrp"].GameObject.SetActive(true);
        nodes["LBSingleTitle"].GameObject.SetActive(true);
        nodes["GOIconWithTitleGrp"].GameObject.SetActive(false);
        nodes["GOAllCharPackageGrp"].GameObject.SetActive(false);
        nodes["GOOneCharPackageGrp"].GameObject.SetActive(false);
        nodes["GOBoxPackageGrp"].GameObject.SetActive(false);
        nodes["GOPackageDesc"].GameObject.SetActive(true);

        nodes["LBPackageDesc"].Label.text = item.Desc;

        switch (item.TypeOption)
        {
            case 0:
                var boxIdx = item.BoxID;
                nodes["GOBoxPackageGrp"].GameObject.SetActive(true);
                // For a box package, the description group is hidden and replaced by the box icon
                // and its info button.
                nodes["GOPackageDesc"].GameObject.SetActive(false);
                nodes["LBSingleTitle"].Label.text = item.Name;

                nodes["SPBoxPackageIcon"].Sprite.spriteName = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[boxIdx].Icon_Sprite;

                // Opens the same BUY_ITEM_INFO_PNAEL panel that ClickBuyBtn opens for a Type 0,
                // TypeOption 0 entry.
                UIEventListener.Get(nodes["GOBoxPackageBtnGrp"].GameObject).onClick = ClickBoxPackageInfo;
                break;
            case 1:
                nodes["LBSingleTitle"].Label.text = item.Name;
                nodes["SPPackageDescIcon"].Sprite.spriteName = item.Desc_Icon;
                nodes["LBPackageDesc"].Label.text = item.Desc;
                nodes["GOAllCharPackageGrp"].GameObject.SetActive(true);
                break;
            case 2:
                nodes["GOOneCharPackageGrp"].GameObject.SetActive(true);
                nodes["LBSingleTitle"].Label.text = item.Name;
                nodes["SPPackageDescIcon"].Sprite.spriteName = item.Desc_Icon;
                nodes["LBPackageDesc"].Label.text = item.Desc;

                // Char_Condition is read here as a character-table id, to get that character's
                // icon.
                var condition = item.Char_Condition;

                nodes["SPOnePackageIcon"].Sprite.spriteName = Singleton<Table.Manager>.Inst.Data.pCharacter.Items[condition].CharacterIcon;
                break;
        }
    }

    /// <summary>
    /// For Type 2, BoxID is a character id; the row shows that character's sale image. The
    /// background, inner background, effect and cover tints are set to this type's colours, with
    /// the cover at alpha 159 of 255, so it is partly see-through.
    /// </summary>
    private void SetCharacterItem()
    {
        var unitIdx = item.BoxID;

        nodes["GOCharSellGrp"].GameObject.SetActive(true);
        nodes["LBSingleTitle"].GameObject.SetActive(true);
        nodes["GOIconWithTitleGrp"].GameObject.SetActive(false);

        nodes["SPBg"].Sprite.color = new Color32(238, 135, 215, 255);
        nodes["SPInBg"].Sprite.color = new Color32(102, 53, 114, 255);
        nodes["SPEffect"].Sprite.color = new Color32(127, 54, 132, 255);
        nodes["GOBuyBtnCover"].Sprite.color = new Color32(238, 135, 215, 159);

        nodes["SPCharSellIcon"].Sprite.spriteName = Singleton<Table.Manager>.Inst.Data.pCharacter.Items[unitIdx].Sale_Img;
        nodes["LBCharSellDesc"].Label.text = item.Desc;
        nodes["LBSingleTitle"].Label.text = item.Name;
    }

    /// <summary>
    /// For Type 1, BoxID is a weapon id into the arms table. The entry name goes into the
    /// icon-with-title group, and the single title is hidden.
    /// </summary>
    private void SetArmsItem()
    {
        var weaponIdx = item.BoxID;
        var data = Singleton<Table.Manager>.Inst.Data.pArms.Items[weaponIdx];

        nodes["GOWeaponGrp"].GameObject.SetActive(true);
        nodes["LBSingleTitle"].GameObject.SetActive(false);
        nodes["GOIconWithTitleGrp"].GameObject.SetActive(true);

        nodes["SPBg"].Sprite.color = new Color32(255, 141, 141, 255);
        nodes["SPInBg"].Sprite.color = new Color32(250, 159, 159, 255);
        nodes["SPEffect"].Sprite.color = new Color32(255, 255, 255, 100);
        nodes["GOBuyBtnCover"].Sprite.color = new Color32(255, 141, 141, 159);

        nodes["LBIconwithTitle"].Label.text = item.Name;
        nodes["LBWeapon"].Label.text = data.Name;

        // The atlas is swapped, and both icons rescaled to Upgrade_Icon_Size, only when the atlas
        // name differs from the current one. With the same atlas, the previous scale is kept,
        // while the sprite name below is set every time.
        if (nodes["SPWpIcon"].Sprite.atlas.name != data.Atlas_Name)
        {
            var atlas = Global.Manager.UI.Data.AtlasPool.Get("Atlas/Common/" + data.Atlas_Name);
            nodes["SPWpIcon"].Sprite.atlas = atlas;
            nodes["SPWpShodow"].Sprite.atlas = atlas;
            // The z scale is 0, so only x and y scale the icon.
            nodes["SPWpIcon"].transform.localScale = new Vector3(data.Upgrade_Icon_Size, data.Upgrade_Icon_Size, 0);
            nodes["SPWpShodow"].transform.localScale = new Vector3(data.Upgrade_Icon_Size, data.Upgrade_Icon_Size, 0);
        }
        nodes["SPWpIcon"].Sprite.spriteName = data.Arm_Icon;
        nodes["SPWpShodow"].Sprite.spriteName = data.Arm_Icon;
    }

    private void SetPrice()
    {
        // As in the info panels, the price is looked up from ShopBoxMap by the entry's Index.
        var price = Global.Data.User.ShopBoxMap.GetBuyPrice(item.Index);
        nodes["LBBuyCost"].Label.text = new BigInteger(price).ToDisplay(false);

        var asset = (App.Enum.ASSET)item.SellType;

        // Affordability is judged against the RAID_POINT balance. If the balance is below the
        // price, the cover shows and the GOBuyBtn handler is cleared.
        if (Global.Data.User.Assets[App.Enum.ASSET.RAID_POINT].Value < price)
        {
            nodes["GOBuyBtnCover"].GameObject.SetActive(true);
            UIEventListener.Get(nodes["GOBuyBtn"].GameObject).onClick = null;
        }
        else
        {
            nodes["GOBuyBtnCover"].GameObject.SetActive(false);
            UIEventListener.Get(nodes["GOBuyBtn"].GameObject).onClick = ClickBuyBtn;
        }
    }

    /// <summary>
    /// Type 0 with TypeOption 0, and Type 3, open BUY_ITEM_INFO_PNAEL. Other Type 0 entries and
    /// Type 2 open RAID_SHOP_SINGLE_INFO_PANEL. Type 1 opens the weapon buy panel. Each panel gets
    /// only the entry, with no list to refresh.
    /// </summary>
    private void ClickBuyBtn(GameObject go)
    {
        switch (item.Type)
        {
            case 0:
                if (item.TypeOption == 0)
                {
                    Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.BUY_ITEM_INFO_PNAEL, new object[] { item });
                }
                else
                {
                    Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.RAID_SHOP_SINGLE_INFO_PANEL, new object[] { item });
                }

                break;
            case 1:
                Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.SINGLE_WEAPON_BUY_PANEL, new object[] { item });
                break;
            case 2:
                Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.RAID_SHOP_SINGLE_INFO_PANEL, new object[] { item });
                break;
            case 3:
                Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.BUY_ITEM_INFO_PNAEL, new object[] { item });
                break;
        }
    }

    private void ClickBoxPackageInfo(GameObject go)
    {
        Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.BUY_ITEM_INFO_PNAEL, new object[] { item });
    }
}
