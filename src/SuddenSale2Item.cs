/*
 * Builds one entry of a sudden-sale panel and runs its purchase. Init reads the parent's billing
 * entry at the given index and classes it as a cash item or a premium package. It then fills the
 * title, icon group, info panel, buy button and effect from the box description table, and applies
 * the sale ratio and the character-ownership conditions. A buy click runs its checks, shows a
 * connecting panel and sends a purchase request. The response applies the rewards by the stored
 * sell type and closes the connecting panel and the parent, whether it succeeds or fails.
 */
using UnityEngine;
using System.Collections.Generic;
using Table.Sheet;
using Core.Utils;
using App.Enum;
using App.Net;
using static Global;

public class SuddenSale2Item : MonoBehaviour
{
    public GameObject goInfoGrp;
    public GameObject goBtnGrp;
    public GameObject goBoxIconGrp;
    public GameObject goWeaponIconGrp;
    public GameObject goPackageIconGrp;
    public GameObject goCharacterIconGrp;
    public GameObject goCashIconGrp;
    public GameObject goCostumeIconGrp;
    public GameObject goInboxInfoGrp;
    public GameObject goBonusInfoGrp;
    public GameObject goCharConditionGrp;

    /// <summary>
    /// Set once in Init to IN_APP or PREMIUM_PACKAGE. SetCharCondition and BuyItemIAPResp branch on
    /// it, so it must be set before either of them runs.
    /// </summary>
    private int nItemSellType;
    /// <summary>
    /// Key into the ArmsBoxDesc table, copied from the ArmsBoxID of whichever billing entry Init
    /// chose.
    /// </summary>
    private int boxIdx;
    private ArmsShop.Item item;
    /// <summary>
    /// Read by SetBoxItemIcon and by the non-billing branches of the weapon, package and character
    /// icon setters.
    /// </summary>
    private Table.Sheet.ArmsBoxDesc.Item desc;
    /// <summary>
    /// Holds the billing entry only on the cash path. On the premium path it stays null, and
    /// premiumItem holds the entry instead.
    /// </summary>
    private Billing.Item billingItem;
    /// <summary>
    /// The arms-shop row matched in Init. It is assigned only on the cash path, and the cash
    /// setters and ClickBuyCashItem read its Type, TypeOption, Price and Char_Condition.
    /// </summary>
    private ArmsShop.Item armsShopItem;
    private ArmsBoxDesc.Item armsBoxDescItem;
    private Billing.Item premiumItem;
    private ArmsBoxDesc.Item premiumDescItem;
    private Table.Sheet.Costume.Item costumeInfo;
    private List<Table.Sheet.Costume_Ability.Item> costumeAbilityInfos;
    public List<GameObject> statList;

    private int costumeIdx;
    public GameObject goViewRatio;
    /// <summary>
    /// Price label of the buy button, cached by both button setters.
    /// </summary>
    private UILabel lbBillingCost;
    /// <summary>
    /// Stays null until a particle setter builds the list. After that, being non-null stops the
    /// effect prefab from being added a second time for this item.
    /// </summary>
    private List<ParticleSystem> effects;

    /// <summary>
    /// Written only when the sale ratio is non-zero.
    /// </summary>
    public UILabel lbSaleRatio;
    public UILabel lbSaleTimer;

    private int idx;
    private int type;
    private SuddenSalePanel2 parent;

    /// <summary>
    /// Must run before any buy click, and parent.nowBillingList must hold an entry at idx. The sell
    /// type is decided first because every later step branches on it or on the field it fills.
    /// </summary>
    public void Init(SuddenSalePanel2 parent, int idx)
    {
        this.idx = idx;
        this.parent = parent;

        var item = parent.nowBillingList[idx].item;
        bool isCashItem = false;
        // Scans every arms-shop row and stops at the first one with SellType 8 whose Price equals
        // the entry's ProductID, so later matches are ignored. For example, ProductID 105 with a
        // row {SellType 8, Price 105} makes the entry an IN_APP item and stores that row.
        foreach(var  v  in Singleton<Table.Manager>.Inst.Data.pArmsShop.Items)
        {
            var idata = v.Value;
            if(idata.SellType == 8 && idata.Price == item.ProductID)
            {
                isCashItem = true;
                armsShopItem = idata;
                break;
            }
        }
        // Any entry without a matching row becomes a premium package, so premium is the fallback
        // class.
        if( !isCashItem)
        {
            nItemSellType = (int)TAB_ARMSSHOP_SELL_TYPE.PREMIUM_PACKAGE;
        }
        else
        {
            nItemSellType = (int)TAB_ARMSSHOP_SELL_TYPE.IN_APP;
        }

        // Both branches store the same billing entry, but in different fields, so each path's
        // setters and click handler read only their own field.
        if (nItemSellType == (int)TAB_ARMSSHOP_SELL_TYPE.IN_APP) // 캐시템
        {
            billingItem = item;
            boxIdx = billingItem.ArmsBoxID;
            SetCashItemInfo();
        }
        else if (nItemSellType == (int)TAB_ARMSSHOP_SELL_TYPE.PREMIUM_PACKAGE) //프리미엄 패키지
        {
            premiumItem = item;
            boxIdx = premiumItem.ArmsBoxID;
            SetPremiumItemInfo();
        }

        // A ratio of 30 is shown as "30%". A ratio of 0 leaves the label as the prefab had it.
        var ratio = parent.nowBillingList[idx].ratio;
        if(ratio != 0)
        {
            lbSaleRatio.text = ratio.ToString() + "%";
        }
        // Runs after the button setters, because SetCharCondition copies the price text they wrote
        // into the can't-buy button.
        SetCharCondition();
        SetSaleType(0);
    }

