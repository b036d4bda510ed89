/*
 * Drives one entry of a premium shop list. It reads its billing row from the parent's list by
 * index, fills in the title, description, box icon and sale condition, and then picks which button
 * set to show. Init must run after Awake and before any click, because the handlers read item and
 * parent. The button state comes from the user's IAP history. State 2 gives a verification button
 * that sends the purchase again, and some arms-box event types show the days left in a running
 * period or an expired state. When the purchase reply arrives, IAPResp applies rewards, updates
 * history, refreshes the parent list and runs SetData again so the button shows the new state.
 */
using System;
using System.Collections.Generic;
using Core.Utils;
using static Global;
using UnityEngine;

public class PremiumShopItem : MonoBehaviour
{
   /// <summary>
   /// Button states passed to SetButtonPurchaseStatus. AVAILABLE and EXPIRE share the buy layout,
   /// IN_PROGRESS shows remaining days, and VERIFICATION offers a retry of the purchase.
   /// </summary>
   public enum PURCHASE_STATUS
   {
      AVAILABLE,
      IN_PROGRESS,
      EXPIRE,
      VERIFICATION
   }

	/// <summary>
	/// Root of the package layout. Every child lookup in this class uses a fixed path under it, so
	/// renaming a child in the prefab breaks those lookups.
	/// </summary>
	public GameObject packageGrp;
	
	/// <summary>
	/// Shown only when the billing row's Sale_Icon_Type is 3.
	/// </summary>
	public GameObject goRecommendationGrp;

	/// <summary>
	/// Index into parent.nowBillingList. Init sets it, and SetData reuses it after a purchase.
	/// </summary>
	private int idx;
	
	private int type;
	
	private Table.Sheet.Billing.Item item;
	
	private Table.Sheet.ArmsBoxDesc.Item desc;
	
	private Table.Sheet.ArmsBox.Item armBoxItem;
	
	private PremiumShopList parent;

	/// <summary>
	/// Product IDs checked as a group for event types 19 to 22. The loop skips 223 and 224, so only
	/// the other IDs can make a period count as running.
	/// </summary>
	private List<int> listkamorIndex = new List<int>
	{
		223,
		224,
		236,
		237,
		238,
		239,
		240,
		271
	};

	/// <summary>
	/// Effect played after a purchase reply has been applied.
	/// </summary>
	private EFUIPartclePlay partclePlay;

	private UILabel timeLabel;
	private UITweener timeLabelTween;
	private UILabel lbBillingCost;
	
	/// <summary>
	/// Seconds left before the time label tween reverses. Update counts it down and does nothing
	/// while it is zero or below.
	/// </summary>
	private float timeLableShowTime;
	public float totalTimeLableShowTime = 5f;

	public void Awake()
	{
		// Created in Awake so it exists before any purchase reply calls Play.
		partclePlay = new EFUIPartclePlay(transform, "Effect/eff_shop_open");
	}

	/// <summary>
	/// Stores the parent before SetData runs, because SetData reads the billing list through it.
	/// </summary>
	public void Init(PremiumShopList parent, int idx)
	{
		this.idx = idx;
		this.parent = parent;
		SetData();
	}

	/// <summary>
	/// Hides the package group first, so an entry of type 99999, or one whose desc lookup returns
	/// null, stays hidden. Only types 2 and 4 to 8 get filled in.
	/// </summary>
	private void SetData()
	{
		packageGrp.SetActive(false);
		type = parent.nowBillingList[idx].type;
		if(type == 99999) return;
		item = parent.nowBillingList[idx].item;
		// Takes the first box returned for the ArmsBoxID; SetPackageBtn reads its EventType.
		armBoxItem = Singleton<Table.Manager>.Inst.GenData.ArmBox.GetBox(item.ArmsBoxID)[0];
		desc = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[item.ArmsBoxID];
		if (desc == null)
			return;
		if (type == 2 || type == 4 || type == 5 || type == 6 || type == 7 || type == 8)
		{
			packageGrp.SetActive(true);
			SetPackageData();
		}
	}

