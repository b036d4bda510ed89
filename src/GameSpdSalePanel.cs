/*
 * Panel listing every Shop sheet row of Type 11 as a GameSpdSaleItem under GOGoodsGrp. Row objects
 * are reused in order from prefabs, and new ones are created only when more rows are needed than
 * exist. The grid is repositioned after each fill.
 */
using System.Collections.Generic;
using UnityEngine;
using Core.Utils;
using App.Enum;
using static Table.Sheet.Shop;
using App.UI;
using Table;
public class GameSpdSalePanel : TSBasePanel
{
    Dictionary<string, UnityNode> nodes;
    List<GameObject> prefabs;
    public GameSpdSalePanel()
    {

    }

    /// <summary>
    /// Node lookup, the prefab list and the close button are set up only on the first Init.
    /// EndPanel runs before SetData on every call.
    /// </summary>
    public override void Init(UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);
        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(this.mainPanel.transform);
            prefabs = new List<GameObject>();
            SetEvent();
        }
        EndPanel();
        SetData();


    }

    public void SetData()
    {
        var items = Singleton<Manager>.Inst.Data.pShop.Items;
        int cnt = 0;
        foreach (var item in items)
        {
            var x = item.Value;
            if (x.Type != 11)
                continue;

            GameObject go;
            // cnt+1 above the pool size means no pooled object is left for this row; with two
            // pooled rows, the third creates a new one.
            if (cnt + 1 > this.prefabs.Count)
            {
                go = AllcateIcon(x);
            }
            else
            {
                go = this.prefabs[cnt];
            }

            GameSpdSaleItem gs = go.GetComponent<GameSpdSaleItem>();
            gs.Init(x);
            // The row with ID 11 also starts an asset purchase right after it is bound.
            if (x.ID == 11)
            {
                gs.ItemBuyCost();
            }
            cnt++;
        }

        nodes["GOGoodsGrp"].transform.GetComponent<UIGrid>().Reposition();
    }


    /// <summary>
    /// Loads a row object, attaches it under GOGoodsGrp and appends it to the pool, so pool order
    /// matches creation order.
    /// </summary>
    GameObject AllcateIcon(Item item)
    {
        GameObject go = Global.Manager.Resource.LoadUiResource("UI/Shop/GameSpdSaleItem");
        Global.Manager.UI.Util.SetChild(this.nodes["GOGoodsGrp"].GameObject, go);

        prefabs.Add(go);
        return go;
    }


    void SetEvent()
    {
        UIEventListener.Get(this.nodes["GOCloseBtnGrp"].GameObject).onClick = ClickCloseBtn;
    }
}
