/*
 * Drives a guild event tab that shows a fairy moving between positions as a season passes through
 * Reward, Mimic and Celebration phases, with guild-wide and per-member candy counts and the reward
 * tiers they reach. Init caches the child nodes, resets the counters, reads the current phase,
 * wires the buttons, draws once and starts a one-second timer coroutine. Each tick rereads the
 * phase window once it has passed, updates the countdown, derives a step from how far through the
 * window the clock is, and redraws through SetData, which calls SetCandy and then
 * RefreshGuildCandy. Reward thresholds come from the candy tables, and claims and info requests go
 * through Global.Data.Guild with callbacks that open panels or popups.
 */
using App.Enum;
using App.Net;
using App.UI;
using Core.BigInt;
using Core.Utils;
using static Global;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NewGuildFairyTab : MonoBehaviour
{
    public void Init()
    {
        // A zero Controller in guild controller table entry 6 hides the whole tab and skips all
        // setup.
        if (Singleton<Table.Manager>.Inst.Data.pGuild_Controller.Items[6].Controller == 0)
        {
            gameObject.SetActive(false);
            return;
        }

        // Child nodes and the one-second wait are built only on the first Init; later calls reuse
        // them.
        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(transform);
            ws = new WaitForSeconds(1f);
        }

        InitTempData();
        SetEvent();
        SetData();

        StartCoroutine(Event_Timer());
    }

    private void InitTempData()
    {
        g1 = g2 = g3 = 0;
        gr1 = gr2 = gr3 = 0;
        m1 = m2 = m3 = 0;
        mr1 = mr2 = mr3 = 0;

        // Because prevStep differs from step, the first SetData places the fairy at Pos1.
        prevStep = 0;
        step = 1;

        NextDate = new DateTime(2018, 11, 9, 17, 47, 00);

        // Reads the season phase, then sets state, the window bounds and NextDate, and requests
        // candy counts.
        SetFairySeason();

        // Loads the effect object only if it is not already loaded, then plays its particles.
        SetParticle();
        PlayEffectDaliy();
    }

    private void SetEvent()
    {
        UIEventListener.Get(nodes["GORewardBtn"].GameObject).onClick = GetRewardClick;
        UIEventListener.Get(nodes["GOGoldenBellBtn"].GameObject).onClick = GoldenbellClick;

        UIEventListener.Get(nodes["GOFairyHelpBtn"].GameObject).onClick = ClickFairyInfoBtn;
        UIEventListener.Get(nodes["GORewardHelpBtn"].GameObject).onClick = ClickCandyInfoBtn;
    }

    private void ClickFairyInfoBtn(GameObject go)
    {
        Manager.UI.Panel.ShowPanel(UI_PANEL.NEW_GUILD_REWARD_INFO_PANEL, new object[] { 1 });
    }

    private void ClickCandyInfoBtn(GameObject go)
    {
        //길드 정보 최신화
        Global.Data.Guild.MimicJoins(OnRecvMimiJoins);
    }


    private void OnRecvMimiJoins(Exception error, ReqBase req)
    {
        try
        {
            // Rethrowing sends a request error down the same popup path as any exception from
            // opening the panel.
            if (error != null) throw error;

            Manager.UI.Panel.ShowPanel(UI_PANEL.NEW_GUILD_REWARD_INFO_PANEL, new object[] { 0 });
        }
        catch (Exception ex)
        {
            // ex.Message is passed through UIText, so error messages are treated as localized text
            // keys.
            Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL,
                                        new object[] { Manager.UI.Util.UIText("UI_ETC_140"), Manager.UI.Util.UIText(ex.Message) });
        }
    }
    /// <summary>
    /// The claim result is handled in OnRevMimicReward.
    /// </summary>
    private void GetRewardClick(GameObject go)
    {
        Global.Data.Guild.MimicReward(OnRevMimicReward);
    }

    private void GoldenbellClick(GameObject go)
    {
        // state 2 is the Mimic phase as set by SetFairySeason, and only then does the bell open
        // the shop.
        if (state == 2)
        {
            Manager.UI.Panel.OpenGoldenBellShop();
        }
        else
        {
            //말풍선 표기
            nodes["GOballon"].GameObject.SetActive(true);
            // The coroutine is registered under a fixed key, and after two seconds it hides the
            // balloon and removes its own registration.
            Manager.UI.Panel.CoroutineManager.Add("GoldenBell_is_not_ready", CRUGoldenbellBubble());
        }
    }

    IEnumerator CRUGoldenbellBubble()
    {
        yield return new WaitForSeconds(2.0f);
        nodes["GOballon"].GameObject.SetActive(false);
        Manager.UI.Panel.CoroutineManager.Del("GoldenBell_is_not_ready");
    }

    public void SetData()
    {
        Fairy.transform.Find("left").gameObject.SetActive(false);
        Fairy.transform.Find("right").gameObject.SetActive(false);

        // The fairy is moved only when step changes, so repeated ticks on the same step leave its
        // position and tween untouched.
        if (prevStep != step)
        {
            prevStep = step;

            var targetPos = nodes["GOobject"].transform.Find("Pos" + step).transform.localPosition;
            Fairy.transform.localPosition = targetPos;
            Fairy.GetComponent<TweenPosition>().from = targetPos;
            // The tween bobs the fairy between its anchor and a point 15 units below it.
            Fairy.GetComponent<TweenPosition>().to = targetPos + new Vector3(0f, -15f, 0f);

            // The effect is moved to the world position of the matching yellow marker.
            var desPos = nodes["GOobject"].transform.Find("yellow" + step).gameObject.transform.position;
            SetEffPos(desPos);
        }

        //길드 사탕 갯수
        nodes["LBGuildCandy3"].GameObject.GetComponent<UILabel>().text = g3.ToDisplay(false);
        nodes["LBGuildCandy2"].GameObject.GetComponent<UILabel>().text = g2.ToDisplay(false);
        nodes["LBGuildCandy1"].GameObject.GetComponent<UILabel>().text = g1.ToDisplay(false);

        //보상 수령 현황
        nodes["LBGuildReward3"].GameObject.GetComponent<UILabel>().text = gr3.ToString();
        nodes["LBGuildReward2"].GameObject.GetComponent<UILabel>().text = gr2.ToString();
        nodes["LBGuildReward1"].GameObject.GetComponent<UILabel>().text = gr1.ToString();

        // SetCandy then rewrites these guild candy and reward labels with a " x " or " X " prefix
        // and member counts.
        SetCandy();

        //골든벨
        if (step == 5)
        {
            // Step 5 is the Mimic step set in Event_Timer, and it is the only step that shows the
            // active golden bell button.
            nodes["GOGoldenBellBtn"].GameObject.SetActive(true);
            nodes["GOGoldenBellInActive"].GameObject.SetActive(false);
        }
        else
        {
            nodes["GOGoldenBellBtn"].GameObject.SetActive(false);
            nodes["GOGoldenBellInActive"].GameObject.SetActive(true);
        }
    }

    private void RefreshGuildCandy()
    {
        StringMap<int> candy = Global.Data.Guild.Data.candy;
        if (candy != null)
        {
            // Missing candy keys count as zero; a null map zeroes all three counts.
            g1 = candy.ContainsKey(7010) ? candy[7010] : 0;
            g2 = candy.ContainsKey(7020) ? candy[7020] : 0;
            g3 = candy.ContainsKey(7030) ? candy[7030] : 0;
        }
        else
        {
            g1 = g2 = g3 = 0;
        }

        nodes["LBGuildCandy3"].GameObject.GetComponent<UILabel>().text = " x " + g3.ToDisplay(false);
        nodes["LBGuildCandy2"].GameObject.GetComponent<UILabel>().text = " x " + g2.ToDisplay(false);
        nodes["LBGuildCandy1"].GameObject.GetComponent<UILabel>().text = " x " + g1.ToDisplay(false);

        // The reward label and icon get default values here, which SetGuildCandyReward overwrites
        // when a tier is reached.
        nodes["LBGuildReward2"].GameObject.GetComponent<UILabel>().text = " X " + gr2.ToString();
        nodes["SPGuildRewardIcon"].GameObject.GetComponent<UISprite>().spriteName = "weapon_grade_04";

        SetGuildCandyReward();
    }

    private void SetGuildCandyReward()
    {
        // Walks the sum-reward rows in table order, remembering the last row whose Candy_Sum is
        // met by the guild count for that row's candy type. Example: with sums 100 then 200 and a
        // count of 150, the first row is reached, the second stops the walk, and the first row's
        // reward is shown. A zero count ends the walk with nothing applied.
        var items = Singleton<Table.Manager>.Inst.Data.pCandy_Sum_Reward.Items;
        var iter = items.GetEnumerator();
        int max = items.Count;
        int count = 0;
        var item = iter.Current.Value;
        while (iter.MoveNext())
        {
            var current = iter.Current.Value;

            var candyCnt = GetCandyCount((ASSET)current.Candy_ID);
            if (candyCnt > 0)
            {
                if (candyCnt < current.Candy_Sum)
                {
                    if (count > 0)
                        SetGuildRewardValue(item);

                    break;
                }
                else
                {
                    item = current;
                    count++;
                }
            }
            else
                break;
        }
        iter.Dispose();

        // count equals max only when every row was reached without a break, and then the last row
        // is applied.
        if (count == max)
            SetGuildRewardValue(item);
    }

    private void SetGuildRewardValue(Table.Sheet.Candy_Sum_Reward.Item item)
    {
        // Scans from the last arm reward backward and shows the first positive amount; Arm_ID 4 or
        // 5 picks the icon, and any other ID keeps the current one.
        for (int ix = item.Arm_ID.Count - 1; ix >= 0; ix--)
        {
            if (item.Arm_Reward[ix] > 0)
            {
                var count = item.Arm_Reward[ix];

                nodes["LBGuildReward2"].GameObject.GetComponent<UILabel>().text = " X " + count;

                if (item.Arm_ID[ix] == 4)
                {
                    nodes["SPGuildRewardIcon"].GameObject.GetComponent<UISprite>().spriteName = "weapon_grade_04";
                }
                else if (item.Arm_ID[ix] == 5)
                {
                    nodes["SPGuildRewardIcon"].GameObject.GetComponent<UISprite>().spriteName = "weapon_grade_05";
                }
                break;
            }
        }
    }

    private BigInteger GetCandyCount(ASSET type)
    {
        // Any type other than the three guild candy assets gives zero, which SetGuildCandyReward
        // treats as a stop.
        BigInteger cnt = 0;
        switch (type)
        {
            case ASSET.GUILD_CANDY1: cnt = g1; break;
            case ASSET.GUILD_CANDY2: cnt = g2; break;
            case ASSET.GUILD_CANDY3: cnt = g3; break;
        }

        return cnt;
    }

    private void SetCandy()
    {
        // The member's own counts come from the joins entry whose uuid equals the user's
        // GuildUUID.
        StringMap<int> candy = Global.Data.Guild.Data.joins.Find(x => x.uuid == Global.Data.User.GuildUUID).candy;
        if (candy != null)
        {
            m1 = candy.ContainsKey(7010) ? candy[7010] : 0;
            m2 = candy.ContainsKey(7020) ? candy[7020] : 0;
            m3 = candy.ContainsKey(7030) ? candy[7030] : 0;
        }
        else
        {
            m1 = m2 = m3 = 0;
        }

        //목장 사탕 갯수
        nodes["LBPlayerCandy3"].GameObject.GetComponent<UILabel>().text = " x " + m3.ToDisplay(false);
        nodes["LBPlayerCandy2"].GameObject.GetComponent<UILabel>().text = " x " + m2.ToDisplay(false);
        nodes["LBPlayerCandy1"].GameObject.GetComponent<UILabel>().text = " x " + m1.ToDisplay(false);

        // Each count is turned into a reward index using the candy reward table thresholds for its
        // type.
        mr1 = GetCandyRewardCnt(ASSET.GUILD_CANDY1, m1.ToFloat());
        mr2 = GetCandyRewardCnt(ASSET.GUILD_CANDY2, m2.ToFloat());
        mr3 = GetCandyRewardCnt(ASSET.GUILD_CANDY3, m3.ToFloat());

        //보상 수령 현황
        nodes["LBPlayerReward3"].GameObject.GetComponent<UILabel>().text = " X " + mr3.ToString();
        nodes["LBPlayerReward2"].GameObject.GetComponent<UILabel>().text = " X " + mr2.ToString();
        nodes["LBPlayerReward1"].GameObject.GetComponent<UILabel>().text = " X " + mr1.ToString();


        // Guild totals are redrawn last, after the member labels.
        RefreshGuildCandy();
    }

    private int GetCandy(App.Net.Guild.Join join, ASSET type)
    {
        // A missing type is first added to the map with a value of zero, so the lookup that
        // follows always finds the key.
        if (join.candy.ContainsKey((int)type) == false) join.candy[(int)type] = 0;
        return join.candy[(int)type];
    }

    IEnumerator Event_Timer()
    {
        long now = Global.Utils.Secs();

        // 요정시즌 다음시간.. 갱신
        if (now > nextTime)
        {
            SetFairySeason();

            // A phase change flags the guild info for refresh and refetches it, ignoring the
            // result.
            if (prevState != state)
            {
                Global.Data.Guild.bRefreshInfo = true;
                Global.Data.Guild.Get((e, j) => { });

                prevState = state;
            }
        }


        diff = NextDate - Global.Utils.GlobalTime;

        // With under a minute left, a fixed text replaces the countdown; this also covers negative
        // spans.
        if (diff.TotalSeconds < 60)
        {
            nodes["LBtime"].Label.text = Global.Manager.UI.Util.UIText("UI_GUILD_FAIRY_14");
        }
        else
        {
            nodes["LBtime"].Label.text = GetRemainTime(diff);
        }


        switch (Global.Data.Guild.Season.state)
        {
            case GuildFairySeasonState.Reward:
                // Reward maps the elapsed fraction of the window onto steps 1 to 4. With a 4000 s
                // window and 3000 s left, (1 - 0.75) * 4 + 1 = 2. The cast truncates and the
                // result is clamped to 1..4.
                step = (int)((1 - (diff.TotalSeconds / (nextTime - startTime))) * 4 + 1);
                if (step > 4) step = 4;
                if (step < 1) step = 1;
                break;
            case GuildFairySeasonState.Mimic:
                step = 5;
                break;
            case GuildFairySeasonState.Celebration:
                // Celebration uses steps 6 and 7. With a 2000 s window and 1500 s left, 5 +
                // (int)(0.25 * 2 + 1) = 6; with 500 s left, 5 + (int)2.5 = 7. Results above 7 are
                // clamped to 7.
                step = 5 + (int)((1 - (diff.TotalSeconds / (nextTime - startTime))) * 2 + 1);
                if (step > 7 || step < 1) step = 7;
                break;
        }

        SetData();

        // After the cached one-second wait, a new coroutine continues the loop rather than looping
        // in place.
        yield return ws;
        StartCoroutine(Event_Timer());
    }

    string GetRemainTime(TimeSpan ts)
    {
        // Only the largest units are shown: 1 day 3 h 20 min prints days, hours and minutes, while
        // 45 s prints only seconds.
        if (ts.Days > 0) return ts.Days + Global.Manager.UI.Util.UIText("UI_ETC_121") + " " + ts.Hours + Global.Manager.UI.Util.UIText("UI_ETC_122") + " " + ts.Minutes + Global.Manager.UI.Util.UIText("UI_ETC_123");
        if (ts.Hours > 0) return ts.Hours + Global.Manager.UI.Util.UIText("UI_ETC_122") + " " + ts.Minutes + Global.Manager.UI.Util.UIText("UI_ETC_123");
        if (ts.Minutes > 0) return ts.Minutes + Global.Manager.UI.Util.UIText("UI_ETC_123");
        return ts.Seconds + Global.Manager.UI.Util.UIText("UI_Character_024");
    }

    void SetFairySeason()
    {
        // If the phase matches none of the three cases, date keeps the DateTime default and
        // becomes NextDate.
        DateTime date = new DateTime();
        switch (Global.Data.Guild.Season.state)
        {
            case GuildFairySeasonState.Reward:

                // Each phase requests candy counts, and RecvMimiCandy only logs failures.
                Global.Data.Guild.MimicCandy(RecvMimiCandy);

                state = 1;
                startTime = Global.Data.Guild.Season.begin;
                nextTime = Global.Data.Guild.Season.mimic;
                // The window end is stored as seconds after 1970 and converted to a DateTime for
                // the countdown.
                date = new DateTime(1970, 1, 1).AddSeconds(nextTime);

                nodes["GORewardBtn"].GameObject.SetActive(false);
                nodes["GORewardBtnInActive"].GameObject.SetActive(true);

                nodes["LBhelp"].Label.text = Manager.UI.Util.UIText("UI_GUILD_FAIRY_5");
                break;
            case GuildFairySeasonState.Mimic:

                Global.Data.Guild.MimicCandy(RecvMimiCandy);

                state = 2;
                startTime = Global.Data.Guild.Season.mimic;
                nextTime = Global.Data.Guild.Season.next;
                date = new DateTime(1970, 1, 1).AddSeconds(nextTime);

                nodes["GORewardBtn"].GameObject.SetActive(false);
                nodes["GORewardBtnInActive"].GameObject.SetActive(true);

                nodes["LBhelp"].Label.text = Manager.UI.Util.UIText("UI_GUILD_FAIRY_11");
                break;
            case GuildFairySeasonState.Celebration:

                Global.Data.Guild.MimicCandy(RecvMimiCandy);

                state = 3;
                startTime = Global.Data.Guild.Season.next;
                nextTime = Global.Data.Guild.Season.end;
                date = new DateTime(1970, 1, 1).AddSeconds(nextTime);

                var candy = Global.Data.Guild.Data.joins.Find(x => x.uuid == Global.Data.User.GuildUUID).candy;
                // During Celebration the claim button is active only when the reward is not yet
                // taken and the member's candy map has entries.
                if (!Global.Data.Guild.IsMimicReward && candy != null && candy.Count > 0)
                {
                    nodes["GORewardBtn"].GameObject.SetActive(true);
                    nodes["GORewardBtnInActive"].GameObject.SetActive(false);

                    //축하동안 길드원 일 때
                    nodes["LBhelp"].Label.text = Manager.UI.Util.UIText("UI_GUILD_FAIRY_12");
                }
                else
                {
                    nodes["GORewardBtn"].GameObject.SetActive(false);
                    nodes["GORewardBtnInActive"].GameObject.SetActive(true);

                    //축하동안 길드원 아닐 때
                    nodes["LBhelp"].Label.text = Manager.UI.Util.UIText("UI_GUILD_FAIRY_13");
                }
                break;
        }

        NextDate = date;
    }

    int GetCandyRewardCnt(ASSET type, float cnt)
    {
        // A zero count gives index 0 without reading the table.
        if (cnt == 0) return 0;

        var data = Singleton<Table.Manager>.Inst.Data.pCandyReward.Items;
        var iter = data.GetEnumerator();
        int idx = 0;

        // Rows are read in table order, keeping the Index of each row whose threshold for this
        // type is at most cnt and stopping at the first row above it. With thresholds 10, 50, 100
        // on indexes 1, 2, 3 and cnt 60, the result is 2.
        while (iter.MoveNext())
        {
            var item = iter.Current.Value;

            if (type == ASSET.GUILD_CANDY1)
            {
                if (cnt < item.Epic) break;
                idx = item.Index;
            }
            else if (type == ASSET.GUILD_CANDY2)
            {
                if (cnt < item.Legendry) break;
                idx = item.Index;
            }
            else if (type == ASSET.GUILD_CANDY3)
            {
                if (cnt < item.Artifact) break;
                idx = item.Index;
            }
        }
        iter.Dispose();

        return idx;
    }

    public void OnRevMimicReward(Exception error, ReqBase reqBase)
    {
        try
        {
            if (error != null) throw error;

            // Each gained entry becomes a package reward whose item id is the key parsed as an
            // integer.
            GuildMimicReward.Ack ack = (GuildMimicReward.Ack)reqBase;
            RewardList rewards = new RewardList();
            var iter = ack.gains.GetEnumerator();
            while (iter.MoveNext())
            {
                var key = iter.Current.Key;
                var count = iter.Current.Value;

                RewardItem item = new RewardItem();
                item.type = 2; //패키지 아이템
                item.value = Convert.ToInt32(key);
                item.count = count;
                rewards.Add(item);
            }

            // An empty gain list is reported through the popup using this text key.
            if (rewards.Count == 0)
                throw new Exception("__guild_not_reward_period");

            Manager.UI.Panel.ShowPanel(UI_PANEL.NEW_GUILD_BOX_OPEN_PANEL, new object[] { rewards });


            // Guild points are refreshed on the main guild panel, looked up from the panel control
            // map.
            var panel = (NewGuildPanel)Manager.UI.Panel.Control[UI_PANEL.NEW_GUILD_PANEL];
            panel.SetGuildPoint();

            // After a claim, the button goes inactive and the help text switches to the
            // already-handled message.
            nodes["GORewardBtn"].GameObject.SetActive(false);
            nodes["GORewardBtnInActive"].GameObject.SetActive(true);

            nodes["LBhelp"].Label.text = Manager.UI.Util.UIText("UI_GUILD_FAIRY_13");
        }
        catch (Exception ex)
        {
            Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL,
                                        new object[] { Manager.UI.Util.UIText("UI_ETC_140"), Manager.UI.Util.UIText(ex.Message) });
        }
    }

    IEnumerator IEUpdateMimicCandy()
    {
        while (true)
        {
            // Polls candy counts every ten seconds while the user belongs to a guild.
            if (Global.Data.User.Guild != 0 && Global.Data.User.GuildUUID != string.Empty)
            {
                Global.Data.Guild.MimicCandy(RecvMimiCandy);
            }

            yield return new WaitForSeconds(10f); // 10초 마다 업데이트
        }
    }


    private void RecvMimiCandy(Exception ex, ReqBase req)
    {
        try
        {
            // Errors are logged without a popup, and a successful reply needs no action here.
            if (ex != null)
            {
                Core.Utils.AppLogger.OnException(ex, false);
                return;
            }
        }
        catch (Exception ex2)
        {
            Core.Utils.AppLogger.OnException(ex2, false);
        }

    }


    // 이펙트 처리
    private void SetParticle()
    {
        // The effect is loaded once and kept in effObj, so later calls keep the existing object.
        if (effObj != null)
            return;

        effObj = Global.Manager.Resource.LoadUiResource("Effect/eff_UI_fairy_daily", true);
    }

    public void PlayEffectDaliy()
    {
        // Plays the ParticleSystem on each direct child of the effect object.
        int count = effObj.transform.childCount;

        for (int ix = 0; ix < count; ix++)
            effObj.transform.GetChild(ix).GetComponent<ParticleSystem>().Play();
    }

    private void SetEffPos(Vector3 Pos)
    {
        effObj.transform.position = Pos;
    }

    void OnDisable()
    {
        // The effect object's active state follows the tab's enable and disable.
        if (effObj != null)
            effObj.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        if (effObj != null)
            effObj.gameObject.SetActive(true);
    }

    public void DisableEff()
    {
        if (effObj != null)
            effObj.gameObject.SetActive(false);
    }

    App.Net.Guild.Join item = null;

    /// <summary>
    /// Child lookup by node name, filled by GetAllChild on the first Init.
    /// </summary>
    Dictionary<string, UnityNode> nodes = null;

    /// <summary>
    /// Guild-wide candy counts, and the reward counts shown beside them.
    /// </summary>
    BigInteger g1 = 0, g2 = 0, g3 = 0;
    int gr1 = 0, gr2 = 0, gr3 = 0;

    /// <summary>
    /// The user's own candy counts from their joins entry, and the reward indexes those counts
    /// reach.
    /// </summary>
    BigInteger m1 = 0, m2 = 0, m3 = 0;
    int mr1 = 0, mr2 = 0, mr3 = 0;

    /// <summary>
    /// NextDate is the end of the current phase window; diff is the remaining time, recomputed each
    /// tick.
    /// </summary>
    DateTime NextDate;
    TimeSpan diff;
    WaitForSeconds ws;

    int prevStep = 0;
    /// <summary>
    /// The fairy position: 1 to 4 in Reward, 5 in Mimic, 6 to 7 in Celebration; it selects the PosN
    /// and yellowN child nodes.
    /// </summary>
    public int step = 0;
    public GameObject Fairy;

    /// <summary>
    /// The current phase window bounds in seconds, as read from the season data.
    /// </summary>
    long startTime;
    long nextTime;

    int prevState;
    /// <summary>
    /// 1, 2 or 3 for Reward, Mimic and Celebration; prevState holds the last value acted on by
    /// Event_Timer.
    /// </summary>
    int state;

    /// <summary>
    /// The loaded daily fairy effect, positioned by SetEffPos and shown or hidden with the tab.
    /// </summary>
    GameObject effObj;
}
