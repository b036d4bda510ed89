/*
 * Shows one costume as an entry in a costume list and handles its buy, wear, unwear and info
 * buttons. Init caches the child widgets once per pooled object, loads the costume's table row,
 * and then SetItmeInfo fills in the title, icon, button handlers, the visible button and the
 * period text. SetButton picks one of four buttons from the unit's ownership, costume validity,
 * billing and currency state. Wear and unwear send a CostumeSet request, and on success update the
 * local inventory before telling the panel to refresh. An in-app purchase reward path closes the
 * connecting panel in a finally block.
 */
using UnityEngine;
using System;
using System.Collections.Generic; 
using App.UI;
using App.Enum;
using Table;
using Core.Utils;
using App.Net;
using Platform;
using Core;

public class CostumeItem : MonoBehaviour 
{
	/// <summary>
	/// Child nodes keyed by name. While null, SetObject and SetText have not run yet, so Init uses
	/// it as a run-once guard.
	/// </summary>
	private Dictionary<string, UnityNode> nodesGrp;
	
    private UILabel			costumeTitle = null;

    private UISprite characterIcon = null;

    private UISprite selectItemBG = null;

	private UILabel	      useTimeDesc = null;

    private GameObject buyBtn = null;

	private GameObject wearBtn = null;

	private GameObject wearingBtn = null;

	private GameObject costumeInfoBtn = null;

	private GameObject disableBtn = null;

	private UILabel wearBtnDesc = null;

	private UILabel wearingBtnDesc = null;

	private int currentCostumeIdx = 0;

	private int currentCharIdx = 0;

	/// <summary>
	/// Copied from the UI unit data in Init. Chooses between the helper inventory and the character
	/// inventory for every wear lookup and update.
	/// </summary>
	private bool helper = false;

	private bool bIsWear = false;

	/// <summary>
	/// Set by the owning list before Init is called. It decides whether the selection background is
	/// shown.
	/// </summary>
	public bool select = false;

	/// <summary>
	/// When true, WearCostume asks the panel to preview this costume.
	/// </summary>
	public bool wearing = false;

	private Table.Sheet.Costume.Item costumeTableInfo = null;

	public void Init(int costumIdx, int charIdx)
	{
		currentCostumeIdx = costumIdx;
		
		currentCharIdx = charIdx;

		// Read before the run-once setup, so a pooled item that is reused for another unit gets
		// the right helper flag.
		helper = Global.Manager.UI.Data.Unit[charIdx].isHelper;

		// Pooled items are reused for many costumes, so widget lookup and static label text are
		// done only on the first Init.
		if(nodesGrp == null)
		{
			SetObject();

			SetText();
		}

		// Index 0 marks an empty slot. The item hides itself and keeps whatever costume table row
		// it held before.
		if(currentCostumeIdx == 0)
		{
			SetActive(false);
			return;
		}
		else
		{
			SetActive(true);
		}

		costumeTableInfo = Singleton<Table.Manager>.Inst.Data.pCostume.Items[currentCostumeIdx];

		bIsWear = true;

		selectItemBG.gameObject.SetActive(bIsWear);

		// This second call decides the final background state, so the visible result follows
		// select.
		selectItemBG.gameObject.SetActive(select);

		SetItmeInfo();
    }

	public void RefreshItem()
	{
		if(currentCostumeIdx == 0)
		{
			return;
		}
		
		SetButton();

		SetUseTimeDesc();
	}

	/// <summary>
	/// SetBtnClickEvent must run before SetButton, because SetCostIcon may replace the buy button's
	/// click handler with RewardBtnClick and that replacement has to win.
	/// </summary>
	private void SetItmeInfo()
	{
		SetCostumeInfo();
		SetBtnClickEvent();
		SetButton();
		SetUseTimeDesc();
	}

	private void SetCostumeInfo()
	{
        if (costumeTableInfo == null)
        {
            return;
        }

		if (costumeTitle)
        {
            costumeTitle.text = costumeTableInfo.Name;
		}

        if (characterIcon)
        {
			characterIcon.atlas = Global.Manager.UI.Data.AtlasPool.Get(costumeTableInfo.Sale_Img_Path);
			characterIcon.spriteName = costumeTableInfo.Sale_Img;
        }
    }

