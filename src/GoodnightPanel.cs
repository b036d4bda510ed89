/*
 * Tracks an ongoing sleep session from the SleepGet reply passed as data[0]. It shows elapsed time
 * against the sleep shop item's Lifetime, cycles table-driven tips, and estimates karma, stage,
 * box and candy rewards by replaying the reply's roll tables minute by minute. Update runs each
 * frame once the shop item is loaded: it advances the tip timer, refreshes the clock and progress
 * bar, and recomputes rewards on each multiple of the refresh interval. Either return button
 * recomputes rewards and opens the out panel.
 */
using App.Enum;
using App.Net;
using App.UI;
using Core.BigInt;
using Core.Utils;
using System;
using System.Collections.Generic;
using Table.Sheet;
using UnityEngine;

public class GoodnightPanel : TSBasePanel
{
    /// <summary>
    /// Sleeping while elapsed time is below the shop item's Lifetime, and MaxSleeping from then on.
    /// </summary>
    private enum SleepTimeMode
    {
        Sleeping,
        MaxSleeping
    }

    private Dictionary<string, UnityNode> nodesGrp;
    private UIProgressBar timeProgressBar;

    SleepGet.Ack sleepGet;

    SleepEnd.Ack reward;
    Table.Sheet.Shop.Item shopItemInfo;

    GameObject CandyInfoGrp;

    private SleepTimeMode currentMode;

    //슬립모드 도움말 회전 객체
    private int rotationTipCountMax = 0;
    /// <summary>
    /// rotationTipCount is the next tip table key to try, and rotationTipCountMax is the table's
    /// entry count, which bounds the wrap-around.
    /// </summary>
    private int rotationTipCount = 0;
    public float tipRotationOffset = 0f;
    float tipRotationDelta = 0;

    //슬립모드 정보 갱신 Offset
    public float sleepUpdateOffset = 0f;
    /// <summary>
    /// Elapsed second of the last periodic refresh, so each refresh boundary is handled once even
    /// when it spans many frames.
    /// </summary>
    long saveSleepTime;

    public GoodnightPanel()
        : base()
    {
    }

    public override void Init(UI_PANEL panel, params object[] data)
    {
        base.Init(panel, data);

        if (nodesGrp == null)
        {
            nodesGrp = Global.Manager.UI.Util.GetAllChild(this.transform);
            timeProgressBar = nodesGrp["GOSliderGrp"].GameObject.GetComponent<UIProgressBar>();

            sleepUpdateOffset = TableConst.Instance.SleepMode_Refresh_Time;
            tipRotationOffset = TableConst.Instance.SleepMode_TipRotation_Time;

            CandyInfoGrp = nodesGrp["GOCandyGrp"].GameObject;
        }

        // Without the SleepGet reply the panel closes before any rewards or the shop item are
        // loaded.
        if (data.Length > 0)
        {
            sleepGet = (SleepGet.Ack)data[0];
        }
        else
        {
            EndPanel();
            return;
        }

        reward = GetRewards();
        shopItemInfo = GetShopItem();

        SetRotationTip();

        SetClickEvent();

        SetInfo();

        if(Global.Data.User.IsMimic)
        {
            CandyInfoGrp.SetActive(true);

            Guild.Season s = Global.Data.Guild.Season;
            long now = Global.Utils.Secs();

            // The alert appears only for mimic users before the season's mimic time, and only
            // while the stored flag is not 1.
            if (now < s.mimic && !GetGoodnightAlertCheck())
            {
                Global.Manager.UI.Panel.ShowPanel(UI_PANEL.GOODNIGHT_ALERT_PANEL);
            }
        }
        else
        {
            CandyInfoGrp.SetActive(false);
        }
    }

    bool GetGoodnightAlertCheck()
    {
        // GetInt returns 0 for a missing key, so a player who never opened the alert panel gets
        // the alert.
        int result = PlayerPrefs.GetInt("GoodnightAlertCheck");
        bool isAlret = false;

        if (result == 1)
            isAlret = true;
        else
            isAlret = false;


        return isAlret;
    }

