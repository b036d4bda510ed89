/*
 * Builds the diamond-priced shop list for one selected character and drives a separate hot-deal
 * panel beside it. The constructor looks up the UI nodes, filters the shop table once and reads
 * the tutorial target box. SetShopIcon filters again, creates four pooled item views the first
 * time, and gives the wrap control a callback that fills views by index. Filtering reads the shop
 * table and user data such as owned units, rebirth count, max level and owned costumes; when
 * nothing qualifies, CheckCondition may fill in and show a purchase-terms message. The hot-deal
 * side switches between a sale view and a sold-out view, and SetHotDealTTL updates the countdown
 * and asks the server for fresh deal data once the timer has passed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using App.Net;
using App.Enum;
using Core.Utils;
using Table.Sheet;
using App.UI;

public class WeaponShopList
{
    /// <summary>
    /// Result of CheckCondition. It is only consulted when the filtered list is empty, to decide
    /// whether the purchase-terms box should be shown.
    /// </summary>
    enum WeaponShopCondition
    {
        NoProblem,
        UnmetConditions,
        WillBePaid,
        NoCharacter
    }


    GameObject parent;
    Transform panel;
    GameObject grid;
    EFUIWrapContent wrap;

    /// <summary>
    /// Filtered and sorted shop entries for the current character. SetWeaponBoxList clears and
    /// rebuilds it on every call, and the wrap callback reads it by index.
    /// </summary>
    List<ArmsShop.Item> nowWpShopList = null;
    /// <summary>
    /// Item views created once by SetShopIcon and then reused by the wrap control. RefrashItems and
    /// the tutorial helpers walk this pool.
    /// </summary>
    List<GameObject> prefabPool = null;

    GameObject goHotDeal;
    UIAtlas wpAtlas;
    private int nowCharIndex = 0;

    /// <summary>
    /// BoxID of the product targeted by tutorial 10. It stays -1 until the end of the constructor,
    /// so the first filtering pass compares BoxIDs against -1.
    /// </summary>
    private int nTutorialTargetIndex = -1;
    /// <summary>
    /// Set by TutorialWeaponItemClear. Once true, the tutorial box is left out of the list and its
    /// view is hidden.
    /// </summary>
    private bool bIsWeaponTutorialDone = false;

    /// <summary>
    /// Looked up lazily the first time SetWeaponBoxList runs. CheckCondition writes to the label,
    /// so it relies on that lookup having happened.
    /// </summary>
    Transform buyTerms = null;
    UILabel buyTermsLabel = null;
    App.UI.Unit currentUnit = null;


    /// <summary>
    /// The parent must contain the ShopListGrp and HotDealGrp paths; any Find that fails leaves a
    /// null that the next line dereferences.
    /// </summary>
    public WeaponShopList(GameObject parent, int nCharIndex )
    {
        this.parent = parent;
        this.nowCharIndex = nCharIndex;
        panel = parent.transform.Find("ShopListGrp/ItemGrp/ItemList");
        grid = panel.Find("ItemGrid").gameObject;
        wrap = grid.GetComponent<EFUIWrapContent>();

        nowWpShopList = new List<ArmsShop.Item>();
        prefabPool = new List<GameObject>();

        goHotDeal = parent.transform.Find("HotDealGrp").gameObject;

        SetWeaponBoxList();

        // Row 10 of the tutorial table supplies the BoxID that tutorial 10 points at.
        Tutorial_New.Item Item = Singleton<Table.Manager>.Inst.GenData.TutorialInfoList.Find(10);
        nTutorialTargetIndex = Item.Type_Target;
    }
    /// <summary>
    /// Switches the character, then refilters the list, refreshes the views and redraws the hot
    /// deal.
    /// </summary>
    public void Init( int nCharIndex )
    {
        nowCharIndex = nCharIndex;
        SetShopIcon();
        SetHotDealItem();        
    }

    public void Init()
    {
        SetShopIcon();
        SetHotDealItem();
    }

    public void DisActive()
    {
        parent.SetActive( false );
    }

    public void OnActive()
    {
        parent.SetActive( true );
    }

    /// <summary>
    /// Rebuilds nowWpShopList from the shop table for nowCharIndex. If the result is empty, it may
    /// show the purchase-terms box.
    /// </summary>
    void SetWeaponBoxList()
    {
        if (buyTerms == null)
        {
            buyTerms = parent.transform.Find("BuyTermsInfo");
            buyTermsLabel = buyTerms.Find("LBBuyTermsInfo").GetComponent<UILabel>();
        }

        // Hidden first, so it only reappears when this pass finds an empty list with unmet terms.
        buyTerms.gameObject.SetActive(false);
        nowWpShopList.Clear();

        var enumIt = Singleton<Table.Manager>.Inst.Data.pArmsShop.Items.GetEnumerator();
        while( enumIt.MoveNext() )
        {            
            ArmsShop.Item item = enumIt.Current.Value;
            // Only diamond-priced entries are considered.
            if( item.ShopType != ShopType.PAY_DIA )
                continue;

            // 무기 튜토리얼 진행 중이 아니면 튜토리얼 대상 상품은 제외.
            if((bIsWeaponTutorialDone || Global.Manager.UI.Panel.GetProgressTutorialIndex() != 10 || !Global.Manager.UI.Panel.IsStartTutorial(10) || Global.Manager.UI.Panel.IsDoneTutorial(10) || Global.Manager.UI.Panel.IsTutorialCheckRewardWait(10)) && nTutorialTargetIndex == enumIt.Current.Value.BoxID )
            {
                continue;
            }


            // CHARACTER_COUNT is used as a selection that lists only entries whose Char_Condition
            // is ALL.
            if ( nowCharIndex == (int)CHAR_ALIAS.CHARACTER_COUNT)
            {
                if( item.Char_Condition == (int)CHAR_ALIAS.ALL )
                    nowWpShopList.Add(item);
            }
            else if (item.Char_Condition == nowCharIndex)
            {
                // Character entries: a secret unit is offered only while it is not owned and its
                // rebirth and stage thresholds are met. Other unit types are offered only when the
                // unit is already owned.
                if (item.Type == ShopItemType.CHARACTER)
                {
                    if(item.TypeOption == (int)UnitType.SECRET)
                    {
                        if (!(Global.Manager.UI.Data.Unit[item.Char_Condition].isHave) && Global.Data.User.Reborn.count >= Global.Manager.UI.Data.Unit[item.Char_Condition].Desc.SaleCondition_Reborn && Global.Data.User.MaxLv >= Global.Manager.UI.Data.Unit[item.Char_Condition].Desc.SaleCondition_Stage)
                            nowWpShopList.Add(item);
                    }
                    else if(Global.Manager.UI.Data.Unit[item.Char_Condition].isHave)
                    {
                        nowWpShopList.Add(item);
                    }
                }
                else if (item.Type == ShopItemType.WEAPON)
                {
                    // Weapon entries are listed only for BASE-type units that are not owned and
                    // whose rebirth and stage thresholds are met.
                    if( item.TypeOption == (int)UnitType.BASE && !(Global.Manager.UI.Data.Unit[item.Char_Condition].isHave) &&  Global.Data.User.Reborn.count >= Global.Manager.UI.Data.Unit[item.Char_Condition].Desc.SaleCondition_Reborn && Global.Data.User.MaxLv >= Global.Manager.UI.Data.Unit[item.Char_Condition].Desc.SaleCondition_Stage)
                        nowWpShopList.Add(item);
                }
                else if (item.Type == ShopItemType.COSTUMEBOX)
                {
                    // Costume boxes need an owned unit. The first box entry's first Class_Type is
                    // used as the costume key, and the box stays listed only until the user owns
                    // that costume.
                    if( Global.Manager.UI.Data.Unit[item.Char_Condition].isHave )
                    {
                        var wDataBox = Singleton<Table.Manager>.Inst.GenData.ArmBox.GetBox( item.BoxID )[0];
                        if( wDataBox == null )
                            continue;

                        Table.Sheet.Costume.Item cosData = Singleton<Table.Manager>.Inst.Data.pCostume.Items[ wDataBox.Class_Type[0] ];
                        if( cosData == null )
                            continue;

                        if( !Global.Data.User.CostumeMap.IsValiate( cosData.Costume_ID ) )
                            nowWpShopList.Add(item);
                    }                                       
                }
            }
        }
        // Releases the dictionary enumerator, since it was driven by hand instead of with foreach.
        enumIt.Dispose();

        // Ascending by the Sort field. For example, entries with Sort 3 and 1 end up ordered 1,
        // then 3.
        nowWpShopList.Sort( delegate( ArmsShop.Item x, ArmsShop.Item y )
        {
            return ( x.Sort - y.Sort );
        } );

        // With no entries, the terms box is shown only for UnmetConditions or WillBePaid.
        // NoCharacter and NoProblem leave it hidden.
        if( nowWpShopList.Count < 1 )
        {
            WeaponShopCondition condition = CheckCondition(nowCharIndex);
            if (condition == WeaponShopCondition.UnmetConditions || condition == WeaponShopCondition.WillBePaid)
            {
                buyTerms.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Refilters the list, builds the view pool if it is empty, then resets the wrap range to the
    /// new count.
    /// </summary>
    public void SetShopIcon()
    {
        SetWeaponBoxList();

        // Exactly four views are made, and only on the first call. For a list of 2, slots 0 and 1
        // get filled views and slots 2 and 3 get blank ones; later calls reuse these views through
        // OnInitializeItem.
        if( prefabPool.Count < 1 )
        {
            for (int i = 0; i < 4; i++)
            {
                if( nowWpShopList.Count <= i )
                    AllcateIcon();
                else
                    AllcateIcon( nowWpShopList[ i ] );
            }
        }

        wrap.onInitializeItem = OnInitializeItem;
        SortList();
    }

    void SortList()
    {
        // The wrap range follows the list length, so OnInitializeItem is only asked for indices
        // the list can supply.
        wrap.SetMinMaxIndex(nowWpShopList.Count);
        wrap.ResetClipping();
        wrap.SortBasedOnScrollMovement();
    }

    /// <summary>
    /// Blank view used when the list has fewer entries than pool slots. Its name is "0" instead of
    /// a BoxID.
    /// </summary>
    void AllcateIcon()
    {
        var prefab = Global.Manager.Resource.LoadUiResource("UI/Shop/WeaponShopItem", true);

        Global.Manager.UI.Util.SetChild( grid, prefab, -1 );

        var item = prefab.GetComponent<WeaponShopItem>();
        item.Init(this);
        prefab.name = "0";
        prefabPool.Add( prefab );
    }

    /// <summary>
    /// Filled view for one entry. Like the blank version, it is parented under the grid and added
    /// to the pool.
    /// </summary>
    void AllcateIcon( ArmsShop.Item item )
    {
        var prefab = Global.Manager.Resource.LoadUiResource("UI/Shop/WeaponShopItem", true);

        Global.Manager.UI.Util.SetChild( grid, prefab, -1 );

        WeaponShopItem wpItem = prefab.GetComponent<WeaponShopItem>();
        wpItem.Init( this, item );
        prefabPool.Add( prefab );
    }

    /// <summary>
    /// Wrap callback. It binds the view at realIndex to its list entry, renames the view to the
    /// entry's BoxID, and hides views past the end of the list.
    /// </summary>
    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if ( nowWpShopList.Count > realIndex )
        {
            WeaponShopItem item = go.GetComponent<WeaponShopItem>();
            // Mathf.Abs maps a negative realIndex to its positive counterpart, so realIndex -1
            // reads entry 1.
            ArmsShop.Item wpItem = nowWpShopList[ Mathf.Abs(realIndex) ];

            item.Init( this, wpItem );

            go.name = wpItem.BoxID.ToString();


            // The tutorial box's view is hidden once the tutorial is marked done; every other
            // filled view is shown.
            if (item.GetWeaponBoxID() == nTutorialTargetIndex)
            {
                if (bIsWeaponTutorialDone)
                {
                    go.SetActive(false);
                }
                else
                {
                    go.SetActive(true);
                }
            }
            else
            {
                go.SetActive(true);
            }
        }
        else
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Stock remains while Buy is below Count. For example, Buy 3 with Count 3 shows the sold-out
    /// view.
    /// </summary>
    public void SetHotDealItem()
    {
        App.Net.HotDeal deal = Global.Data.User.HotDeal;

        if ( deal.Buy < deal.Count )
        {
            SetSaleHotDeal();
        }
        else
        {
            SetSoldOutHotDeal();
        }
    }

    /// <summary>
    /// Shows the sale view and fills it from the arms table row named by the deal's Weapon code,
    /// then hooks its buy button.
    /// </summary>
    void SetSaleHotDeal()
    {
        Transform SaleIcon = goHotDeal.transform.Find("SaleIcon");
        Transform SoldOutIcon = goHotDeal.transform.Find("SoldOutIcon");
        SaleIcon.gameObject.SetActive( true );
        SoldOutIcon.gameObject.SetActive( false );

        UILabel BoxTitle = SaleIcon.Find("Title").GetComponent<UILabel>();
        UISprite BoxIcon = SaleIcon.Find("ItemGrp/BoxIcon").GetComponent<UISprite>();
        UILabel ItemName = SaleIcon.Find("ItemDecsGrp/ItemLabel").GetComponent<UILabel>();
        UILabel ItemGrade = SaleIcon.Find("ItemDecsGrp/GradeLabel").GetComponent<UILabel>();
        UISprite ItemGradeIcon = SaleIcon.Find("ItemDecsGrp/Icon").GetComponent<UISprite>();
        GameObject BuyBtnGrp = SaleIcon.Find("BtnGrp/BuyBtnGrp").gameObject;
        UILabel TimerTitle = SaleIcon.Find("timerGrp/Title").GetComponent<UILabel>();

        int nArmCode = Global.Data.User.HotDeal.Weapon;
        Arms.Item Item = Singleton<Table.Manager>.Inst.Data.pArms.Items[ nArmCode ];

        BoxTitle.text = Global.Manager.UI.Util.UIText( "UI_ArmShop_006" );
        int nLen = Item.Arm_Icon.Length;        
        // The box sprite uses the last two characters of Arm_Icon, so "arm_12" gives "icon_12".
        // Arm_Icon needs at least two characters or Substring throws.
        string sResult = Item.Arm_Icon.Substring(nLen - 2);
        BoxIcon.spriteName = "icon_" + sResult;
        ItemName.text = Item.Name;
        ItemGrade.text =  Global.Manager.UI.Util.UIText( Global.Manager.UI.Data.GradeInfo[ Item.Grade ].text );
        ItemGrade.color = Global.Manager.UI.Data.GradeInfo[ Item.Grade ].gradeName;
        TimerTitle.text =  Global.Manager.UI.Util.UIText( "UI_ArmShop_007" )+" :";
        // Builds the grade sprite from the grade number, so grade 3 gives "weapon_grade_03".
        ItemGradeIcon.spriteName = "weapon_grade_0" + Item.Grade;
    
        UIEventListener.Get( BuyBtnGrp ).onClick = BuyHotDealClick;
    }

    /// <summary>
    /// Shows the sold-out view and sets its static texts. The countdown is filled separately by
    /// SetSoldOutTTL.
    /// </summary>
    void SetSoldOutHotDeal()
    {
        Transform SaleIcon = goHotDeal.transform.Find("SaleIcon");
        Transform SoldOutIcon = goHotDeal.transform.Find("SoldOutIcon");
        SaleIcon.gameObject.SetActive( false );
        SoldOutIcon.gameObject.SetActive( true );

        UILabel Label = SoldOutIcon.Find("InfoGrp/Label").GetComponent<UILabel>();
        UILabel TimerTitle = SoldOutIcon.Find("TimerGrp/Title").GetComponent<UILabel>();

        TimerTitle.text = Global.Manager.UI.Util.UIText( "UI_ArmShop_010" );
        Label.text = Global.Manager.UI.Util.UIText( "UI_ArmShop_009" );
    }

    /// <summary>
    /// Checks whether the deal has expired, refreshing and closing the open deal panel if so, then
    /// updates the countdown of whichever view matches the stock.
    /// </summary>
    public void SetHotDealTTL()
    {
        App.Net.HotDeal deal = Global.Data.User.HotDeal;

        // TTL holds an absolute time in seconds, compared against Global.Utils.Secs(). Setting it
        // to 0 before queuing the request stops later calls from queuing it again.
        if ( deal.TTL > 0  && (deal.TTL - Global.Utils.Secs() <= 0 )  )
        {
            deal.TTL = 0;            
            var req = new App.Net.HotDealGet.Req();
            Singleton<ApiTrans>.Inst.AddWaitQueue( req, HotDealGetResp );

            if (Global.Manager.UI.Panel.IsActive( UI_PANEL.HOTDEAL_PANEL ) != false )
            {
                HotDealPanel hotdealPanel = ( HotDealPanel )Global.Manager.UI.Panel.Control[ UI_PANEL.HOTDEAL_PANEL ];
                hotdealPanel.EndPanel();
            }
        }
        else
        {
            Global.Info.hotDealAlarmActive = false;
        }

        if ( deal.Buy < deal.Count )
        {
            SetSaleTTL();
        }
        else
        {
            SetSoldOutTTL();
        }
    }

    /// <summary>
    /// Throws on a failed result. Otherwise it stores the new deal, redraws both views and clears
    /// the alarm flag.
    /// </summary>
    void HotDealGetResp( string result, string reply, ReqBase req )
    {
        Singleton<ApiTrans>.Inst.IfErrorThrowException( result );

        var ack = NJson.Decode<App.Net.HotDealGet.Ack>( reply );
        Global.Data.User.HotDeal.Set( ack.hotDeal );
        
        SetHotDealItem();

        Global.Info.hotDealAlarmActive = false;
    }

    /// <summary>
    /// Remaining seconds are TTL minus now. For example, TTL 1000 at now 940 shows 60 seconds.
    /// </summary>
    void SetSaleTTL()
    {
        Transform SaleIcon = goHotDeal.transform.Find( "SaleIcon" );

        UILabel TimerText = SaleIcon.Find("timerGrp/Label").GetComponent<UILabel>();
        long TTL = Global.Data.User.HotDeal.TTL - Global.Utils.Secs();
        TimerText.text = Global.Manager.UI.Util.ConvetSecToTimeString( TTL, 1 );
    }

    /// <summary>
    /// Uses the same TTL arithmetic as SetSaleTTL, but writes to the sold-out view's timer label.
    /// </summary>
    void SetSoldOutTTL()
    {
        Transform SoldOutIcon = goHotDeal.transform.Find("SoldOutIcon");

        UILabel TimerText = SoldOutIcon.Find("TimerGrp/Label").GetComponent<UILabel>();
        long TTL = Global.Data.User.HotDeal.TTL - Global.Utils.Secs();
        TimerText.text = Global.Manager.UI.Util.ConvetSecToTimeString( TTL, 1 );
    }

    void BuyHotDealClick( GameObject go )
    {        
        Global.Manager.UI.Panel.ShowPanel( UI_PANEL.HOTDEAL_PANEL );
    }
    /// <summary>
    /// Re-reads data into every pooled view without refiltering the list, then redraws the hot
    /// deal.
    /// </summary>
    public void RefrashItems()
    {
        for( int i = 0; i < prefabPool.Count; i++ )
        {
            WeaponShopItem item = prefabPool[ i ].GetComponent<WeaponShopItem>();
            item.SetData();
        }

        SetHotDealItem();
    }

    /// <summary>
    /// Only the first pooled view whose BoxID matches is attached, and the loop stops there.
    /// </summary>
    public void AttachWeaponShopList(GameObject goAttach, int nTargetIndex)
    {
        for (int i = 0; i < prefabPool.Count; ++i)
        {
            if (prefabPool[i].GetComponent<WeaponShopItem>().GetWeaponBoxID() == nTargetIndex)
            {
                prefabPool[i].GetComponent<WeaponShopItem>().AttachWeaponItemClick( goAttach, nTargetIndex);
                break;
            }
        }
    }

    /// <summary>
    /// The flag is set before SetShopIcon, so the refilter drops the tutorial box before its view
    /// is hidden.
    /// </summary>
    public void TutorialWeaponItemClear()
    {
        bIsWeaponTutorialDone = true;
        SetShopIcon();
        TutorialWeaponItemListVisible(false);
    }

    public void TutorialWeaponItemListVisible(bool bIsVisible)
    {
        for (int i = 0; i < prefabPool.Count; ++i)
        {
            if (prefabPool[i].GetComponent<WeaponShopItem>().GetWeaponBoxID() == nTutorialTargetIndex)
            {
                prefabPool[i].GetComponent<WeaponShopItem>().TutorialWeaponItemVisible(bIsVisible);
                break;
            }
        }
    }

    /// <summary>
    /// Reports whether the character exists and whether its rebirth and stage thresholds are met.
    /// When they are not met, it also writes the purchase-terms text into buyTermsLabel.
    /// </summary>
    WeaponShopCondition CheckCondition(int charIdx)
    {
        if (!Global.Manager.UI.Data.Unit.ContainsKey(charIdx))
        {
            return WeaponShopCondition.NoCharacter;
        }

        // Stored on the field, so the last unit checked remains available after this call.
        currentUnit = Global.Manager.UI.Data.Unit[charIdx];

        if (Global.Data.User.Reborn.count >= currentUnit.Desc.SaleCondition_Reborn && Global.Data.User.MaxLv >= currentUnit.Desc.SaleCondition_Stage)
        {
            return WeaponShopCondition.NoProblem;
        }
        // With isSale 0, the text starts with UI_Dialogue_38 and uses UI_Dialogue_40 for the stage
        // part, and the result is WillBePaid.
        if (currentUnit.Desc.isSale == 0)
        {
            bool needComma = false;

            string text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Dialogue_38"].Text;

            if (currentUnit.Desc.SaleCondition_Reborn > 0)
            {
                text += string.Format(Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Dialogue_39"].Text, currentUnit.Desc.SaleCondition_Reborn);
                needComma = true;
            }

            // A comma follows the rebirth part whenever one was added. For example, Reborn 2 and
            // Stage 5 gives the rebirth text, then ", ", then the stage text.
            if (needComma)
            {
                text += ", ";
            }

            if (currentUnit.Desc.SaleCondition_Stage > 0)
            {
                text += string.Format(Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Dialogue_40"].Text, currentUnit.Desc.SaleCondition_Stage);
            }

            buyTermsLabel.text = text;

            return WeaponShopCondition.WillBePaid;
        }
        else
        {
            // When isSale is nonzero, the text has no prefix, uses UI_Dialogue_41 for the stage
            // part, and the result is UnmetConditions.
            bool needComma = false;
            string text = string.Empty;

            if (currentUnit.Desc.SaleCondition_Reborn > 0)
            {
                text = string.Format(Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Dialogue_39"].Text, currentUnit.Desc.SaleCondition_Reborn);
                needComma = true;
            }

            if (needComma)
            {
                text += ", ";
            }

            if (currentUnit.Desc.SaleCondition_Stage > 0)
            {
                text += string.Format(Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Dialogue_41"].Text, currentUnit.Desc.SaleCondition_Stage);
            }

            buyTermsLabel.text = text;

            return WeaponShopCondition.UnmetConditions;
        }
    }
}