    /// <summary>
    /// The description row is fetched first because the icon and info setters that follow read
    /// armsBoxDescItem.
    /// </summary>
    private void SetCashItemInfo()
    {
        armsBoxDescItem = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[boxIdx];
        SetCashTitle();
        SetCashIconGrp();
        SetCashInfoPanel();
        SetCashBtnGrp();
        SetCashParticle();
    }

    /// <summary>
    /// Same order as the cash path, but the row goes to premiumDescItem, which only
    /// SetPremiumItemIcon reads.
    /// </summary>
    private void SetPremiumItemInfo()
    {
        premiumDescItem = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[boxIdx];
        SetPremiumTitle();
        SetPremiumIconGrp();
        SetPremiumInfoPanel();
        SetPremiumBtnGrp();
        SetPremiumParticle();
    }

    /// <summary>
    /// The title comes straight from the billing entry's Product_Name, not from the description
    /// table.
    /// </summary>
    private void SetCashTitle()
    {
        UILabel lbTitle = goInfoGrp.transform.Find("ItemName").GetComponent<UILabel>();
        lbTitle.text = billingItem.Product_Name;
    }

    private void SetPremiumTitle()
    {
        UILabel lbTitle = goInfoGrp.transform.Find("ItemName").GetComponent<UILabel>();
        lbTitle.text = premiumItem.Product_Name;
    }

    /// <summary>
    /// Hides all six icon groups, then shows at most one, chosen by the arms-shop Type and
    /// TypeOption. With Type 0, a TypeOption of 0 shows the box, 2 or 5 the weapon, and 3, 4 or 6
    /// the package; any other TypeOption leaves every group hidden. Type 1 shows nothing, Type 2
    /// shows the character, and any other Type shows the box.
    /// </summary>
    private void SetCashIconGrp()
    {
        goBoxIconGrp.SetActive(false);
        goWeaponIconGrp.SetActive(false);
        goPackageIconGrp.SetActive(false);
        goCharacterIconGrp.SetActive(false);
        goCashIconGrp.SetActive(false);
        goCostumeIconGrp.SetActive(false);
        bool bActiveViewRatio = false;

        switch (armsShopItem.Type)
        {
            case 0: //박스
                if (armsShopItem.TypeOption == 0)
                {
                    goBoxIconGrp.SetActive(true);
                    SetBoxItemIcon();
                    // The drop-rate button appears only for the box and package cases, and only
                    // when Info.Language is "KO".
                    if (Info.Language == "KO")
                        bActiveViewRatio = true;
                    else
                        bActiveViewRatio = false;
                }
                else if (armsShopItem.TypeOption == 2 || armsShopItem.TypeOption == 5)
                {
                    goWeaponIconGrp.SetActive(true);
                    SetWeaponItemIcon(true);
                    bActiveViewRatio = false;
                }
                else if (armsShopItem.TypeOption == 3 || armsShopItem.TypeOption == 4 || armsShopItem.TypeOption == 6)
                {
                    goPackageIconGrp.SetActive(true);
                    SetPackageItemIcon(true);
                    if (Info.Language == "KO")
                        bActiveViewRatio = true;
                    else
                        bActiveViewRatio = false;
                }
                break;

            case 1: //패키지
                bActiveViewRatio = false;
                break;
            case 2: //캐릭터
                goCharacterIconGrp.SetActive(true);
                SetCharacterItemIcon(true);
                bActiveViewRatio = false;
                break;

            default: //박스
                goBoxIconGrp.SetActive(true);
                SetBoxItemIcon();
                bActiveViewRatio = false; ;
                break;
        }
        // Assigning onClick replaces any earlier handler, so repeated Init calls do not stack
        // clicks. If the SPIcon child is missing, the button shows but does nothing.
        goViewRatio.SetActive(bActiveViewRatio);
        if (bActiveViewRatio)
        {
            Transform tmp = goViewRatio.transform.Find("SPIcon");
            if (tmp != null)
                UIEventListener.Get(tmp.gameObject).onClick = ViewRatioBtnClick;
        }
    }

    /// <summary>
    /// Premium entries always use the cash icon group and never show the drop-rate button.
    /// </summary>
    private void SetPremiumIconGrp()
    {
        goBoxIconGrp.SetActive(false);
        goWeaponIconGrp.SetActive(false);
        goPackageIconGrp.SetActive(false);
        goCharacterIconGrp.SetActive(false);
        goCostumeIconGrp.SetActive(false);
        goCashIconGrp.SetActive(true);
        SetPremiumItemIcon();
        goViewRatio.SetActive(false);
    }