    private void SetInfo()
    {
        long now = Global.Utils.Secs();
        long beginTime = Global.Data.User.Sleep.begin;
        long sleepTime = now - beginTime;

        long sleepAllowableTime = shopItemInfo.Lifetime;

        if (sleepTime < sleepAllowableTime)
        {
            currentMode = SleepTimeMode.Sleeping;
            SetSleepMode();
        }
        else
        {
            currentMode = SleepTimeMode.MaxSleeping;
            SetSleepMaxMode();
        }

        SetRewardInfo();

        // Splits Lifetime in seconds into hours, minutes and seconds; for example, 5400 gives 1,
        // 30 and 0.
        long hour = sleepAllowableTime / 3600;
        long min = (sleepAllowableTime % 3600) / 60;
        long sec = (sleepAllowableTime % 3600) % 60;

        // Adding the int 0 to a string concatenates, which pads single digits, so 5400 displays as
        // 01:30:00.
        string strHour = hour.ToString().Length < 2 ? 0+hour.ToString() : hour.ToString();
        string strMin = min.ToString().Length < 2 ? 0+min.ToString() : min.ToString();
        string strSec = sec.ToString().Length < 2 ? 0+sec.ToString() : sec.ToString();

        nodesGrp["LBMaxTime"].Label.text = Global.Manager.UI.Util.UIText("UI_SLEEPMODE_29") + " " + strHour + ":" + strMin + ":" + strSec;

        if (Global.Info.SuddenEvents != null)
        {
            int suddenEvent = Global.Info.SuddenEvents.GetEnableEvent(App.Enum.SUDDEN_EVENT_SALE_CATEGORY.SLEEP_RESET);

            if (suddenEvent > 0)
            {
                nodesGrp["SPMeditate"].GameObject.SetActive(true);
                nodesGrp["LBMeditate"].GameObject.SetActive(true);
            }
            else
            {
                nodesGrp["SPMeditate"].GameObject.SetActive(false);
                nodesGrp["LBMeditate"].GameObject.SetActive(false);
            }
        }
        else
        {
            nodesGrp["SPMeditate"].GameObject.SetActive(false);
            nodesGrp["LBMeditate"].GameObject.SetActive(false);
        }
    }

    private void SetTimeInfo()
    {
        long now = Global.Utils.Secs();
        long beginTime = Global.Data.User.Sleep.begin;
        long sleepTime = now - beginTime;

        long maxTime = shopItemInfo.Lifetime;

        string currentTime = Global.Manager.UI.Util.ConvetSecToTimeString(sleepTime, 1);
        nodesGrp["LBTime"].Label.text = currentTime;

        if ((bool)timeProgressBar)
        {
            // The double division keeps the fraction. Past Lifetime the value goes above 1: for
            // example, 50400 of 43200 seconds gives about 1.17.
            timeProgressBar.value = (float)((double)sleepTime / maxTime);
        }

        // The switch happens once, on the first frame in which elapsed time reaches Lifetime while
        // the mode is still Sleeping.
        if (sleepTime >= maxTime && currentMode == SleepTimeMode.Sleeping)
        {
            currentMode = SleepTimeMode.MaxSleeping;
            SetSleepMaxMode();
        }
    }

    private void SetRewardInfo()
    {
        nodesGrp["LBKarmaValue"].Label.text = "+" + new BigInteger((BigInteger)reward.karma.value).ToDisplay();
        nodesGrp["LBStageValue"].Label.text = reward.stageNo.ToString();

        SetRewardBoxCount();

        SetCandyCount();
    }

    void SetRewardBoxCount()
    {
        //보상으로 얻은 상자

        for (int i = 1; i <= 5; i++)
        {
            // Box ids 1 to 5 map to the labels LBBox01 to LBBox05, and a box id missing from the
            // reward shows 0.
            UILabel lbBox = nodesGrp["LBBox0" + i].Label;
            if (reward.box.ContainsKey(i))
            {
                lbBox.text = "+" + reward.box[i];
            }
            else
            {
                lbBox.text = "0";
            }
        }
    }
    void SetCandyCount()
    {
        Guild.Season s = Global.Data.Guild.Season;
        long now = Global.Utils.Secs();

        int cnt = 1;
        // The labels LBCandy1, LBCandy2 and so on are filled in the table's enumeration order, one
        // per candy type. A type absent from the reward, or a null candy map, shows 0.
        foreach (var e in Core.Utils.Singleton<Table.Manager>.Inst.Data.pGuildCandy.Items)
        {
            int type= e.Key;
            var d = reward.candy;
            float point = d != null && d.ContainsKey(type)? d[type] : 0;

            string s_lbCandy = "LBCandy" + cnt++;
            nodesGrp[s_lbCandy].Label.text = new BigInteger(point).ToString("n0");

            // After the season's mimic time every candy label is forced to 0, whatever the
            // estimate.
            if (now > s.mimic)
            {
                nodesGrp[s_lbCandy].Label.text = "0";
            }
        }
    }

