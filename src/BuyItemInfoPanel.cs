/*
 * Shows a purchase confirmation popup for one shop product and runs its purchase. Init reads
 * data[0] as a sell-type code and takes one of four paths: 8 (a billing row plus its arms-shop
 * row), 100 (a billing row kept in premiumItem), 200 (a costume index plus a billing row) or any
 * other value (an arms-shop row bought with an in-game asset). Each path fills the title, icon
 * group, info panel and button group from table rows, and the fields for the other paths stay
 * null. Gem purchases go through the ShopBuyBox API and BuyBoxResp; real-money purchases go
 * through User.Purchase and BuyItemIAPResp, which apply rewards, close this panel and refresh the
 * shop panels. A coroutine registered under "BuyItem_Timer" updates the remaining-sale-time label
 * every second, and the bEnableCash flag set by SetCharCondition blocks real-money purchases while
 * a required character is missing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Core.Utils;
using Table;
using App.Enum;
using Table.Sheet;

/// <summary>
/// Popup panel built on TSBasePanel. Every widget is reached through the inherited mainPanel or the
/// serialized groups below, using child names, so renaming a child in the prefab makes the matching
/// Transform.Find return null.
/// </summary>
public class BuyItemInfoPanel : TSBasePanel
{

    /// <summary>
    ///		아이템 타입
    ///		 0 : 무기(박스)
    ///		 1	: 버프
    ///		 2	: 캐릭터
    /// </summary>

    public GameObject goBoxIconGrp;
    public GameObject goWeaponIconGrp;
    public GameObject goPackageIconGrp;
    public GameObject goCharacterIconGrp;
    public GameObject goCashIconGrp;
    public GameObject goCostumeIconGrp;
    public GameObject goInboxInfoGrp;
    public GameObject goBonusInfoGrp;
    public GameObject goDiaCostGrp;
    public GameObject goCharConditionGrp;

    /// <summary>
    /// Sell-type code copied from data[0]. UpdateAsset, BuyItemIAPResp, CheckTimer,
    /// SetCharCondition, SetSaleIcon and SetBonusIcon all branch on 8, 100, 200 or other, so a new
    /// code falls into the "other" branch of each one unless it is added there.
    /// </summary>
    int nItemSellType = 0;
    /// <summary>
    /// Box key for the current product: BoxID of the arms-shop row on the default path, ArmsBoxID
    /// of the billing row on the other paths. It indexes both the ArmsBoxDesc table and the ArmsBox
    /// table.
    /// </summary>
    int boxIdx = 0;
    /// <summary>
    /// Arms-shop row and its box description for the default path only. They stay null on paths 8,
    /// 100 and 200, so SetInfo, SetBtnGrp and BuyBoxResp depend on the default path having been
    /// taken.
    /// </summary>
    Table.Sheet.ArmsShop.Item item;
    Table.Sheet.ArmsBoxDesc.Item desc;
    Table.Sheet.Billing.Item billingItem = null; //요력석 정보
    Table.Sheet.ArmsShop.Item armsShopItem = null; //무기상점 정보
    Table.Sheet.ArmsBoxDesc.Item armsBoxDescItem = null; //무기상점 박스 설명 정보
    Table.Sheet.Billing.Item premiumItem = null; //프리미엄 패키지 정보
    Table.Sheet.ArmsBoxDesc.Item premiumDescItem = null; //프리미엄 페키지 설명 정보
    Table.Sheet.Billing.Item costumeItem = null; //코스트 패키지 정보
    /// <summary>
    /// Costume row, its ability list and the character's helper flag are filled only on path 200 in
    /// Init, from the costume index passed in data[1].
    /// </summary>
    Table.Sheet.Costume.Item costumeInfo;
    List<Table.Sheet.Costume_Ability.Item> costumeAbilityInfos;
    int costumeIdx = 0;
    bool isHelper;

    public List<GameObject> statList; //코스튬 스탯 인포
    public GameObject diaPlusBtn; //다이아 충전
    public GameObject goViewRatio; //비율확률 보기 버튼
    public GameObject goNotice; //확률표기노티스
    public GameObject goBoxNotice; //박스 상품인지 노티스 (!)

    /// <summary>
    /// Set to the cash buy button's cost label by each button-group builder.
    /// </summary>
    UILabel lbBillingCost; //요력석
    /// <summary>
    /// Set by AttachWeaponBuyItemClick. While it is true, closing the panel or completing a gem
    /// purchase hides the tutorial hint, clears the flag and advances the tutorial.
    /// </summary>
    bool bIsTutorial = false;
    /// <summary>
    /// Particle systems of the purchase effect. They are created at most once per panel instance by
    /// the Set*Particle methods, which use the null value as their "not built yet" guard.
    /// </summary>
    List<ParticleSystem> effects = null;
    /// <summary>
    /// Cleared by SetCharCondition when a required character is missing. The three real-money click
    /// handlers return early while it is false.
    /// </summary>
    bool bEnableCash = true;

    #region Init

    /// <summary>
    /// data[0] must be a boxed int, and the rest of data depends on it: for 8, data[1] is a Billing
    /// row and data[2] an ArmsShop row; for 100, data[1] is a Billing row; for 200, data[1] is a
    /// costume index and data[2] a Billing row; otherwise data[1] is an ArmsShop row. A cast throws
    /// if a type differs.
    /// </summary>
    public override void Init(App.Enum.UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);
        nItemSellType = (int)data[0];

        if (nItemSellType == 8)
        {
            billingItem = (Table.Sheet.Billing.Item)data[1];
            armsShopItem = (Table.Sheet.ArmsShop.Item)data[2];
            goNotice.SetActive(true);

            // TypeOption 3, 4 and 6 are the same values that SetCashIconGrp routes to the package
            // icon group, so the box notice follows that group.
            if (armsShopItem.TypeOption == 3 || armsShopItem.TypeOption == 4 || armsShopItem.TypeOption == 6)
            {
                goBoxNotice.SetActive(true);
            }
            else
            {
                goBoxNotice.SetActive(false);
            }
            boxIdx = billingItem.ArmsBoxID;
            SetCashItemInfo();
            goDiaCostGrp.SetActive(false);

            // SetSaleType runs after SetCashItemInfo because it overwrites the Title label of the
            // cash buy group that SetCashBtnGrp has just set. Running it first would let the
            // button builder replace the sale title.
            SetSaleType(billingItem.Sale_Type);
        }
        else if (nItemSellType == 100)
        {
            premiumItem = (Table.Sheet.Billing.Item)data[1];
            goNotice.SetActive(true);
            goBoxNotice.SetActive(false);
            boxIdx = premiumItem.ArmsBoxID;
            SetPremiumItemInfo();
            goDiaCostGrp.SetActive(false);

            SetSaleType(premiumItem.Sale_Type);
        }
        else if (nItemSellType == 200)
        {
            costumeIdx = (int)data[1];
            costumeItem = (Table.Sheet.Billing.Item)data[2];
            goNotice.SetActive(true);
            goBoxNotice.SetActive(false);
            boxIdx = costumeItem.ArmsBoxID;
            costumeInfo = Singleton<Table.Manager>.Inst.Data.pCostume.Items[costumeIdx];
            costumeAbilityInfos = Global.Manager.UI.Data.GetCostumeAbilitys(costumeInfo.Costume_GID);
            isHelper = Global.Manager.UI.Data.Unit[costumeInfo.Character].isHelper;
            SetCostumeItemInfo();
            goDiaCostGrp.SetActive(false);

            SetSaleType(costumeItem.Sale_Type);
        }
        else
        {
            item = (Table.Sheet.ArmsShop.Item)data[1];
            goNotice.SetActive(false);
            goBoxNotice.SetActive(false);
            boxIdx = item.BoxID;
            SetInfo();
            goDiaCostGrp.SetActive(true);

            // The diamond balance label is filled here because SetAsset writes it only when the
            // product sells for DIAMOND.
            UILabel diaCost = goDiaCostGrp.transform.Find("Cost").GetComponent<UILabel>();
            diaCost.text = Global.Data.User.Assets[ASSET.DIAMOND].Value.ToString("n0");

            // Zero hits SetSaleType's default case, so no sale title is written on the in-game
            // asset path.
            SetSaleType(0);
        }

        // This runs after all four branches, so it overrides the notice for every non-KO language,
        // including the paths that just turned it on.
        if (Global.Info.Language != "KO")
        {
            goNotice.SetActive(false);
        }

        // Deleting by key before adding keeps one timer coroutine per key. Reopening the panel
        // replaces the previous timer instead of running two.
        Global.Manager.UI.Panel.CoroutineManager.Del("BuyItem_Timer");
        Global.Manager.UI.Panel.CoroutineManager.Add("BuyItem_Timer", this.CheckTimer());

        // Reset before SetCharCondition, which may clear it. SetCharCondition has to run after the
        // button group is built because it reads the price text already written on the cash buy
        // button.
        bEnableCash = true;
        SetCharCondition(); //제조법 조건 체크

        if (Global.Info.Language == "KO" && nItemSellType == 100)
        {
            //150% 또는 300% 상품의 경우 비주얼 표기
            if( premiumItem.ProductID == 291 || premiumItem.ProductID == 292 )
            {
                // This turns back on the ratio button that SetPremiumIconGrp hid, and binds the
                // same click handler that the box paths use.
                goViewRatio.SetActive(true);

                Transform spIconBtn = goViewRatio.transform.Find("SPIcon");
                if(spIconBtn != null)
                {
                    UIEventListener.Get(spIconBtn.gameObject).onClick = ViewRatioBtnClick;
                }
            }
        }

        // Both marks read the billing row chosen by nItemSellType, so on the default path they
        // stay hidden.
        SetSaleIcon(); //할인 마크
        SetBonusIcon(); //보너스 마크
    }

    public override void EndPanel()
    {
        base.EndPanel();
    }

    /// <summary>
    /// Cost labels and buttons are refreshed only when the changed asset is the one the product
    /// sells for. Paths 100 and 200 ignore asset changes.
    /// </summary>
    public override void UpdateAsset(App.Enum.ASSET type)
    {
        base.UpdateAsset(type);
        if(nItemSellType == 8)
        {
            App.Enum.ASSET sell_type = (App.Enum.ASSET)armsShopItem.SellType;
            if (type == sell_type)
            {
                SetCashAsset();
                SetCashBtnGrp();
            }
        }
        else if (nItemSellType == 100 || nItemSellType == 200)
        {
            return;
        }
        else
        {
            App.Enum.ASSET sell_type = (App.Enum.ASSET)item.SellType;
            if (type == sell_type)
            {
                SetAsset();
                SetBtnGrp();
            }
        }
    }

    #endregion Init

    #region UI

    // 구매 팝업 정보
    void SetInfo()
    {
        // The box description is loaded first because SetTitle, SetIconGrp, SetInfoPanel and the
        // icon helpers read desc. BuyBoxResp also calls this again after a purchase to rebuild the
        // view.
        desc = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[boxIdx];
        SetTitle();
        SetAsset();
        SetIconGrp();
        SetInfoPanel();
        SetBtnGrp();

        SetParticle();
    }

    void SetCashItemInfo()
    {
        // armsBoxDescItem must be set before the icon and info helpers run, because they read it
        // when called with isBilling true.
        armsBoxDescItem = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[boxIdx];
        SetCashTitle();
        SetCashIconGrp();
        SetCashInfoPanel();
        SetCashBtnGrp();
        SetCashParticle();
    }

    void SetPremiumItemInfo()
    {
        premiumDescItem = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[boxIdx];
        SetPremiumTitle();
        SetPremiumIconGrp();
        SetPremiumInfoPanel();
        SetPremiumBtnGrp();
        SetPremiumParticle();
    }

    void SetCostumeItemInfo()
    {
        // No box description is loaded on the costume path. The icon comes from the ArmsBox and
        // Costume tables, and the stats come from the costumeAbilityInfos list set in Init.
        SetCostumeTitle();
        SetCostumeIconGrp();
        SetCostumeInfoPanel();
        SetCostumeBtnGrp();
    }

    void SetTitle()
    {
        UILabel title
            = mainPanel.transform.Find("Title/Label").GetComponent<UILabel>();

        // Types 1 and 2 use the shop row's own Name. Type 0 and any other type use the box
        // description's Name.
        switch (item.Type)
        {
            case 0: //무기(박스)
                title.text = desc.Name;
            break;
            case 1: //버프
            case 2: //캐릭터
                title.text = item.Name;
            break;
            default:
                title.text = desc.Name;
                break;
        }
    }

    void SetCashTitle()
    {
        UILabel title
            = mainPanel.transform.Find("Title/Label").GetComponent<UILabel>();

        title.text = billingItem.Product_Name;
    }

    void SetPremiumTitle()
    {
        UILabel title
            = mainPanel.transform.Find("Title/Label").GetComponent<UILabel>();

        title.text = premiumItem.Product_Name;
    }

    void SetCostumeTitle()
    {
        UILabel title
            = mainPanel.transform.Find("Title/Label").GetComponent<UILabel>();

        title.text = costumeItem.Product_Name;
    }

    void SetIconGrp()
    {
        // All six groups are hidden first, and at most one is turned back on below. None is shown
        // for type 1, or for type 0 with TypeOption 1 or a value outside 0–6.
        goBoxIconGrp.SetActive(false);
        goWeaponIconGrp.SetActive(false);
        goPackageIconGrp.SetActive(false);
        goCharacterIconGrp.SetActive(false);
        goCashIconGrp.SetActive(false);
        goCostumeIconGrp.SetActive(false);

        bool isShowViewRatioBtn = false;

        switch (item.Type)
        {
            //무기(박스)
            case 0:
                // TypeOption picks the layout: 0 uses the box group, 2 and 5 the weapon group, and
                // 3, 4 and 6 the package group. Only the box and package layouts can show the
                // ratio button, and only for KO.
                if (item.TypeOption == 0)
                {
                    goBoxIconGrp.SetActive(true);
                    SetBoxItemIcon();

                    if (Global.Info.Language == "KO")
                    {
                        isShowViewRatioBtn = true;
                    }
                    else
                    {
                        isShowViewRatioBtn = false;
                    }
                }
                else if (item.TypeOption == 2 || item.TypeOption == 5)
                {
                    goWeaponIconGrp.SetActive(true);
                    SetWeaponItemIcon(false);
                    isShowViewRatioBtn = false;
                }
                else if (item.TypeOption == 3 || item.TypeOption == 4 || item.TypeOption == 6)
                {
                    goPackageIconGrp.SetActive(true);
                    SetPackageItemIcon(false);

                    if (Global.Info.Language == "KO")
                    {
                        isShowViewRatioBtn = true;
                    }
                    else
                    {
                        isShowViewRatioBtn = false;
                    }
                }
                break;
            case 1: //버프
                isShowViewRatioBtn = false;
                break;
            case 2: //캐릭터
                goCharacterIconGrp.SetActive(true);
                SetCharacterItemIcon(false);
                isShowViewRatioBtn = false;
                break;
            default:
                goBoxIconGrp.SetActive(true);
                SetBoxItemIcon();
                isShowViewRatioBtn = false;
                break;
        }

        // The handler is assigned with "=", not added, so calling this again replaces the earlier
        // delegate instead of stacking a second one.
        goViewRatio.SetActive(isShowViewRatioBtn);
        if (isShowViewRatioBtn)
        {
            Transform spIconBtn = goViewRatio.transform.Find("SPIcon");
            if (spIconBtn != null)
            {
                UIEventListener.Get(spIconBtn.gameObject).onClick = ViewRatioBtnClick;
            }
        }
    }

    void SetCashIconGrp()
    {
        goBoxIconGrp.SetActive(false);
        goWeaponIconGrp.SetActive(false);
        goPackageIconGrp.SetActive(false);
        goCharacterIconGrp.SetActive(false);
        goCashIconGrp.SetActive(false);
        goCostumeIconGrp.SetActive(false);

        bool isShowViewRatioBtn = false;

        // Same routing as SetIconGrp, but the icon helpers receive true so they read
        // armsBoxDescItem instead of desc.
        switch (armsShopItem.Type)
        {
            //무기(박스)
            case 0:
                if (armsShopItem.TypeOption == 0)
                {
                    goBoxIconGrp.SetActive(true);
                    SetBoxItemIcon();

                    if (Global.Info.Language == "KO")
                    {
                        isShowViewRatioBtn = true;
                    }
                    else
                    {
                        isShowViewRatioBtn = false;
                    }
                }
                else if (armsShopItem.TypeOption == 2 || armsShopItem.TypeOption == 5)
                {
                    goWeaponIconGrp.SetActive(true);
                    SetWeaponItemIcon(true);
                    isShowViewRatioBtn = false;
                }
                else if (armsShopItem.TypeOption == 3 || armsShopItem.TypeOption == 4 || armsShopItem.TypeOption == 6)
                {
                    goPackageIconGrp.SetActive(true);
                    SetPackageItemIcon(true);

                    if (Global.Info.Language == "KO")
                    {
                        isShowViewRatioBtn = true;
                    }
                    else
                    {
                        isShowViewRatioBtn = false;
                    }
                }
                break;
            case 1: //버프
                isShowViewRatioBtn = false;
                break;
            case 2: //캐릭터
                goCharacterIconGrp.SetActive(true);
                SetCharacterItemIcon(true);
                isShowViewRatioBtn = false;
                break;
            default:
                goBoxIconGrp.SetActive(true);
                SetBoxItemIcon();
                isShowViewRatioBtn = false;
                break;
        }

        goViewRatio.SetActive(isShowViewRatioBtn);
        if(isShowViewRatioBtn)
        {
            Transform spIconBtn = goViewRatio.transform.Find("SPIcon");
            if (spIconBtn != null)
            {
                UIEventListener.Get(spIconBtn.gameObject).onClick = ViewRatioBtnClick;
            }
        }
    }

    void SetPremiumIconGrp()
    {
        goBoxIconGrp.SetActive(false);
        goWeaponIconGrp.SetActive(false);
        goPackageIconGrp.SetActive(false);
        goCharacterIconGrp.SetActive(false);
        // The premium path always uses the cash icon group and hides the ratio button here. Init
        // may turn that button back on afterwards for specific product IDs.
        goCashIconGrp.SetActive(true);
        goCostumeIconGrp.SetActive(false);
        SetPremiumItemIcon();

        goViewRatio.SetActive(false);
    }

    void SetCostumeIconGrp()
    {
        goBoxIconGrp.SetActive(false);
        goWeaponIconGrp.SetActive(false);
        goPackageIconGrp.SetActive(false);
        goCharacterIconGrp.SetActive(false);
        goCashIconGrp.SetActive(false);
        // The costume path always uses the costume icon group and never shows the ratio button.
        goCostumeIconGrp.SetActive(true);
        SetCostumeItemIcon();

        goViewRatio.SetActive(false);
    }

    void SetAsset()
    {
        //돈 체크
        Transform costGrp = mainPanel.transform.Find("CostGrp");
        Transform costLabel = costGrp.Find("LabelGrp/Label");
        UISprite assetIcon = costGrp.Find("LabelGrp/Icon").GetComponent<UISprite>();
        UILabel asset = costLabel.GetComponent<UILabel>();

        // The table's SellType is cast directly to the ASSET enum, so its value must match an
        // ASSET member that exists in User.Assets.
        App.Enum.ASSET sellType = (App.Enum.ASSET)item.SellType;

        // DIAMOND shows the plus button and widens the background to 184 px to make room for it.
        // Raid points and every other asset hide the button and use 155 px, with different icons.
        if (sellType == App.Enum.ASSET.DIAMOND)
        {
            UISprite bgSprite = costGrp.Find("BgGrp/Bg").GetComponent<UISprite>();
            costGrp.Find("PlusBtnGrp").gameObject.SetActive(true);
            bgSprite.SetDimensions(184, 41);
            assetIcon.spriteName = "06_Popup_money_jewel";

            UILabel diaCost = goDiaCostGrp.transform.Find("Cost").GetComponent<UILabel>();
            diaCost.text = Global.Data.User.Assets[sellType].Value.ToString("n0");
        }
        else if( sellType == App.Enum.ASSET.RAID_POINT )
        {
            UISprite bgSprite = costGrp.Find("BgGrp/Bg").GetComponent<UISprite>();
            costGrp.Find("PlusBtnGrp").gameObject.SetActive(false);
            bgSprite.SetDimensions(155, 41);
            assetIcon.spriteName = "icon_Rcoin02";
        }
        else
        {
            UISprite bgSprite = costGrp.Find("BgGrp/Bg").GetComponent<UISprite>();
            costGrp.Find("PlusBtnGrp").gameObject.SetActive(false);
            bgSprite.SetDimensions(155, 41);
            assetIcon.spriteName = "icon_pcoin02";
        }

        // The header shows the user's current balance of the sell asset. The "n0" format adds
        // group separators and no decimals, so 12345 prints as 12,345 in an en-US culture.
        asset.text = Global.Data.User.Assets[sellType].Value.ToString("n0");
    }

    void SetCashAsset()
    {
        //돈 체크
        Transform costGrp = mainPanel.transform.Find("CostGrp");
        Transform costLabel = costGrp.Find("LabelGrp/Label");
        UISprite assetIcon = costGrp.Find("LabelGrp/Icon").GetComponent<UISprite>();
        UILabel asset = costLabel.GetComponent<UILabel>();
        App.Enum.ASSET sellType = (App.Enum.ASSET)armsShopItem.SellType;

        // Same sprite and size rules as SetAsset, but goDiaCostGrp is left alone because Init
        // hides it on this path.
        if (sellType == App.Enum.ASSET.DIAMOND)
        {
            UISprite bgSprite = costGrp.Find("BgGrp/Bg").GetComponent<UISprite>();
            costGrp.Find("PlusBtnGrp").gameObject.SetActive(true);
            bgSprite.SetDimensions(184, 41);
            assetIcon.spriteName = "06_Popup_money_jewel";
        }
        else if( sellType == App.Enum.ASSET.RAID_POINT )
        {
            UISprite bgSprite = costGrp.Find("BgGrp/Bg").GetComponent<UISprite>();
            costGrp.Find("PlusBtnGrp").gameObject.SetActive(false);
            bgSprite.SetDimensions(155, 41);
            assetIcon.spriteName = "icon_Rcoin02";
        }
        else
        {
            UISprite bgSprite = costGrp.Find("BgGrp/Bg").GetComponent<UISprite>();
            costGrp.Find("PlusBtnGrp").gameObject.SetActive(false);
            bgSprite.SetDimensions(155, 41);
            assetIcon.spriteName = "icon_pcoin02";
        }

        asset.text = Global.Data.User.Assets[sellType].Value.ToString("n0");
    }

    /// <summary>
    /// Fixed layout: the plus button is hidden, the background is 155 px and the icon is the one
    /// SetAsset uses for assets other than diamond and raid points. No balance text is written.
    /// </summary>
    void SetPremiumAsset()
    {
        //돈 체크
        Transform costGrp = mainPanel.transform.Find("CostGrp");
        UISprite assetIcon = costGrp.Find("LabelGrp/Icon").GetComponent<UISprite>();
        UISprite bgSprite = costGrp.Find("BgGrp/Bg").GetComponent<UISprite>();
        costGrp.Find("PlusBtnGrp").gameObject.SetActive(false);
        bgSprite.SetDimensions(155, 41);
        assetIcon.spriteName = "icon_pcoin02";
    }

    void SetBoxItemIcon()
    {
        Transform iconGrp = mainPanel.transform.Find("BoxIconGrp");
        UISprite boxSprite = iconGrp.Find("Box").GetComponent<UISprite>();
        UISprite weaponIconSprite = iconGrp.Find("WeaponIcon").GetComponent<UISprite>();
        UILabel partyBonusInfoLB = iconGrp.Find("LBPartyBonusInfo").GetComponent<UILabel>();

        // A description whose atlas path contains the common weapon atlas is drawn in the
        // WeaponIcon sprite. Any other atlas goes to the Box sprite, and the unused sprite is
        // hidden.
        if (desc.Icon_Atlas.Contains("Atlas/Common/Weapon"))
        {
            weaponIconSprite.gameObject.SetActive(true);
            boxSprite.gameObject.SetActive(false);
            weaponIconSprite.atlas = Global.Manager.UI.Data.AtlasPool.Get(desc.Icon_Atlas);
            weaponIconSprite.spriteName = desc.Icon_Sprite;
        }
        else
        {
            weaponIconSprite.gameObject.SetActive(false);
            boxSprite.gameObject.SetActive(true);
            boxSprite.atlas = Global.Manager.UI.Data.AtlasPool.Get(desc.Icon_Atlas);
            boxSprite.spriteName = desc.Icon_Sprite;
        }

        // 박스 레벨 보너스
        int partyLv = Singleton<Table.Manager>.Inst.GenData.AccountLv.PartyLv;
        partyBonusInfoLB.text = string.Empty;

        // The bonus line appears only when the party level's box level is above 1 and the
        // description opts in with BoxLvBonus equal to 1. Otherwise the label is left empty.
        if (Singleton<Table.Manager>.Inst.GenData.AccountLv[partyLv].Armsbox_Lv > 1 && desc.BoxLvBonus == 1)
        {
            // Armsbox_Desc is a fraction turned into a percent, so 0.5 becomes 50 before it is
            // printed in the colored segment.
            float bonus = Singleton<Table.Manager>.Inst.GenData.AccountLv[partyLv].Armsbox_Desc * 100f;
            // The [FFC705FF]…[-] markup is NGUI color encoding, so only the level and bonus
            // segment is tinted. Arguments {0}, {2} and {4} come from UI text keys.
            partyBonusInfoLB.text = string.Format(
                    "{0} {1} [FFC705FF]{2} {3}%[-] {4}",
                    Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_001"].Text,
                    partyLv,
                    Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_109"].Text,
                    bonus,
                    Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_110"].Text);
        }
        else
        {
            partyBonusInfoLB.text = string.Empty;
        }
    }

    void SetPackageItemIcon(bool isBilling)
    {
        // isBilling selects armsBoxDescItem on the billing path and desc on the default path. Only
        // the sprite name is changed, so the sprite keeps the atlas set in the prefab.
        Table.Sheet.ArmsBoxDesc.Item atlasItem;
        if(isBilling)
        {
            atlasItem = armsBoxDescItem;
        }
        else
        {
            atlasItem = desc;
        }

        UISprite packageSprite = goPackageIconGrp.transform.Find("Box").GetComponent<UISprite>();
        packageSprite.spriteName = atlasItem.Icon_Sprite;
    }

    void SetWeaponItemIcon(bool isBilling)
    {
        Table.Sheet.ArmsBoxDesc.Item atlasItem;
        if(isBilling)
        {
            atlasItem = armsBoxDescItem;
        }
        else
        {
            atlasItem = desc;
        }

        UISprite weaponSprite = goWeaponIconGrp.transform.Find("WeaponIcon").GetComponent<UISprite>();
        weaponSprite.spriteName = atlasItem.Icon_Sprite;
    }

    void SetCharacterItemIcon(bool isBilling)
    {
        Table.Sheet.ArmsBoxDesc.Item atlasItem;
        if(isBilling)
        {
            atlasItem = armsBoxDescItem;
        }
        else
        {
            atlasItem = desc;
        }

        UISprite charSprite = goCharacterIconGrp.transform.Find("CharIcon").GetComponent<UISprite>();
        charSprite.spriteName = atlasItem.Icon_Sprite;
    }

    void SetPremiumItemIcon()
    {
        UISprite premiumSprite = goCashIconGrp.transform.Find("Box").GetComponent<UISprite>();
        premiumSprite.atlas = Global.Manager.UI.Data.AtlasPool.Get(premiumDescItem.Icon_Atlas);
        premiumSprite.spriteName = premiumDescItem.Icon_Sprite;
    }

    void SetCostumeItemIcon()
    {
        // Takes the first box row for boxIdx and uses its first Class_Type entry as the Costume
        // key. The local costumeItem is a Costume row and hides the Billing field of the same name
        // inside this method.
        Table.Sheet.ArmsBox.Item box = Singleton<Table.Manager>.Inst.GenData.ArmBox.GetBox(boxIdx)[0];
        if( box == null ) { return; }

        Table.Sheet.Costume.Item costumeItem = Singleton<Table.Manager>.Inst.Data.pCostume.Items[box.Class_Type[0]];
        if( costumeItem == null ) { return; }

        UISprite costumeSprite = goCostumeIconGrp.transform.Find("SPMainItemIcon").GetComponent<UISprite>();
        costumeSprite.atlas = Global.Manager.UI.Data.AtlasPool.Get(costumeItem.Shop_Sale_Img_Path);
        costumeSprite.spriteName = costumeItem.Shop_Sale_Img;
    }

    void SetInfoPanel()
    {
        // The arms layout is shown and the costume layout hidden. SubInfo starts hidden, and only
        // the box branch turns it back on.
        Transform infoGrp = mainPanel.transform.Find("InfoGrp");
        GameObject goCostumeInfo = infoGrp.Find("CostumeGrp").gameObject;
        GameObject goArmsInfo = infoGrp.Find("DescGrp").gameObject;
        goArmsInfo.SetActive(true);
        goCostumeInfo.SetActive(false);

        UILabel title = infoGrp.Find("DescGrp/Title").GetComponent<UILabel>();

        //박스
        bool isBoxInfo = false;
        Transform boxInfo = infoGrp.Find("DescGrp/InBoxInfo");
        //버프
        bool isBuffInfo = false;
        Transform buffInfo = infoGrp.Find("DescGrp/BonusInfo");
        Transform subInfo = infoGrp.Find("DescGrp/SubInfo");
        subInfo.gameObject.SetActive(false);

        // Type 0 and unknown types show the box contents list, and type 2 shows the character
        // story. Type 1 sets neither flag, so neither block below runs and the title keeps
        // whatever text it already had.
        switch (item.Type)
        {
            case 0: //무기(박스)
                isBoxInfo = true;
            break;
            case 1: //버프
            break;
            case 2: //캐릭터
                isBuffInfo = true;
            break;
            default:
                isBoxInfo = true;
            break;
        }

        //박스
        if (isBoxInfo)
        {
            boxInfo.gameObject.SetActive(true);
            buffInfo.gameObject.SetActive(false);
            subInfo.gameObject.SetActive(true);

            title.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ArmShop_008"].Text;

            UILabel subInfoTxt = infoGrp.Find("DescGrp/SubInfo").GetComponent<UILabel>();
            subInfoTxt.text = desc.Total;

            // Fills up to five content slots from desc and hides the slots that are not used.
            SetBoxInInfo(boxInfo);
        }
        //버프
        if (isBuffInfo)
        {
            boxInfo.gameObject.SetActive(false);
            buffInfo.gameObject.SetActive(true);

            UILabel descriptionInfo = buffInfo.Find("LBDesc").GetComponent<UILabel>();
            string description = string.Empty;
            if (item.Type == 2)
            {
                title.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_284"].Text;
                // Char_Condition is used as the Character table key, and that character's story
                // becomes the description.
                Table.Sheet.Character.Item charItem = Singleton<Table.Manager>.Inst.Data.pCharacter.Items[item.Char_Condition];
                descriptionInfo.text = charItem.Char_Story;
            }
            else
            {
                title.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ArmShop_008"].Text;
                for (int i = 0; i < desc.ItemIcon.Count; i++)
                {
                    string went = desc.ItemDesc1[i];
                    string storyType = desc.ItemDesc2[i];
                    description = description + went + "\n" + storyType;
                }
                descriptionInfo.text = description;
            }
        }
    }

    void SetCashInfoPanel()
    {
        Transform infoGrp = mainPanel.transform.Find("InfoGrp");
        GameObject goCostumeInfo = infoGrp.Find("CostumeGrp").gameObject;
        GameObject goArmsInfo = infoGrp.Find("DescGrp").gameObject;
        goArmsInfo.SetActive(true);
        goCostumeInfo.SetActive(false);

        UILabel title = infoGrp.Find("DescGrp/Title").GetComponent<UILabel>();

        //박스
        bool isBoxInfo = false;
        Transform boxInfo = infoGrp.Find("DescGrp/InBoxInfo");
        //버프
        bool isBuffInfo = false;
        Transform buffInfo = infoGrp.Find("DescGrp/BonusInfo");
        Transform subInfo = infoGrp.Find("DescGrp/SubInfo");
        subInfo.gameObject.SetActive(false);

        // Same type routing as SetInfoPanel, but SubInfo stays hidden for boxes, and both blocks
        // use the UI_ArmShop_008 title, including character products.
        switch (armsShopItem.Type)
        {
            case 0: //무기(박스)
                isBoxInfo = true;
            break;
            case 1: //버프
            break;
            case 2: //캐릭터
                isBuffInfo = true;
            break;
            default:
                isBoxInfo = true;
            break;
        }

        //박스
        if (isBoxInfo)
        {
            boxInfo.gameObject.SetActive(true);
            buffInfo.gameObject.SetActive(false);
            title.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ArmShop_008"].Text;

            SetCashBoxInInfo(boxInfo);
        }
        //버프
        if (isBuffInfo)
        {
            boxInfo.gameObject.SetActive(false);
            buffInfo.gameObject.SetActive(true);
            title.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ArmShop_008"].Text;
            UILabel descriptionInfo = buffInfo.Find("LBDesc").GetComponent<UILabel>();
            string description = string.Empty;
            if (armsShopItem.Type == 2)
            {
                Table.Sheet.Character.Item charItem = Singleton<Table.Manager>.Inst.Data.pCharacter.Items[armsShopItem.Char_Condition];
                descriptionInfo.text = charItem.Char_Story;
            }
            else
            {
                for (int i = 0; i < armsBoxDescItem.ItemIcon.Count; i++)
                {
                    string went = armsBoxDescItem.ItemDesc1[i];
                    string storyType = armsBoxDescItem.ItemDesc2[i];
                    description = description + went + "\n" + storyType;
                }
                descriptionInfo.text = description;
            }
        }
    }

    void SetPremiumInfoPanel()
    {
        Transform infoGrp = mainPanel.transform.Find("InfoGrp");
        GameObject goCostumeInfo = infoGrp.Find("CostumeGrp").gameObject;
        GameObject goArmsInfo = infoGrp.Find("DescGrp").gameObject;
        goArmsInfo.SetActive(true);
        goCostumeInfo.SetActive(false);

        UILabel title = infoGrp.Find("DescGrp/Title").GetComponent<UILabel>();

        //박스
        Transform boxInfo = infoGrp.Find("DescGrp/InBoxInfo");
        //버프
        Transform buffInfo = infoGrp.Find("DescGrp/BonusInfo");
        Transform subInfo = infoGrp.Find("DescGrp/SubInfo");
        subInfo.gameObject.SetActive(false);

        // The premium path always uses the description layout with the billing row's Description
        // text, never the box contents list.
        boxInfo.gameObject.SetActive(false);
        buffInfo.gameObject.SetActive(true);
        title.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ArmShop_008"].Text;

        UILabel descriptionInfo = buffInfo.Find("LBDesc").GetComponent<UILabel>();
        descriptionInfo.text = premiumItem.Description;
    }

    void SetCostumeInfoPanel()
    {
        Transform infoGrp = mainPanel.transform.Find("InfoGrp");
        GameObject goCostumeInfo = infoGrp.Find("CostumeGrp").gameObject;
        GameObject goArmsInfo = infoGrp.Find("DescGrp").gameObject;
        goArmsInfo.SetActive(false);
        goCostumeInfo.SetActive(true);

        // Stat slots are filled from costumeAbilityInfos by index, and extra slots get a blank
        // entry. With 4 slots and 2 abilities, slots 0 and 1 show stats and slots 2 and 3 show
        // "-". Abilities beyond the slot count are not shown.
        if (statList != null)
        {
            for (int i = 0; i < statList.Count; i++)
            {
                if (costumeAbilityInfos.Count > i)
                {
                    SetStat(statList[i], costumeAbilityInfos[i].Target, costumeAbilityInfos[i].Type, (Core.BigInt.BigInteger)costumeAbilityInfos[i].Parameter, false);
                }
                else//빈칸
                {
                    SetStat(statList[i], 0, 0, (Core.BigInt.BigInteger)0, true);
                }
            }
        }
    }

    /// <summary>
    /// For a blank slot the title stays empty and the value is "-". Otherwise the name comes from
    /// StatsName by target and stat, and the value is formatted by GetStatsString with the WEAPON
    /// unit type.
    /// </summary>
    void SetStat( GameObject go, int target, int type, Core.BigInt.BigInteger statValue, bool isEmpty )
    {
        string title = string.Empty;
        string value = string.Empty;
        if(isEmpty)
        {
            value = "-";
        }
        else
        {
            title = Global.Manager.UI.Data.StatsName[(App.Enum.STAT_TARGET)target][(App.Enum.STATS)type];
            value = Global.Manager.UI.Data.GetStatsString(
                (App.Enum.STAT_TARGET)target, (App.Enum.STATS)type, App.UI.Data.STATS_UNIT_TYPE.WEAPON, statValue, false);
        }

        //top
        //자리배치가 바뀌어서, 기존대로 top에 명칭을 넣어줍니다.
        UILabel staff = go.transform.Find("title").GetComponent<UILabel>();
        // The title is passed through UIText, so StatsName entries are used as UI text keys.
        staff.text = Global.Manager.UI.Util.UIText( title );

        //올라가야되는 수치
        UILabel statsValue = go.transform.Find("statValue").GetComponent<UILabel>();
        statsValue.text = value;
    }

    void SetBg()
    {
    }

    /// <summary>
    /// Builds the default-path buttons. Every purchase group is hidden first, and then the sell
    /// type decides what is shown: 2 shows a buy or can't-buy gem button based on the discounted
    /// price; 8 and 100 show the cash button with the store's localized price. The close and
    /// diamond-charge handlers are bound in every case.
    /// </summary>
    void SetBtnGrp()
    {
        Transform btnGrp = mainPanel.transform.Find("BtnGrp");

        // 닫기 버튼
        Transform closeBtn = btnGrp.Find("CloseBtn");

        Transform buyGemBtnGrp = btnGrp.Find("BuyGemBtnGrp");
        buyGemBtnGrp.gameObject.SetActive(false);

        //다이아 구매 버튼
        Transform buyGemBtn = buyGemBtnGrp.Find("BuyGemBtn");

        Transform cantBuyGemBtnGrp = btnGrp.Find("CantBuyGemBtnGrp");
        //다이아 구매 불가
        Transform cantBuyGemBtn = cantBuyGemBtnGrp.Find("CantBuyGemBtn");
        cantBuyGemBtnGrp.gameObject.SetActive(false);

        //현금 상품 구매
        Transform buyCashBtnGrp = btnGrp.Find("BuyCashBtnGrp");
        Transform buyCashBtn = buyCashBtnGrp.Find("BuyCashBtn");
        buyCashBtnGrp.gameObject.SetActive(false);

        //현금 구매 불가 버튼
        Transform cantBuyCashBtnGrp = btnGrp.Find("CantBuyCashBtnGrp");
        cantBuyCashBtnGrp.gameObject.SetActive(false);

        if (item.SellType == 2)
        {
            buyGemBtnGrp.gameObject.SetActive(true);
            cantBuyGemBtnGrp.gameObject.SetActive(false);

            //구매비용

            App.Enum.ASSET assetType = (App.Enum.ASSET)item.SellType;

            Core.BigInt.BigInteger myAsset = Global.Data.User.Assets[assetType].Value;
            // The base price comes from the user's ShopBoxMap for this shop index. An active
            // sudden event can lower it below.
            int price = Global.Data.User.ShopBoxMap.GetBuyPrice(item.Index);

            float calcPrice = 0;
            int intCalcPrice = 0;
            //가격
            if( Global.Info.SuddenEvents != null )
            {
                // saleRatio is a percentage off. For example, price 1000 with ratio 30 gives 1000
                // × 0.70 = 700; a ratio of 0 or less keeps the full price.
                int saleRatio
                    = Global.Info.SuddenEvents.GetSaleRatio(
                        App.Enum.SUDDEN_EVENT_SALE_CATEGORY.ARMS_SHOP,
                        App.Enum.SUDDEN_EVENT_PRICE_TYPE.DIAMOND,
                        item.Index);

                if(saleRatio > 0)
                {
                    calcPrice = price * ((100 - saleRatio) / 100f );
                }
                else
                {
                    calcPrice = price;
                }
            }
            else
            {
                calcPrice = price;
            }
            // The cast truncates toward zero: 999 at 15 percent off is 849.15, which is shown and
            // compared as 849.
            intCalcPrice = (int)calcPrice;


            // Affordability uses the same truncated price that the label shows. The buy button is
            // enabled only when the balance covers that exact figure.
            if (myAsset >= (Core.BigInt.BigInteger)intCalcPrice)
            {
                buyGemBtnGrp.gameObject.SetActive(true);

                UILabel Title = buyGemBtnGrp.Find("Title").GetComponent<UILabel>();
                Title.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ArmShop_004"].Text;

                UILabel cost = buyGemBtn.Find("LabelGrp/Label").GetComponent<UILabel>();
                cost.text = intCalcPrice.ToString("n0");

                UISprite assetIcon = buyGemBtn.Find("LabelGrp/Icon").GetComponent<UISprite>();
                if (assetType == ASSET.DIAMOND)
                {
                    assetIcon.spriteName = "06_Popup_money_jewel";
                }
                else
                {
                    assetIcon.spriteName = "06_Popup_money_soul";
                }

                UIEventListener.Get(buyGemBtn.gameObject).onClick = ClickBuyGemItem;
            }
            else
            {
                buyGemBtnGrp.gameObject.SetActive(false);
                cantBuyGemBtnGrp.gameObject.SetActive(true);

                UILabel Title = cantBuyGemBtnGrp.Find("Title").GetComponent<UILabel>();
                Title.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ArmShop_004"].Text;

                UILabel cost = cantBuyGemBtn.Find("LabelGrp/Label").GetComponent<UILabel>();
                cost.text = intCalcPrice.ToString("n0");

                UISprite assetIcon = cantBuyGemBtn.Find("LabelGrp/Icon").GetComponent<UISprite>();
                if (assetType == ASSET.DIAMOND)
                {
                    assetIcon.spriteName = "06_Popup_money_jewel";
                }
                else
                {
                    assetIcon.spriteName = "06_Popup_money_soul";
                }

                // Clearing the handler on the hidden buy button stops a handler bound during an
                // earlier affordable state from firing.
                UIEventListener.Get(buyGemBtn.gameObject).onClick = null;
            }
        }
        else if (item.SellType == 8)
        {
            buyCashBtnGrp.gameObject.SetActive(true);

            UILabel Title = buyCashBtnGrp.Find("Title").GetComponent<UILabel>();
            Title.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ArmShop_004"].Text;

            UILabel cost = buyCashBtn.Find("LabelGrp/Label").GetComponent<UILabel>();
            lbBillingCost = buyCashBtn.Find("LabelGrp/Label").GetComponent<UILabel>();

            // Cash products keep their billing key in Price. This local billingItem hides the
            // field of the same name. If the row is missing, the cost label keeps its current text
            // but the click handler is still bound.
            Table.Sheet.Billing.Item billingItem = Singleton<Table.Manager>.Inst.Data.pBilling.Items[item.Price];
            if (billingItem != null)
            {
                string storeProductCode = Singleton<Platform.DradevoPlatform>.Inst.GetStoreProductCode(billingItem);

                // Meta holds store metadata keyed by store product code. Until it has an entry for
                // this product, the label shows "Unknown" rather than a table price.
                if (Platform.IAPBase.Meta.ContainsKey(storeProductCode))
                {
                    Platform.IAPBase.IAPDesc iapDesc = Platform.IAPBase.Meta[storeProductCode];
                    cost.text = iapDesc.localizedPrice;
                }
                else
                {
                    cost.text = "Unknown";
                }
            }

            UIEventListener.Get(buyCashBtn.gameObject).onClick = ClickBuyCashItem;
        }
        else if (item.SellType == 100)
        {
            buyCashBtnGrp.gameObject.SetActive(true);

            UILabel Title = buyCashBtnGrp.Find("Title").GetComponent<UILabel>();
            Title.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ArmShop_004"].Text;

            UILabel cost = buyCashBtn.Find("LabelGrp/Label").GetComponent<UILabel>();
            lbBillingCost = buyCashBtn.Find("LabelGrp/Label").GetComponent<UILabel>();

            Table.Sheet.Billing.Item billingItem = Singleton<Table.Manager>.Inst.Data.pBilling.Items[item.Price];
            if (billingItem != null)
            {
                string storeProductCode = Singleton<Platform.DradevoPlatform>.Inst.GetStoreProductCode(billingItem);

                if (Platform.IAPBase.Meta.ContainsKey(storeProductCode))
                {
                    Platform.IAPBase.IAPDesc iapDesc = Platform.IAPBase.Meta[storeProductCode];
                    cost.text = iapDesc.localizedPrice;
                }
                else
                {
                    cost.text = "Unknown";
                }
            }

            UIEventListener.Get(buyCashBtn.gameObject).onClick = ClickBuyPremiumItem;
        }

        //닫기 버튼
        UIEventListener.Get(closeBtn.gameObject).onClick = ClickCloseBtn;

        //다이아 충전
        UIEventListener.Get(diaPlusBtn).onClick = DiaPlusBtnClick;
    }

    /// <summary>
    /// Billing path: the gem groups are always hidden and the cash group is shown, priced from the
    /// store metadata for the billingItem field. SetCharCondition may later swap this group for the
    /// can't-buy group.
    /// </summary>
    void SetCashBtnGrp()
    {
        Transform btnGrp = mainPanel.transform.Find("BtnGrp");

        // 닫기 버튼
        Transform closeBtn = btnGrp.Find("CloseBtn");

        Transform buyGemBtnGrp = btnGrp.Find("BuyGemBtnGrp");
        buyGemBtnGrp.gameObject.SetActive(false);

        Transform cantBuyGemBtnGrp = btnGrp.Find("CantBuyGemBtnGrp");
        cantBuyGemBtnGrp.gameObject.SetActive(false);

        //현금 상품 구매
        Transform buyCashBtnGrp = btnGrp.Find("BuyCashBtnGrp");
        Transform buyCashBtn = buyCashBtnGrp.Find("BuyCashBtn");
        buyCashBtnGrp.gameObject.SetActive(false);

        buyCashBtnGrp.gameObject.SetActive(true);

        UILabel Title = buyCashBtnGrp.Find("Title").GetComponent<UILabel>();
        Title.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ArmShop_004"].Text;

        UILabel cost = buyCashBtn.Find("LabelGrp/Label").GetComponent<UILabel>();
        lbBillingCost = buyCashBtn.Find("LabelGrp/Label").GetComponent<UILabel>();

        string storeProductCode = Singleton<Platform.DradevoPlatform>.Inst.GetStoreProductCode(billingItem);

        if (Platform.IAPBase.Meta.ContainsKey(storeProductCode))
        {
            Platform.IAPBase.IAPDesc iapDesc = Platform.IAPBase.Meta[storeProductCode];
            cost.text = iapDesc.localizedPrice;
        }
        else
        {
            cost.text = "Unknown";
        }

        UIEventListener.Get(buyCashBtn.gameObject).onClick = ClickBuyCashItem;

        //닫기 버튼
        UIEventListener.Get(closeBtn.gameObject).onClick = ClickCloseBtn;

        //다이아 충전
        UIEventListener.Get(diaPlusBtn).onClick = DiaPlusBtnClick;
    }

    void SetPremiumBtnGrp()
    {
        Transform btnGrp = mainPanel.transform.Find("BtnGrp");

        // 닫기 버튼
        Transform closeBtn = btnGrp.Find("CloseBtn");

        Transform buyGemBtnGrp = btnGrp.Find("BuyGemBtnGrp");
        buyGemBtnGrp.gameObject.SetActive(false);

        Transform cantBuyGemBtnGrp = btnGrp.Find("CantBuyGemBtnGrp");
        cantBuyGemBtnGrp.gameObject.SetActive(false);

        //현금 상품 구매
        Transform buyCashBtnGrp = btnGrp.Find("BuyCashBtnGrp");
        Transform buyCashBtn = buyCashBtnGrp.Find("BuyCashBtn");
        buyCashBtnGrp.gameObject.SetActive(false);

        buyCashBtnGrp.gameObject.SetActive(true);

        UILabel Title = buyCashBtnGrp.Find("Title").GetComponent<UILabel>();
        Title.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ArmShop_004"].Text;

        UILabel cost = buyCashBtn.Find("LabelGrp/Label").GetComponent<UILabel>();
        lbBillingCost = buyCashBtn.Find("LabelGrp/Label").GetComponent<UILabel>();

        // Same layout as SetCashBtnGrp, but the store code and click handler come from
        // premiumItem.
        string storeProductCode = Singleton<Platform.DradevoPlatform>.Inst.GetStoreProductCode(premiumItem);

        if (Platform.IAPBase.Meta.ContainsKey(storeProductCode))
        {
            Platform.IAPBase.IAPDesc iapDesc = Platform.IAPBase.Meta[storeProductCode];
            cost.text = iapDesc.localizedPrice;
        }
        else
        {
            cost.text = "Unknown";
        }

        UIEventListener.Get(buyCashBtn.gameObject).onClick = ClickBuyPremiumItem;

        //닫기 버튼
        UIEventListener.Get(closeBtn.gameObject).onClick = ClickCloseBtn;

        //다이아 충전
        UIEventListener.Get(diaPlusBtn).onClick = DiaPlusBtnClick;
    }


    void SetCostumeBtnGrp()
    {
        Transform btnGrp = mainPanel.transform.Find("BtnGrp");

        // 닫기 버튼
        Transform closeBtn = btnGrp.Find("CloseBtn");

        Transform buyGemBtnGrp = btnGrp.Find("BuyGemBtnGrp");
        buyGemBtnGrp.gameObject.SetActive(false);

        Transform cantBuyGemBtnGrp = btnGrp.Find("CantBuyGemBtnGrp");
        cantBuyGemBtnGrp.gameObject.SetActive(false);

        //현금 상품 구매
        Transform buyCashBtnGrp = btnGrp.Find("BuyCashBtnGrp");
        Transform buyCashBtn = buyCashBtnGrp.Find("BuyCashBtn");
        buyCashBtnGrp.gameObject.SetActive(false);

        buyCashBtnGrp.gameObject.SetActive(true);

        UILabel Title = buyCashBtnGrp.Find("Title").GetComponent<UILabel>();
        Title.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ArmShop_004"].Text;

        UILabel cost = buyCashBtn.Find("LabelGrp/Label").GetComponent<UILabel>();
        lbBillingCost = buyCashBtn.Find("LabelGrp/Label").GetComponent<UILabel>();

        // Same layout as SetCashBtnGrp, priced from costumeItem and bound to the costume purchase
        // handler.
        string storeProductCode = Singleton<Platform.DradevoPlatform>.Inst.GetStoreProductCode(costumeItem);

        if (Platform.IAPBase.Meta.ContainsKey(storeProductCode))
        {
            Platform.IAPBase.IAPDesc iapDesc = Platform.IAPBase.Meta[storeProductCode];
            cost.text = iapDesc.localizedPrice;
        }
        else
        {
            cost.text = "Unknown";
        }

        UIEventListener.Get(buyCashBtn.gameObject).onClick = ClickBuyCostumeItem;

        //닫기 버튼
        UIEventListener.Get(closeBtn.gameObject).onClick = ClickCloseBtn;

        //다이아 충전
        UIEventListener.Get(diaPlusBtn).onClick = DiaPlusBtnClick;
    }

    /// <summary>
    /// The prefab has five slots named "1" to "5". Entries fill slots in order and the second loop
    /// hides the rest: 3 entries fill slots 1–3 and hide 4 and 5. ItemAtlas, ItemDesc1 and
    /// ItemDesc2 must be at least as long as ItemIcon, which sets the count.
    /// </summary>
    void SetBoxInInfo(Transform boxInfo)
    {
        int i = 0;
        for (; i < desc.ItemIcon.Count; i++)
        {
            string atlas = desc.ItemAtlas[i];
            string icon = desc.ItemIcon[i];
            string went = desc.ItemDesc1[i];
            string storyType = desc.ItemDesc2[i];

            // Child names are 1-based, so index 0 maps to slot "1".
            Transform infoPanel = boxInfo.Find((i + 1).ToString());

            UISprite itemIcon = infoPanel.Find("Icon").GetComponent<UISprite>();
            UILabel info = infoPanel.Find("Label").GetComponent<UILabel>();

            itemIcon.atlas = Global.Manager.UI.Data.AtlasPool.Get(atlas);
            itemIcon.spriteName = icon;
            info.text = went + "\n" + storyType;

            infoPanel.gameObject.SetActive(true);
        }
        for (; i < 5; i++)
        {
            Transform infoPanel = boxInfo.Find((i + 1).ToString());
            infoPanel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same slot filling as SetBoxInInfo, but it reads armsBoxDescItem.
    /// </summary>
    void SetCashBoxInInfo(Transform boxInfo)
    {
        int i = 0;
        for (; i < armsBoxDescItem.ItemIcon.Count; i++)
        {
            string atlas = armsBoxDescItem.ItemAtlas[i];
            string icon = armsBoxDescItem.ItemIcon[i];
            string went = armsBoxDescItem.ItemDesc1[i];
            string storyType = armsBoxDescItem.ItemDesc2[i];

            Transform infoPanel = boxInfo.Find((i + 1).ToString());

            UISprite itemIcon = infoPanel.Find("Icon").GetComponent<UISprite>();
            UILabel info = infoPanel.Find("Label").GetComponent<UILabel>();

            itemIcon.atlas = Global.Manager.UI.Data.AtlasPool.Get(atlas);
            itemIcon.spriteName = icon;
            info.text = went + "\n" + storyType;

            infoPanel.gameObject.SetActive(true);
        }
        for (; i < 5; i++)
        {
            Transform infoPanel = boxInfo.Find((i + 1).ToString());
            infoPanel.gameObject.SetActive(false);
        }
    }
    #endregion UI

    #region Logic

    // 젬 구매 버튼
    void ClickBuyGemItem(GameObject go)
    {
        // The request carries only the shop index. The result arrives in BuyBoxResp.
        App.Net.ShopBuyBox.Req req = new App.Net.ShopBuyBox.Req();
        req.idx = item.Index;

        App.UI.UIApiList.ShopBuyBox api = new App.UI.UIApiList.ShopBuyBox();
        api.Req(req, BuyBoxResp);
    }

    protected void BuyBoxResp(App.Net.ShopBuyBox.Ack ack)
    {
        // A null ack ends here, which leaves the panel open and applies nothing.
        if (ack == null) { return; }

        App.Net.RewardList reward = ack.rewardList;

        Global.Box.Arms.ApplyRewardList(reward);

        App.Enum.ASSET assetType = (App.Enum.ASSET)item.SellType;
        // The balance is replaced with the value from the ack rather than being reduced locally,
        // so the client total follows the server's figure.
        Global.Data.User.Assets[assetType].SetCost(ack.asset.value);

        // The logged price is read again from ShopBoxMap, without the sudden-event discount that
        // SetBtnGrp applied.
        int price = Global.Data.User.ShopBoxMap.GetBuyPrice(item.Index);
        SetCharacterDiaLog(reward, price);


        if (reward != null)
        {
            // Type 3 products play the purchase particle effect instead of opening the box result
            // panel. SetParticle builds effects only for type 3, which is the case this branch
            // handles.
            if (item.Type != 3)
            {
                //Panel.BoxOpenPanel 일부 렉으로 인해 파라미터 추가
                Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.BOX_OPEN_PANEL, new object[] { reward, boxIdx, item });

                // In tutorial mode the flag and the hint are cleared, and the tutorial advances
                // with 6 as its argument.
                if (bIsTutorial == true)
                {
                    bIsTutorial = false;
                    Transform btnGrp = mainPanel.transform.Find("BtnGrp");
                    Transform buyGemBtnGrp = btnGrp.Find("BuyGemBtnGrp");

                    Transform buyGemBtn = buyGemBtnGrp.Find("BuyGemBtn");
                    buyGemBtn.transform.Find("TutorialBuyClick").gameObject.SetActive(false);

                    Global.Manager.UI.Panel.TutorialNextScene(6, true);
                    EndPanel();
                }
            }
            else
            {
                for (int i = 0; i < effects.Count; i++)
                {
                    effects[i].Play();
                }
            }

            // SetInfo rebuilds the default-path UI so titles, balances and buttons reflect the new
            // state. SetParticle's null guard stops it from adding a second effect.
            Global.Manager.UI.Panel.ForceRefrashWeapon();
            SetInfo();
        }

        // The panel closes even when the reward list is null, and the weapon shop and its
        // character icons are refreshed afterwards.
        EndPanel();

        // Panel.WeaponShopPanel
        Global.Manager.UI.Panel.RefreshWeaponShop();
        Global.Manager.UI.Panel.RefreshWeaponShopCharIcon();
    }

    void DiaPlusBtnClick(GameObject go)
    {
        // Closes every sub panel before opening the shop panel with argument 2.
        Global.Manager.UI.Panel.CloseAllSubPanel();
        Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.SHOP_PANEL, new object[] { (int)2 });
    }

    void ViewRatioBtnClick(GameObject go)
    {
        // The URL is stored as UI text under key UI_ETC_274, so it can differ per language.
        Application.OpenURL( Global.Manager.UI.Util.UIText("UI_ETC_274"));
    }

    void ViewRatioPremiumBtnClick(GameObject go)
    {
        Application.OpenURL(Global.Manager.UI.Util.UIText("UI_ETC_274"));
    }

    void SetParticle()
    {
        // The null check makes this a one-time build per panel instance, even though SetInfo can
        // run again after each purchase.
        if(effects != null)
        {
            return;
        }

        if (item.Type != 3)
        {
            return;
        }

        // Loads the effect prefab as a child of GOBuyEff and collects the ParticleSystem of each
        // direct child, in child order.
        effects = new List<ParticleSystem>();
        GameObject goEff = mainPanel.transform.Find("BoxIconGrp/GOBuyEff").gameObject;
        Transform effPar = NGUITools.AddChild(goEff, Global.Manager.Resource.LoadUiResource("Effect/eff_UI_trans", true)).transform;
        effPar.name = "BuyEffect";

        for (int i = 0, size = effPar.childCount; i < size; i++)
        {
            effects.Add(effPar.GetChild(i).GetComponent<ParticleSystem>());
        }
    }

    void SetCashParticle()
    {
        if (effects != null)
        {
            return;
        }

        // Same one-time build as SetParticle, but it tests armsShopItem for type 3.
        if (armsShopItem.Type != 3)
        {
            return;
        }

        effects = new List<ParticleSystem>();
        GameObject goEff = mainPanel.transform.Find("BoxIconGrp/GOBuyEff").gameObject;
        Transform effPar = NGUITools.AddChild(goEff, Global.Manager.Resource.LoadUiResource("Effect/eff_UI_trans", true)).transform;
        effPar.name = "BuyEffect";

        for (int i = 0, size = effPar.childCount; i < size; i++)
        {
            effects.Add(effPar.GetChild(i).GetComponent<ParticleSystem>());
        }
    }

    void SetPremiumParticle()
    {
        // Unlike the other two builders, this has no type check, so the premium path always builds
        // the effect once.
        if (effects != null)
        {
            return;
        }

        effects = new List<ParticleSystem>();
        GameObject goEff = mainPanel.transform.Find("BoxIconGrp/GOBuyEff").gameObject;
        Transform effPar = NGUITools.AddChild(goEff, Global.Manager.Resource.LoadUiResource("Effect/eff_UI_trans", true)).transform;
        effPar.name = "BuyEffect";

        for (int i = 0, size = effPar.childCount; i < size; i++)
        {
            effects.Add(effPar.GetChild(i).GetComponent<ParticleSystem>());
        }
    }

    #region cash
    /// <summary>
    /// Checks run in this order: an expired sale shows the failure popup; a missing character
    /// condition or uninitialized billing returns without feedback; only then is the connecting
    /// panel shown and the purchase started. The billing row is looked up from armsShopItem.Price,
    /// not taken from the billingItem field.
    /// </summary>
    void ClickBuyCashItem(GameObject go)
    {
        try
        {
            Table.Sheet.Billing.Item billingItem = Singleton<Table.Manager>.Inst.Data.pBilling.Items[armsShopItem.Price];

            if (billingItem != null)
            {
                if (!CheckPeriod(billingItem))
                {
                    ShowPurchaseFailPopup();
                    return;
                }

                if (!bEnableCash)
                {
                    return;
                }

                if (!Singleton<Platform.DradevoPlatform>.Inst.CheckBillingInitialize())
                {
                    return;
                }

                // The connecting panel is opened before Purchase starts, and BuyItemIAPResp closes
                // it in its finally block.
                Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.CONNECTING_PANEL);

                Global.Data.User.Purchase(billingItem.ProductID, BuyItemIAPResp);
            }
        }
        catch (Exception e)
        {
            // Exceptions are logged and swallowed, so a failed click leaves the panel open.
            AppLogger.OnException(e, false);
        }
    }

    void ClickBuyPremiumItem(GameObject go)
    {
        try
        {
            // Same check order as ClickBuyCashItem, plus a block on buying a buff the user already
            // holds.
            if (premiumItem != null)
            {
                if (!CheckPeriod(premiumItem))
                {
                    ShowPurchaseFailPopup();
                    return;
                }

                if (!bEnableCash)
                {
                    return;
                }

                if (!Singleton<Platform.DradevoPlatform>.Inst.CheckBillingInitialize())
                {
                    return;
                }

                //최신 후원버프를 가지고 있다면 구매시 구매불가 함으로 처리하여 구매 못하게 함.
                if (premiumItem.ProductID == 223)   //최신 후원 버프
                {
                    bool check = Global.Data.User.CheckShopBuff(App.Enum.SHOP_BUFF.HELER_SKILL_MAX_GAUGE);
                    if(check)
                    {
                        Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[]
                        { Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText("UI_ETC_302") });
                        return;
                    }
                }
                else if(premiumItem.ProductID == 224)
                {
                    bool check = Global.Data.User.CheckShopBuff(App.Enum.SHOP_BUFF.AUTO_FEVER);
                    if (check)
                    {
                        Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[]
                        { Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText("UI_ETC_303") });
                        return;
                    }
                }

                // Once the buff checks pass, the purchase runs the same way as the cash path.
                Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.CONNECTING_PANEL);

                Global.Data.User.Purchase(
                    premiumItem.ProductID,
                    BuyItemIAPResp);
            }
        }
        catch (Exception e)
        {
            AppLogger.OnException(e, false);
        }
    }

    void ClickBuyCostumeItem(GameObject go)
    {
        try
        {
            // Same check order as ClickBuyCashItem, using the costumeItem billing row passed to
            // Init.
            if (costumeItem != null)
            {
                if (!CheckPeriod(costumeItem))
                {
                    ShowPurchaseFailPopup();
                    return;
                }

                if (!bEnableCash)
                {
                    return;
                }

                if (!Singleton<Platform.DradevoPlatform>.Inst.CheckBillingInitialize())
                {
                    return;
                }

                Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.CONNECTING_PANEL);

                Global.Data.User.Purchase(
                    costumeItem.ProductID,
                    BuyItemIAPResp);
            }
        }
        catch (Exception e)
        {
            AppLogger.OnException(e, false);
        }
    }

    /// <summary>
    /// IfErrorThrowException turns an error result into an exception, which the catch block logs.
    /// The finally block still closes the connecting panel and this panel and refreshes the shops,
    /// so the popup closes on success and on failure.
    /// </summary>
    private void BuyItemIAPResp(string result, string reply, App.Net.ReqBase reqBase)
    {
        try
        {
            AppLogger.Debug("BuyItemInfoPanel.BuyItemIAPResp. result:{0}, reply:{1}", result, reply);

            Singleton<App.Net.ApiTrans>.Inst.IfErrorThrowException(result);

            // The reply is decoded as IapEndProcess.Ack, and its rewardList feeds both the
            // character log and ApplyRewardList.
            App.Net.IapEndProcess.Ack ack = NJson.Decode<App.Net.IapEndProcess.Ack>(reply);

            App.Net.RewardList reward = ack.rewardList;

            if (ack.iap != null)
            {
                // The IAP history entry for this product ID is replaced by the newest record.
                Global.Data.User.IAPHistory[ack.iap.ProuctId] = ack.iap;
            }

            SetCharacterCashLog(reward, ack);

            // Rewards are applied to local data before the path-specific reward panels are chosen
            // below.
            Global.Box.Arms.ApplyRewardList(reward);

            // Extra reward display exists only for 8 and 100. On path 200 the rewards are applied
            // above and no further panel is opened here.
            if( nItemSellType == 8 )
            {
                ReleaseCashItemReward(reward);
            }
            else if (nItemSellType == 100)
            {
                ReleasePremiumItemReward(reward);
            }
        }
        catch (Exception e)
        {
            AppLogger.OnException(e, false);
        }
        finally
        {
            // The connecting panel is ended only when it is active, so a failure before ShowPanel
            // leaves nothing to close.
            if (Global.Manager.UI.Panel.IsActive(App.Enum.UI_PANEL.CONNECTING_PANEL))
            {
                GameObject connectingPanel = Global.Manager.UI.Panel.LoadPanel(App.Enum.UI_PANEL.CONNECTING_PANEL);
                connectingPanel.GetComponent<SubBasePanel>().EndPanel();
            }

            EndPanel();

            if (nItemSellType == 8)
            {
                // Panel.CashShopPanel
                Global.Manager.UI.Panel.RefreshWeaponShop();
            }
            else if (nItemSellType == 100)
            {
                // Panel.CashShopPanel
                Global.Manager.UI.Panel.RefreshPremiumShop();
            }

            // Panel.PromotionShopPanel
            Global.Manager.UI.Panel.RefreshPromotionShop();

            // Panel.PromotionSalePanel
            Global.Manager.UI.Panel.RefreshPromotionSaleList();
        }
    }

    //요력석
    void ReleaseCashItemReward(App.Net.RewardList retRewardList)
    {
        // GoodsType 2 with a non-null reward list opens the box result panel with the box key and
        // then turns off IsShowIapPopUp.
        if( billingItem.GoodsType == 2 &&
            retRewardList != null )
        {
            //Panel.BoxOpenPanel
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.BOX_OPEN_PANEL, new object[] { retRewardList, billingItem.ArmsBoxID });
            Global.Info.IsShowIapPopUp = false;
            Global.Manager.UI.Panel.ForceRefrashWeapon();
        }

        //광고제거 요력석 구매시 게임 타임스케일을 2배로 변경
        if (Singleton<Table.Manager>.Inst.GenData.PeriodIap.ContainsKey(billingItem.ProductID) &&
            Global.Manager.Battle.Now.TimeScale <= Singleton<TableConst>.Instance.Game_Speed_2)
        {
            // Products listed in PeriodIap raise the time scale to Game_Speed_2 only when it is at
            // or below that value, so a higher speed already set is kept. The main panel's speed
            // display and timer are refreshed when that panel is open.
            Global.Manager.Battle.Now.TimeScale = Singleton<TableConst>.Instance.Game_Speed_2;
            if (Global.Manager.UI.Panel.IsActive(App.Enum.UI_PANEL.MAIN_PANEL))
            {
                MainPanel mainPanel = (MainPanel)Global.Manager.UI.Panel.Control[App.Enum.UI_PANEL.MAIN_PANEL];
                mainPanel.SetGameSpdData();
                mainPanel.ProcessGameSpdTimer();
            }
        }
    }

    //프리미엄 패키지
    void ReleasePremiumItemReward(App.Net.RewardList retRewardList)
    {
        // Uses the first box row for the product. EventType 17 to 20 each show their own message
        // popup and return, which skips the box panel, the speed change and the refund popup
        // below.
        Table.Sheet.ArmsBox.Item premiumBox = Singleton<Table.Manager>.Inst.GenData.ArmBox.GetBox(premiumItem.ArmsBoxID)[0];
        if (premiumBox.EventType == 17)
        {
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[]
                { Global.Manager.UI.Util.UIText("UI_ETC_252"), Global.Manager.UI.Util.UIText("UI_ETC_254") });
            return;
        }
        else if (premiumBox.EventType == 18)
        {
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[]
                { Global.Manager.UI.Util.UIText("UI_ETC_253"), Global.Manager.UI.Util.UIText("UI_ETC_255") });
            return;
        }
        else if (premiumBox.EventType == 19)
        {
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[]
                { Global.Manager.UI.Util.UIText("Product_Name_236"), Global.Manager.UI.Util.UIText("Product_Description_236") });
            return;
        }
        else if (premiumBox.EventType == 20)
        {
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[]
                { Global.Manager.UI.Util.UIText("Product_Name_237"), Global.Manager.UI.Util.UIText("Product_Description_237") });
            return;
        }
        else if (premiumItem.GoodsType == 2 &&
            retRewardList != null)
        {
            //Panel.BoxOpenPanel
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.BOX_OPEN_PANEL, new object[] { retRewardList, premiumItem.ArmsBoxID });
            Global.Info.IsShowIapPopUp = false;
            Global.Manager.UI.Panel.ForceRefrashWeapon();
        }

        //광고제거 요력석 구매시 게임 타임스케일을 2배로 변경
        if (Singleton<Table.Manager>.Inst.GenData.PeriodIap.ContainsKey(premiumItem.ProductID) &&
            Global.Manager.Battle.Now.TimeScale <= Singleton<TableConst>.Instance.Game_Speed_2)
        {
            // Same time scale rule as ReleaseCashItemReward, keyed by the premium product's ID.
            Global.Manager.Battle.Now.TimeScale = Singleton<TableConst>.Instance.Game_Speed_2;
            if (Global.Manager.UI.Panel.IsActive(App.Enum.UI_PANEL.MAIN_PANEL))
            {
                MainPanel mainPanel = (MainPanel)Global.Manager.UI.Panel.Control[App.Enum.UI_PANEL.MAIN_PANEL];
                mainPanel.SetGameSpdData();
                mainPanel.ProcessGameSpdTimer();
            }
        }

        //현질 상품 중 버프류는, 재화 보상을 받을 수 있다.
        //현재는 전체 보유 재화에 적용한 재화 보유량을 표시하는 팝업을 띄웁니다.
        if (premiumItem.GoodsType == 4 ) 
        {
            // Six message slots are keyed by RefundAsset._i values 1, 2, 3, 4, 7 and 8. A slot
            // with no matching entry stays an empty string in the message.
            string str_1 = string.Empty;
            string str_2 = string.Empty;
            string str_3 = string.Empty;
            string str_4 = string.Empty;
            string str_7 = string.Empty;
            string str_8 = string.Empty;

            for (int i = 0; i < retRewardList.Count; i++)
            {
                App.Net.RewardItem rewardItem = retRewardList[i];

                if ( rewardItem.type == 16 )
                {
                    // Reward type 16 carries a JSON-encoded RefundAsset. Its _i picks the slot and
                    // its diamond value is the amount shown.
                    App.Net.RefundAsset refund_item = NJson.Decode<App.Net.RefundAsset>(rewardItem._result);

                    if (rewardItem._result != null)
                    {
                        switch (refund_item._i)
                        {
                            case 1:
                                str_1 = refund_item.diamond.ToString();
                                break;
                            case 2:
                                str_2 = refund_item.diamond.ToString();
                                break;
                            case 3:
                                str_3 = refund_item.diamond.ToString();
                                break;
                            case 4:
                                str_4 = refund_item.diamond.ToString();
                                break;
                            case 7:
                                str_7 = refund_item.diamond.ToString();
                                break;
                            case 8:
                                str_8 = refund_item.diamond.ToString();
                                break;

                        }
                    }

                    // Every type 16 entry updates the local shop buff with _i, _l, _t and _c,
                    // including entries whose _i has no message slot.
                    Global.Data.User.UpgradeShopBuff(refund_item._i, refund_item._l, refund_item._t, refund_item._c);
                }
            }

            // Arguments map in order: {0} is _i 1, {1} is 2, {2} is 3, {3} is 4, {4} is 7 and {5}
            // is 8.
            string message = string.Format(Global.Manager.UI.Util.UIText("UI_ETC_250"), str_1, str_2, str_3, str_4, str_7, str_8);

            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[]
            { Global.Manager.UI.Util.UIText("UI_ETC_249"), message });
        }
    }

    /// <summary>
    /// Sale_period 0 never sells and 1 always sells. 2 sells only inside the inclusive range from
    /// Sale_Start to Sale_End, compared with local time. Any other value falls through to true. For
    /// example, with period 2 and a start date of tomorrow, compareStart is positive and the method
    /// returns false.
    /// </summary>
    public bool CheckSalePeriod(Table.Sheet.Billing.Item item)
    {
        //기간
        switch (item.Sale_period)
        {
            case 0:
                return false;
            case 1:
                return true;
            case 2: //제한
                System.DateTime startDate = Convert.ToDateTime(item.Sale_Start);
                System.DateTime limgDate = Convert.ToDateTime(item.Sale_End);

                //현재 지역시간
                System.DateTime localNow = Global.Utils.ToLocalTime();

                int compareStart = DateTime.Compare(startDate, localNow);
                int compareEnd = DateTime.Compare(limgDate, localNow);

                // 판매시작 시간이 현재 시간보다 늦다면 판매하지 않음.
                // 판매종료 시간이 현재 시간보다 이전이면 판매하지 않음.
                if (compareStart > 0 || compareEnd < 0)
                {
                    return false;
                }
                break;
        }
        // 위에 조건에 벗어 났다면 팔음.
        return true;
    }

    public override void ClickCloseBtn(GameObject go)
    {
        // In tutorial mode, closing hides the hint and advances the tutorial with 4 as its
        // argument before the panel ends.
        if (bIsTutorial == true)
        {
            bIsTutorial = false;
            Transform btnGrp = mainPanel.transform.Find("BtnGrp");
            Transform buyGemBtnGrp = btnGrp.Find("BuyGemBtnGrp");

            Transform buyGemBtn = buyGemBtnGrp.Find("BuyGemBtn");
            buyGemBtn.transform.Find("TutorialBuyClick").gameObject.SetActive(false);

            Global.Manager.UI.Panel.TutorialNextScene(4, true);
        }

        EndPanel();
    }

    /// <summary>
    /// Logs each CHARACTER reward with 1 and the product's table price, found through the IAP
    /// record's product ID. Other reward types are ignored.
    /// </summary>
    void SetCharacterCashLog(App.Net.RewardList rewardList, App.Net.IapEndProcess.Ack ack)
    {
        for (int i = 0; i < rewardList.Count; ++i)
        {
            App.Net.RewardItem retItem = rewardList[i];
            App.Enum.REWARD_TYPE retType = (App.Enum.REWARD_TYPE)retItem.type;
            switch (retType)
            {
                case App.Enum.REWARD_TYPE.CHARACTER:
                    {
                        Table.Sheet.Billing.Item billingItem = Singleton<Table.Manager>.Inst.Data.pBilling.Items[ack.iap.ProuctId];
                        Global.GLog_AddCharacter(retItem.value, 1, billingItem.Product_Price);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Same logging for gem purchases, with 2 and the price that BuyBoxResp passes in.
    /// </summary>
    void SetCharacterDiaLog(App.Net.RewardList rewardList, int value)
    {
        for (int i = 0; i < rewardList.Count; ++i)
        {
            App.Net.RewardItem retItem = rewardList[i];
            App.Enum.REWARD_TYPE retType = (App.Enum.REWARD_TYPE)retItem.type;
            switch (retType)
            {
                case App.Enum.REWARD_TYPE.CHARACTER:
                    {
                        Global.GLog_AddCharacter(retItem.value, 2, value);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the billing row for the current path every second and writes the days, hours, minutes
    /// and seconds left into the UI_ETC_314 format. For example, 1 day 2 h 3 min 4 s left passes 1,
    /// 2, 3, 4.
    /// </summary>
    IEnumerator CheckTimer()
    {
        while (true)
        {
            try
            {
                Table.Sheet.Billing.Item billingItem;

                // The label is looked up on every tick rather than cached once.
                GameObject goTimer = mainPanel.transform.Find("InfoGrp/Time").gameObject;
                UILabel lbTimer = goTimer.GetComponent<UILabel>();

                if (nItemSellType == 8)
                {
                    billingItem = this.billingItem;
                }
                else if (nItemSellType == 100)
                {
                    billingItem = this.premiumItem;
                }
                else if (nItemSellType == 200)
                {
                    billingItem = this.costumeItem;
                }
                else
                {
                    billingItem = null;
                }

                // break leaves the loop and ends the coroutine. The default path has no billing
                // row, so its timer is hidden on the first tick.
                if (billingItem == null || billingItem.Sale_End == string.Empty)
                {
                    goTimer.SetActive(false);
                    break;
                }

                DateTime endTime = Convert.ToDateTime(billingItem.Sale_End);
                DateTime nowTime = Global.Utils.GlobalTime;
                TimeSpan t = endTime - nowTime;

                if ((float)t.TotalSeconds > 0)
                {
                    goTimer.SetActive(true);
                    lbTimer.text = string.Format(
                        Global.Manager.UI.Util.UIText("UI_ETC_314"), t.Days, t.Hours, t.Minutes, t.Seconds);
                }
                else
                {
                    // Once the end time is reached, the label shows all zeros a single time and
                    // the coroutine stops.
                    goTimer.SetActive(true);
                    lbTimer.text = string.Format(
                        Global.Manager.UI.Util.UIText("UI_ETC_314"), 0, 0, 0, 0);
                    break;
                }
            }
            catch (Exception ex)
            {
                // An exception is logged and the loop keeps going, so the next tick tries again
                // one second later.
                AppLogger.OnException(ex, false);
            }
            yield return new WaitForSeconds(1f);
        }
        yield break;
    }

    /// <summary>
    /// Writes the sale title into both the cash buy and cash can't-buy group titles, so whichever
    /// group is visible shows it. 1 formats UI_ETC_315 with 1; 2 to 4 format keys 316 to 318 with
    /// 1, 0, 1. Other values clear only the can't-buy title and leave the buy title as the button
    /// builder set it.
    /// </summary>
    void SetSaleType(int saleType)
    {
        Transform btnGrp = mainPanel.transform.Find("BtnGrp");
        //현금 구매 불가 버튼
        Transform cantBuyCashBtnGrp = btnGrp.Find("CantBuyCashBtnGrp");
        Transform buyCashBtnGrp = btnGrp.Find("BuyCashBtnGrp");

        UILabel cantBuyGemTitle = cantBuyCashBtnGrp.Find("Title").GetComponent<UILabel>();
        UILabel buyGemTitle = buyCashBtnGrp.Find("Title").GetComponent<UILabel>();

        switch (saleType)
        {
            case 1:
                cantBuyGemTitle.text = string.Format(Global.Manager.UI.Util.UIText("UI_ETC_315"), 1);
                buyGemTitle.text = string.Format(Global.Manager.UI.Util.UIText("UI_ETC_315"), 1);
                break;
            case 2:
                cantBuyGemTitle.text = string.Format(Global.Manager.UI.Util.UIText("UI_ETC_316"), 1, 0, 1);
                buyGemTitle.text = string.Format(Global.Manager.UI.Util.UIText("UI_ETC_316"), 1, 0, 1);
                break;
            case 3:
                cantBuyGemTitle.text = string.Format(Global.Manager.UI.Util.UIText("UI_ETC_317"), 1, 0, 1);
                buyGemTitle.text = string.Format(Global.Manager.UI.Util.UIText("UI_ETC_317"), 1, 0, 1);
                break;
            case 4:
                cantBuyGemTitle.text = string.Format(Global.Manager.UI.Util.UIText("UI_ETC_318"), 1, 0, 1);
                buyGemTitle.text = string.Format(Global.Manager.UI.Util.UIText("UI_ETC_318"), 1, 0, 1);
                break;
            default:
                cantBuyGemTitle.text = string.Empty;
                break;
        }
    }

    /// <summary>
    /// Condition_Char_1 lists UnitType values separated by commas. Each one that maps to a
    /// character the user does not own is named in the condition text. If any is missing, the
    /// can't-buy group replaces the buy group and bEnableCash becomes false. "0", an empty value or
    /// no billing row means there is no condition.
    /// </summary>
    void SetCharCondition()
    {
        Table.Sheet.Billing.Item billingItem;

        UILabel charCondDesc = goCharConditionGrp.transform.Find("LBDesc").GetComponent<UILabel>();

        Transform btnGrp = mainPanel.transform.Find("BtnGrp");
        Transform cantBuyCashBtnGrp = btnGrp.Find("CantBuyCashBtnGrp");
        Transform cantBuyCashBtn = cantBuyCashBtnGrp.Find("CantBuyCashBtn");
        Transform buyCashBtnGrp = btnGrp.Find("BuyCashBtnGrp");
        Transform buyCashBtn = buyCashBtnGrp.Find("BuyCashBtn");

        if( nItemSellType == 8 )
        {
            billingItem = this.billingItem;
        }
        else if( nItemSellType == 100 )
        {
            billingItem = this.premiumItem;
        }
        else if( nItemSellType == 200 )
        {
            billingItem = this.costumeItem;
        }
        else
        {
            billingItem = null;
        }

        if (billingItem == null || billingItem.Condition_Char_1 == "0" || billingItem.Condition_Char_1 == string.Empty)
        {
            cantBuyCashBtnGrp.gameObject.SetActive(false);
            goCharConditionGrp.SetActive(false);
            return;
        }

        // Builds a map from UnitType to character key. Dictionary.Add throws if two characters
        // share a UnitType, so UnitType must be unique in the Character table.
        Dictionary<int, int> unitTypeData = new Dictionary<int, int>();
        Dictionary<int, Table.Sheet.Character.Item> charTable = Singleton<Table.Manager>.Inst.Data.pCharacter.Items;
        foreach (KeyValuePair<int, Table.Sheet.Character.Item> pair in charTable)
        {
            unitTypeData.Add(pair.Value.UnitType, pair.Key);
        }

        // For example, "3,5" splits into "3" and "5"; if the user lacks both characters, the text
        // lists both names.
        string[] shopChar = billingItem.Condition_Char_1.Split(',');
        string noHaveChar = string.Empty;
        foreach (string stringType in shopChar)
        {
            int unitType;
            bool isIntType = int.TryParse(stringType, out unitType);

            // An entry that fails to parse becomes 0 through TryParse. Entries with no matching
            // UnitType, and characters the user already owns, are skipped.
            if (unitTypeData.ContainsKey(unitType) && !Global.Manager.UI.Data.Unit[unitTypeData[unitType]].isHave)
            {
                noHaveChar = noHaveChar + GetCharText(unitTypeData[unitType]) + ", ";
            }
        }

        if( noHaveChar != string.Empty )
        {
            // Drops the trailing ", ", so "A, B, " becomes "A, B".
            noHaveChar = noHaveChar.Substring(0, noHaveChar.Length - 2);

            goCharConditionGrp.SetActive(true);

            charCondDesc.text = string.Format(Global.Manager.UI.Util.UIText("UI_ETC_320"), noHaveChar);

            cantBuyCashBtnGrp.gameObject.SetActive(true);
            buyCashBtnGrp.gameObject.SetActive(false);

            UILabel cost1 = buyCashBtn.Find("LabelGrp/Label").GetComponent<UILabel>();
            UILabel cost2 = cantBuyCashBtn.Find("LabelGrp/Label").GetComponent<UILabel>();
            // The can't-buy button copies the price from the buy button, so both show the same
            // store price.
            cost2.text = cost1.text;
            bEnableCash = false;
        }
        else
        {
            goCharConditionGrp.SetActive(false);
            cantBuyCashBtnGrp.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Maps character keys 1001 to 1009 to their name text keys. Any other key returns an empty
    /// string.
    /// </summary>
    string GetCharText(int charIdx)
    {
        switch (charIdx)
        {
            case 1001: return Global.Manager.UI.Util.UIText("Char_Name_0001_1");
            case 1002: return Global.Manager.UI.Util.UIText("Char_Name_0002_1");
            case 1003: return Global.Manager.UI.Util.UIText("Char_Name_0003_1");
            case 1004: return Global.Manager.UI.Util.UIText("Char_Name_0004_1");
            case 1005: return Global.Manager.UI.Util.UIText("Char_Name_0005_1");
            case 1006: return Global.Manager.UI.Util.UIText("Char_Name_0006_1");
            case 1007: return Global.Manager.UI.Util.UIText("Char_Name_0007_1");
            case 1008: return Global.Manager.UI.Util.UIText("Char_Name_0008_1");
            case 1009: return Global.Manager.UI.Util.UIText("Char_Name_0009_1");
            default: return string.Empty;
        }
    }

    bool CheckPeriod(Table.Sheet.Billing.Item item)
    {
        // An empty Sale_End means the sale has no end. Otherwise the sale is open only while
        // Sale_End is strictly after GlobalTime, the same clock that CheckTimer counts down
        // against, so the countdown reaching zero and this check agree.
        if (item.Sale_End == string.Empty)
        {
            return true;
        }

        DateTime endTime = Convert.ToDateTime(item.Sale_End);
        DateTime nowTime = Global.Utils.GlobalTime;
        TimeSpan t = endTime - nowTime;

        if ((float)t.TotalSeconds > 0)
        {
            return true;
        }

        return false;
    }

    void ShowPurchaseFailPopup()
    {
        // The action closes this panel and refreshes the promotion shop when the action popup runs
        // it.
        Action action = ()=>
        {
            EndPanel();
            Global.Manager.UI.Panel.RefreshPromotionShop();
        };

        Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.ACTION_POPUP_PANEL, new object[]
        {
            Global.Manager.UI.Util.UIText("UI_ETC_312"),
            Global.Manager.UI.Util.UIText("UI_ETC_313"), action
        });
    }

    /// <summary>
    /// A non-zero Sale_Value shows the sale mark with the value as a percent, so 30 becomes "30%".
    /// The mark is hidden first, so the default path and zero values show nothing.
    /// </summary>
    void SetSaleIcon()
    {
        Table.Sheet.Billing.Item billingItem;

        Transform infoGrp = mainPanel.transform.Find("InfoGrp");
        GameObject goCostumeInfo = infoGrp.Find("SPSale").gameObject;

        if (nItemSellType == 8)
        {
            billingItem = this.billingItem;
        }
        else if (nItemSellType == 100)
        {
            billingItem = this.premiumItem;
        }
        else if(nItemSellType == 200)
        {
            billingItem = this.costumeItem;
        }
        else
        {
            billingItem = null;
        }

        goCostumeInfo.SetActive(false);

        if (billingItem == null)
        {
            return;
        }

        if (billingItem.Sale_Value != 0)
        {
            goCostumeInfo.SetActive(true);

            UILabel label = goCostumeInfo.transform.Find("Label").GetComponent<UILabel>();
            label.text = billingItem.Sale_Value + "%";
        }
    }

    void SetBonusIcon()
    {
        Table.Sheet.Billing.Item billingItem;

        Transform infoGrp = mainPanel.transform.Find("InfoGrp");
        GameObject goCostumeInfo = infoGrp.Find("BonusGrp").gameObject;

        if (nItemSellType == 8)
        {
            billingItem = this.billingItem;
        }
        else if (nItemSellType == 100)
        {
            billingItem = this.premiumItem;
        }
        else if (nItemSellType == 200)
        {
            billingItem = this.costumeItem;
        }
        else
        {
            billingItem = null;
        }

        // The bonus mark is hidden first. Only Sale_Icon_Type 5 or 6 turns it on, and the default
        // path never does.
        goCostumeInfo.SetActive(false);

        if (billingItem == null)
        {
            return;
        }

        if (billingItem.Sale_Icon_Type == 5 ||
            billingItem.Sale_Icon_Type == 6)
        {
            goCostumeInfo.SetActive(true);
        }
    }

    // 튜토리얼 관련 클릭 
    public void AttachWeaponBuyItemClick(GameObject goAttach)
    {
        // Turns on tutorial mode, which changes what ClickCloseBtn and BuyBoxResp do. It then
        // shows the hint under the gem buy button and attaches goAttach to that hint through
        // SetChild.
        bIsTutorial = true;

        Transform AppendButtonGrp = mainPanel.transform.Find("BtnGrp");
        Transform goldBoxBuyBtnGrp = AppendButtonGrp.Find("BuyGemBtnGrp");

        Transform goldBoxBuyBtn = goldBoxBuyBtnGrp.Find("BuyGemBtn");
        goldBoxBuyBtn.transform.Find("TutorialBuyClick").gameObject.SetActive(true);

        Global.Manager.UI.Util.SetChild(goldBoxBuyBtn.transform.Find("TutorialBuyClick").gameObject, goAttach, -1);
    }

    #endregion cash
    #endregion Logic
}
