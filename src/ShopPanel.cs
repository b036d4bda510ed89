/*
 * Runs a shop screen with seven sections: weapon, premium, buff, cash, PvP, raid and promotion.
 * Each section is a list object, built once from its UI group and reused, and only one is shown at
 * a time. Init reads the section from data[0] and an optional character index from data[1], wires
 * the selector buttons, then goes through InitPanelSelecter. That records nowPanel, refreshes the
 * currency display, highlights the matching button and calls the Show method that hides the other
 * lists. nowPanel gates per-frame polling, asset refreshes and the Refresh* calls, so they only
 * touch the visible list. Tutorial hooks attach guide objects to buttons and advance or close
 * tutorial scenes.
 */
using UnityEngine;
using System.Collections.Generic;
using App.Enum;
using Core.BigInt;

public class ShopPanel : TSBasePanel
{

	public GameObject panelTopRightGrp;
	public GameObject selecterGrp;
	public GameObject weaponShopGrp;
	public GameObject buffShopGrp;
	public GameObject cashShopGrp;
	public GameObject pvpShopGrp;
	public GameObject raidShopGrp;
	public GameObject premiumShopGrp;
	public GameObject promotionShopGrp;
	public GameObject diaPlusBtn;
	public GameObject objCollider;
	public GameObject objItemList;

	/// <summary>
	/// Maps each SHOP_TYPE to its selector button. AlloctateSelectBtn rebuilds it on every Init.
	/// SwtichSelect indexes every enum value, so all seven entries must be present.
	/// </summary>
	Dictionary<SHOP_TYPE, GameObject> dGoSelecterBtn = null;
	WeaponShopList weaponShop = null;
	BuffShopList buffShop = null;
	CashShopList cashShop = null;
	PvPShopList pvpShop = null;
	RaidShopList raidShop = null;
	PremiumShopList premiumShop = null;
	PromotionShopList promotionShop = null;
	/// <summary>
	/// Character whose weapon list and icon are selected. A value of 0 coming from data is replaced
	/// in Init before any list sees it.
	/// </summary>
	int nowCharIdx = 0;
	/// <summary>
	/// Section currently shown. On the first Init it starts as PROMOTION, and data[0] overrides it
	/// whenever data is passed.
	/// </summary>
	SHOP_TYPE nowPanel;

	public ShopCharIcon charIcon;
	public GameObject charterSelecterGrp;

	public GameObject AnchorPivotObject;

	public GameObject goNotice;
	public GameObject goNoticepromotion;
	/// <summary>
	/// Casts the enum to int, so the number follows the declaration order of SHOP_TYPE (WEAPON 0,
	/// PREMIUM 1, BUFF 2, and so on), not the on-screen button order.
	/// </summary>
	public int NowPanel
	{
		get
		{
			return (int)nowPanel;
		}
	}
    /// <summary>
    /// Set by the AttachShop*Click hooks. Cleared in CloseTutorial for progress indexes 2 and 10,
    /// or when the buff tutorial is waiting on a reward.
    /// </summary>
    private bool bIsTutorial;
	private int nCostumeCharIndex;
	private bool currentWeaponChrSaleAlarmState;
	private bool currentBuffSaleAlarmState;

