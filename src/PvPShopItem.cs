/*
 * Fills one PvP shop row from an ArmsShop item. Init caches the row's child nodes by name once,
 * and SetData then hides every content group before showing the one that matches item.Type, so a
 * reused row never keeps the previous item's layout. SetPrice enables the buy button only when the
 * player's PvP coins cover the price. ClickBuyBtn opens a detail panel chosen by Type and
 * TypeOption.
 */
using System.Collections.Generic;
using System;
using App.Net;
using UnityEngine;

using Core.Utils;
using Core.BigInt;
using Table;

using App.Enum;
using Table.Ganerate;
using Table.Sheet;
using static Table.Sheet.ArmsShop;
using App.UI;
public class PvPShopItem : MonoBehaviour {

    private Dictionary<string, UnityNode> nodes;
    private Item item;

    private PvPShopList parent;

    /// <summary>
    /// The node dictionary is built only on the first call, so later calls with another item reuse
    /// the same lookups.
    /// </summary>
    public void Init(Item item, PvPShopList parent)
    {
        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);
        }
        this.item = item;
        this.parent = parent;
        SetData();
    }

    /// <summary>
    /// DisActiveInfo must run before SetItem, because SetItem only turns groups on.
    /// </summary>
    public void SetData()
    {
        DisActiveInfo();
        SetItem();
        SetPrice();
    }

    /// <summary>
    /// Types 0 and 3 share the package layout; any other unknown type leaves every content group
    /// hidden.
    /// </summary>
    void SetItem()
    {
        switch (item.Type)
        {
            case 0:
            case 3:
                SetPackageItem();
                break;
            case 1:
                SetArmsItem();
                break;
            case 2:
                SetCharacterItem();
                break;
        }
    }

    void DisActiveInfo()
    {
        Transform group = nodes["GOContentGrp"].transform;
        for(int i = 0, count = group.childCount; i < count; i++)
        {
            Transform child = group.GetChild(i);
            child.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Starts from the common package state, then TypeOption 0 shows a box package and binds its
    /// info button, 1 shows an all-character package, and 2 shows one character's icon. Any other
    /// option keeps only the description.
    /// </summary>
    void SetPackageItem()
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
                // For box packages BoxID is the ArmsBoxDesc key, and the description group is
                // hidden in favour of the box group.
                int armsIdx = item.BoxID;
                var boxDesc = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[armsIdx];
                nodes["GOBoxPackageGrp"].GameObject.SetActive(true);
                nodes["GOPackageDesc"].GameObject.SetActive(false);
                nodes["LBSingleTitle"].Label.text = item.Name;
                nodes["SPBoxPackageIcon"].Sprite.spriteName = boxDesc.Icon_Sprite;

                nodes["SPBg"].Sprite.color = new Color32(255, 141, 141, 255);
                nodes["SPInBg"].Sprite.color = new Color32(250, 159, 159, 255);
                nodes["SPEffect"].Sprite.color = new Color32(255, 255, 255, 100);
                nodes["GOBuyBtnCover"].Sprite.color = new Color32(255, 141, 141, 159);
                UIEventListener.Get(nodes["GOBoxPackageBtnGrp"].GameObject).onClick = ClickBoxPackageInfo;
                break;

            case 1:
                nodes["LBSingleTitle"].Label.text = item.Name;
                nodes["SPPackageDescIcon"].Sprite.spriteName = item.Desc_Icon;
                nodes["LBPackageDesc"].Label.text = item.Desc;
                nodes["GOAllCharPackageGrp"].GameObject.SetActive(true);

                nodes["SPBg"].Sprite.color = new Color32(255, 141, 141, 255);
                nodes["SPInBg"].Sprite.color = new Color32(121, 43, 56, 255);
                nodes["SPEffect"].Sprite.color = new Color32(158, 54, 74, 255);
                nodes["GOBuyBtnCover"].Sprite.color = new Color32(255, 141, 141, 159);
                break;
            case 2:
                nodes["GOOneCharPackageGrp"].GameObject.SetActive(true);
                nodes["LBSingleTitle"].Label.text = item.Name;
                nodes["SPPackageDescIcon"].Sprite.spriteName = item.Desc_Icon;
                nodes["LBPackageDesc"].Label.text = item.Desc;
                // Char_Condition picks the character whose icon is shown.
                int charIdx = item.Char_Condition;
                var character = Singleton<Table.Manager>.Inst.Data.pCharacter.Items[charIdx];
                nodes["SPOnePackageIcon"].Sprite.spriteName = character.CharacterIcon;

                nodes["SPBg"].Sprite.color = new Color32(255, 141, 141, 255);
                nodes["SPInBg"].Sprite.color = new Color32(121, 43, 56, 255);
                nodes["SPEffect"].Sprite.color = new Color32(158, 54, 74, 255);
                nodes["GOBuyBtnCover"].Sprite.color = new Color32(255, 141, 141, 159);
                break;
        }
    }

    /// <summary>
    /// Here BoxID is used as the character table key, and the row shows that character's Sale_Img
    /// sprite.
    /// </summary>
    void SetCharacterItem()
    {
        int charIdx = item.BoxID;
        var badge = Singleton<Table.Manager>.Inst.Data.pCharacter.Items[charIdx];
        nodes["GOCharSellGrp"].GameObject.SetActive(true);
        nodes["LBSingleTitle"].GameObject.SetActive(true);
        nodes["GOIconWithTitleGrp"].GameObject.SetActive(false);

        nodes["SPBg"].Sprite.color = new Color32(238, 135, 215, 255);
        nodes["SPInBg"].Sprite.color = new Color32(102, 53, 114, 255);
        nodes["SPEffect"].Sprite.color = new Color32(127, 54, 132, 255);
        nodes["GOBuyBtnCover"].Sprite.color = new Color32(238, 135, 215, 159);

        nodes["SPCharSellIcon"].Sprite.spriteName = badge.Sale_Img;
        nodes["LBCharSellDesc"].Label.text = item.Desc;

        nodes["LBSingleTitle"].Label.text = item.Name;
    }

    /// <summary>
    /// BoxID is the arms table key. The weapon name goes into the icon-with-title header instead of
    /// the single title.
    /// </summary>
    void SetArmsItem()
    {
        int armsIdx = item.BoxID;
        var weapon = Singleton<Table.Manager>.Inst.Data.pArms.Items[armsIdx];
        nodes["GOWeaponGrp"].GameObject.SetActive(true);
        nodes["LBSingleTitle"].GameObject.SetActive(false);
        nodes["GOIconWithTitleGrp"].GameObject.SetActive(true);


        nodes["SPBg"].Sprite.color = new Color32(255, 141, 141, 255);
        nodes["SPInBg"].Sprite.color = new Color32(250, 159, 159, 255);
        nodes["SPEffect"].Sprite.color = new Color32(255, 255, 255, 100);
        nodes["GOBuyBtnCover"].Sprite.color = new Color32(255, 141, 141, 159);

        nodes["LBIconwithTitle"].Label.text = item.Name;

        nodes["LBWeapon"].Label.text = weapon.Name;
        
        // The atlas is replaced only when its name differs from the weapon's Atlas_Name, and the
        // icon scale is set only in this branch, so scale changes only together with the atlas.
        if (nodes["SPWpIcon"].Sprite.atlas.name != weapon.Atlas_Name)
        {
            UIAtlas SkillAtlas = Global.Manager.UI.Data.AtlasPool.Get("Atlas/Common/" + weapon.Atlas_Name);
            nodes["SPWpIcon"].Sprite.atlas = SkillAtlas;
            nodes["SPWpShodow"].Sprite.atlas = SkillAtlas;
            nodes["SPWpIcon"].transform.localScale = new Vector3(weapon.Upgrade_Icon_Size, weapon.Upgrade_Icon_Size, 0);
            nodes["SPWpShodow"].transform.localScale = new Vector3(weapon.Upgrade_Icon_Size, weapon.Upgrade_Icon_Size, 0);
        }

        nodes["SPWpIcon"].Sprite.spriteName = weapon.Arm_Icon;
        nodes["SPWpShodow"].Sprite.spriteName = weapon.Arm_Icon;
    }

    /// <summary>
    /// The price comes from ShopBoxMap by item.Index, and the check compares it with the PVP_COIN
    /// balance. A balance equal to the price can buy, so 500 coins cover a price of 500.
    /// </summary>
    void SetPrice()
    {
        int price = Global.Data.User.ShopBoxMap.GetBuyPrice(item.Index);
        nodes["LBBuyCost"].Label.text = new BigInteger(price).ToDisplay();


        ASSET cost = (ASSET)item.SellType;

        if (Global.Data.User.Assets[ASSET.PVP_COIN].Value < price)
        {
            nodes["GOBuyBtnCover"].GameObject.SetActive(true);
            // Clearing onClick makes the covered button inert until SetPrice runs again with
            // enough coins.
            UIEventListener.Get(nodes["GOBuyBtn"].GameObject).onClick = null;
        }
        else
        {
            nodes["GOBuyBtnCover"].GameObject.SetActive(false);
            UIEventListener.Get(nodes["GOBuyBtn"].GameObject).onClick = ClickBuyBtn;
        }
    }

    /// <summary>
    /// Type 0 with TypeOption 0 and type 3 open the item info panel, other type 0 options open the
    /// single info panel, and type 2 also passes the parent list to its panel.
    /// </summary>
    void ClickBuyBtn(GameObject go)
    {
        switch (item.Type)
        {
            case 0:
                if (item.TypeOption == 0)
                {
                    Global.Manager.UI.Panel.ShowPanel(UI_PANEL.BUY_ITEM_INFO_PNAEL, new object[] { item });
                }
                else
                {
                    Global.Manager.UI.Panel.ShowPanel(UI_PANEL.PVP_SHOP_SINGLE_INFO_PANEL, new object[] { item });
                }
                break;
            case 1:
                //개별 무기 팝업 
                Global.Manager.UI.Panel.ShowPanel(UI_PANEL.SINGLE_WEAPON_BUY_PANEL, new object[] { item});
                break;
            case 2:
                //개별 캐릭터 상품 정보창 
                Global.Manager.UI.Panel.ShowPanel(UI_PANEL.PVP_SHOP_SINGLE_INFO_PANEL, new object[] {item,parent});
                break;
            case 3:
                Global.Manager.UI.Panel.ShowPanel(UI_PANEL.BUY_ITEM_INFO_PNAEL, new object[] { item });
                break;
        }
    }

    /// <summary>
    /// Box packages open the same item info panel from their info button as from the buy button.
    /// </summary>
    void ClickBoxPackageInfo(GameObject go)
    {
        Global.Manager.UI.Panel.ShowPanel(UI_PANEL.BUY_ITEM_INFO_PNAEL, new object[] { item });
    }
}