    private void SetSleepMode()
    {
        //잠드는 시간
        nodesGrp["LBTimeDesc"].Label.text = Global.Manager.UI.Util.UIText("UI_SLEEPMODE_06");

        // Sleeping shows GOgoBattleBtn and MaxSleeping shows GOgoBattleMaxBtn, and both buttons
        // are wired to the same handler.
        nodesGrp["GOgoBattleBtn"].GameObject.SetActive(true);
        nodesGrp["GOgoBattleMaxBtn"].GameObject.SetActive(false);

        nodesGrp["GOCharacterSleepGrp"].GameObject.SetActive(false);
        nodesGrp["GOCharacterMaxGrp"].GameObject.SetActive(true);
    }

    private void SetSleepMaxMode()
    {
        //최대 잠드는 시간
        nodesGrp["LBTimeDesc"].Label.text = Global.Manager.UI.Util.UIText("UI_SLEEPMODE_13");

        nodesGrp["GOgoBattleBtn"].GameObject.SetActive(false);
        nodesGrp["GOgoBattleMaxBtn"].GameObject.SetActive(true);

        nodesGrp["GOCharacterSleepGrp"].GameObject.SetActive(false);
        nodesGrp["GOCharacterMaxGrp"].GameObject.SetActive(true);
    }

    private void SetClickEvent()
    {
        nodesGrp["GOInfoBtn"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodesGrp["GOInfoBtn"].GameObject.GetComponent<UIButton>().onClick, ClickGoodnightInfoBtn);

        nodesGrp["GOgoBattleBtn"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodesGrp["GOgoBattleBtn"].GameObject.GetComponent<UIButton>().onClick, ClickGoodnightOutBtn);

        nodesGrp["GOgoBattleMaxBtn"].GameObject.GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(nodesGrp["GOgoBattleMaxBtn"].GameObject.GetComponent<UIButton>().onClick, ClickGoodnightOutBtn);
    }

    private void ClickGoodnightInfoBtn()
    {
        Global.Manager.UI.Panel.ShowPanel(UI_PANEL.GOODNIGHT_INFO_PANEL);
    }

    private void ClickGoodnightOutBtn()
    {
        // Rewards and labels are recomputed first, so the out panel receives current figures. It
        // gets the karma string as data[0] and the reborn count as data[1], which is what
        // GoodnightOutPanel casts.
        reward = GetRewards();
        SetInfo();

        Global.Manager.UI.Panel.ShowPanel(UI_PANEL.GOODNIGHT_OUT_PANEL, reward.karma.value, reward.reborn);
    }

    private void SetRotationTip()
    {
        //팁 리스트 최대 갯수
        rotationTipCountMax = Singleton<Table.Manager>.Inst.Data.pSleepTipRotation.Items.Count;

        //팁 갯수 초기화
        rotationTipCount = 1;

        //팁 정보 불러온다(ID :1)
        Table.Sheet.SleepTipRotation.Item tipInfo = Singleton<Table.Manager>.Inst.Data.pSleepTipRotation.Items[rotationTipCount];

        //초기 셋팅
        nodesGrp["LBTip"].Label.text = GetTipString(tipInfo.Rank_Icon, rotationTipCount);

        //다음 인덱스로 변경
        tipRotationDelta = 0;

        // Tip key 1 is shown at once and rotation continues from key 2. Key 1 must exist in the
        // table, or the initial lookup throws.
        rotationTipCount++;
    }


