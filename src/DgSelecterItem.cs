/*
 * Shows one dungeon slot in a selection list and lets the player enter it. Init stores the table
 * row, slot index, state code and remaining seconds, then SetData picks the current level,
 * switches the visible group by state and fills the labels. State 0 shows a reward preview, state
 * 1 a running countdown driven by a coroutine that is registered with the panel coroutine manager
 * under a key built from the slot index, and state 2 a completed view. Clicking enter either opens
 * the join scene (state 0) or sends an ongoing-entry request (states 1 and 2), whose reply sets up
 * the auto dungeon panel.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using App.Net;
using App.UI;
using Core.Utils;
using static Global;
using Table;
using Table.Sheet;

#endregion

public class DgSelecterItem : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Child nodes by name, filled in Awake; every other method indexes into it, so Awake must run
    /// before Init.
    /// </summary>
    private Dictionary<string, UnityNode> nodes;

    private DungeonBasicData.Item item;
    private DungeonLevelInfo.Item pLevel;
    /// <summary>
    /// Limit used by SetDungeonReward; since its counter starts at 1 and it stops when the counter
    /// reaches this value, at most 5 rewards are shown.
    /// </summary>
    private int MAX_DENGEON_SHOW_REWARD = 6;

    private EFUISoundPlay sound;

    public UISprite dgBG;

    public UnityEngine.GameObject goIngGrp;
    public UnityEngine.GameObject goCompleteGrp;
    public UnityEngine.GameObject goDgRewardGrp;

    List<DgRewardInfoItem> rewardInfoItems;
    private int nowLevel;
    private int nDungeonIndex;
    private int nDungeonState;
    private int nDungeonRemainSecond;
    private bool bUseTimer = false;
    /// <summary>
    /// Slot index that gets the tutorial marker; set by AttachDgSelectPanelTutorial and reset to 0
    /// once that slot is entered.
    /// </summary>
    private int nDungeonNormalTargetIndex;
    /// <summary>
    /// Set by ChangeDungeonState; SetDgSelecterTimer reads it to move the slot to its completed
    /// view and stop the countdown.
    /// </summary>
    private bool bIsClear;

    public void Awake()
    {
        nodes = Global.Manager.UI.Util.GetAllChild(transform);
        sound = nodes["GOEnterBtn"].transform.GetComponent<EFUISoundPlay>();
        rewardInfoItems = new List<DgRewardInfoItem>();
    }

    /// <summary>
    /// Can be called again on the same object: the flags are reset, the view is rebuilt, and the
    /// click handler is cleared and then set.
    /// </summary>
    public void Init(DungeonBasicData.Item item, int idx, int iistate, int iremainsecond)
    {
        this.item = item;
        nDungeonIndex = idx;
        nDungeonState = iistate;
        nDungeonRemainSecond = iremainsecond;
        // A remaining time of -1 is shown as 0 seconds.
        if (nDungeonRemainSecond == -1)
        {
            nDungeonRemainSecond = 0;
        }
        bUseTimer = false;
        bIsClear = false;
        SetData();
        // Called once here so the timer label shows the starting time before the first coroutine
        // tick a second later.
        SetDgSelecterTimer();

        OutEvent();
        SetEvent();
    }

    private void SetData()
    {
        nowLevel = GetNowDungeonLevel();
        pLevel = Singleton<Table.Manager>.Inst.GenData.DungeonLevelMapInfo.Find(item.DungeonLevelSetID, nowLevel);

        SetDungeonState();
        SetDungeonLevel();
        SetTitle();
        SetEnterBtnInfo();
        nodes["GORewardNoticeGrp"].GameObject.SetActive(false);

        // Only dungeon IDs 1 to 3 have a background sprite; any other ID keeps the sprite already
        // set.
        switch (item.DungeonID)
        {
            case 1:
                dgBG.spriteName = "08_Dungeon_01"; break;
            case 2:
                dgBG.spriteName = "08_Dungeon_02"; break;
            case 3:
                dgBG.spriteName = "08_Dungeon_03"; break;
        }
    }

    private int GetNowDungeonLevel()
    {
        // Defaults to level 1 when the user has no record for this dungeon yet.
        int nowDgLevel = 1;
        if (Global.Data.User.Dungeons.ContainsKey(item.DungeonID))
        {
            nowDgLevel = Global.Data.User.Dungeons[item.DungeonID].NowLevel;
        }
        return nowDgLevel;
    }

    /// <summary>
    /// Rebuilds the reward preview grid from scratch: it destroys the existing grid children and
    /// the items built last time, then creates one icon per box entry, in table order, up to the
    /// limit.
    /// </summary>
    private void SetDungeonReward()
    {
        UIGrid grid = nodes["GORewardInfoGrid"].GameObject.GetComponent<UIGrid>();

        for (int i = 0; i < grid.transform.childCount; i++)
        {

            NGUITools.Destroy(grid.transform.GetChild(i).gameObject);
        }

        grid.transform.DetachChildren();

        for (int i = 0; i < rewardInfoItems.Count; i++)
        {
            UnityEngine.Transform parent = rewardInfoItems[i].GetParentTransform();

            NGUITools.Destroy(parent); 
        }

        rewardInfoItems.Clear();

        List<ArmsBox.Item> lstBoxData = Singleton<Table.Manager>.Inst.GenData.ArmBox.GetBox(pLevel.ArmBox);
        // Starts at 1, so with a limit of 6 the loop breaks after 5 entries.
        int count = 1;

        for (int i = 0; i < lstBoxData.Count; i++)
        {
            if (count == MAX_DENGEON_SHOW_REWARD)
                break;

            ArmsBox.Item _curItem = lstBoxData[i];
            int atype = _curItem.EventType;
            int ararity = _curItem.Rarity;

            // A rarity of 0 is looked up as rarity 1 in the reward info table.
            if (ararity == 0)
                ararity = 1;

            DungeonRewardInfo.Item _item = Singleton<Table.Manager>.Inst.GenData.DungeonRewardInfo.Find(atype, ararity);
            int rarity = _item.Rarity;

            UnityEngine.GameObject nodeRewardItemIcon = Global.Manager.Resource.LoadUiResource("UI/Dungeon/DgRewardInfoItem", true);

            Global.Manager.UI.Util.SetChild(nodes["GORewardInfoGrid"].GameObject, nodeRewardItemIcon, -1);

            string path = _item.Icon;
            string pathInAtalas = _item.ItemAtlas;
            string aname = _item.Name;
            // Ratio is divided by 100 for display, so a ratio of 1250 is shown as "12.5%".
            string percent = parcent(_curItem.Ratio) + "%";
            DgRewardInfoItem info = new DgRewardInfoItem();
            info.Init(path, pathInAtalas, aname, percent, nodeRewardItemIcon.transform);

            rewardInfoItems.Add(info);

            ++count;
        }

        grid.Reposition();
    }

    /// <summary>
    /// Turns a ratio into display text by dividing by 100, with no decimals for whole numbers,
    /// otherwise two decimals, dropping the second when it is 0. Examples: 2500 gives "25", 1250
    /// gives "12.50", then "12.5", and 1234 gives "12.34".
    /// </summary>
    private string parcent(int rate)
    {
        float _rate = (float)rate / 100f;
        string ret = string.Empty;
        if (_rate == (int)_rate)
            ret = _rate.ToString();
        else
        {
            ret = _rate.ToString("N2");
            if (ret[ret.Length - 1].Equals('0'))
                ret = _rate.ToString("N1");
        }

        return ret;
    }

    private void SetDungeonState()
    {

        // Each state turns on exactly one of the three groups. The default case shows the reward
        // group without refilling it.
        switch (nDungeonState)
        {
            case 0:
                goIngGrp.SetActive(false);
                goCompleteGrp.SetActive(false);
                goDgRewardGrp.SetActive(true);

                SetDungeonReward();
                bUseTimer = false;
                break;
            case 1:
                goIngGrp.SetActive(true);
                goCompleteGrp.SetActive(false);
                goDgRewardGrp.SetActive(false);
                // The key includes the slot index so several slots can each run a timer;
                // DeleteDungeonTimer and SetDgSelecterTimer remove it with the same key.
                Global.Manager.UI.Panel.CoroutineManager.Add("DgSelecterItem_Timer" + nDungeonIndex.ToString(), CRDgSelecterTimer());
                bUseTimer = true;
                break;
            case 2:
                goIngGrp.SetActive(false);
                goCompleteGrp.SetActive(true);
                goDgRewardGrp.SetActive(false);
                // No new coroutine is started here, but bUseTimer stays true so DeleteDungeonTimer
                // still removes the key.
                bUseTimer = true;
                break;
            default:
                goIngGrp.SetActive(false);
                goCompleteGrp.SetActive(false);
                goDgRewardGrp.SetActive(true);

                bUseTimer = false;
                break;
        }
    }

    private void SetDungeonLevel()
    {
        nodes["LBDgLevel"].Label.text = "Lv. " + nowLevel.ToString();
    }

    private void SetTitle()
    {
        nodes["LBTitle"].Label.text = item.DungeonName;
    }

    /// <summary>
    /// The label text is the same for every state; only state 2 also shows the reward notice and
    /// the notification sprite.
    /// </summary>
    private void SetEnterBtnInfo()
    {
        nodes["SPNoti"].GameObject.SetActive(false);
        if (nDungeonState == 0)
        {
            nodes["LBDgEnterInfo"].Label.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Dungeon_018"].Text;
            nodes["GORewardNoticeGrp"].GameObject.SetActive(false);
        }
        else if (nDungeonState == 1)
        {
            nodes["LBDgEnterInfo"].Label.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Dungeon_018"].Text;
            nodes["GORewardNoticeGrp"].GameObject.SetActive(false);
        }
        else if (nDungeonState == 2)
        {
            nodes["LBDgEnterInfo"].Label.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Dungeon_018"].Text;
            nodes["GORewardNoticeGrp"].GameObject.SetActive(true);
            nodes["SPNoti"].GameObject.SetActive(true);
        }
        else
        {
            nodes["LBDgEnterInfo"].Label.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Dungeon_018"].Text;
        }
    }

    /// <summary>
    /// Ticks once a second for as long as the manager keeps it. Exceptions are logged and the loop
    /// goes on. Example: with 2 seconds left the ticks give 1, 0 and then -1, which switches the
    /// state to 2 and clamps the time to 0.
    /// </summary>
    private IEnumerator CRDgSelecterTimer()
    {
        while (true)
        {
            yield return new UnityEngine.WaitForSeconds(1f);

            try
            {
                nDungeonRemainSecond--;
                if (nDungeonRemainSecond < 0)
                {
                    nDungeonState = 2;//완료
                    nDungeonRemainSecond = 0;
                }
                
                SetDgSelecterTimer();
            }
            catch (Exception e)
            {
                AppLogger.OnException(e);
            }
        }
    }

    /// <summary>
    /// States other than 1 and 2 change nothing here.
    /// </summary>
    private void SetDgSelecterTimer()
    {
        if (nDungeonState == 1)
        {
            UILabel lb = goIngGrp.transform.Find("Timer").GetComponent<UILabel>();
            lb.text = Global.Manager.UI.Util.ConvetSecToTimeString(nDungeonRemainSecond, 1);

            nodes["GORewardNoticeGrp"].GameObject.SetActive(false);
        }
        else if (nDungeonState == 2)
        {
            UILabel lb = goCompleteGrp.transform.Find("Timer").GetComponent<UILabel>();
            lb.text = Global.Manager.UI.Util.ConvetSecToTimeString(nDungeonRemainSecond, 1);
            nodes["GORewardNoticeGrp"].GameObject.SetActive(true);

            // This only runs after ChangeDungeonState has been called and the state has reached 2,
            // so the switch to the completed view comes on the next tick. SetDungeonState then
            // shows the complete group and the coroutine removes itself.
            if (bIsClear)
            {//완료 상태로 바꾸어 줘야 한다.
                SetDungeonState();
                nodes["SPNoti"].GameObject.SetActive(true);
                Global.Manager.UI.Panel.CoroutineManager.Del("DgSelecterItem_Timer" + nDungeonIndex.ToString());
            }
        }
    }

    private void SetEvent()
    {
        UIEventListener.Get(nodes["GOEnterBtn"].GameObject).onClick = ClickEnterClick;

    }

    private void OutEvent()
    {

        UIEventListener.Get(nodes["GOEnterBtn"].GameObject).onClick = null;
    }

    private void ClickEnterClick(UnityEngine.GameObject go)
    {

        // Any pending battle start coroutine is stopped before a dungeon scene is loaded.
        if(Global.Manager.Battle.Now.__GameStartCoroutine != null)
        {
            GameManager.Inst.StopCoroutine(Global.Manager.Battle.Now.__GameStartCoroutine);
        }
        switch (nDungeonState)
        {
            case 0:     

                // The false flag marks a fresh entry; the ongoing-entry reply passes true instead.
                Global.Manager.UI.Data.Dungeon.SetDungeon(item.DungeonID, nowLevel, false);
                sound.OnApply();
                Global.Manager.UI.Panel.LoadScene("DungeonJoin");

                // Only the slot marked by AttachDgSelectPanelTutorial hides its tutorial marker,
                // and it does so only once.
                if(nDungeonIndex == nDungeonNormalTargetIndex)
                {
                    nodes["GOEnterBtn"].transform.Find("TutorialDungeonJoinEnter").gameObject.SetActive(false);
                    nDungeonNormalTargetIndex = 0;
                }
                break;
            case 1://진행중
            case 2:
                // Running and completed slots are both resumed through the server.
                // AckDungeonAutoOngoingEntry handles the reply.
                App.Net.DungeonAutoOngoingEntry.Req r = new App.Net.DungeonAutoOngoingEntry.Req();
                r.iIdx = nDungeonIndex;
                sound.OnApply();
                Singleton<ApiTrans>.Inst.Push(r, AckDungeonAutoOngoingEntry);
                break;
            default:
                break;
        }

    }

    public void DeleteDungeonTimer()
    {
        // Only states that use a timer have a key to remove.
        if (!bUseTimer)
            return;

        Global.Manager.UI.Panel.CoroutineManager.Del("DgSelecterItem_Timer" + nDungeonIndex.ToString());
    }

    public void OnDisable()
    {
        DeleteDungeonTimer();
    }

    private void AckDungeonAutoOngoingEntry(string result, string reply, ReqBase reqBase)
    {
        try
        {
            // An error result throws here, so none of the steps below run and the exception is
            // only logged.
            Singleton<ApiTrans>.Inst.IfErrorThrowException(result);

            DungeonAutoOngoingEntry.Ack ack = NJson.Decode<DungeonAutoOngoingEntry.Ack>(reply);

            List<int> joins = ack.joins;

            Global.Manager.UI.Data.Dungeon.SetDungeon(item.DungeonID, nowLevel, true);
            // A running dungeon resumes with the stages it has left. A completed one is given all
            // stages as remaining and the flag set to true.
            if (nDungeonState == 1)
            {
                Global.Manager.UI.Data.Dungeon.SetAutoDungeon(ack.iremainstage, ack.itotalstage, false);
            }
            else
            {
                Global.Manager.UI.Data.Dungeon.SetAutoDungeon(ack.itotalstage, ack.itotalstage, true);
            }
            App.Net.Dungeon dg = Global.Data.User.Dungeons[Global.Data.User.CurrentDungeon];
            // Replaces the join list of the current dungeon with the one from the reply, without
            // merging.
            dg.Joins.Clear();
            for (int i = 0; i < joins.Count; i++)
            {
                dg.Joins.Add(joins[i]);
            }
            Global.Manager.UI.Panel.LoadScene("Dungeon");
            // Total duration for a full run: for example, 30 seconds per stage times 10 stages
            // gives 300.
            int ionceClearSecond = ack.iclearsecond * ack.itotalstage;
            Global.Manager.UI.Data.Dungeon.SetAutoDungeonTickTime(ack.iclearsecond); // 스테이지 클리어 당 시간
            Global.Manager.UI.Data.Dungeon.ClearAutoDungeonRewardList(nDungeonIndex);
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.DUNGEON_AUTO_PANEL, ack.iremainsecond, ionceClearSecond, ack.iremainstage, ack.itotalstage, nDungeonIndex, nDungeonState, ack.rewardList);
            Global.Manager.UI.Data.Dungeon.SetDungeonGameKey(ack.gameKey);
        }
        catch (Exception e)
        {
            Core.Utils.AppLogger.OnException(e);
        }
    }

    /// <summary>
    /// Marks which slot index gets the tutorial and shows the tutorial object on this slot's enter
    /// button.
    /// </summary>
    public void AttachDgSelectPanelTutorial(UnityEngine.GameObject goAttach, int nTargetIndex)
    {
        nDungeonNormalTargetIndex = nTargetIndex;

        nodes["GOEnterBtn"].transform.Find("TutorialDungeonJoinEnter").gameObject.SetActive(true);
        // goAttach is attached only while the marker has fewer than 2 children, so repeated calls
        // do not keep adding copies.
        if (nodes["GOEnterBtn"].transform.Find("TutorialDungeonJoinEnter").transform.childCount < 2)
            Global.Manager.UI.Util.SetChild(nodes["GOEnterBtn"].transform.Find("TutorialDungeonJoinEnter").gameObject, goAttach);
    }

    public int GetDungeonIndex()
    {
        return nDungeonIndex;
    }

    /// <summary>
    /// Only sets the flag. The view changes on a later timer tick once the state is 2.
    /// </summary>
    public void ChangeDungeonState()
    {
        bIsClear = true;
    }
}
