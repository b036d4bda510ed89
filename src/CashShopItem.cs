/*
 * Builds one entry of a cash shop list from a billing table row and runs its purchase. Init stores
 * the owning list and an index, then SetData reads that entry from the list's nowBillingList,
 * looks up the matching ArmsBoxDesc row and fills the cash group's title, icon, description and
 * buy button. A buy click checks billing setup and the sale period, shows a connecting panel and
 * starts a purchase. The reply arrives in IAPResp, which records the purchase, applies rewards,
 * refreshes the parent list and rebuilds this entry. Update counts down how long a sale-time label
 * stays visible after its button is tapped.
 */
using System;
using App.Enum;
using App.Net;
using Core.Utils;
using static Global;
using Platform;
using Table;
using static Table.Sheet.ArmsBoxDesc;
using UnityEngine;

public class CashShopItem : MonoBehaviour
{
    #region Cash
    public GameObject cashGrp;
    #endregion

    #region Packag
    public GameObject packageGrp;
    #endregion

    #region Terms
    public GameObject termsGrp;
    #endregion
    /// <summary>
    /// Position of this entry in parent.nowBillingList; it is read again on every SetData, so it
    /// must stay valid after the parent rebuilds its list.
    /// </summary>
    private int idx;
    private int type;
    /// <summary>
    /// item and desc are set only when type is not 99999; until then they stay null, and every
    /// later fill, click and reply path reads them.
    /// </summary>
    private Table.Sheet.Billing.Item item;
    private Table.Sheet.ArmsBoxDesc.Item desc;
    private CashShopList parent;
    /// <summary>
    /// Created once in Awake and played after each purchase reply that gets past the reward
    /// handling.
    /// </summary>
    private EFUIPartclePlay partclePlay;
    private UILabel timeLabel;
    private UITweener timeLabelTween;
    /// <summary>
    /// Seconds left before the sale-time label hides; zero means no countdown is running.
    /// </summary>
    private float timeLableShowTime = 0f;
    public float totalTimeLableShowTime = 5f;

    public void Awake() 
    {
        this.partclePlay = new EFUIPartclePlay(this.transform, "Effect/eff_shop_open");
    }
    
    /// <summary>
    /// Must run after the parent has filled nowBillingList, because SetData indexes it straight
    /// away.
    /// </summary>
    public void Init(CashShopList parent, int idx)
    {
        this.idx = idx;
        this.parent = parent;
        SetData();
    }
    
    #region SetData
    private void SetData()
    {
        // All three groups are hidden first, so an entry that is refilled for a different row
        // never keeps a group from the earlier fill.
        cashGrp.SetActive(false);
        packageGrp.SetActive(false);
        termsGrp.SetActive(false);
        
        type = parent.nowBillingList[idx].type;

        // A type of 99999 leaves every group hidden and the item and desc fields unchanged.
        if(type == 99999)
        {
            return;
        }
        else
        {
            item = parent.nowBillingList[idx].item;
            desc = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[item.ArmsBoxID];

            cashGrp.SetActive(true);
            SetCashItemData();
        }
    }

    private void SetCashItemData()
    {
        SetCashItemInfo();
        SetCashBtn();
    }

    private void SetCashItemInfo()
    {
        Transform infoGrp = cashGrp.transform.Find("InfoGrp");
        Transform titleGrp = infoGrp.Find("TitleGrp");
        Transform iconGrp = infoGrp.Find("IconGrp");
        Transform descGrp = infoGrp.Find("DescGrp");

        UISprite icon = iconGrp.Find("Icon").GetComponent<UISprite>();

        titleGrp.Find("Label").GetComponent<UILabel>().text = item.Product_Name;

        // The first icon entry of the box description is the main product icon; MakePixelPerfect
        // resizes the sprite to that image.
        icon.spriteName = desc.ItemIcon[0];
        icon.MakePixelPerfect();

        UILabel descLabel = descGrp.Find("Label").GetComponent<UILabel>();
        UILabel lbDesc = descGrp.Find("LBDesc").GetComponent<UILabel>();
        descLabel.text = item.Description;

        // Currency goods show the description left-aligned next to the currency icon. Other goods
        // center it and hide the icon. Both branches give the label the same 224 by 35 size.
        if (item.GoodsType == (int)eIAP_GOODS_TYPE.CURRENCY)
        {
            descLabel.SetDimensions(224, 35);
            descLabel.pivot = UIWidget.Pivot.Left;
            descGrp.Find("Icon").gameObject.SetActive(true);
        }
        else
        {
            // The extra line is written only when the second goods option is positive; otherwise
            // lbDesc keeps whatever text it already had.
            if (item.GoodsOption[1] > 0)
            {
                lbDesc.text = Global.Manager.UI.Util.UIText("UI_ETC_147") + " + " + TableConst.Instance.STAGE_BOX_Plus_Value;
            }
            descLabel.SetDimensions(224, 35);
            descLabel.pivot = UIWidget.Pivot.Center;
            descGrp.Find("Icon").gameObject.SetActive(false);
        }
    }