    /// <summary>
    /// Per-frame polling happens only while the panel is fully opened, and only for the visible
    /// section: the weapon hot-deal countdown and the cash sold-out state.
    /// </summary>
    public void Update()
    {
		if (this.panelState != PANEL_STATE.OPENED)
        {
            return;
        }

		if(weaponShop != null && nowPanel == SHOP_TYPE.WEAPON)
		{
			weaponShop.SetHotDealTTL();
		}
		
		if(cashShop != null && nowPanel == SHOP_TYPE.CASH)
		{
			cashShop.SoldOutInfo();
		}
    }
	public override void Init (UI_PANEL panel, object[] data)
	{
		base.Init (panel, data);

		// A null weaponShop marks the first Init. The lists and the icon row are created once
		// here, and later Init calls reuse them with their existing state.
		if(weaponShop == null)
		{
			nowPanel = SHOP_TYPE.PROMOTION;

			// data[1] is optional and unboxed with an int cast, so it must hold a boxed int.
			if(data != null && data.Length >= 2)
			{
				nowCharIdx = (int)data[1];
			}
			
			// An index of 0 is replaced with 9999 before being passed to WeaponShopList and the
			// icon row.
			if(nowCharIdx == 0)
			{
				nowCharIdx = 9999;
			}

			charIcon = new ShopCharIcon(charterSelecterGrp);

			weaponShop = new WeaponShopList(weaponShopGrp, nowCharIdx);
			buffShop = new BuffShopList(buffShopGrp);
			cashShop = new CashShopList(cashShopGrp);
			pvpShop = new PvPShopList(pvpShopGrp);
			raidShop = new RaidShopList( raidShopGrp );
			premiumShop = new PremiumShopList(premiumShopGrp);
			promotionShop = new PromotionShopList(promotionShopGrp);
		}

		// Without data the previous nowPanel is kept, which is PROMOTION on the first open.
		if(data != null)
		{
			nowPanel = (SHOP_TYPE)data[0];
		}

		// The dictionary must exist before SetSelecterBtn wires clicks and before SetData reaches
		// SwtichSelect, which indexes it.
		AlloctateSelectBtn ();
		SetSelecterBtn ();
		SetEventListener ();

		// Always initializes the weapon list and the character icons with nowCharIdx first.
		// SetData then switches to the requested section, and that switch hides the weapon list
		// again if another section was asked for.
		ShowWeaponShop (nowCharIdx);
		// PvP and raid buttons are hidden. SetSelecterBtn also gives them no click handler.
		selecterGrp.transform.Find("PvPShopBtn").gameObject.SetActive(false);
		selecterGrp.transform.Find("RaidShopBtn").gameObject.SetActive(false);

		Global.Info.IsShowIapPopUp = true;

		SetScreenResolution(AnchorPivotObject);

		SetData ();
		SetNotice();

		// Forces the selection so the early return in SelectedCharacter is bypassed. Example: data
		// {WEAPON, 3} sets nowCharIdx to 3 above, and SelectedCharacter(3, true) still refreshes
		// the icon and the weapon list.
		if(data != null && data.Length >= 2)
		{
			SelectedCharacter( (int)data[1], true );
		}
        SetSuddenSaleAlarm();
        int nProgressIndex = Global.Manager.UI.Panel.GetProgressTutorialIndex();

        //최초 가챠 튜토리얼 , 첫 스파인 가챠 가이드
        if (nProgressIndex == 10 || nProgressIndex == 2)
        {
            // When a tutorial step opens the shop on a section other than the one it guides to,
            // the scene is advanced before the main panel is notified.
            switch (nProgressIndex)
            {
                case 10:
                    if (nowPanel != SHOP_TYPE.WEAPON)
                    {
                        Global.Manager.UI.Panel.TutorialNextScene(2, true);
                    }
                    break;
                case 2:
                    if (nowPanel != SHOP_TYPE.BUFF)
                    {
                        Global.Manager.UI.Panel.TutorialNextScene(2, true);
                    }
                    break;
            }

            MainPanel mainPanel = (MainPanel)Global.Manager.UI.Panel.Control[UI_PANEL.MAIN_PANEL];
            mainPanel.ClickTutorialShopPanel();
        }
        // The battle scenario is paused until the TUTORIAL_STAGE_PAUSE tutorial is done. EndPanel
        // resumes it on every close.
        if (!Global.Manager.UI.Panel.IsDoneTutorial((int)Core.Utils.Singleton<Table.Manager>.Inst.Data.pCONST.Items["TUTORIAL_STAGE_PAUSE"].Value))
        {
            Global.Manager.Battle.Scenario.Pause();
        }
	}

	void SetData()
	{
		InitPanelSelecter (nowPanel);
	}

