/*
 * Drives one cell of the weapon shop list. Given an ArmsShop table row, it shows at most one of
 * four child groups (box, character, package, costume) and fills that group's title, icon, price
 * and buttons from table data, user assets, purchase history and store metadata. Init(parent,
 * item) caches child lookups and calls SetData, which switches the active group and then calls the
 * matching Set*Item method. Those methods wire click handlers that open info panels or start store
 * purchases. The handlers read the row, boxIdx and costumeTableInfo left by the last SetData, and
 * BuyItemIAPResp finishes each store purchase by refreshing the parent list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using App;
using App.Net;
using App.Enum;
using App.UI;

using Core;
using Core.Utils;
using Core.BigInt;

using static Global;

using Table;

using Platform;

public class WeaponShopItem : MonoBehaviour 
{
	/// <summary>
	/// Only SetObjectGroup and SetClose switch these four roots; SetObjectGroup turns on at most
	/// one of them per row.
	/// </summary>
	public GameObject goBoxItem;
	public GameObject goCharacterItem;
	public GameObject goPackageItem;
	public GameObject goCostumeItem;

	/// <summary>
	/// Maps child names to nodes under each group. They are built once, on the first data Init, and
	/// reused when the cell is re-initialised with another row. Lookups such as
	/// nodesPackage["LBPackageDesc"] use the Dictionary indexer, so a renamed child throws
	/// KeyNotFoundException.
	/// </summary>
	Dictionary<string, UnityNode>	nodesChar = null;
	Dictionary<string, UnityNode>	nodesPackage = null;
	Dictionary<string, UnityNode>	nodesCostume = null;
	WeaponShopList					parent = null;
	/// <summary>
	/// Copy of item.BoxID. It keys the ArmsBoxDesc and ArmBox lookups and is passed to the box-open
	/// panel.
	/// </summary>
	int								boxIdx = 0;
	Table.Sheet.ArmsShop.Item		item = null;
	/// <summary>
	/// Only SetCostumeItem sets this and only CostumeRewardBtnClick reads it, so the reward click
	/// depends on a costume row having been drawn first.
	/// </summary>
	Table.Sheet.Costume.Item		costumeTableInfo = null;
	/// <summary>
	/// True while the tutorial marker on the box buy button is shown; it makes ClickBoxBuyBtn
	/// advance the tutorial.
	/// </summary>
	bool							bIsTutorial	= false;


	/// <summary>
	/// Empty-slot form: drops the row and hides every group, so any later SetData returns at once.
	/// </summary>
	public void Init(WeaponShopList parent)
	{
		this.parent = parent;
		this.item = null;
		this.boxIdx = 0;
		SetClose();
	}
	public void Init(WeaponShopList parent, Table.Sheet.ArmsShop.Item item)
	{ 
		// Lookups are built lazily here rather than in the empty-slot Init, so a cell only ever
		// used empty never walks its children.
		if (nodesChar == null)
			nodesChar = Global.Manager.UI.Util.GetAllChild(goCharacterItem.transform);	
		if (nodesPackage == null)
			nodesPackage = Global.Manager.UI.Util.GetAllChild(goPackageItem.transform);
		if (nodesCostume == null)
			nodesCostume = Global.Manager.UI.Util.GetAllChild(goCostumeItem.transform);
		
		this.parent = parent;
		this.item = item;
		// boxIdx must be set before SetData, because every Set*Item method receives it.
		this.boxIdx = item.BoxID;

		SetData();
    }

	private void SetClose()
	{
		goBoxItem.SetActive(false);
		goCharacterItem.SetActive(false);
		goPackageItem.SetActive(false);
		goCostumeItem.SetActive(false);
	}
	/// <summary>
	/// Re-reads prices, user assets and IAP history on each call, so calling it again redraws the
	/// cell with current values.
	/// </summary>
	public void SetData()
	{
		// an empty slot of the list (Init(parent)) stays closed
		if (item == null)
			return;

		//타입 설정
		SetObjectGroup(item.Type);
			
		// Filler by Type: 0 with TypeOption 0 fills the box group; 0 with TypeOption 2–6 fills the
		// package group; 2 fills character and 4 fills costume. Values outside 0–4 fill the box
		// group. Types 1 and 3, and Type 0 with any other TypeOption, fill nothing.
		switch(item.Type)
		{
			case 0:	//상자
				{
					if (item.TypeOption == 0)
					{
						SetBoxItem(boxIdx);
					}
					else if (item.TypeOption == 2 || item.TypeOption == 3 || 
						item.TypeOption == 4 || item.TypeOption == 5 || item.TypeOption == 6)
					{
						SetPackageItem(boxIdx);
					}
				}
				break;
			case 1: //장비
				{
				}
				break;
			case 2: //캐릭터
				{
					SetCharacterItem(boxIdx);
				}
				break;
			case 3: //펫
				{
				}
				break;
			case 4: //의상
				{
					SetCostumeItem(boxIdx);
				}
				break;
			default:
				{
					SetBoxItem(boxIdx);
				}
				break;		
		}
	}
    
	/// <summary>
	/// Must stay in step with the SetData switch. For Type 1, or Type 0 with a TypeOption outside 0
	/// and 2–6, no SetActive runs, so the groups keep whatever state the previous row left.
	/// </summary>
	private void SetObjectGroup(int nType)
	{        
		switch(nType)
		{
			case 0:	//상자
				{
					if (item.TypeOption == 0)
					{
						goBoxItem.SetActive(true);
						goCharacterItem.SetActive(false);
						goPackageItem.SetActive(false);
						goCostumeItem.SetActive (false);
					}
					else if (item.TypeOption == 2 || item.TypeOption == 3 || 
						item.TypeOption == 4 || item.TypeOption == 5 || item.TypeOption == 6)
					{
						goBoxItem.SetActive(false);
						goCharacterItem.SetActive(false);
						goPackageItem.SetActive(true);
						goCostumeItem.SetActive (false);
					}
				}
				break;
			case 1: //장비
				{
				}
				break;
			case 2: //캐릭터
				{
					goBoxItem.SetActive(false);
					goCharacterItem.SetActive(true);
					goPackageItem.SetActive(false);
					goCostumeItem.SetActive(false);
				}
				break;
			case 3: //펫
				{
					goBoxItem.SetActive(false);
					goCharacterItem.SetActive(false);
					goPackageItem.SetActive(false);
					goCostumeItem.SetActive(false);
				}
				break;
			case 4: //의상
				{
					goBoxItem.SetActive(false);
					goCharacterItem.SetActive(false);	
					goPackageItem.SetActive (false);
					goCostumeItem.SetActive(true);
				}
				break;
			default:
				{
					goBoxItem.SetActive(false);
					goCharacterItem.SetActive(false);
					goPackageItem.SetActive(false);	
					goCostumeItem.SetActive(false);
				}
				break;
		}
	}	

	//상자
	private void SetBoxItem(int boxIdx)
    {
		// Children are found by path on every call, so the box group's hierarchy names must match
		// these strings exactly, or Find returns null and the next access throws.
		UILabel lbTitle = goBoxItem.transform.Find("Title").GetComponent<UILabel>();
	
        UISprite itemSprite = goBoxItem.transform.Find("ItemBoxGrp/BoxIcon").GetComponent<UISprite>();
        UISprite weaponSprite = goBoxItem.transform.Find("ItemBoxGrp/WeaponIcon").GetComponent<UISprite>();
		Transform trBtnGrp = goBoxItem.transform.Find("BoxBuyBtnGrp");
        GameObject goOnSaleBtnGrp = trBtnGrp.Find("OnSaleBtnGrp").gameObject;
        GameObject goInfoBtnGrp = trBtnGrp.Find("InfoBtnGrp").gameObject;
		GameObject goBuyBtnGrp = goOnSaleBtnGrp.transform.Find("BuyBtnGrp").gameObject;
		GameObject goCantBuyBtnGrp = trBtnGrp.Find("CantBuyBtnGrp").gameObject;
        UISprite spSale = goBoxItem.transform.Find("ItemBoxGrp/SPSale").GetComponent<UISprite>();
        UILabel lbSale = goBoxItem.transform.Find("ItemBoxGrp/LBSale").GetComponent<UILabel>();

		// ArmsBoxDesc supplies the name and icon. Only the box icon is shown; the weapon icon
		// sprite is hidden for box rows.
		Table.Sheet.ArmsBoxDesc.Item item = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[boxIdx];
        lbTitle.text = item.Name;
        itemSprite.gameObject.SetActive(true);
        weaponSprite.gameObject.SetActive(false);
        itemSprite.atlas = Global.Manager.UI.Data.AtlasPool.Get(item.Icon_Atlas);
        itemSprite.spriteName = item.Icon_Sprite;

        // The shop row is fetched again by BoxID through GetShopInfo, which returns the first row
        // with that BoxID.
        Table.Sheet.ArmsShop.Item ArmsShopItem = GetShopInfo(boxIdx);
        
        float fPrice = 0.0f;
        int nPrice = 0;
        if (Global.Info.SuddenEvents != null)
        {
            // The sale ratio is a whole percentage for this shop row's Index. When the ratio is
            // zero or less, or no event info exists, the full price is used and the sale badge is
            // hidden.
            int nSaleRatio = Global.Info.SuddenEvents.GetSaleRatio(SUDDEN_EVENT_SALE_CATEGORY.ARMS_SHOP, SUDDEN_EVENT_PRICE_TYPE.DIAMOND, ArmsShopItem.Index);
            if (nSaleRatio > 0)
            {
                // Example: Price 300 with ratio 20 gives 300 × 80 / 100 = 240. Price 99 with ratio
                // 15 gives 84.15, and the int cast below truncates it to 84.
                fPrice = ArmsShopItem.Price * ((float)(100 - nSaleRatio) / 100.0f);
                spSale.gameObject.SetActive(true);
                lbSale.gameObject.SetActive(true);
                lbSale.text = nSaleRatio.ToString() + "%";
            }
            else
            {
                fPrice = ArmsShopItem.Price;
                spSale.gameObject.SetActive(false);
                lbSale.gameObject.SetActive(false);
            }
        }
        else
        {
            fPrice = ArmsShopItem.Price;
            spSale.gameObject.SetActive(false);
            lbSale.gameObject.SetActive(false);
        }
        nPrice = (int)fPrice;

        // Affordability compares the user asset picked by casting SellType to ASSET against the
        // discounted price. The "n0" format prints group separators, for example 1,200.
        if (Global.Data.User.Assets[(ASSET)ArmsShopItem.SellType].Value >= nPrice)
        {
            goOnSaleBtnGrp.transform.Find("Title").GetComponent<UILabel>().text = Global.Manager.UI.Util.UIText("UI_ArmShop_004");
            goBuyBtnGrp.transform.Find("Label").GetComponent<UILabel>().text = nPrice.ToString("n0");
            goOnSaleBtnGrp.SetActive(true);
            goCantBuyBtnGrp.SetActive(false);
            UIEventListener.Get(goBuyBtnGrp).onClick = ClickBoxBuyBtn;
        }
        else
        {
			goCantBuyBtnGrp.transform.Find("Title").GetComponent<UILabel>().text = Global.Manager.UI.Util.UIText("UI_ArmShop_013");
			goCantBuyBtnGrp.transform.Find("Label").GetComponent<UILabel>().text = nPrice.ToString("n0");
            goOnSaleBtnGrp.SetActive(false);
            goCantBuyBtnGrp.SetActive(true);
            // notenough...
        }	
		// The info button opens the same buy-info panel as the buy button, whether or not the user
		// can afford the item.
		UIEventListener.Get(goInfoBtnGrp).onClick = ClickBoxBuyBtn;
    }
	
	
	//캐릭터
	private void SetCharacterItem(int boxIdx)
    {
		UILabel lbTitle = goCharacterItem.transform.Find("Title").GetComponent<UILabel>();	
		lbTitle.text = item.Name;

		// The icon comes from the ArmsBoxDesc row for the box, while the title and description
		// come from the shop row itself.
		Table.Sheet.ArmsBoxDesc.Item ArmsItem = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[boxIdx];
        int nConditionIdx = item.Char_Condition;

        nodesChar["SPCharSellIcon"].Sprite.spriteName = ArmsItem.Icon_Sprite;
        nodesChar["LBCharSellDesc"].Label.text = item.Desc;

		// 구매에 대한 버튼 처리
		GameObject goBtnGrp = goCharacterItem.transform.Find("CharBuyBtnGrp").gameObject;
        GameObject goOnSaleBtnGrp = goBtnGrp.transform.Find("OnSaleBtnGrp").gameObject;
        GameObject goBuyBtnGrp = goOnSaleBtnGrp.transform.Find("BuyBtnGrp").gameObject;
		GameObject goCantBuyBtnGrp = goBtnGrp.transform.Find("CantBuyBtnGrp").gameObject;

		ASSET eAssetType = (ASSET)item.SellType;
		App.Data.Asset pAssetItem = Global.Data.User.Assets[eAssetType];
		BigInteger bigGemCount = pAssetItem.Value;

		// The character price comes from ShopBoxMap.GetBuyPrice by shop Index rather than from
		// item.Price. The int price is compared against the BigInteger asset value.
		int nPrice = Global.Data.User.ShopBoxMap.GetBuyPrice(item.Index);
		if (bigGemCount >= nPrice)
		{
            goOnSaleBtnGrp.SetActive(true);
            goCantBuyBtnGrp.SetActive(false);

			UILabel lbPrice = goBuyBtnGrp.transform.Find("Label").GetComponent<UILabel>();
			lbPrice.text = nPrice.ToString("n0");

			UIEventListener.Get(goBuyBtnGrp).onClick = ClickGemCharacterInfo;
		}
		else
		{
            goOnSaleBtnGrp.SetActive(false);
            goCantBuyBtnGrp.SetActive(true);

			UILabel lbPrice = goCantBuyBtnGrp.transform.Find("Label").GetComponent<UILabel>();
			lbPrice.text = nPrice.ToString("n0");

			// Cleared so that a cell reused from an affordable row no longer opens the info panel
			// from its hidden buy button.
			UIEventListener.Get(goBuyBtnGrp).onClick = null;
		}
	}

	//보석패키지
	private void SetPackageItem(int boxIdx)
    {
        // Both layout variants are hidden first, so only the one chosen by TypeOption below ends
        // up visible.
        nodesPackage["GOWeaponPackageGrp"].GameObject.SetActive(false);
        nodesPackage["GOBoxPackageGrp"].GameObject.SetActive(false);

		UILabel lbTitle = goPackageItem.transform.Find("Title").GetComponent<UILabel>();	
		lbTitle.text = item.Name;

        nodesPackage["GOPackageDesc"].GameObject.SetActive(true);

        Table.Sheet.ArmsBoxDesc.Item ArmsItem = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[boxIdx];

        string strDesc = string.Empty;
        // Each entry adds desc1, a newline and desc2, with no separator between entries. For
        // example, entries ("A","B") and ("C","D") give "A\nBC\nD".
        for (int nIdx = 0; nIdx < ArmsItem.ItemIcon.Count; ++nIdx)
        {
            string desc1 = ArmsItem.ItemDesc1[nIdx];
            string desc2 = ArmsItem.ItemDesc2[nIdx];
            
            // Entries with an empty desc1 are skipped whole, so a desc2 is never shown on its own.
            if (desc1 != string.Empty)
                strDesc += desc1 + "\n" + desc2;
        }
        nodesPackage["LBPackageDesc"].Label.text = strDesc;

        // TypeOption 2 or 5 uses the weapon-package layout, and 3, 4 or 6 uses the box-package
        // layout. Both set the same ArmsBoxDesc icon sprite.
        if (item.TypeOption == 2 || item.TypeOption == 5)
        {
            nodesPackage["GOWeaponPackageGrp"].transform.gameObject.SetActive(true);
            nodesPackage["SPMainItemIcon_WeaponPackage"].transform.GetComponent<UISprite>().spriteName = ArmsItem.Icon_Sprite;
        }
        else if(item.TypeOption == 3 || item.TypeOption == 4 || item.TypeOption == 6)
        {
            nodesPackage["GOBoxPackageGrp"].transform.gameObject.SetActive(true);
            nodesPackage["SPMainItemIcon_BoxPackage"].transform.GetComponent<UISprite>().spriteName = ArmsItem.Icon_Sprite;
        }

        SetPackagePrice();
    }

    //보석과 캐쉬에 대한 가격 설정
    private void SetPackagePrice()
    {

        // 구매에 대한 버튼 처리
        GameObject goBtnGrp = goPackageItem.transform.Find("PackageBuyBtnGrp").gameObject;
        GameObject goGemBtn = goBtnGrp.transform.Find("BuyGemGrp").gameObject;
        GameObject goGemBtnGrp = goGemBtn.transform.Find("BuyGemBtnGrp").gameObject;
        GameObject goRealMoneyBtn = goBtnGrp.transform.Find("BuyCashGrp").gameObject;
        GameObject goRealMoneyBtnGrp = goRealMoneyBtn.transform.Find("BuyCashBtnGrp").gameObject;
        GameObject goReward = goBtnGrp.transform.Find("RewadBtnGrp").gameObject;

		// SellType 2 uses the in-game price from GetBuyPrice, and both the group background and
		// the button open the info panel. SellType 8 is priced through the billing table. For
		// other values, none of the three button groups is toggled.
		if (item.SellType == 2)
        {
            goGemBtn.SetActive(true);
            goRealMoneyBtn.SetActive(false);
            goReward.SetActive(false);

			UILabel lbPrice = goGemBtnGrp.transform.Find("Label").GetComponent<UILabel>();
			int nPrice = Global.Data.User.ShopBoxMap.GetBuyPrice(item.Index);
			lbPrice.text = nPrice.ToString("n0");

            UIEventListener.Get(nodesPackage["GOPackageBtnGrp"].GameObject).onClick = ClickGemPackageInfo;
            UIEventListener.Get(goGemBtnGrp).onClick = ClickGemPackageInfo;
		}
		else if (item.SellType == 8)
		{
            goGemBtn.SetActive(false);

			UILabel lbPrice = goRealMoneyBtnGrp.transform.Find("Label").GetComponent<UILabel>();
            // For this sell type, item.Price is used as the key into the billing table, not as an
            // amount.
            Table.Sheet.Billing.Item billingItem = Singleton<Table.Manager>.Inst.Data.pBilling.Items[item.Price];

			if (null != billingItem)
			{
                // When the history entry for this product has State 2, the reward button replaces
                // the buy button and the background click is removed.
                if (Global.Data.User.IAPHistory.ContainsKey(billingItem.ProductID) &&
                    Global.Data.User.IAPHistory[billingItem.ProductID].State == 2)
                {
                    goRealMoneyBtn.SetActive(false);
                    goReward.SetActive(true);

                    UIEventListener.Get(nodesPackage["GOPackageBtnGrp"].GameObject).onClick = null;
                    UIEventListener.Get(goReward).onClick = ClickRewardItem;
                }
                else
                {
                    goRealMoneyBtn.SetActive(true);
                    goReward.SetActive(false);

                    // The billing row is turned into a store product code to look up IAPBase.Meta.
                    // If that metadata is absent, the label reads "Unknown", but the buy handlers
                    // are still wired.
                    string strProduct = Singleton<DradevoPlatform>.Inst.GetStoreProductCode(billingItem);
                    if (IAPBase.Meta.ContainsKey(strProduct))
                    {
                        IAPBase.IAPDesc desc = IAPBase.Meta[strProduct];
                        lbPrice.text = desc.localizedPrice;
                    }
                    else
                    {
                        lbPrice.text = "Unknown";
                    }

                    UIEventListener.Get(nodesPackage["GOPackageBtnGrp"].GameObject).onClick = ClickCashPackageInfo;
                    UIEventListener.Get(goRealMoneyBtnGrp).onClick = ClickCashPackageInfo;
                }
			}
		}
	}

	//의상
    private void SetCostumeItem(int boxIdx)
    {
        // Uses the first ArmBox entry for the box, and that entry's first Class_Type as the
        // costume key. The early returns leave the costume group active but holding the previous
        // row's contents.
        Table.Sheet.ArmsBox.Item pTable = Singleton<Table.Manager>.Inst.GenData.ArmBox.GetBox(boxIdx)[0];
        if (pTable == null)
        { 
            return;
        }
        Table.Sheet.Costume.Item pCostume = Singleton<Table.Manager>.Inst.Data.pCostume.Items[pTable.Class_Type[0]];
        if (pCostume == null)
        { 
            return;
        }
        // Stored for CostumeRewardBtnClick, which needs the costume's Billing_ID without redoing
        // these lookups.
        costumeTableInfo = pCostume;

		UILabel lbTitle = goCostumeItem.transform.Find("Title").GetComponent<UILabel>();
		lbTitle.text = pCostume.Name;

        nodesCostume["GOCostumeDesc"].GameObject.SetActive(true);
        nodesCostume["LBCostumeDesc"].Label.text = pCostume.Desc;
        nodesCostume["SPMainItemIcon_CostumeItem"].transform.GetComponent<UISprite>().atlas = Global.Manager.UI.Data.AtlasPool.Get(pCostume.Shop_Sale_Img_Path);
        nodesCostume["SPMainItemIcon_CostumeItem"].transform.GetComponent<UISprite>().spriteName = pCostume.Shop_Sale_Img;

        SetCostumePrice(boxIdx);
    }

    /// <summary>
    /// Repeats the box-to-costume lookups, then keys the billing table by the costume's Billing_ID
    /// rather than by item.Price. Only SellType 8 changes anything here.
    /// </summary>
    private void SetCostumePrice(int nBoxIdx)
    {
        GameObject goBtnGrp = goCostumeItem.transform.Find("CostumeBuyBtnGrp").gameObject;
        GameObject goRealMoneyBtn = goBtnGrp.transform.Find("BuyCashGrp").gameObject;
        GameObject goRealMoneyBtnGrp = goRealMoneyBtn.transform.Find("BuyCashBtnGrp").gameObject;
        GameObject goReward = goBtnGrp.transform.Find("RewadBtnGrp").gameObject;
        if (item.SellType == 8)
        {
            UILabel lbPrice = goRealMoneyBtnGrp.transform.Find("Label").GetComponent<UILabel>();

            Table.Sheet.ArmsBox.Item pTable = Singleton<Table.Manager>.Inst.GenData.ArmBox.GetBox(nBoxIdx)[0];
            if (pTable == null)
                return;
            Table.Sheet.Costume.Item pCoustume = Singleton<Table.Manager>.Inst.Data.pCostume.Items[pTable.Class_Type[0]];
            if (pCoustume == null)
                return;
            Table.Sheet.Billing.Item billingItem = Singleton<Table.Manager>.Inst.Data.pBilling.Items[pCoustume.Billing_ID];

            if (null != billingItem)
            {
                if (Global.Data.User.IAPHistory.ContainsKey(billingItem.ProductID) &&
                    Global.Data.User.IAPHistory[billingItem.ProductID].State == 2)
                {
                    goRealMoneyBtn.SetActive(false);
                    goReward.SetActive(true);

                    UIEventListener.Get(nodesCostume["GOCostumeBtnGrp"].GameObject).onClick = null;
                    // The reward button calls Purchase directly, without opening an info panel
                    // first.
                    UIEventListener.Get(goReward).onClick = CostumeRewardBtnClick;
                }
                else
                {
                    goRealMoneyBtn.SetActive(true);
                    goReward.SetActive(false);

                    string strProduct = Singleton<DradevoPlatform>.Inst.GetStoreProductCode(billingItem);
                    if (IAPBase.Meta.ContainsKey(strProduct))
                    {
                        IAPBase.IAPDesc desc = IAPBase.Meta[strProduct];
                        lbPrice.text = desc.localizedPrice;
                    }
                    else
                    {
                        lbPrice.text = "Unknown";
                    }

                    // The group background opens the costume preview, while the buy button opens
                    // the costume info panel.
                    UIEventListener.Get(nodesCostume["GOCostumeBtnGrp"].GameObject).onClick = ClickCostumeInfo;
                    UIEventListener.Get(goRealMoneyBtnGrp).onClick = ClickCostumeBuyInfo;
                }
            }
        }
    }

	//상자정보
	private Table.Sheet.ArmsShop.Item GetShopInfo(int idx)
	{
		// Linear scan that returns the first row whose BoxID matches, or null when none does. If
		// several rows share a BoxID, which one wins depends on the dictionary's enumeration
		// order.
		foreach (KeyValuePair<int, Table.Sheet.ArmsShop.Item> pair in Singleton<Table.Manager>.Inst.Data.pArmsShop.Items)
		{
			if (pair.Value.BoxID == idx)
			{
				return pair.Value;
			}
		}
		return null;
	}
	private void ClickBoxBuyBtn(GameObject go)
	{
		// The panel receives the sell type and the shop row.
		Global.Manager.UI.Panel.ShowPanel(UI_PANEL.BUY_ITEM_INFO_PNAEL, new object[]{item.SellType, item});
		if (bIsTutorial)
		{
			// In tutorial mode, the click also advances the tutorial and hides the marker.
			// TutorialWeaponItemVisible(false) clears bIsTutorial, so later clicks only open the
			// panel.
			Global.Manager.UI.Panel.TutorialNextScene(5, true);
			Transform trBtnGrp = goBoxItem.transform.Find("BoxBuyBtnGrp");
			Transform trOnSaleBtnGrp = trBtnGrp.Find("OnSaleBtnGrp");
			GameObject goBuyBtnGrp = trOnSaleBtnGrp.Find("BuyBtnGrp").gameObject;			
			GameObject goTutorialWeaponBtnGrp = goBuyBtnGrp.transform.Find("TutorialWeaponBuy").gameObject;
			goTutorialWeaponBtnGrp.SetActive(false);			
			TutorialWeaponItemVisible(false);
		}
	}

	/// <summary>
	/// Handles a box purchase ack and ignores a null ack. It applies the rewards, sets the spent
	/// asset to the server's value, and shows the box-open panel unless Type is 3. Finally it ends
	/// and reopens the shop panel so its cells are rebuilt.
	/// </summary>
	protected void BuyBoxResp(ShopBuyBox.Ack ack)
	{
		if (ack == null)
			return;	
		
		RewardList rewardList = ack.rewardList;
		Global.Box.Arms.ApplyRewardList(rewardList);
		
		ASSET eAssetType = (ASSET)item.SellType;
		Global.Data.User.Assets[eAssetType].SetCost(ack.asset.value);
		
		if (rewardList != null)
		{
			if(item.Type != 3)
				Global.Manager.UI.Panel.ShowPanel(UI_PANEL.BOX_OPEN_PANEL, new object[]{rewardList, boxIdx, item});

			Global.Manager.UI.Panel.ForceRefrashWeapon ();
		}
		
		BasePanel shopPanel = Global.Manager.UI.Panel.Control[UI_PANEL.SHOP_PANEL];
		shopPanel.EndPanel();
		Global.Manager.UI.Panel.ShowPanel(UI_PANEL.SHOP_PANEL);
	}

    private void ClickGemPackageInfo(GameObject go)
    {
		Global.Manager.UI.Panel.ShowPanel(UI_PANEL.BUY_ITEM_INFO_PNAEL, new object[]{ item.SellType, item });
    }

	private void ClickGemCharacterInfo(GameObject go)
	{
		// Same arguments as the package and box handlers; the panel receives the sell type and the
		// row.
		Global.Manager.UI.Panel.ShowPanel(UI_PANEL.BUY_ITEM_INFO_PNAEL, new object[]{ item.SellType, item });
	}

    private void ClickCashPackageInfo(GameObject go)
	{
        // The billing row is again keyed by item.Price. Unlike the gem handlers, it is passed to
        // the panel between the sell type and the row.
        Table.Sheet.Billing.Item billingItem = Singleton<Table.Manager>.Inst.Data.pBilling.Items[item.Price];
        if (null != billingItem)
        {
            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.BUY_ITEM_INFO_PNAEL, new object[] { item.SellType, billingItem, item });
        }
    }

	//의상
	private void ClickCostumeInfo(GameObject go)
    {
        // Resolves the costume from the current row's BoxID, the same way SetCostumeItem does. A
        // missing box entry or costume makes the click do nothing.
        Table.Sheet.ArmsBox.Item pTable = Singleton<Table.Manager>.Inst.GenData.ArmBox.GetBox(item.BoxID)[0];
        if (pTable == null)
            return;

        Table.Sheet.Costume.Item pCoustume = Singleton<Table.Manager>.Inst.Data.pCostume.Items[pTable.Class_Type[0]];
        if (pCoustume == null)
            return;

        // Opens the costume panel for the costume's character, with the ArmBox Class_Type key
        // rather than Costume_ID.
        Global.Manager.UI.Panel.OpenCostumePanelFromWeaponShopItem(pCoustume.Character, pTable.Class_Type[0]);
    }

    private void ClickCostumeBuyInfo(GameObject go)
    {
        Table.Sheet.ArmsBox.Item pTable = Singleton<Table.Manager>.Inst.GenData.ArmBox.GetBox(item.BoxID)[0];
        if (pTable == null)
            return;
        Table.Sheet.Costume.Item pCoustume = Singleton<Table.Manager>.Inst.Data.pCostume.Items[pTable.Class_Type[0]];
        if (pCoustume == null)
            return;

        Table.Sheet.Billing.Item billingItem = Singleton<Table.Manager>.Inst.Data.pBilling.Items[pCoustume.Billing_ID];
        if (null != billingItem)
        {
            // The billing row only gates the call; the panel receives the costume's Costume_ID and
            // the constant 1.
            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.COSUTME_INFO_PANEL, new object[] { pCoustume.Costume_ID, 1 } );
        }
    }
	/// <summary>
	/// Reads item directly, so calling it on an empty slot from Init(parent) throws
	/// NullReferenceException.
	/// </summary>
	public int GetWeaponBoxID()
	{
		return item.BoxID;
	}

    // 보상을 바로받아가는 버튼.
    private void ClickRewardItem(GameObject go)
    {
        // Exceptions are logged, not rethrown. The connecting panel shown here is closed in the
        // finally block of BuyItemIAPResp.
        try
        {
            Table.Sheet.Billing.Item pBilling = Singleton<Table.Manager>.Inst.Data.pBilling.Items[item.Price];
            if (pBilling == null)
                return;

            // When billing is not initialised, the method returns before the connecting panel is
            // shown, so nothing is left blocking the screen.
            if (!Singleton<DradevoPlatform>.Inst.CheckBillingInitialize())
                return;

            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.CONNECTING_PANEL);

			Global.Data.User.Purchase(pBilling.ProductID, BuyItemIAPResp); 
        }
        catch (Exception exc)
        {
            AppLogger.OnException(exc);
        }
    }

    // 코스튬 보상 받기 버튼.
    private void CostumeRewardBtnClick(GameObject go)
    {
        try
        {
            if (!Singleton<DradevoPlatform>.Inst.CheckBillingInitialize())
                return;

            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.CONNECTING_PANEL);
            // Depends on costumeTableInfo from SetCostumeItem. If it is still null, the
            // NullReferenceException is caught and logged below.
            Global.Data.User.Purchase(costumeTableInfo.Billing_ID, BuyItemIAPResp);
        }
        catch (Exception exc)
        {
            AppLogger.OnException(exc);
        }
    }

	/// <summary>
	/// Store purchase callback for both reward buttons. It checks the result, decodes the ack,
	/// stores the IAP record and applies rewards, then runs follow-ups chosen by the billing row.
	/// </summary>
	private void BuyItemIAPResp(string result, string reply, ReqBase reqBase)
	{
		try {
			AppLogger.Debug("WeaponShopItem.BuyItemIAPResp. result:{0}, reply:{1}", result, reply);

			// An error result throws into the catch block. The finally block still closes the
			// connecting panel and refreshes the parent's shop icon.
			Singleton<ApiTrans>.Inst.IfErrorThrowException(result);
            
			IapEndProcess.Ack ack = NJson.Decode<IapEndProcess.Ack>(reply);	

			RewardList botRewardList = ack.rewardList;

            if (ack.iap != null) 
			{
                // Storing the record by product id lets the next SetData see the updated State and
                // choose between the buy and reward buttons.
                Global.Data.User.IAPHistory[ack.iap.ProuctId] = ack.iap;
			}

            Global.Box.Arms.ApplyRewardList(botRewardList);
			
            Table.Sheet.Billing.Item billingItem = Singleton<Table.Manager>.Inst.Data.pBilling.Items[item.Price];
			if (null != billingItem)
			{
                // When GoodsType is 2 and rewards arrived, the box-open panel shows them for the
                // billing row's ArmsBoxID, and IsShowIapPopUp is cleared.
                if (billingItem.GoodsType == 2 && botRewardList != null)
                {
                    Global.Manager.UI.Panel.ShowPanel(UI_PANEL.BOX_OPEN_PANEL, new object[] { botRewardList, billingItem.ArmsBoxID });
                    Global.Info.IsShowIapPopUp = false;
                    Global.Manager.UI.Panel.ForceRefrashWeapon();
                }
                // For a product listed in PeriodIap, the battle speed is raised to Game_Speed_2
                // when it is at or below that value. For example, a speed of 1 with Game_Speed_2
                // of 2 becomes 2, while a speed of 3 is left unchanged. The main panel's speed
                // display is refreshed when that panel is active.
                if(Singleton<Table.Manager>.Inst.GenData.PeriodIap.ContainsKey(billingItem.ProductID) && 
                   Global.Manager.Battle.Now.TimeScale <= Singleton<TableConst>.Instance.Game_Speed_2)
                {
                    Global.Manager.Battle.Now.TimeScale = Singleton<TableConst>.Instance.Game_Speed_2;
                    if (Global.Manager.UI.Panel.IsActive(UI_PANEL.MAIN_PANEL))
                    {
                        MainPanel mainPanel = (MainPanel)Global.Manager.UI.Panel.Control[UI_PANEL.MAIN_PANEL];
                        mainPanel.SetGameSpdData();
                        mainPanel.ProcessGameSpdTimer();
                    }
                }
			}
		} catch (Exception e) {
			AppLogger.OnException(e);
		} finally {
			// Runs on success and failure alike, closing the connecting panel only when it is
			// still open.
			if (Global.Manager.UI.Panel.IsActive(UI_PANEL.CONNECTING_PANEL))
			{
				GameObject dummyBlockPanel = Global.Manager.UI.Panel.LoadPanel(UI_PANEL.CONNECTING_PANEL);
				SubBasePanel subBasePanel = dummyBlockPanel.GetComponent<SubBasePanel>();
				subBasePanel.EndPanel();	
			}

			parent.SetShopIcon();
		}
	}

	/// <summary>
	/// Parents the given tutorial object under the TutorialWeaponBuy child of the box buy button,
	/// then turns tutorial mode on.
	/// </summary>
	public void AttachWeaponItemClick(GameObject goAttach, int nTargetIndex)
	{
		Transform trBtnGrp = goBoxItem.transform.Find("BoxBuyBtnGrp");
		Transform trOnSaleBtnGrp = trBtnGrp.Find("OnSaleBtnGrp");
		GameObject goBuyBtnGrp = trOnSaleBtnGrp.Find("BuyBtnGrp").gameObject;					
		GameObject goTutorialWeaponBuy = goBuyBtnGrp.transform.Find("TutorialWeaponBuy").gameObject;
		Global.Manager.UI.Util.SetChild(goTutorialWeaponBuy, goAttach);
		TutorialWeaponItemVisible(true);
	}

	/// <summary>
	/// Sets bIsTutorial and shows or hides the TutorialWeaponBuy child together, so the flag and
	/// the marker stay in step.
	/// </summary>
	public void TutorialWeaponItemVisible(bool bIsVisible)
	{
		bIsTutorial = bIsVisible;
		Transform trBtnGrp = goBoxItem.transform.Find("BoxBuyBtnGrp");
		Transform trOnSaleBtnGrp = trBtnGrp.Find("OnSaleBtnGrp");
		GameObject goBuyBtnGrp = trOnSaleBtnGrp.Find("BuyBtnGrp").gameObject;					
		GameObject goTutorialWeaponBuy = goBuyBtnGrp.transform.Find("TutorialWeaponBuy").gameObject;		
		goTutorialWeaponBuy.SetActive(bIsVisible);
	}
}
