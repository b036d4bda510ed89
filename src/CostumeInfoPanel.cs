/*
 * Shows one costume's details in a panel: its name and image, its ability stats, its usage and
 * sale period, the other costumes sharing its group, and either a buy button or a wear/unwear
 * button. Init looks up the costume row by the index in data[0] and keeps the caller code from
 * data[1]. It finds child nodes and wires click handlers once, then fills the content each time. A
 * purchase goes through the store when the row has a billing ID and through a server request
 * otherwise. Wearing sends a set request, and each server reply updates user data, refreshes the
 * costume panel info and closes this panel.
 */
#define USE_LOGGER
using UnityEngine;
using System;
using System.Collections.Generic;
using Core;
using Core.BigInt;
using Core.Utils;
using App;
using App.Enum;
using App.UI;

using Table.Sheet;

using App.Net;

public class CostumeInfoPanel : TSBasePanel {	
	/// <summary>
	/// Child nodes keyed by name, filled by SetObject; while null, Init treats the panel as never
	/// wired.
	/// </summary>
	System.Collections.Generic.Dictionary<string, App.UI.UnityNode> nodesGrp = null;

	UILabel titleLabel = null;
	GameObject closeBtn = null;
	UISprite costumeImage = null;
	UISprite costumeEffectBg = null;
	UILabel useTimeLabel = null;
	GameObject buyBtn = null;
	GameObject buyBtnGrp = null;
	GameObject wearingBtn = null;
	GameObject wearBtn = null;
	GameObject disablebuyBtn = null;
	UILabel buyDesc = null;
	/// <summary>
	/// Shown only when the client language is "KO", hidden otherwise.
	/// </summary>
	public GameObject goNotice = null;

	/// <summary>
	/// Stat rows filled in order from costumeAbilityInfos; rows beyond the ability count show "-".
	/// </summary>
	public List<GameObject> statList = null;

	Table.Sheet.Costume.Item costumeInfo = null;
	List<Table.Sheet.Costume_Ability.Item> costumeAbilityInfos = null;

	// Panel data.
	int costumeIdx = 0;
	/// <summary>
	/// Read only by IAPResp to choose which shop to refresh after a store purchase.
	/// </summary>
	int nCallPanel = 0;         // 불린 판넬 1.무기상점, 2.홍보관
	/// <summary>
	/// Chooses whether wear state is read from and written to Helper.Costume instead of the
	/// CharacterInven entry.
	/// </summary>
	bool isHelper = false;

	/// <summary>
	/// data[0] and data[1] are unboxed with (int) casts, so both must be boxed ints. data[0] must
	/// also be a key of pCostume.Items.
	/// </summary>
	public override void Init (UI_PANEL panel, object[] data) {
		base.Init (panel, data);

		costumeIdx = (int)data [0];
		nCallPanel = (int)data [1];

		costumeInfo = Core.Utils.Singleton<Table.Manager>.Inst.Data.pCostume.Items[costumeIdx];
		costumeAbilityInfos = Global.Manager.UI.Data.GetCostumeAbilitys(costumeInfo.Costume_GID);
		isHelper = Global.Manager.UI.Data.Unit[costumeInfo.Character].isHelper;

		// On reopen the panel keeps its node references and skips rewiring, so click delegates are
		// not added a second time. SetObject must run before SetClickEvent and SetText because
		// both read the fields it fills.
		if (nodesGrp == null) {
			SetObject();
			SetClickEvent();
			SetText();
		}

		SetInfo ();
		ResetCurrentAssetsCost ();
		SetButton ();

		SetUseTimeDesc();

        SetCostumeOverlapText();

		if (Global.Info.Language != "KO")
		{
			goNotice.SetActive(false);
		}
		else
		{
			goNotice.SetActive(true);
		}
	}

	/// <summary>
	/// Pairs stat rows with abilities by position. With 4 rows and 2 abilities, rows 0 and 1 show
	/// ability 0 and 1, and rows 2 and 3 are set empty.
	/// </summary>
	void SetInfo () {

		if (titleLabel) {
			titleLabel.text = costumeInfo.Name;
		}
		
		if (costumeImage) {
			costumeImage.atlas = Global.Manager.UI.Data.AtlasPool.Get( costumeInfo.Sale_Img_Path );
			costumeImage.spriteName = costumeInfo.Sale_Img;
		}

		if(statList != null)
		{
			for(int i = 0; i < statList.Count; i++)
			{
				if(costumeAbilityInfos.Count > i)
				{
					SetStat(statList[i], costumeAbilityInfos[i].Target, costumeAbilityInfos[i].Type, (BigInteger)costumeAbilityInfos[i].Parameter, false);

				}
				else
				{
					SetStat(statList[i], 0, 0, (BigInteger)0, true);
				}
			}
		}
	}