	/// <summary>
	/// The currency label is refreshed for all three currencies. A list is refreshed only when the
	/// changed currency is the one paired with the visible section: diamond for buff and weapon,
	/// PvP coin for PvP, raid point for raid.
	/// </summary>
	public override void UpdateAsset (ASSET type)
	{
		if(type == ASSET.DIAMOND ||
		   type == ASSET.PVP_COIN ||
		   type == ASSET.RAID_POINT)
		{
			SetAsset();
		}
		if(nowPanel == SHOP_TYPE.BUFF && type == ASSET.DIAMOND)
		{
			buffShop.RefrashItems();
		}
		if(nowPanel == SHOP_TYPE.WEAPON && type == ASSET.DIAMOND)
		{
			weaponShop.RefrashItems();
		}
		if(nowPanel == SHOP_TYPE.PVP && type == ASSET.PVP_COIN)
		{
			pvpShop.RefrashItems();
		}
		if(nowPanel == SHOP_TYPE.RAID && type == ASSET.RAID_POINT)
		{
			raidShop.RefrashItems();
		}
	}

	/// <summary>
	/// Notices appear only when Global.Info.Language is "KO". Cash and premium use goNotice,
	/// promotion uses goNoticepromotion, and every other section hides both.
	/// </summary>
	void SetNotice()
	{
		if(nowPanel == SHOP_TYPE.CASH ||nowPanel == SHOP_TYPE.PREMIUM)
		{
			if(Global.Info.Language == "KO")
			{
				goNotice.SetActive(true);
			}
			else
			{
				goNotice.SetActive(false);
			}
			goNoticepromotion.SetActive(false);
		}
		else if(nowPanel == SHOP_TYPE.PROMOTION)
		{
			if(Global.Info.Language == "KO")
			{
				goNoticepromotion.SetActive(true);
			}
			else
			{
				goNoticepromotion.SetActive(false);
			}
			goNotice.SetActive(false);
		}
		else
		{
			goNotice.SetActive(false);
			goNoticepromotion.SetActive(false);
		}
	}

	/// <summary>
	/// Each Show method deactivates the other six lists before activating and initializing its own.
	/// The character icon row stays visible only for the weapon section.
	/// </summary>
	void ShowPromotionShop()
	{
		buffShop.DisActive();
		weaponShop.DisActive ();
		cashShop.DisActive ();
		pvpShop.DisActive ();
		raidShop.DisActive ();
		premiumShop.DisActive();
		promotionShop.OnActive();
		promotionShop.Init();
		charIcon.DisActive ();
	}
	void ShowWeaponShop(int nCharIndex)
	{
		nowCharIdx = nCharIndex;

		buffShop.DisActive();
		cashShop.DisActive();
		pvpShop.DisActive ();
		raidShop.DisActive ();
		premiumShop.DisActive();
		promotionShop.DisActive();
		weaponShop.OnActive ();
		weaponShop.Init (nowCharIdx);
		charIcon.OnActive ();
		charIcon.SelectIcon (nowCharIdx);
		charIcon.RefrashIcon ();

		// During weapon tutorial progress 10, reaching the weapon list hides the guide marker on
		// the button and advances the tutorial.
		if(bIsTutorial && Global.Manager.UI.Panel.GetProgressTutorialIndex() == 10)
		{
			selecterGrp.transform.Find("WeaponBtn").transform.Find("TutorialWeapon").gameObject.SetActive(false);
			Global.Manager.UI.Panel.TutorialNextScene(3, true);
		}
	}
	void ShowPremiumShop()
	{
		buffShop.DisActive();
		weaponShop.DisActive ();
		cashShop.DisActive ();
		pvpShop.DisActive ();
		raidShop.DisActive ();
		promotionShop.DisActive();
		premiumShop.OnActive();
		premiumShop.Init();
		charIcon.DisActive ();
	}
	void ShowBuffShop()
	{
		weaponShop.DisActive ();
		cashShop.DisActive ();
		pvpShop.DisActive ();
		raidShop.DisActive ();
		premiumShop.DisActive();
		promotionShop.DisActive();
		buffShop.OnActive();
		buffShop.Init();
		charIcon.DisActive ();

		// For buff tutorial progress 2, a pending reward wait only drops the tutorial flag.
		// Otherwise the guide marker is hidden, the scene is advanced, and the button's tutorial
		// depth sorting is switched off.
		if (bIsTutorial)
		{
		  if(Global.Manager.UI.Panel.GetProgressTutorialIndex() == 2)
		  {
            // 구글 리뷰 튜토리얼 대기 상태
            if (Global.Manager.UI.Panel.IsTutorialCheckRewardWait(2))
            {
                bIsTutorial = false;
            }
            else
            {
                selecterGrp.transform.Find("BuffShopBtn").transform.Find("TutorialSpeed").gameObject.SetActive(false);
                Global.Manager.UI.Panel.TutorialNextScene(3, true);

                Global.Manager.UI.Panel.ChangeTutorialDepthSorting(selecterGrp.transform.Find("BuffShopBtn").gameObject, false, 12);
            }
		  }
		}
	}