    /// <summary>
    /// Chooses between the weapon sprite and the box sprite by checking whether the atlas path
    /// contains "Atlas/Common/Weapon". The same atlas and sprite name go to whichever sprite is
    /// shown, and the other one is hidden.
    /// </summary>
    private void SetBoxItemIcon()
    {
        Transform tmpTrans = goBoxIconGrp.transform;
        UISprite spriteBox = tmpTrans.Find("Box").GetComponent<UISprite>();
        UISprite spriteWeapon = tmpTrans.Find("WeaponIcon").GetComponent<UISprite>();
        UILabel lbBonusInfo = tmpTrans.Find("LBPartyBonusInfo").GetComponent<UILabel>();

        if (desc.Icon_Atlas.Contains("Atlas/Common/Weapon"))
        {
            spriteWeapon.gameObject.SetActive(true);
            spriteBox.gameObject.SetActive(false);

            spriteWeapon.atlas = Manager.UI.Data.AtlasPool.Get(desc.Icon_Atlas);
            spriteWeapon.spriteName = desc.Icon_Sprite;
        }
        else
        {
            spriteWeapon.gameObject.SetActive(false);
            spriteBox.gameObject.SetActive(true);

            spriteBox.atlas = Manager.UI.Data.AtlasPool.Get(desc.Icon_Atlas);
            spriteBox.spriteName = desc.Icon_Sprite;
        }

        // The party level indexes the account level table, and that row supplies both the
        // Armsbox_Lv gate and the bonus fraction.
        int partyLv = Singleton<Table.Manager>.Inst.GenData.AccountLv.PartyLv;
        lbBonusInfo.text = string.Empty;
        // The bonus line is written only when that row's Armsbox_Lv is above 1 and the box allows
        // a level bonus. In every other case the label stays empty.
        if (Singleton<Table.Manager>.Inst.GenData.AccountLv[partyLv].Armsbox_Lv > 1)
        {
            if (desc.BoxLvBonus == (int)CONDITION.ENABLE)
            {
                // Armsbox_Desc is a fraction that is scaled to a percent, so 0.5 shows as "50%".
                // The coloured span in the assembled text, from [FFC705FF] to [-], is the level
                // bonus.
                float lvBonus = Singleton<Table.Manager>.Inst.GenData.AccountLv[partyLv].Armsbox_Desc * 100;
                lbBonusInfo.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_001"].Text + " " + partyLv.ToString() + " [FFC705FF]" +
                                    Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_109"].Text + " " + lvBonus.ToString() + "%[-] " +
                                    Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_110"].Text;
            }
        }
        else
        {
            lbBonusInfo.text = string.Empty;
        }
    }

    /// <summary>
    /// Sets both the atlas and the sprite from the premium description row on the cash group's Box
    /// sprite.
    /// </summary>
    private void SetPremiumItemIcon()
    {
        UISprite speciesPack = goCashIconGrp.transform.Find("Box").GetComponent<UISprite>();
        speciesPack.atlas = Manager.UI.Data.AtlasPool.Get(premiumDescItem.Icon_Atlas);
        speciesPack.spriteName = premiumDescItem.Icon_Sprite;
    }

    /// <summary>
    /// True takes the description row found in Init, false takes desc. Only the sprite name
    /// changes, so the atlas assigned in the prefab is kept.
    /// </summary>
    private void SetWeaponItemIcon(bool isBilling)
    {
        ArmsBoxDesc.Item tmpItem;
        if (isBilling)
        {
            tmpItem = armsBoxDescItem;
        }
        else
        {
            tmpItem = desc;
        }

        UISprite spriteIcon = goWeaponIconGrp.transform.Find("WeaponIcon").GetComponent<UISprite>();
        spriteIcon.spriteName = tmpItem.Icon_Sprite;
    }

    /// <summary>
    /// Same selection as SetWeaponItemIcon, applied to the package group's Box sprite.
    /// </summary>
    private void SetPackageItemIcon(bool isBilling)
    {
        ArmsBoxDesc.Item tmpItem;
        if (isBilling)
        {
            tmpItem = armsBoxDescItem;
        }
        else
        {
            tmpItem = desc;
        }

        UISprite spriteIcon = goPackageIconGrp.transform.Find("Box").GetComponent<UISprite>();
        spriteIcon.spriteName = tmpItem.Icon_Sprite;
    }

    /// <summary>
    /// Same selection again, applied to the character group's CharIcon sprite.
    /// </summary>
    private void SetCharacterItemIcon(bool isBilling)
    {
        ArmsBoxDesc.Item tmpItem;
        if (isBilling)
        {
            tmpItem = armsBoxDescItem;
        }
        else
        {
            tmpItem = desc;
        }

        UISprite spriteIcon = goCharacterIconGrp.transform.Find("CharIcon").GetComponent<UISprite>();
        spriteIcon.spriteName = tmpItem.Icon_Sprite;
    }

    /// <summary>
    /// Opens the address stored in UI text UI_ETC_274 through Application.OpenURL.
    /// </summary>
    private void ViewRatioBtnClick(GameObject go)
    {
        Application.OpenURL(Manager.UI.Util.UIText("UI_ETC_274"));
    }

    /// <summary>
    /// SubInfo is always hidden. Type 0 or an unknown type shows the box-contents list, and Type 2
    /// shows the bonus panel with a character story. Type 1 sets neither flag, so the three
    /// sub-panels keep their current state.
    /// </summary>
    private void SetCashInfoPanel()
    {
        Transform tmpTrans = goInfoGrp.transform;
        UILabel lbTitle = tmpTrans.Find("Title").GetComponent<UILabel>();
        bool bActiveBoxInfo = false;
        Transform boxInfo = tmpTrans.Find("InBoxInfo");
        bool bActiveCharInfo = false;
        Transform bonusInfo = tmpTrans.Find("BonusInfo");
        Transform costumeInfo = tmpTrans.Find("CostumeInfo");


        Transform subInfo = tmpTrans.Find("SubInfo");
        subInfo.gameObject.SetActive(false);

        switch (armsShopItem.Type)
        {
            case 0: //박스
                bActiveBoxInfo = true;
                break;
            case 1: //패키지
                break;
            case 2: //캐릭터
                bActiveCharInfo = true;
                break;
            default: //박스
                bActiveBoxInfo = true;
                break;
        }

        if (bActiveBoxInfo)
        {
            boxInfo.gameObject.SetActive(true);
            bonusInfo.gameObject.SetActive(false);
            costumeInfo.gameObject.SetActive(false);

            lbTitle.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ArmShop_008"].Text;

            SetCashBoxInInfo(boxInfo);
        }
        if (bActiveCharInfo)
        {
            boxInfo.gameObject.SetActive(false);
            bonusInfo.gameObject.SetActive(true);
            costumeInfo.gameObject.SetActive(false);

            lbTitle.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ArmShop_008"].Text;

            UILabel lbDesc = bonusInfo.transform.Find("LBDesc").GetComponent<UILabel>();
            string boxInDesc = string.Empty;
            if (armsShopItem.Type == 2)
            {
                // Char_Condition keys the character dictionary, so a key that is not present
                // throws KeyNotFoundException out of Init.
                Table.Sheet.Character.Item charInfo = Singleton<Table.Manager>.Inst.Data.pCharacter.Items[armsShopItem.Char_Condition];
                lbDesc.text = charInfo.Char_Story;
            }
            else
            {
                for (int i = 0; i < armsBoxDescItem.ItemIcon.Count; i++)
                {
                    string descText1 = armsBoxDescItem.ItemDesc1[i];
                    string descText2 = armsBoxDescItem.ItemDesc2[i];
                    boxInDesc += descText1 + "\n" + descText2;
                }
                lbDesc.text = boxInDesc;
            }
        }
    }

