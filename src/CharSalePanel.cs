/*
 * Panel offering one character, chosen by the id passed in data[0], for either a diamond price or
 * a karma price. Each buy button is enabled only while the matching asset covers its price;
 * otherwise its cover sprite shows and its click handler is cleared. Both buttons send
 * PcShopBuy.Req with the character id and a different second argument (1 or 2). The shared
 * response handler then stores the remaining asset, adds the character, selects it in the
 * game-info panel and closes.
 */
using App.Net;
using App.UI;
using Core;
using Core.Utils;
using System.Collections.Generic;
using UnityEngine;
using App.Enum;
public class CharSalePanel : TSBasePanel
{
    Dictionary<string, UnityNode> nodes;
    Table.Sheet.Character.Item item;

    public CharSalePanel()
    {

    }

    /// <summary>
    /// Node lookup and close-button wiring happen only on the first Init; later calls reload the
    /// character row only. data[0] must be a boxed int.
    /// </summary>
    public override void Init(UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);
        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);
            SetEvent();
        }

        item = Singleton<Table.Manager>.Inst.Data.pCharacter.Items[(int)data[0]];
        SetData();
    }

    public void SetData()
    {
        SetTitle();
        SetPrice();
        SetCharImg();
    }

    void SetTitle()
    {
        nodes["LBCharName"].Label.text = item.Name;
    }

    void SetPrice()
    {
        // Strict less-than: a balance equal to the price leaves the button enabled.
        if (Global.Data.User.Assets[ASSET.DIAMOND].Value < item.Price_Cash)
        {
            nodes["SPDiaBtnCorver"].GameObject.SetActive(true);
            UIEventListener.Get(nodes["GODiaBuyBtnGrp"].GameObject).onClick = null;
        }
        else
        {
            nodes["SPDiaBtnCorver"].GameObject.SetActive(false);
            UIEventListener.Get(nodes["GODiaBuyBtnGrp"].GameObject).onClick = ClickBuyDiaBtn;
        }

        if (Global.Data.User.Assets[ASSET.KARMA].Value < item.Price_Soul)
        {
            nodes["SPKarmaBtnCorver"].GameObject.SetActive(true);
            UIEventListener.Get(nodes["GOKarmaBtnGrp"].GameObject).onClick = null;
        }
        else
        {
            nodes["SPKarmaBtnCorver"].GameObject.SetActive(false);
            UIEventListener.Get(nodes["GOKarmaBtnGrp"].GameObject).onClick = ClickBuyKaramaBtn;
        }
        nodes["LBDiaCost"].Label.text = item.Price_Cash.ToString();
        // The karma cost uses the big-number display format, while the diamond cost is plain
        // digits.
        nodes["LBKarmaCost"].Label.text = Core.BigInt.BigInteger.ToDisplay((double)item.Price_Soul, false);
    }

    void SetCharImg()
    {
        nodes["SPIcon"].Sprite.spriteName = item.Sale_Img;
    }

    void SetEvent()
    {
        UIEventListener.Get(nodes["GOCloseBtnGrp"].GameObject).onClick = ClickCloseBtn;
    }

    void ClickBuyDiaBtn(GameObject go)
    {
        Singleton<ApiTrans>.Inst.PushSync(new PcShopBuy.Req(item.ID, 1), OnShopBuyResp);
    }

    /// <summary>
    /// On an error result, IfErrorThrowException throws before any state changes, so the panel
    /// stays open.
    /// </summary>
    void OnShopBuyResp(string result, string reply, ReqBase reqBase)
    {
        Singleton<ApiTrans>.Inst.IfErrorThrowException(result);
        PcShopBuy.Ack recv = NJson.Decode<PcShopBuy.Ack>(reply);
        // The balance reported by the server is stored in the asset whose index it names; the
        // price is not subtracted locally.
        Global.Data.User.Assets[(ASSET)recv.remain.idx].SetCost(recv.remain.value);
        Global.Data.User.AddPC(recv.pc.idx);
        Global.Manager.UI.Panel.PCUpdate(1004, 1);
        GameInfoPanel gp = (GameInfoPanel)Global.Manager.UI.Panel.Control[UI_PANEL.GAME_INFO_PANEL];
        gp.SelectedCharacter(item.ID,true);
        EndPanel();
    }

    void ClickBuyKaramaBtn(GameObject go)
    {
        Singleton<ApiTrans>.Inst.PushSync(new PcShopBuy.Req(item.ID, 2), OnShopBuyResp);
    }
}