	void ShowCashShop()
	{
		buffShop.DisActive();
		weaponShop.DisActive ();
		pvpShop.DisActive ();
		raidShop.DisActive ();
		premiumShop.DisActive();
		promotionShop.DisActive();
		cashShop.OnActive ();
		cashShop.Init();
		charIcon.DisActive ();
	}

	/// <summary>
	/// PvP and raid lists are activated through OnAction rather than OnActive.
	/// </summary>
	void ShowPvPShop()
	{
		weaponShop.DisActive();
		buffShop.DisActive();
		cashShop.DisActive();
		raidShop.DisActive();
		premiumShop.DisActive();
		promotionShop.DisActive();
		pvpShop.OnAction();
		pvpShop.Init();
		charIcon.DisActive();
	}

	void ShowRaidShop()
	{
		weaponShop.DisActive();
		buffShop.DisActive();
		cashShop.DisActive();
		pvpShop.DisActive();
		premiumShop.DisActive();
		promotionShop.DisActive();
		raidShop.OnAction();
		raidShop.Init();
		charIcon.DisActive();
	}

	public void RefreshHotDeal()
	{
		weaponShop.SetHotDealItem();
	}

	void SetSelectButtonDisableImage()
	{
		UISprite uiSprite_Weapon = selecterGrp.transform.Find("WeaponBtn").Find("Icon").GetComponent<UISprite>();
		uiSprite_Weapon.spriteName = "03_Shop_Menu01Weapon_disable";

		UISprite uiSprite_Buff = selecterGrp.transform.Find("BuffShopBtn").Find("Icon").GetComponent<UISprite>();
		uiSprite_Buff.spriteName = "03_Shop_Menu02Penguin_disable";

		UISprite uiSprite_Pemium = selecterGrp.transform.Find("PremiumBtn").Find("Icon").GetComponent<UISprite>();
		uiSprite_Pemium.spriteName = "03_Shop_Menu04Dealer_disable";
	}

	/// <summary>
	/// A new dictionary is built each call, so repeated Init calls never hit a duplicate-key Add. A
	/// missing child name makes Find return null and the .gameObject access throw.
	/// </summary>
	void AlloctateSelectBtn()
	{
		dGoSelecterBtn = new Dictionary<SHOP_TYPE, GameObject>();
		dGoSelecterBtn.Add(SHOP_TYPE.WEAPON, selecterGrp.transform.Find("WeaponBtn").gameObject);
		dGoSelecterBtn.Add(SHOP_TYPE.BUFF, selecterGrp.transform.Find("BuffShopBtn").gameObject);
		dGoSelecterBtn.Add(SHOP_TYPE.CASH, selecterGrp.transform.Find("CashShopBtn").gameObject);
		dGoSelecterBtn.Add(SHOP_TYPE.PVP, selecterGrp.transform.Find("PvPShopBtn").gameObject);
		dGoSelecterBtn.Add(SHOP_TYPE.RAID, selecterGrp.transform.Find("RaidShopBtn").gameObject);
		dGoSelecterBtn.Add(SHOP_TYPE.PREMIUM, selecterGrp.transform.Find("PremiumBtn").gameObject);
		dGoSelecterBtn.Add(SHOP_TYPE.PROMOTION, selecterGrp.transform.Find("PromotionBtn").gameObject);
	}