    /// <summary>
    /// Collects the names of costumes with the same Costume_GID but a different Costume_ID. Names A
    /// and B join to "A, B", which is placed into the UI_ETC_217 format string. With no match the
    /// label is hidden.
    /// </summary>
    void SetCostumeOverlapText()
    {
        List<string> costumeNameList = new List<string>();
        foreach(var item in Core.Utils.Singleton<Table.Manager>.Inst.Data.pCostume.Items)
        {
            Table.Sheet.Costume.Item costume = item.Value;
            if(costume.Costume_ID != costumeInfo.Costume_ID &&
               costume.Costume_GID == costumeInfo.Costume_GID)
            {
                costumeNameList.Add(costume.Name);
            }
        }
        if(costumeNameList.Count > 0)
        {
            nodesGrp["LBSubInfo"].GameObject.SetActive(true);
            string lbSub = string.Empty;
            for(int i =0; i< costumeNameList.Count; i++)
            {
                lbSub += costumeNameList[i];
                if(i < costumeNameList.Count - 1)
                {
                    lbSub += ", ";
                }
            }

            nodesGrp["LBSubInfo"].Label.text = string.Format(Global.Manager.UI.Util.UIText("UI_ETC_217"), lbSub);
        }
        else
        {
            nodesGrp["LBSubInfo"].GameObject.SetActive(false);
        }
    }

	/// <summary>
	/// The text depends on whether CostumeMap.IsValiate accepts this index. If it does, only the
	/// usage period is shown, and an unlisted Use_period_Type leaves the label empty. If not, a
	/// usage line and a sale line are both appended.
	/// </summary>
	void SetUseTimeDesc () {
		if(useTimeLabel == null)
			return;

		string sText = string.Empty;

		if(Global.Data.User.CostumeMap.IsValiate(costumeIdx))
		{
			switch(costumeInfo.Use_period_Type) {
			case 0:
				sText = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Costume_06"].Text;
				break;
			case 1:
				// Type 1 shows the remaining days from the user's costume map rather than the
				// table's period value.
				sText = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Costume_02"].Text + " : " + Global.Data.User.CostumeMap.GetRemainDay(costumeIdx);
				break;
			case 2:
				DateTime sStartTime;
				// For type 2, Use_period_Opt is parsed as a date and printed as "yyyy-MM-dd HH:mm"
				// followed by the UI_ETC_210 text.
				DateTime.TryParse(costumeInfo.Use_period_Opt, out sStartTime);
				sText = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Costume_02"].Text + " : " + sStartTime.ToString("yyyy-MM-dd HH:mm") + " " + Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_210"].Text;
				break;
			default:
				break;
			}
		}
		else 
		{
			switch(costumeInfo.Use_period_Type) {
			case 0:
				sText += Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Costume_06"].Text + "\n";
				break;
			case 1:
				// Before ownership, type 1 shows the raw Use_period_Opt value from the table
				// followed by the UI_ETC_121 text.
				sText += Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Costume_02"].Text + " : " + costumeInfo.Use_period_Opt + Global.Manager.UI.Util.UIText("UI_ETC_121") + "\n";
				break;
			case 2:
				DateTime sStartTime;
				DateTime.TryParse(costumeInfo.Use_period_Opt, out sStartTime);
				sText += Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Costume_02"].Text + " : " + sStartTime.ToString("yyyy-MM-dd HH:mm") + " " + Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_210"].Text + "\n";
				break;
			}
			