	private void SetPackageData()
	{
		SetPackageInfo();
		SetPackageBtn();
	}

	private void SetPackageInfo()
	{
		var lbTitle = packageGrp.transform.Find("InfoGrp/TitleGrp/Label").GetComponent<UILabel>();

		Transform tfIconGrp = packageGrp.transform.Find("InfoGrp/IconGrp");
		var spIcon = tfIconGrp.Find("BoxIcon").GetComponent<UISprite>();
		var spCharIcon = tfIconGrp.Find("CharacterIcon").GetComponent<UISprite>();
		var spWeaponIcon = tfIconGrp.Find("WeaponIcon").GetComponent<UISprite>();
		var lbDesc = packageGrp.transform.Find("InfoGrp/DescGrp/LBDesc").GetComponent<UILabel>();
		lbDesc.text = item.Sale_String;
		// The character and weapon icons are hidden, and only the box icon from desc is shown.
		spCharIcon.gameObject.SetActive(false);
		spWeaponIcon.gameObject.SetActive(false);
		spIcon.gameObject.SetActive(true);
		// The atlas is resolved by name from the pool, and the sprite name comes from the same
		// desc row.
		spIcon.atlas = Global.Manager.UI.Data.AtlasPool.Get(desc.Icon_Atlas);
		spIcon.spriteName = desc.Icon_Sprite;

		lbTitle.text = item.Product_Name;
		
		if (item.Sale_Icon_Type == 3)
		{
			goRecommendationGrp.SetActive(true);
		}
		else
		{
			goRecommendationGrp.SetActive(false);
		}

		// Sale_Type picks the condition text; see SetSaleType.
		SetSaleType(item.Sale_Type);
	}