    private void SetCashBtn()
    {
        Transform btnGrp = cashGrp.transform.Find("BtnGrp").Find("OnSaleBtnGrp");

        UILabel time = btnGrp.Find("Title").GetComponent<UILabel>();
        Transform buyBtnGrp = btnGrp.Find("BuyBtnGrp");
        UILabel label = buyBtnGrp.Find("Label").GetComponent<UILabel>();

        // A history entry for this product in the APPLY state switches the button to the
        // UI_ETC_091 text with no title. Every other case shows the store price.
        if (Global.Data.User.IAPHistory.ContainsKey(item.ProductID) && Global.Data.User.IAPHistory[item.ProductID].State == (int)eIAP_STATE.APPLY)
        {
            time.text = string.Empty;
            label.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_091"].Text;
        }
        else
        {
            time.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ArmShop_004"].Text;

            // The store meta is keyed by the platform's product code rather than by ProductID. If
            // the store has not reported that code, the button reads "Unknown".
            string productCode = DradevoPlatform.Inst.GetStoreProductCode(item);

            if (IAPBase.Meta.ContainsKey(productCode))
            {
                IAPBase.IAPDesc p = IAPBase.Meta[productCode];
                label.text = p.localizedPrice;
            }
            else
            {
                label.text = "Unknown";
            }
        }
        
        // The same handler is attached in both states, so the APPLY case also goes through
        // BuyBtnClick.
        UIEventListener.Get(buyBtnGrp.gameObject).onClick = this.BuyBtnClick;
    }

    private void SetPackageData()
    {
        SetPackageInfo();
        SetPackageBtn();
    }

    private string GetPackageIconObject()
    {
        string path;

        if (desc.Icon_Atlas == "Atlas/Common/Shop Icon")
        {
            path = "BoxIcon";
        }
        else
        {
            path = "CharacterIcon";
        }
        return path;
    }

    /// <summary>
    /// Uses element 0 of ItemIcon and ItemDesc1 for the main sprite and text, and the later
    /// elements for the goods rows.
    /// </summary>
    private void SetPackageInfo()
    {
        UILabel title = packageGrp.transform.Find("InfoGrp").Find("TitleGrp").Find("Label").GetComponent<UILabel>();

        Transform iconGrp = packageGrp.transform.Find("InfoGrp").Find("IconGrp");
        UISprite boxIcon = iconGrp.Find("BoxIcon").GetComponent<UISprite>();
        UISprite charIcon = iconGrp.Find("CharacterIcon").GetComponent<UISprite>();
        UISprite weaponIcon = iconGrp.Find("WeaponIcon").GetComponent<UISprite>();
        
        UILabel lbDesc = packageGrp.transform.Find("InfoGrp").Find("DescGrp").Find("LBDesc").GetComponent<UILabel>();

        Transform goodsGrp = packageGrp.transform.Find("InfoGrp").Find("GoodsGrp");
        
        lbDesc.text = desc.ItemDesc1[0];
        
        // The atlas path picks which of the three sprites is shown. An exact match on the common
        // icon atlas uses the box sprite, any path containing the big weapon atlas uses the weapon
        // sprite, and anything else uses the character sprite.
        if (desc.Icon_Atlas == "Atlas/Common/NewCommon Icon")
        {
            charIcon.gameObject.SetActive(false);
            weaponIcon.gameObject.SetActive(false);
            boxIcon.gameObject.SetActive(true);

            boxIcon.atlas = Global.Manager.UI.Data.AtlasPool.Get(desc.Icon_Atlas);
            boxIcon.spriteName = desc.ItemIcon[0];
        }
        else if (desc.Icon_Atlas.Contains("Atlas/Common/Big Weapon Icon"))
        {
            boxIcon.gameObject.SetActive(false);
            charIcon.gameObject.SetActive(false);
            weaponIcon.gameObject.SetActive(true);
          
            weaponIcon.atlas = Global.Manager.UI.Data.AtlasPool.Get(desc.Icon_Atlas);
            weaponIcon.spriteName = desc.ItemIcon[0];
        }
        else
        {
            boxIcon.gameObject.SetActive(false);
            weaponIcon.gameObject.SetActive(false);
            charIcon.gameObject.SetActive(true);

            charIcon.atlas = Global.Manager.UI.Data.AtlasPool.Get(desc.Icon_Atlas);
            charIcon.spriteName = desc.ItemIcon[0];
        }

        // Child i of GoodsGrp takes element i + 1, so three goods rows need at least four entries
        // in both ItemIcon and ItemDesc1.
        for (int i = 0, cnt = goodsGrp.childCount; i < cnt; i++)
        {
            var child = goodsGrp.GetChild(i);
            var icon = child.Find("Icon").GetComponent<UISprite>();
            var label = child.Find("Label").GetComponent<UILabel>();

            icon.spriteName = desc.ItemIcon[i + 1];
            label.text = desc.ItemDesc1[i + 1];
        }
        
        title.text = item.Product_Name;
    }
    