	void SetSelecterBtn()
	{
		UIEventListener.Get(dGoSelecterBtn[SHOP_TYPE.WEAPON]).onClick = SelectBtnClick;
		UIEventListener.Get(dGoSelecterBtn[SHOP_TYPE.BUFF]).onClick = SelectBtnClick;
		UIEventListener.Get(dGoSelecterBtn[SHOP_TYPE.CASH]).onClick = SelectBtnClick;
		UIEventListener.Get(dGoSelecterBtn[SHOP_TYPE.PREMIUM]).onClick = SelectBtnClick;
		UIEventListener.Get(dGoSelecterBtn[SHOP_TYPE.PROMOTION]).onClick = SelectBtnClick;
	}

	/// <summary>
	/// The sound component, if present, plays first. Routing is by GameObject name, so the names
	/// must match the hierarchy names used in AlloctateSelectBtn; an unknown name does nothing.
	/// </summary>
	void SelectBtnClick(GameObject go)
	{
		EFUISoundPlay soundPlay = go.GetComponent<EFUISoundPlay>();
		
		if(soundPlay != null)
		{
			soundPlay.OnApply();
		}

		switch(go.name)
		{
		case "WeaponBtn" :
			InitPanelSelecter(SHOP_TYPE.WEAPON);
			break;
		case "BuffShopBtn" :
			InitPanelSelecter(SHOP_TYPE.BUFF);
			break;
		case "CashShopBtn" :
			InitPanelSelecter(SHOP_TYPE.CASH);
			break;
		case "PvPShopBtn" :
			InitPanelSelecter(SHOP_TYPE.PVP);
			break;
		case "RaidShopBtn" :
			InitPanelSelecter(SHOP_TYPE.RAID);
			break;
		case "PremiumBtn" :
			InitPanelSelecter(SHOP_TYPE.PREMIUM);
			break;
		case "PromotionBtn" :
			InitPanelSelecter(SHOP_TYPE.PROMOTION);
			break;
		}
	}

	/// <summary>
	/// SetAsset reads nowPanel, so nowPanel must be assigned before it is called.
	/// </summary>
	void InitPanelSelecter(SHOP_TYPE type)
	{
		nowPanel = type;
		SetAsset();
		
		// There is no case for PVP or RAID, so selecting either only updates nowPanel, the
		// currency display and the notices.
		switch(type)
		{
		case SHOP_TYPE.WEAPON :
			SwtichSelect(SHOP_TYPE.WEAPON);
			ShowWeaponShop(nowCharIdx);
			break;
		case SHOP_TYPE.CASH :
			SwtichSelect(SHOP_TYPE.CASH);
			ShowCashShop();
			break;
		case SHOP_TYPE.BUFF :
			SwtichSelect(SHOP_TYPE.BUFF);
			ShowBuffShop();
			break;
		case SHOP_TYPE.PREMIUM :
			SwtichSelect(SHOP_TYPE.PREMIUM);
			ShowPremiumShop();
			break;
		case SHOP_TYPE.PROMOTION :
			SwtichSelect(SHOP_TYPE.PROMOTION);
			ShowPromotionShop();
			break;
		}
		SetNotice();
	}

	void SwtichSelect(SHOP_TYPE type)
	{
		// Exactly one button is highlighted. Every enum value is looked up, so a SHOP_TYPE without
		// a dictionary entry throws KeyNotFoundException.
		foreach(SHOP_TYPE buttonType in System.Enum.GetValues(typeof(SHOP_TYPE)))
		{
			if(type == buttonType)
			{
				AvtiveSelectBtn(dGoSelecterBtn[buttonType]);
			}
			else
			{
				InAvtiveSelectBtn(dGoSelecterBtn[buttonType]);
			}
		}
	}

