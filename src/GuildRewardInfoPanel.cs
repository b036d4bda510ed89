/*
 * Drives a three-tab guild reward window: a candy reward page, a page of box descriptions that
 * cycles on click, and a member ranking list. Each Init or tab click runs SetData, which sets the
 * title, redraws the tab highlights and fills only the active group while hiding the other two.
 * The candy page compares candy counts held in the guild data with thresholds from the CandyReward
 * and Candy_Sum_Reward tables. The ranking tab copies guild members into nowItems, sorts them by
 * candy totals and hands them to an EFUIWrapContent, which refills pooled row objects through
 * OnInitializeItem.
 */
using System.Collections.Generic;
using System.Linq;
using App.Enum;
using App.Net;
using static App.Net.Guild;
using Core.Utils;
using static Global;
using Table.Sheet;
using UnityEngine;
using Mathf = UnityEngine.Mathf;

public class GuildRewardInfoPanel : TSBasePanel {
    /// <summary>
    /// Child nodes of the panel keyed by object name, built on the first Init only; while it is
    /// null the one-time setup has not run.
    /// </summary>
    Dictionary<string, App.UI.UnityNode> nodes;

    /// <summary>
    /// Active tab. It survives between Init calls, so reopening the panel shows the tab last chosen
    /// instead of going back to BOX_INFO.
    /// </summary>
    TYPE nowType;

    /// <summary>
    /// Position in mimicDesc of the text now shown; reset to 0 whenever the box tab is entered.
    /// </summary>
    int nowDesc;
    /// <summary>
    /// Text keys shown one at a time on the box tab, stepped through in this order by NextDesc.
    /// </summary>
    List<string> mimicDesc = new List<string>() {
        "UI_GUILD_111",
        "UI_GUILD_112",
        "UI_GUILD_122",
        "UI_GUILD_113",
        "UI_GUILD_123",
        "UI_GUILD_114" };

    GameObject mimicSpain;

    /// <summary>
    /// Row objects created for the ranking list; once it holds eight, SetList stops creating more
    /// and the wrap content reuses them.
    /// </summary>
    List<GameObject> prefabPool;

    //== 캔디 현황, 리스트 부분 ==//
    EFUIWrapContent wrap;
    GameObject grid;
    /// <summary>
    /// Tab button names, used by SetTapBtn to clear every tab's highlight before setting the chosen
    /// one; the same names are matched in ClickTopBtn.
    /// </summary>
    string[] SwapBtnGrps = {
            "GOFindInfoBtn",
            "GOBoxInfoBtn",
            "GORankBtn"
        };

    /// <summary>
    /// Setup of nodes, grid, wrap, pool and click handlers happens once; SetData runs on every call
    /// so the content reflects current guild data.
    /// </summary>
    public override void Init(UI_PANEL panel, object[] data) {
        base.Init(panel, data);
        if (nodes == null) {
            nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);
            grid = nodes["GOItemGrid"].GameObject;
            wrap = grid.GetComponent<EFUIWrapContent>();
            prefabPool = new List<GameObject>();
            SetEvent();
            // Default tab for the first opening only.
            nowType = TYPE.BOX_INFO;
        }