    private void SetPackageBtn()
    {
        Transform btnGrp = packageGrp.transform.Find("BtnGrp");
        Transform buyBtnGrp = btnGrp.Find("BuyBtnGrp");
        Transform rewardBtnGrp = btnGrp.Find("RewardBtnGrp");
        UILabel label = buyBtnGrp.Find("Label").GetComponent<UILabel>();
        UISprite icon = buyBtnGrp.Find("Icon").GetComponent<UISprite>();
        GameObject timeBtnGrp = btnGrp.Find("TimeBtnGrp").gameObject;
        GameObject recommendBtnGrp = btnGrp.Find("RecommendBtnGrp").gameObject;

        // Only one of the buy and reward groups is visible at a time. Both are wired to
        // BuyBtnClick below.
        if (Global.Data.User.IAPHistory.ContainsKey(item.ProductID) && Global.Data.User.IAPHistory[item.ProductID].State == (int)eIAP_STATE.APPLY)
        {
            buyBtnGrp.gameObject.SetActive(false);
            rewardBtnGrp.gameObject.SetActive(true);
        }
        else
        {
            rewardBtnGrp.gameObject.SetActive(false);
            buyBtnGrp.gameObject.SetActive(true);
            // This looks up the store meta by item.ProductCode directly, unlike SetCashBtn.
            // Without a store entry, the price text comes from GetGoodsCountryPrice and the
            // currency icon is left unchanged.
            if (IAPBase.Meta.ContainsKey(item.ProductCode))
            {
                IAPBase.IAPDesc p = IAPBase.Meta[item.ProductCode];
                icon.spriteName = "icon_money_" + p.isoCurrencyCode;
                label.text = p.localizedPrice.ToString();
            }
            else
            {
                label.text = Global.Manager.UI.Util.GetGoodsCountryPrice(item.ProductID);
            }
        }
        
        // Both sale types keep a reference to their own Label_Time and tween for the tap
        // animation, and start with the label hidden. Any other value hides both groups and leaves
        // timeLabel unset.
        switch ((eIAP_SALE_ICON_TYPE)item.Sale_Icon_Type)
        {
            case eIAP_SALE_ICON_TYPE.NEW_TIME:
                timeBtnGrp.SetActive(true);
                recommendBtnGrp.gameObject.SetActive(false);
                timeLabel = timeBtnGrp.transform.Find("Label_Time").GetComponent<UILabel>();
                timeLabel.text = item.Sale_String;
                timeLabel.gameObject.SetActive(false);
                timeLabelTween = timeLabel.gameObject.GetComponent<UITweener>();
                UIEventListener.Get(timeBtnGrp.gameObject).onClick = OnClickTimeBtn;
                break;
            case eIAP_SALE_ICON_TYPE.RECOMMEND_TIME:
                timeBtnGrp.gameObject.SetActive(false);
                recommendBtnGrp.gameObject.SetActive(true);
                timeLabel = recommendBtnGrp.transform.Find("Label_Time").GetComponent<UILabel>();
                timeLabel.text = item.Sale_String;
                timeLabel.gameObject.SetActive(false);
                timeLabelTween = timeLabel.gameObject.GetComponent<UITweener>();
                UIEventListener.Get(recommendBtnGrp.gameObject).onClick = OnClickTimeBtn;
                break;
            default:
                timeBtnGrp.gameObject.SetActive(false);
                recommendBtnGrp.gameObject.SetActive(false);
                break;
        }
        
        UIEventListener.Get(buyBtnGrp.gameObject).onClick = this.BuyBtnClick;
        UIEventListener.Get(rewardBtnGrp.gameObject).onClick = this.BuyBtnClick;
    }
    #endregion
    
