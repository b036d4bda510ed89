/*
 * Plays the box-opening sequence for a list of rewards and then offers to buy the same box again.
 * Init receives the reward list, box index and optional shop item. SetData turns the rewards into
 * a merged, shuffled list of BoxGoods and binds them to pooled item objects in a wrapping grid. A
 * chain of tween callbacks then reveals the items one at a time, tracked by nowIdx. When the chain
 * ends, SetReBuyBtn prices a repurchase, and a successful purchase feeds the new rewards back into
 * SetData; pooled objects and tween callbacks survive between openings, so SetData clears them
 * before reuse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Core.Utils;

using App.UI;
using App.Manager;
using App.Net;
using App.Data;
using Core.BigInt;
using App.Enum;

public class BoxOpenPanel : TSBasePanel
{
    /// <summary>
    /// Holds the repurchase controls; its children are looked up once into nodesBtnGrp, and the
    /// group is shown or hidden as a whole.
    /// </summary>
    public GameObject goReopenBtnGrp;
    public GameObject goBuyBtn;

    /// <summary>
    /// Named child nodes of the whole panel, built on the first Init and reused for later openings.
    /// </summary>
    private Dictionary<string, UnityNode> nodes;
    private Dictionary<string, UnityNode> nodesBtnGrp;

    /// <summary>
    /// Row index into ArmsBoxDesc for the box sprites; BuyBoxResp reuses it when the box is bought
    /// again.
    /// </summary>
    private int boxIdx;
    /// <summary>
    /// Item objects created under the grid; the list only grows, so when a later opening has fewer
    /// rewards, the extra entries stay in the pool and AllDisActive hides them.
    /// </summary>
    private List<UnityNode> prefabPool;
    /// <summary>
    /// Merged and shuffled rewards for the current opening; each entry's BoxGoods.idx equals its
    /// position in this list.
    /// </summary>
    private List<BoxGoods> nowList;

    private EFUIWrapContent wrap;
    private GameObject grid;

    private RewardList rewardList;
    private Table.Sheet.ArmsShop.Item shopItem = null;

    /// <summary>
    /// Shuffled position of the item being revealed; the scale-tween chain advances it by one per
    /// item.
    /// </summary>
    private int nowIdx = 0;
    private bool bIsTutorial = false;

    /// <summary>
    /// True until the opened box finishes fading in; while it is set, OnInitializeItem keeps grid
    /// items hidden so the reveal can show them one by one.
    /// </summary>
    private bool isReady = true;

    public override void Init(UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);

        // Cleared first, so a call whose data has only two entries does not keep the previous
        // opening's shop item.
        shopItem = null;

        // Lookups, pools and the close handler are created only on the first Init; later calls
        // reuse them.
        if (nodes == null)
        {
            nodes = new Dictionary<string, UnityNode>();
            nodes = Global.Manager.UI.Util.GetAllChild(this.transform);

            nodesBtnGrp = new Dictionary<string, UnityNode>();
            nodesBtnGrp = Global.Manager.UI.Util.GetAllChild(goReopenBtnGrp.transform);

            grid = nodes["GOItemGrid"].GameObject;
            wrap = grid.GetComponent<EFUIWrapContent>();

            prefabPool = new List<UnityNode>();
            nowList = new List<BoxGoods>();
            SetEvent();
        }

        if(data.Length >= 3)
            shopItem = (Table.Sheet.ArmsShop.Item)data[2];

        SetData((RewardList)data[0], (int)data[1]);
    }

    public override void EndPanel()
    {
        base.EndPanel();
        this.gameObject.SetActive(false);
    }

    public override void UpdateAsset(ASSET type)
    {
        base.UpdateAsset(type);
        // Only diamond changes refresh the cost label, since SetAsset shows the diamond balance.
        if (type == ASSET.DIAMOND)
            SetAsset();
    }

    /// <summary>
    /// 박스 진행에 사용되는 데이터 셋팅
    /// </summary>
    private void SetData(RewardList rewardList, int boxIdx)
    {
        // A non-empty pool means an earlier opening ran, so its tween handlers must be cleared and
        // the reveal state reset; otherwise the old onFinished handlers would fire again alongside
        // the new ones.
        if (0 < prefabPool.Count)
        {
            ClearOnFinish();
            nowIdx = 0;
            isReady = true;
            nodes["SPCloseBoxIcon"].GameObject.SetActive(false);
            nodes["SPBoxIcon"].GameObject.SetActive(false);
        }

        this.rewardList = rewardList;
        this.boxIdx = boxIdx;

        SetAsset();
        SetRewardGoodsList();

        SetBoxIcon();
        DisActiveReBuyBtn();
        // Hides every pooled item, including ones left from a larger earlier opening, before the
        // animation starts.
        AllDisActive();

        // nowIdx is 0 here, so the grid starts centred on the first item.
        wrap.SetFocusToCenter(nowIdx);

        ActionBoxMotion();
    }

      /// <summary>
      /// 보상 목록 셋팅
      /// </summary>
    private void SetRewardGoodsList()
    {
        nowList.Clear();
        // Entries with a count below 1 and character or pet rewards are left out; PC rewards call
        // PCUpdate and are still listed.
        for (int idx = 0, count = rewardList.Count; idx < count; idx++)
        {
            bool bExist = false;

            if (rewardList[idx].count < 1)
            {
                continue;
            }

            if (rewardList[idx].type == (int)REWARD_TYPE.Charactor)
            {
                continue;
            }

            if(rewardList[idx].type == (int)REWARD_TYPE.Pet)
            {
                continue;
            }

            if (rewardList[idx].type == (int)REWARD_TYPE.PC)
            {
                Global.Manager.UI.Panel.PCUpdate(rewardList[idx].value, 1);
            }

            // Merges an entry into one with the same type and value by adding the counts, e.g.
            // (type 3, value 5, count 2) and (type 3, value 5, count 3) become one entry of count
            // 5. nowList never holds two entries with the same pair, so at most one matches.
            for (int nowIdx = 0, nowCount = nowList.Count; nowIdx < nowCount; nowIdx++)
            {
                if (nowList[nowIdx].type == rewardList[idx].type && nowList[nowIdx].value == rewardList[idx].value)
                {
                    nowList[nowIdx].count += rewardList[idx].count;
                    bExist = true;
                }
            }

            if (!bExist)
            {
                BoxGoods boxGoods = new BoxGoods();
                boxGoods.idx = 0;
                boxGoods.value = rewardList[idx].value;
                boxGoods.count = rewardList[idx].count;
                boxGoods.type = rewardList[idx].type;
                nowList.Add(boxGoods);
            }
        }

        // After shuffling, idx is reset to each entry's new position, and that order is the order
        // FindIdxToGO reveals items in.
        Global.Manager.UI.Util.ShuffleList(nowList);

        for(int idx = 0, count = nowList.Count; idx < count; ++idx)
        {
            nowList[idx].idx = idx;
        }

        SetListItem();
    }

    private void SetListItem()
    {
        // Creates objects only for entries past the current pool size; with 3 pooled objects and 5
        // rewards, only nowList[3] and nowList[4] get new ones.
        for(int i = prefabPool.Count; i < nowList.Count; i++)
        {
            AllcateIcon(nowList[i]);
        }

        // From here on the wrap content binds its objects to nowList entries through
        // OnInitializeItem.
        wrap.onInitializeItem = OnInitializeItem;

        SortList();
    }

    private void AllcateIcon(BoxOpenPanel.BoxGoods reward)
    {
        GameObject go = Global.Manager.Resource.LoadUiResource("UI/Shop/OpenBoxGoodsItem", true);
        Global.Manager.UI.Util.SetChild(grid, go, -1);

        OpenBoxGoodsItem itempi = go.GetComponent<OpenBoxGoodsItem>();
        itempi.Init(reward);

        prefabPool.Add(new UnityNode(go.transform));
    }

    private void SortList()
    {   
        wrap.SetMinMaxIndex(nowList.Count);
        wrap.ResetClipping();
        wrap.SortBasedOnScrollMovement();
    }

    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // A realIndex at or past the end of nowList hides the object; Mathf.Abs turns a negative
        // realIndex into a positive list position.
        if (nowList.Count > realIndex)
        {
            OpenBoxGoodsItem itempi = go.GetComponent<OpenBoxGoodsItem>();
            BoxGoods item = nowList[Mathf.Abs(realIndex)];
            itempi.Init(item);
            go.name = item.value.ToString();

            // Items stay hidden until the opened box has faded in; after that every bound item is
            // shown.
            if (isReady)
                go.SetActive(false);
            else
                go.SetActive(true);
        }
        else
        {
            go.SetActive(false);
        }
    }

    private void AllDisActive()
    {
        for (int i = 0, count = prefabPool.Count; i < count; i++)
        {
            prefabPool[i].GameObject.SetActive(false);
        }
    }

    #region 박스화면 진행
    /// <summary>
    /// Runs the opening as nested callbacks. The closed box slides, and when it finishes the open
    /// sprite is swapped in and faded in. When the fade finishes, the first item is revealed and
    /// the SetEndEvt chain starts. The handlers are added rather than replaced, which is why
    /// SetData clears them through ClearOnFinish before a later opening.
    /// </summary>
    private void ActionBoxMotion()
    {
        TweenPosition tp = nodes["SPCloseBoxIcon"].transform.GetComponent<TweenPosition>();
        tp.ResetToBeginning();

        nodes["SPBoxIcon"].GameObject.SetActive(false);
        nodes["SPCloseBoxIcon"].GameObject.SetActive(true);

        tp.onFinished.Add(new EventDelegate(() =>
        {  
            nodes["SPCloseBoxIcon"].GameObject.SetActive(false);
            nodes["SPBoxIcon"].GameObject.SetActive(true);

            TweenAlpha ta = nodes["SPBoxIcon"].transform.GetComponent<TweenAlpha>();
            TweenPosition bgTp = nodes["SPIconBg"].transform.GetComponent<TweenPosition>();
            ta.ResetToBeginning();
            ta.PlayForward();

            ta.onFinished.Add(new EventDelegate(() =>
            {
                // Clearing isReady lets OnInitializeItem show any items the grid rebinds from now
                // on.
                isReady = false;
                bgTp.PlayForward();

                // nowIdx is 0 at this point, so this finds the item shuffled to position 0.
                var unitNode = FindIdxToGO();

                TweenScale ts = unitNode.transform.GetComponent<TweenScale>();
                EFUIPartclePlay pp = unitNode.transform.GetComponent<OpenBoxGoodsItem>().partclePlay;
                // Registers the handler that reveals the next item when this item's scale tween
                // ends.
                SetEndEvt(ts);
                unitNode.GameObject.SetActive(true);

                wrap.SetFocusToCenter(nowIdx);

                ts.ResetToBeginning();
                ts.PlayForward();
                pp.Play();
            }));
        }));
        tp.PlayForward();
    }

    /// <summary>
    /// Each handler advances nowIdx, reveals that item and registers itself again on the item's own
    /// scale tween, so the reveal runs once per nowList entry. After the last entry, the grid is
    /// recentred and the repurchase button is set up.
    /// </summary>
    private void SetEndEvt(TweenScale ts)
    {
        ts.onFinished.Add(new EventDelegate(() =>
        {
            nowIdx++;
            if (nowIdx < nowList.Count)
            {
                try
                {
                    var unitNode = FindIdxToGO();
                    TweenScale unitTs = unitNode.TweenScale;
                    EFUIPartclePlay pp = unitNode.transform.GetComponent<OpenBoxGoodsItem>().partclePlay;
                    SetEndEvt(unitTs);

                    unitNode.GameObject.SetActive(true);

                    wrap.SetFocusToCenter(nowIdx);

                    unitTs.ResetToBeginning();
                    unitTs.PlayForward();
                    pp.Play();
                }
                catch (UnityException e)
                {
                    AppLogger.Warn(e.Message.ToString());
                }
            }
            else
            {
                // With fewer than 6 items the grid centres on the middle one; nowIdx / 2 is
                // integer division, so 5 items give index 2. Longer lists only reset clipping.
                if (nowIdx < 6)
                    wrap.SetFocusToCenter((int)Mathf.Ceil(nowIdx / 2));
                else
                    wrap.ResetClipping();
                SetReBuyBtn();
            }
        }));
    }

    /// <summary>
    /// Removes the onFinished handlers added by ActionBoxMotion and SetEndEvt and clears each
    /// pooled item's data, so a new opening starts without leftover callbacks.
    /// </summary>
    private void ClearOnFinish()
    {
        TweenAlpha ta = nodes["SPBoxIcon"].transform.GetComponent<TweenAlpha>();
        TweenPosition tp = nodes["SPCloseBoxIcon"].transform.GetComponent<TweenPosition>();

        ta.onFinished.Clear();
        tp.onFinished.Clear();

        for (int idx = 0, count = prefabPool.Count; idx < count; idx++)
        {
            prefabPool[idx].TweenScale.onFinished.Clear();

            prefabPool[idx].transform.GetComponent<OpenBoxGoodsItem>().ClearData();
        }
    }

    /// <summary>
    /// Returns the pooled object whose OpenBoxGoodsItem idx equals nowIdx, skipping objects marked
    /// -1, or null when none matches.
    /// </summary>
    private UnityNode FindIdxToGO()
    {
        for (int idx = 0, count = prefabPool.Count; idx < count; idx++)
        {
            if (prefabPool[idx].transform.GetComponent<OpenBoxGoodsItem>().idx == -1) continue;

            if (prefabPool[idx].transform.GetComponent<OpenBoxGoodsItem>().idx == nowIdx)
            {
                return prefabPool[idx];
            }
        }

        return null;
    }   

    #endregion

    /// <summary>
    /// 연출 스킵에 사용.
    /// </summary>
    private void SkipBoxOpen()
    {
        // Ends the reveal at once. Pooled objects from position nowIdx on are shown at full scale,
        // their scale handlers are removed so the chain does not continue, and their particles
        // play. The grid then centres on prefabPool.Count / 2, an integer division (7 gives 3),
        // and the repurchase button is set up.
        isReady = false;
        for (int idx = nowIdx, count = prefabPool.Count; idx < count; idx++)
        {
            var unitNode = prefabPool[idx];
            var unitTs = unitNode.TweenScale;

            unitNode.GameObject.SetActive(true);
            unitTs.value = Vector3.one;
            unitTs.SetEndToCurrentValue();
            prefabPool[idx].TweenScale.onFinished.Clear();

            var pp = unitNode.transform.GetComponent<OpenBoxGoodsItem>().partclePlay;
            pp.Play();
        }

        wrap.SetFocusToCenter((int)Mathf.Ceil(prefabPool.Count / 2));
        wrap.ResetClipping();
        SetReBuyBtn();
    }

    private void SetAsset()
    {
        if (shopItem == null)
        {
            // LBCost shows the user's diamond balance, formatted by "n0" with group separators and
            // no decimals, whether or not a shop item is set.
            nodes["LBCost"].Label.text = Global.Data.User.Assets[ASSET.DIAMOND].Value.ToString("n0");
        }
        else
        {
            var type = (App.Enum.ASSET)shopItem.SellType;
            nodes["LBCost"].Label.text = Global.Data.User.Assets[ASSET.DIAMOND].Value.ToString("n0");
            switch (type)
            {
                case App.Enum.ASSET.DIAMOND:
                    break;
                case App.Enum.ASSET.PVP_COIN:
                    break;
                case App.Enum.ASSET.RAID_POINT:
                    break;
            }
        }
    }

    /// <summary>
    /// boxType에 따른 icon 변경
    /// </summary>
    private void SetBoxIcon()
    {
        // Both sprites come from the ArmsBoxDesc row at boxIdx: one for the closed box and one for
        // the opened box.
        nodes["SPCloseBoxIcon"].Sprite.spriteName = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[boxIdx].Close_Icon_Sprite;
        nodes["SPBoxIcon"].Sprite.spriteName      = Singleton<Table.Manager>.Inst.GenData.ArmsBoxDesc[boxIdx].Open_Icon_Sprite;
    }

    private void DisActiveReBuyBtn()
    {
        goReopenBtnGrp.SetActive(false);
    }

    private void SetReBuyBtn()
    {
        try
        {
            // No repurchase is offered when the panel was opened without a shop item, for a shop
            // item of Type 2, or during the tutorial.
            if (shopItem == null || 2 == shopItem.Type || bIsTutorial)
            {
                goReopenBtnGrp.SetActive(false);
                return;
            }

            // Base price of buying this shop item again.
            int goods_Value_2 = Global.Data.User.ShopBoxMap.GetBuyPrice(shopItem.Index);

            goReopenBtnGrp.SetActive(true);

            nodesBtnGrp["GODisableBuyBtn"].GameObject.SetActive(false);
            nodesBtnGrp["GOBuyGrp"].GameObject.SetActive(true);
            goReopenBtnGrp.SetActive(true);

            // The button starts enabled; the checks below switch to the disabled group and remove
            // the click handler when the balance falls short.
            UIEventListener.Get(goBuyBtn).onClick = BuyBox;

            ASSET assetType_Value_2 = (ASSET)(shopItem.SellType);

            // Diamond prices take the sudden-event sale ratio as a percentage off and are then
            // truncated: price 999 with ratio 10 gives 899.1, shown as 899. A ratio of 0 or less,
            // or no sudden events, keeps the base price.
            if (assetType_Value_2 == ASSET.DIAMOND)
            {
                float cost = 0;
                int iSetCost = 0;
                if (Global.Info.SuddenEvents != null)
                {
                    int iSaleRatio = Global.Info.SuddenEvents.GetSaleRatio(SUDDEN_EVENT_SALE_CATEGORY.ARMS_SHOP, SUDDEN_EVENT_PRICE_TYPE.DIAMOND, shopItem.Index);

                    if (iSaleRatio > 0)
                    {
                        cost = goods_Value_2 * ((100 - iSaleRatio) / 100f);
                    }
                    else
                    {
                        cost = goods_Value_2;
                    }
                }
                else
                {
                    cost = goods_Value_2;
                }
                iSetCost = (int)cost;
                nodesBtnGrp["LBReopenCost"].Label.text = iSetCost.ToString("n0");
            }
            else if (assetType_Value_2 == ASSET.RAID_POINT)
            {
                // Non-diamond prices are shown through BigInteger.ToDisplay without any discount.
                nodesBtnGrp["LBReopenCost"].Label.text = new BigInteger((long)goods_Value_2).ToDisplay();
            }
            else
            {
                nodesBtnGrp["LBReopenCost"].Label.text = new BigInteger((long)goods_Value_2).ToDisplay();
            }



            // The diamond price is worked out again the same way to compare it with the balance;
            // for example, a balance of 800 against a price of 899 disables buying.
            if (assetType_Value_2 == ASSET.DIAMOND)
            {
                float cost = 0;
                int iSetCost = 0;
                if (Global.Info.SuddenEvents != null)
                {
                    int iSaleRatio = Global.Info.SuddenEvents.GetSaleRatio(SUDDEN_EVENT_SALE_CATEGORY.ARMS_SHOP, SUDDEN_EVENT_PRICE_TYPE.DIAMOND, shopItem.Index);

                    if (iSaleRatio > 0)
                    {
                        cost = goods_Value_2 * ((100 - iSaleRatio) / 100f);
                    }
                    else
                    {
                        cost = goods_Value_2;
                    }
                }
                else
                {
                    cost = goods_Value_2;
                }
                iSetCost = (int)cost;
                if (Global.Data.User.Assets[assetType_Value_2].Value < iSetCost)
                {
                    nodesBtnGrp["LBDisableReopenCost"].Label.text = iSetCost.ToString("n0");
                    nodesBtnGrp["GOBuyGrp"].GameObject.SetActive(false);
                    nodesBtnGrp["GODisableBuyBtn"].GameObject.SetActive(true);
                    UIEventListener.Get(nodesBtnGrp["GOBuyBtnGrp"].GameObject).onClick = null;
                }
            }
            else if (Global.Data.User.Assets[assetType_Value_2].Value < goods_Value_2)
            {
                if (assetType_Value_2 == ASSET.RAID_POINT)
                    nodesBtnGrp["LBDisableReopenCost"].Label.text = new BigInteger((long)goods_Value_2).ToDisplay();
                else
                    nodesBtnGrp["LBDisableReopenCost"].Label.text = new BigInteger((long)goods_Value_2).ToDisplay();
                nodesBtnGrp["GOBuyGrp"].GameObject.SetActive(false);
                nodesBtnGrp["GODisableBuyBtn"].GameObject.SetActive(true);

                UIEventListener.Get(nodesBtnGrp["GOBuyBtnGrp"].GameObject).onClick = null;
            }
        }
        catch(Exception e)
        {
            // Any failure hides the whole repurchase group and logs the message, so a
            // half-configured button is not left showing.
            goReopenBtnGrp.SetActive(false);
            AppLogger.Error("BoxOpenPanel.SetRebuyBtn : {0}", e.Message);
        }
    }

    private void SetEvent()
    {
        UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
    }

    public override void ClickCloseBtn(GameObject go)
    {
        // On the tutorial's close step, the flag is cleared, the tutorial area is reported done
        // through ClearTutorial and the repurchase group is shown, and then the panel ends.
        if (bIsTutorial)
        {
            bIsTutorial = false;
            nodes["GOCloseBtn"].transform.Find("TutorialClose").gameObject.SetActive(true);
            Global.Manager.UI.Panel.ClearTutorial(TUTORIAL_AREA.ARMS_OPEN_CLOSE);
            goReopenBtnGrp.SetActive(true);
        }
        EndPanel();
    }

    private void BuyBox(GameObject go)
    {
        // Requests another purchase of the same shop item; the reply goes to BuyBoxResp.
        ShopBuyBox.Req req = new ShopBuyBox.Req();
        req.idx = shopItem.Index;

        UIApiList.ShopBuyBox api = new UIApiList.ShopBuyBox();

        api.Req(req, BuyBoxResp);
    }

    protected void BuyBoxResp(ShopBuyBox.Ack ack)
    {
        // A null reply changes nothing. Otherwise the rewards are applied and the asset of the
        // shop item's sell type is set to the value the server returned. A non-null reward list
        // then restarts the opening with the same box index.
        if (ack == null)
            return;

        RewardList rewardList = ack.rewardList;
        // 보상 리스트 갱신
        Global.Box.Arms.ApplyRewardList (rewardList);
        
        // 자산 갱신
        var assetType = (App.Enum.ASSET)shopItem.SellType;
        Global.Data.User.Assets [assetType].SetCost (ack.asset.value);
        if (rewardList != null)
        {
            SetData(rewardList, boxIdx);
            Global.Manager.UI.Panel.ForceRefrashWeapon();
        }
    }

    public void AttachBoxOpenClose(GameObject goAttach)
    {
        // Puts the panel into tutorial mode: goAttach is parented under the close button's
        // TutorialClose child and the repurchase group is hidden. SetReBuyBtn keeps it hidden
        // while bIsTutorial stays set.
        bIsTutorial = true;
        nodes["GOCloseBtn"].transform.Find("TutorialClose").gameObject.SetActive(true);
        Global.Manager.UI.Util.SetChild(nodes["GOCloseBtn"].transform.Find("TutorialClose").gameObject, goAttach, -1);
        DisActiveReBuyBtn();
    }


    /// <summary>
    /// One merged reward: type and value identify it, count is the summed amount and idx is its
    /// shuffled reveal position.
    /// </summary>
    public class BoxGoods
    {
        public int idx;
        public int type;
        public int value;
        public int count;
    }
}
