/*
 * Fills a static help dialog for the sleep feature and wires its close button. The texts come from
 * localized entries and from the first shop item of sleep buff type. Node lookup and the shop item
 * search happen only on the first Init, while the texts and the handler are rebuilt on every Init.
 */
using App.Enum;
using App.UI;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoodnightInfoPanel : TSBasePanel
{
    private Dictionary<string, UnityNode> nodesGrp;
    private Table.Sheet.Shop.Item shopItemInfo;

    public GoodnightInfoPanel()
        : base()
    {
    }

    public override void Init(UI_PANEL panel, params object[] data)
    {
        base.Init(panel, data);
        if (nodesGrp == null)
        {
            nodesGrp = Global.Manager.UI.Util.GetAllChild(this.transform);

            shopItemInfo = GetShopItem();
        }

        SetInfo();

        SetClickEvent();
    }

    private void SetInfo()
    {
        nodesGrp["LBTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_SLEEPMODE_20");

        string description = Global.Manager.UI.Util.UIText("UI_SLEEPMODE_21")+"\n\n" +
                            Global.Manager.UI.Util.UIText("UI_SLEEPMODE_22") + "\n\n" +
                            Global.Manager.UI.Util.UIText("UI_SLEEPMODE_23") + "\n\n" +
                            Global.Manager.UI.Util.UIText("UI_SLEEPMODE_24") + "\n\n";

        // Cooltime and Lifetime are in seconds, and integer division gives whole hours: 28800 and
        // 43200 become 8 and 12, while 5400 truncates to 1.
        int step = shopItemInfo.Cooltime;
        step /= 3600;

        int max = shopItemInfo.Lifetime;
        max /= 3600;

        description += string.Format(Global.Manager.UI.Util.UIText("UI_SLEEPMODE_25"), step, max);

        nodesGrp["LBDesc"].Label.text = description;

        float rotationTime = TableConst.Instance.SleepMode_Refresh_Time;
        // The cast applies to rotationTime before the division, so 600 seconds gives 10 minutes
        // and any remainder is dropped.
        int rotationMin = (int)rotationTime / 60;

        string updateTime = string.Format(Global.Manager.UI.Util.UIText("UI_SLEEPMODE_31"), rotationMin, 1);
        nodesGrp["LBTip"].Label.text = updateTime;
    }

    private void SetClickEvent()
    {
        // Clearing first keeps repeated Init calls from stacking duplicate handlers on the button.
        nodesGrp["GOCloseBtn"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodesGrp["GOCloseBtn"].GameObject.GetComponent<UIButton>().onClick, OnClickCloseBtn);
    }

    private void OnClickCloseBtn()
    {
        EndPanel();
    }

    protected Table.Sheet.Shop.Item GetShopItem()
    {
        Table.Sheet.Shop.Item shopItemTemp = null;

        // Returns the first sleep-type item in the dictionary's enumeration order, or null if none
        // exists.
        foreach (KeyValuePair<int, Table.Sheet.Shop.Item> value in Core.Utils.Singleton<Table.Manager>.Inst.Data.pShop.Items)
        {
            Table.Sheet.Shop.Item shop = value.Value;

            if (shop.Type == ((int)App.Buff.BUFF_TYPE.SLEEP))
            {
                shopItemTemp = shop;
                break;
            }
        }

        return shopItemTemp;
    }
}