    /// <summary>
    /// Slots are children named "1" to "5". Each icon entry fills one slot in order, so ItemAtlas,
    /// ItemDesc1 and ItemDesc2 need at least as many entries as ItemIcon, and there can be at most
    /// five. For example, three icons fill slots 1 to 3.
    /// </summary>
    private void SetCashBoxInInfo(Transform boxInfo)
    {
        int i;
        for (i = 0; i < armsBoxDescItem.ItemIcon.Count; i++)
        {
            string tmpAtlas = armsBoxDescItem.ItemAtlas[i];
            string tmpIcon = armsBoxDescItem.ItemIcon[i];
            string desc1 = armsBoxDescItem.ItemDesc1[i];
            string desc2 = armsBoxDescItem.ItemDesc2[i];

            Transform tmpTrans = boxInfo.Find((i + 1).ToString());

            UISprite icon = tmpTrans.Find("Icon").GetComponent<UISprite>();
            UILabel lbDesc = tmpTrans.Find("Label").GetComponent<UILabel>();

            icon.atlas = Manager.UI.Data.AtlasPool.Get(tmpAtlas);
            icon.spriteName = tmpIcon;
            lbDesc.text = desc1 + "\n" + desc2;

            tmpTrans.gameObject.SetActive(true);
        }

        // Carries on from the i where the first loop stopped, hiding the unused slots. With three
        // icons, slots 4 and 5 are hidden.
        for (; i < 5; i++)
        {
            Transform tmpTrans = boxInfo.Find((i + 1).ToString());
            tmpTrans.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Premium entries always use the bonus panel, filled with the billing entry's Description, and
    /// never the box list.
    /// </summary>
    private void SetPremiumInfoPanel()
    {
        Transform tmpTrans = goInfoGrp.transform;
        UILabel lbTitle = tmpTrans.Find("Title").GetComponent<UILabel>();
        Transform boxInfo = tmpTrans.Find("InBoxInfo");
        Transform bonusInfo = tmpTrans.Find("BonusInfo");
        Transform costumeInfo = tmpTrans.Find("CostumeInfo");

        Transform subInfo = tmpTrans.Find("SubInfo");
        subInfo.gameObject.SetActive(false);

        boxInfo.gameObject.SetActive(false);
        bonusInfo.gameObject.SetActive(true);
        costumeInfo.gameObject.SetActive(false);

        lbTitle.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ArmShop_008"].Text;

        UILabel lbDesc = bonusInfo.transform.Find("LBDesc").GetComponent<UILabel>();
        lbDesc.text = premiumItem.Description;
    }

    /// <summary>
    /// Hides both gem groups and shows the cash buy group. The button shows the store's localised
    /// price, or the text "Unknown" when the store metadata has no entry for this product.
    /// </summary>
    private void SetCashBtnGrp()
    {
        Transform btnGrp = goBtnGrp.transform;
        Transform btnClose = btnGrp.Find("CloseBtn");
        Transform btnBuyGemGrp = btnGrp.Find("BuyGemBtnGrp");
        btnBuyGemGrp.gameObject.SetActive(false);
        Transform btnUnBuyGemGrp = btnGrp.Find("CantBuyGemBtnGrp");
        btnUnBuyGemGrp.gameObject.SetActive(false);
        Transform btnBuyCashGrp = btnGrp.Find("BuyCashBtnGrp");
        Transform btnBuyCash = btnBuyCashGrp.Find("BuyCashBtn");
        btnBuyCashGrp.gameObject.SetActive(false);
        btnBuyCashGrp.gameObject.SetActive(true);

        UILabel lbTitle = btnBuyCashGrp.Find("Title").GetComponent<UILabel>();
        lbTitle.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ArmShop_004"].Text;

        UILabel lbCost = btnBuyCash.Find("LabelGrp").Find("Label").GetComponent<UILabel>();
        lbBillingCost = btnBuyCash.Find("LabelGrp").Find("Label").GetComponent<UILabel>();
        // The platform singleton turns the billing entry into a store product code. ContainsKey is
        // checked before the indexer, so a missing code shows "Unknown" instead of throwing.
        string storeProductCode = Singleton<Platform.DradevoPlatform>.Inst.GetStoreProductCode(billingItem);

        if (Platform.IAPBase.Meta.ContainsKey(storeProductCode))
        {
            Platform.IAPBase.IAPDesc desc = Platform.IAPBase.Meta[storeProductCode];
            lbCost.text = desc.localizedPrice;
        }
        else
        {
            lbCost.text = "Unknown";
        }

        // Assigning onClick replaces any earlier handler on the buy button.
        UIEventListener.Get(btnBuyCash.gameObject).onClick = ClickBuyCashItem;
    }

    /// <summary>
    /// Same layout as SetCashBtnGrp, but the price comes from premiumItem and the click goes to
    /// ClickBuyPremiumItem.
    /// </summary>
    private void SetPremiumBtnGrp()
    {
        Transform btnGrp = goBtnGrp.transform;
        Transform btnBuyGemGrp = btnGrp.Find("BuyGemBtnGrp");
        btnBuyGemGrp.gameObject.SetActive(false);
        Transform btnUnbuyGemGrp = btnGrp.Find("CantBuyGemBtnGrp");
        btnUnbuyGemGrp.gameObject.SetActive(false);
        Transform btnBuyCashGrp = btnGrp.Find("BuyCashBtnGrp");
        Transform btnBuyCash = btnBuyCashGrp.Find("BuyCashBtn");
        btnBuyCashGrp.gameObject.SetActive(false);
        btnBuyCashGrp.gameObject.SetActive(true);

        UILabel lbTitle = btnBuyCashGrp.Find("Title").GetComponent<UILabel>();
        lbTitle.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ArmShop_004"].Text;

        UILabel lbCost = btnBuyCash.Find("LabelGrp").Find("Label").GetComponent<UILabel>();
        lbBillingCost = btnBuyCash.Find("LabelGrp").Find("Label").GetComponent<UILabel>();
        string storeProductCode = Singleton<Platform.DradevoPlatform>.Inst.GetStoreProductCode(premiumItem);

        if (Platform.IAPBase.Meta.ContainsKey(storeProductCode))
        {
            Platform.IAPBase.IAPDesc desc = Platform.IAPBase.Meta[storeProductCode];
            lbCost.text = desc.localizedPrice;
        }
        else
        {
            lbCost.text = "Unknown";
        }

        UIEventListener.Get(btnBuyCash.gameObject).onClick = ClickBuyPremiumItem;
    }

    /// <summary>
    /// Returns at once if the effect list already exists or if the arms-shop Type is not 3.
    /// Otherwise it adds the effect prefab under GOBuyEff, names it BuyEffect, and collects the
    /// ParticleSystem of each direct child.
    /// </summary>
    private void SetCashParticle()
    {
        if (effects != null)
            return;

        if (armsShopItem.Type != 3)
            return;

        effects = new List<ParticleSystem>();

        GameObject go = goBoxIconGrp.transform.Find("GOBuyEff").gameObject;
        Transform tmpTrans = NGUITools.AddChild(go, Global.Manager.Resource.LoadUiResource("Effect/eff_UI_trans", true)).transform;
        tmpTrans.name = "BuyEffect";

        for (int i = 0, end = tmpTrans.childCount; i < end; i++)
        {
            effects.Add(tmpTrans.GetChild(i).GetComponent<ParticleSystem>());
        }
    }

    /// <summary>
    /// Same as SetCashParticle but without the Type check, so a premium entry always receives the
    /// effect the first time.
    /// </summary>
    private void SetPremiumParticle()
    {
        if (effects != null)
            return;

        effects = new List<ParticleSystem>();

        GameObject go = goBoxIconGrp.transform.Find("GOBuyEff").gameObject;
        Transform tmpTrans = NGUITools.AddChild(go, Global.Manager.Resource.LoadUiResource("Effect/eff_UI_trans", true)).transform;
        tmpTrans.name = "BuyEffect";
        
        for (int i = 0, end = tmpTrans.childCount; i < end; i++)
        {
            effects.Add(tmpTrans.GetChild(i).GetComponent<ParticleSystem>());
        }
    }

    /// <summary>
    /// Finds the billing row through armsShopItem.Price, which Init matched to the entry's
    /// ProductID. A missing row throws, and the catch below logs it.
    /// </summary>
    private void ClickBuyCashItem(GameObject go)
    {
        try
        {
            Billing.Item itemInfo = Singleton<Table.Manager>.Inst.Data.pBilling.Items[armsShopItem.Price];
            if (itemInfo != null)
            {
                //활성화 요청
                if (Singleton<Platform.DradevoPlatform>.Inst.CheckBillingInitialize() == false)
                {
                    return;
                }

                // TypeOption 3 requires the player to own the character in Char_Condition. Without
                // it, a popup names the character and the parent panel closes before any request
                // is sent.
                if (armsShopItem.TypeOption == 3)
                {
                    bool isHaveUnit = Manager.UI.Data.Unit[armsShopItem.Char_Condition].isHave;
                    if (isHaveUnit == false)
                    {
                        Table.Sheet.Character.Item charInfo = Singleton<Table.Manager>.Inst.Data.pCharacter.Items[armsShopItem.Char_Condition];
                        string charKr = charInfo.Name;
                        string str = charKr + Global.Manager.UI.Util.UIText("UI_Shop_008");
                        Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, Manager.UI.Util.UIText("UI_ETC_140"), str);
                        parent.EndPanel();
                        return;
                    }
                }

                // The connecting panel shown here is closed in BuyItemIAPResp's finally block.
                Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.CONNECTING_PANEL);
                Global.Data.User.Purchase(itemInfo.ProductID, new OnNetRecv(BuyItemIAPResp));
            }
        }
        catch (System.Exception ex)
        {
            AppLogger.OnException(ex);
        }
    }

