/*
 * Shows a timed sale popup for one of four kinds of offer, chosen by the sell type in Init's first
 * data slot: an arms-shop item paid in in-game currency, a store (cash) item tied to an arms-shop
 * row, a premium billing item, or a costume. Init stores the matching table rows in fields and
 * runs one setter chain per kind (SetInfo, SetCashItemInfo, SetPremiumItemInfo, SetCostumeInfo)
 * that fills the title, icon group, info panel, buttons and particles. Each setter reads only the
 * fields its own branch filled, so the fields must be assigned before the chain runs.
 * SetSuddenSaleInfo then works out the remaining seconds and registers a named one-second
 * countdown coroutine that closes the panel when time runs out. Buy buttons either send a
 * box-purchase request answered by BuyBoxResp, or start a store purchase answered by
 * BuyItemIAPResp, which applies rewards and then ends the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using App.Net;
using Enum = App.Enum;

public class SuddenSalePanel : TSBasePanel
{
	/// <summary>
	/// Groups assigned in the scene. The icon-group setters turn these off and then turn on only
	/// the group for the current offer. goDiaCostGrp shows the user's diamond balance and is
	/// visible only for in-game-currency offers. goCharConditionGrp holds the missing-character
	/// notice that SetCharCondition fills.
	/// </summary>
	public GameObject goBoxIconGrp, goWeaponIconGrp, goPackageIconGrp, goCharacterIconGrp, goCashIconGrp, goCostumeIconGrp,
		goInboxInfoGrp, goBonusInfoGrp, goDiaCostGrp, goCharConditionGrp;

	/// <summary>
	/// Holds a SuddenEventSellType value as an int. Init, UpdateAsset, BuyItemIAPResp and
	/// SetCharCondition all branch on it. Any value other than cash, premium or costume is handled
	/// as an arms-shop item bought with in-game currency.
	/// </summary>
	int nItemSellType;
	/// <summary>
	/// Arms box index used to look up the box description and passed to the box-open panel. It
	/// comes from the shop row's BoxID or from the billing row's ArmsBoxID, and is not set in the
	/// costume branch.
	/// </summary>
	int boxIdx;
	/// <summary>
	/// Shop row for the in-game-currency branch. desc is its box description, and SetTitle,
	/// SetIconGrp, SetInfoPanel, SetBoxInInfo and SetBtnGrp read both.
	/// </summary>
	Table.Sheet.ArmsShop.Item item;
	Table.Sheet.ArmsBoxDesc.Item desc;
	/// <summary>
	/// billingItem and armsShopItem are filled only in the cash branch. armsBoxDescItem is the box
	/// description looked up from the billing row's ArmsBoxID.
	/// </summary>
	Table.Sheet.Billing.Item billingItem;
	Table.Sheet.ArmsShop.Item armsShopItem;
	Table.Sheet.ArmsBoxDesc.Item armsBoxDescItem;
	/// <summary>
	/// Billing row and box description used only by the premium branch.
	/// </summary>
	Table.Sheet.Billing.Item premiumItem;
	Table.Sheet.ArmsBoxDesc.Item premiumDescItem;

	/// <summary>
	/// Costume row and its ability list, both filled before SetCostumeInfo because the costume info
	/// panel reads the abilities.
	/// </summary>
	Table.Sheet.Costume.Item costumeInfo;
	List<Table.Sheet.Costume_Ability.Item> costumeAbilityInfos;
	/// <summary>
	/// Stat rows in the costume info panel. SetCostumeInfoPanel pairs them by position with
	/// costumeAbilityInfos.
	/// </summary>
	public List<GameObject> statList;
	int costumeIdx;

	public GameObject diaPlusBtn;

	public GameObject goViewRatio;

	/// <summary>
	/// Price label of the cash buy button, stored by whichever button setter ran last.
	/// </summary>
	UILabel lbBillingCost;

	/// <summary>
	/// Particle systems of the buy effect. The field stays null until a particle setter runs, and
	/// each setter returns early once it is set, so the effect prefab is instantiated at most once
	/// per panel.
	/// </summary>
	List<ParticleSystem> effects;

	public GameObject goNotice;
	public GameObject goBoxNotice;

	public UILabel lbSaleRatio;
	public UILabel lbSaleTimer;
	/// <summary>
	/// The category is matched against active sudden events to find the end time. The ratio is the
	/// percent shown on the label. The remaining time is in whole seconds and is counted down once
	/// per second. A state of 1 marks expiry.
	/// </summary>
	int nSuddenSaleCategory;
	int nSuddenSaleRatio;
	long nSuddenSaleRemainTime;
	int nSuddenSaleState;

	/// <summary>
	/// Expected data layouts are: cash [type, billing row, shop row, category, ratio]; premium
	/// [type, billing row, category, ratio]; costume [type, costume index, category, ratio]; any
	/// other type [type, shop row, category, ratio]. Each slot is cast directly, so a slot of the
	/// wrong type throws InvalidCastException.
	/// </summary>
	public override void 	Init(App.Enum.UI_PANEL panel, object[] data)
	{
		base.Init(panel, data);

		// The slot must hold a boxed int, because unboxing to int fails for any other boxed
		// numeric type.
		nItemSellType = (int)data[0];

		if(nItemSellType == (int)App.Net.SuddenEvent.SuddenEventSellType.CASH_ITEM_PURCHASE)
		{
			this.billingItem = (Table.Sheet.Billing.Item)data[1];
			this.armsShopItem = (Table.Sheet.ArmsShop.Item)data[2];
			this.nSuddenSaleCategory = (int)data[3];
			this.nSuddenSaleRatio = (int)data[4];
			this.goNotice.SetActive(true);

			// The box notice is shown only when the shop row's TypeOption is 3, 4 or 6.
			if (this.armsShopItem.TypeOption == 3 || armsShopItem.TypeOption == 4 || armsShopItem.TypeOption == 6)
				this.goBoxNotice.SetActive(true);
			else
				this.goBoxNotice.SetActive(false);

			// In the cash branch the box index comes from the billing row, not from the shop row.
			this.boxIdx = this.billingItem.ArmsBoxID;

			// SetCashItemInfo reads billingItem, armsShopItem and boxIdx, so it has to run after
			// the three assignments above.
			this.SetCashItemInfo();

			this.goDiaCostGrp.SetActive(false);

		}
		else if(nItemSellType == (int)App.Net.SuddenEvent.SuddenEventSellType.PREMIUM_ITEM_PURCHASE)
		{
			this.premiumItem = (Table.Sheet.Billing.Item)data[1];
			this.nSuddenSaleCategory = (int)data[2];
			this.nSuddenSaleRatio = (int)data[3];
			this.goNotice.SetActive(true);
			this.goBoxNotice.SetActive(false);
			this.boxIdx = this.premiumItem.ArmsBoxID;
			this.SetPremiumItemInfo();
			this.goDiaCostGrp.SetActive(false);
		}
		else if(nItemSellType == (int)App.Net.SuddenEvent.SuddenEventSellType.COSTUME)
		{
			this.costumeIdx = (int)data[1];
			this.nSuddenSaleCategory = (int)data[2];
			this.nSuddenSaleRatio = (int)data[3];
			// The costume row is found by index and its abilities by the costume's group id. Both
			// must be set before SetCostumeInfo, because the stat rows are filled from the ability
			// list.
			this.costumeInfo = Table.Manager.Inst.Data.pCostume.Items [this.costumeIdx];
			this.costumeAbilityInfos = Global.Manager.UI.Data.GetCostumeAbilitys (this.costumeInfo.Costume_GID);

			this.goNotice.SetActive(true);
			this.goBoxNotice.SetActive(false);
			this.SetCostumeInfo();
			this.goDiaCostGrp.SetActive(false);
		}
		else
		{
			this.item = (Table.Sheet.ArmsShop.Item)data [1];
			this.nSuddenSaleCategory = (int)data[2];
			this.nSuddenSaleRatio = (int)data[3];
			this.goNotice.SetActive(false);
			this.goBoxNotice.SetActive(false);
			// For in-game-currency offers the box index comes from the shop row's BoxID.
			this.boxIdx = this.item.BoxID;

			this.SetInfo();

			this.goDiaCostGrp.SetActive(true);

			// Shows the current diamond balance with the "n0" format (group separators, no
			// decimals), so 12345 becomes "12,345".
			goDiaCostGrp.transform.Find("Cost").GetComponent<UILabel>().text 
				= Global.Data.User.Assets[Enum.ASSET.DIAMOND].Value.ToString("n0");
		}

		// Runs after the branch because it needs the category and ratio that the branch stored.
		this.SetSuddenSaleInfo();

		// For any language other than KO the notice is hidden, whatever the branch set.
		if(Global.Info.Language != "KO") {
			goNotice.SetActive(false);
		}

		// Must follow the button setters, because it may swap the cash buy group for the
		// cannot-buy group and copies the buy button's price text.
		this.SetCharCondition();

		// Clears the title of the cannot-buy group that SetCharCondition may have just shown.
		this.SetSaleType(0);
	}

	public override void EndPanel()
	{
		// Removes the countdown under the same key that SetSuddenSaleInfo and SetTestItem
		// register, so the timer stops ticking on a closed panel.
		Global.Manager.UI.Panel.CoroutineManager.Del("SuddenSalePopup_Timer");
		base.EndPanel();

	}

	/// <summary>
	/// When an asset balance changes, the cost display and buttons are rebuilt only if the changed
	/// asset is the shop row's sell currency. Premium and costume offers need no refresh beyond the
	/// base class.
	/// </summary>
	public override void UpdateAsset(Enum.ASSET type)
	{
		base.UpdateAsset(type);

		if(nItemSellType == (int)App.Net.SuddenEvent.SuddenEventSellType.CASH_ITEM_PURCHASE)
		{
			Enum.ASSET itemAsset = (Enum.ASSET)armsShopItem.SellType;

			if(type == itemAsset)
			{
				this.SetCashAsset();
				this.SetCashBtnGrp();
			}
		}
		else if(nItemSellType == (int)App.Net.SuddenEvent.SuddenEventSellType.PREMIUM_ITEM_PURCHASE ||
			nItemSellType == (int)App.Net.SuddenEvent.SuddenEventSellType.COSTUME) {}
		else
		{
			Enum.ASSET itemAsset = (Enum.ASSET)item.SellType;

			if(type == itemAsset)
			{
				this.SetAsset();
				this.SetBtnGrp();
			}

		}
	}

	private void SetInfo()
	{
		// The description is loaded first because the title, icon, info and button setters that
		// follow all read desc. BuyBoxResp also calls this method again after a purchase.
		this.desc = Table.Manager.Inst.GenData.ArmsBoxDesc[this.boxIdx];

		this.SetTitle();

		this.SetAsset();

		this.SetIconGrp();

		this.SetInfoPanel();

		this.SetBtnGrp();

		this.SetParticle();
	}

	private void SetCashItemInfo()
	{
		// Same order as SetInfo, but for the cash branch. The description is kept in
		// armsBoxDescItem so that the shared icon helpers can choose it with their isBilling flag.
		this.armsBoxDescItem = Table.Manager.Inst.GenData.ArmsBoxDesc[this.boxIdx];

		this.SetCashTitle();

		this.SetCashIconGrp();

		this.SetCashInfoPanel();

		this.SetCashBtnGrp();

		this.SetCashParticle();
	}

	private void SetPremiumItemInfo()
	{
		// Premium branch: the description is needed only for the icon atlas and sprite in
		// SetPremiumItemIcon.
		this.premiumDescItem = Table.Manager.Inst.GenData.ArmsBoxDesc[this.boxIdx];

		this.SetPremiumTitle();

		this.SetPremiumIconGrp();

		this.SetPremiumInfoPanel();

		this.SetPremiumBtnGrp();

		this.SetPremiumParticle();
	}

	/// <summary>
	/// The costume chain has no box description and no particle step. Its setters read costumeInfo
	/// and costumeAbilityInfos.
	/// </summary>
	private void SetCostumeInfo() {

		this.SetCostumeTitle();

		this.SetCostumeIconGrp();

		this.SetCostumeInfoPanel();

		this.SetCostumeBtnGrp();
	}

	private void SetTitle()
	{
		UILabel title = mainPanel.transform.Find("Title").Find("Label").GetComponent<UILabel>();

		// Box-type and unknown types take their title from the box description. Goods and party
		// items use the shop row's own name.
		switch(item.Type)
		{
		case (int)Enum.SHOP_ITEM_TYPE.BOX:
			title.text = desc.Name;
			break;
		case (int)Enum.SHOP_ITEM_TYPE.GOODS:
		case (int)Enum.SHOP_ITEM_TYPE.PARTY:
			title.text = item.Name;
			break;
		default:
			title.text = desc.Name;
			break;
		}
	}

	private void SetCashTitle()
	{
		UILabel title = mainPanel.transform.Find("Title").Find("Label").GetComponent<UILabel>();

		title.text = billingItem.Product_Name;
	}

	private void SetPremiumTitle()
	{
		UILabel title = mainPanel.transform.Find("Title").Find("Label").GetComponent<UILabel>();

		title.text = premiumItem.Product_Name;
	}

	private void SetCostumeTitle()
	{
		UILabel title = mainPanel.transform.Find("Title").Find("Label").GetComponent<UILabel>();

		title.text = costumeInfo.Name;
	}

	private void SetIconGrp()
	{
		// Every group is turned off before the switch so that at most one icon group stays
		// visible.
		this.goBoxIconGrp.SetActive(false);
		this.goWeaponIconGrp.SetActive(false);
		this.goPackageIconGrp.SetActive(false);
		this.goCharacterIconGrp.SetActive(false);
		this.goCashIconGrp.SetActive(false);
		bool viableRatio = false;

		// Only normal boxes and package boxes can show the drop-ratio link, and only when the
		// language is KO. Goods show no icon group at all. Unknown types fall back to the box
		// icon.
		switch(item.Type)
		{
		case (int)Enum.SHOP_ITEM_TYPE.BOX:
			if(item.TypeOption == (int)Enum.BOX_TYPE.NORMAL)
			{
				this.goBoxIconGrp.SetActive(true);
				this.SetBoxItemIcon();
				
				if(Global.Info.Language == "KO") {
					viableRatio = true;
				} else {
					viableRatio = false;
				}
			}
			else if( item.TypeOption == (int)Enum.BOX_TYPE.MULTIWEAPON
				|| item.TypeOption == (int)Enum.BOX_TYPE.INHERIT)
			{
				this.goWeaponIconGrp.SetActive(true);
				this.SetWeaponItemIcon(false);

				viableRatio = false;
			}
			else if( item.TypeOption == (int)Enum.BOX_TYPE.PACKAGE_WEAPON
				|| item.TypeOption == (int)Enum.BOX_TYPE.PACKAGE
				|| item.TypeOption == (int)Enum.BOX_TYPE.PACKAGE_TIME)
			{
				this.goPackageIconGrp.SetActive(true);
				this.SetPackageItemIcon(false);

				if(Global.Info.Language == "KO") {
					viableRatio = true;
				} else {
					viableRatio = false;
				}
			}
			break;
		case (int)Enum.SHOP_ITEM_TYPE.GOODS:
			viableRatio = false;
			break;
		case (int)Enum.SHOP_ITEM_TYPE.PARTY:
			this.goCharacterIconGrp.SetActive(true);
			this.SetCharacterItemIcon(false);

			viableRatio = false;
			break;
		default:
			this.goBoxIconGrp.SetActive(true);
			this.SetBoxItemIcon();
			viableRatio = false;
			break;
		}

		this.goViewRatio.SetActive(viableRatio);

		if(viableRatio)
		{
			// The handler is attached to the SPIcon child only if it exists; Unity's implicit bool
			// on a Transform is false when Find returns nothing.
			Transform panel = this.goViewRatio.transform.Find("SPIcon");
			if(panel) {
				UIEventListener.Get(panel.gameObject).onClick = this.ViewRatioBtnClick;
			}
		}
	}

	/// <summary>
	/// Cash-branch version of SetIconGrp. It switches on armsShopItem and passes true to the icon
	/// helpers so they read armsBoxDescItem. Unlike SetIconGrp, it also hides the costume group.
	/// </summary>
	private void SetCashIconGrp()
	{
		this.goBoxIconGrp.SetActive(false);
		this.goWeaponIconGrp.SetActive(false);
		this.goPackageIconGrp.SetActive(false);
		this.goCharacterIconGrp.SetActive(false);
		this.goCashIconGrp.SetActive(false);
		this.goCostumeIconGrp.SetActive(false);
		bool viableRatio = false;

		switch(armsShopItem.Type)
		{
		case (int)Enum.SHOP_ITEM_TYPE.BOX:
			if(armsShopItem.TypeOption == (int)Enum.BOX_TYPE.NORMAL)
			{
				this.goBoxIconGrp.SetActive(true);
				this.SetBoxItemIcon();

				if(Global.Info.Language == "KO") {
					viableRatio = true;
				} else {
					viableRatio = false;
				}
			}
			else if( armsShopItem.TypeOption == (int)Enum.BOX_TYPE.MULTIWEAPON
				|| armsShopItem.TypeOption == (int)Enum.BOX_TYPE.INHERIT)
			{
				this.goWeaponIconGrp.SetActive(true);
				this.SetWeaponItemIcon(true);

				viableRatio = false;
			}
			else if( armsShopItem.TypeOption == (int)Enum.BOX_TYPE.PACKAGE_WEAPON
				|| armsShopItem.TypeOption == (int)Enum.BOX_TYPE.PACKAGE
				|| armsShopItem.TypeOption == (int)Enum.BOX_TYPE.PACKAGE_TIME)
			{
				this.goPackageIconGrp.SetActive(true);
				this.SetPackageItemIcon(true);

				if(Global.Info.Language == "KO") {
					viableRatio = true;
				} else {
					viableRatio = false;
				}
			}
			break;
		case (int)Enum.SHOP_ITEM_TYPE.GOODS:
			viableRatio = false;
			break;
		case (int)Enum.SHOP_ITEM_TYPE.PARTY:
			this.goCharacterIconGrp.SetActive(true);
			this.SetCharacterItemIcon(true);

			viableRatio = false;
			break;
		default:
			this.goBoxIconGrp.SetActive(true);
			this.SetBoxItemIcon();
			viableRatio = false;
			break;
		}

		this.goViewRatio.SetActive(viableRatio);

		if(viableRatio)
		{
			Transform panel = this.goViewRatio.transform.Find("SPIcon");
			if(panel) {
				UIEventListener.Get(panel.gameObject).onClick = this.ViewRatioBtnClick;
			}
		}
	}

	private void SetPremiumIconGrp()
	{
		// A premium offer always uses the cash icon group and never shows the ratio link.
		this.goBoxIconGrp.SetActive(false);
		this.goWeaponIconGrp.SetActive(false);
		this.goPackageIconGrp.SetActive(false);
		this.goCharacterIconGrp.SetActive(false);
		this.goCostumeIconGrp.SetActive(false);
		this.goCashIconGrp.SetActive(true);
		this.SetPremiumItemIcon();
		this.goViewRatio.SetActive(false);
	}

	private void SetCostumeIconGrp() {

		// A costume offer always uses the costume icon group and never shows the ratio link.
		this.goBoxIconGrp.SetActive(false);
		this.goWeaponIconGrp.SetActive(false);
		this.goPackageIconGrp.SetActive(false);
		this.goCharacterIconGrp.SetActive(false);
		this.goCashIconGrp.SetActive(false);
		this.goCostumeIconGrp.SetActive(true);
		this.SetCostumeItemIcon();
		this.goViewRatio.SetActive(false);
	}

	private void SetAsset()
	{
		// The cost group shows the user's balance of the shop row's sell currency. Diamond shows
		// the plus button and the jewel sprite and also refreshes the diamond cost label. Raid
		// points show their own coin. Every other currency uses the pcoin sprite.
		Transform parent = mainPanel.transform.Find("CostGrp");
		Transform label = parent.Find("LabelGrp").Find("Label");
		UISprite icon = parent.Find("LabelGrp").Find("Icon").GetComponent<UISprite>(); 

		UILabel cost = label.GetComponent<UILabel>();

		Enum.ASSET itemAsset = (Enum.ASSET)item.SellType;

		if(itemAsset == Enum.ASSET.DIAMOND)
		{
			parent.Find("PlusBtnGrp").gameObject.SetActive(true);
			icon.spriteName = "06_Popup_money_jewel";

			goDiaCostGrp.transform.Find("Cost").GetComponent<UILabel>().text 
				= Global.Data.User.Assets[Enum.ASSET.DIAMOND].Value.ToString("n0");
		}
		else if(itemAsset == Enum.ASSET.RAID_POINT)
		{
			parent.Find("PlusBtnGrp").gameObject.SetActive(false);
			icon.spriteName = "icon_Rcoin02";
		}
		else
		{
			parent.Find("PlusBtnGrp").gameObject.SetActive(false);
			icon.spriteName = "icon_pcoin02";
		}

		// The balance is indexed by the sell currency, so that asset must exist in the user's
		// asset map.
		cost.text = Global.Data.User.Assets[itemAsset].Value.ToString("n0");
	}

	private void SetCashAsset()
	{
		// Same as SetAsset but driven by armsShopItem, and it does not touch the diamond cost
		// label. It runs from UpdateAsset when the cash item's currency changes.
		Transform parent = mainPanel.transform.Find("CostGrp");
		Transform label = parent.Find("LabelGrp").Find("Label");
		UISprite icon = parent.Find("LabelGrp").Find("Icon").GetComponent<UISprite>(); 

		UILabel cost = label.GetComponent<UILabel>();

		Enum.ASSET itemAsset = (Enum.ASSET)armsShopItem.SellType;

		if(itemAsset == Enum.ASSET.DIAMOND)
		{
			parent.Find("PlusBtnGrp").gameObject.SetActive(true);
			icon.spriteName = "06_Popup_money_jewel";
		}
		else if(itemAsset == Enum.ASSET.RAID_POINT)
		{
			parent.Find("PlusBtnGrp").gameObject.SetActive(false);
			icon.spriteName = "icon_Rcoin02";
		}
		else
		{
			parent.Find("PlusBtnGrp").gameObject.SetActive(false);
			icon.spriteName = "icon_pcoin02";
		}

		cost.text = Global.Data.User.Assets[itemAsset].Value.ToString("n0");
	}

	private void SetPremiumAsset()
	{
		// Sets only the pcoin icon and hides the plus button. The cost label keeps whatever text
		// it had.
		Transform parent = mainPanel.transform.Find("CostGrp");
		UISprite icon = parent.Find("LabelGrp").Find("Icon").GetComponent<UISprite>(); 

		parent.Find("PlusBtnGrp").gameObject.SetActive(false);

		icon.spriteName = "icon_pcoin02";
	}

	private void SetBoxItemIcon()
	{
		// Reads the description held in desc.
		Transform parent = mainPanel.transform.Find("BoxIconGrp");
		UISprite icon = parent.Find("Box").GetComponent<UISprite>();
		UISprite weaponIcon = parent.Find("WeaponIcon").GetComponent<UISprite>();
		UILabel bonusInfoLabel = parent.Find ("LBPartyBonusInfo").GetComponent<UILabel> ();

		// An icon whose atlas path contains "Atlas/Common/Weapon" is drawn with the weapon sprite;
		// any other atlas uses the box sprite. Only one of the two is active.
		if (desc.Icon_Atlas.Contains ("Atlas/Common/Weapon")) {
			weaponIcon.gameObject.SetActive (true);
			icon.gameObject.SetActive (false);

			weaponIcon.atlas = Global.Manager.UI.Data.AtlasPool.Get(desc.Icon_Atlas);
			weaponIcon.spriteName = desc.Icon_Sprite;
		} else {
			weaponIcon.gameObject.SetActive (false);
			icon.gameObject.SetActive (true);

			icon.atlas = Global.Manager.UI.Data.AtlasPool.Get(desc.Icon_Atlas);
			icon.spriteName = desc.Icon_Sprite;
		}

		// The bonus line uses the account-level row at the party level. It appears only when that
		// row's Armsbox_Lv is above 1 and the box has BoxLvBonus set to 1.
		int lastAccountPartyLv = Table.Manager.Inst.GenData.AccountLv.PartyLv;

		// 상자깡 설명 추가
		bonusInfoLabel.text = string.Empty;
		if (Table.Manager.Inst.GenData.AccountLv [lastAccountPartyLv].Armsbox_Lv > 1
			&& desc.BoxLvBonus == 1) {
			
			// Converts the fraction to a percent: an Armsbox_Desc of 0.5 gives 50, shown as "50%".
			float curBonusValue = Table.Manager.Inst.GenData.AccountLv [lastAccountPartyLv].Armsbox_Desc * 100;

			// [FFC705FF] ... [-] is NGUI colour markup, so only the bonus segment between the tags
			// is coloured.
			bonusInfoLabel.text = Table.Manager.Inst.Data.pUIText.Items ["UI_ETC_001"].Text + " " +
			lastAccountPartyLv + " "
			+ "[FFC705FF]" + Table.Manager.Inst.Data.pUIText.Items ["UI_ETC_109"].Text + " "
			+ curBonusValue + "%[-]" + " "
			+ Table.Manager.Inst.Data.pUIText.Items ["UI_ETC_110"].Text;
		} else {
			bonusInfoLabel.text = string.Empty;
		}
	}

	private void SetPackageItemIcon(bool isBilling)
	{
		// When isBilling is true the cash-branch description is used, otherwise desc. Only the
		// sprite name is changed, so the sprite must exist in the atlas already assigned in the
		// scene.
		Table.Sheet.ArmsBoxDesc.Item desc;

		if( isBilling) {
			desc = this.armsBoxDescItem;
		} else {
			desc = this.desc;
		}

		Transform parent = goPackageIconGrp.transform.Find("Box");
		UISprite icon = parent.GetComponent<UISprite>();
		icon.spriteName = desc.Icon_Sprite;
	}

	private void SetWeaponItemIcon(bool isBilling)
	{
		// Picks the description by isBilling the same way as SetPackageItemIcon, and likewise
		// keeps the existing atlas.
		Table.Sheet.ArmsBoxDesc.Item desc;

		if( isBilling) {
			desc = this.armsBoxDescItem;
		} else {
			desc = this.desc;
		}

		Transform parent = goWeaponIconGrp.transform.Find("WeaponIcon");
		UISprite icon = parent.GetComponent<UISprite>();
		icon.spriteName = desc.Icon_Sprite;
	}

	private void SetCharacterItemIcon(bool isBilling)
	{
		// Picks the description by isBilling the same way, for the character icon, keeping the
		// existing atlas.
		Table.Sheet.ArmsBoxDesc.Item desc;
		
		if( isBilling) {
			desc = this.armsBoxDescItem;
		} else {
			desc = this.desc;
		}

		Transform parent = goCharacterIconGrp.transform.Find("CharIcon");
		UISprite icon = parent.GetComponent<UISprite>();
		icon.spriteName = desc.Icon_Sprite;
	}

	private void SetPremiumItemIcon()
	{
		// Sets both atlas and sprite from the premium description, so any atlas can be used here.
		Transform parent = goCashIconGrp.transform.Find("Box");

		UISprite icon = parent.GetComponent<UISprite>();
		icon.atlas = Global.Manager.UI.Data.AtlasPool.Get(this.premiumDescItem.Icon_Atlas);
		icon.spriteName = this.premiumDescItem.Icon_Sprite;
	}

	private void SetCostumeItemIcon() {
		// The costume's Sale_Img_Path is used as the atlas key and Sale_Img as the sprite name.
		Transform parent = goCostumeIconGrp.transform.Find("SPIcon_Costume");
		UISprite icon = parent.GetComponent<UISprite>();
		icon.atlas = Global.Manager.UI.Data.AtlasPool.Get(this.costumeInfo.Sale_Img_Path);
		icon.spriteName = this.costumeInfo.Sale_Img;
	}

	private void SetInfoPanel()
	{
		// InfoGrp has three sections (box contents, bonus text, costume stats), and each setter
		// turns on at most one of them. SubInfo starts hidden and is shown again only for box
		// types.
		Transform InfoGrp = mainPanel.transform.Find("InfoGrp");
		UILabel title = InfoGrp.Find("Title").GetComponent<UILabel>();
		bool isBoxType = false;
		Transform boxPanel = InfoGrp.Find("InBoxInfo");
		bool isNotice = false;
		Transform bonusPanel = InfoGrp.Find("BonusInfo");
		Transform costumePanel = InfoGrp.Find("CostumeInfo");
		Transform subInfoPanel = InfoGrp.Find ("SubInfo");
		subInfoPanel.gameObject.SetActive (false);

		/** BoxInfo Panel
		 *  BonusInfo Panel
		 *  CostumeInfo Panel
		 *  3가지 중 1가지만 동작
		 **/
		switch(item.Type)
		{
		case (int)Enum.SHOP_ITEM_TYPE.BOX:
			isBoxType = true;
			break;
		case (int)Enum.SHOP_ITEM_TYPE.GOODS:
			break;
		case (int)Enum.SHOP_ITEM_TYPE.PARTY:
			isNotice = true;
			break;
		default:
			isBoxType = true;
			break;
		}
		if(isBoxType)
		{
			boxPanel.gameObject.SetActive(true);
			bonusPanel.gameObject.SetActive(false);
			costumePanel.gameObject.SetActive(false);
			subInfoPanel.gameObject.SetActive (true);
			title.text = Table.Manager.Inst.Data.pUIText.Items["UI_ArmShop_008"].Text;

			UILabel subInfoLabel = InfoGrp.Find ("SubInfo").GetComponent<UILabel> ();
			// Box types also show the description's Total text in SubInfo.
			subInfoLabel.text = desc.Total;

			this.SetBoxInInfo(boxPanel);
		}
		if(isNotice)
		{
			boxPanel.gameObject.SetActive(false);
			bonusPanel.gameObject.SetActive(true);
			costumePanel.gameObject.SetActive(false);

			UILabel description = bonusPanel.Find("LBDesc").GetComponent<UILabel>();

			string desText = string.Empty;
			
			if( item.Type == (int)Enum.SHOP_ITEM_TYPE.PARTY )
			{
				title.text = Table.Manager.Inst.Data.pUIText.Items["UI_ETC_284"].Text;

				// For party items the text is the story of the character given by the shop row's
				// Char_Condition, so that key must exist in the character table.
				Table.Sheet.Character.Item naviInfo = Table.Manager.Inst.Data.pCharacter.Items[item.Char_Condition];
				
				description.text = naviInfo.Char_Story;
			}
			else
			{
				title.text = Table.Manager.Inst.Data.pUIText.Items["UI_ArmShop_008"].Text;

				for(int i=0; i< desc.ItemIcon.Count; i++)
				{
					string desc1 = desc.ItemDesc1[i];
					string desc2 = desc.ItemDesc2[i];
					
					desText = desText +desc1 + "\n" + desc2;
				}
				description.text = desText;
			}
		}
	}

	private void SetCashInfoPanel()
	{
		// Cash-branch version of SetInfoPanel using armsShopItem and armsBoxDescItem. SubInfo
		// stays hidden for every type.
		Transform InfoGrp = mainPanel.transform.Find("InfoGrp");
		UILabel title = InfoGrp.Find("Title").GetComponent<UILabel>();
		bool isBoxType = false;
		Transform boxPanel = InfoGrp.Find("InBoxInfo");
		bool isNotice = false;
		Transform bonusPanel = InfoGrp.Find("BonusInfo");
		Transform costumePanel = InfoGrp.Find("CostumeInfo");
		Transform subInfoPanel = InfoGrp.Find ("SubInfo");
		subInfoPanel.gameObject.SetActive (false);
		
		/** BoxInfo Panel
		 *  BonusInfo Panel
		 *  CostumeInfo Panel
		 *  3가지 중 1가지만 동작
		 **/
		switch(armsShopItem.Type)
		{
		case (int)Enum.SHOP_ITEM_TYPE.BOX:
			isBoxType = true;
			break;
		case (int)Enum.SHOP_ITEM_TYPE.GOODS:
			break;
		case (int)Enum.SHOP_ITEM_TYPE.PARTY:
			isNotice = true;
			break;
		default:
			isBoxType = true;
			break;
		}
		if(isBoxType)
		{
			boxPanel.gameObject.SetActive(true);
			bonusPanel.gameObject.SetActive(false);
			costumePanel.gameObject.SetActive(false);
			title.text = Table.Manager.Inst.Data.pUIText.Items["UI_ArmShop_008"].Text;
			this.SetCashBoxInInfo(boxPanel);
		}
		if(isNotice)
		{
			boxPanel.gameObject.SetActive(false);
			bonusPanel.gameObject.SetActive(true);
			costumePanel.gameObject.SetActive(false);
			title.text = Table.Manager.Inst.Data.pUIText.Items["UI_ArmShop_008"].Text;

			UILabel description = bonusPanel.Find("LBDesc").GetComponent<UILabel>();
			
			string desText = string.Empty;

			if( armsShopItem.Type == (int)Enum.SHOP_ITEM_TYPE.PARTY )
			{
				Table.Sheet.Character.Item naviInfo = Table.Manager.Inst.Data.pCharacter.Items[armsShopItem.Char_Condition];

				description.text = naviInfo.Char_Story;
			}
			else
			{
				for(int i=0; i< armsBoxDescItem.ItemIcon.Count; i++)
				{
					string desc1 = armsBoxDescItem.ItemDesc1[i];
					string desc2 = armsBoxDescItem.ItemDesc2[i];
					
					desText = desText +desc1 + "\n" + desc2;
				}
				description.text = desText;
			}
		}
	}

	private void SetPremiumInfoPanel()
	{
		// A premium offer always shows the bonus section with the billing row's Description.
		Transform InfoGrp = this.mainPanel.transform.Find("InfoGrp");
		Transform title = InfoGrp.Find("Title");
		Transform boxPanel = InfoGrp.Find("InBoxInfo");
		Transform bonusPanel = InfoGrp.Find("BonusInfo");
		Transform costumePanel = InfoGrp.Find("CostumeInfo");
		Transform subInfoPanel = InfoGrp.Find ("SubInfo");
		subInfoPanel.gameObject.SetActive (false);

		/** BoxInfo Panel
		 *  BonusInfo Panel
		 *  CostumeInfo Panel
		 *  3가지 중 1가지만 동작
		 **/

		boxPanel.gameObject.SetActive(false);
		bonusPanel.gameObject.SetActive(true);
		costumePanel.gameObject.SetActive(false);
		title.GetComponent<UILabel>().text = Table.Manager.Inst.Data.pUIText.Items["UI_ArmShop_008"].Text;
		
		UILabel description = bonusPanel.Find("LBDesc").GetComponent<UILabel>();
		description.text = this.premiumItem.Description;
	}

	private void SetCostumeInfoPanel() {
		
		// A costume offer always shows the costume section, with one stat per row.
		Transform InfoGrp = this.mainPanel.transform.Find("InfoGrp");
		Transform title = InfoGrp.Find("Title");
		Transform boxPanel = InfoGrp.Find("InBoxInfo");
		Transform bonusPanel = InfoGrp.Find("BonusInfo");
		Transform costumePanel = InfoGrp.Find("CostumeInfo");
		Transform subInfoPanel = InfoGrp.Find ("SubInfo");
		subInfoPanel.gameObject.SetActive (false);
		
		/** BoxInfo Panel
		 *  BonusInfo Panel
		 *  CostumeInfo Panel
		 *  3가지 중 1가지만 동작
		 **/
		
		boxPanel.gameObject.SetActive(false);
		bonusPanel.gameObject.SetActive(false);
		costumePanel.gameObject.SetActive(true);
		title.GetComponent<UILabel>().text = Table.Manager.Inst.Data.pUIText.Items["UI_Arm_04"].Text;

		// Row i takes ability i, and rows with no matching ability show a dash. With four rows and
		// two abilities, rows 0–1 get stats and rows 2–3 show "-". Abilities beyond the number of
		// rows are not shown.
		if (this.statList != null) {
			for (int i = 0; i < this.statList.Count; ++i) {
				if (costumeAbilityInfos.Count > i) {
					this.SetStat (statList [i], costumeAbilityInfos [i].Target, costumeAbilityInfos [i].Type, costumeAbilityInfos [i].Parameter, false);
				} else {
					this.SetStat (statList [i], 0, 0, 0, true);
				}
			}
		}
	}

	/// <summary>
	/// An empty row passes an empty name through UIText and shows "-". Otherwise the name is looked
	/// up by target and then by stat type, and the value is formatted in the weapon stat unit.
	/// </summary>
	void SetStat(GameObject go, int target, int type, Core.BigInt.BigInteger statValue, bool isEmpty)
	{
		string statName = string.Empty;
		string statValueStr = string.Empty;

		if (isEmpty) {
			statValueStr = "-";
		} else {
			statName = Global.Manager.UI.Data.StatsName [(App.Enum.STAT_TARGET)target] [(App.Enum.STATS)type];
			statValueStr = Global.Manager.UI.Data.GetStatsString ((App.Enum.STAT_TARGET)target, (App.Enum.STATS)type, App.UI.Data.STATS_UNIT_TYPE.WEAPON,statValue);
		}

		go.transform.Find ("title").GetComponent<UILabel> ().text = Global.Manager.UI.Util.UIText(statName);
		go.transform.Find ("statValue").GetComponent<UILabel> ().text = statValueStr;
	}

	private void SetBg()
	{
	}

	private void SetBtnGrp()
	{
		// All three purchase groups are hidden first, and then one is shown by sell currency: gem
		// shows a buy or cannot-buy button depending on the balance against the sale price; cash
		// and premium cash show the store button with the store's localized price.
		Transform btnGrp = mainPanel.transform.Find("BtnGrp");
		Transform closeBtn = btnGrp.Find("CloseBtn");

		Transform buyGemBtnGrp = btnGrp.Find("BuyGemBtnGrp");
		buyGemBtnGrp.gameObject.SetActive(false);
		Transform buyGemBtn = buyGemBtnGrp.Find("BuyGemBtn");

		Transform cantBuyGemBtnGrp = btnGrp.Find("CantBuyGemBtnGrp");
		Transform cantBuyGemBtn = cantBuyGemBtnGrp.Find("CantBuyGemBtn");
		cantBuyGemBtnGrp.gameObject.SetActive(false);

		Transform buyCashBtnGrp = btnGrp.Find("BuyCashBtnGrp");
		Transform buyCashBtn = buyCashBtnGrp.Find("BuyCashBtn");
		buyCashBtnGrp.gameObject.SetActive(false);

		if(item.SellType == (int)Enum.ASSET.GEM)
		{
			buyGemBtnGrp.gameObject.SetActive(true);
			cantBuyGemBtnGrp.gameObject.SetActive(false);

			Enum.ASSET itemAsset = (Enum.ASSET)item.SellType;
			Core.BigInt.BigInteger value = Global.Data.User.Assets[itemAsset].Value;
			// The base price comes from the user's shop-box map, not from the shop row, and it is
			// discounted only when sudden events exist and report a positive ratio for this item.
			int buyPrice = Global.Data.User.ShopBoxMap.GetBuyPrice(item.Index);

			float price = 0.0f;
			int iPrice = 0;
			if(Global.Info.SuddenEvents != null)
			{
				int ratio = Global.Info.SuddenEvents.GetSaleRatio(Enum.SUDDEN_EVENT_SALE_CATEGORY.ARMS_SHOP, 
					Enum.SUDDEN_EVENT_PRICE_TYPE.DIAMOND, item.Index);
			
				if(ratio > 0)  {
					// Example: a buy price of 500 with a ratio of 20 gives 500 × 0.8 = 400.
					price = (float) (buyPrice * ((100 - ratio) / 100f));
				} else {
					price = buyPrice;
				}

			}
			else
			{
				price = buyPrice;
			}
			// The int cast drops fractions, so a price of 333 at 10% gives 299.7 and is shown and
			// compared as 299.
			iPrice = (int) price;

			// A BigInteger balance is compared with the int price. A balance equal to the price
			// counts as enough.
			if(value >= iPrice)
			{
				buyGemBtnGrp.gameObject.SetActive(true);

				UILabel title = buyGemBtnGrp.Find("Title").GetComponent<UILabel>();
				title.text = Table.Manager.Inst.Data.pUIText.Items["UI_ArmShop_004"].Text;//구입버튼

				UILabel buyCost = buyGemBtn.Find("LabelGrp").Find("Label").GetComponent<UILabel>();
				buyCost.text = iPrice.ToString("n0");

				UISprite icon = buyGemBtn.Find("LabelGrp").Find("Icon").GetComponent<UISprite>();
				if(itemAsset == Enum.ASSET.DIAMOND)
					icon.spriteName = "06_Popup_money_jewel";
				else
					icon.spriteName = "06_Popup_money_soul";

				UIEventListener.Get(buyGemBtn.gameObject).onClick = this.ClickBuyGemItem;
			}
			else
			{
				buyGemBtnGrp.gameObject.SetActive(false);
				cantBuyGemBtnGrp.gameObject.SetActive(true);

				UILabel title = cantBuyGemBtnGrp.Find("Title").GetComponent<UILabel>();
				title.text = Table.Manager.Inst.Data.pUIText.Items["UI_ArmShop_004"].Text;//구입버튼

				UILabel buyCost = cantBuyGemBtn.Find("LabelGrp").Find("Label").GetComponent<UILabel>();
				buyCost.text = iPrice.ToString("n0");

				UISprite icon = cantBuyGemBtn.Find("LabelGrp").Find("Icon").GetComponent<UISprite>();
				if(itemAsset == Enum.ASSET.DIAMOND)
					icon.spriteName = "06_Popup_money_jewel";
				else
					icon.spriteName = "06_Popup_money_soul";

				// Clears a handler that an earlier pass may have bound, since UpdateAsset rebuilds
				// the buttons after every balance change.
				UIEventListener.Get(buyGemBtn.gameObject).onClick = null;
			}
		}
		else if(item.SellType == (int)Enum.ASSET.CASH)
		{
			buyCashBtnGrp.gameObject.SetActive(true);

			UILabel title = buyCashBtnGrp.Find("Title").GetComponent<UILabel>();
			title.text = Table.Manager.Inst.Data.pUIText.Items["UI_ArmShop_004"].Text;//구입버튼
			
			UILabel buyCost = buyCashBtn.Find("LabelGrp").Find("Label").GetComponent<UILabel>();
			this.lbBillingCost = buyCost;

			// The billing row is found through the shop row's Price field. The label shows the
			// store's localized price once the store metadata holds the product, and "Unknown"
			// until then.
			Table.Sheet.Billing.Item billingItem = Table.Manager.Inst.Data.pBilling.Items[item.Price];

			if( null != billingItem ) {
				string productId = Platform.DradevoPlatform.Inst.GetStoreProductCode( billingItem );
				
				if( Platform.IAPBase.Meta.ContainsKey( productId ) ) { 
					Platform.IAPBase.IAPDesc desc = Platform.IAPBase.Meta [productId];
					buyCost.text = desc.localizedPrice;
				} else {
					buyCost.text = "Unknown";
				}	
			}
			// Store purchases go through ClickBuyCashItem; the premium-cash branch below binds
			// ClickBuyPremiumItem instead.
			UIEventListener.Get(buyCashBtn.gameObject).onClick = this.ClickBuyCashItem;
		}
		else if(item.SellType == (int)Enum.ASSET.PREMIUM_CASH)
		{
			buyCashBtnGrp.gameObject.SetActive(true);
			
			UILabel title = buyCashBtnGrp.Find("Title").GetComponent<UILabel>();
			title.text = Table.Manager.Inst.Data.pUIText.Items["UI_ArmShop_004"].Text;//구입버튼
			
			UILabel buyCost = buyCashBtn.Find("LabelGrp").Find("Label").GetComponent<UILabel>();
			this.lbBillingCost = buyCost;

			Table.Sheet.Billing.Item billingItem = Table.Manager.Inst.Data.pBilling.Items[item.Price];

			if( null != billingItem ) {
				string productId = Platform.DradevoPlatform.Inst.GetStoreProductCode( billingItem );
				
				if( Platform.IAPBase.Meta.ContainsKey( productId ) ) { 
					Platform.IAPBase.IAPDesc desc = Platform.IAPBase.Meta [productId];
					buyCost.text = desc.localizedPrice;
				} else {
					buyCost.text = "Unknown";
				}
			}
			UIEventListener.Get(buyCashBtn.gameObject).onClick = this.ClickBuyPremiumItem;
		}

		UIEventListener.Get(closeBtn.gameObject).onClick = this.ClickCloseBtn;
		UIEventListener.Get(diaPlusBtn).onClick = this.DiaPlusBtnClick;
	}

	private void SetCashBtnGrp()
	{
		// The cash branch always shows the store button. Its price comes from the billingItem
		// given to Init, while ClickBuyCashItem looks the billing row up again from
		// armsShopItem.Price.
		Transform btnGrp = mainPanel.transform.Find("BtnGrp");
		Transform closeBtn = btnGrp.Find("CloseBtn");

		Transform buyGemBtnGrp = btnGrp.Find("BuyGemBtnGrp");
		buyGemBtnGrp.gameObject.SetActive(false);

		Transform cantBuyGemBtnGrp = btnGrp.Find("CantBuyGemBtnGrp");
		cantBuyGemBtnGrp.gameObject.SetActive(false);

		Transform buyCashBtnGrp = btnGrp.Find("BuyCashBtnGrp");
		Transform buyCashBtn = buyCashBtnGrp.Find("BuyCashBtn");
		buyCashBtnGrp.gameObject.SetActive(false);


		buyCashBtnGrp.gameObject.SetActive(true);
		
		UILabel title = buyCashBtnGrp.Find("Title").GetComponent<UILabel>();
		title.text = Table.Manager.Inst.Data.pUIText.Items["UI_ArmShop_004"].Text;//구입버튼
		
		UILabel buyCost = buyCashBtn.Find("LabelGrp").Find("Label").GetComponent<UILabel>();
		this.lbBillingCost = buyCost;

		string productId = Platform.DradevoPlatform.Inst.GetStoreProductCode( this.billingItem );
		
		if( Platform.IAPBase.Meta.ContainsKey( productId ) ) { 
			Platform.IAPBase.IAPDesc desc = Platform.IAPBase.Meta [productId];
			buyCost.text = desc.localizedPrice;
		} else {
			buyCost.text = "Unknown";
		}	
		UIEventListener.Get(buyCashBtn.gameObject).onClick = this.ClickBuyCashItem;

		UIEventListener.Get(closeBtn.gameObject).onClick = this.ClickCloseBtn;
		UIEventListener.Get(diaPlusBtn).onClick = this.DiaPlusBtnClick;
	}
	private void SetPremiumBtnGrp()
	{
		// Premium version: always shows the store button, priced and bought through premiumItem.
		Transform btnGrp = this.mainPanel.transform.Find("BtnGrp");
		Transform closeBtn = btnGrp.Find("CloseBtn");
		Transform buyGemBtnGrp = btnGrp.Find("BuyGemBtnGrp");
		buyGemBtnGrp.gameObject.SetActive(false);
		Transform cantBuyGemBtnGrp = btnGrp.Find("CantBuyGemBtnGrp");
		cantBuyGemBtnGrp.gameObject.SetActive(false);
		Transform buyCashBtnGrp = btnGrp.Find("BuyCashBtnGrp");
		Transform buyCashBtn = buyCashBtnGrp.Find("BuyCashBtn");
		buyCashBtnGrp.gameObject.SetActive(false);
		buyCashBtnGrp.gameObject.SetActive(true);
		UILabel title = buyCashBtnGrp.Find("Title").GetComponent<UILabel>();
		title.text = Table.Manager.Inst.Data.pUIText.Items["UI_ArmShop_004"].Text;//구입버튼
		UILabel buyCost = buyCashBtn.Find("LabelGrp").Find("Label").GetComponent<UILabel>();
		this.lbBillingCost = buyCost;

		string productId = Platform.DradevoPlatform.Inst.GetStoreProductCode(this.premiumItem);
		if( Platform.IAPBase.Meta.ContainsKey( productId ) ) { 
			Platform.IAPBase.IAPDesc desc = Platform.IAPBase.Meta [productId];
			buyCost.text = desc.localizedPrice;
		} else {
			buyCost.text = "Unknown";
		}
		UIEventListener.Get(buyCashBtn.gameObject).onClick = this.ClickBuyPremiumItem;
		UIEventListener.Get(closeBtn.gameObject).onClick = this.ClickCloseBtn;
		UIEventListener.Get(diaPlusBtn).onClick = this.DiaPlusBtnClick;
	}

	private void SetCostumeBtnGrp() {

		// Costumes use their own CostumeBuyGrp. The price label is updated only when store
		// metadata exists for the costume's billing product and the label is found; otherwise it
		// keeps its scene text.
		Transform btnGrp = this.mainPanel.transform.Find("BtnGrp");
		Transform closeBtn = btnGrp.Find("CloseBtn");
		Transform buyGemBtnGrp = btnGrp.Find("BuyGemBtnGrp");
		buyGemBtnGrp.gameObject.SetActive(false);
		Transform cantBuyGemBtnGrp = btnGrp.Find("CantBuyGemBtnGrp");
		cantBuyGemBtnGrp.gameObject.SetActive(false);
		Transform buyCashBtnGrp = btnGrp.Find("BuyCashBtnGrp");
		buyCashBtnGrp.gameObject.SetActive(false);
		Transform costumeBuyGrp = btnGrp.Find ("CostumeBuyGrp");
		Transform buyBtn = costumeBuyGrp.Find ("GOBuyBtnGrp");
		costumeBuyGrp.gameObject.SetActive (true);

		UILabel buyCost = buyBtn.Find ("BuyCost").GetComponent<UILabel> ();

		Table.Sheet.Billing.Item costumeBilling = Table.Manager.Inst.Data.pBilling.Items [costumeInfo.Billing_ID];
		string productId = Platform.DradevoPlatform.Inst.GetStoreProductCode (costumeBilling);
		if (Platform.IAPBase.Meta.ContainsKey (productId)) { 
			Platform.IAPBase.IAPDesc desc = Platform.IAPBase.Meta [productId];
			if (buyCost) {
				buyCost.text = desc.localizedPrice;
			}
		}

		UIEventListener.Get(buyBtn.gameObject).onClick = this.ClickBuyCostumeItem;
		UIEventListener.Get(closeBtn.gameObject).onClick = this.ClickCloseBtn;
		UIEventListener.Get(diaPlusBtn).onClick = this.DiaPlusBtnClick;
	}

	private void SetBoxInInfo(Transform boxInfo)
	{
		// The slots are children named "1" to "5". The first ItemIcon.Count slots are filled and
		// shown and the rest are hidden, so three entries fill slots 1–3 and hide 4–5. ItemAtlas,
		// ItemDesc1 and ItemDesc2 are read at the same indices, so they must be at least as long
		// as ItemIcon.
		int index = 0;

		for(; index < desc.ItemIcon.Count; index++)
		{
			string icon_Atlas = desc.ItemAtlas[index];
			string icon_Sprite = desc.ItemIcon[index];
			string desc1 = desc.ItemDesc1[index];
			string desc2 = desc.ItemDesc2[index];

			Transform parent = boxInfo.Find((index+1).ToString());

			UISprite icon = parent.Find("Icon").GetComponent<UISprite>();
			UILabel label = parent.Find("Label").GetComponent<UILabel>();

			icon.atlas = Global.Manager.UI.Data.AtlasPool.Get(icon_Atlas);
			icon.spriteName = icon_Sprite;

			label.text = desc1 + "\n" + desc2;

			parent.gameObject.SetActive(true);
		}
		for(; index < 5; index++)
		{
			Transform parent = boxInfo.Find((index+1).ToString());
			parent.gameObject.SetActive(false);
		}
	}

	private void SetCashBoxInInfo(Transform boxInfo)
	{
		// Same slot filling as SetBoxInInfo, but from the cash branch's armsBoxDescItem.
		int index = 0;
		
		for(; index < armsBoxDescItem.ItemIcon.Count; index++)
		{
			string icon_Atlas = armsBoxDescItem.ItemAtlas[index];
			string icon_Sprite = armsBoxDescItem.ItemIcon[index];
			string desc1 = armsBoxDescItem.ItemDesc1[index];
			string desc2 = armsBoxDescItem.ItemDesc2[index];
			
			Transform parent = boxInfo.Find((index+1).ToString());
			
			UISprite icon = parent.Find("Icon").GetComponent<UISprite>();
			UILabel label = parent.Find("Label").GetComponent<UILabel>();
			
			icon.atlas = Global.Manager.UI.Data.AtlasPool.Get(icon_Atlas);
			icon.spriteName = icon_Sprite;
			
			label.text = desc1 + "\n" + desc2;
			
			parent.gameObject.SetActive(true);
		}
		for(; index < 5; index++)
		{
			Transform parent = boxInfo.Find((index+1).ToString());
			parent.gameObject.SetActive(false);
		}
	}

	private void ClickBuyGemItem(GameObject go)
	{
		// Sends only the shop row index. The server prices the purchase, and BuyBoxResp handles
		// the reply.
		App.Net.ShopBuyBox.Req req = new App.Net.ShopBuyBox.Req();
		req.idx = item.Index;
		
		var api_list = new App.UI.UIApiList.ShopBuyBox();
		api_list.Req(req, this.BuyBoxResp);
	}

	protected void BuyBoxResp(App.Net.ShopBuyBox.Ack ack)
	{
		// A null reply returns before anything changes, so the panel stays open.
		if(ack == null) return;
		
		App.Net.RewardList rewardList = ack.rewardList;	
		Global.Box.Arms.ApplyRewardList(rewardList);
		
		Enum.ASSET itemAsset = (Enum.ASSET)item.SellType;
		
		// The balance of the sell currency is overwritten with the value the server returned.
		Global.Data.User.Assets[itemAsset].SetCost (ack.asset.value);
		
		//buyPrice : 서버에서 알려주지 않음, 클라이언트에서 입력해줘야함.
		//캐릭터id, 구입가격, 재화종류
		int buyPrice = Global.Data.User.ShopBoxMap.GetBuyPrice(item.Index);
		
		this.SetCharacterDiaLog(rewardList, buyPrice);
		
		if(rewardList != null)
		{
			// Shop rows of Type 3 play the buy particles instead of opening the box panel.
			// SetParticle builds effects only for Type 3, so the list exists on this path.
			if(item.Type != 3)
				Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.BOX_OPEN_PANEL, new object[]{rewardList, boxIdx, item});
			else
				foreach(var i in effects)
					i.Play();
			
			Global.Manager.UI.Panel.ForceRefrashWeapon();
			
			// The panel is refreshed and then closed straight away; after that the weapon-shop
			// screens are refreshed.
			this.SetInfo();
		}
		this.EndPanel();
		
		Global.Manager.UI.Panel.RefreshWeaponShop();
		Global.Manager.UI.Panel.RefreshWeaponShopCharIcon();
	}



	private void DiaPlusBtnClick(GameObject go)
	{
		// Closes every sub panel before opening the shop panel with argument 2.
		Global.Manager.UI.Panel.CloseAllSubPanel();
		Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.SHOP_PANEL, new object[]{2});
	}

	private void ViewRatioBtnClick(GameObject go)
	{
		// Opens the address stored under a UI text key, so the link can be changed in the text
		// table.
		Application.OpenURL(Global.Manager.UI.Util.UIText("UI_ETC_274"));
	}

	private void ViewRatioPremiumBtnClick(GameObject go)
	{
		Application.OpenURL(Global.Manager.UI.Util.UIText("UI_ETC_274"));
	}

	private void SetParticle()
	{
		// Returns early once effects exist, and also for any shop row whose Type is not 3.
		if(effects != null)
			return;

		if(item.Type != 3)
			return;

		effects = new List<ParticleSystem>();
		GameObject effGo = this.mainPanel.transform.Find("BoxIconGrp").Find("GOBuyEff").gameObject;
		// Instantiates the effect prefab under GOBuyEff and collects a ParticleSystem from each
		// direct child, which BuyBoxResp later plays.
		Transform eff_trans = NGUITools.AddChild(effGo, Global.Manager.Resource.LoadUiResource("Effect/eff_UI_trans", true)).transform;
		eff_trans.name = "BuyEffect";
		for(int i=0, Max = eff_trans.childCount; i < Max; i++)
		{
			effects.Add(eff_trans.GetChild(i).GetComponent<ParticleSystem>());
		}
	}

	private void SetCashParticle()
	{
		if(effects != null)
			return;

		// Cash-branch twin of SetParticle, gated on the cash shop row's Type.
		if(armsShopItem.Type != 3)
			return;

		effects = new List<ParticleSystem>();
		GameObject effGo = this.mainPanel.transform.Find("BoxIconGrp").Find("GOBuyEff").gameObject;
		Transform eff_trans = NGUITools.AddChild(effGo, Global.Manager.Resource.LoadUiResource("Effect/eff_UI_trans", true)).transform;
		eff_trans.name = "BuyEffect";
		for(int i=0, Max = eff_trans.childCount; i < Max; i++)
		{
			effects.Add(eff_trans.GetChild(i).GetComponent<ParticleSystem>());
		}
	}

	private void SetPremiumParticle()
	{
		// Premium version with no type gate: the effect is always built once.
		if(effects != null)
			return;

		effects = new List<ParticleSystem>();
		GameObject effGo = this.mainPanel.transform.Find("BoxIconGrp").Find("GOBuyEff").gameObject;
		Transform eff_trans = NGUITools.AddChild(effGo, Global.Manager.Resource.LoadUiResource("Effect/eff_UI_trans", true)).transform;
		eff_trans.name = "BuyEffect";
		for(int i=0, Max = eff_trans.childCount; i < Max; i++)
		{
			effects.Add(eff_trans.GetChild(i).GetComponent<ParticleSystem>());
		}
	}

	private void ClickBuyCashItem(GameObject go)
	{
		try
		{
			// The billing row is looked up again from the shop row's Price. A missing row does
			// nothing, and any exception is logged without closing the panel.
			Table.Sheet.Billing.Item billingItem = Table.Manager.Inst.Data.pBilling.Items[this.armsShopItem.Price];

			if(billingItem != null)
			{
                if (!Platform.DradevoPlatform.Inst.CheckBillingInitialize()) {
                    return;
                }

				// When the shop row's TypeOption is 3 and the user does not own the character in
				// Char_Condition, a popup with that character's name is shown and the panel closes
				// before any purchase starts.
				if(armsShopItem.TypeOption == 3 && !Global.Manager.UI.Data.Unit[armsShopItem.Char_Condition].isHave)
				{
					Table.Sheet.Character.Item naviInfo = Table.Manager.Inst.Data.pCharacter.Items[armsShopItem.Char_Condition];
					string charName = naviInfo.Name;
					string BuyCharMessage = charName + Global.Manager.UI.Util.UIText("UI_Shop_008");

					Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.POPUP_PANEL, new object[]{
						Global.Manager.UI.Util.UIText("UI_ETC_140"), BuyCharMessage});
					this.EndPanel();
					return;
				}

				// The connecting panel is shown before the purchase call. BuyItemIAPResp closes it
				// in its finally block.
				Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.CONNECTING_PANEL);
				
				Global.Data.User.Purchase(billingItem.ProductID, this.BuyItemIAPResp);
			}
		}
		catch(Exception e)
		{
			Core.Utils.AppLogger.OnException(e);
		}
	}

	private void ClickBuyPremiumItem(GameObject go)
	{
		try
		{
			if(this.premiumItem != null)
			{
                if (!Platform.DradevoPlatform.Inst.CheckBillingInitialize()) {
                    return;
                }

				// Product IDs 223 and 224 are each blocked while their matching shop buff is
				// already active. The popup is shown and the panel stays open.
				if(this.premiumItem.ProductID == 223) {
					bool buff = Global.Data.User.CheckShopBuff (Enum.SHOP_BUFF.HELER_SKILL_MAX_GAUGE);
					if(buff) {
						Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.POPUP_PANEL, new object[]{Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText("UI_ETC_302")});
						return;
					}
				}
				
				if(this.premiumItem.ProductID == 224) {
					bool buff = Global.Data.User.CheckShopBuff (Enum.SHOP_BUFF.AUTO_FEVER);
					if(buff) {
						Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.POPUP_PANEL, new object[]{Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText("UI_ETC_303")});
						return;
					}
				}

				Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.CONNECTING_PANEL);

				Global.Data.User.Purchase(this.premiumItem.ProductID, this.BuyItemIAPResp);
			}
		}
		catch(Exception e)
		{
			Core.Utils.AppLogger.OnException(e);
		}
	}

	private void ClickBuyCostumeItem(GameObject go)
	{
		try {
			// When the costume map's IsValiate check is true for this costume, a popup is shown
			// and the panel closes without a purchase.
			if(Global.Data.User.CostumeMap.IsValiate(this.costumeIdx))
			{
				Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.POPUP_PANEL, new object[]{
						Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText("__costume_limited")});
				this.EndPanel();
				return;
			}
			Table.Sheet.Billing.Item costumeBilling = Table.Manager.Inst.Data.pBilling.Items[this.costumeInfo.Billing_ID];

			if(costumeBilling != null)
			{
                if (!Platform.DradevoPlatform.Inst.CheckBillingInitialize()) {
                    return;
                }

				Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.CONNECTING_PANEL);
				Global.Data.User.Purchase(costumeBilling.ProductID, this.BuyItemIAPResp);
			}
		} catch(Exception e) {
			Core.Utils.AppLogger.OnException(e);
		}
	}

	private void BuyItemIAPResp(string result, string reply, App.Net.ReqBase reqBase)
	{
		try
		{
			// Every outcome reaches the finally block, which closes the connecting panel if it is
			// showing and ends this panel, whether the call succeeded or threw.
			Core.Utils.AppLogger.Debug("SuddenSalePanel.BuyItemIAPResp. result:{0}, reply:{1}", result, reply);

			// An error result throws here, so an error result skips decoding and reward handling
			// and goes to the catch.
			Core.Utils.Singleton<App.Net.ApiTrans>.Inst.IfErrorThrowException(result);

			App.Net.IapEndProcess.Ack ack = Core.Utils.NJson.Decode<App.Net.IapEndProcess.Ack>(reply);

			App.Net.RewardList retRewardList = ack.rewardList;
			
			if( ack.iap != null ) {
				// The returned purchase record is stored in the user's IAP history, keyed by its
				// product id.
				Global.Data.User.IAPHistory[ack.iap.ProuctId] = ack.iap;
			}
			
			//캐릭터 id, 구입가격, 재화종류
			this.SetCharacterCashLog( retRewardList, ack );
			Global.Box.Arms.ApplyRewardList (retRewardList);

			// Rewards are applied for every sell type. Only cash and premium get an extra release
			// step; costume purchases stop after applying rewards.
			if (nItemSellType == (int)App.Net.SuddenEvent.SuddenEventSellType.CASH_ITEM_PURCHASE) {

				this.ReleaseCashItemReward (retRewardList);

			} else if(nItemSellType == (int)App.Net.SuddenEvent.SuddenEventSellType.PREMIUM_ITEM_PURCHASE) {

				this.ReleasePremiumItemReward (retRewardList);
			}

			return;
		}
		catch(Exception e)
		{
			Core.Utils.AppLogger.OnException(e);
		}
		finally
		{
			if(Global.Manager.UI.Panel.IsActive(Enum.UI_PANEL.CONNECTING_PANEL))
			{
				GameObject go = Global.Manager.UI.Panel.LoadPanel(Enum.UI_PANEL.CONNECTING_PANEL);
				go.GetComponent<SubBasePanel>().EndPanel();
			}
			
			this.EndPanel();

		}

	}

	private void ReleaseCashItemReward(App.Net.RewardList retRewardList) {
		// Only GoodsType 2 with a reward list opens the box-open panel. It also clears
		// IsShowIapPopUp and refreshes weapons.
		if(this.billingItem.GoodsType == 2 && retRewardList != null)
		{
			Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.BOX_OPEN_PANEL, new object[]{retRewardList, this.billingItem.ArmsBoxID});
			Global.Info.IsShowIapPopUp = false;
			Global.Manager.UI.Panel.ForceRefrashWeapon();
		}

		// For products in PeriodIap, a time scale at or below Game_Speed_2 is raised to it and the
		// main panel's speed UI is refreshed; a faster time scale is left alone.
		if(Table.Manager.Inst.GenData.PeriodIap.ContainsKey(this.billingItem.ProductID) && Global.Manager.Battle.Now.TimeScale <= TableConst.Instance.Game_Speed_2)
		{
			// 타임스케일 강제로 변경
			Global.Manager.Battle.Now.TimeScale = TableConst.Instance.Game_Speed_2;
			// UI 타임 스케일 변경
			if(Global.Manager.UI.Panel.IsActive(Enum.UI_PANEL.MAIN_PANEL))
			{
				MainPanel panel = (MainPanel)Global.Manager.UI.Panel.Control[Enum.UI_PANEL.MAIN_PANEL];
				panel.SetGameSpdData();
				panel.ProcessGameSpdTimer();
			}
		}
	}

	private void ReleasePremiumItemReward(App.Net.RewardList retRewardList) {
		// The first ArmsBox row for the box decides the flow, so the box must have at least one
		// row.
		List<Table.Sheet.ArmsBox.Item> b = Table.Manager.Inst.GenData.ArmBox.GetBox(premiumItem.ArmsBoxID);
		Table.Sheet.ArmsBox.Item Input_Item = b [0];

		// Event types 17 to 20 each show a fixed popup and return before any box panel, speed
		// change or buff handling.
		if (Input_Item.EventType == 17)
		{
			Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.POPUP_PANEL, new object[]{Global.Manager.UI.Util.UIText("UI_ETC_252"), Global.Manager.UI.Util.UIText("UI_ETC_254")});
			return;
		}
		else if (Input_Item.EventType == 18) {
			Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.POPUP_PANEL, new object[]{Global.Manager.UI.Util.UIText("UI_ETC_253"), Global.Manager.UI.Util.UIText("UI_ETC_255")});
			return;
		}
		else if (Input_Item.EventType == 19) {
			Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.POPUP_PANEL, new object[]{Global.Manager.UI.Util.UIText("Product_Name_236"), Global.Manager.UI.Util.UIText("Product_Description_236")});
			return;
		}
		else if (Input_Item.EventType == 20) {
			Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.POPUP_PANEL, new object[]{Global.Manager.UI.Util.UIText("Product_Name_237"), Global.Manager.UI.Util.UIText("Product_Description_237")});
			return;
		}

		if(premiumItem.GoodsType == 2 && retRewardList != null)
		{
			Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.BOX_OPEN_PANEL, new object[]{retRewardList, this.premiumItem.ArmsBoxID});
			Global.Info.IsShowIapPopUp = false;
			Global.Manager.UI.Panel.ForceRefrashWeapon();
		}

		if(Table.Manager.Inst.GenData.PeriodIap.ContainsKey(this.premiumItem.ProductID) && Global.Manager.Battle.Now.TimeScale <= TableConst.Instance.Game_Speed_2)
		{
			// 타임스케일 강제로 변경
			Global.Manager.Battle.Now.TimeScale = TableConst.Instance.Game_Speed_2;
			// UI 타임 스케일 변경
			if(Global.Manager.UI.Panel.IsActive(Enum.UI_PANEL.MAIN_PANEL))
			{
				MainPanel panel = (MainPanel)Global.Manager.UI.Panel.Control[Enum.UI_PANEL.MAIN_PANEL];
				panel.SetGameSpdData();
				panel.ProcessGameSpdTimer();
			}
		}

		// For permanent shop buffs, each buff reward is decoded. Its refunded diamonds go to one
		// of six slots for buff indices 1, 2, 3, 4, 7 and 8, and the buff is upgraded from the
		// decoded level, time and count.
		if (premiumItem.GoodsType == (int)Enum.SHOP_ITEM_TYPE.PERMANENT_SHOP_BUFF) {
			string totalDesc1 = string.Empty;
			string totalDesc2 = string.Empty;
			string totalDesc3 = string.Empty;
			string totalDesc4 = string.Empty;
			string totalDesc5 = string.Empty;
			string totalDesc6 = string.Empty;

			for (int j = 0; j < retRewardList.Count; ++j) {
				
				RewardItem rItem = retRewardList [j];
				if (rItem.type == (int)App.Enum.REWARD_TYPE.PERMANENT_SHOP_BUFF) {
					RefundAsset refund = Core.Utils.NJson.Decode<RefundAsset> (rItem._result);
					if (rItem._result != null) {
						switch (refund._i) {
						case 1:
							totalDesc1 = refund.diamond.ToString();
							break;
						case 2:
							totalDesc2 = refund.diamond.ToString();
							break;
						case 3:
							totalDesc3 = refund.diamond.ToString();
							break;
						case 4:
							totalDesc4 = refund.diamond.ToString();
							break;
						case 7:
							totalDesc5 = refund.diamond.ToString();
							break;
						case 8:
							totalDesc6 = refund.diamond.ToString();
							break;
						}
					}
					Global.Data.User.UpgradeShopBuff (refund._i, refund._l, refund._t, refund._c);
				}
			}

			// The six slots fill placeholders {0} to {5} of the popup text. A slot whose index was
			// not rewarded stays an empty string.
			string strDesc1 = string.Format (Global.Manager.UI.Util.UIText("UI_ETC_250"), totalDesc1, totalDesc2, totalDesc3, totalDesc4, totalDesc5, totalDesc6);
			Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.POPUP_PANEL, new object[]{Global.Manager.UI.Util.UIText("UI_ETC_249"), strDesc1});
		}
	}

	public bool CheckSalePeriod(Table.Sheet.Billing.Item item)
	{
		// Sale_period 0 means never on sale and 1 means always. For 2 the current local time must
		// lie between Sale_Start and Sale_End, both ends included. Any other value counts as on
		// sale.
		switch(item.Sale_period)
		{
		case 0: return false;
		case 1: return true;
		case 2:
			if(DateTime.Compare(System.Convert.ToDateTime(item.Sale_Start), Global.Utils.ToLocalTime()) > 0
				|| DateTime.Compare(System.Convert.ToDateTime(item.Sale_End), Global.Utils.ToLocalTime()) < 0)
				return false;
			break;
		}

		return true;
	}

	public override void ClickCloseBtn(GameObject go)
	{
		this.EndPanel();
	}

	#region 유저 행동로그 추적
	private void SetCharacterCashLog(App.Net.RewardList rewardList, App.Net.IapEndProcess.Ack ack ) {
		// For each character reward, logs the unit with purchase kind 1 and the billing row's
		// Product_Price. The billing lookup needs ack.iap, so a character reward without an iap
		// record would throw and be caught by the caller.
		for( int i = 0; i < rewardList.Count; i++ ) {
			App.Net.RewardItem rItem = rewardList[i];
			
			App.Enum.REWARD_TYPE reward_type = (App.Enum.REWARD_TYPE)rItem.type;
			
			if( reward_type != App.Enum.REWARD_TYPE.CHARACTER ) continue;
			
			Table.Sheet.Billing.Item billingItem = Core.Utils.Singleton<Table.Manager>.Inst.Data.pBilling.Items[ack.iap.ProuctId];
			
			Global.GLog_AddCharacter( rItem.value, 1, billingItem.Product_Price );				
		}
	}

	private void SetCharacterDiaLog(App.Net.RewardList rewardList, int value ) {
		// Logs each character reward with purchase kind 2 and the price computed on the client.
		for( int i = 0; i < rewardList.Count; i++ ) {
			App.Net.RewardItem rItem = rewardList[i];
			
			App.Enum.REWARD_TYPE reward_type = (App.Enum.REWARD_TYPE)rItem.type;
			
			if( reward_type != App.Enum.REWARD_TYPE.CHARACTER ) continue;

			Global.GLog_AddCharacter( rItem.value, 2, value );
		}
	}
	#endregion

	private void SetSuddenSaleInfo()
	{
		// With a ratio of zero or below, nothing is shown and no timer is started.
		if (this.nSuddenSaleRatio > 0)
		{
			int ratio = this.nSuddenSaleRatio;

			// A constant of 1.0 takes the end time from the client's sudden-event table; any other
			// value uses the event list sent by the server.
			if (TableConst.Instance.TIME_SALE_EVENT_CLIENT_SIDE == 1.0f)
			{
				foreach (var pair in Table.Manager.Inst.Data.pSuddenEvent.Items)
				{
					var startDate = Convert.ToDateTime(pair.Value.StartDay);
					var endDate = Convert.ToDateTime(pair.Value.EndDay);
					var nowDate = Global.Utils.GlobalTime;

					// The first enabled table row whose dates include now and whose Sale_Type is
					// 12 or 13 decides the remaining seconds; the category is not checked on this
					// path.
					if (nowDate >= startDate && nowDate <= endDate)
					{
						if (pair.Value.Sale_Enable != 1)
							continue;

						if (pair.Value.Sale_Type == 12 || pair.Value.Sale_Type == 13)
						{
							var nextDate = Convert.ToDateTime(pair.Value.EndDay);
							TimeSpan sec = nextDate - nowDate;

							// A remaining time that is not positive is not stored, so the field
							// keeps its earlier value.
							if ((float)sec.TotalSeconds > 0)
								this.nSuddenSaleRemainTime = (long)sec.TotalSeconds;

							break;
						}
					}
				}
			}
			else
			{
				var suddenEvents = Global.Info.SuddenEvents;
				if (suddenEvents != null)
				{
					if (suddenEvents.Count > 0)
					{
						var e = suddenEvents.GetEnumerator();

						long now = Global.Utils.Secs();

						while (e.MoveNext())
						{
							var pair = e.Current;

							// The first server event that is running now and matches this panel's
							// category supplies the end time, in seconds since the same epoch as
							// Secs.
							if (now < pair.Value.start_date || pair.Value.end_date < now)
								continue;

							if (pair.Value.category == nSuddenSaleCategory)
							{
								long nowDate = Global.Utils.Secs();
								long endDate = pair.Value.end_date;


								long sec = endDate - nowDate;

								this.nSuddenSaleRemainTime = sec;
								break;
							}
						}
					}
				}
			}

			// A ratio of 25 is shown as "25%". If no event matched, the remaining time stays 0, so
			// the first tick expires and the panel closes.
			this.lbSaleRatio.text = ratio.ToString() + "%";
			// Deleting before adding keeps exactly one countdown under this key.
			Global.Manager.UI.Panel.CoroutineManager.Del("SuddenSalePopup_Timer");
			Global.Manager.UI.Panel.CoroutineManager.Add("SuddenSalePopup_Timer", this.CRSuddenSalePopupTimer());
		}
	}

	private System.Collections.IEnumerator CRSuddenSalePopupTimer()
	{
		// Each tick decrements and then refreshes, before waiting one second. Starting at 3, the
		// label shows 2, 1 and 0 on successive ticks, and the fourth tick goes below zero, sets
		// the state to 1 and closes the panel. An exception is logged and the loop keeps running.
		while (true)
		{
			try
			{
				this.nSuddenSaleRemainTime--;
				if (this.nSuddenSaleRemainTime < 0)
				{
					this.nSuddenSaleState = 1;
					this.nSuddenSaleRemainTime = 0;
				}

				this.SetSuddenSalePopupTimer();
			}
			catch (Exception e)
			{
				Core.Utils.AppLogger.OnException(e);
			}

			yield return new WaitForSeconds(1.0f);
		}
	}

	private void SetSuddenSalePopupTimer()
	{
		// Expiry resets the counter and state before closing, because EndPanel also removes this
		// coroutine.
		if (this.nSuddenSaleState == 1)
		{
			this.nSuddenSaleRemainTime = 0;
			this.nSuddenSaleState = 0;

			EndPanel();
		}
		else
		{
			// Formats the remaining seconds with style 1 of the UI time helper.
			this.lbSaleTimer.text = Global.Manager.UI.Util.ConvetSecToTimeString(this.nSuddenSaleRemainTime, 1);
		}
	}

	public void SetTestItem(int nCategory, int ItemIndex) {
		// Builds the panel without Init's data. The category picks the sell type, and any other
		// category gives 0, which fills no content. The ratio is fixed at 99, and the remaining
		// time is set directly instead of through SetSuddenSaleInfo.
		base.Init(Enum.UI_PANEL.SUDDEN_SALE_PANEL, new object[0]);

		if( nCategory == (int)Enum.SUDDEN_EVENT_SALE_CATEGORY.COSTUME ) {
			nItemSellType = (int)App.Net.SuddenEvent.SuddenEventSellType.COSTUME;
		} else if( nCategory == (int)Enum.SUDDEN_EVENT_SALE_CATEGORY.CASH_ITEM ) {
			nItemSellType = (int)App.Net.SuddenEvent.SuddenEventSellType.CASH_ITEM_PURCHASE;
		} else if( nCategory == (int)Enum.SUDDEN_EVENT_SALE_CATEGORY.PREMIUM_ITEM ) {
			nItemSellType = (int)App.Net.SuddenEvent.SuddenEventSellType.PREMIUM_ITEM_PURCHASE;
		} else {
			nItemSellType = 0;
		}

		if (nItemSellType == (int)App.Net.SuddenEvent.SuddenEventSellType.CASH_ITEM_PURCHASE) {

			// The loop has no break, so if several shop rows share the index, the last one
			// enumerated wins.
			foreach (var pair in Table.Manager.Inst.Data.pArmsShop.Items)
			{
				if (pair.Value.Index == ItemIndex) {
					this.armsShopItem = pair.Value;
				}
			}

			if (this.armsShopItem != null) {
				Table.Sheet.Billing.Item item = Table.Manager.Inst.Data.pBilling.Items [this.armsShopItem.Price];
				if(item != null) {
					this.billingItem = item;			
				}
			}
			
			this.nSuddenSaleCategory = nCategory;
			this.nSuddenSaleRatio = 99;
			this.goNotice.SetActive(true);

			if (this.armsShopItem.TypeOption == 3 || armsShopItem.TypeOption == 4 || armsShopItem.TypeOption == 6)
				this.goBoxNotice.SetActive(true);
			else
				this.goBoxNotice.SetActive(false);

			this.boxIdx = this.billingItem.ArmsBoxID;

			this.SetCashItemInfo();

			this.goDiaCostGrp.SetActive(false);

		} else if(nItemSellType == (int)App.Net.SuddenEvent.SuddenEventSellType.PREMIUM_ITEM_PURCHASE) {

			foreach (var pair in Table.Manager.Inst.Data.pBilling.Items)
			{
				var element = pair.Value;

				// Stops at the first billing row whose ProductID equals the given index.
				if (element.ProductID == ItemIndex) {
					this.premiumItem = element;
					break;
				}
			}

			this.nSuddenSaleCategory = nCategory;
			this.nSuddenSaleRatio = 99;
			this.goNotice.SetActive(true);
			this.goBoxNotice.SetActive(false);
			this.boxIdx = this.premiumItem.ArmsBoxID;
			this.SetPremiumItemInfo();
			this.goDiaCostGrp.SetActive(false);
		} else if(nItemSellType == (int)App.Net.SuddenEvent.SuddenEventSellType.COSTUME) {

			Table.Sheet.ArmsShop.Item armsItem = null;
			foreach (var pair in Table.Manager.Inst.Data.pArmsShop.Items)
			{
				if (pair.Value.Index == ItemIndex) {
					armsItem = pair.Value;
				}
			}
			if (armsItem != null) {
				// The costume index is the first Class_Type of the first ArmsBox row for the shop
				// row's box. An unknown shop index closes the panel at once.
				Table.Sheet.ArmsBox.Item box = Table.Manager.Inst.GenData.ArmBox.GetBox(armsItem.BoxID)[0];
				if (box != null) {
					this.costumeIdx = box.Class_Type [0];
				}
			} else {
				EndPanel ();
				return;
			}

			this.nSuddenSaleCategory = nCategory;
			this.nSuddenSaleRatio = 99;
			this.costumeInfo = Table.Manager.Inst.Data.pCostume.Items [this.costumeIdx];
			this.costumeAbilityInfos = Global.Manager.UI.Data.GetCostumeAbilitys (this.costumeInfo.Costume_GID);

			this.goNotice.SetActive(true);
			this.goBoxNotice.SetActive(false);
			this.SetCostumeInfo();
			this.goDiaCostGrp.SetActive(false);
		}

		Transform btnGrp = mainPanel.transform.Find("BtnGrp");
		Transform closeBtn = btnGrp.Find("CloseBtn");
		UIEventListener.Get(closeBtn.gameObject).onClick = this.ClickCloseBtn;

		this.nSuddenSaleState = 0;
		if(Global.Info.Language != "KO") {
			goNotice.SetActive(false);
		}

		long nowDate = Global.Utils.Secs();
		// Twelve hours is 60 × 60 × 12 = 43,200 seconds, and endDate minus nowDate gives back that
		// same value.
		long secDay = (long)(60 * 60 * 12);
		long endDate = nowDate + secDay;
		long sec = endDate - nowDate;
		this.nSuddenSaleRemainTime = sec;

		Global.Manager.UI.Panel.CoroutineManager.Del("SuddenSalePopup_Timer");
		Global.Manager.UI.Panel.CoroutineManager.Add("SuddenSalePopup_Timer", this.CRSuddenSalePopupTimer());
	}

	private void SetCharCondition() {

		Transform btnGrp = mainPanel.transform.Find("BtnGrp");

		Transform cantBuyCashBtnGrp = btnGrp.Find("CantBuyCashBtnGrp");
		Transform cantBuyCashBtn = cantBuyCashBtnGrp.Find("CantBuyCashBtn");

		Transform buyCashBtnGrp = btnGrp.Find("BuyCashBtnGrp");
		Transform buyCashBtn = buyCashBtnGrp.Find("BuyCashBtn");

		UILabel charCondition = goCharConditionGrp.transform.Find ("LBDesc").GetComponent<UILabel>();

		// Only cash and premium offers carry a character condition. Costume and in-game offers,
		// and rows whose Condition_Char_1 is empty or "0", hide the condition group and the
		// cannot-buy button.
		Table.Sheet.Billing.Item itemSheet; 
		if (nItemSellType == (int)App.Net.SuddenEvent.SuddenEventSellType.CASH_ITEM_PURCHASE) {
			itemSheet = this.billingItem;
		} else if(nItemSellType == (int)App.Net.SuddenEvent.SuddenEventSellType.PREMIUM_ITEM_PURCHASE) {
			itemSheet = this.premiumItem;
		} else {
			itemSheet = null;
		}

		if (itemSheet == null || itemSheet.Condition_Char_1 == "0" || itemSheet.Condition_Char_1 == string.Empty) {
			cantBuyCashBtnGrp.gameObject.SetActive(false);
			goCharConditionGrp.SetActive(false);
			return;
		}

		Dictionary<int, int> unitTypeIdxMap = new Dictionary<int, int>();
		Dictionary<int, Table.Sheet.Character.Item> charInfoDic = Table.Manager.Inst.Data.pCharacter.Items;
		foreach (KeyValuePair<int, Table.Sheet.Character.Item> pair in charInfoDic) {
			// Maps each character's UnitType to its table key. Dictionary.Add throws if two
			// characters share a UnitType.
			unitTypeIdxMap.Add (pair.Value.UnitType, pair.Key);
		}

		// Condition_Char_1 holds comma-separated unit types. An entry that fails TryParse becomes
		// 0, and it is skipped unless some character has UnitType 0.
		string[] conditionCharList = itemSheet.Condition_Char_1.Split (',');

		string condiText = string.Empty;
		foreach (var charType in conditionCharList) {
			int charID;
			bool result = Int32.TryParse (charType, out charID);

			if (unitTypeIdxMap.ContainsKey (charID) && !Global.Manager.UI.Data.Unit [unitTypeIdxMap [charID]].isHave) {
				// Each required unit the user does not own adds its name plus ", ". With units 1
				// and 3 required and only 1 owned, the text becomes "Name3, ".
				condiText = condiText + GetCharText (unitTypeIdxMap[charID]) + ", ";
			}
		}

		if (condiText != string.Empty) {
			// Drops the trailing ", " before the names are put into the notice text.
			condiText = condiText.Substring (0, condiText.Length - 2);
			goCharConditionGrp.SetActive (true);
			charCondition.text = string.Format (Global.Manager.UI.Util.UIText ("UI_ETC_320"), condiText);
			cantBuyCashBtnGrp.gameObject.SetActive (true);
			// When a character is missing, the buy button is swapped for the cannot-buy one and
			// its price label is copied across, so the button group setters must run first.
			buyCashBtnGrp.gameObject.SetActive (false);

			UILabel buyLabel = buyCashBtn.Find ("LabelGrp").Find ("Label").GetComponent<UILabel> ();
			UILabel cantBuyLabel = cantBuyCashBtn.Find ("LabelGrp").Find ("Label").GetComponent<UILabel> ();
			cantBuyLabel.text = buyLabel.text;
		} else {
			goCharConditionGrp.SetActive (false);
			cantBuyCashBtnGrp.gameObject.SetActive (false);
		}
	}

	string GetCharText(int charIdx) {
		// Character keys 1001 to 1009 map to their name text keys. Any other key returns an empty
		// string, so it adds only the separator.
		switch (charIdx) {
		case 1001:
			return Global.Manager.UI.Util.UIText("Char_Name_0001_1");			
		case 1002:
			return Global.Manager.UI.Util.UIText("Char_Name_0002_1");			
		case 1003:
			return Global.Manager.UI.Util.UIText("Char_Name_0003_1");			
		case 1004:
			return Global.Manager.UI.Util.UIText("Char_Name_0004_1");	
		case 1005:
			return Global.Manager.UI.Util.UIText("Char_Name_0005_1");	
		case 1006:
			return Global.Manager.UI.Util.UIText("Char_Name_0006_1");	
		case 1007:
			return Global.Manager.UI.Util.UIText("Char_Name_0007_1");	
		case 1008:
			return Global.Manager.UI.Util.UIText("Char_Name_0008_1");	
		case 1009:
			return Global.Manager.UI.Util.UIText("Char_Name_0009_1");	

		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// The saleType argument is not read. The method always clears the cannot-buy group's title.
	/// </summary>
	private void SetSaleType(int saleType) {
		Transform btnGrp = mainPanel.transform.Find("BtnGrp");
		Transform cantBuyCashBtnGrp = btnGrp.Find("CantBuyCashBtnGrp");
		UILabel label = cantBuyCashBtnGrp.Find ("Title").GetComponent<UILabel> ();
		label.text = string.Empty;
	}
}
