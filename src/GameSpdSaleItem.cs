/*
 * One row of the game-speed shop, bound to a Shop sheet item and its BuffShop entry. SetBtn hides
 * every button group and shows exactly one: regen while a cool time runs, otherwise on-sale or
 * sold-out for BuyingCash 2 rows, and the ad group for the rest. While isTimer is set, Update
 * refreshes the timer label and calls Init whenever the cool time is zero or less. Clicks are
 * ignored from the moment one is accepted until Next receives the purchase result.
 */
using System.Collections.Generic;
using UnityEngine;
using App.Enum;
using App.UI;
using static Table.Sheet.Shop;
using Core.Utils;
using static Global;
public class GameSpdSaleItem : MonoBehaviour
{
    Dictionary<string, UnityNode> nodes;
    Item item;
    bool isTimer = false;
    bool isJob = false;
    /// <summary>
    /// ResetEventIcon does nothing while this is zero, and Init sets it to zero.
    /// </summary>
    long eventEndTime = 0;

    public GameSpdSaleItem()
    {

    }

    /// <summary>
    /// nodes is collected once per object. SetBtn runs twice per Init, because SetData also calls
    /// it.
    /// </summary>
    public void Init(Item item)
    {
        this.item = item;
        eventEndTime = 0;
        if (this.nodes == null)
        {
            this.nodes = Global.Manager.UI.Util.GetAllChild(this.transform);
        }
        SetData();
        SetBtn();
    }
    public void Update()
    {
        if (isTimer)
            RunTimer();

        ResetEventIcon();
    }


    void SetData()
    {
        SetInfo();
        SetBtn();

    }

    void SetInfo()
    {
        this.nodes["LBLFTitle"].Label.text = item.Name;
        this.nodes["SPIcon"].Sprite.spriteName = item.Icon_Name;
        this.nodes["SPArrow"].Sprite.color = Global.Manager.UI.Util.ConvertColor(item.Icon_arrow_color);
        this.nodes["LBDesc"].Label.text = item.Description;
        // The price comes from the BuffShop entry, not the sheet, and "n0" formats it with group
        // separators.
        int price = Global.Manager.UI.Data.BuffShop[item.ID].GetPrice();
        this.nodes["LBSaleCost"].Label.text = price.ToString( "n0");
        this.nodes["LBSoldOutCost"].Label.text = price.ToString("n0");
    }


    public void SetBtn()
    {
        this.nodes["GOOnSaleBtnGrp"].GameObject.SetActive(false);
        this.nodes["GORegenBtnGrp"].GameObject.SetActive(false);
        this.nodes["GOSoldOutBtnGrp"].GameObject.SetActive(false);
        this.nodes["GOADGrp"].GameObject.SetActive(false);


        var data = Global.Manager.UI.Data.BuffShop[item.ID];
        // A running cool time returns before the click handlers are assigned, so handlers from an
        // earlier SetBtn stay in place.
        if (data.CoolTime() > 0) //쿨타임
        {
            this.isTimer = true;

            this.nodes["GORegenBtnGrp"].GameObject.SetActive(true);
            return;
        }
        else
        {
            if (item.BuyingCash == 2)
            {
                int price = Global.Manager.UI.Data.BuffShop[item.ID].GetPrice();
                // Strict less-than: a diamond balance equal to the price shows the on-sale button.
                if (Global.Data.User.Assets[ASSET.DIAMOND].Value < price)
                {
                    this.nodes["GOSoldOutBtnGrp"].GameObject.SetActive(true);
                }
                else
                {
                    this.nodes["GOOnSaleBtnGrp"].GameObject.SetActive(true);
                }
                SetEventIcon();
            }
            else
            {
                this.nodes["GOADGrp"].GameObject.SetActive(true);
                this.nodes["GOEventIcon"].GameObject.SetActive(false);
            }
        }

        UIEventListener.Get(this.nodes["GOADBuyBtn"].GameObject).onClick = BtnClick;
        UIEventListener.Get(this.nodes["GOOnSaleBtn"].GameObject).onClick = BtnClick;
    }

    void SetEventIcon()
    {
        Table.Sheet.Event.Item info = Global.Info.Events.GetEvent(SHOP_EVENT.GOODS, this.item.ID);
        if (info == null)
        {
            this.nodes["GOEventIcon"].GameObject.SetActive(false);
            return;
        }
        this.nodes["GOEventIcon"].GameObject.SetActive(true);
    }

    /// <summary>
    /// Once local now passes eventEndTime, the event icon is hidden and the row's texts and price
    /// are read again.
    /// </summary>
    void ResetEventIcon()
    {
        if (eventEndTime == 0)
            return;

        System.DateTime eventEnd = Utils.ToLocalTime(eventEndTime);
        System.DateTime now = Utils.ToLocalTime();

        if (System.DateTime.Compare(now, eventEnd) > 0)
        {
            this.nodes["GOEventIcon"].GameObject.SetActive(false);
            SetInfo();
        }
    }


    /// <summary>
    /// CoolTime is passed to ConvetSecToTimeString as seconds. When it is zero or less, Init
    /// rebinds the row, and the label is still written afterwards.
    /// </summary>
    void RunTimer()
    {
        long time = (long)(Global.Manager.UI.Data.BuffShop[item.ID].BuffShopItem.CoolTime);

        if (time <= 0)
        {
            Init(this.item);

        }
        string ttl = Global.Manager.UI.Util.ConvetSecToTimeString((long)(Global.Manager.UI.Data.BuffShop[item.ID].BuffShopItem.CoolTime), 1);

        this.nodes["LBTimer"].Label.text = ttl;
    }



    public void ItemBuyCost()
    {
        Global.Manager.UI.Data.BuffShop.BuyGoodsByAsset(this.item.ID, Next);
    }

    /// <summary>
    /// On success the row is refreshed, a reward-ad log is sent, the speed buff is updated and the
    /// shop panel closes. isJob is cleared either way, so the buttons work again.
    /// </summary>
    public void Next(bool isSuccess)
    {
        if (isSuccess)
        {
            this.SetData();
            Global.GLog_RewardAd(this.item.ID, "UnityAds");
            Global.Manager.UI.Panel.UpdateGameSpdBuff();
            Global.Manager.UI.Panel.Control[UI_PANEL.GAMESPEED_SHOP_PANEL].EndPanel();
        }
        this.isJob = false;
    }

    /// <summary>
    /// The handler is chosen by the clicked object's name, so the buttons must stay named
    /// GOOnSaleBtn and GOADBuyBtn.
    /// </summary>
    void BtnClick(GameObject go)
    {
        if (isJob)
            return;

        isJob = true;
        switch (go.name)
        {
            case "GOOnSaleBtn":
                ItemBuyCost();
                break;

            case "GOADBuyBtn":
                ItemBuyAD();
                break;
        }

    }

    public void ItemBuyAD()
    {
        Global.Manager.UI.Data.BuffShop.BuyGoodByAD(this.item.ID, Next);
    }


}