    /// <summary>
    /// A click on the cash path does nothing here, because premiumItem is null there.
    /// </summary>
    private void ClickBuyPremiumItem(GameObject go)
    {
        try
        {
            if (premiumItem != null)
            {
                //활성화 요청
                if (Singleton<Platform.DradevoPlatform>.Inst.CheckBillingInitialize() == false)
                {
                    return;
                }
                
                // Product 223 is refused while the HELER_SKILL_MAX_GAUGE buff is held, and product
                // 224 while AUTO_FEVER is held. Unlike the cash ownership check, this popup leaves
                // the parent panel open.
                if (premiumItem.ProductID == 223)
                {
                    bool bHave = Global.Data.User.CheckShopBuff(SHOP_BUFF.HELER_SKILL_MAX_GAUGE);
                    if (bHave)
                    {
                        Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, Manager.UI.Util.UIText("UI_ETC_140"),
                                                    Manager.UI.Util.UIText("UI_ETC_302"));
                        return;
                    }
                }

                if (premiumItem.ProductID == 224)
                {
                    bool bHave = Global.Data.User.CheckShopBuff(SHOP_BUFF.AUTO_FEVER);
                    if (bHave)
                    {
                        Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, Manager.UI.Util.UIText("UI_ETC_140"),
                                                    Manager.UI.Util.UIText("UI_ETC_303"));
                        return;
                    }
                }
                Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.CONNECTING_PANEL);
                Global.Data.User.Purchase(premiumItem.ProductID, new OnNetRecv(BuyItemIAPResp));
            }

        }
        catch (System.Exception ex)
        {
            AppLogger.OnException(ex);
        }
    }

    /// <summary>
    /// An error result makes IfErrorThrowException throw, so the decoding and reward steps are
    /// skipped and the exception is logged. The finally block then closes the connecting panel if
    /// it is active, and closes the parent panel in every case.
    /// </summary>
    private void BuyItemIAPResp(string result, string reply, ReqBase reqBase)
    {
        try
        {
            AppLogger.Debug("SuddenSalePanel.BuyItemIAPResp. result:{0}, reply:{1}", result, reply);
            Singleton<App.Net.ApiTrans>.Inst.IfErrorThrowException(result);
            IapEndProcess.Ack iapAck = NJson.Decode<IapEndProcess.Ack>(reply);
            RewardList retRewardList = iapAck.rewardList;
            if (iapAck.iap != null)
            {
                // Records the purchase in IAPHistory under its product key, overwriting any
                // earlier entry for the same product.
                Global.Data.User.IAPHistory[iapAck.iap.ProuctId] = iapAck.iap;
            }

            // Logging runs before ApplyRewardList, so it sees the reward list as the server
            // returned it.
            SetCharacterCashLog(retRewardList, iapAck);

            Global.Box.Arms.ApplyRewardList(retRewardList);
            // Branches on the sell type stored in Init, not on anything in the reply.
            if (nItemSellType == (int)TAB_ARMSSHOP_SELL_TYPE.IN_APP)
            {
                ReleaseCashItemReward(retRewardList);
            }
            else if (nItemSellType == (int)TAB_ARMSSHOP_SELL_TYPE.PREMIUM_PACKAGE)
            {
                ReleasePremiumItemReward(retRewardList);
            }
        }
        catch (System.Exception ex)
        {
            AppLogger.OnException(ex);
        }
        finally
        {
            if (Manager.UI.Panel.IsActive(App.Enum.UI_PANEL.CONNECTING_PANEL))
            {
                GameObject go = Manager.UI.Panel.LoadPanel(App.Enum.UI_PANEL.CONNECTING_PANEL);
                go.GetComponent<SubBasePanel>().EndPanel();
            }
            parent.EndPanel();
        }
    }

    /// <summary>
    /// Writes one character-acquisition log per CHARACTER reward and ignores all other reward
    /// types. The price logged is the Product_Price of the billing row keyed by the reply's product
    /// key. A null list throws at Count, and the caller catches it.
    /// </summary>
    private void SetCharacterCashLog(RewardList rewardList, IapEndProcess.Ack ack)
    {
        for (int i = 0; i < rewardList.Count; i++)
        {
            RewardItem reward = rewardList[i];
            REWARD_TYPE type = (REWARD_TYPE)reward.type;
            switch (type)
            {
                case REWARD_TYPE.CHARACTER:
                    {
                        Billing.Item billingInfo = Singleton<Table.Manager>.Inst.Data.pBilling.Items[ack.iap.ProuctId];
                        Global.GLog_AddCharacter(reward.value, (int)Common.GLog2.JogType.Malplant, billingInfo.Product_Price);
                    }
                    break;
            }
        }

    }

    /// <summary>
    /// Arms-box goods with a non-null reward list open the box-open panel for that box and clear
    /// IsShowIapPopUp. Period-IAP products then raise the battle speed.
    /// </summary>
    private void ReleaseCashItemReward(RewardList retRewardList)
    {
        if (billingItem.GoodsType == (int)ITEM_TYPE.ARMS_BOX && retRewardList != null)
        {
            Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.BOX_OPEN_PANEL, retRewardList, billingItem.ArmsBoxID);
            Info.IsShowIapPopUp = false;
            Manager.UI.Panel.ForceRefrashWeapon();
        }

        if (Singleton<Table.Manager>.Inst.GenData.PeriodIap.ContainsKey(billingItem.ProductID))
        {
            // Uses <=, so the speed is raised only when it is at or below Game_Speed_2. For
            // example, with Game_Speed_2 at 2, a TimeScale of 1 becomes 2 but a TimeScale of 3
            // stays 3. The main panel's speed display is refreshed only when that panel is active.
            if (Manager.Battle.Now.TimeScale <= Singleton<TableConst>.Instance.Game_Speed_2)
            {
                Manager.Battle.Now.TimeScale = Singleton<TableConst>.Instance.Game_Speed_2;
                if (Manager.UI.Panel.IsActive(UI_PANEL.MAIN_PANEL))
                {
                    MainPanel tmpPanel = (MainPanel)Manager.UI.Panel.Control[UI_PANEL.MAIN_PANEL];
                    tmpPanel.SetGameSpdData();
                    tmpPanel.ProcessGameSpdTimer();
                }
            }
        }
    }

    /// <summary>
    /// Reads the first row of the box list for ArmsBoxID. An empty list throws, and BuyItemIAPResp
    /// catches it.
    /// </summary>
    private void ReleasePremiumItemReward(RewardList retRewardList)
    {
        ArmsBox.Item tmpBoxInfo = Singleton<Table.Manager>.Inst.GenData.ArmBox.GetBox(premiumItem.ArmsBoxID)[0];

        // Each of the four event types shows its own popup and returns at once, so box opening,
        // the speed change and refund handling are all skipped for them.
        if (tmpBoxInfo.EventType == (int)ITEM_EVENT_TYPE.RESET_PVP_POINT)
        {
            Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL,
                                            Global.Manager.UI.Util.UIText("UI_ETC_252"), Global.Manager.UI.Util.UIText("UI_ETC_254"));
            return;
        }

        if (tmpBoxInfo.EventType == (int)ITEM_EVENT_TYPE.RESET_PVP_TIME)
        {
            Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL,
                                            Global.Manager.UI.Util.UIText("UI_ETC_253"), Global.Manager.UI.Util.UIText("UI_ETC_255"));
            return;
        }

        if (tmpBoxInfo.EventType == (int)ITEM_EVENT_TYPE.UNLOCK_1ST_COSTUME)
        {
            Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, Global.Manager.UI.Util.UIText("Product_Name_236"),
                                        Global.Manager.UI.Util.UIText("Product_Description_236"));
            return;
        }

        if (tmpBoxInfo.EventType == (int)ITEM_EVENT_TYPE.UNLOCK_2ND_COSTUME)
        {
            Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, Global.Manager.UI.Util.UIText("Product_Name_237"),
                                        Global.Manager.UI.Util.UIText("Product_Description_237"));
            return;
        }

        // Same box-open and speed handling as the cash path, applied to premiumItem.
        if (premiumItem.GoodsType == (int)ITEM_TYPE.ARMS_BOX && retRewardList != null)
        {
            Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.BOX_OPEN_PANEL, retRewardList, premiumItem.ArmsBoxID);
            Info.IsShowIapPopUp = false;
            Manager.UI.Panel.ForceRefrashWeapon();
        }

        if (Singleton<Table.Manager>.Inst.GenData.PeriodIap.ContainsKey(premiumItem.ProductID))
        {
            if (Manager.Battle.Now.TimeScale <= Singleton<TableConst>.Instance.Game_Speed_2)
            {
                Manager.Battle.Now.TimeScale = Singleton<TableConst>.Instance.Game_Speed_2;
                if (Manager.UI.Panel.IsActive(UI_PANEL.MAIN_PANEL))
                {
                    MainPanel tmpPanel = (MainPanel)Manager.UI.Panel.Control[UI_PANEL.MAIN_PANEL];
                    tmpPanel.SetGameSpdData();
                    tmpPanel.ProcessGameSpdTimer();
                }
            }
        }

        //refundAsset 가져와서 load시킴.
        if (premiumItem.GoodsType == (int)ITEM_TYPE.REFUND_ASSET)
        {
            // The six strings start empty, so a buff that no reward mentions appears as an empty
            // slot in the message. They fill placeholders 0 to 5 of UI_ETC_250 in this order.
            string diamondMin = string.Empty;
            string goldMin = string.Empty;
            string heroPowerPlus = string.Empty;
            string heroSkillCooltime = string.Empty;
            string heroSkillMax = string.Empty;
            string autoReviveFree = string.Empty;
            for (int i = 0; i < retRewardList.Count; i++)
            {
                RewardItem tmpItem = retRewardList[i];
                if (tmpItem.type == (int)REWARD_TYPE.REFUND_ASSET)
                {
                    // Each refund-asset reward's _result is decoded as JSON, and _i selects which
                    // slot receives the diamond amount. UpgradeShopBuff runs for every
                    // refund-asset reward, including ones whose _i matches no case.
                    RefundAsset refundAsset = NJson.Decode<RefundAsset>(tmpItem._result);
                    if (tmpItem._result != null)
                    {
                        switch (refundAsset._i)
                        {
                            case (int)SHOP_BUFF.DIAMOND_MIN: //다이아몬드 최소량 아이템
                                diamondMin = (refundAsset.diamond).ToString();
                                break;
                            case (int)SHOP_BUFF.GOLD_MIN: //골드 최소량 아이템
                                goldMin = (refundAsset.diamond).ToString();
                                break;
                            case (int)SHOP_BUFF.HELPER_ATTACK_INC: //도우미 공격력 증가 아이템
                                heroPowerPlus = (refundAsset.diamond).ToString();
                                break;
                            case (int)SHOP_BUFF.HERO_SKILL_COOL_DOWN: //히어로 스킬 쿨다운 감소 아이템
                                heroSkillCooltime = (refundAsset.diamond).ToString();
                                break;
                            case (int)SHOP_BUFF.HELER_SKILL_MAX_GAUGE: //히어로 스킬 전기충전 아이템
                                heroSkillMax = (refundAsset.diamond).ToString();
                                break;
                            case (int)SHOP_BUFF.AUTO_RESURRECT: //자동부활, 무료
                                autoReviveFree = (refundAsset.diamond).ToString();
                                break;
                        }
                    }

                    Global.Data.User.UpgradeShopBuff(refundAsset._i, refundAsset._l, refundAsset._t, refundAsset._c);
                }
            }
            string strMessage = string.Format(Manager.UI.Util.UIText("UI_ETC_250"), diamondMin, goldMin, heroPowerPlus, heroSkillCooltime,
                                                                                heroSkillMax, autoReviveFree);
            Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, Manager.UI.Util.UIText("UI_ETC_249"), strMessage);
        }
    }

    /// <summary>
    /// Picks the billing entry by sell type. A null entry, or a Condition_Char_1 of "0" or empty,
    /// hides both the condition text and the can't-buy group.
    /// </summary>
    private void SetCharCondition()
    {
        UILabel lbMessage = goCharConditionGrp.transform.Find("LBDesc").GetComponent<UILabel>();
        Transform btnGrp = goBtnGrp.transform;

        Transform btnUnBuyGrp = btnGrp.Find("CantBuyCashBtnGrp");
        Transform btnUnBuy = btnUnBuyGrp.Find("CantBuyCashBtn");
        Transform btnBuyGrp = btnGrp.Find("BuyCashBtnGrp");
        Transform btnBuy = btnBuyGrp.Find("BuyCashBtn");
        Billing.Item item;
        if (nItemSellType == (int)TAB_ARMSSHOP_SELL_TYPE.IN_APP)
        {
            item = billingItem;
        }
        else if (nItemSellType == (int)TAB_ARMSSHOP_SELL_TYPE.PREMIUM_PACKAGE)
        {
            item = premiumItem;
        }
        else
        {
            item = null;
        }

        if (item == null)
        {
            btnUnBuyGrp.gameObject.SetActive(false);
            goCharConditionGrp.SetActive(false);
            return;
        }

        if (item.Condition_Char_1 == "0" || item.Condition_Char_1 == string.Empty)
        {
            btnUnBuyGrp.gameObject.SetActive(false);
            goCharConditionGrp.SetActive(false);
            return;
        }

        // Maps each character's UnitType to its table key. Dictionary.Add throws on a duplicate
        // UnitType, and Init has no catch around it.
        Dictionary<int, int> charUnitKey = new Dictionary<int, int>();
        Dictionary<int, Table.Sheet.Character.Item> charInfo = Singleton<Table.Manager>.Inst.Data.pCharacter.Items;
        foreach (KeyValuePair<int, Table.Sheet.Character.Item> charIdx in charInfo)
        {
            charUnitKey.Add(charIdx.Value.UnitType, charIdx.Key);
        }

        // The condition is a comma-separated list of unit types. int.TryParse sets unit to 0 when
        // it fails, so an unparseable piece is looked up as unit type 0.
        string[] charCond = item.Condition_Char_1.Split(','); ;
        string charName = string.Empty;
        foreach (string unitType in charCond)
        {
            int unit;
            bool isParse = int.TryParse(unitType, out unit);
            if (charUnitKey.ContainsKey(unit))
            {
                if (Manager.UI.Data.Unit[charUnitKey[unit]].isHave == false)
                {
                    // Appends each listed character the player does not own, followed by ", ". For
                    // example, "3,5" where only unit 5's character is missing gives "Name5, ".
                    charName += GetCharText(charUnitKey[unit]) + ", ";
                }
            }
        }

        if (charName != string.Empty)
        {
            // Removes the trailing ", " that the loop leaves behind.
            charName = charName.Substring(0, charName.Length - 2);
            goCharConditionGrp.SetActive(true);
            lbMessage.text = string.Format(Manager.UI.Util.UIText("UI_ETC_320"), charName);
            // Swaps the buy group for the can't-buy group and copies the price the button setter
            // wrote, so the disabled button still shows the cost.
            btnUnBuyGrp.gameObject.SetActive(true);
            btnBuyGrp.gameObject.SetActive(false);
            UILabel lbBuyCost = btnBuy.Find("LabelGrp").Find("Label").GetComponent<UILabel>();
            UILabel lbUnbuyCost = btnUnBuy.Find("LabelGrp").Find("Label").GetComponent<UILabel>();
            lbUnbuyCost.text = lbBuyCost.text;
        }
        else
        {
            // When every listed character is owned, the buy group keeps the state the button
            // setter gave it.
            goCharConditionGrp.SetActive(false);
            btnUnBuyGrp.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Turns character keys 1001 to 1009 into their localised names. Any other key gives an empty
    /// string.
    /// </summary>
    private string GetCharText(int charIdx)
    {
        switch (charIdx)
        {
            case 1001: return Manager.UI.Util.UIText("Char_Name_0001_1");
            case 1002: return Manager.UI.Util.UIText("Char_Name_0002_1");
            case 1003: return Manager.UI.Util.UIText("Char_Name_0003_1");
            case 1004: return Manager.UI.Util.UIText("Char_Name_0004_1");
            case 1005: return Manager.UI.Util.UIText("Char_Name_0005_1");
            case 1006: return Manager.UI.Util.UIText("Char_Name_0006_1");
            case 1007: return Manager.UI.Util.UIText("Char_Name_0007_1");
            case 1008: return Manager.UI.Util.UIText("Char_Name_0008_1");
            case 1009: return Manager.UI.Util.UIText("Char_Name_0009_1");

            default: return string.Empty;
        }
    }

    /// <summary>
    /// Clears the title of the can't-buy group whatever saleType is passed. Init calls it last,
    /// after SetCharCondition may have shown that group.
    /// </summary>
    private void SetSaleType(int saleType)
    {
        Transform btnGrp = goBtnGrp.transform;
        Transform btnUnBuyGrp = btnGrp.Find("CantBuyCashBtnGrp");
        UILabel lbTitle = btnUnBuyGrp.Find("Title").GetComponent<UILabel>();
        lbTitle.text = string.Empty;
    }
}