	void AvtiveSelectBtn(GameObject go)
	{
		GameObject effect = go.transform.Find("Effect").gameObject;
		UILabel label = go.transform.Find("Label").GetComponent<UILabel>();
		effect.SetActive(true);
		label.color = new Color32(251, 251, 208, 255);
	}

	void InAvtiveSelectBtn(GameObject go)
	{
		GameObject effect = go.transform.Find("Effect").gameObject;
		UILabel label = go.transform.Find("Label").GetComponent<UILabel>();
		effect.SetActive(false);

		// Inactive PvP and raid labels get a different tint from the other buttons.
		if(go.name == "PvPShopBtn" || go.name == "RaidShopBtn")
		{
			label.color = new Color32(97, 92, 101, 255);
		}
		else
		{
			label.color = new Color32(255, 255, 255, 255);
		}
	}

	/// <summary>
	/// All children of AssetGrp are hidden first, then exactly one group is shown.
	/// </summary>
	public void SetAsset()
	{
		Transform assetBtn = panelTopRightGrp.transform.Find("AssetGrp");

		for(int i = 0, count = assetBtn.childCount; i < count; i++)
		{
			Transform child = assetBtn.GetChild(i);
			
			child.gameObject.SetActive(false);
		}

		SHOP_TYPE shopType = nowPanel;

		// PvP and raid share PvPCoinGrp and only swap the icon sprite. Their values go through
		// BigInteger.ToDisplay(false).
		if(shopType == SHOP_TYPE.PVP)
		{
			assetBtn.Find("PvPCoinGrp").gameObject.SetActive(true);
			
			UILabel titleLabel = assetBtn.Find("PvPCoinGrp").Find("LabelGrp").Find("Label").GetComponent<UILabel>();
			UISprite iconSprite = assetBtn.Find("PvPCoinGrp").Find("LabelGrp").Find("Icon").GetComponent<UISprite>();
			
			titleLabel.text = new BigInteger(Global.Data.User.Assets[ASSET.PVP_COIN].Value).ToDisplay(false);
			iconSprite.spriteName = "icon_pcoin01";
		}
		else if(shopType == SHOP_TYPE.RAID)
		{
			assetBtn.Find("PvPCoinGrp").gameObject.SetActive(true);
			
			UILabel titleLabel = assetBtn.Find("PvPCoinGrp").Find("LabelGrp").Find("Label").GetComponent<UILabel>();
			UISprite iconSprite = assetBtn.Find("PvPCoinGrp").Find("LabelGrp").Find("Icon").GetComponent<UISprite>();
			
			titleLabel.text = new BigInteger(Global.Data.User.Assets[ASSET.RAID_POINT].Value).ToDisplay(false);
			iconSprite.spriteName = "icon_Rcoin01";
		}
		else
		{
			assetBtn.Find("DiaGrp").gameObject.SetActive(true);
			
			UILabel titleLabel = assetBtn.Find("DiaGrp").Find("LabelGrp").Find("Label").GetComponent<UILabel>();
			// The "n0" format adds group separators with no decimals, so 12345 shows as "12,345"
			// under a culture that uses commas.
			titleLabel.text = Global.Data.User.Assets[ASSET.DIAMOND].Value.ToString("n0");
		}
	}

	void SetEventListener()
	{
		UIEventListener.Get(panelTopRightGrp.transform.Find("Close").gameObject).onClick = this.ClickCloseShopBtn;

		UIEventListener.Get(diaPlusBtn).onClick = DiaPlusBtnClick;
	}
	/// <summary>
	/// Switches to the cash section. It does nothing when cash is already shown.
	/// </summary>
	void DiaPlusBtnClick(GameObject go)
	{
		if (nowPanel == SHOP_TYPE.CASH) {
			return;
		}

		nowPanel = SHOP_TYPE.CASH;
		
		SetData ();
	}