    private void UpdataRotationTip()
    {
        // Frame time accumulates until tipRotationOffset seconds pass, and the frame that crosses
        // it resets the timer and picks the next tip.
        if (tipRotationDelta < tipRotationOffset)
        {
            tipRotationDelta += Time.deltaTime;
        }
        else
        {
            tipRotationDelta = 0;

            Table.Sheet.SleepTipRotation.Item tipInfo = null;

            long now = Global.Utils.Secs();
            long beginTime = Global.Data.User.Sleep.begin;
            long sleepTime = now - beginTime;

            // Starting at rotationTipCount, tries up to rotationTipCountMax keys. It looks for one
            // with no time window (both bounds 0) or whose minute window holds the elapsed
            // seconds; for example, Time_Min 10 and Time_Max 30 match 600 to 1800 seconds. A key
            // absent from the table uses up an iteration without advancing. If nothing matches,
            // tipInfo holds the last entry examined, and that tip is shown.
            for (int i = 0; i < rotationTipCountMax; i++)
            {
                if (Singleton<Table.Manager>.Inst.Data.pSleepTipRotation.Items.ContainsKey(rotationTipCount))
                {
                    tipInfo = Singleton<Table.Manager>.Inst.Data.pSleepTipRotation.Items[rotationTipCount];
                    if (tipInfo.Time_Min == 0 && tipInfo.Time_Max == 0)
                    {
                        break;
                    }

                    if (tipInfo.Time_Min * 60 <= sleepTime && sleepTime <= tipInfo.Time_Max * 60)
                    {
                        break;
                    }

                    // Inside the search the key wraps to 1 once it reaches the entry count, while
                    // after display it wraps only when it exceeds that count.
                    rotationTipCount++;
                    //인덱스 체크
                    if (rotationTipCount >= rotationTipCountMax)
                        rotationTipCount = 1;
                }
            }
            
            //초기 셋팅
            if(tipInfo != null)
                nodesGrp["LBTip"].Label.text = GetTipString(tipInfo.Rank_Icon, rotationTipCount);

            //다음 인덱스로 변경
            rotationTipCount++;

            //인덱스 체크
            if (rotationTipCount > rotationTipCountMax)
                rotationTipCount = 1;
        }
    }

    private string GetTipString(string stringTip, int index)
    {
        string ret = stringTip;

        // Keys 7, 13 and 14 fill placeholders: 7 with the user's stage, and 13 with the sleep
        // item's Cooltime and Lifetime in whole hours. Key 14 ignores the table string and uses
        // UI_SLEEPMODE_31 with the refresh interval in minutes.
        if (index == 7)
        {
            ret = string.Format(ret, Global.Data.User.Stage);
        }
        else if (index == 13)
        {
            int step = shopItemInfo.Cooltime;
            step /= 3600;

            int max = shopItemInfo.Lifetime;
            max /= 3600;

            ret = string.Format(ret, step, max);
        }
        else if (index == 14)
        {
            float rotationTime =TableConst.Instance.SleepMode_Refresh_Time;
            int rotationMin = (int)rotationTime / 60;

            ret = string.Format(Global.Manager.UI.Util.UIText("UI_SLEEPMODE_31"), rotationMin, 1);
        }

        return ret;
    }

    private void UpdateSleepInfo()
    {
        long now = Global.Utils.Secs();
        long beginTime = Global.Data.User.Sleep.begin;
        long sleepTime = now - beginTime;

        long sleepAllowableTime = shopItemInfo.Lifetime;

        // No periodic refresh runs once elapsed time passes Lifetime, because GetRewards caps the
        // estimate there.
        if (sleepTime > sleepAllowableTime)
            return;

        // Float remainder of elapsed seconds by the refresh interval. It is 0 only on exact
        // multiples: with 60, it is 0 at 120 but not at 121.
        float SleepTimeMinute = sleepTime % sleepUpdateOffset;

        // saveSleepTime stops a single second from triggering a recompute on every frame it spans.
        if (SleepTimeMinute == 0f && saveSleepTime != sleepTime)
        {
            saveSleepTime = sleepTime;
            reward = GetRewards();
            SetInfo();
        }
    }

    public void Update()
    {
        if (shopItemInfo == null)
            return;

        UpdataRotationTip();
        SetTimeInfo();
        UpdateSleepInfo();
    }

