/*
 * Guild golden bell shop panel. On the first SetData it builds one GoldenBellItem row per
 * Goldenbell table entry, and afterwards it only refreshes those rows. It also cycles an info
 * label through four text keys every five seconds. Its public holdBuy flag is shared with the rows
 * and the buy panel to block new purchases while one is pending or its ring effect plays.
 * GoldenBellItem calls SetData again after a purchase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Core.Utils;
using static Table.Sheet.Goldenbell;
using App.Net;
using App.Enum;
using App.UI;

public class GoldenBellPanel : TSBasePanel
{
    private Dictionary<string, UnityNode> nodes;
    private List<GameObject> prefabs;
    private GameObject grid;
    private IEnumerator descLoop;

    /// <summary>
    /// Set true by GoldenBellBuyPanel on Buy; cleared in the buy panel's error path or at the end
    /// of GoldenBellItem's ring coroutine.
    /// </summary>
    public bool holdBuy = false;

    List<string> goldenBellDesc = new List<string>()
    {
        "UI_GUILD_102" ,                
        "UI_GUILD_103",
        "UI_GUILD_104",        
        "UI_GUILD_106"                
    };

    public override void Init(UI_PANEL panel, object[] data)
    {
        if (this.nodes == null)
        {            
            this.nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);
            grid = nodes["GOGoodsGrid"].GameObject;
            prefabs = new List<GameObject>();
            SetEvent();
        }

        base.Init(panel, data);
        SetData();
    }

    void SetEvent()
    {
        UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickEndBtn;
    }

    public void SetData()
    {
        // Stopping the previous loop keeps repeated SetData calls (one per purchase) from running
        // several loops on the same label; restarting also resets the text to the first key.
        if (descLoop != null)
        {
            StopCoroutine(descLoop);
        }
        descLoop = InfoTextLoop();
        StartCoroutine(descLoop);

        SetItem();
    }

    void ClickEndBtn(GameObject go)
    {
        StopCoroutine(descLoop);
        EndPanel();
    }

    void SetItem()
    {        
        // Rows are created only when the pool is empty, so the table's entries are taken once for
        // the panel's lifetime; later calls re-run each row's SetData.
        if (prefabs.Count < 1)
        {
            foreach (var item in Core.Utils.Singleton<Table.Manager>.Inst.Data.pGoldenbell.Items)
            {
                GameObject go = Global.Manager.Resource.LoadUiResource("UI/Guild/GoldenBellItem", true);                
                Global.Manager.UI.Util.SetChild(grid, go, -1);
                prefabs.Add(go);
                GoldenBellItem gbi = go.GetComponent<GoldenBellItem>();
                gbi.Init(item.Value);
            }
        }
        else
        {
            for (int i = 0, max = prefabs.Count; i < max; i++)
            {
                GameObject go = prefabs[i];
                GoldenBellItem gbi = go.GetComponent<GoldenBellItem>();
                gbi.SetData();
            }
        }
    }

    void SetInfoDesc(int num)
    {

        nodes["LBInfo"].Label.text = Global.Manager.UI.Util.UIText(goldenBellDesc[num]);
    }

    IEnumerator InfoTextLoop()
    {
        int num = 0;
        SetInfoDesc(num);
        while (true)
        {
            yield return new WaitForSeconds(5f);
            // The index wraps, so with four keys the label goes 0,1,2,3,0 at five-second steps.
            if (++num >= goldenBellDesc.Count)
            {
                num = 0;
            }
            SetInfoDesc(num);
        }
    }
}