	/// <summary>
	/// Clears the IAP popup flag set in Init and resumes the scenario. It also closes the tutorial
	/// if one is active; after ClickCloseShopBtn, that happens only when CloseTutorial left
	/// bIsTutorial set.
	/// </summary>
	public override void EndPanel ()
	{
		base.EndPanel ();
		Global.Info.IsShowIapPopUp = false;
		Global.Manager.Battle.Scenario.Resume();

		if(bIsTutorial)
		{
			CloseTutorial();
		}
	}
	/// <summary>
	/// Ends this panel, then opens the game info panel in costume mode with the character and
	/// costume indexes.
	/// </summary>
	public void OpenCostumePanel(int nCharIndex, int costumeIdx)
	{
		EndPanel();

		Global.Manager.UI.Panel.ShowPanel(UI_PANEL.GAME_INFO_PANEL, new object[] { CHAR_INFO_PANEL_TYPE.COSTUME, nCharIndex, costumeIdx });
	}

	/// <summary>
	/// If the buff section is not shown, the guide object is parented under the button's
	/// TutorialSpeed marker, which is activated and raised in depth sorting. If the buff section is
	/// already shown, the tutorial advances directly.
	/// </summary>
	public void AttachShopBuffClick(GameObject goAttach)
	{
		bIsTutorial = true;
		if(nowPanel != SHOP_TYPE.BUFF)
		{
			Global.Manager.UI.Util.SetChild(selecterGrp.transform.Find("BuffShopBtn").transform.Find("TutorialSpeed").gameObject, goAttach, -1);
			selecterGrp.transform.Find("BuffShopBtn").transform.Find("TutorialSpeed").gameObject.SetActive(true);
			Global.Manager.UI.Panel.ChangeTutorialDepthSorting(selecterGrp.transform.Find("BuffShopBtn").gameObject, true, 0);
		}
		else
		{
			Global.Manager.UI.Panel.TutorialNextScene(3, true);
		}
	}

	public void AttachBuffShopList(GameObject goAttach, int nTargetIndex)
	{
		buffShop.AttachBuffShopList(goAttach, nTargetIndex);
	}

	public void TutorialBuffItemClear()
	{
		buffShop.TutorialBuffItemClear();
	}

	public void AttachShopWeaponClick(GameObject goAttach)//상점 첫 무기 뽑기 튜토리얼
	{
		bIsTutorial = true;
		// Same as the buff hook, but without the depth sorting change.
		if(nowPanel != SHOP_TYPE.WEAPON)
		{
			Global.Manager.UI.Util.SetChild(selecterGrp.transform.Find("WeaponBtn").transform.Find("TutorialWeapon").gameObject, goAttach, -1);
			selecterGrp.transform.Find("WeaponBtn").transform.Find("TutorialWeapon").gameObject.SetActive(true);
		}
		else
		{
			Global.Manager.UI.Panel.TutorialNextScene(3, true);
		}
	}

	public void AttachWeaponShopList(GameObject goAttach, int nTargetIndex)//상점 첫 무기 뽑기 튜토리얼
	{
		weaponShop.AttachWeaponShopList(goAttach, nTargetIndex);
	}

	public void TutorialWeaponItemClear()
	{
		weaponShop.TutorialWeaponItemClear();
	}

	public void ClickCloseShopBtn(GameObject go)
	{
		CloseTutorial();
		EndPanel();
	}

	/// <summary>
	/// Acts only for progress indexes 2 and 10. It advances one scene only while the scene index is
	/// at or below 4 (buff) or 5 (weapon), and always hides that section's tutorial item list.
	/// </summary>
	void CloseTutorial()
	{
		int nProgressIndex = Global.Manager.UI.Panel.GetProgressTutorialIndex();

		//최초 가챠 튜토리얼 , 첫 스파인 가챠 가이드
		if(nProgressIndex == 2 || nProgressIndex == 10)
		{
			bIsTutorial = false;

			int nowSceneIndex = Global.Manager.UI.Panel.GetSceneIndex();

			switch(nProgressIndex)
			{
			case 2:
				if(nowSceneIndex <= 4)
				{
					Global.Manager.UI.Panel.TutorialNextScene(1, true);
				}
				buffShop.TutorialBuffItemListVisible(false);
				break;

			case 10:
				if(nowSceneIndex <= 5)
				{
					Global.Manager.UI.Panel.TutorialNextScene(1, true);
				}
				weaponShop.TutorialWeaponItemListVisible(false);
				break;
			}
		}
	}