    #region Button Event
    private void BuyBtnClick(GameObject go)
    {
        try
        {
            // Billing must be initialized before anything else is checked; if it is not, the click
            // does nothing.
            if (DradevoPlatform.Inst.CheckBillingInitialize() == false)
                return;

            // An item whose sale period has ended makes the parent rebuild its list instead of
            // starting a purchase.
            if (this.parent.CheckSalePeriod(Singleton<Table.Manager>.Inst.Data.pBilling.Items[this.item.ProductID]) == false)
            {
                this.parent.Init();
                return;
            }

            // The connecting panel opened here is closed by the finally block in IAPResp.
            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.CONNECTING_PANEL);

            Global.Data.User.Purchase(item.ProductID, this.IAPResp);
        }
        catch (Exception ex)
        {
            AppLogger.OnException(ex);
        }
    }
    #endregion

    #region Network
    private void IAPResp(string result, string reply, ReqBase reqBase)
    {
        try
        {
            AppLogger.Debug("CashShopItem.IAPResp. result:{0}, reply:{1}", result, reply);
            // An error result throws here, so the catch below logs it, and nothing is decoded or
            // applied.
            ApiTrans.Inst.IfErrorThrowException(result);

            var ack = NJson.Decode<IapEndProcess.Ack>(reply);
            var reward = ack.rewardList;
            if (ack.iap != null)
            {
                // The reply's purchase record replaces any earlier history entry. The next SetData
                // reads this entry to decide between the price and the UI_ETC_091 state.
                Global.Data.User.IAPHistory[ack.iap.ProuctId] = ack.iap;
            }
            Global.Box.Arms.ApplyRewardList(reward);

            // The box-opening panel is shown only for BOX goods that came back with a reward list.
            if (item.GoodsType == (int)eIAP_GOODS_TYPE.BOX && reward != null)
            {
                Global.Manager.UI.Panel.ShowPanel(UI_PANEL.BOX_OPEN_PANEL, reward, this.item.ArmsBoxID);
                Info.IsShowIapPopUp = false;
                Global.Manager.UI.Panel.ForceRefrashWeapon();
            }

            // Speed is only raised. For example, if Game_Speed_2 is 2 and the current scale is 1,
            // it becomes 2, and a scale of 3 is left unchanged. The main panel, when active, then
            // reloads its speed data and timer.
            if (Singleton<Table.Manager>.Inst.GenData.PeriodIap.ContainsKey(this.item.ProductID) &&
                Global.Manager.Battle.Now.TimeScale <= TableConst.Instance.Game_Speed_2)
            {
                Global.Manager.Battle.Now.TimeScale = TableConst.Instance.Game_Speed_2;

                if (Global.Manager.UI.Panel.IsActive(UI_PANEL.MAIN_PANEL) == true)
                {
                    var mainPanel = (MainPanel)Global.Manager.UI.Panel.Control[UI_PANEL.MAIN_PANEL];
                    mainPanel.SetGameSpdData();
                    mainPanel.ProcessGameSpdTimer();
                }
            }

            // Goods of type 1 skip the icon and list reset; SetShopList still runs below for every
            // goods type.
            if (this.item.GoodsType != 1)
            {
                parent.SetShopList();
                parent.SetIcon();
                parent.ResetList();
            }

            partclePlay.Play();

            this.parent.SetShopList();
            this.SetData();
        }
        catch (Exception ex)
        {
            AppLogger.OnException(ex);
        }
        finally
        {
            // Runs on success and on failure, so the connecting panel is always dismissed once a
            // reply has been handled.
            GameObject obj = Global.Manager.UI.Panel.LoadPanel(UI_PANEL.CONNECTING_PANEL);
            obj.GetComponent<SubBasePanel>().EndPanel();
        }
    }
    #endregion

    #region Cash Recommend
    /// <summary>
    /// Only attached in SetPackageBtn after timeLabel is assigned, so timeLabel is set whenever
    /// this runs. A repeated tap restarts the tween and resets the countdown to the full time.
    /// </summary>
    private void OnClickTimeBtn(GameObject go)
    {
        AppearTimeAni();
        timeLableShowTime = totalTimeLableShowTime;
    }
    
    private void AppearTimeAni()
    {
        timeLabel.gameObject.SetActive(true);

        if (timeLabelTween)
        {
            timeLabelTween.enabled = true;
            // The tween is rewound before it plays forward, so a tap during a reverse animation
            // still starts from the beginning.
            timeLabelTween.ResetToBeginning();
            timeLabelTween.PlayForward();
        }
    }

    private void DisappearTimeAni()
    {
        if (timeLabelTween)
        {
            // The label object stays active after the reverse play; AppearTimeAni activates it
            // again on the next tap.
            timeLabelTween.PlayReverse();
        }
    }
    
    #endregion

    private void Update()
    {
        // The countdown works in real frame time. With the default 5 seconds and frames of about
        // 0.016 seconds, it reaches zero after roughly 300 frames. It then clamps to 0 so the hide
        // animation runs only once.
        if (timeLableShowTime > 0)
        {
            timeLableShowTime -= Time.deltaTime;
            if (timeLableShowTime <= 0)
            {
                timeLableShowTime = 0;
                DisappearTimeAni();
            }
        }
    }
}