			// Sale_period 1 appends the UI_Costume_07 text, and 2 appends the Sale_End date. Any
			// other value appends nothing.
			switch(costumeInfo.Sale_period) {
			case 1:
				sText += Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Costume_07"].Text;
				break;
			case 2:
				DateTime sEndTime;
				DateTime.TryParse(costumeInfo.Sale_End, out sEndTime);
				sText += Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Costume_03"].Text + " : " + sEndTime.ToString("yyyy-MM-dd HH:mm") + " " + Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_210"].Text;
				break;
			}
		}
		
		useTimeLabel.text = sText;
	}

	/// <summary>
	/// Expects children named "title" and "statValue". When empty, the value is "-" and an empty
	/// name key goes to UIText. Otherwise the name is looked up by target and then type, and the
	/// value is formatted with the WEAPON unit type.
	/// </summary>
	void SetStat (GameObject go, int target, int type, BigInteger statValue, bool isEmpty) {
		string statName = string.Empty;
		string statValueStr = string.Empty;

		if(isEmpty)
		{
			statValueStr = "-";
		}
		else
		{
			statName = Global.Manager.UI.Data.StatsName[(App.Enum.STAT_TARGET)target][(App.Enum.STATS)type];
			statValueStr = Global.Manager.UI.Data.GetStatsString((App.Enum.STAT_TARGET)target, (App.Enum.STATS)type, App.UI.Data.STATS_UNIT_TYPE.WEAPON, statValue);
		}

		go.transform.Find("title").GetComponent<UILabel>().text = Global.Manager.UI.Util.UIText(statName);
		go.transform.Find("statValue").GetComponent<UILabel>().text = statValueStr;
	}

	/// <summary>
	/// The handlers are added once, from the first Init only.
	/// </summary>
	void SetClickEvent () {
		EventDelegate.Add(nodesGrp["GOPlusBtnGrp"].GameObject.GetComponent<UIButton>().onClick, onClickDiaPlusBtn);
		EventDelegate.Add(closeBtn.GetComponent<UIButton>().onClick, ClosePanel);
		EventDelegate.Add(buyBtn.GetComponent<UIButton>().onClick, OnClickBuyBtn);
		EventDelegate.Add(wearBtn.GetComponent<UIButton>().onClick, OnClickWearBtn);
		EventDelegate.Add(wearingBtn.GetComponent<UIButton>().onClick, OnClickWearingBtn);
	}

	/// <summary>
	/// Closes every sub panel before opening the shop panel with argument 2.
	/// </summary>
	public void onClickDiaPlusBtn() {
		Global.Manager.UI.Panel.CloseAllSubPanel();
		Global.Manager.UI.Panel.ShowPanel(UI_PANEL.SHOP_PANEL, new object[] {2});
	}
	
	/// <summary>
	/// A nonzero Billing_ID sends the purchase to the store, and zero sends it as an asset purchase
	/// request.
	/// </summary>
	public void OnClickBuyBtn () {

		if( costumeInfo.Billing_ID != 0) {
			BuyIAP();
		} else {
			BuyAsset();
		}
	}

	/// <summary>
	/// Returns without any UI change when billing is not initialized. The connecting panel opened
	/// here is closed in IAPResp's finally block.
	/// </summary>
	void BuyIAP () {
		
		if( !Core.Utils.Singleton<Platform.DradevoPlatform>.Inst.CheckBillingInitialize() ) {
			return;
		}

		Global.Manager.UI.Panel.ShowPanel(UI_PANEL.CONNECTING_PANEL);

		Global.Data.User.Purchase(costumeInfo.Billing_ID, IAPResp);
	}
	
	/// <summary>
	/// On "success" the reply supplies both the new costume entry and the remaining balance of the
	/// spent asset, which is written directly. Either branch refreshes the costume panel and sets
	/// PartyFlags. On failure the panel closes before a popup shows the result string as a text
	/// key.
	/// </summary>
	void BuyAsset() {
		CostumeBuy.Req req = new CostumeBuy.Req(costumeIdx);
		
		Core.Utils.Singleton<ApiTrans>.Inst.Push(req, (result, reply, reqBase) => {
			if (result == "success") {
				CostumeBuy.Ack data = NJson.Decode<CostumeBuy.Ack>(reply);

				Global.Data.User.CostumeMap.Set(data.costume);
				Global.Data.User.Assets[(ASSET)data.remain.idx].SetCost(data.remain.value);
				
				Global.Manager.UI.Panel.RefreshCostumePanelInfo();
				Global.Manager.UI.Panel.PartyFlags = true;
				
				ClosePanel();
			}
			else
			{
				ClosePanel();
				Global.Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL, new object[] { Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText(result) });
				Global.Manager.UI.Panel.RefreshCostumePanelInfo();
				Global.Manager.UI.Panel.PartyFlags = true;
				return;
			}
		});
	}

	/// <summary>
	/// On success, ModifyStats runs before the costume index is stored on the helper or on the
	/// character's inventory entry. A character missing from CharacterInven is skipped.
	/// </summary>
	public void OnClickWearBtn() {
		CostumeSet.Req req = new CostumeSet.Req();
		req.charIdx = costumeInfo.Character;
		req.idx = costumeIdx;

		Core.Utils.Singleton<ApiTrans>.Inst.Push(req, (result, reply, reqBase) => {
			if (result == "success") {
				Global.Data.User.ModifyStats();

				if(isHelper)
				{
					Global.Data.User.Helper.Costume = req.idx;
				}
				else if(Global.Data.User.CharacterInven.ContainsKey(req.charIdx))
				{
					Global.Data.User.CharacterInven[req.charIdx].costume = req.idx;
				}

				Global.Manager.UI.Panel.RefreshCostumePanelInfo();
				Global.Manager.UI.Panel.PartyFlags = true;

				ClosePanel();
			}
			else
			{
				ClosePanel();
				Global.Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL, new object[] { Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText(result) });
				Global.Manager.UI.Panel.RefreshCostumePanelInfo();
				Global.Manager.UI.Panel.PartyFlags = true;
			}
		});
	}

	/// <summary>
	/// Same flow as wearing, but it sends index 0. The stored costume becomes 0, so SetButton no
	/// longer finds this costume worn.
	/// </summary>
	public void OnClickWearingBtn() {
		CostumeSet.Req req = new CostumeSet.Req();
		req.charIdx = costumeInfo.Character;
		req.idx = 0;

		Core.Utils.Singleton<ApiTrans>.Inst.Push(req, (result, reply, reqBase) => {
			if (result == "success") {
				Global.Data.User.ModifyStats();

				if(isHelper)
				{
					Global.Data.User.Helper.Costume = req.idx;
				}
				else if(Global.Data.User.CharacterInven.ContainsKey(req.charIdx))
				{
					Global.Data.User.CharacterInven[req.charIdx].costume = req.idx;
				}

				Global.Manager.UI.Panel.RefreshCostumePanelInfo();
				Global.Manager.UI.Panel.PartyFlags = true;

				ClosePanel();
			}
			else
			{
				ClosePanel();
				Global.Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL, new object[] { Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText(result) });
				Global.Manager.UI.Panel.RefreshCostumePanelInfo();
				Global.Manager.UI.Panel.PartyFlags = true;
			}
		});
	}

	/// <summary>
	/// Only diamond changes refresh the balance display, even when the costume is priced in PVP
	/// coin.
	/// </summary>
	public override void UpdateAsset(ASSET type)
	{
		base.UpdateAsset(type);

		if(type == ASSET.DIAMOND)
		{
			ResetCurrentAssetsCost();
		}
		
	}

	/// <summary>
	/// Shows the user's current balance of the price asset, not the price. A diamond balance of
	/// 12345 formatted "n0" shows "12,345". A price type other than these two leaves the icon and
	/// label unchanged.
	/// </summary>
	void ResetCurrentAssetsCost()
	{
		switch((ASSET)costumeInfo.Price_Type) 
		{
		case ASSET.DIAMOND:
			nodesGrp["SPCostGrpIcon"].Sprite.spriteName = "icon_dia_01";
			nodesGrp["LBCostGrpcost"].Label.text = Global.Data.User.Assets[ASSET.DIAMOND].Value.ToString("n0");
			break;
		case ASSET.PVP_COIN:
			nodesGrp["SPCostGrpIcon"].Sprite.spriteName = "icon_pcoin02";
			nodesGrp["LBCostGrpcost"].Label.text = Global.Data.User.Assets[ASSET.PVP_COIN].Value.ToDisplay();
			break;
		}
	}

	void ClosePanel () {
		EndPanel();
	}

	/// <summary>
	/// All four buttons are hidden first, so only the branch below decides which one shows. Owning
	/// the character is checked before owning the costume.
	/// </summary>
	void SetButton () {
		buyBtnGrp.SetActive(false);
		disablebuyBtn.SetActive(false);
		wearBtn.SetActive(false);
		wearingBtn.SetActive(false);

		//char Have할 경우.
		bool iNext = true;
		if(!Global.Manager.UI.Data.Unit[costumeInfo.Character].isHave)
		{
			iNext = false;
		}

		if(!iNext || !Global.Data.User.CostumeMap.IsValiate(costumeIdx))
		{
			GameObject activeGo = null;

			if( !iNext )
			{
				//char is not have
				
				disablebuyBtn.SetActive(true);
				buyBtnGrp.SetActive(false);
				activeGo = disablebuyBtn;
			}
			else if(costumeInfo.Billing_ID != 0) {
				//iap
				disablebuyBtn.SetActive(false);
				buyBtnGrp.SetActive(true);
				activeGo = buyBtn;
			}
			else if(costumeInfo.Price_Type == 6)
			{
				disablebuyBtn.SetActive(false);
				buyBtnGrp.SetActive(true);
				activeGo = buyBtn;
			}
			else if(Global.Data.User.Assets[(ASSET)costumeInfo.Price_Type].Value < (BigInteger)costumeInfo.Price) {
				disablebuyBtn.SetActive(true);
				buyBtnGrp.SetActive(false);
				activeGo = disablebuyBtn;
			}
			else
			{
				disablebuyBtn.SetActive(false);
				buyBtnGrp.SetActive(true);
				activeGo = buyBtn;
			}
			
			// The BuyDesc text set here is replaced by SetCostIcon with the store price when the
			// costume is billed.
			if(activeGo)
			{
				activeGo.transform.Find ("BuyDesc").GetComponent<UILabel>().text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ArmShop_004"].Text;
				SetCostIcon(activeGo);
			}
		}
		else
		{
			// For a non-helper, the character must be in CharacterInven and its costume must equal
			// this index for the costume to count as worn.
			bool isWearing = isHelper ? Global.Data.User.Helper.Costume == costumeIdx
				: (Global.Data.User.CharacterInven.ContainsKey(costumeInfo.Character) && Global.Data.User.CharacterInven[costumeInfo.Character].costume == costumeIdx);
			wearingBtn.SetActive(isWearing);
			wearBtn.SetActive(!isWearing);
		}
	}
	
	/// <summary>
	/// Expects children named CostIcon, BuyCost and BuyDesc under the given button. A billed
	/// costume hides the icon and cost and shows the store's localized price as the description. An
	/// asset price shows the icon and amount instead.
	/// </summary>
	void SetCostIcon( GameObject goActive ) {
		UISprite icon = goActive.transform.Find ("CostIcon").GetComponent<UISprite>();
		UILabel cost = goActive.transform.Find ("BuyCost").GetComponent<UILabel>();
		UILabel desc = goActive.transform.Find ("BuyDesc").GetComponent<UILabel>();

		GameObject iconActive = goActive.transform.Find ("CostIcon").gameObject;
		GameObject costActive = goActive.transform.Find ("BuyCost").gameObject;
		GameObject descActive = goActive.transform.Find ("BuyDesc").gameObject;
		
		if( costumeInfo.Billing_ID != 0 ) {
			iconActive.SetActive( false );
			costActive.SetActive( false );
			descActive.SetActive( true );
			icon.spriteName = string.Empty;
			
			Table.Sheet.Billing.Item billing = Core.Utils.Singleton<Table.Manager>.Inst.Data.pBilling.Items[costumeInfo.Billing_ID];
			string storeProductCode = Core.Utils.Singleton<Platform.DradevoPlatform>.Inst.GetStoreProductCode( billing );

			// The price comes from store metadata keyed by the platform product code. Without an
			// entry the description shows "Unknown".
			if(Platform.IAPBase.Meta.ContainsKey(storeProductCode))
			{
				Platform.IAPBase.IAPDesc iapDesc = Platform.IAPBase.Meta[storeProductCode];
				if(desc)
				{
					desc.text = iapDesc.localizedPrice;
				}
			}
			else
			{
				if(desc)
				{
					desc.text = "Unknown";
				}
			}
		} else {
			iconActive.SetActive( true );
			costActive.SetActive( true );
			descActive.SetActive( false );
			
			switch((ASSET)costumeInfo.Price_Type) {
			case ASSET.DIAMOND:
				icon.spriteName = "icon_dia_01";
				if( cost ) {
					// A diamond price of 1500 shows "1,500". A PVP coin price goes through
					// BigInteger.ToDisplay instead.
					cost.text = costumeInfo.Price.ToString("n0");
				}
				break;
			case ASSET.PVP_COIN:
				icon.spriteName = "00_Common_dollar";
				if( cost ) {
					cost.text = new BigInteger((long)costumeInfo.Price).ToDisplay();
				}
				break;
			}
		}
	}
	
	
	/// <summary>
	/// Every key used here must exist among the panel's children, or the dictionary indexer throws.
	/// buyBtn holds GOBuyBtnGrp, which gets the buy click handler. buyBtnGrp holds GOBuyGrp, which
	/// SetButton toggles.
	/// </summary>
	void SetObject () {
		nodesGrp = Global.Manager.UI.Util.GetAllChild(this.transform);

		titleLabel = nodesGrp["LBTitle"].Label;
		closeBtn = nodesGrp["GOCloseBtn"].GameObject;
		costumeImage = nodesGrp["SPIcon_Costume"].Sprite;
		costumeEffectBg = nodesGrp["SPEffectBg"].Sprite;
		useTimeLabel = nodesGrp["LBLBPartyBonusInfo"].Label;
		
		buyBtn = nodesGrp["GOBuyBtnGrp"].GameObject;
		buyBtnGrp = nodesGrp["GOBuyGrp"].GameObject;
		wearingBtn = nodesGrp["GOWearingBtn"].GameObject;
		wearBtn = nodesGrp["GOWearBtn"].GameObject;
		disablebuyBtn = nodesGrp["GODisableBuyBtn"].GameObject;
		buyDesc = nodesGrp["LBBuyDesc"].Label;
	}

	/// <summary>
	/// These labels do not depend on the costume, so they are set only on first Init.
	/// </summary>
	void SetText() {
		wearBtn.transform.Find ("Label").GetComponent<UILabel>().text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Costume_04"].Text;
		wearingBtn.transform.Find ("Label").GetComponent<UILabel>().text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Costume_05"].Text;
	}

	#region NET : Interface - IAP
	/// <summary>
	/// IfErrorThrowException sends a failed result into the catch block, so the reply is decoded
	/// only after success. The finally block runs in both cases: it closes the connecting panel,
	/// ends this panel and refreshes the calling shop.
	/// </summary>
	void IAPResp(string result, string reply, ReqBase reqBase) {
		try {			
			AppLogger.Debug ("CustomInfoPanel.IAPResp. result:{0}, reply:{1}", result, reply);
			
			// Check validity.
			Core.Utils.Singleton<ApiTrans>.Inst.IfErrorThrowException(result);
			
			IapEndProcess.Ack data = NJson.Decode<IapEndProcess.Ack>(reply);
			RewardList rewardList = data.rewardList;

			if( data.iap != null ) {
				// The purchase record is stored in IAPHistory under its product ID, replacing any
				// earlier entry with the same ID.
				Global.Data.User.IAPHistory[data.iap.ProuctId] = data.iap;
			}

			//update gold, cash, inventory
			Global.Box.Arms.ApplyRewardList( rewardList );

			Global.Manager.UI.Panel.RefreshCostumePanelInfo();
			Global.Manager.UI.Panel.PartyFlags = true;
		} catch( Exception e ) {
			AppLogger.OnException(e, false);
		} finally {
			if( Global.Manager.UI.Panel.IsActive(UI_PANEL.CONNECTING_PANEL) ) {
				GameObject go = Global.Manager.UI.Panel.LoadPanel(UI_PANEL.CONNECTING_PANEL);
				go.GetComponent<SubBasePanel>().EndPanel();
			}
			
			EndPanel();

			// A value of 1 refreshes the weapon shop and its character icons, and 2 refreshes the
			// promotion shop. Other values refresh nothing.
			if(nCallPanel == 1)
			{
				Global.Manager.UI.Panel.RefreshWeaponShop();
				Global.Manager.UI.Panel.RefreshWeaponShopCharIcon();
			}
			else if(nCallPanel == 2)
			{
				Global.Manager.UI.Panel.RefreshPromotionShop();
			}
		}
	}
	#endregion
}