	/// <summary>
	/// Builds the period text in one of two ways. If the user already holds the costume
	/// (IsValiate), it shows a single line: unlimited, remaining days, or a fixed end time.
	/// Otherwise it shows the table's use-period line and then a sale-period line, separated by a
	/// newline.
	/// </summary>
	private void SetUseTimeDesc()
	{
        if(useTimeDesc == null)
        {
            return;
        }

        string strTimeDesc = string.Empty;

        if(Global.Data.User.CostumeMap.IsValiate(currentCostumeIdx))
		{
            switch (costumeTableInfo.Use_period_Type)
            {
                case 0: // 기간 제한 없음
					strTimeDesc = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Costume_06"].Text;
                    break;
                case 1: // N일 까지
					strTimeDesc = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Costume_02"].Text + " : " + Global.Data.User.CostumeMap.GetRemainDay(currentCostumeIdx);
                    break;
                case 2:// {설정시간}까지
                    DateTime useEndTime;
                    // If Use_period_Opt does not parse, TryParse leaves DateTime.MinValue, so the
                    // label reads 0001-01-01 00:00.
                    DateTime.TryParse(costumeTableInfo.Use_period_Opt,out useEndTime);
					strTimeDesc = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Costume_02"].Text + " : " + useEndTime.ToString("yyyy-MM-dd HH:mm") + " " + Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_210"].Text;
                    break;
                default:
                    break;
            }
        }
		else
		{ 
            switch (costumeTableInfo.Use_period_Type)
            {
                case 0: // 기간 제한 없음
					strTimeDesc += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Costume_06"].Text + "\n";
                    break;
                case 1: // N일 까지
					// For a costume the user does not hold, the raw option value from the table is
					// shown, followed by the UI_ETC_121 text.
					strTimeDesc += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Costume_02"].Text + " : " + costumeTableInfo.Use_period_Opt + Global.Manager.UI.Util.UIText("UI_ETC_121") + "\n";
                    break;
                case 2:// {설정시간}까지
                    DateTime useEndTime;
                    DateTime.TryParse(costumeTableInfo.Use_period_Opt,out useEndTime);
					strTimeDesc += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Costume_02"].Text + " : " + useEndTime.ToString("yyyy-MM-dd HH:mm") + " " + Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_210"].Text + "\n";
                    break;
            }