        SetData();
    }

    void SetData() {
        SetTitle();
        SetTapBtn();
        SetPanel();
    }

    /// <summary>
    /// Each case enables one of the three groups and disables the other two before filling it.
    /// </summary>
    void SetPanel() {
        switch (nowType) {
            case TYPE.CANDY_FIND_INFO: SetCandyFindInfo(); break;
            case TYPE.BOX_INFO: SetMimicInfo(); break;
            case TYPE.CANDY_RANK: SetRankList(); break;
        }
    }

    void SetMimicInfo() {
        nodes["GOMimicInfoGrp"].GameObject.SetActive(true);
        nodes["GORewardInfoGrp"].GameObject.SetActive(false);
        nodes["GOCandyRankListGrp"].GameObject.SetActive(false);

        // Starts from the first description each time the tab is shown.
        nowDesc = 0;
        SetMimicDesc();
    }

    void SetRankList() {
        nodes["GOMimicInfoGrp"].GameObject.SetActive(false);
        nodes["GORewardInfoGrp"].GameObject.SetActive(false);
        nodes["GOCandyRankListGrp"].GameObject.SetActive(true);

        SetList();
    }

    void SetCandyFindInfo() {
        nodes["GOMimicInfoGrp"].GameObject.SetActive(false);
        nodes["GORewardInfoGrp"].GameObject.SetActive(true);
        nodes["GOCandyRankListGrp"].GameObject.SetActive(false);

        SetRewardCandyTitle();
        SetRewardCandyDesc();

        // Must run before SetSelectGroupReward, which highlights a row that SetGroupRewardInfo has
        // just reset to unchecked and recoloured.
        SetGroupRewardInfo();

        SetCandyTotal();
        SetSelectGroupReward();
    }

    void SetEvent() {
        UIEventListener.Get(nodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
        UIEventListener.Get(nodes["GOFindInfoBtn"].GameObject).onClick = ClickTopBtn;
        UIEventListener.Get(nodes["GOBoxInfoBtn"].GameObject).onClick = ClickTopBtn;
        UIEventListener.Get(nodes["GORankBtn"].GameObject).onClick = ClickTopBtn;
        // The description button advances to the next text instead of switching tabs.
        UIEventListener.Get(nodes["GOMimicDescBtn"].GameObject).onClick = NextDesc;
    }

    void SetTitle() {
        switch (nowType) {
            case TYPE.CANDY_FIND_INFO: nodes["LBTitle"].Label.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_040"].Text; break;
            case TYPE.BOX_INFO: nodes["LBTitle"].Label.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_035"].Text; break;
            case TYPE.CANDY_RANK: nodes["LBTitle"].Label.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_039"].Text; break;
        }
    }

    /// <summary>
    /// The tab is chosen from the clicked object's name, so the three button objects must keep the
    /// names listed in SwapBtnGrps.
    /// </summary>
    void ClickTopBtn(GameObject go) {
        switch (go.name) {
            case "GOFindInfoBtn": nowType = TYPE.CANDY_FIND_INFO; break;
            case "GOBoxInfoBtn": nowType = TYPE.BOX_INFO; break;
            case "GORankBtn": nowType = TYPE.CANDY_RANK; break;
        }

        SetData();
    }

    void SetTapBtn() {
        for (int i = 0; i < SwapBtnGrps.Length; ++i) {
            nodes[SwapBtnGrps[i]].transform.Find("SelectedBg").gameObject.SetActive(false);
            nodes[SwapBtnGrps[i]].transform.Find("DeselectedBg").gameObject.SetActive(true);
        }

        string nextBtnName = string.Empty;
        switch (nowType) {
            case TYPE.CANDY_FIND_INFO: nextBtnName = "GOFindInfoBtn"; break;
            case TYPE.BOX_INFO: nextBtnName = "GOBoxInfoBtn"; break;
            case TYPE.CANDY_RANK: nextBtnName = "GORankBtn"; break;
        }

        nodes[nextBtnName].transform.Find("SelectedBg").gameObject.SetActive(true);
        nodes[nextBtnName].transform.Find("DeselectedBg").gameObject.SetActive(false);
    }

    /// <summary>
    /// Wraps around: after the sixth text (index 5) the next click shows index 0 again.
    /// </summary>
    void NextDesc(GameObject go) {
        if (++nowDesc >= mimicDesc.Count) {
            nowDesc = 0;
        }

        SetMimicDesc();
    }

    void SetMimicDesc() {
        string key = mimicDesc[nowDesc];
        string desc = Global.Manager.UI.Util.UIText(key);

        switch (key) {
            // Only this key is filled with the player's nickname and followed by two blank lines;
            // the other texts are shown as loaded.
            case "UI_GUILD_123": desc = string.Format(desc, Global.Data.User.Nick) + "\n\n"; break;
        }

        nodes["LBMimicDesc"].Label.text = desc;
    }

    void SetCandyTotal() {
        string candy = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_044"].Text;
        string gainStr = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_GUILD_045"].Text;

        // Reads the candy map of the joins entry whose uuid equals the user's GuildUUID; the map
        // is keyed by the asset id as a string, and a missing kind counts as 0.
        StringMap<int> now_candy = Global.Data.Guild.Data.joins.Find(x => x.uuid == Global.Data.User.GuildUUID).candy;
        float reward3 = now_candy.ContainsKey(((int)ASSET.GUILD_CANDY3).ToString()) ? now_candy[((int)ASSET.GUILD_CANDY3).ToString()] : 0;
        float reward2 = now_candy.ContainsKey(((int)ASSET.GUILD_CANDY2).ToString()) ? now_candy[((int)ASSET.GUILD_CANDY2).ToString()] : 0;
        float reward1 = now_candy.ContainsKey(((int)ASSET.GUILD_CANDY1).ToString()) ? now_candy[((int)ASSET.GUILD_CANDY1).ToString()] : 0;

        string fixReward3 = GetCandyRewardCnt(ASSET.GUILD_CANDY3, reward3).ToString("n0");
        string fixReward2 = GetCandyRewardCnt(ASSET.GUILD_CANDY2, reward2).ToString("n0");
        string fixReward1 = GetCandyRewardCnt(ASSET.GUILD_CANDY1, reward1).ToString("n0");

        string nextReward3 = GetNextCandyRewardCnt(ASSET.GUILD_CANDY3, reward3).ToString("n0");
        string nextReward2 = GetNextCandyRewardCnt(ASSET.GUILD_CANDY2, reward2).ToString("n0");
        string nextReward1 = GetNextCandyRewardCnt(ASSET.GUILD_CANDY1, reward1).ToString("n0");

        // Label numbering runs opposite to asset numbering: label 1 shows GUILD_CANDY3 with the
        // 005 grade name and label 3 shows GUILD_CANDY1 with the 003 grade name. Each line shows
        // the held count, then the reward row reached.
        nodes["LBCandy1NowCnt"].Label.text = candy + " " + reward3.ToString("n0") + " " + gainStr + " ▶ " +
            Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ArmGradeName_005_02"].Text + "  " + fixReward3 + " " + gainStr;

        nodes["LBCandy2NowCnt"].Label.text = candy + " " + reward2.ToString("n0") + " " + gainStr + " ▶ " +
            Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ArmGradeName_004_02"].Text + "  " + fixReward2 + " " + gainStr;

        nodes["LBCandy3NowCnt"].Label.text = candy + " " + reward1.ToString("n0") + " " + gainStr + " ▶ " +
            Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ArmGradeName_003_02"].Text + "  " + fixReward1 + " " + gainStr;

        // Each line shows the threshold of the first table row not yet reached, or 0 when every
        // row is met.
        nodes["LBCandy1NextCnt"].Label.text = Global.Manager.UI.Util.UIText("UI_GUILD_125") + " ▶ " + nextReward3 + " " + gainStr;
        nodes["LBCandy2NextCnt"].Label.text = Global.Manager.UI.Util.UIText("UI_GUILD_125") + " ▶ " + nextReward2 + " " + gainStr;
        nodes["LBCandy3NextCnt"].Label.text = Global.Manager.UI.Util.UIText("UI_GUILD_125") + " ▶ " + nextReward1 + " " + gainStr;
    }

    /// <summary>
    /// Walks the CandyReward rows in the table's enumeration order, comparing cnt with the column
    /// for the kind (GUILD_CANDY1 Epic, GUILD_CANDY2 Legendry, GUILD_CANDY3 Artifact). It returns
    /// the Index of the last row passed before the first row whose threshold exceeds cnt. Example:
    /// thresholds 10, 20, 30 on rows with Index 1, 2, 3 and cnt 25 give 2; cnt 5 gives 0, as does
    /// cnt 0 through the early return.
    /// </summary>
    int GetCandyRewardCnt(ASSET type, float cnt) {
        if (cnt == 0) return 0;

        Dictionary<int, CandyReward.Item> temp = Singleton<Table.Manager>.Inst.Data.pCandyReward.Items;
        Dictionary<int, CandyReward.Item>.Enumerator enumer = temp.GetEnumerator();
        int IDX = 0;
        while (enumer.MoveNext()) {
            CandyReward.Item item = enumer.Current.Value;

            if (type == ASSET.GUILD_CANDY1) {
                if (cnt < item.Epic) {
                    break;
                }
                IDX = item.Index;
            }
            else if (type == ASSET.GUILD_CANDY2) {
                if (cnt < item.Legendry) {
                    break;
                }
                IDX = item.Index;
            }
            else if (type == ASSET.GUILD_CANDY3) {
                if (cnt < item.Artifact) {
                    break;
                }
                IDX = item.Index;
            }
        }

        enumer.Dispose();

        return IDX;
    }

    /// <summary>
    /// Uses the same walk and columns as GetCandyRewardCnt but returns the threshold itself, not an
    /// Index, of the first row whose threshold exceeds cnt. With thresholds 10, 20, 30 and cnt 25
    /// it returns 30; with cnt 30 or more no row exceeds it and it returns 0.
    /// </summary>
    int GetNextCandyRewardCnt(ASSET type, float cnt) {
        Dictionary<int, CandyReward.Item> temp = Singleton<Table.Manager>.Inst.Data.pCandyReward.Items;
        Dictionary<int, CandyReward.Item>.Enumerator enumer = temp.GetEnumerator();
        int rtnIDX = 0;
        while (enumer.MoveNext()) {
            CandyReward.Item item = enumer.Current.Value;

            if (type == ASSET.GUILD_CANDY1) {
                if (cnt < item.Epic) {
                    rtnIDX = item.Epic;
                    break;
                }
            }
            else if (type == ASSET.GUILD_CANDY2) {
                if (cnt < item.Legendry) {
                    rtnIDX = item.Legendry;
                    break;
                }
            }
            else if (type == ASSET.GUILD_CANDY3) {
                if (cnt < item.Artifact) {
                    rtnIDX = item.Artifact;
                    break;
                }
            }
        }

        enumer.Dispose();

        return rtnIDX;
    }

    void SetRewardCandyTitle() {
        string remainTime = Global.Manager.UI.Util.UIText("UI_GUILD_116");

        // The title text is a format string that takes the player's nickname.
        nodes["LBPlayerRewardTitle"].Label.text = string.Format(remainTime, Global.Data.User.Nick);
    }

    void SetRewardCandyDesc() {
        string desc1 = "▶ " + Global.Manager.UI.Util.UIText("UI_GUILD_118") + "\n";
        desc1 += "▶ " + Global.Manager.UI.Util.UIText("UI_GUILD_119");

        nodes["LBGroupRewardDesc"].Label.text = desc1;

        string desc2 = "▶ " + Global.Manager.UI.Util.UIText("UI_GUILD_121");

        nodes["LBPlayerRewardDesc"].Label.text = desc2;
    }

    void SetGroupRewardInfo() {
        // Fills one display row per Candy_Sum_Reward entry. The rows are children of
        // GORwInfoDescGrp named by 1-based position, so the first table entry goes to child 1.
        Dictionary<int, Candy_Sum_Reward.Item>.Enumerator enumer = Singleton<Table.Manager>.Inst.Data.pCandy_Sum_Reward.Items.GetEnumerator();
        int i = 1;
        while (enumer.MoveNext()) {
            var item = enumer.Current.Value;
            Transform desc = nodes["GORwInfoDescGrp"].transform.Find(i.ToString());
            UILabel cnt = desc.Find("LabelCnt").GetComponent<UILabel>();
            UILabel reward = desc.Find("LabelReward").GetComponent<UILabel>();
            UISprite arrow = desc.Find("Arrow").GetComponent<UISprite>();
            GameObject check = desc.Find("Check").gameObject;
            GameObject bg = desc.Find("Bg").gameObject;

            // Every row starts unhighlighted here; SetSelectGroupReward then marks at most one.
            check.SetActive(false);
            bg.SetActive(false);

            cnt.text = item.Candy_Sum.ToString();
            // Scans reward slots from the last one back and uses only the first with a positive
            // amount. Arm_ID 4 gives the 004 grade name in pink and 5 gives the 005 grade name in
            // orange; any other id leaves the reward label and colours untouched, and the loop
            // still stops.
            for (int j = item.Arm_ID.Count - 1; j >= 0; --j) {
                if (item.Arm_Reward[j] > 0) {
                    string rewardCnt = string.Format(Global.Manager.UI.Util.UIText("UI_GUILD_117"), item.Arm_Reward[j]);

                    if (item.Arm_ID[j] == 4) {
                        reward.text = Global.Manager.UI.Util.UIText("UI_ArmGradeName_004_02") + " " + rewardCnt;
                        cnt.color = new Color32(254, 133, 255, 255);
                        reward.color = new Color32(254, 133, 255, 255);
                        arrow.color = new Color32(254, 133, 255, 255);
                    }
                    else if (item.Arm_ID[j] == 5) {
                        reward.text = Global.Manager.UI.Util.UIText("UI_ArmGradeName_005_02") + " " + rewardCnt;
                        cnt.color = new Color32(254, 140, 89, 255);
                        reward.color = new Color32(254, 140, 89, 255);
                        arrow.color = new Color32(254, 140, 89, 255);
                    }

                    break;
                }
            }

            ++i;
        }

        enumer.Dispose();
    }

    /// <summary>
    /// Highlights the last reward row whose Candy_Sum the guild's count for that row's Candy_ID has
    /// reached; candy_idx counts rows passed so far. Example with sums 100, 200, 300: a count of
    /// 250 passes two rows, fails the third and highlights child 2, while a count of 350 reaches
    /// the last row with candy_idx 2 and highlights child 3. A count below the first sum, or a
    /// Candy_ID missing from the guild data, stops with nothing highlighted.
    /// </summary>
    void SetSelectGroupReward() {
        Dictionary<int, Candy_Sum_Reward.Item>.Enumerator enumer = Singleton<Table.Manager>.Inst.Data.pCandy_Sum_Reward.Items.GetEnumerator();

        int last = Singleton<Table.Manager>.Inst.Data.pCandy_Sum_Reward.Items.Count;
        int candy_idx = 0;
        while (enumer.MoveNext()) {
            var item = enumer.Current.Value;

            // 자기꺼
            if (Global.Data.Guild.Data.candy.ContainsKey(item.Candy_ID)) {
                int nowCnt = Global.Data.Guild.Data.candy[item.Candy_ID];

                int _sel = 0;
                if (nowCnt < item.Candy_Sum) {
                    if (candy_idx < 1) {
                        break;
                    }
                    else {
                        _sel = candy_idx;
                    }
                }

                if (nowCnt > item.Candy_Sum && candy_idx + 1 == last) {
                    _sel = ++candy_idx;
                }

                if (_sel > 0) {
                    Transform desc = nodes["GORwInfoDescGrp"].transform.Find(_sel.ToString());
                    UILabel cnt = desc.Find("LabelCnt").GetComponent<UILabel>();
                    UILabel reward = desc.Find("LabelReward").GetComponent<UILabel>();
                    UISprite arrow = desc.Find("Arrow").GetComponent<UISprite>();
                    GameObject check = desc.Find("Check").gameObject;
                    GameObject bg = desc.Find("Bg").gameObject;

                    check.SetActive(true);
                    bg.SetActive(true);

                    // White marks the selected row, replacing the grade colour set by
                    // SetGroupRewardInfo.
                    cnt.color = new Color32(255, 255, 255, 255);
                    reward.color = new Color32(255, 255, 255, 255);
                    arrow.color = new Color32(255, 255, 255, 255);

                    break;
                }
                else {
                    ++candy_idx;
                }
            }
            else {
                break;
            }
        }

        enumer.Dispose();
    }

    void SetList() {
        SetListItem();

        // Row objects are created only while the pool holds fewer than eight; later calls just
        // re-sort the data and let the wrap content refill the existing rows. Slots beyond the
        // member count are created hidden.
        if (prefabPool.Count < 8) {
            for (int i = 0; i < 8; ++i) {
                if (nowItems.Count > i) {
                    AllcateIcon(nowItems[i], i);
                }
                else {
                    AllcateIcon(null, i);
                }
            }
        }
    }

    List<Join> nowItems;
    /// <summary>
    /// Rebuilds nowItems from the guild's join list on every call, reusing the same list object.
    /// </summary>
    void SetListItem() {
        if (nowItems == null) {
            nowItems = new List<Join>();
        }
        else {
            nowItems.Clear();
        }

        // 길드 정보
        var list = Global.Data.Guild.Data.joins.GetEnumerator();
        while (list.MoveNext()) {            
            nowItems.Add(list.Current);
        }

        list.Dispose();

        // Orders members by descending GUILD_CANDY3 total (held plus accumulated), then
        // GUILD_CANDY2, then GUILD_CANDY1; negating CompareTo gives the descending order. Example:
        // GUILD_CANDY3 totals 5 and 3 compare as 1, negated to -1, so the member with 5 comes
        // first.
        nowItems.Sort((x, y) => {
            int num;
            num = 0;

            int candy1, candy2;
            candy1 = GetSumAccumCandy(x, ASSET.GUILD_CANDY3);
            candy2 = GetSumAccumCandy(y, ASSET.GUILD_CANDY3);
            num = -1 * candy1.CompareTo(candy2);

            if (num != 0) {
                return num;
            }

            candy1 = GetSumAccumCandy(x, ASSET.GUILD_CANDY2);
            candy2 = GetSumAccumCandy(y, ASSET.GUILD_CANDY2);
            num = -1 * candy1.CompareTo(candy2);

            if (num != 0) {
                return num;
            }

            candy1 = GetSumAccumCandy(x, ASSET.GUILD_CANDY1);
            candy2 = GetSumAccumCandy(y, ASSET.GUILD_CANDY1);
            num = -1 * candy1.CompareTo(candy2);

            return num;
        });

        // The callback is set before SortList so the wrap content fills rows from the freshly
        // sorted list.
        wrap.onInitializeItem = OnInitializeItem;
        SortList();
    }

    /// <summary>
    /// Missing candy or accum entries for the kind are written in as 0 before adding, so calling
    /// this changes the member's maps.
    /// </summary>
    int GetSumAccumCandy(Join join, ASSET type) {
        if (!join.candy.ContainsKey((int)type)) {
            join.candy[(int)type] = 0;
        }
        if (!join.accum.ContainsKey((int)type)) {
            join.accum[(int)type] = 0;
        }

        return join.candy[(int)type] + join.accum[(int)type];
    }

    void AllcateIcon(Join item, int num) {
        // Each call loads a new instance and parents it under the grid; num is passed on as the
        // row's position.
        GameObject go = Global.Manager.Resource.LoadUiResource("UI/Guild/GuildPanelItem", true);
        Global.Manager.UI.Util.SetChild(grid, go, -1);
        if (item != null) {
            GuildPanelItem panel = go.GetComponent<GuildPanelItem>();
            panel.Init(item, GuildPanelItem.CANDY_TYPE.ACCUM, num);
            go.SetActive(true);
        }
        else {
            go.SetActive(false);
        }

        prefabPool.Add(go);
    }

    /// <summary>
    /// Called by the wrap content when a pooled row moves into a new slot. realIndex is taken as
    /// its absolute value to pick the member, and rows past the end of nowItems are hidden.
    /// </summary>
    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex) {
        if (nowItems.Count > realIndex) {
            Join item = nowItems[Mathf.Abs(realIndex)];
            GuildPanelItem icon = go.GetComponent<GuildPanelItem>();
            icon.Init(item, GuildPanelItem.CANDY_TYPE.ACCUM, Mathf.Abs(realIndex));

            // The row object is renamed to the member's nickname.
            go.name = item.nick + "";
            go.SetActive(true);
        }
        else {
            go.SetActive(false);
        }
    }

    private void SortList() {
        // Sets the scroll range to the member count, then re-lays out the visible rows.
        wrap.SetMinMaxIndex(nowItems.Count);
        wrap.ResetClipping();
        wrap.SortBasedOnScrollMovement();
    }

    /// <summary>
    /// Tabs of the panel; SetPanel, SetTitle and SetTapBtn each switch on these three values.
    /// </summary>
    public enum TYPE {
        CANDY_FIND_INFO,
        BOX_INFO,
        CANDY_RANK,
    }
}
