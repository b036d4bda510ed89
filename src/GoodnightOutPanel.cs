/*
 * Confirms the end of a sleep session. Init expects data[0] as the earned karma in a numeric
 * string and data[1] as the reborn count, and closes the panel at once if no data is given. It
 * shows the plain and doubled karma, a diamond price for the doubled option and event icons.
 * Either return button sends a SleepEnd request, and the reply updates the user's sleep state,
 * boxes, tickets, assets and purchase history before the Scenario scene loads and the returned
 * panel opens.
 */
using App.Enum;
using App.Net;
using Core.BigInt;
using Core.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoodnightOutPanel : TSBasePanel
{
    private Dictionary<string, App.UI.UnityNode> nodesGrp;

    long currentKarmaValue = 0;
    int reborn = 0;

    Table.Sheet.Shop.Item shopInfo;

    /// <summary>
    /// Fixed key into the UI data's BuffShop table; the item found there supplies the Cooltime
    /// shown in the description.
    /// </summary>
    const int goodnightShopIdx = 16;
    private static OnNetRecv vk;

    public GoodnightOutPanel()
        : base()
    {
    }

    public override void Init(UI_PANEL panel, params object[] data)
    {
        base.Init(panel, data);
        if (nodesGrp == null)
        {
            nodesGrp = Global.Manager.UI.Util.GetAllChild(this.transform);
        }

        if (data.Length > 0)
        {
            // data[0] must be a string holding an integer and data[1] a boxed int. A non-empty
            // array that lacks either element throws.
            currentKarmaValue = Convert.ToInt64((string)data[0]);
            reborn = (int)data[1];
        }
        else
        {
            EndPanel();
            return;
        }

        shopInfo = Global.Manager.UI.Data.BuffShop[goodnightShopIdx].Info;

        SetLabel();

        SetClickEvent();

        SetCost();
        SetKarmaValue();

        SetSuddenEventIcon();
    }

    private void SetCost()
    {
        //다이아 비용
        float KarmaUnit = TableConst.Instance.REBORN_REWARD_UNIT;
        int DiaPrice = (int)TableConst.Instance.REBORN_REWARD_PRICE;
        int DiaMax = (int)TableConst.Instance.REBORN_REWARD_MAX;
        float karmaValueDouble = currentKarmaValue;

        // Karma is divided by the unit, rounded up, multiplied by the per-unit diamond price,
        // capped at DiaMax, then doubled after any rebirth, so the doubled price can exceed the
        // cap. With karma 2500, unit 1000, price 10 and max 50 this gives ceil(2.5)=3, then 30,
        // still 30 after the cap, and 60 when reborn is 1.
        BigInteger cost = new BigInteger(karmaValueDouble / KarmaUnit).Ceil() * DiaPrice;

        if (cost > DiaMax)
            cost = DiaMax;

        if(reborn >=1)
            cost = cost * 2;

        GameObject costGo = null;
        nodesGrp["GODiaBtn"].GameObject.SetActive(false);
        nodesGrp["GODisableDiaBtn"].GameObject.SetActive(false);
        // Only one of the two buttons is shown. The disabled one gets no click handler, so a
        // player without enough diamonds cannot send the doubled request from it.
        if (Global.Data.User.Assets[App.Enum.ASSET.DIAMOND].Value < cost)
        {
            costGo = nodesGrp["GODisableDiaBtn"].GameObject;
        }
        else
        {
            costGo = nodesGrp["GODiaBtn"].GameObject;
        }
        costGo.SetActive(true);
        costGo.transform.Find("DiaCost").GetComponent<UILabel>().text = cost.ToString("n0");
    }

    private void SetKarmaValue()
    {
        BigInteger currentKarmaValue = new BigInteger((long)this.currentKarmaValue);
        // The doubled figure is the long karma times two and is shown for the bonus option.
        BigInteger doubleKarmaValue = new BigInteger((long)(this.currentKarmaValue * 2));

        nodesGrp["LBRewardCostInfo"].Label.text = currentKarmaValue.ToDisplay();
        nodesGrp["LBBonusRewardCostInfo"].Label.text = doubleKarmaValue.ToDisplay();
    }

    private void SetLabel()
    {
        nodesGrp["LBTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_SLEEPMODE_15");

        long hour = shopInfo.Cooltime / 3600;
        nodesGrp["LBDesc"].Label.text = string.Format(Global.Manager.UI.Util.UIText("UI_SLEEPMODE_16"), hour);

        nodesGrp["LBReturnBtnDesc"].Label.text = Global.Manager.UI.Util.UIText("UI_SLEEPMODE_17");
        nodesGrp["LBBonusRewardBtnDesc"].Label.text = Global.Manager.UI.Util.UIText("UI_SLEEPMODE_18");
    }

    private void SetSuddenEventIcon()
    {
        // The four meditate icons appear only while a sleep-reset sale event is active. A null
        // event list hides them, the same as an inactive event.
        if (Global.Info.SuddenEvents != null)
        {
            int suddenEvent = Global.Info.SuddenEvents.GetEnableEvent(App.Enum.SUDDEN_EVENT_SALE_CATEGORY.SLEEP_RESET);

            if (suddenEvent > 0)
            {
                nodesGrp["SPMeditate_1"].GameObject.SetActive(true);
                nodesGrp["LBMeditate_1"].GameObject.SetActive(true);
                nodesGrp["SPMeditate_2"].GameObject.SetActive(true);
                nodesGrp["LBMeditate_2"].GameObject.SetActive(true);
            }
            else {
                nodesGrp["SPMeditate_1"].GameObject.SetActive(false);
                nodesGrp["LBMeditate_1"].GameObject.SetActive(false);
                nodesGrp["SPMeditate_2"].GameObject.SetActive(false);
                nodesGrp["LBMeditate_2"].GameObject.SetActive(false);
            }
        }
        else
        {
            nodesGrp["SPMeditate_1"].GameObject.SetActive(false);
            nodesGrp["LBMeditate_1"].GameObject.SetActive(false);
            nodesGrp["SPMeditate_2"].GameObject.SetActive(false);
            nodesGrp["LBMeditate_2"].GameObject.SetActive(false);
        }
    }

    private void SetClickEvent()
    {
        // Each handler list is cleared before adding, so repeated Init calls keep exactly one
        // handler per button.
        nodesGrp["GOCloseBtn"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodesGrp["GOCloseBtn"].GameObject.GetComponent<UIButton>().onClick, OnClickCloseBtn);

        nodesGrp["GOGameBtn"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodesGrp["GOGameBtn"].GameObject.GetComponent<UIButton>().onClick, ClickReturnBtn);

        nodesGrp["GODiaBtn"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodesGrp["GODiaBtn"].GameObject.GetComponent<UIButton>().onClick, ClickBonusReturnBtn);
    }

    private void ClickReturnBtn()
    {
        SleepEnd(false);
    }

    private void ClickBonusReturnBtn()
    {
        SleepEnd(true);
    }

    private void OnClickCloseBtn()
    {
        EndPanel();
    }

    protected void SleepEnd(bool isDouble)
    {
        App.Net.SleepEnd.Req req = new App.Net.SleepEnd.Req();

        if (isDouble)
            req.bDouble = 1;
        else
            req.bDouble = 0;

        // The connecting overlay is shown before the push and closed as the first step of the
        // callback, whatever the result.
        Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.SMALL_CONNECTING_PANEL);
        ApiTrans.Inst.Push(req, (result, reply, _) =>
        {
            try
            {
                var panel = Global.Manager.UI.Panel.LoadPanel(App.Enum.UI_PANEL.SMALL_CONNECTING_PANEL);
                panel.GetComponent<SubBasePanel>().EndPanel();

                // A non-success result is thrown so the catch logs it, and none of the later state
                // updates run.
                if (result != "success")
                    throw new Exception(result);

                var ack = NJson.Decode<App.Net.SleepEnd.Ack>(reply);

                Global.Data.User.Sleep.Set(ack.sleep);

                foreach (var i in ack.box)
                {
                    // Box keys arrive as strings and are converted to ints for the inventory. A
                    // non-numeric key throws and stops the remaining updates.
                    Global.Data.User.AddBoxInven(Convert.ToInt32(i.Key), i.Value);
                }

                Global.Data.User.PvPTicket.Set(ack.ticket);

                if (ack.remain != null)
                    Global.Data.User.Assets[App.Enum.ASSET.DIAMOND].SetCost(ack.remain.value);

                if (ack.karma != null)
                    Global.Data.User.Assets[App.Enum.ASSET.KARMA].SetCost(ack.karma.value);

                if(ack.iaps != null)
                {
                    foreach(App.Net.IAP iap in ack.iaps)
                    {
                        Global.Data.User.IAPHistory[iap.ProuctId.ToString()] = iap;
                    }
                }

                // Shop and subscription buffs are reset before the Scenario scene loads. The
                // returned panel then receives the reply's karma cost as a BigInteger.
                Global.Data.User.ResetShopBuff();
                Global.Data.User.ResetSubscriptionBuff();

                Global.Manager.UI.Panel.LoadScene("Scenario");

                Global.Manager.UI.Panel.ShowPanel(UI_PANEL.RETRUNED_PANEL, new BigInteger((BigInteger)ack.karma.cost), true);
            }
            catch (Exception ex)
            {
                AppLogger.OnException(ex);
            }
        });
    }
}