    protected SleepEnd.Ack GetRewards()
    {
        // Returns null when no SleepGet reply was given, and Init closes the panel in that case.
        if (sleepGet == null) return null;

        int maxLv = sleepGet.maxLv;

        Table.Sheet.Shop.Item shopItemInfo = GetShopItem();

        long now = Global.Utils.Secs();
        long beginTime = Global.Data.User.Sleep.begin;
        long sleepTime = now - beginTime;

        //최대 시간일 때는 최대 시간만 설정
        if (shopItemInfo.Lifetime < sleepTime)
        {
            sleepTime = shopItemInfo.Lifetime;
            currentMode = SleepTimeMode.MaxSleeping;
        }

        // Whole minutes drive the simulation, so 150 seconds gives 2 minutes. Beyond Lifetime the
        // minutes come from Lifetime, and currentMode is set to MaxSleeping above as a side
        // effect.
        sleepTime = Convert.ToInt32(sleepTime / 60);

        var rewards = sleepGet.rewards;
        var reborn = Global.Data.User.Reborn;

        int stageIndex = 1;
        float UpdataStage = 0;
        Guild.Season season = Global.Data.Guild.Season;

        int rebornCount = 0;

        SleepEnd.Ack result = new SleepEnd.Ack();

        // Each simulated minute adds stagePerMin to a fractional stage, capped at maxLv. It also
        // moves a simulated clock, beginTime, ahead 60 seconds for the candy window checks.
        for (int i = 1; i <= sleepTime; i++)
        {
            UpdataStage += reborn.stagePerMin;
            beginTime += 60;

            if (maxLv < UpdataStage)
                UpdataStage = maxLv;

            // rewards holds one roll table per rebirth, indexed by rebornCount (0 or 1) and keyed
            // by stage number as a string.
            var roll = rewards[rebornCount];
            // Visits each whole stage below the fractional stage once, carrying stageIndex across
            // minutes. With stagePerMin 2.5, minute one (stage 2.5) visits stages 1 and 2, and
            // minute two (stage 5.0) visits 3 and 4.
            for (; stageIndex < UpdataStage; stageIndex++)
            {
                string key = stageIndex.ToString();
                if (roll.ContainsKey(key))
                {
                    Sleep.Reward item = roll[key];

                    // A positive b adds one box of that id. A positive c adds one candy of that
                    // type only for mimic users, and only while the simulated clock is after
                    // season begin and either before the mimic time or after season end.
                    if (item.b > 0)
                    {
                        string boxId = item.b.ToString();
                        if (!result.box.ContainsKey(boxId))
                            result.box[boxId] = 0;

                        result.box[boxId]++;
                    }

                    if (Global.Data.User.IsMimic && item.c > 0 && season.begin < beginTime)
                    {
                        if (beginTime < season.mimic || season.end < beginTime)
                        {
                            string typeId = item.c.ToString();
                            if (!result.candy.ContainsKey(typeId))
                                result.candy[typeId] = 0;

                            result.candy[typeId]++;
                        }
                    }
                }
            }

            // Reaching maxLv counts a rebirth and restarts from stage 1. The second rebirth ends
            // the stage loop, but karma below still uses every minute.
            if (UpdataStage >= maxLv)
            {
                if (++rebornCount == 2)
                    break;

                stageIndex = 1;
                UpdataStage = 0;
                
            }
        }

        // A count of 2 is reported as 1, so reborn is 0 or 1. stageNo is the next stage the loop
        // would visit.
        result.reborn = rebornCount == 2 ? 1 : rebornCount;
        result.stageNo = stageIndex;

        float bonus = 1 + Global.Data.User.GetGameStats(0).account[STATS.SLEEP_KARMA];

        // Karma depends on minutes, not stages: karmaPerMin times minutes times
        // SleepMode_Reborn_Rate times (1 + the sleep karma stat), rounded to a long. For example,
        // 100 per minute over 30 minutes with rate 1 and stat 0.2 gives "3600".
        result.karma.value = Convert.ToInt64(reborn.karmaPerMin * sleepTime * TableConst.Instance.SleepMode_Reborn_Rate * bonus).ToString();

        return result;
    }

    protected Table.Sheet.Shop.Item GetShopItem()
    {
        Table.Sheet.Shop.Item shopItemTemp = null;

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