   /// <summary>
   /// Picks the button state. The IAP history state is read once up front, and a recorded state 2
   /// overrides every event type and leads to VERIFICATION.
   /// </summary>
   private void SetPackageBtn()
	{
		int state = 0;
		if (Global.Data.User.IAPHistory.ContainsKey(item.ProductID))
		{
			state = (int) Global.Data.User.IAPHistory[item.ProductID].State;
		}
		
		if (Global.Data.User.IAPHistory.ContainsKey(item.ProductID) && 
		    state == 2)
		{
			SetButtonPurchaseStatus(PURCHASE_STATUS.VERIFICATION);
		}
		else
		{
			if (armBoxItem.EventType == 19 ||
			    armBoxItem.EventType == 20 ||
			    armBoxItem.EventType == 21 ||
			    armBoxItem.EventType == 22 )
			{
				// Scans the grouped IDs for the most recent purchase with history state 3.
				// latestTime starts at DateTime.MinValue, so any recorded time replaces it.
				int latestPid = 0;
				DateTime latestTime = new DateTime();
				DateTime CurrentDateTime = Global.Utils.GlobalTime;
				using (var enumerator = listkamorIndex.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						if (Global.Data.User.IAPHistory.ContainsKey(enumerator.Current) &&
						    Global.Data.User.IAPHistory[enumerator.Current].State == 3)
						{
							if (enumerator.Current == 223 || enumerator.Current == 224)
								continue;
							DateTime itemCreateTime = Global.Data.User.IAPHistory[enumerator.Current]._d;
							if (itemCreateTime > latestTime)
							{
								latestTime = itemCreateTime;
								latestPid = enumerator.Current;
							}
						}
					}
				}
				
				// With no matching purchase, the plain buy button is shown.
				if (latestPid != 0)
				{
					Transform tfBtnGrp = packageGrp.transform.Find("BtnGrp");
					GameObject goInfoBtnGrp = tfBtnGrp.Find("InfoBtnGrp").gameObject;
					// Finds the billing row for latestPid by a linear scan. Its arms box supplies
					// the period length.
					var dic = Singleton<Table.Manager>.Inst.Data.pBilling.Items;
					Table.Sheet.Billing.Item itemBilling = null;
					using (var enumerator = dic.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							if (enumerator.Current.Value.ProductID == latestPid)
							{
								itemBilling = enumerator.Current.Value;
								break;
							}
						}
					}
					
					int remainDay = 0;
					if (itemBilling != null)
					{
						Table.Sheet.ArmsBox.Item armsBox = Singleton<Table.Manager>.Inst.GenData.ArmBox.GetBox(itemBilling.ArmsBoxID)[0];
						// Example: bought on day 0 with RewardCount_Total 30, and now it is day 10
						// plus 6 hours. That leaves 19 days 18 hours, Days gives 19, and then the
						// history's _da value is added.
						DateTime expireTime = latestTime.AddDays(armsBox.RewardCount_Total);
						if (expireTime > CurrentDateTime)
						{
							remainDay = (expireTime - CurrentDateTime).Days;
							if (Global.Data.User.IAPHistory.ContainsKey(latestPid))
							{
								remainDay += Global.Data.User.IAPHistory[latestPid]._da;
							}

							SetButtonPurchaseStatus(PURCHASE_STATUS.IN_PROGRESS, remainDay);
						}
						else
						{
							SetButtonPurchaseStatus(PURCHASE_STATUS.EXPIRE);
						}
					}
				}
				else
				{
					ActiveBuyBtn();
				}
			}
			else if (armBoxItem.EventType == 17 || armBoxItem.EventType == 18)
			{
				if (Global.Data.User.IAPHistory.ContainsKey(item.ProductID) && state == 3)
				{
                    DateTime serverDatetime = Global.Data.User.IAPHistory[item.ProductID]._d;
                    DateTime CurrentDateTime = Global.Utils.GlobalTime;
                    DateTime expireTime;

                    switch (armBoxItem.EventType)
                    {
                        case 17:
                            // Example: bought 3 days 5 hours ago with a 15-day period leaves 11
                            // days 19 hours, and span.Days gives 11.
                            expireTime = serverDatetime.AddDays(15);
                            break;

                        case 18:
                            expireTime = serverDatetime.AddDays(7);
                            break;
                        default:
                            expireTime = serverDatetime.AddDays(0);
                            break;
                    }

                    if (expireTime > CurrentDateTime)
                    {
                        TimeSpan span = expireTime - CurrentDateTime;
                        int remainDay = span.Days;
                        SetButtonPurchaseStatus(PURCHASE_STATUS.IN_PROGRESS, remainDay);
                    }
                    else
                    {
                        SetButtonPurchaseStatus(PURCHASE_STATUS.EXPIRE);
                    }
				}
				else
				{
					SetButtonPurchaseStatus(PURCHASE_STATUS.EXPIRE);
				}
			}
			else
			{
				ActiveBuyBtn();
			}
		}

	}

	/// <summary>
	/// Shows or hides the buy, reward and info groups and reassigns their click handlers for the
	/// given state, which clears any handler left from a previous state. The price is filled in
	/// only for AVAILABLE and EXPIRE. nRemainDay is used only by IN_PROGRESS.
	/// </summary>
	private void SetButtonPurchaseStatus(PURCHASE_STATUS ePurchaseStatus, int nRemainDay = 0)
	{
		Transform tfBtnGrp = packageGrp.transform.Find("BtnGrp");
		Transform tfBuyBtnGrp = tfBtnGrp.Find("BuyBtnGrp");
		Transform tfRewardBtnGrp = tfBtnGrp.Find("RewardBtnGrp");		
		UILabel lbprice = tfBuyBtnGrp.Find("Label").GetComponent<UILabel>();
		lbBillingCost = tfBuyBtnGrp.Find("Label").GetComponent<UILabel>();

		GameObject goTimeBtnGrp = tfBtnGrp.Find("TimeBtnGrp").gameObject;
		GameObject goRecommendBtnGrp = tfBtnGrp.Find("RecommendBtnGrp").gameObject;
		GameObject goInfoBtnGrp = tfBtnGrp.Find("InfoBtnGrp").gameObject;

		var bResult = false;
		switch (ePurchaseStatus)
		{
			case PURCHASE_STATUS.AVAILABLE:
			case PURCHASE_STATUS.EXPIRE:
				tfBuyBtnGrp.gameObject.SetActive(true);
				tfRewardBtnGrp.gameObject.SetActive(false);
				goInfoBtnGrp.SetActive(true);

				UIEventListener.Get(tfBuyBtnGrp.gameObject).onClick = BuyBtnClick;
				UIEventListener.Get(tfRewardBtnGrp.gameObject).onClick = null;
				UIEventListener.Get(goInfoBtnGrp.gameObject).onClick = InfoBtnClick;
				bResult = true;
				break;
			case PURCHASE_STATUS.IN_PROGRESS:
				tfBuyBtnGrp.gameObject.SetActive(false);
				tfRewardBtnGrp.gameObject.SetActive(true);
				goInfoBtnGrp.SetActive(true);

				var lbRemainDay = tfRewardBtnGrp.Find("Label").GetComponent<UILabel>();
				// UI_ETC_267 is a format string that takes the remaining day count as its first
				// argument.
				lbRemainDay.text = string.Format(Global.Manager.UI.Util.UIText("UI_ETC_267"),
					nRemainDay);

				UIEventListener.Get(tfBuyBtnGrp.gameObject).onClick = null;
				UIEventListener.Get(tfRewardBtnGrp.gameObject).onClick = null;
				UIEventListener.Get(goInfoBtnGrp.gameObject).onClick = InfoBtnClick;
				bResult = false;
				break;
			case PURCHASE_STATUS.VERIFICATION:
				tfBuyBtnGrp.gameObject.SetActive(false);
				tfRewardBtnGrp.gameObject.SetActive(true);
				goInfoBtnGrp.SetActive(true);

				var lbCheckState = tfRewardBtnGrp.Find("Label").GetComponent<UILabel>();
				lbCheckState.text = Global.Manager.UI.Util.UIText("UI_ETC_091");

				UIEventListener.Get(tfBuyBtnGrp.gameObject).onClick = null;
				// The reward button sends the purchase again through RewardBtnClick, so a pending
				// verification can be completed.
				UIEventListener.Get(tfRewardBtnGrp.gameObject).onClick = RewardBtnClick;
				UIEventListener.Get(goInfoBtnGrp.gameObject).onClick = InfoBtnClick;
				bResult = false;
				break;
			default:
				tfBuyBtnGrp.gameObject.SetActive(false);
				tfRewardBtnGrp.gameObject.SetActive(false);
				goInfoBtnGrp.SetActive(false);
				
				UIEventListener.Get(tfBuyBtnGrp.gameObject).onClick = null;
				UIEventListener.Get(tfRewardBtnGrp.gameObject).onClick = null;
				UIEventListener.Get(goInfoBtnGrp.gameObject).onClick = null;
				bResult = false;
				break;
		}

		if (bResult)
		{
			// Looks up the localized store price from the metadata, keyed by the platform's
			// product code. A code not found there shows placeholder text.
			var strCode = Singleton<Platform.DradevoPlatform>.Inst.GetStoreProductCode(item);
			var iapMeta = Platform.IAPBase.Meta;
			if (iapMeta.ContainsKey(strCode))
			{
				var iapdesc = iapMeta[strCode];
				lbprice.text = iapdesc.localizedPrice;
			}
			else
			{
				lbprice.text = "Unknown";
			}
			
		}
	}
	private void BuyBtnClick(GameObject go)
	{
		// Opens the purchase info panel with this billing row.
		Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.BUY_ITEM_INFO_PNAEL, 100, item);
	}
	
	private void InfoBtnClick(GameObject go)
	{
		var itemTitle = item.Product_Name;
		var itemDetail = item.Description;
		Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.BIG_POPUP_PANEL, itemTitle,itemDetail);
	}

	private void RewardBtnClick(GameObject go)
	{
		try
		{
			// Returns without showing the connecting panel when billing is not initialized.
			if(!Core.Utils.Singleton<Platform.DradevoPlatform>.Inst.CheckBillingInitialize()) return;
			
			Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.CONNECTING_PANEL);
			// IAPResp is the callback, and its finally block closes the connecting panel opened
			// above.
			Global.Data.User.Purchase(item.ProductID, IAPResp);
		}
		catch (Exception e)
		{
			AppLogger.OnException(e);
		}
	}

	/// <summary>
	/// Handles the purchase reply. An error result throws and lands in the catch, which skips
	/// reward handling, while finally still closes the connecting panel.
	/// </summary>
	private void IAPResp(string result, string reply, App.Net.ReqBase reqBase)
	{
		try
		{
			AppLogger.Debug("PremiumShopItem.IAPResp. result:{0}, reply:{1}", result, reply);
			Singleton<App.Net.ApiTrans>.Inst.IfErrorThrowException(result);

			var ack = NJson.Decode<App.Net.IapEndProcess.Ack>(reply);
			App.Net.RewardList rewordList = ack.rewardList;

            //update iapinfo   
		    if (null != ack.iap)
		    {
			    // Stores the returned record so the next SetData reads the updated state.
			    Global.Data.User.IAPHistory[ack.iap.ProuctId] = ack.iap;	
		    }

            //보상 리스트 지급
            Global.Box.Arms.ApplyRewardList(rewordList);

			// For GoodsType 2 with a reward list, opens the box-open panel for this item's box.
			if (item.GoodsType == 2 && null != rewordList)
			{
				Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.BOX_OPEN_PANEL, rewordList, item.ArmsBoxID);
				Global.Info.IsShowIapPopUp = false;

				Global.Manager.UI.Panel.ForceRefrashWeapon();
			}

			// For products listed in PeriodIap, game speed is raised to Game_Speed_2 when it is at
			// or below that value. If the main panel is active, its speed display and timer are
			// then refreshed.
			if (Singleton<Table.Manager>.Inst.GenData.PeriodIap.ContainsKey(item.ProductID))
			{
				if (Global.Manager.Battle.Now.TimeScale <= Singleton<TableConst>.Instance.Game_Speed_2)
				{
					Global.Manager.Battle.Now.TimeScale = Singleton<TableConst>.Instance.Game_Speed_2;
					if (Global.Manager.UI.Panel.IsActive(App.Enum.UI_PANEL.MAIN_PANEL))
					{
						var panel = (MainPanel)Global.Manager.UI.Panel.Control[App.Enum.UI_PANEL.MAIN_PANEL];
						panel.SetGameSpdData();
						panel.ProcessGameSpdTimer();
					}
				}
			}

			// Any GoodsType other than 1 rebuilds the parent's list and icons. SetShopList then
			// runs again for every type, and SetData redraws this entry from the refreshed list at
			// the same index.
			if (item.GoodsType != 1)
			{
				parent.SetShopList();
				parent.SetIcon();
				parent.ResetList();
			}

			partclePlay.Play();
			
			parent.SetShopList();
			SetData();
		}
		catch (Exception e)
		{
			AppLogger.OnException(e);
		}
		finally
		{
			// Runs whether or not the reply succeeded, and closes the connecting panel if it is
			// still open.
			if (Manager.UI.Panel.IsActive(App.Enum.UI_PANEL.CONNECTING_PANEL))
			{
				var go = Manager.UI.Panel.LoadPanel(App.Enum.UI_PANEL.CONNECTING_PANEL);
				var ump = go.GetComponent<SubBasePanel>();
				ump.EndPanel();
				
			}
		}
	}

	private void OnClickTimeBtn(GameObject go)
	{
		AppearTimeAni();

		timeLableShowTime = totalTimeLableShowTime;
	}
	
	/// <summary>
	/// Restarts the tween from the beginning each time. Without a tween, the label just appears.
	/// </summary>
	private void AppearTimeAni()
	{
		timeLabel.gameObject.SetActive(true);
		if (timeLabelTween)
		{
			timeLabelTween.enabled = true;
			timeLabelTween.ResetToBeginning();
			timeLabelTween.PlayForward();
		}
	}

	private void DisappearTimeAni()
	{
		if (timeLabelTween)
		{
			timeLabelTween.PlayReverse();
		}
	}

	/// <summary>
	/// Counts the show time down. On reaching zero it clamps to zero, which stops the countdown,
	/// and plays the tween in reverse once.
	/// </summary>
	private void Update()
	{
		if ( 0.0f < timeLableShowTime )
		{
			timeLableShowTime -= Time.deltaTime;
			if ( 0.0f >= timeLableShowTime )
			{
				timeLableShowTime = 0.0f;
				DisappearTimeAni();
			}
		}
	}
	
	/// <summary>
	/// Shows the buy and info groups, hides the reward group, and fills the price by the same store
	/// lookup as SetButtonPurchaseStatus.
	/// </summary>
	private void ActiveBuyBtn()
	{
		Transform tfBtnGrp = packageGrp.transform.Find("BtnGrp");
		Transform tfBuyBtnGrp = tfBtnGrp.Find("BuyBtnGrp");
		Transform tfRewardBtnGrp = tfBtnGrp.Find("RewardBtnGrp");
		UILabel lbprice = tfBuyBtnGrp.Find("Label").GetComponent<UILabel>();
		GameObject goInfoBtnGrp = tfBtnGrp.Find("InfoBtnGrp").gameObject;
		tfRewardBtnGrp.gameObject.SetActive(false);
		tfBuyBtnGrp.gameObject.SetActive(true);
		goInfoBtnGrp.SetActive(true);

		var strCode = Singleton<Platform.DradevoPlatform>.Inst.GetStoreProductCode(item);
		var iapMeta = Platform.IAPBase.Meta;
		if (iapMeta.ContainsKey(strCode))
		{
			var iapdesc = iapMeta[strCode];
			lbprice.text = iapdesc.localizedPrice;
		}
		else
		{
			lbprice.text = "Unknown";
		}

		UIEventListener.Get(tfBuyBtnGrp.gameObject).onClick = BuyBtnClick;
		UIEventListener.Get(goInfoBtnGrp.gameObject).onClick = InfoBtnClick;
	}

	/// <summary>
	/// Sale types 0, 5, 6 and 7 hide the condition group. Types 1 to 4 show it with texts formatted
	/// from fixed arguments, and any other value leaves it unchanged.
	/// </summary>
	private void SetSaleType(int saleType)
	{
		GameObject goSaleCondition = packageGrp.transform.Find("InfoGrp/ConditionGrp").gameObject;
		var lbCondition = goSaleCondition.transform.Find("Label").GetComponent<UILabel>();
		
		switch (saleType)
		{
			case 0:
			case 5:
			case 6:
			case 7:
				goSaleCondition.SetActive(false);
				break;
			case 1:
				goSaleCondition.SetActive(true);
				lbCondition.text = string.Format(Global.Manager.UI.Util.UIText("UI_ETC_315"), 1);
				break;
			case 2:
				goSaleCondition.SetActive(true);
				lbCondition.text = string.Format(Global.Manager.UI.Util.UIText("UI_ETC_316"), 1, 0, 1);
				break;
			case 3:
				goSaleCondition.SetActive(true);
				lbCondition.text = string.Format(Global.Manager.UI.Util.UIText("UI_ETC_317"), 1, 0, 1);
				break;
			case 4:
				goSaleCondition.SetActive(true);
				lbCondition.text = string.Format(Global.Manager.UI.Util.UIText("UI_ETC_318"), 1, 0, 1);
				break;
			default:
				break;			
		}
	}
}
