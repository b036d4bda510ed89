/*
 * Shows the rewards from an auto dungeon run and offers three actions: end the run, start another
 * run, or pay diamonds to reroll chosen rewards. Init copies the passed reward dictionary into
 * rewardChainListItem, rebuilds up to ten item widgets under goItemGrid, and lets the wrap content
 * refill those widgets through OnInitializeItem. Quit and retry share one server call,
 * DungeonAutoEnd. The bIsRetry flag, set by whichever button was clicked, decides in
 * AckDungeonAutoEnd whether a new run is requested or the join scene loads. Rewards picked for
 * reroll collect in ResetRewardListItem; ClickResetBtn sends them, and AckDungeonAutoReset swaps
 * in the server's new list and rebuilds the grid.
 */
using System;
using System.Collections.Generic;
using System.Text;
using App.Enum;
using App.Net;
using App.UI;
using Core.BigInt;
using Core.Utils;
using Table;
using Table.Sheet;

public class DgClearChainPanel : TSBasePanel
    {
    /// <summary>
    /// Item widgets created directly by CreateDgClearWeapon, at most ten. ClearRewardItem destroys
    /// and empties them before each rebuild, and SetPrefabList only creates new ones while this
    /// list is empty.
    /// </summary>
    private List<UnityEngine.GameObject> prefabPool;
    /// <summary>
    /// Wrap content on the GOItemGrid node, looked up once in Init; it reuses the pooled widgets as
    /// rows and calls OnInitializeItem to fill them.
    /// </summary>
    private EFUIWrapContent wrap;
    /// <summary>
    /// Set by the retry click and cleared by the quit click, then read in AckDungeonAutoEnd to
    /// choose between starting a new run and leaving for the join scene.
    /// </summary>
    private bool bIsRetry;

    /// <summary>
    /// Child nodes of the panel keyed by name; null until the first Init, which also uses that null
    /// to wire click events only once.
    /// </summary>
    private Dictionary<string, UnityNode> nodes = null;

    private DungeonClear.Ack ack = null;

    /// <summary>
    /// Child nodes of goBtnGrp keyed by name, used for the quit, retry and close button events.
    /// </summary>
    private Dictionary<string, UnityNode> nodesBtnGrp;
    public UnityEngine.GameObject goBtnGrp;
    public UnityEngine.GameObject goItemGrid;
    public UnityEngine.GameObject goResetBtnGrp;

    private class GradeInfo
    {
        public string armIcon;
        public string armname;

        public GradeInfo(string armIcon, string armname)
        {
            this.armIcon = armIcon;
            this.armname = armname;
        }
    }

    /// <summary>
    /// True from the moment a reroll request is pushed until its reply is handled, which keeps
    /// SetResetBtn showing the disabled reset group.
    /// </summary>
    private bool bResetBtn;
    /// <summary>
    /// Set by AttachAutoRewardClick; on a successful quit AckDungeonAutoEnd clears it and hides the
    /// tutorial marker under the quit button.
    /// </summary>
    private bool bisTutorial;

    /// <summary>
    /// Second Init argument; when it is 1, both quit and retry first open a confirm panel keyed
    /// DungeonAutoRewardZero and only call DungeonAutoEnd from its OK action.
    /// </summary>
    private int nDungeonState;

    /// <summary>
    /// Rewards shown in the grid; a widget's nIndex is its position in this list. The reroll reply
    /// replaces the whole list.
    /// </summary>
    private RewardList rewardChainListItem = null;
    /// <summary>
    /// Rewards the player has marked for reroll, stored as new RewardItem copies of type, count and
    /// value, and matched by those three fields rather than by position.
    /// </summary>
    private RewardList ResetRewardListItem = null;

    public DgClearChainPanel()
    {
    }

    /// <summary>
    /// Expects data[0] to be a Dictionary&lt;int, RewardItem&gt; and data[1] an int dungeon state.
    /// A null dictionary returns right after the title and retry button are set, leaving the grid
    /// and reset buttons as they were.
    /// </summary>
    public override void Init(UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);

        // Node lookup, pool creation and event wiring run only on the first Init, so reopening the
        // panel does not add the handlers a second time.
        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(this.transform);
            nodesBtnGrp = Global.Manager.UI.Util.GetAllChild(goBtnGrp.transform);

            prefabPool = new List<UnityEngine.GameObject>();

            SetEvent();
        }

        SetTitle();

        SetRetryBtn();

        Dictionary<int, RewardItem> dictRewardList = (Dictionary<int, RewardItem>)data[0];
        if(dictRewardList == null)
            return;

        if (wrap == null)
            wrap = nodes["GOItemGrid"].transform.GetComponent<EFUIWrapContent>();

        if (rewardChainListItem == null )
            rewardChainListItem = new RewardList();
        // The list object is reused across opens, so it is cleared before the dictionary's values
        // are appended in the dictionary's enumeration order.
        rewardChainListItem.Clear();

        foreach (var item in dictRewardList)
            rewardChainListItem.Add(item.Value);

        if (ResetRewardListItem == null)
            ResetRewardListItem = new RewardList();

        // Old widgets are destroyed and the pool emptied first, so SetPrefabList finds an empty
        // pool and builds rows for the new list.
        ClearRewardItem();
        SetPrefabList();

        // Picks from an earlier open are dropped, and the reset button is re-evaluated with
        // bResetBtn cleared.
        ResetRewardListItem.Clear();
        bResetBtn = false;
        nDungeonState = (int)data[1];
        SetResetBtn();

        // Shows the current diamond balance with thousands separators, and the reroll cost on both
        // the enabled and the disabled reset buttons.
        nodes["GOShowDiaGrp"].transform.Find("Cost").GetComponent<UILabel>().text = Global.Data.User.Assets[ASSET.DIAMOND].Value.ToString("n0");
        nodes["GODisableResetBtn"].transform.Find("Num").GetComponent<UILabel>().text = Global.Manager.UI.Data.Dungeon.resetRewardCost.ToString();
        nodes["GOResetBtn"].transform.Find("Num").GetComponent<UILabel>().text = Global.Manager.UI.Data.Dungeon.resetRewardCost.ToString();

        int nIndex = Global.Manager.UI.Data.Dungeon.idx;
        DungeonBasicData.Item DungeonItem = Singleton<Manager>.Inst.Data.pDungeonBasicData.Items[nIndex];

        StringBuilder sb = new StringBuilder();
        // The dungeon info sprite name is the fixed prefix followed by the DungeonThumbnail value
        // from the dungeon basic data row for the current index.
        sb.Append("08_Dungeon_Reward02_").Append(DungeonItem.DungeonThumbnail);
        nodes["SPDungeonInfo"].transform.GetComponent<UISprite>().spriteName = sb.ToString();

        // These two lines override what SetResetBtn chose, so the panel always opens with the
        // disabled reset group, since nothing is picked yet.
        nodes["GOResetGrp"].GameObject.SetActive(false);
        nodes["GODisableResetGrp"].GameObject.SetActive(true);
    }

    /// <summary>
    /// Binds the button-group click handlers; Init calls it only on its first run.
    /// </summary>
    public void SetEvent()
    {
        UIEventListener.Get(nodesBtnGrp["GOQuitBtnGrp"].GameObject).onClick = ClickAutoDungeonEnd;
        UIEventListener.Get(nodesBtnGrp["GORetryBtnGrp"].GameObject).onClick = ClickRetryBtn;
        UIEventListener.Get(goResetBtnGrp).onClick = ClickResetBtn;

        UIEventListener.Get(nodesBtnGrp["GOCloseBtnGrp"].GameObject).onClick = ClickCloseBtn;
    }

    public override void ClickCloseBtn(UnityEngine.GameObject go)
    {
        EndPanel();
    }

    /// <summary>
    /// Quit path: clears bIsRetry so the end reply loads the join scene instead of retrying. With
    /// state 1 the request waits for the confirm panel's OK action.
    /// </summary>
    public void ClickAutoDungeonEnd(UnityEngine.GameObject go)
    {
        bIsRetry = false;

        if(nDungeonState == 1)
        {
            Action okAction = () => {
                DungeonAutoEnd();
            };

            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.CONFRIM_PANEL, new object[] { "UI_ETC_140", "DungeonAutoRewardZero", okAction } );
        }
        else
            DungeonAutoEnd();
    }

    public void ClickCloseClearChain(UnityEngine.GameObject go)
    {
    }

    /// <summary>
    /// Sends the end request with the current dungeon index and game key; AckDungeonAutoEnd handles
    /// the reply for both quit and retry.
    /// </summary>
    private void DungeonAutoEnd()
    {
        var req = new DungeonAutoEnd.Req();
        req.idx = Global.Manager.UI.Data.Dungeon.idx;
        req.gameKey = Global.Manager.UI.Data.Dungeon.GetDungeonGameKey;

        Singleton<ApiTrans>.Inst.Push(req, AckDungeonAutoEnd);
    }

    /// <summary>
    /// A result other than "success" closes the panel and loads the Scenario scene without decoding
    /// the reply. On success the reward list is applied to the arms box and logged, then bIsRetry
    /// picks the next step. Exceptions are handed to AppLogger and not rethrown.
    /// </summary>
    protected void AckDungeonAutoEnd(string result, string reply, ReqBase req)
    {
        try
        {
            if(result != "success")
            {
                EndPanel();

                Global.Manager.UI.Panel.LoadScene("Scenario", false);
            }
            else
            {
                Singleton<ApiTrans>.Inst.IfErrorThrowException(result);

                var ack = NJson.Decode<DungeonAutoEnd.Ack>(reply);

                Global.Box.Arms.ApplyRewardList(ack.rewardList);

                Global.GLog_ClearAutoDungeon(ack.rewardList);

                if (bIsRetry)
                    RetryBtn();
                else
                {
                    if(bisTutorial)
                    {
                        bisTutorial = false;
                        nodes["GOQuitBtnGrp"].transform.Find("TutorialAutoRewardClick").gameObject.SetActive(false);
                    }

                    Global.Manager.UI.Panel.LoadScene("DungeonJoin", false);

                    // Logs leaving with MaxLevel - 1, the same level value RetryBtn sends as the
                    // last played level.
                    Global.GLog_LevaeAutoDungeon(Global.Manager.UI.Data.Dungeon.dungeon.MaxLevel - 1);
                }
            }
        }
        catch (Exception e)
        {
            AppLogger.OnException(e, false);
        }
    }

    /// <summary>
    /// Builds the title as dungeon name, a UI text, the current level and a second UI text.
    /// Newlines in the table name become spaces so the title reads as one line, e.g. a name "A\nB"
    /// at level 5 becomes "A B " followed by the first text, "5 " and the second text.
    /// </summary>
    private void SetTitle()
    {
        int nIndex = Global.Manager.UI.Data.Dungeon.idx;
        int nLevel = Global.Manager.UI.Data.Dungeon.level;

        string strTitleDungeon = Singleton<Manager>.Inst.Data.pDungeonBasicData.Items[nIndex].DungeonName;

        // 던전 옆개명 스페이스 처리
        string strDungeonName = string.Join(" ", strTitleDungeon.Split('\n'));
        nodes["LBClearTitle"].Label.text = strDungeonName + " " + Singleton<Manager>.Inst.Data.pUIText.Items["UI_Character_002"].Text
                                            + nLevel + " " + Singleton<Manager>.Inst.Data.pUIText.Items["UI_Dungeon_039"].Text;
    }

    /// <summary>
    /// Creates at most ten widgets as a pool that the wrap content reuses for longer lists.
    /// Scrolling is on only when the pool reaches ten: 4 rewards give 4 widgets and no scroll, 25
    /// rewards give 10 widgets and scroll. An empty list creates nothing and turns scrolling off. A
    /// non-empty pool is left as is, and only the wrap is rebound and re-sorted.
    /// </summary>
    private void SetPrefabList()
    {
        if ( prefabPool.Count < 1 )
        {
            int nCount = rewardChainListItem.Count > 10 ? 10: rewardChainListItem.Count;

            for (int i = 0 ; i < nCount ; i++)
            {
                UnityEngine.GameObject pref = CreateDgClearWeapon(i);
                prefabPool.Add(pref);
            }

            var scroll = goItemGrid.transform.parent.gameObject.GetComponent<UIScrollView>();

            if (nCount < 10)
                scroll.enabled = false;
            else
                scroll.enabled = true;
        }

        wrap.onInitializeItem = OnInitializeItem;

        // Runs last so the wrap works with the new reward count and the freshly bound
        // OnInitializeItem.
        SortList();
    }

    /// <summary>
    /// Turns reward idx into display fields. Currency types keep only type and count. Arms and
    /// weapons also take grade, atlas and icon from the arms table row keyed by the reward value,
    /// with level fixed at 1. ARMS_BOX and any other type leave type and grade at 0. Without a
    /// widget, a new one is loaded under goItemGrid, named by its index, set up and returned. A
    /// passed widget is only re-initialised, and the method returns null.
    /// </summary>
    private UnityEngine.GameObject CreateDgClearWeapon(int idx, UnityEngine.GameObject goDgClearItem = null)
    {
        UnityEngine.GameObject Item = null;

        RewardItem rewarditem = rewardChainListItem[idx];

        int nRewardType = 0;
        int nRewardGrade = 0;
        string strAtlasName = string.Empty;
        string strIconName = string.Empty;
        int nRewardLevel = 0;
        int nRewardCount = 0;

        int nValue = rewarditem.value;

        switch (rewarditem.type)
        {
            case (int)REWARD_TYPE.STONE:
            case (int)REWARD_TYPE.DIAMOND:
            case (int)REWARD_TYPE.GOLD:
            case (int)REWARD_TYPE.KARMA:
                nRewardType = rewarditem.type;
                nRewardCount = rewarditem.count;
                break;

            //아이템
            case (int)REWARD_TYPE.ARMS:
            case (int)REWARD_TYPE.WEAPON:
                Arms.Item Weapon = Singleton<Manager>.Inst.Data.pArms.Items[rewarditem.value];
                nRewardType = rewarditem.type;
                nRewardGrade = Weapon.Grade;
                strAtlasName = Weapon.Atlas_Name;
                strIconName = Weapon.Arm_Icon;
                nRewardLevel = 1;
                nRewardCount = rewarditem.count;
                break;

            case (int)REWARD_TYPE.ARMS_BOX:
                break;
        }

        if (goDgClearItem == null)
        {
            Item = Global.Manager.Resource.LoadUiResource("UI/Dungeon/DGClearWeaponItem", true);
            Global.Manager.UI.Util.SetChild(goItemGrid, Item);

            DgClearItem dgClearItem = Item.GetComponent<DgClearItem>();
            UIEventTrigger eventTrigger = Item.GetComponent<UIEventTrigger>();
            Item.name = idx.ToString();

            // Init and the click handler are both skipped when the loaded item lacks either
            // component.
            if (eventTrigger != null && dgClearItem != null)
            {
                dgClearItem.Init(idx, nRewardType, nRewardGrade, strAtlasName, strIconName, nRewardLevel, nRewardCount, nValue, Item.transform);

                EventDelegate evDelegate = new EventDelegate();
                // The click calls DgClearItem.SelectClearItem by method name through NGUI's
                // EventDelegate.
                evDelegate.Set(Item.GetComponent<DgClearItem>(), "SelectClearItem");

                eventTrigger.onClick.Add(evDelegate);
            }
        }
        else
        {
            goDgClearItem.GetComponent<DgClearItem>().Init(idx, nRewardType, nRewardGrade, strAtlasName, strIconName, nRewardLevel, nRewardCount, nValue, goDgClearItem.transform);
        }

        return Item;
    }

    /// <summary>
    /// Sets the wrap's index range to the reward count, then resets clipping and re-sorts the rows
    /// by scroll position.
    /// </summary>
    private void SortList()
    {
        wrap.SetMinMaxIndex(rewardChainListItem.Count);
        wrap.ResetClipping();
        wrap.SortBasedOnScrollMovement();
    }

    /// <summary>
    /// Wrap callback: fills a reused widget with reward realIndex, or hides it when the index is at
    /// or past the end of the list. A negative realIndex passes the bound check and is mapped
    /// through Mathf.Abs, e.g. -3 shows reward 3.
    /// </summary>
    public void OnInitializeItem(UnityEngine.GameObject go, int wrapIndex, int realIndex)
    {
        if (rewardChainListItem.Count > realIndex)
        {
            int idx = UnityEngine.Mathf.Abs(realIndex);

            CreateDgClearWeapon(idx, go);

            go.name = idx.ToString();

            go.SetActive(true);

            // Rows are reused for different rewards, and the Init inside CreateDgClearWeapon
            // clears the check mark, so it is restored here from ResetRewardListItem.
            bool bIsReset = IsResetRewardItem(idx);

            if(bIsReset)
                go.GetComponent<DgClearItem>().SetSelectItem(true);
        }
        else
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Retry needs at least MaxAutoStageCnt dungeon tickets. With fewer, the disabled group shows
    /// and the retry click is removed; otherwise the active group shows and the click is bound
    /// again. The visible group's label shows tickets over the requirement, e.g. "3/5" for 3
    /// tickets against 5, which disables retry.
    /// </summary>
    private void SetRetryBtn()
    {
        UnityEngine.GameObject goBtnGrp = null;
        nodes["GORetryGrp"].GameObject.SetActive(false);
        nodes["GODisableRetryGrp"].GameObject.SetActive(false);

        if(Global.Data.User.DungeonTicket.Count < Global.Manager.UI.Data.Dungeon.MaxAutoStageCnt)
        {
            goBtnGrp = nodes["GODisableRetryBtnGrp"].GameObject;
            nodes["GODisableRetryGrp"].GameObject.SetActive(true);
            UIEventListener.Get(nodes["GORetryBtnGrp"].GameObject).onClick = null;
        }
        else
        {
            goBtnGrp = nodes["GORetryBtnGrp"].GameObject;
            nodes["GORetryGrp"].GameObject.SetActive(true);
            UIEventListener.Get(nodes["GORetryBtnGrp"].GameObject).onClick = ClickRetryBtn;
        }

        goBtnGrp.transform.Find("RetryCost").GetComponent<UILabel>().text = Global.Data.User.DungeonTicket.Count + "/" + Global.Manager.UI.Data.Dungeon.MaxAutoStageCnt;
    }

    /// <summary>
    /// Shows exactly one of the two reset groups. It disables reroll when diamonds are below the
    /// reroll cost or a reroll is pending; in that case the GOResetBtn click is removed, otherwise
    /// it is bound to ClickResetBtn.
    /// </summary>
    private void SetResetBtn()
    {
        nodes["GODisableResetGrp"].GameObject.SetActive(false);
        nodes["GOResetGrp"].GameObject.SetActive(false);

        if(Global.Data.User.Assets[ASSET.DIAMOND].Value < Global.Manager.UI.Data.Dungeon.resetRewardCost ||
           bResetBtn == true)
        {
            nodes["GODisableResetGrp"].GameObject.SetActive(true);
            UIEventListener.Get(nodes["GOResetBtn"].GameObject).onClick = null;
        }
        else
        {
            nodes["GOResetGrp"].GameObject.SetActive(true);
            UIEventListener.Get(nodes["GOResetBtn"].GameObject).onClick = ClickResetBtn;
        }
    }

    /// <summary>
    /// Adds a pick only when the entry at nIndex still has the same type, count and value;
    /// otherwise the call does nothing. The enabled reset group is then shown directly, not through
    /// SetResetBtn.
    /// </summary>
    public void SelecteDungeonClearItem(int nIndex, int nType, int nCount, int nValue)
    {
        RewardItem rewardItem = rewardChainListItem[nIndex];

        if (rewardItem.type == nType &&
            rewardItem.count == nCount &&
            rewardItem.value == nValue)
        {
            RewardItem setReward = new RewardItem();
            setReward.type = nType;
            setReward.count = nCount;
            setReward.value = nValue;

            ResetRewardListItem.Add(setReward);

            nodes["GOResetGrp"].GameObject.SetActive(true);
            nodes["GODisableResetGrp"].GameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Removes only the first pick equal in type, count and value, then shows the disabled reset
    /// group once no picks remain.
    /// </summary>
    public void UnSelecteDungeonClearItem(int nIndex, int nType, int nCount, int nValue)
    {
        for (int i = 0; i < ResetRewardListItem.Count; i++)
        {
            RewardItem rewardItem = ResetRewardListItem[i];

            if (rewardItem.type == nType &&
                rewardItem.count == nCount &&
                rewardItem.value == nValue)
            {
                ResetRewardListItem.Remove(rewardItem);
                break;
            }
        }

        if(ResetRewardListItem.Count == 0)
        {
            nodes["GOResetGrp"].GameObject.SetActive(false);
            nodes["GODisableResetGrp"].GameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Compares by field values, so two rewards with equal type, count and value cannot be told
    /// apart: picking one makes this return true for both rows.
    /// </summary>
    private bool IsResetRewardItem(int nIndex)
    {
        RewardItem rewardItem = rewardChainListItem[nIndex];

        for (int i = 0; i < ResetRewardListItem.Count; i++)
        {
            RewardItem ResetItem = ResetRewardListItem[i];

            if (ResetItem.type == rewardItem.type &&
                ResetItem.count == rewardItem.count &&
                ResetItem.value == rewardItem.value)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Retry path: sets bIsRetry so AckDungeonAutoEnd calls RetryBtn once the current run has
    /// ended. State 1 asks for confirmation first, as on quit.
    /// </summary>
    private void ClickRetryBtn(UnityEngine.GameObject go)
    {
        bIsRetry = true;

        if (nDungeonState == 1)
        {
            Action okAction = () => {
                DungeonAutoEnd();
            };

            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.CONFRIM_PANEL, new object[] { "UI_ETC_140", "DungeonAutoRewardZero", okAction });
        }
        else
            DungeonAutoEnd();
    }

    /// <summary>
    /// Builds a begin request for the same dungeon. The stage count is MaxAutoStageCnt, the level
    /// is MaxLevel - 1, and joins come from the user's current dungeon entry. Buffs are added only
    /// when user data is loaded; otherwise the request goes out with the cleared buff list.
    /// </summary>
    private void RetryBtn()
    {
        App.Net.Dungeon dungeon = Global.Data.User.GetDungeon(Global.Data.User.CurrentDungeon);

        var req = new DungeonAutoBegin.Req();

        req.idx = Global.Manager.UI.Data.Dungeon.idx;
        req.stageno = Global.Manager.UI.Data.Dungeon.MaxAutoStageCnt;

        // 마지막 수행한 레벨.
        req.level = Global.Manager.UI.Data.Dungeon.dungeon.MaxLevel - 1;
        req.joins = dungeon.Joins;

        req.buffs.Clear();

        if (Global.Data.User.IsLoaded)
        {
            var timeAccel = Global.Data.User.ShopTimeBuff;
            for (var i = 0; i < timeAccel.Count; ++i)
            {
                var each = timeAccel[i];
                req.AddBuffTime(each.Index, (int)each.TTL, (int)each.CoolTime, each.time);
                // The accumulated time is sent with the buff and then zeroed, so the next request
                // starts counting from 0.
                each.time = 0f;
            }
        }

        Singleton<ApiTrans>.Inst.Push(req, AckDungeonAutoBegin);
    }

    /// <summary>
    /// On success loads the Dungeon scene, resets the UI dungeon data to the same index and level
    /// with an empty reward list, opens the auto panel, and stores the new game key and ticket
    /// count. The total tick time is AutoDungeonTickTime times MaxAutoStageCnt, e.g. 30 and 5 give
    /// 150, passed as the first two panel values. Errors are logged and not rethrown.
    /// </summary>
    protected void AckDungeonAutoBegin(string result, string reply, ReqBase req)
    {
        try
        {
            Singleton<App.Net.ApiTrans>.Inst.IfErrorThrowException(result);
            DungeonAutoBegin.Ack ack = NJson.Decode<DungeonAutoBegin.Ack>(reply);

            Global.Manager.UI.Panel.LoadScene("Dungeon", false);

            int nTickTime = Global.Manager.UI.Data.Dungeon.AutoDungeonTickTime * Global.Manager.UI.Data.Dungeon.MaxAutoStageCnt;
            int nLevel = Global.Manager.UI.Data.Dungeon.dungeon.MaxLevel - 1;
            int nIndex = Global.Manager.UI.Data.Dungeon.idx;
            
            App.UI.Dungeon dungeon = Global.Manager.UI.Data.Dungeon;
            if (dungeon == null)
            {
                return;
            }

            dungeon.SetDungeon(nIndex, nLevel, true);
            dungeon.ClearAutoDungeonRewardList(nIndex);
            dungeon.SetAutoDungeon(1, Global.Manager.UI.Data.Dungeon.MaxAutoStageCnt, false);
            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.DUNGEON_AUTO_PANEL, new object[] 
            {
                nTickTime,
                nTickTime,
                1,
                Global.Manager.UI.Data.Dungeon.MaxAutoStageCnt,
                nIndex,
                1,
                null,
            });

            dungeon.SetDungeonGameKey(ack.gameKey);

            Global.Data.User.DungeonTicket.Set(ack.ticket);

            Global.GLog_EnterAutoDungeon(nLevel, Global.Manager.UI.Data.Dungeon.MaxAutoStageCnt, nTickTime);
        }
        catch (Exception e)
        {
            AppLogger.OnException(e, false);
        }
    }



    /// <summary>
    /// Sends every pick for the current dungeon index, and does nothing when none is picked.
    /// bResetBtn is set right after the push, so SetResetBtn shows the disabled group until
    /// AckDungeonAutoReset clears it.
    /// </summary>
    private void ClickResetBtn(UnityEngine.GameObject go)
    {
        if (ResetRewardListItem.Count == 0)
            return;

        var req = new DungeonAutoReset.Req();

        req.idx = Global.Manager.UI.Data.Dungeon.idx;

        for (int i = 0; i < ResetRewardListItem.Count; i++)
        {
            req.ChangeRewardList.Add(ResetRewardListItem[i]);
        }

        Singleton<ApiTrans>.Inst.Push(req, AckDungeonAutoReset);

        bResetBtn = true;
        SetResetBtn();
    }

    /// <summary>
    /// Replaces the shown list with the reply's rewardList, updates the diamond balance from remain
    /// when present, rebuilds the grid and passes the new list to the panel manager's auto panel
    /// refresh. If the error check or decoding throws, the exception is logged and bResetBtn stays
    /// true, leaving reroll disabled.
    /// </summary>
    private void AckDungeonAutoReset(string result, string reply, ReqBase reqBase)
    {
        try
        {
            Singleton<ApiTrans>.Inst.IfErrorThrowException(result);

            var ack = NJson.Decode<DungeonAutoReset.Ack>(reply);
            ResetRewardListItem.Clear();
            rewardChainListItem.Clear();
            rewardChainListItem = ack.rewardList;

            if (ack.remain != null)
            {
                Global.Data.User.Assets[ASSET.DIAMOND].SetCost(ack.remain.value);
                nodes["GOShowDiaGrp"].transform.Find("Cost").GetComponent<UILabel>().text = Global.Data.User.Assets[ASSET.DIAMOND].Value.ToString("n0");
            }

            // Has to follow the list swap, because SetPrefabList sizes the new pool from
            // rewardChainListItem.Count.
            ClearRewardItem();
            SetPrefabList();

            Global.Manager.UI.Panel.RefreshAutoPanelReward(rewardChainListItem);

            bResetBtn = false;
            SetResetBtn();

            // Forced after SetResetBtn because the picks were just cleared and nothing is
            // selected.
            nodes["GOResetGrp"].GameObject.SetActive(false);
            nodes["GODisableResetGrp"].GameObject.SetActive(true);
        }
        catch (Exception e)
        {
            AppLogger.OnException(e, false);
        }
    }

    /// <summary>
    /// Closes the small connecting panel, then applies a dungeon open reply: that dungeon becomes
    /// current, its data and the ticket count are stored, the level is refreshed and the Dungeon
    /// scene loads. With no try block, an exception from the error check leaves this method.
    /// </summary>
    private void OnOpenResp(string result, string reply, ReqBase reqBase)
    {
        UnityEngine.GameObject goLoading;
        goLoading = Global.Manager.UI.Panel.LoadPanel(UI_PANEL.SMALL_CONNECTING_PANEL);
        goLoading.GetComponent<SubBasePanel>().EndPanel();

        Singleton<ApiTrans>.Inst.IfErrorThrowException(result);

        var ack = NJson.Decode<DungeonOpen.Ack>(reply);

        Global.Data.User.CurrentDungeon = ack.dungeon.Index;
        Global.Data.User.Dungeons[ack.dungeon.Index] = ack.dungeon;
        Global.Data.User.DungeonTicket.Set(ack.ticket);
        Global.Manager.UI.Data.Dungeon.SetDungeonLevel();
        Global.Manager.UI.Panel.LoadScene("Dungeon", false);
    }

    /// <summary>
    /// Parents goAttach under the tutorial marker on the quit button and shows it; bisTutorial
    /// makes a successful quit hide the marker again.
    /// </summary>
    public void AttachAutoRewardClick(UnityEngine.GameObject goAttach)
    {
        bisTutorial = true;
        Global.Manager.UI.Util.SetChild(nodes["GOQuitBtnGrp"].transform.Find("TutorialAutoRewardClick").gameObject, goAttach);
        nodes["GOQuitBtnGrp"].transform.Find("TutorialAutoRewardClick").gameObject.SetActive(true);
    }

    /// <summary>
    /// Unity destroys objects at the end of the frame, so DetachChildren empties the grid at once
    /// for the rebuild that follows. The transform recorded on each pooled widget is then destroyed
    /// and the pool emptied, so SetPrefabList creates a new pool.
    /// </summary>
    private void ClearRewardItem()
    {
        for(int i = 0; i < goItemGrid.transform.childCount; i++)
        {
            NGUITools.Destroy(goItemGrid.transform.GetChild(i).gameObject);
        }

        goItemGrid.transform.DetachChildren();


        for (int i = 0; i < prefabPool.Count; i++)
        {
            UnityEngine.Transform t = prefabPool[i].GetComponent<DgClearItem>().GetParentTransform();
            NGUITools.Destroy(t);
        }

        prefabPool.Clear();
    }
}