            // A Sale_period value other than 1 or 2 adds no sale line.
            switch (costumeTableInfo.Sale_period)
            {
                case 1:// 구매기간 제한 없음
					strTimeDesc += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Costume_07"].Text;
                    break;
                case 2: // ~(설정시간)00  까지
                    DateTime SellEndTime;
                    DateTime.TryParse(costumeTableInfo.Sale_End, out SellEndTime);
					strTimeDesc += Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Costume_03"].Text + " : " + SellEndTime.ToString("yyyy-MM-dd HH:mm") + " " + Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_210"].Text;
                    break;
            }
		}

        useTimeDesc.text = strTimeDesc;
    }

	/// <summary>
	/// All four buttons are hidden first, so each call shows only what the current state selects.
	/// intern records whether the unit is owned. An unowned unit always ends on the disable button.
	/// </summary>
	private void SetButton()
	{
		buyBtn.SetActive(false);
		wearBtn.SetActive(false);
		wearingBtn.SetActive(false);
		disableBtn.SetActive(false);

		bool intern = true;

		if(!Global.Manager.UI.Data.Unit[currentCharIdx].isHave)
		{
			disableBtn.SetActive(true);
			intern = false;
		}

		WearCostume();

        // For a held costume, the wear button becomes the wearing button when the costume matches
        // the one equipped now. The animation prefab is then synced to the equipped costume.
        if(intern && Global.Data.User.CostumeMap.IsValiate(currentCostumeIdx))
        {
            // 입착
            if(helper)
            {
                if (Global.Data.User.Helper.Costume == currentCostumeIdx)                
                    wearingBtn.SetActive(true);
                else                
                    wearBtn.SetActive(true);

                UpdateHelperPrefab();
            }
            else
            {
                if (Global.Data.User.CharacterInven[currentCharIdx].costume == currentCostumeIdx)
                    wearingBtn.SetActive(true);
                else
                    wearBtn.SetActive(true);

                UpdateCharPrefab();
            }
        }
        else
        {
            GameObject goBtn = null;
			if(!intern)
			{
				disableBtn.SetActive(true);

                buyBtn.SetActive(false);

                goBtn = disableBtn;
			}
			else
			{
                // 결재
                if (costumeTableInfo.Billing_ID != 0)
                {
                    disableBtn.SetActive(false);
                    
                    buyBtn.SetActive(true);

                    goBtn = buyBtn;
                }
                // 무료
                else if (costumeTableInfo.Price_Type == 6)
                {
                    disableBtn.SetActive(false);

                    buyBtn.SetActive(true);

                    goBtn = buyBtn;
                }
                // 재화 부족
                else if (Global.Data.User.Assets[(ASSET)costumeTableInfo.Price_Type].Value < costumeTableInfo.Price)
                {
                    disableBtn.SetActive(true);

                    buyBtn.SetActive(false);

                    goBtn = disableBtn;
                }
                else
                {
                    disableBtn.SetActive(false);
                    
                    buyBtn.SetActive(true);

                    goBtn = buyBtn;
                }
			}

            // Both the buy and disable buttons must have BuyDesc, CostIcon and BuyCost children,
            // because SetCostIcon looks them up by name.
            if (goBtn)
            {
                UILabel buyDesc = goBtn.transform.Find("BuyDesc").GetComponent<UILabel>();
                buyDesc.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ArmShop_004"].Text;
                SetCostIcon(goBtn);
            }
        }
	}

    /// <summary>
    /// Fills the cost widgets of the chosen button. Billing items show only the text label.
    /// Currency items show an icon and an amount.
    /// </summary>
    private void SetCostIcon(GameObject goActive)
    {
        UISprite icon = goActive.transform.Find("CostIcon").GetComponent<UISprite>();
        UILabel cost = goActive.transform.Find("BuyCost").GetComponent<UILabel>();
        UILabel desc = goActive.transform.Find("BuyDesc").GetComponent<UILabel>();
        GameObject goIcon = goActive.transform.Find("CostIcon").gameObject;
        GameObject goCost = goActive.transform.Find("BuyCost").gameObject;
        GameObject goDesc = goActive.transform.Find("BuyDesc").gameObject;
        
        if(costumeTableInfo.Billing_ID != 0)
        {
            goIcon.SetActive(false);
            goCost.SetActive(false);
            goDesc.SetActive(true);
            icon.spriteName = string.Empty;

            Table.Sheet.Billing.Item t = Singleton<Table.Manager>.Inst.Data.pBilling.Items[costumeTableInfo.Billing_ID];
            // A billing entry in IAP history with State 2 switches the label to UI_ETC_091 and
            // sends buy-button clicks to RewardBtnClick instead of opening the info panel.
            if(Global.Data.User.IAPHistory.ContainsKey(t.ProductID) && Global.Data.User.IAPHistory[t.ProductID].State == 2)
            {
                if (desc)
                    desc.text = Global.Manager.UI.Util.UIText("UI_ETC_091");

                UIEventListener.Get(buyBtn).onClick = RewardBtnClick;
            }
            else
            {
                // The store's localized price is looked up by platform product code. If the code
                // is not in the metadata, the literal text Unknown is shown.
                string productcode = Singleton<Platform.DradevoPlatform>.Inst.GetStoreProductCode(t);
                if (Platform.IAPBase.Meta.ContainsKey(productcode))
                {
                    Platform.IAPBase.IAPDesc pIAPDesc = Platform.IAPBase.Meta[productcode];
                    if (desc)
                        desc.text = pIAPDesc.localizedPrice;
                }
                else
                {
                    if (desc)
                        desc.text = "Unknown";
                }
            }
            
        }
        else
        {
            goIcon.SetActive(true);
            goCost.SetActive(true);
            goDesc.SetActive(false);
            // Price types other than DIAMOND and PVP_COIN leave the icon sprite and cost text as
            // they were. For DIAMOND, n0 adds group separators, so 12345 shows as 12,345 in a
            // culture that uses commas.
            switch ((ASSET)costumeTableInfo.Price_Type)
            {
                case ASSET.DIAMOND: // 다이아
                    icon.spriteName = "icon_dia_01";
                    if (cost)
                        cost.text = costumeTableInfo.Price.ToString("n0");
                    break;
                case ASSET.PVP_COIN: // 마석
                    icon.spriteName = "00_Common_dollar";
                    if (cost)
                        cost.text = new Core.BigInt.BigInteger((long)costumeTableInfo.Price).ToDisplay(false);
                    break;
            }
        }
    }

	private void SetBtnClickEvent()
	{
        if(buyBtn)
        {
            UIEventListener.Get(buyBtn).onClick = OnClickBuyBtn;
        }

		if(wearBtn)
		{
			EventDelegate.Add(wearBtn.GetComponent<UIButton>().onClick, OnClickDressCostumeBtn);
		}

		if(wearingBtn)
		{
			EventDelegate.Add(wearingBtn.GetComponent<UIButton>().onClick, OnClickUnDressCostumeBtn);
		}

		if(costumeInfoBtn)
		{
			EventDelegate.Add(costumeInfoBtn.GetComponent<UIButton>().onClick, OnClickCostumeInfoBtn);
		}
	}

	/// <summary>
	/// Requests the current costume for the current unit. The server result decides whether local
	/// state changes.
	/// </summary>
	private void OnClickDressCostumeBtn()
	{
		CostumeSet.Req req = new CostumeSet.Req();
		req.charIdx = currentCharIdx;
		req.idx = currentCostumeIdx;

		Singleton<ApiTrans>.Inst.Push(req,(result,reply,reqBase)=>
		{
			if(result == "success")
			{
				Global.Data.User.ModifyStats();

				if (helper)
				{
					Global.Data.User.HelperInven[req.charIdx].costume = req.idx;
				}
				else
				{
					if (Global.Data.User.CharacterInven.ContainsKey(req.charIdx))
                    {
                        // The equip is logged with the old costume before the inventory is
                        // overwritten. Swapping these two lines would log the new value as the
                        // previous one.
                        Global.GLog_CostumeEquip(req.charIdx, req.idx, Global.Data.User.CharacterInven[req.charIdx].costume);
						Global.Data.User.CharacterInven[req.charIdx].costume = req.idx;
					}
				}

				// Selection and wearing both move to the new costume, then the panel rebuilds its
				// list and preview.
				Global.Manager.UI.Panel.SetSelectIdx(req.idx);
				Global.Manager.UI.Panel.SetWearingIdx(req.idx);
				Global.Manager.UI.Panel.RefreshCostumePanelInfo();
				Global.Manager.UI.Panel.RefreshCostumePreview(false, 0);
				Global.Manager.UI.Panel.PartyFlags = true;
			}
			else
			{
				// On failure, the server's result string is used as a UI text key for the popup
				// body. The panel is refreshed anyway so the buttons match the real state.
				Global.Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL,Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText(result));
				Global.Manager.UI.Panel.RefreshCostumePanelInfo();
				Global.Manager.UI.Panel.PartyFlags = true;
			}
		});
	}

	/// <summary>
	/// Same flow as dressing, but it sends index 0, which clears the costume. The panel selection
	/// is reset to 0 as well.
	/// </summary>
	private void OnClickUnDressCostumeBtn()
	{
		CostumeSet.Req req = new CostumeSet.Req();
		req.charIdx = currentCharIdx;
		req.idx = 0;

		Singleton<ApiTrans>.Inst.Push(req,(result,reply,reqBase)=>
		{
			if (result == "success")
			{
				Global.Data.User.ModifyStats();

				if (helper)
				{
					Global.Data.User.HelperInven[req.charIdx].costume = req.idx;
				}
				else
				{
                    if (Global.Data.User.CharacterInven.ContainsKey(req.charIdx))
                    {
                        Global.GLog_CostumeEquip(req.charIdx, req.idx, Global.Data.User.CharacterInven[req.charIdx].costume);
                        Global.Data.User.CharacterInven[req.charIdx].costume = req.idx;
					}
				}

				Global.Manager.UI.Panel.SetSelectIdx(0);
				Global.Manager.UI.Panel.SetWearingIdx(req.idx);
				Global.Manager.UI.Panel.RefreshCostumePanelInfo();
				Global.Manager.UI.Panel.RefreshCostumePreview(false, 0);
				Global.Manager.UI.Panel.PartyFlags = true;
			}
			else
			{
				Global.Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL,Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText(result));
				Global.Manager.UI.Panel.RefreshCostumePanelInfo();
				Global.Manager.UI.Panel.PartyFlags = true;
			}
		});
	}

	/// <summary>
	/// The buy button and the info button both open the costume info panel for this costume, with 0
	/// as the extra argument.
	/// </summary>
	private void OnClickBuyBtn(GameObject go)
	{
        Global.Manager.UI.Panel.ShowPanel(UI_PANEL.COSUTME_INFO_PANEL, currentCostumeIdx, 0);
	}

	private void OnClickCostumeInfoBtn()
	{
        Global.Manager.UI.Panel.ShowPanel(UI_PANEL.COSUTME_INFO_PANEL, currentCostumeIdx, 0);
	}

	public void SetActive(bool isActive)
	{
        gameObject.SetActive(isActive);
	}

    /// <summary>
    /// Each lookup uses a fixed child name. A prefab without one of these names makes the
    /// dictionary indexer throw.
    /// </summary>
    private void SetObject()
    {
        nodesGrp = Global.Manager.UI.Util.GetAllChild(gameObject.transform);

        costumeTitle = nodesGrp["LBCostumeTitle"].Label;
        characterIcon = nodesGrp["SPCharIcon"].Sprite;

        useTimeDesc = nodesGrp["LBUseTime"].Label;

        buyBtn = nodesGrp["GOBuyBtn"].GameObject;
		wearBtn = nodesGrp["GOWearBtn"].GameObject;
		wearingBtn = nodesGrp["GOWearingBtn"].GameObject;
		costumeInfoBtn = nodesGrp["GOInfoBtn"].GameObject;
		disableBtn = nodesGrp["GODisableBuyBtn"].GameObject;
		wearBtnDesc = nodesGrp["LBWearBtnDesc"].Label;
		wearingBtnDesc = nodesGrp["LBWearingDesc"].Label;

		selectItemBG = nodesGrp["SPSelectBG"].Sprite;
    }

	private void SetText()
	{
		wearBtnDesc.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Costume_04"].Text;

		wearingBtnDesc.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Costume_05"].Text;
	}

	/// <summary>
	/// Bound by name as "SelectItem" through an EventDelegate in CostumeList.AllcateIcon, so
	/// renaming this method breaks item clicks. Clicking an unselected item selects and previews
	/// it. Clicking it again clears the selection, sets wearing back to the equipped costume, and
	/// resets the preview when nothing is equipped.
	/// </summary>
	private void SelectItem(GameObject go)
	{
		if(select == false)
		{
			Global.Manager.UI.Panel.SetSelectIdx(currentCostumeIdx);
			Global.Manager.UI.Panel.SetWearingIdx(currentCostumeIdx);
		}
		else
		{
			Global.Manager.UI.Panel.SetSelectIdx(0);
			
			int idx = helper ? Global.Data.User.Helper.Costume : Global.Data.User.CharacterInven[currentCharIdx].costume;

            Global.Manager.UI.Panel.SetWearingIdx(idx);

			if(idx == 0)
			{
				Global.Manager.UI.Panel.RefreshCostumePreview(false, 0);
			}
		}
		Global.Manager.UI.Panel.RefreshCostumePanelInfo();

	}

	/// <summary>
	/// Only updates the selection background and, when wearing is set, the preview. It sends no
	/// request.
	/// </summary>
	private void WearCostume()
	{
		selectItemBG.gameObject.SetActive(select);

        if (wearing)
        {
            Global.Manager.UI.Panel.RefreshCostumePreview(true, currentCostumeIdx);
        }
	}

	/// <summary>
	/// Points the character's animation prefab at its equipped costume. For example, a costume
	/// prefab Knight gives PC/Knight. Index 0 falls back to the character table prefab. The live PC
	/// entry is updated when it exists, otherwise the inventory tag.
	/// </summary>
	private void UpdateCharPrefab()
    {
        if (!Global.Data.User.CharacterInven.ContainsKey(currentCharIdx)) return;

		int idx = Global.Data.User.CharacterInven[currentCharIdx].costume;

		if (idx == 0)
		{
			Table.Sheet.Character.Item ii = Singleton<Table.Manager>.Inst.Data.pCharacter.Items[currentCharIdx];

            if(Global.Data.User.PC.ContainsKey(currentCharIdx))
			    Global.Data.User.PC[currentCharIdx].AniPrefab = ii.Prefab;
            else
                Global.Data.User.CharacterInven[currentCharIdx].Tag.AniPrefab = ii.Prefab;

        }
		else
		{
			Table.Sheet.Costume.Item ii = Singleton<Table.Manager>.Inst.Data.pCostume.Items[idx];

            if(Global.Data.User.PC.ContainsKey(currentCharIdx))
				Global.Data.User.PC[currentCharIdx].AniPrefab = string.Format("PC/{0}", ii.Prefab);
            else
                Global.Data.User.CharacterInven[currentCharIdx].Tag.AniPrefab = string.Format("PC/{0}", ii.Prefab);
        }
	}

    /// <summary>
    /// Helper version of UpdateCharPrefab. It writes to the active Helper when one is set,
    /// otherwise to the helper inventory tag.
    /// </summary>
    private void UpdateHelperPrefab()
    {
        if (!Global.Data.User.HelperInven.ContainsKey(currentCharIdx)) return;

		int idx = Global.Data.User.HelperInven[currentCharIdx].costume;

		if (idx == 0)
		{
			Table.Sheet.Helper.Item ii = Singleton<Table.Manager>.Inst.Data.pHelper.Items[currentCharIdx];

            if(Global.Data.User.Helper != null)
                Global.Data.User.Helper.AniPrefab = ii.Prefab;
            else
                Global.Data.User.HelperInven[currentCharIdx].Tag.AniPrefab = ii.Prefab;

        }
		else
		{
			Table.Sheet.Costume.Item ii = Singleton<Table.Manager>.Inst.Data.pCostume.Items[idx];

            if(Global.Data.User.Helper != null)
                Global.Data.User.Helper.AniPrefab = string.Format("PC/{0}", ii.Prefab);
            else
                Global.Data.User.HelperInven[currentCharIdx].Tag.AniPrefab = string.Format("PC/{0}", ii.Prefab);
        }
	}

    #region Inapppurchase
    /// <summary>
    /// Leaves without doing anything if billing is not initialized. Otherwise it shows the
    /// connecting panel and starts a purchase, with IAPResp as the callback.
    /// </summary>
    private void RewardBtnClick(GameObject go)
    {
        try
        {
            if(!Singleton<Platform.DradevoPlatform>.Inst.CheckBillingInitialize())
            {
                return;
            }

            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.CONNECTING_PANEL);

            Global.Data.User.Purchase(costumeTableInfo.Billing_ID, IAPResp);
        }
        catch (Exception e)
        {
            AppLogger.OnException(e);
        }
    }

    void IAPResp(string result, string reply, ReqBase reqBase)
    {
        try
        {
            AppLogger.Debug("CustomInfoPanel.IAPResp. result:{0}, reply:{1}", result, reply);
            // Turns an error result into an exception, so the catch logs it and the finally still
            // closes the connecting panel.
            Singleton<ApiTrans>.Inst.IfErrorThrowException(result);

            IapEndProcess.Ack ack = NJson.Decode<IapEndProcess.Ack>(reply);
            RewardList rewardList = ack.rewardList;
            if (ack.iap != null)
            {
                // Storing the returned IAP record under its product id is what lets SetCostIcon
                // see the new state on the next refresh.
                Global.Data.User.IAPHistory[ack.iap.ProuctId] = ack.iap;
            }

            Global.Box.Arms.ApplyRewardList(rewardList);

            Global.Manager.UI.Panel.RefreshCostumePanelInfo();

            Global.Manager.UI.Panel.PartyFlags = true;
        }
        catch (Exception e)
        {
            AppLogger.OnException(e);
        }
        finally 
        { 
            // This runs after success or after any exception, so the connecting panel opened in
            // RewardBtnClick does not stay on screen.
            if(Global.Manager.UI.Panel.IsActive(UI_PANEL.CONNECTING_PANEL))
            {
                GameObject go = Global.Manager.UI.Panel.LoadPanel(UI_PANEL.CONNECTING_PANEL);
                go.GetComponent<SubBasePanel>().EndPanel();
            }
        }
    }
    #endregion
}