	/// <summary>
	/// A repeated index is ignored unless isForce is set. The icon is always reselected, but the
	/// weapon list is rebuilt only when it is the visible section.
	/// </summary>
	public void SelectedCharacter(int idx, bool isForce = false)
	{
		if(nowCharIdx == idx && !isForce)
		{
			return;
		}

		nowCharIdx = idx;
		charIcon.SelectIcon(idx);

		if(nowPanel == SHOP_TYPE.WEAPON)
		{
			weaponShop.Init(nowCharIdx);
		}
	}

	public void RefreshPromotionShop()
	{
		if(nowPanel == SHOP_TYPE.PROMOTION)
		{
			promotionShop.Init();
		}
	}

	public void RefreshWeaponShop()
	{
		if(nowPanel == SHOP_TYPE.WEAPON)
		{
			weaponShop.Init();
		}
	}

	public void RefreshPremiumShop()
	{
		if(nowPanel == SHOP_TYPE.PREMIUM)
		{
			premiumShop.Init();
		}
	}

	public void RefreshWeaponShopCharIcon()
	{
		if(nowPanel == SHOP_TYPE.WEAPON && charIcon != null)
		{
			charIcon.RefrashIcon();
		}
	}

	public void RefreshBuffShop()
	{
		if(nowPanel == SHOP_TYPE.BUFF && buffShop != null)
		{
			buffShop.Init();
		}
	}
	/// <summary>
	/// Both flags are reset first, so an expired event clears its badge. An event counts as live
	/// when start_date ≤ now ≤ end_date, bounds included: with start 100 and end 200, now 200 is
	/// live and now 201 is skipped. Category 1 lights the weapon badge, category 2 the buff badge,
	/// and other categories are ignored.
	/// </summary>
	public void SetSuddenSaleAlarm()
	{
		currentWeaponChrSaleAlarmState = false;
		currentBuffSaleAlarmState = false;
		
		if(Global.Info.SuddenEvents != null)
		{
			App.Net.SuddenEventMap sudden_events = Global.Info.SuddenEvents;
			if(sudden_events.Count > 0)
			{
				var enumerator = sudden_events.GetEnumerator();
				long now = Global.Utils.Secs();
				
				while(enumerator.MoveNext())
				{
					var item = enumerator.Current;
					
					if(now < item.Value.start_date || item.Value.end_date < now)
					{
						continue;
					}
					
					if(item.Value.category == 1)
					{
						currentWeaponChrSaleAlarmState = true;
						continue;
					}
					
					if(item.Value.category == 2)
					{
						currentBuffSaleAlarmState = true;
						continue;
					}
				}
				enumerator.Dispose();
			}
		}
		
		if(currentWeaponChrSaleAlarmState)
		{
			selecterGrp.transform.Find("WeaponBtn").transform.Find("SPSale").gameObject.SetActive(true);
		}
		else
		{
			selecterGrp.transform.Find("WeaponBtn").transform.Find("SPSale").gameObject.SetActive(false);
		}
		
		if(currentBuffSaleAlarmState)
		{
			selecterGrp.transform.Find("BuffShopBtn").transform.Find("SPSale").gameObject.SetActive(true);
		}
		else
		{
			selecterGrp.transform.Find("BuffShopBtn").transform.Find("SPSale").gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Declaration order sets the integer values returned by NowPanel.
	/// </summary>
	enum SHOP_TYPE
	{
		WEAPON,
		PREMIUM,
		BUFF,
		CASH,
		PVP,
		RAID,
		PROMOTION,
	}
}
