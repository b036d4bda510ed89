/*
 * Drives a ranking panel that switches between world rankings, group rankings, a pending-reward
 * record and a help view, each drawn in its own content group with a recycled scrolling list. On
 * its first run Init stores the button and title nodes by name and wires the click handlers, then
 * picks the starting mode from data[0]. Mode tabs call ClickRankTypeList and list labels call
 * ClickSelectList, and both end in SetData. SetData hides every content group and runs the list
 * method for nowType. That method asks Global.Data.Ranking for the top rankers and draws at once,
 * or shows a connecting panel and lets a callback draw later. nowType and showRankType are the
 * state that every handler reads, so they must be set before SetData runs.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using App.UI;
using App.Net;
using Table.Sheet;
using Core.Utils;
using System.Linq;
using Core.BigInt;

/// <summary>
/// Relies on TSBasePanel for mainPanel, the root that several methods search for children by name.
/// The base Init runs first inside this class's Init.
/// </summary>
public class RankInfoPanel : TSBasePanel
{
    /// <summary>
    /// The selected ranking list; SetData, RankSelectMark, SetRankSelecter and the group methods
    /// all branch on it. It starts as NONE, which has no typeTxt entry, so SetRankSelecter would
    /// throw KeyNotFoundException if it ran before a real type was set.
    /// </summary>
    private TYPE nowType = TYPE.NONE;
    /// <summary>
    /// The mode the panel is in. SetData treats HELP as "list the reward table for nowType" and
    /// skips the popup reset for MYRECORD. ClickSwapBtn uses it to pick which selector popup to
    /// toggle.
    /// </summary>
    private SHOWRANKTYPE showRankType; 

    /// <summary>
    /// Pending reward entries from the last GetRankRewardInfo reply. The list is created on the
    /// first Init, then cleared and refilled by AckRankRewardInfo, and read by the reward-wait
    /// allocation and wrap callback.
    /// </summary>
    private List<GetRankRewardInfo.Ack.RankingGroup> rewardWaitList;
    /// <summary>
    /// Maps each list type to the text-table key used on its selector button and in the selector
    /// caption. The group types reuse the keys of their world counterparts, so the same caption
    /// appears in both modes. NONE has no entry.
    /// </summary>
    private Dictionary<TYPE, string> typeTxt = new Dictionary<TYPE, string>()
    {
        {TYPE.USER_CANDY, "UI_RANKING_29"},
        {TYPE.GUILD_CANDY, "UI_RANKING_03"},
        {TYPE.USER_STAGE,"UI_RANKING_22"},
        {TYPE.WEAPON_SCORE,"UI_RANKING_15"},
        {TYPE.CHARACTER_SCORE,"UI_RANKING_16"},
        {TYPE.GROUP_USER_STAGE,"UI_RANKING_22"},
        {TYPE.GROUP_WEAPON_SCORE,"UI_RANKING_15"},
        {TYPE.GROUP_CHARACTER_SCORE,"UI_RANKING_16"},
        {TYPE.GROUP_KAMRA, "UI_RANKING_48"},
        {TYPE.REWARD_WAIT, "UI_RANKING_48"},
    };

    /// <summary>
    /// Scene references set in the inspector. btnGrp and titleGrp are scanned by name in Init. Each
    /// content group is shown on its own by SetData and scanned the first time its list method
    /// runs.
    /// </summary>
    public Transform btnGrp;
    public Transform titleGrp;
    public Transform contentUserCandyGrp;
    public Transform contentGuildCandyGrp;
    public Transform contentUserStageGrp;
    public Transform contentWeaponGrp;
    public Transform contentCharacterGrp;
    public Transform contentRewardGrp;
    public Transform contentRewardWaitGrp;
    public Transform contentHelprewardGrp;
    public UILabel titleLabel;
    public UILabel rankDescLabel;

    /// <summary>
    /// Name-to-node maps built from btnGrp and titleGrp. btnGrpNodes stays null until the first
    /// Init, which treats that as the signal to build both maps and wire events only once per panel
    /// instance.
    /// </summary>
    Dictionary<string, UnityNode> btnGrpNodes = null;
    Dictionary<string, UnityNode> titleGrpNodes = null;

    // selectList
    private bool isOpenRankSelectList = false;

    // User Candy

    private Dictionary<string, UnityNode> userCandyNodes = null;
    /// <summary>
    /// User candy list state: nine pooled row objects, the wrap component that recycles them, and
    /// the player's own rank from the last scan, where 0 means no row was found.
    /// </summary>
    private List<GameObject> userCandyPrefab = null;
    private EFUIWrapContent userCandyWrap;
    private int UserCandyScoreRank = 0;
    // Guild Candy
    private Dictionary<string, UnityNode> guildCandyNode = null;
    /// <summary>
    /// Guild candy list state, laid out like the user candy fields; the rank is the player's
    /// guild's position.
    /// </summary>
    private List<GameObject> guildCandyPrefab = null;
    private EFUIWrapContent guildCandyWrap;
    private int GuildCandyScoreRank = 0;

    // Weapon
    private Dictionary<string, UnityNode> weaponScoreNodes = null;
    /// <summary>
    /// Weapon score list state, laid out like the other world lists.
    /// </summary>
    private List<GameObject> weaponScorePrefab = null;
    private EFUIWrapContent weaponScoreWrap;
    private int weaponScoreRank = 0;

    // Character
    private Dictionary<string, UnityNode> characterScoreNodes = null;
    /// <summary>
    /// Character score list state, laid out like the other world lists.
    /// </summary>
    private List<GameObject> characterScorePrefab = null;
    private EFUIWrapContent characterScoreWrap;
    private int characterScoreRank = 0;

    // group
    private Dictionary<string, UnityNode> groupNodes = null;
    /// <summary>
    /// Shared state for all four group list types. A single pool and wrap serve whichever group
    /// type nowType names.
    /// </summary>
    private List<GameObject> groupPrefab = null;
    private EFUIWrapContent groupWrap;
    private int groupRank = 0;

    // Reward wait
    private Dictionary<string, UnityNode> rewardWaitNodes = null;
    /// <summary>
    /// Pending-reward list state. The pool is sized from rewardWaitList the first time it is drawn.
    /// </summary>
    private List<GameObject> rewardwaitPrefab = null;
    private EFUIWrapContent rewardwaitWrap;

    // Help Reward
    private Dictionary<string, UnityNode> helprewardNodes = null;
    /// <summary>
    /// Help reward list state. The rows come from the reward table, not from ranking data.
    /// </summary>
    private List<GameObject> helprewardPrefab = null;
    private EFUIWrapContent helprewardWrap;
    /// <summary>
    /// Reward rows for the help view. SetHelpRewardInifo rebuilds it for the chosen type each time
    /// the help list is shown.
    /// </summary>
    private List<Table.Sheet.Ranking_Reward.Item> listRankReward = null;

    // User Stage
    private Dictionary<string, UnityNode> userStageNodes = null;
    /// <summary>
    /// User stage list state, laid out like the other world lists.
    /// </summary>
    private List<GameObject> userStagePrefab = null;
    private EFUIWrapContent userStageWrap;
    private int userStageRank = 0;

    /// <summary>
    /// Runs every time the panel opens. The first call builds the node maps before SetEvent and
    /// SetLabel, because both index btnGrpNodes by name. Later calls reuse the maps, so handlers
    /// are never attached twice. data[0] must hold a boxed int: 0 opens the world mode on the stage
    /// list, and any other value opens the pending-reward record.
    /// </summary>
    public override void Init(App.Enum.UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);

        if (btnGrpNodes == null)
        {
            btnGrpNodes = Global.Manager.UI.Util.GetAllChild(btnGrp);
            titleGrpNodes = Global.Manager.UI.Util.GetAllChild(titleGrp);

            SetEvent();
            SetLabel();

            rewardWaitList = new List<GetRankRewardInfo.Ack.RankingGroup>();
        }

        // A null or empty data array throws here, and the unboxing cast throws unless the element
        // is an int.
        int type = (int)data[0];
        
        if (type == 0)
        {
            showRankType = SHOWRANKTYPE.WORLD;
            
            nowType = TYPE.USER_STAGE;
            // Shows the world tab, sets nowType back to USER_STAGE and runs SetData, which
            // requests and draws the stage list.
            ClickRankTypeList(SHOWRANKTYPE.WORLD);

            // Shows the ranking content and the mode tabs again. The help view hides them, and
            // nothing else in Init restores them.
            SetVisibleContent(true);
            SetVisibleRankTypeBtn(true);
        }
        else
        {
            showRankType = SHOWRANKTYPE.MYRECORD;
            
            nowType = TYPE.REWARD_WAIT;
            // MYRECORD sends a GetRankRewardInfo request, and the list fills only when
            // AckRankRewardInfo handles the reply. Content and tab visibility are not reset on
            // this path.
            ClickRankTypeList(showRankType);
        }

        // Closes both selector popups, the record bar and the help description so the panel opens
        // with no overlay. AckRankRewardInfo shows the record bar again once the reply is handled.
        isOpenRankSelectList = false;
        btnGrpNodes["GORankPoplist"].GameObject.SetActive(false);
        btnGrpNodes["GOGroupPoplist"].GameObject.SetActive(false);
        btnGrpNodes["GOMyRecordBar"].GameObject.SetActive(false);
        mainPanel.transform.Find("RankHelpDescGrp").transform.gameObject.SetActive(false);

        // Highlights the row for nowType in the selector popup; REWARD_WAIT lights none of them.
        RankSelectMark();

        // seanson reward suggestion
        ShowSeansonRankRewardNoti(Global.Data.User.GetRankSeasonRewardCount > 0 ? true : false);
        
        //그룹 랭킹 안보이게
        if(TableConst.Instance.GROUP_RANK_SHOW_CONTENT == 0)
        {
            // Runs after ClickRankTypeList and SetVisibleRankTypeBtn, so it overrides the tab,
            // help and back buttons that they just turned on.
            GroupRankContentShow(false);
        }
    }

    /// <summary>
    /// Central redraw. It refreshes the selector caption, hides every content group and the
    /// description label, then shows the one group that fits the current mode and type. Each list
    /// method it calls may finish later through its ranking callback, so the drawn rows can arrive
    /// after this returns.
    /// </summary>
    void SetData()
    {
        SetRankSelecter();

        contentUserCandyGrp.gameObject.SetActive(false);
        contentGuildCandyGrp.gameObject.SetActive(false);
        contentUserStageGrp.gameObject.SetActive(false);
        contentWeaponGrp.gameObject.SetActive(false);
        contentCharacterGrp.gameObject.SetActive(false);
        contentRewardGrp.gameObject.SetActive(false);
        contentRewardWaitGrp.gameObject.SetActive(false);
        contentHelprewardGrp.gameObject.SetActive(false);
        rankDescLabel.gameObject.SetActive(false);

        // Outside MYRECORD this closes the selector popups, restores the selector button and hides
        // the record bar. MYRECORD is skipped because AckRankRewardInfo hides the selector and
        // shows the record bar for that mode.
        if (showRankType != SHOWRANKTYPE.MYRECORD)
        {
            ClickSwapBtn(null);
        }

        // In help mode the type only chooses which reward table to list; no ranking data is
        // requested.
        if (showRankType == SHOWRANKTYPE.HELP)
        {
            contentHelprewardGrp.gameObject.SetActive(true);
            SetHelpRewardList(nowType);
        }
        else
        {
            switch (nowType)
            {
                case TYPE.USER_CANDY:
                    {
                        contentUserCandyGrp.gameObject.SetActive(true);
                        SetUserCandykList();
                        titleLabel.text = Global.Manager.UI.Util.UIText("UI_RANKING_37");
                        // The candy lists turn the description label back on after the hide above.
                        // The guild variant adds a second text line under the same first line.
                        rankDescLabel.gameObject.SetActive(true);
                        rankDescLabel.text = Global.Manager.UI.Util.UIText("UI_RANKING_31");
                    }
                    break;
                case TYPE.GUILD_CANDY:
                    {
                        contentGuildCandyGrp.gameObject.SetActive(true);
                        SetGuildCandyList();
                        titleLabel.text = Global.Manager.UI.Util.UIText("UI_RANKING_37");
                        rankDescLabel.gameObject.SetActive(true);
                        rankDescLabel.text = Global.Manager.UI.Util.UIText("UI_RANKING_31") + "\n" + Global.Manager.UI.Util.UIText("UI_RANKING_36");
                    }
                    break;
                case TYPE.USER_STAGE:
                    {
                        contentUserStageGrp.gameObject.SetActive(true);
                        SetUserStageList();
                        titleLabel.text = Global.Manager.UI.Util.UIText("UI_RANKING_37");
                    }
                    break;
                case TYPE.WEAPON_SCORE:
                    {
                        contentWeaponGrp.gameObject.SetActive(true);
                        SetWeaponScoreList();
                        titleLabel.text = Global.Manager.UI.Util.UIText("UI_RANKING_37");
                    }
                    break;
                case TYPE.CHARACTER_SCORE:
                    {
                        contentCharacterGrp.gameObject.SetActive(true);
                        SetCharacterScoreList();
                        titleLabel.text = Global.Manager.UI.Util.UIText("UI_RANKING_37");
                    }
                    break;
                // All four group types share one content group and one list. SetGroupList branches
                // on nowType to request the matching data.
                case TYPE.GROUP_USER_STAGE:
                case TYPE.GROUP_WEAPON_SCORE:
                case TYPE.GROUP_CHARACTER_SCORE:
                case TYPE.GROUP_KAMRA:
                    {
                        titleLabel.text = Global.Manager.UI.Util.UIText("UI_RANKING_38");
                        contentRewardGrp.gameObject.SetActive(true);
                        // group content
                        SetGroupList();
                    }
                    break;
                // The list itself is drawn by AckRankRewardInfo after the reply. The description
                // gets text here, but the label stays hidden from the reset at the top.
                case TYPE.REWARD_WAIT:
                    {
                        contentRewardWaitGrp.gameObject.SetActive(true);
                        titleLabel.text = Global.Manager.UI.Util.UIText("UI_RANKING_49");
                        rankDescLabel.text = Global.Manager.UI.Util.UIText("UI_RANKING_51");
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Wires every button through its node name, so each name must exist under btnGrp or the
    /// dictionary lookup throws. Help and Back share ClickHelp, and the two description tabs share
    /// ClickHelpDesc. Those handlers branch on the clicked object's name, so renaming those
    /// GameObjects changes what a click does.
    /// </summary>
    void SetEvent()
    {
        // main panel
        UIEventListener.Get(btnGrpNodes["GOCloseBtn"].GameObject).onClick = ClickCloseBtn;
        UIEventListener.Get(btnGrpNodes["GORankSeleteBtn"].GameObject).onClick = ClickSwapBtn;
        UIEventListener.Get(btnGrpNodes["GOHelpBtn"].GameObject).onClick = ClickHelp;
        UIEventListener.Get(btnGrpNodes["GOBackBtn"].GameObject).onClick = ClickHelp;

        // select List
        UIEventListener.Get(btnGrpNodes["GODisableWorldBtn"].GameObject).onClick = delegate (GameObject go) { ClickRankTypeList(SHOWRANKTYPE.WORLD); };
        // The "Disable" tab buttons are the clickable tabs for the modes not currently selected.
        // ClickRankTypeList shows them for the two modes other than the active one.
        UIEventListener.Get(btnGrpNodes["GODisableGroupBtn"].GameObject).onClick = delegate (GameObject go) { ClickRankTypeList(SHOWRANKTYPE.GROUP); };
        UIEventListener.Get(btnGrpNodes["GODisableRecordBtn"].GameObject).onClick = delegate (GameObject go) { ClickRankTypeList(SHOWRANKTYPE.MYRECORD); };
        UIEventListener.Get(btnGrpNodes["GODisableRankDescBtn"].GameObject).onClick = ClickHelpDesc;
        UIEventListener.Get(btnGrpNodes["GODisableRewardBtn"].GameObject).onClick = ClickHelpDesc;

        // Each label in the selector popups selects its list type. The group labels feed GROUP_
        // types, which SetData routes to the shared group list.
        UIEventListener.Get(btnGrpNodes["LBUserRank"].GameObject).onClick = delegate (GameObject go) { ClickSelectList(TYPE.USER_CANDY); };
        UIEventListener.Get(btnGrpNodes["LBGuildRank"].GameObject).onClick = delegate (GameObject go) { ClickSelectList(TYPE.GUILD_CANDY); };
        UIEventListener.Get(btnGrpNodes["LBStageRank"].GameObject).onClick = delegate (GameObject go) { ClickSelectList(TYPE.USER_STAGE); };
        UIEventListener.Get(btnGrpNodes["LBWeaponRank"].GameObject).onClick = delegate (GameObject go) { ClickSelectList(TYPE.WEAPON_SCORE); };
        UIEventListener.Get(btnGrpNodes["LBCharacterRank"].GameObject).onClick = delegate (GameObject go) { ClickSelectList(TYPE.CHARACTER_SCORE); };
        UIEventListener.Get(btnGrpNodes["LBGroupStageRank"].GameObject).onClick = delegate (GameObject go) { ClickSelectList(TYPE.GROUP_USER_STAGE); };
        UIEventListener.Get(btnGrpNodes["LBGroupWeaponRank"].GameObject).onClick = delegate (GameObject go) { ClickSelectList(TYPE.GROUP_WEAPON_SCORE); };
        UIEventListener.Get(btnGrpNodes["LBGroupCharacterRank"].GameObject).onClick = delegate (GameObject go) { ClickSelectList(TYPE.GROUP_CHARACTER_SCORE); };
        UIEventListener.Get(btnGrpNodes["LBGroupKarmaRank"].GameObject).onClick = delegate (GameObject go) { ClickSelectList(TYPE.GROUP_KAMRA); };
    }

    /// <summary>
    /// Fills the selector popup labels from typeTxt through the UI text lookup. The group labels
    /// read the world types' keys, which typeTxt maps to the same strings as the matching group
    /// entries.
    /// </summary>
    void SetLabel()
    {
        btnGrpNodes["LBUserRank"].Label.text = Global.Manager.UI.Util.UIText(typeTxt[TYPE.USER_CANDY]);
        btnGrpNodes["LBGuildRank"].Label.text = Global.Manager.UI.Util.UIText(typeTxt[TYPE.GUILD_CANDY]);
        btnGrpNodes["LBStageRank"].Label.text = Global.Manager.UI.Util.UIText(typeTxt[TYPE.USER_STAGE]);
        btnGrpNodes["LBWeaponRank"].Label.text = Global.Manager.UI.Util.UIText(typeTxt[TYPE.WEAPON_SCORE]);
        btnGrpNodes["LBCharacterRank"].Label.text = Global.Manager.UI.Util.UIText(typeTxt[TYPE.CHARACTER_SCORE]);
        btnGrpNodes["LBGroupStageRank"].Label.text = Global.Manager.UI.Util.UIText(typeTxt[TYPE.USER_STAGE]);
        btnGrpNodes["LBGroupWeaponRank"].Label.text = Global.Manager.UI.Util.UIText(typeTxt[TYPE.WEAPON_SCORE]);
        btnGrpNodes["LBGroupCharacterRank"].Label.text = Global.Manager.UI.Util.UIText(typeTxt[TYPE.CHARACTER_SCORE]);
        btnGrpNodes["LBGroupKarmaRank"].Label.text = Global.Manager.UI.Util.UIText(typeTxt[TYPE.GROUP_KAMRA]);
    }

    // Btn Event

    private void ClickSwapBtn(GameObject go)
    {
        // A null go is the programmatic close used by SetData and ClickHelpDesc: both popups hide
        // and the open flag resets. A real click toggles only the popup that matches the mode.
        // WORLD uses the rank popup, and GROUP and HELP share the group popup. MYRECORD matches
        // neither, so root stays null and the click changes nothing beyond the two header lines
        // below.
        UITweener ShowList = null;
        GameObject root = null;

        switch(showRankType)
        {
            case SHOWRANKTYPE.WORLD:
                    ShowList = btnGrpNodes["GORankPoplist"].GameObject.GetComponent<UITweener>();
                    root = btnGrpNodes["GORankPoplist"].GameObject;
                break;
            case SHOWRANKTYPE.GROUP:
            case SHOWRANKTYPE.HELP:
                    ShowList = btnGrpNodes["GOGroupPoplist"].GameObject.GetComponent<UITweener>();
                    root = btnGrpNodes["GOGroupPoplist"].GameObject;
                break;
        }
        
        // Every call hides the record bar and shows the selector button, which switches the header
        // back from the pending-reward layout.
        btnGrpNodes["GOMyRecordBar"].GameObject.SetActive(false);
        btnGrpNodes["GORankSeleteBtn"].GameObject.SetActive(true);

        if (null == go)
        {
            btnGrpNodes["GORankPoplist"].GameObject.SetActive(false);
            btnGrpNodes["GOGroupPoplist"].GameObject.SetActive(false);
            isOpenRankSelectList = false;
        }
        else
        {
            if (null != root)
            {
                if (true == isOpenRankSelectList)
                {
                    root.SetActive(false);
                    isOpenRankSelectList = false;
                }
                else
                {
                    // On opening, this refreshes the highlight and replays the tween from its
                    // start, so the popup animates in every time instead of resuming a finished
                    // tween.
                    root.SetActive(true);
                    RankSelectMark();
                    isOpenRankSelectList = true;

                    ShowList.ResetToBeginning();
                    ShowList.PlayForward();
                }
            }
        }
    }

    /// <summary>
    /// Help enters HELP mode: the content and mode tabs hide and the description tab of the help
    /// view turns on. Back restores them and returns to the world stage list through
    /// ClickRankTypeList. Entering help does not call SetData; a reward table appears only after
    /// the reward tab is chosen in ClickHelpDesc.
    /// </summary>
    private void ClickHelp(GameObject go)
    {
        switch(go.name)
        {
            case "GOHelpBtn":
                btnGrpNodes["GOHelpBtn"].GameObject.SetActive(false);
                btnGrpNodes["GOBackBtn"].GameObject.SetActive(true);
                showRankType = SHOWRANKTYPE.HELP;

                SetVisibleContent(false);
                SetVisibleRankTypeBtn(false);
                SetActiveHelpRankBtn(true);

                break;
            case "GOBackBtn":
                btnGrpNodes["GOHelpBtn"].GameObject.SetActive(true);
                btnGrpNodes["GOBackBtn"].GameObject.SetActive(false);

                SetVisibleContent(true);
                SetVisibleRankTypeBtn(true);
                SetActiveHelpRankBtn(false);

                ClickRankTypeList(SHOWRANKTYPE.WORLD);
                break;
        }
    }

    /// <summary>
    /// Finds children of mainPanel by name on every call. A missing name makes Find return null,
    /// and the SetActive call on it then throws.
    /// </summary>
    void SetVisibleContent(bool bVisible)
    {
        mainPanel.transform.Find("ContentGrp").gameObject.SetActive(bVisible);
        mainPanel.transform.Find("RankDescLabel").gameObject.SetActive(bVisible);
        mainPanel.transform.Find("BtnGrp").transform.Find("Panel_BtnRank").gameObject.SetActive(bVisible);
    }

    /// <summary>
    /// Shows either the mode tabs or the help header, never both. True shows RankTypeBtn and the
    /// Help button; false shows HelpBtn and the Back button.
    /// </summary>
    void SetVisibleRankTypeBtn(bool bVisible)
    {
        mainPanel.transform.Find("BtnGrp").transform.Find("RankTypeBtn").gameObject.SetActive(bVisible);
        mainPanel.transform.Find("BtnGrp").transform.Find("HelpBtn").gameObject.SetActive(!bVisible);

        btnGrpNodes["GOHelpBtn"].GameObject.SetActive(bVisible);
        btnGrpNodes["GOBackBtn"].GameObject.SetActive(!bVisible);
    }

    /// <summary>
    /// Closes both popups before redrawing so the new list appears without an overlay.
    /// ChangeRankType ends in SetData, which in HELP mode swaps the help reward table instead of a
    /// ranking list.
    /// </summary>
    private void ClickSelectList(TYPE selectType)
    {
        btnGrpNodes["GORankPoplist"].GameObject.SetActive(false);
        btnGrpNodes["GOGroupPoplist"].GameObject.SetActive(false);
        isOpenRankSelectList = false;

        nowType = selectType;

        ChangeRankType();
    }

    /// <summary>
    /// Shows the active tab for the chosen mode and the clickable tabs for the other two, sets that
    /// mode's default list type and redraws. WORLD starts on USER_STAGE and GROUP on
    /// GROUP_USER_STAGE. HELP has no case, so no tab is shown and nowType and showRankType keep
    /// their values when SetData runs.
    /// </summary>
    private void ClickRankTypeList(SHOWRANKTYPE type)
    {
        btnGrpNodes["GOWorldBtn"].GameObject.SetActive(false);
        btnGrpNodes["GOGroupBtn"].GameObject.SetActive(false);
        btnGrpNodes["GORecordBtn"].GameObject.SetActive(false);

        btnGrpNodes["GODisableGroupBtn"].GameObject.SetActive(false);
        btnGrpNodes["GODisableRecordBtn"].GameObject.SetActive(false);
        btnGrpNodes["GODisableWorldBtn"].GameObject.SetActive(false);

        switch(type)
        {
            case SHOWRANKTYPE.WORLD:
                btnGrpNodes["GOWorldBtn"].GameObject.SetActive(true);
                btnGrpNodes["GODisableGroupBtn"].GameObject.SetActive(true);
                btnGrpNodes["GODisableRecordBtn"].GameObject.SetActive(true);
                nowType = TYPE.USER_STAGE;
                showRankType = SHOWRANKTYPE.WORLD;
                break;

            case SHOWRANKTYPE.GROUP:
                btnGrpNodes["GOGroupBtn"].GameObject.SetActive(true);
                btnGrpNodes["GODisableWorldBtn"].GameObject.SetActive(true);
                btnGrpNodes["GODisableRecordBtn"].GameObject.SetActive(true);
                nowType = TYPE.GROUP_USER_STAGE;
                showRankType = SHOWRANKTYPE.GROUP;
                break;
            
            case SHOWRANKTYPE.MYRECORD:
                btnGrpNodes["GORecordBtn"].GameObject.SetActive(true);
                btnGrpNodes["GODisableGroupBtn"].GameObject.SetActive(true);
                btnGrpNodes["GODisableWorldBtn"].GameObject.SetActive(true);

                // The reply goes to AckRankRewardInfo, which refills rewardWaitList and redraws
                // with the MYRECORD state set just below.
                ApiTrans.Inst.Push(new GetRankRewardInfo.Req(), AckRankRewardInfo);

                nowType = TYPE.REWARD_WAIT;
                showRankType = SHOWRANKTYPE.MYRECORD;
                break;                
        }

        SetData();
    }

    /// <summary>
    /// Switches between the two tabs of the help view by the clicked object's name. The reward tab
    /// shows the content area and the selector, sets the type to GROUP_USER_STAGE and redraws.
    /// Because showRankType is still HELP, SetData lists that type's reward table. The description
    /// tab hides the content, the selector and the group popup.
    /// </summary>
    void ClickHelpDesc(GameObject go)
    {
        switch (go.name)
        {
            case "GODisableRewardBtn":
                {
                    SetActiveHelpRankBtn(false);

                    SetVisibleContent(true);
                    mainPanel.transform.Find("BtnGrp").transform.Find("Panel_BtnRank").gameObject.SetActive(true);
                    btnGrpNodes["GORankSeleteBtn"].GameObject.SetActive(true);

                    // Help rewards default to the group stage table. The selector then opens the
                    // group popup, because ClickSwapBtn maps HELP to it.
                    nowType = TYPE.GROUP_USER_STAGE;
                    ClickSwapBtn(null);

                    SetData();
                    RankSelectMark();
                }
                break;
            case "GODisableRankDescBtn":
                {
                    SetActiveHelpRankBtn(true);

                    SetVisibleContent(false);

                    mainPanel.transform.Find("BtnGrp").transform.Find("Panel_BtnRank").gameObject.SetActive(false);
                    btnGrpNodes["GORankSeleteBtn"].GameObject.SetActive(false);
                    btnGrpNodes["GOGroupPoplist"].GameObject.SetActive(false);
                }
                break;
        }        
    }

    /// <summary>
    /// True selects the description tab: its active button, the reward tab's clickable button and
    /// the description group show. False shows the opposite pair of buttons and hides the
    /// description group.
    /// </summary>
    void SetActiveHelpRankBtn(bool bIsActive)
    {
        btnGrpNodes["GORankDescBtn"].GameObject.SetActive(bIsActive);
        btnGrpNodes["GODisableRankDescBtn"].GameObject.SetActive(!bIsActive);
        btnGrpNodes["GORewardBtn"].GameObject.SetActive(!bIsActive);
        btnGrpNodes["GODisableRewardBtn"].GameObject.SetActive(bIsActive);

        mainPanel.transform.Find("RankHelpDescGrp").transform.gameObject.SetActive(bIsActive);
    }

    /// <summary>
    /// Clears all nine highlight sprites, then lights the one for nowType. NONE and REWARD_WAIT
    /// leave them all off.
    /// </summary>
    private void RankSelectMark()
    {
        // Reset
        btnGrpNodes["SPUserBGSelect"].GameObject.SetActive(false);
        btnGrpNodes["SPGuildBGSelect"].GameObject.SetActive(false);
        btnGrpNodes["SPStageBGSelect"].GameObject.SetActive(false);
        btnGrpNodes["SPWeaponBGSelect"].GameObject.SetActive(false);
        btnGrpNodes["SPCharacterBGSelect"].GameObject.SetActive(false);
        btnGrpNodes["SPGroupStageBGSelect"].GameObject.SetActive(false);
        btnGrpNodes["SPGroupWeaponBGSelect"].GameObject.SetActive(false);
        btnGrpNodes["SPGroupCharacterBGSelect"].GameObject.SetActive(false);
        btnGrpNodes["SPGroupKarmaBGSelect"].GameObject.SetActive(false);

        switch (nowType)
        {
            case TYPE.USER_CANDY:
                btnGrpNodes["SPUserBGSelect"].GameObject.SetActive(true);
                break;
            case TYPE.GUILD_CANDY:
                btnGrpNodes["SPGuildBGSelect"].GameObject.SetActive(true);
                break;
            case TYPE.USER_STAGE:
                btnGrpNodes["SPStageBGSelect"].GameObject.SetActive(true);
                break;
            case TYPE.WEAPON_SCORE:
                btnGrpNodes["SPWeaponBGSelect"].GameObject.SetActive(true);
                break;
            case TYPE.CHARACTER_SCORE:
                btnGrpNodes["SPCharacterBGSelect"].GameObject.SetActive(true);
                break;
            case TYPE.GROUP_USER_STAGE:
                btnGrpNodes["SPGroupStageBGSelect"].GameObject.SetActive(true);
                break;
            case TYPE.GROUP_WEAPON_SCORE:
                btnGrpNodes["SPGroupWeaponBGSelect"].GameObject.SetActive(true);
                break;
            case TYPE.GROUP_CHARACTER_SCORE:
                btnGrpNodes["SPGroupCharacterBGSelect"].GameObject.SetActive(true);
                break;
            case TYPE.GROUP_KAMRA:
                btnGrpNodes["SPGroupKarmaBGSelect"].GameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Updates the selector caption from typeTxt. REWARD_WAIT keeps the previous caption because
    /// AckRankRewardInfo hides the selector in that mode.
    /// </summary>
    private void SetRankSelecter()
    {
        if (nowType != TYPE.REWARD_WAIT)
        {
            string NAME = Global.Manager.UI.Util.UIText(typeTxt[nowType]);
            btnGrpNodes["LBRankSelecteName"].Label.text = NAME;
        }
    }

    /// <summary>
    /// Public entry that redraws for the current nowType. Callers set nowType first, as
    /// ClickSelectList does.
    /// </summary>
    public void ChangeRankType()
    {
        string NAME = btnGrpNodes["LBRankSelecteName"].Label.text;
        SetData();
    }

    /// <summary>
    /// Shows how long until the ranking data refreshes. remainMin is the refresh interval and
    /// refreshTime the last refresh for refreshType; their sum is the next refresh. An interval of
    /// 0 hides the description label instead.
    /// </summary>
    public void SetRefreshTimeCheck(int refreshType)
    {
        int remainMin = Global.Data.Ranking.GetRefrshMaxMin();
        DateTime refreshTime = Global.Data.Ranking.GetRefrshTime((App.Data.Ranking.TYPE)refreshType);
        
        DateTime serverTime = Global.Utils.GlobalTime;

        DateTime remainTime = refreshTime.AddMinutes(remainMin);

        int reaminValue = 0;

        // Example: an interval of 30 with the last refresh at 10:00 gives a next refresh at 10:30.
        // At server time 10:12 this shows 18 minutes. At 10:29:40 the Minutes part of the gap is
        // 0, which is raised to 1. Once 10:30 has passed, the full 30 is shown.
        if (serverTime < remainTime)
        {
            reaminValue = (remainTime - serverTime).Minutes;
            if (reaminValue == 0)
                reaminValue = 1;
        }
        else
        {
            reaminValue = remainMin;
        }

        if (remainMin == 0)
        {
            rankDescLabel.gameObject.SetActive(false);
        }
        else
        {
            rankDescLabel.gameObject.SetActive(true);
            
            // Reads the format string straight from the UI text table, and a missing key throws.
            // Argument 0 is the interval and argument 1 the remaining minutes.
            rankDescLabel.text = string.Format(Table.Manager.Inst.Data.pUIText.Items["UI_RANKING_35"].Text, remainMin, reaminValue);
        }
    }

    // rank wait result
    public void AckRankRewardInfo(string result, string reply, ReqBase req)
    {
        // Reply handler for GetRankRewardInfo. Only a "success" result is processed; any other
        // result is dropped with no message. Any exception raised inside, including a decode
        // failure, is logged and leaves the list as far as it had been cleared or filled.
        try
        {
            if (result == "success")
            {
                ApiTrans.Inst.IfErrorThrowException(result);

                // Clears the list before decoding so entries from an earlier reply never mix with
                // the new ones.
                rewardWaitList.Clear();

                GetRankRewardInfo.Ack ack = NJson.Decode<GetRankRewardInfo.Ack>(reply);

                // Entries are added in the dictionary's enumeration order and not sorted here, so
                // the list shows them in that order.
                foreach (KeyValuePair<string, GetRankRewardInfo.Ack.RankingGroup> entry in ack.rankreward)
                {
                    rewardWaitList.Add(entry.Value);
                }

                // SetData draws the REWARD_WAIT layout first, then the list is filled and the
                // header switches to the record bar. The selector and both popups hide because
                // this mode has no type to choose.
                SetData();
                SetRewardWaitList();
                btnGrpNodes["GORankSeleteBtn"].GameObject.SetActive(false);
                btnGrpNodes["GORankPoplist"].GameObject.SetActive(false);
                btnGrpNodes["GOGroupPoplist"].GameObject.SetActive(false);
                btnGrpNodes["GOMyRecordBar"].GameObject.SetActive(true);
            }
        }
        catch (Exception e)
        {
            AppLogger.OnException(e);
        }
    }

    public void ShowSeansonRankRewardNoti(bool bIsShow)
    {
        btnGrpNodes["SPRewardNoti"].transform.gameObject.SetActive(bIsShow);
    }

    /// <summary>
    /// Turns the group tab, record tab, help and back buttons on or off together. With false, the
    /// panel offers only the world rankings.
    /// </summary>
    private void GroupRankContentShow(bool bIsShow)
    {
        btnGrpNodes["GOBackBtn"].GameObject.SetActive(bIsShow);
        btnGrpNodes["GODisableGroupBtn"].GameObject.SetActive(bIsShow);
        btnGrpNodes["GODisableRecordBtn"].GameObject.SetActive(bIsShow);
        btnGrpNodes["GOHelpBtn"].GameObject.SetActive(bIsShow);
        btnGrpNodes["GORecordBtn"].GameObject.SetActive(bIsShow);
        btnGrpNodes["GOGroupBtn"].GameObject.SetActive(bIsShow);
    }

    #region USER CANDY

    /// <summary>
    /// Shared pattern for every ranking list. It builds the node map and hooks the wrap callback
    /// once, sets the column title, and hides the grid and own-rank row. It then asks
    /// Global.Data.Ranking for the top rankers. A null return is treated as "data not ready": the
    /// connecting panel shows and OnRankUserCandyList finishes the draw. Otherwise the list draws
    /// at once.
    /// </summary>
    void SetUserCandykList()
    {
        if (userCandyNodes == null)
        {
            userCandyNodes = Global.Manager.UI.Util.GetAllChild(contentUserCandyGrp);
            userCandyWrap = userCandyNodes["GOItemGrid"].transform.GetComponent<EFUIWrapContent>();
            userCandyWrap.onInitializeItem = UserCandyOnInitializeItem;
        }

        titleGrpNodes["LBContentTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_RANKING_30");
        userCandyNodes["GOItemGrid"].GameObject.SetActive(false);
        userCandyNodes["GOMyRank"].GameObject.SetActive(false);

        if (Global.Data.Ranking.GetUserCandyTopRanker(OnRankUserCandyList) == null)
        {
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.SMALL_CONNECTING_PANEL);
            return;
        }

        SetUserCandyScoreRank();
    }

    /// <summary>
    /// Callback for the candy request. It always dismisses the connecting panel first. On error it
    /// shows a popup whose title comes from UI_ETC_140 and whose body is the exception message
    /// passed through UIText as a key; otherwise it draws the list.
    /// </summary>
    private void OnRankUserCandyList(Exception ex, object ack)
    {
        GameObject panel = Global.Manager.UI.Panel.LoadPanel(App.Enum.UI_PANEL.SMALL_CONNECTING_PANEL);
        panel.GetComponent<SubBasePanel>().EndPanel();

        if (ex != null)
        {
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[] {
                Global.Manager.UI.Util.UIText("UI_ETC_140"),
                Global.Manager.UI.Util.UIText(ex.Message),
            });

            return;
        }

        SetUserCandyScoreRank();
    }

    /// <summary>
    /// Draws the list, then finds the player's row by nickname. The loop does not stop at a match,
    /// so the last row with that nickname wins. UserCandyScoreRank is not reset first, so it keeps
    /// its earlier value when no row matches.
    /// </summary>
    private void SetUserCandyScoreRank()
    {
        userCandyNodes["GOItemGrid"].GameObject.SetActive(true);
        SetUserCandyInfoList();
        UserCandyList();

        // An empty nickname hides the own-rank row instead of searching the list.
        if (Global.Data.User.Nick == string.Empty)
        {
            userCandyNodes["GOMyRank"].GameObject.SetActive(false);
        }
        else
        {
            List<GetRank.UserCandyScoreAck.Summary> userCandyRankList = Global.Data.Ranking.newUserCandyRankList;
            for (int i = 0; i < userCandyRankList.Count; i++)
            {
                GetRank.UserCandyScoreAck.Summary data = userCandyRankList[i];
                if (data != null)
                {
                    if (data.nick == Global.Data.User.Nick)
                    {
                        UserCandyScoreRank = data.ranking;
                    }
                }
            }

            SetMyUserCandykData();
        }
    }

    /// <summary>
    /// Creates nine pooled rows under the grid, once per panel. The wrap component recycles them
    /// for any number of entries.
    /// </summary>
    private void SetUserCandyInfoList()
    {
        if (userCandyPrefab == null)
        {
            userCandyPrefab = new List<GameObject>();
            for(int i = 0; i < 9; ++i)
            {
                UserCandyAllocateIcon();
            }
        }
    }

    /// <summary>
    /// Sets the index range to the entry count, then resets clipping and re-sorts, so rows refill
    /// from the top through UserCandyOnInitializeItem.
    /// </summary>
    private void UserCandyList()
    {
        userCandyWrap.SetMinMaxIndex(Global.Data.Ranking.GetUserCandyScoreRankCount());
        userCandyWrap.ResetClipping();
        userCandyWrap.SortBasedOnScrollMovement();
    }

    /// <summary>
    /// Rows start inactive, and UserCandyOnInitializeItem activates them once they receive data.
    /// </summary>
    void UserCandyAllocateIcon()
    {
        GameObject go = Global.Manager.Resource.LoadUiResource("UI/Rank/UserCandyRankItem");
        Global.Manager.UI.Util.SetChild(userCandyNodes["GOItemGrid"].GameObject, go);
        go.SetActive(false);
        userCandyPrefab.Add(go);
    }

    /// <summary>
    /// Wrap callback for one recycled row. Rows past the entry count, or whose entry is null, are
    /// hidden. A negative realIndex passes the bound test and is read at its absolute value, so -2
    /// shows entry 2. The row object is renamed to the nickname.
    /// </summary>
    private void UserCandyOnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // 4. no data
        if (Global.Data.Ranking.GetUserCandyScoreRankCount() > realIndex)
        {
            //5. setdata
            GetRank.UserCandyScoreAck.Summary scoreRank = Global.Data.Ranking.GetUserCandyScoreRankInfoByIndex( Math.Abs(realIndex) );
            if (scoreRank != null)
            {
                UserCandyRankItem item = go.GetComponent<UserCandyRankItem>();
                item.Init(scoreRank);
                go.name = scoreRank.nick.ToString();
                go.SetActive(true);
            }
            else
            {
                go.SetActive(false);
                return;
            }
        }
        else
        {
            go.SetActive(false);
            return;
        }
    }

    /// <summary>
    /// Own-rank row, hidden when the rank is 0. Emblem indices are raised to at least 1 before the
    /// icon table lookup, so an emblem value of 0 reads entry 1, and a key missing from the table
    /// throws. Without a guild, the name shows "-" and the flag hides.
    /// </summary>
    void SetMyUserCandykData()
    {
        if (0 == UserCandyScoreRank)
        {
            userCandyNodes["GOMyRank"].GameObject.SetActive(false);
        }
        else
        {
            userCandyNodes["GOMyRank"].GameObject.SetActive(true);
            userCandyNodes["LBRanking"].Label.text = UserCandyScoreRank.ToString();

            if (Global.Data.Guild.Data != null)
            {
                Guild guild = Global.Data.Guild.Data;
                Dictionary<int, GuildIcon.Item> infoList = Table.Manager.Inst.Data.pGuildIcon.Items;

                userCandyNodes["GOFlagGrp"].GameObject.SetActive(true);

                userCandyNodes["LBGuildName"].Label.text = Global.Data.Guild.Data.name;
                userCandyNodes["GOFlagBg"].Sprite.color = Global.Manager.UI.Util.ConvertColorHex(infoList[Math.Max(1, guild.emblem.bg)].BG_Color);
                userCandyNodes["GOMark"].Sprite.color = Global.Manager.UI.Util.ConvertColorHex(infoList[Math.Max(1, guild.emblem.color)].Icon_Color);
                userCandyNodes["GOMark"].Sprite.spriteName = infoList[Math.Max(1, guild.emblem.mark)].Icon;
            }
            else
            {
                userCandyNodes["LBGuildName"].Label.text = "-";
                userCandyNodes["GOFlagGrp"].GameObject.SetActive(false);
            }

            // Candy counts stay 0 when no row matches. If the player's row names a different guild
            // than the current one, the own-rank row hides and the method returns before the name
            // and level are written.
            int candy1 = 0;
            int candy2 = 0;

            List<GetRank.UserCandyScoreAck.Summary> userCandyRankList = Global.Data.Ranking.newUserCandyRankList;
            for (int i = 0; i < userCandyRankList.Count; i++)
            {
                GetRank.UserCandyScoreAck.Summary data = userCandyRankList[i];
                if (data != null)
                {
                    if (data.nick == Global.Data.User.Nick)
                    {
                        if (Global.Data.Guild.Data != null && Global.Data.Guild.Data.name != data.guildName)
                        {
                            userCandyNodes["GOMyRank"].GameObject.SetActive(false);
                            return;
                        }

                        candy1 = data.Candy1;
                        candy2 = data.Candy2;
                    }
                }
            }
            userCandyNodes["LBCandy1"].Label.text = candy1.ToString();
            userCandyNodes["LBCandy2"].Label.text = candy2.ToString();

            userCandyNodes["LBName"].Label.text = Global.Data.User.Nick;
            userCandyNodes["LBLevel"].Label.text = Global.Data.User.PartyLv.ToString();
        }
    }
    #endregion

    #region GUILD CANDY

    /// <summary>
    /// Guild candy list, with the same fetch-or-wait flow as the user candy list and its own nodes,
    /// title key and callback.
    /// </summary>
    void SetGuildCandyList()
    {
        if (guildCandyNode == null)
        {
            guildCandyNode = Global.Manager.UI.Util.GetAllChild(contentGuildCandyGrp);
            guildCandyWrap = guildCandyNode["GOItemGrid"].transform.GetComponent<EFUIWrapContent>();
            guildCandyWrap.onInitializeItem = GuildCandyOnInitializeItem;
        }

        titleGrpNodes["LBContentTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_RANKING_33");
        guildCandyNode["GOItemGrid"].GameObject.SetActive(false);
        guildCandyNode["GOMyRank"].GameObject.SetActive(false);

        if (Global.Data.Ranking.GetGuildCandyTopRanker(OnRankGuildCandyList) == null)
        {
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.SMALL_CONNECTING_PANEL);
            return;
        }

        SetGuildCandyScoreRank();
    }

    /// <summary>
    /// Same dismiss-then-popup-or-draw handling as the user candy callback.
    /// </summary>
    private void OnRankGuildCandyList(Exception ex, object ack)
    {
        GameObject panel = Global.Manager.UI.Panel.LoadPanel(App.Enum.UI_PANEL.SMALL_CONNECTING_PANEL);
        panel.GetComponent<SubBasePanel>().EndPanel();

        if (ex != null)
        {
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[] {
                Global.Manager.UI.Util.UIText("UI_ETC_140"),
                Global.Manager.UI.Util.UIText(ex.Message),
            });

            return;
        }

        SetGuildCandyScoreRank();
    }

    /// <summary>
    /// Own-rank detection needs a non-empty GuildUUID. It then matches rows by guild name against
    /// Global.Data.Guild.Data, so that data is read whenever the UUID is set. The last matching row
    /// wins.
    /// </summary>
    private void SetGuildCandyScoreRank()
    {
        guildCandyNode["GOItemGrid"].GameObject.SetActive(true);
        SetGuildCandyInfoList();
        GuildCandySortList();

        if (Global.Data.User.GuildUUID== null || Global.Data.User.GuildUUID == string.Empty)
        {
            guildCandyNode["GOMyRank"].GameObject.SetActive(false);
        }
        else
        {            
            List<GetRank.GuildCandyScoreAck.Summary> guildCandyRankList = Global.Data.Ranking.newGuildCandyRankList;
            for (int i = 0; i < guildCandyRankList.Count; i++)
            {
                GetRank.GuildCandyScoreAck.Summary data = guildCandyRankList[i];
                if (data != null)
                {
                    if (data.guildName == Global.Data.Guild.Data.name)
                    {
                        GuildCandyScoreRank = data.ranking;
                    }
                }
            }

            SetMyGuildCandyData();
        }
    }

    private void SetGuildCandyInfoList()
    {
        if (guildCandyPrefab == null)
        {
            guildCandyPrefab = new List<GameObject>();
            for(int i = 0; i < 9; ++i)
            {
                GuildCandyAllocateIcon();
            }
        }
    }

    private void GuildCandySortList()
    {
        guildCandyWrap.SetMinMaxIndex(Global.Data.Ranking.GetGuildCandyScoreRankCount());
        guildCandyWrap.ResetClipping();
        guildCandyWrap.SortBasedOnScrollMovement();
    }

    /// <summary>
    /// Besides pooling the row, this wires its UIEventTrigger to GuildCandyRankItem.CallDetailInfo
    /// by method name through an EventDelegate. Renaming that method breaks the click without a
    /// compile error. Rows without a trigger skip the wiring.
    /// </summary>
    void GuildCandyAllocateIcon()
    {
        GameObject go = Global.Manager.Resource.LoadUiResource("UI/Rank/GuildCandyRankItem") as GameObject;
        Global.Manager.UI.Util.SetChild(guildCandyNode["GOItemGrid"].GameObject, go);
        go.SetActive(false);
        
        UIEventTrigger trigger = go.GetComponent<UIEventTrigger>();
        if (trigger != null)
        {
            EventDelegate onClick = new EventDelegate();
            onClick.Set(go.GetComponent<GuildCandyRankItem>(), "CallDetailInfo");
            trigger.onClick.Add(onClick);
        }
        guildCandyPrefab.Add(go);
    }

    /// <summary>
    /// Same recycled-row rules as the user candy callback; the row object is renamed to the guild
    /// name.
    /// </summary>
    private void GuildCandyOnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // 4. no data
        if (Global.Data.Ranking.GetGuildCandyScoreRankCount() > realIndex)
        {
            //5. setdata
            GetRank.GuildCandyScoreAck.Summary scoreRank = Global.Data.Ranking.GetGuildCandyScoreRankInfoByIndex(Math.Abs(realIndex));
            if (scoreRank != null)
            {
                GuildCandyRankItem item = go.GetComponent<GuildCandyRankItem>();
                item.Init(scoreRank);
                go.name = scoreRank.guildName.ToString();
                go.SetActive(true);
            }
            else
            {
                go.SetActive(false);
                return;
            }
        }
        else
        {
            go.SetActive(false);
            return;
        }
    }

    /// <summary>
    /// Shows the own-rank row only when a guild rank was found, and fills it only when guild data
    /// exists. Emblem indices below 1 become 1 through the ternaries, the same clamp that
    /// Math.Max(1, x) gives in the other lists.
    /// </summary>
    void SetMyGuildCandyData()
    {
        if (GuildCandyScoreRank == 0)
        {
            guildCandyNode["GOMyRank"].GameObject.SetActive(false);
            return;
        }
        else
        {
            guildCandyNode["GOMyRank"].GameObject.SetActive(true);
        }

        if (Global.Data.Guild.Data == null)
        {
            return;
        }
        {
            int candy1 = 0;
            int candy2 = 0;

            Guild guild = Global.Data.Guild.Data;
            Dictionary<int, GuildIcon.Item> infoList = Table.Manager.Inst.Data.pGuildIcon.Items;

            int bg = guild.emblem.bg < 1 ? 1 : guild.emblem.bg;
            int color = guild.emblem.color < 1 ? 1 : guild.emblem.color;
            int mark = guild.emblem.mark < 1 ? 1 : guild.emblem.mark;

            guildCandyNode["GOFlagBg"].Sprite.color = Global.Manager.UI.Util.ConvertColorHex(Table.Manager.Inst.Data.pGuildIcon.Items[bg].BG_Color);
            guildCandyNode["GOMark"].Sprite.color = Global.Manager.UI.Util.ConvertColorHex(infoList[color].Icon_Color);
            guildCandyNode["GOMark"].Sprite.spriteName = infoList[mark].Icon;

            guildCandyNode["LBRanking"].Label.text = GuildCandyScoreRank.ToString();
            guildCandyNode["LBGuildName"].Label.text = guild.name;
            // Member count over the table's maximum; for example, 12 members and a limit of 30
            // shows "12/30".
            guildCandyNode["LBCapacity"].Label.text = guild.joins.Count + "/" + TableConst.Instance.Guild_Max_Member;

            // Candy counts come from the row whose guild name equals the current guild's name, and
            // stay 0 when there is none.
            List<GetRank.GuildCandyScoreAck.Summary> guildCandyRankList = Global.Data.Ranking.newGuildCandyRankList;
            for (int i = 0; i < guildCandyRankList.Count; i++)
            {
                GetRank.GuildCandyScoreAck.Summary data = guildCandyRankList[i];
                if (data != null)
                {
                    if (data.guildName == guild.name)
                    {
                        candy1 = data.Candy1;
                        candy2 = data.Candy2;
                    }
                }
            }
            guildCandyNode["LBCandy1"].Label.text = candy1.ToString();
            guildCandyNode["LBCandy2"].Label.text = candy2.ToString();
        }
    }
    #endregion


    #region WEAPON
    /// <summary>
    /// World weapon score list, with the same fetch-or-wait flow as the candy lists and its own
    /// title key and callback.
    /// </summary>
    void SetWeaponScoreList()
    {
        if (weaponScoreNodes == null)
        {
            weaponScoreNodes = Global.Manager.UI.Util.GetAllChild(contentWeaponGrp);
            weaponScoreWrap = weaponScoreNodes["GOItemGrid"].transform.GetComponent<EFUIWrapContent>();
            weaponScoreWrap.onInitializeItem = WeaponScoreOnInitializeItem;
        }

        titleGrpNodes["LBContentTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_RANKING_20");
        weaponScoreNodes["GOItemGrid"].GameObject.SetActive(false);
        weaponScoreNodes["GOMyRank"].GameObject.SetActive(false);

        if (Global.Data.Ranking.GetWeaponScoreTopRanker(OnRankWeaponScoreList) == null)
        {
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.SMALL_CONNECTING_PANEL);
            return;
        }

        SetWeaponScoreRank();
    }

    /// <summary>
    /// Same dismiss-then-popup-or-draw handling as the other list callbacks.
    /// </summary>
    private void OnRankWeaponScoreList(Exception ex, object ack)
    {
        GameObject panel = Global.Manager.UI.Panel.LoadPanel(App.Enum.UI_PANEL.SMALL_CONNECTING_PANEL);
        panel.GetComponent<SubBasePanel>().EndPanel();

        if (ex != null)
        {            
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[] {
                Global.Manager.UI.Util.UIText("UI_ETC_140"),
                Global.Manager.UI.Util.UIText(ex.Message),
            });
            return;
        }
        
        SetWeaponScoreRank();
    }

    private void SetWeaponScoreRank()
    {
        // Refresh hint for the fixed refresh type 4, drawn before the list so the description
        // label is set even when the list is empty.
        SetRefreshTimeCheck(4);

        weaponScoreNodes["GOItemGrid"].GameObject.SetActive(true);
        SetWeaponScoreInfoList();
        WeaponScoreList();

        if (Global.Data.User.Nick == string.Empty)
        {
            weaponScoreNodes["GOMyRank"].GameObject.SetActive(false);
        }
        else
        {
            // As in the other world lists, the last nickname match wins, and weaponScoreRank keeps
            // its earlier value when nothing matches.
            List<GetRank.WeaponScoreAck.Summary> weaponScoreRankList = Global.Data.Ranking.newWeaponScoreRankList;
            for (int i = 0; i < weaponScoreRankList.Count; i++)
            {
                GetRank.WeaponScoreAck.Summary data = weaponScoreRankList[i];
                if (data != null)
                {
                    if (data.nick == Global.Data.User.Nick)
                    {
                        weaponScoreRank = data.ranking;
                    }
                }
            }

            SetMyWeaponScoreData();
        }
    }

    /// <summary>
    /// Unlike the candy pools, each of the nine rows is initialised at creation from entries 0 to
    /// 8. A missing entry leaves its row inactive until the wrap callback fills it.
    /// </summary>
    void SetWeaponScoreInfoList()
    {
        if (weaponScorePrefab == null)
        {
            weaponScorePrefab = new List<GameObject>();
            for (int i = 0; i < 9; ++i)
            {
                WeaponScoreAllocateIcon(Global.Data.Ranking.GetWeaponScoreRankInfoByIndex(i));
            }
        }
    }

    void WeaponScoreList()
    {
        weaponScoreWrap.SetMinMaxIndex(Global.Data.Ranking.GetWeaponScoreRankCount());
        weaponScoreWrap.ResetClipping();
        weaponScoreWrap.SortBasedOnScrollMovement();
    }

    void WeaponScoreAllocateIcon(GetRank.WeaponScoreAck.Summary item)
    {
        GameObject go = Global.Manager.Resource.LoadUiResource("UI/Rank/WeaponScoreRankItem");
        Global.Manager.UI.Util.SetChild(weaponScoreNodes["GOItemGrid"].GameObject, go);

        if (item != null)
        {
            WeaponScoreRankItem weaponScore = go.GetComponent<WeaponScoreRankItem>();
            weaponScore.Init(item);
            go.SetActive(true);
        }
        else
        {
            go.SetActive(false);
        }
        weaponScorePrefab.Add(go);
    }

    /// <summary>
    /// Same recycled-row rules as the candy callbacks: out-of-range or null entries hide the row,
    /// and negative indices read their absolute value.
    /// </summary>
    void WeaponScoreOnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // 4. no data
        if (Global.Data.Ranking.GetWeaponScoreRankCount() > realIndex)
        {
            //5. setdata
            GetRank.WeaponScoreAck.Summary scoreRank = Global.Data.Ranking.GetWeaponScoreRankInfoByIndex(Math.Abs(realIndex));
            if (scoreRank != null)
            {
                WeaponScoreRankItem item = go.GetComponent<WeaponScoreRankItem>();
                item.Init(scoreRank);
                go.name = scoreRank.nick.ToString();
                go.SetActive(true);
            }
            else
            {
                go.SetActive(false);
                return;
            }
        }
        else
        {
            go.SetActive(false);
            return;
        }
    }

    /// <summary>
    /// Own weapon row, hidden when the rank is 0. The guild flag and name follow the same
    /// clamp-and-lookup rules as the candy rows.
    /// </summary>
    void SetMyWeaponScoreData()
    {
        if (weaponScoreRank == 0)
        {
            weaponScoreNodes["GOMyRank"].GameObject.SetActive(false);
            return;
        }
        else
        {
            weaponScoreNodes["GOMyRank"].GameObject.SetActive(true);
        }

        if (Global.Data.Guild.Data != null)
        {
            Guild guild = Global.Data.Guild.Data;
            Dictionary<int, GuildIcon.Item> infoList = Table.Manager.Inst.Data.pGuildIcon.Items;

            weaponScoreNodes["GOFlagGrp"].GameObject.SetActive(true);

            weaponScoreNodes["LBGuildName"].Label.text = Global.Data.Guild.Data.name;
            weaponScoreNodes["GOFlagBg"].Sprite.color = Global.Manager.UI.Util.ConvertColorHex(infoList[Math.Max(1, guild.emblem.bg)].BG_Color);
            weaponScoreNodes["GOMark"].Sprite.color = Global.Manager.UI.Util.ConvertColorHex(infoList[Math.Max(1, guild.emblem.color)].Icon_Color);
            weaponScoreNodes["GOMark"].Sprite.spriteName = infoList[Math.Max(1, guild.emblem.mark)].Icon;
        }
        else
        {
            weaponScoreNodes["LBGuildName"].Label.text = "-";
            weaponScoreNodes["GOFlagGrp"].GameObject.SetActive(false);
        }

        //ranking			
        weaponScoreNodes["LBRanking"].Label.text = string.Format("{0}", weaponScoreRank);

        // LBStage1 holds the player's weapon power from the list, and 0 when the player has no
        // row.
        int listPower = 0;

        List<GetRank.WeaponScoreAck.Summary> weaponScoreRankList = Global.Data.Ranking.newWeaponScoreRankList;
        for (int i = 0; i < weaponScoreRankList.Count; i++)
        {
            GetRank.WeaponScoreAck.Summary data = weaponScoreRankList[i];
            if (data != null)
            {
                if (data.nick == Global.Data.User.Nick)
                {
                    listPower = data.WeaponPower;
                }
            }
        }
        weaponScoreNodes["LBStage1"].Label.text = listPower.ToString();

        weaponScoreNodes["LBName"].Label.text = Global.Data.User.Nick;
        weaponScoreNodes["LBLevel"].Label.text = string.Format("{0}", Global.Data.User.PartyLv);

        //medal
        weaponScoreNodes["SPMedal"].Sprite.gameObject.SetActive(false);

        // The medal sprite shows only when GetStageRankMedalIconName returns a non-empty name for
        // this rank; otherwise it stays hidden.
        string medalName = Global.Manager.UI.Util.GetStageRankMedalIconName(weaponScoreRank);
        if (!String.IsNullOrEmpty(medalName))
        {
            weaponScoreNodes["SPMedal"].Sprite.gameObject.SetActive(true);
            weaponScoreNodes["SPMedal"].Sprite.spriteName = medalName;
        }
    }

    #endregion

    #region
    /// <summary>
    /// World character score list, with the same fetch-or-wait flow and its own title key and
    /// callback.
    /// </summary>
    void SetCharacterScoreList()
    {
        if (characterScoreNodes == null)
        {
            characterScoreNodes = Global.Manager.UI.Util.GetAllChild(contentCharacterGrp);
            characterScoreWrap = characterScoreNodes["GOItemGrid"].transform.GetComponent<EFUIWrapContent>();
            characterScoreWrap.onInitializeItem = CharacterScoreOnInitializeItem;
        }

        titleGrpNodes["LBContentTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_RANKING_21");
        characterScoreNodes["GOItemGrid"].GameObject.SetActive(false);
        characterScoreNodes["GOMyRank"].GameObject.SetActive(false);

        if (Global.Data.Ranking.GetCharacterScoreTopRanker(OnRankCharacterScoreList) == null)
        {
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.SMALL_CONNECTING_PANEL);
            return;
        }

        SetCharacterScoreRank();
    }

    private void OnRankCharacterScoreList(Exception ex, object ack)
    {
        GameObject panel = Global.Manager.UI.Panel.LoadPanel(App.Enum.UI_PANEL.SMALL_CONNECTING_PANEL);
        panel.GetComponent<SubBasePanel>().EndPanel();

        if (ex != null)
        {
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[] {
                Global.Manager.UI.Util.UIText("UI_ETC_140"),
                Global.Manager.UI.Util.UIText(ex.Message),
            });

            return;
        }

        SetCharacterScoreRank();
    }

    /// <summary>
    /// Refresh hint for the fixed refresh type 5, then the list and the player's row. The last
    /// nickname match wins, and characterScoreRank is kept when nothing matches.
    /// </summary>
    private void SetCharacterScoreRank()
    {
        SetRefreshTimeCheck(5);

        characterScoreNodes["GOItemGrid"].GameObject.SetActive(true);
        SetCharacterScoreInfoList();
        CharacterScoreList();

        if (Global.Data.User.Nick == string.Empty)
        {
            characterScoreNodes["GOMyRank"].GameObject.SetActive(false);
        }
        else
        {
            List<GetRank.CharacterScoreAck.Summary> characterScoreRankList = Global.Data.Ranking.newcharacterScoreRankList;
            for (int i = 0; i < characterScoreRankList.Count; i++)
            {
                GetRank.CharacterScoreAck.Summary data = characterScoreRankList[i];
                if (data != null)
                {
                    if (data.nick == Global.Data.User.Nick)
                    {
                        characterScoreRank = data.ranking;
                    }
                }
            }

            SetMyCharacterScoreData();
        }
    }

    /// <summary>
    /// Nine rows are created once, each initialised from entries 0 to 8. Missing entries stay
    /// inactive until the wrap callback fills them.
    /// </summary>
    void SetCharacterScoreInfoList()
    {
        if (characterScorePrefab == null)
        {
            characterScorePrefab = new List<GameObject>();

            for (int i = 0; i < 9; ++i)
            {
                CharacterScoreAllocateIcon(Global.Data.Ranking.GetCharacterScoreRankInfoByIndex(i));
            }
        }
    }

    void CharacterScoreList()
    {
        characterScoreWrap.SetMinMaxIndex(Global.Data.Ranking.GetCharacterScoreRankCount());
        characterScoreWrap.ResetClipping();
        characterScoreWrap.SortBasedOnScrollMovement();
    }

    void CharacterScoreAllocateIcon(GetRank.CharacterScoreAck.Summary item)
    {
        GameObject go = Global.Manager.Resource.LoadUiResource("UI/Rank/CharacterScoreRankItem");
        Global.Manager.UI.Util.SetChild(characterScoreNodes["GOItemGrid"].GameObject, go);
        if (item != null)
        {
            CharacterScoreRankItem characterScore = go.GetComponent<CharacterScoreRankItem>();
            characterScore.Init(item);
            go.SetActive(true);
        }
        else
        {
            go.SetActive(false);
        }
        characterScorePrefab.Add(go);
    }

    void CharacterScoreOnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // 4. no data
        if (Global.Data.Ranking.GetCharacterScoreRankCount() > realIndex)
        {
            //5. setdata
            GetRank.CharacterScoreAck.Summary scoreRank = Global.Data.Ranking.GetCharacterScoreRankInfoByIndex(Math.Abs(realIndex));
            if (scoreRank != null)
            {
                CharacterScoreRankItem item = go.GetComponent<CharacterScoreRankItem>();
                item.Init(scoreRank);
                go.name = scoreRank.nick.ToString();
                go.SetActive(true);
            }
            else
            {
                go.SetActive(false);
                return;
            }
        }
        else
        {
            go.SetActive(false);
            return;
        }
    }

    /// <summary>
    /// Own character row: the rank, the guild flag or "-", the player's CharacterPower in LBStage1
    /// (0 without a row), and a medal when the rank maps to a sprite name.
    /// </summary>
    void SetMyCharacterScoreData()
    {
        if (characterScoreRank == 0)
        {
            characterScoreNodes["GOMyRank"].GameObject.SetActive(false);
            return;
        }
        else
        {
            characterScoreNodes["GOMyRank"].GameObject.SetActive(true);
        }

        if (Global.Data.Guild.Data != null)
        {
            Guild guild = Global.Data.Guild.Data;
            Dictionary<int, GuildIcon.Item> infoList = Table.Manager.Inst.Data.pGuildIcon.Items;

            characterScoreNodes["GOFlagGrp"].GameObject.SetActive(true);

            characterScoreNodes["LBGuildName"].Label.text = Global.Data.Guild.Data.name;
            characterScoreNodes["GOFlagBg"].Sprite.color = Global.Manager.UI.Util.ConvertColorHex(infoList[Math.Max(1, guild.emblem.bg)].BG_Color);
            characterScoreNodes["GOMark"].Sprite.color = Global.Manager.UI.Util.ConvertColorHex(infoList[Math.Max(1, guild.emblem.color)].Icon_Color);
            characterScoreNodes["GOMark"].Sprite.spriteName = infoList[Math.Max(1, guild.emblem.mark)].Icon;
        }
        else
        {
            characterScoreNodes["LBGuildName"].Label.text = "-";
            characterScoreNodes["GOFlagGrp"].GameObject.SetActive(false);
        }

        //ranking			
        characterScoreNodes["LBRanking"].Label.text = string.Format("{0}", characterScoreRank);

        int listPower = 0;

        List<GetRank.CharacterScoreAck.Summary> characterScoreRankList = Global.Data.Ranking.newcharacterScoreRankList;
        for (int i = 0; i < characterScoreRankList.Count; i++)
        {
            GetRank.CharacterScoreAck.Summary data = characterScoreRankList[i];
            if (data != null)
            {
                if (data.nick == Global.Data.User.Nick)
                {
                    listPower = data.CharacterPower;
                }
            }
        }
        characterScoreNodes["LBStage1"].Label.text = listPower.ToString();

        characterScoreNodes["LBName"].Label.text = Global.Data.User.Nick;
        characterScoreNodes["LBLevel"].Label.text = string.Format("{0}", Global.Data.User.PartyLv);

        //medal
        characterScoreNodes["SPMedal"].Sprite.gameObject.SetActive(false);

        string medalName = Global.Manager.UI.Util.GetStageRankMedalIconName(characterScoreRank);
        if (!String.IsNullOrEmpty(medalName))
        {
            characterScoreNodes["SPMedal"].Sprite.gameObject.SetActive(true);
            characterScoreNodes["SPMedal"].Sprite.spriteName = medalName;
        }
    }
    #endregion

    #region GROUP
    /// <summary>
    /// Entry for the four GROUP_ types. Besides the node map and wrap callback, the first call
    /// hooks GOValue to ClickValueDesc. The request method depends on nowType, and all four share
    /// OnGroupRankList. If nowType is not a group type, bShowPopup stays false and the list draws
    /// straight away.
    /// </summary>
    void SetGroupList()
    {
        if (groupNodes == null)
        {
            groupNodes = Global.Manager.UI.Util.GetAllChild(contentRewardGrp);
            groupWrap = groupNodes["GOItemGrid"].transform.GetComponent<EFUIWrapContent>();
            groupWrap.onInitializeItem = GroupRankOnInitializeItem;

            UIEventListener.Get(groupNodes["GOValue"].GameObject).onClick = ClickValueDesc;
        }

        titleGrpNodes["LBContentTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_RANKING_21");
        groupNodes["GOValueDescGrp"].GameObject.SetActive(false);
        groupNodes["GOItemGrid"].GameObject.SetActive(false);
        groupNodes["GOMyRank"].GameObject.SetActive(false);

        bool bShowPopup = false;
        switch (nowType)
        {
            case TYPE.GROUP_USER_STAGE:
                {
                    if (Global.Data.Ranking.GetGroupStageTopRanker(OnGroupRankList) == null)
                    {
                        bShowPopup = true;
                    }
                }
                break;
            case TYPE.GROUP_WEAPON_SCORE:
                {
                    if (Global.Data.Ranking.GetGroupWeaponScoreTopRanker(OnGroupRankList) == null)
                    {
                        bShowPopup = true;
                    }
                }
                break;
            case TYPE.GROUP_CHARACTER_SCORE:
                {
                    if (Global.Data.Ranking.GetGroupCharacterScoreTopRanker(OnGroupRankList) == null)
                    {
                        bShowPopup = true;
                    }
                }
                break;
            case TYPE.GROUP_KAMRA:
                {
                    if (Global.Data.Ranking.GetGroupKarmaAccountTopRanker(OnGroupRankList) == null)
                    {
                        bShowPopup = true;
                    }
                }
                break;
        }

        if (true == bShowPopup)
        {
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.SMALL_CONNECTING_PANEL);
            return;
        }

        SetGroupRank();
    }

    /// <summary>
    /// Shared callback for all four group requests. It dismisses the connecting panel, then shows
    /// an error popup or draws the group list for the current nowType.
    /// </summary>
    private void OnGroupRankList(Exception ex, object ack)
    {
        GameObject panel = Global.Manager.UI.Panel.LoadPanel(App.Enum.UI_PANEL.SMALL_CONNECTING_PANEL);
        panel.GetComponent<SubBasePanel>().EndPanel();

        if (ex != null)
        {
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[] {
                Global.Manager.UI.Util.UIText("UI_ETC_140"),
                Global.Manager.UI.Util.UIText(ex.Message),
            });

            return;
        }

        SetGroupRank();
    }

    private void SetGroupRank()
    {
        // Passes the panel's own enum value as the refresh type, so GROUP_USER_STAGE sends 6 and
        // GROUP_KAMRA sends 9. Reordering TYPE changes what the refresh lookup receives.
        SetRefreshTimeCheck((int)nowType);

        // SetRefreshTimeCheck rewrites the label text first, so this adds one extra line per draw
        // and lines do not pile up. activeInHierarchy is false when the interval is 0 or a parent
        // is hidden, and then nothing is added.
        if(rankDescLabel.gameObject.activeInHierarchy)
        {
            rankDescLabel.text += "\n" + Global.Manager.UI.Util.UIText("UI_RANKING_57");
        }

        groupNodes["GOItemGrid"].GameObject.SetActive(true);
        SetGroupRankInfoList();
        GroupRankList();

        // Unlike the world lists, the group rank is reset before each search and each loop stops
        // at the first matching nickname. The karma case fills strvalue and leaves value at 0.
        groupRank = 0;
        int value = 0;
        int grouptier = 0;
        int groupcnt = 0;
        string strvalue = string.Empty;

        if (Global.Data.User.Nick == string.Empty)
        {
            groupNodes["GOMyRank"].GameObject.SetActive(false);
        }
        else
        {
            switch (nowType)
            {
                case TYPE.GROUP_USER_STAGE:
                    {
                        List<GetRank.DailyStageAck.Summary> stageRankList = Global.Data.Ranking.newGroupStageRankList;
                        for (int i = 0; i < stageRankList.Count; i++)
                        {
                            GetRank.DailyStageAck.Summary data = stageRankList[i];
                            if (data != null)
                            {
                                if (data.nick == Global.Data.User.Nick)
                                {
                                    groupRank = data.ranking;
                                    value = data.MaxStage;
                                    grouptier = data.RANK_TIER;
                                    groupcnt = Global.Data.Ranking.GetGroupStageRankCount();
                                    break;
                                }
                            }
                        }
                    }
                break;
                case TYPE.GROUP_WEAPON_SCORE:
                    {
                        List<GetRank.WeaponScoreAck.Summary> weaponRankList = Global.Data.Ranking.newGroupWeaponScoreRankList;
                        for (int i = 0; i < weaponRankList.Count; i++)
                        {
                            GetRank.WeaponScoreAck.Summary data = weaponRankList[i];
                            if (data != null)
                            {
                                if (data.nick == Global.Data.User.Nick)
                                {
                                    groupRank = data.ranking;
                                    value = data.WeaponPower;
                                    grouptier = data.RANK_TIER;
                                    groupcnt = Global.Data.Ranking.GetGroupWeaponScoreRankCount();
                                    break;
                                }
                            }
                        }
                    }
                break;
            case TYPE.GROUP_CHARACTER_SCORE:
                    {
                        List<GetRank.CharacterScoreAck.Summary> characterRankList = Global.Data.Ranking.newGroupcharacterScoreRankList;
                        for (int i = 0; i < characterRankList.Count; i++)
                        {
                            GetRank.CharacterScoreAck.Summary data = characterRankList[i];
                            if (data != null)
                            {
                                if (data.nick == Global.Data.User.Nick)
                                {
                                    groupRank = data.ranking;
                                    value = data.CharacterPower;
                                    grouptier = data.RANK_TIER;
                                    groupcnt = Global.Data.Ranking.GetGroupCharacterScoreRankCount();
                                    break;
                                }
                            }
                        }
                    }
                    break;
                case TYPE.GROUP_KAMRA:
                    {
                        List<GetRank.KarmaAccountAck.Summary> karmaList = Global.Data.Ranking.karmaAccountRanksList;
                        for (int i = 0; i < karmaList.Count; i++)
                        {
                            GetRank.KarmaAccountAck.Summary data = karmaList[i];
                            if (data != null)
                            {
                                if (data.nick == Global.Data.User.Nick)
                                {
                                    groupRank = data.ranking;
                                    strvalue = data.KarmaAccum;
                                    grouptier = data.RANK_TIER;
                                    groupcnt = Global.Data.Ranking.GetGroupKarmaAccountRankCount();
                                    break;
                                }
                            }
                        }
                    }
                    break;
            }

            SetMyGroupRank(value, grouptier, groupcnt, strvalue);
        }
    }

    /// <summary>
    /// Builds the nine pooled rows once, reading entries 0 to 8 of whichever group type nowType
    /// holds at that moment. Later type changes reuse these rows through GroupRankOnInitializeItem.
    /// idx stays -1 when an entry is missing, which GroupRankAllcateIcon treats as "hide".
    /// </summary>
    private void SetGroupRankInfoList()
    {
        if (groupPrefab == null)
        {
            groupPrefab = new List<GameObject>();
            
            for (int i = 0; i < 9 ; ++i)
            {
                int idx = -1;
                int level = 0;
                int ranking = 0;
                string nick = string.Empty;
                int value = 0;
                int grouptier = 0;
                int grouptype = 0;
                int groupcnt = 0;
                string strvalue = string.Empty;

                switch (nowType)
                {
                    case TYPE.GROUP_USER_STAGE:
                        {
                            GetRank.DailyStageAck.Summary scoreRank = Global.Data.Ranking.GetGroupStageRankInfoByIndex(i);
                            if (scoreRank != null)
                            {
                                idx = scoreRank.idx;
                                level = scoreRank.level;
                                ranking = scoreRank.ranking;
                                nick = scoreRank.nick;
                                value = scoreRank.MaxStage;
                                // At creation, grouptier receives RANK_TIER_GROUP and grouptype
                                // receives RANK_TIER from the entry, in that order, for
                                // GroupRankAllcateIcon.
                                grouptier = scoreRank.RANK_TIER_GROUP;
                                grouptype = scoreRank.RANK_TIER;
                                groupcnt = Global.Data.Ranking.GetGroupStageRankCount();
                            }
                        }
                        break;
                    case TYPE.GROUP_WEAPON_SCORE:
                        {
                            GetRank.WeaponScoreAck.Summary scoreRank = Global.Data.Ranking.GetGroupWeaponScoreRankInfoByIndex(i);
                            if (scoreRank != null)
                            {
                                idx = scoreRank.idx;
                                level = scoreRank.level;
                                ranking = scoreRank.ranking;
                                nick = scoreRank.nick;
                                value = scoreRank.WeaponPower;
                                grouptier = scoreRank.RANK_TIER_GROUP;
                                grouptype = scoreRank.RANK_TIER;
                                groupcnt = Global.Data.Ranking.GetGroupWeaponScoreRankCount();
                            }
                        }
                        break;
                    case TYPE.GROUP_CHARACTER_SCORE:
                        {
                            GetRank.CharacterScoreAck.Summary scoreRank = Global.Data.Ranking.GetGroupCharacterScoreRankInfoByIndex(i);
                            if (scoreRank != null)
                            {
                                idx = scoreRank.idx;
                                level = scoreRank.level;
                                ranking = scoreRank.ranking;
                                nick = scoreRank.nick;
                                value = scoreRank.CharacterPower;
                                grouptier = scoreRank.RANK_TIER_GROUP;
                                grouptype = scoreRank.RANK_TIER;
                                groupcnt = Global.Data.Ranking.GetGroupCharacterScoreRankCount();
                            }
                        }
                        break;
                    case TYPE.GROUP_KAMRA:
                        {
                            GetRank.KarmaAccountAck.Summary scoreRank = Global.Data.Ranking.GetGroupKarmaAccountInfoByIndex(i);
                            if (scoreRank != null)
                            {
                                idx = scoreRank.idx;
                                level = scoreRank.level;
                                ranking = scoreRank.ranking;
                                nick = scoreRank.nick;
                                strvalue = scoreRank.KarmaAccum;
                                grouptier = scoreRank.RANK_TIER_GROUP;
                                grouptype = scoreRank.RANK_TIER;
                                groupcnt = Global.Data.Ranking.GetGroupKarmaAccountRankCount();
                            }
                        }
                        break;
                }

                GroupRankAllcateIcon(idx, level, ranking, nick, value, grouptier, grouptype, groupcnt, strvalue);
            }
        }
    }

    /// <summary>
    /// Rows with idx of 0 or more are initialised and shown; the item also gets the current type as
    /// an int and the list count. Rows with idx -1 start inactive.
    /// </summary>
    void GroupRankAllcateIcon(int idx, int level, int ranking, string nick, int value, int grouptier, int grouptype, int groupcnt, string strvalue)
    {
        GameObject go = Global.Manager.Resource.LoadUiResource("UI/Rank/GroupRankRewardItem");
        Global.Manager.UI.Util.SetChild(groupNodes["GOItemGrid"].GameObject, go);

        if (idx >= 0)
        {
            GroupRankRewardItem item = go.GetComponent<GroupRankRewardItem>();
            item.Init(idx, level, ranking, nick, value, grouptier, grouptype, (int)nowType, groupcnt, strvalue);
    
            go.SetActive(true);
        }
        else
        {
            go.SetActive(false);
        }
        groupPrefab.Add(go);
    }

    /// <summary>
    /// Sets the index range from the count of the current group type, and sets the value column
    /// header straight from the UI text table. A key missing from that table throws.
    /// </summary>
    void GroupRankList()
    {
        int rankCnt = 0;
        switch (nowType)
        {
            case TYPE.GROUP_USER_STAGE:
                rankCnt = Global.Data.Ranking.GetGroupStageRankCount();
                groupNodes["LBMaxValue"].transform.GetComponent<UILabel>().text = Table.Manager.Inst.Data.pUIText.Items["UI_RANKING_41"].Text;
            break;
            case TYPE.GROUP_WEAPON_SCORE:
                rankCnt = Global.Data.Ranking.GetGroupWeaponScoreRankCount();
                groupNodes["LBMaxValue"].transform.GetComponent<UILabel>().text = Table.Manager.Inst.Data.pUIText.Items["UI_RANKING_20"].Text;
                break;
            case TYPE.GROUP_CHARACTER_SCORE:
                rankCnt = Global.Data.Ranking.GetGroupCharacterScoreRankCount();
                groupNodes["LBMaxValue"].transform.GetComponent<UILabel>().text = Table.Manager.Inst.Data.pUIText.Items["UI_RANKING_21"].Text;
                break;
            case TYPE.GROUP_KAMRA:
                rankCnt = Global.Data.Ranking.GetGroupKarmaAccountRankCount();
                groupNodes["LBMaxValue"].transform.GetComponent<UILabel>().text = Table.Manager.Inst.Data.pUIText.Items["UI_RANKING_48"].Text;
                break;
        }

        groupWrap.SetMinMaxIndex(rankCnt);
        groupWrap.ResetClipping();
        groupWrap.SortBasedOnScrollMovement();
    }

    /// <summary>
    /// Reads this row's entry from the list for the current group type, with idx defaulting to -1.
    /// The row shows only when realIndex is below the count and an entry was found, and its object
    /// is renamed to the nickname. Here grouptype is the panel's type value and grouptier the
    /// entry's RANK_TIER.
    /// </summary>
    void GroupRankOnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        int rankCnt = 0;
        int idx = -1;
        int level = 0;
        int ranking = 0;
        string nick = string.Empty;
        int value = 0;
        int grouptype = 0;
        int grouptier = 0;
        string strvalue = string.Empty;

        switch (nowType)
        {
            case TYPE.GROUP_USER_STAGE:
                {
                    rankCnt = Global.Data.Ranking.GetGroupStageRankCount();
                    GetRank.DailyStageAck.Summary scoreRank = Global.Data.Ranking.GetGroupStageRankInfoByIndex(Math.Abs(realIndex));
                    if (scoreRank != null)
                    {
                        idx = scoreRank.idx;
                        level = scoreRank.level;
                        ranking = scoreRank.ranking;
                        nick = scoreRank.nick;
                        value = scoreRank.MaxStage;
                        grouptype = (int)nowType;
                        grouptier = scoreRank.RANK_TIER;
                    }
                }
                break;
            case TYPE.GROUP_WEAPON_SCORE:
                {
                    rankCnt = Global.Data.Ranking.GetGroupWeaponScoreRankCount();
                    GetRank.WeaponScoreAck.Summary scoreRank = Global.Data.Ranking.GetGroupWeaponScoreRankInfoByIndex(Math.Abs(realIndex));
                    if (scoreRank != null)
                    {
                        idx = scoreRank.idx;
                        level = scoreRank.level;
                        ranking = scoreRank.ranking;
                        nick = scoreRank.nick;
                        value = scoreRank.WeaponPower;
                        grouptype = (int)nowType;
                        grouptier = scoreRank.RANK_TIER;
                    }
                }
                break;
            case TYPE.GROUP_CHARACTER_SCORE:
                {
                    rankCnt = Global.Data.Ranking.GetGroupCharacterScoreRankCount();
                    GetRank.CharacterScoreAck.Summary scoreRank = Global.Data.Ranking.GetGroupCharacterScoreRankInfoByIndex(Math.Abs(realIndex));
                    if (scoreRank != null)
                    {
                        idx = scoreRank.idx;
                        level = scoreRank.level;
                        ranking = scoreRank.ranking;
                        nick = scoreRank.nick;
                        value = scoreRank.CharacterPower;
                        grouptype = (int)nowType;
                        grouptier = scoreRank.RANK_TIER;
                    }
                }
                break;
            case TYPE.GROUP_KAMRA:
                {
                    rankCnt = Global.Data.Ranking.GetGroupKarmaAccountRankCount();
                    GetRank.KarmaAccountAck.Summary scoreRank = Global.Data.Ranking.GetGroupKarmaAccountInfoByIndex(Math.Abs(realIndex));
                    if (scoreRank != null)
                    {
                        idx = scoreRank.idx;
                        level = scoreRank.level;
                        ranking = scoreRank.ranking;
                        nick = scoreRank.nick;
                        strvalue = scoreRank.KarmaAccum;
                        grouptype = (int)nowType;
                        grouptier = scoreRank.RANK_TIER;
                    }
                }
                break;
        }

        if (rankCnt > realIndex)
        {
            if (idx >= 0)
            {
                GroupRankRewardItem item = go.GetComponent<GroupRankRewardItem>();
                item.Init(idx, level, ranking, nick, value, grouptype, grouptier, (int)nowType, rankCnt, strvalue);
                go.name = nick.ToString();
                go.SetActive(true);
            }
            else
            {
                go.SetActive(false);
            }
        }
        else
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Own group row, hidden when no rank was found. When strvalue is empty the integer value is
    /// shown. Otherwise strvalue is cast to a BigInteger, shown in short form by ToDisplay(false)
    /// in the row, and formatted with "n0" for the value description popup.
    /// </summary>
    void SetMyGroupRank(int iValue, int grouptier, int groupcnt, string strvalue)
    {
        if (groupRank == 0)
        {
            groupNodes["GOMyRank"].GameObject.SetActive(false);
            return;
        }
        else
        {
            groupNodes["GOMyRank"].GameObject.SetActive(true);
        }

        groupNodes["LBRanking"].Label.text = groupRank.ToString();

        if (strvalue == string.Empty)
        {
            groupNodes["LBCandy1"].Label.text = iValue.ToString();
        }
        else
        {
            BigInteger big = (BigInteger)strvalue;
            groupNodes["LBCandy1"].Label.text = big.ToDisplay(false);
            groupNodes["LBValueDesc"].transform.GetComponent<UILabel>().text = big.ToString("n0");
        }

        groupNodes["LBName"].Label.text = Global.Data.User.Nick;  
        groupNodes["LBLevel"].Label.text = Global.Data.User.PartyLv.ToString();

        //medal
        groupNodes["SPMedal"].Sprite.gameObject.SetActive(false);

        // The medal appears only when the rank maps to a non-empty sprite name.
        string medalName = Global.Manager.UI.Util.GetStageRankMedalIconName(groupRank);
        if (!String.IsNullOrEmpty(medalName))
        {
            groupNodes["SPMedal"].Sprite.gameObject.SetActive(true);
            groupNodes["SPMedal"].Sprite.spriteName = medalName;
        }

        SetGroupMyRank(grouptier, groupcnt, strvalue);
    }

    /// <summary>
    /// Starts with both reward slots showing their "none" labels. It looks up the group row for
    /// this type and tier, then the reward row with the same Reward_Set under that Reward_Type,
    /// then the ArmsBoxDesc entry for the reward's own Reward_Type. Any miss along the way leaves
    /// the "none" label in place.
    /// </summary>
    void SetGroupMyRank(int grouptier, int groupcnt, string strvalue)
    {
        groupNodes["GORankAddReward"].transform.gameObject.SetActive(false);
        groupNodes["LBAddRewardNone"].transform.gameObject.SetActive(true);
        groupNodes["GORankReward"].transform.gameObject.SetActive(false);
        groupNodes["LBRewardNone"].transform.gameObject.SetActive(true);

        Table.Sheet.Ranking_Group.Item rankGroup = null;
        if (Table.Manager.Inst.GenData.RankingGroupInfoList.ContainsKey((int)nowType))
        {
            rankGroup = Table.Manager.Inst.GenData.RankingGroupInfoList.Find((int)nowType, grouptier);
            Table.Sheet.Ranking_Reward.Item rankReward = null;

            if (rankGroup != null)
            {
                if (Table.Manager.Inst.GenData.RankingRewardInfoList.ContainsKey(rankGroup.Reward_Type))
                {
                    List<Table.Sheet.Ranking_Reward.Item> rewardList = Table.Manager.Inst.GenData.RankingRewardInfoList[rankGroup.Reward_Type];
                    foreach (Table.Sheet.Ranking_Reward.Item item in rewardList)
                    {
                        if (item.Reward_Set == rankGroup.Reward_Set)
                        {
                            rankReward = item;
                            break;
                        }
                    }
                }
            }

            Table.Sheet.ArmsBoxDesc.Item pArmsDesc = null;
            Table.Sheet.ArmsBoxDesc.Item pArmsAddDesc = null;
            if (rankReward != null)
            {
                if (Table.Manager.Inst.Data.pArmsBoxDesc.Items.TryGetValue((int)rankReward.Reward_Type, out pArmsDesc))
                {
                    groupNodes["GORankReward"].GameObject.SetActive(true);
                    groupNodes["LBRewardNone"].transform.gameObject.SetActive(false);

                    // With an icon sprite, the label colour comes from the sprite name and the
                    // text is the value followed by the unit description. Without one, the colour
                    // comes from the AmountDescription text before its first ".", so "a.b" gives
                    // "a", and only the value is shown.
                    if (pArmsDesc.IconSpriteName.Length > 0)
                    {
                        UI.LabelColor color = groupNodes["LBReward"].GameObject.GetComponent<UI.LabelColor>();
                        color.type = UI.LabelColor.ResourceType.GOODS;
                        color.ReSourceColor = pArmsDesc.IconSpriteName;
                        groupNodes["LBReward"].Label.text = string.Format("{0}{1}", string.Format("{0}", rankReward.Reward_Value), pArmsDesc.UnitDescription);
                    }
                    else
                    {
                        UI.LabelColor color = groupNodes["LBReward"].GameObject.GetComponent<UI.LabelColor>();
                        color.type = UI.LabelColor.ResourceType.GOODS;
                        color.ReSourceColor = pArmsDesc.AmountDescription.Split(new string[] { "." }, StringSplitOptions.None)[0];
                        groupNodes["LBReward"].Label.text = rankReward.Reward_Value.ToString();
                    }
                }
            }

            // The event reward applies only when the group row has a positive EventReward_Set, and
            // it is looked up in the reward list stored under key 1. The first row with that set
            // shows the extra-reward slot. Its text is set only when the ArmsBoxDesc entry has an
            // icon sprite.
            if (rankGroup != null && 0 < rankGroup.EventReward_Set)
            {
                if (Table.Manager.Inst.GenData.RankingRewardInfoList.ContainsKey(1))
                {
                    List<Table.Sheet.Ranking_Reward.Item> evtRewardList = Table.Manager.Inst.GenData.RankingRewardInfoList[1];
                    foreach (Table.Sheet.Ranking_Reward.Item item in evtRewardList)
                    {
                        if (item.Reward_Set == rankGroup.EventReward_Set)
                        {
                            groupNodes["GORankAddReward"].transform.gameObject.SetActive(true);
                            groupNodes["LBAddRewardNone"].transform.gameObject.SetActive(false);

                            if (item != null)
                            {
                                if (Table.Manager.Inst.Data.pArmsBoxDesc.Items.TryGetValue((int)item.Reward_Type, out pArmsAddDesc))
                                {
                                    if (pArmsAddDesc.IconSpriteName.Length > 0)
                                    {
                                        UI.LabelColor color = groupNodes["LBAddReward"].GameObject.GetComponent<UI.LabelColor>();
                                        color.type = UI.LabelColor.ResourceType.GOODS;
                                        color.ReSourceColor = pArmsAddDesc.IconSpriteName;
                                        groupNodes["LBAddReward"].Label.text = string.Format("{0}{1}", item.Reward_Value, pArmsAddDesc.UnitDescription);
                                    }
                                }
                            }
                            
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only the karma list has a full-value description, and other types ignore the click. The
    /// popup hides itself after two seconds through CRShowValueDesc.
    /// </summary>
    private void ClickValueDesc(GameObject go)
    {
        if (TYPE.GROUP_KAMRA != nowType)
            return;

        groupNodes["GOValueDescGrp"].GameObject.SetActive(true);

        Global.Manager.UI.Panel.CoroutineManager.Add("ShowValueDesc",
        CRShowValueDesc());
    }

    /// <summary>
    /// Waits two seconds, hides the description, and removes itself from the coroutine manager
    /// under the same "ShowValueDesc" name it was added with. Errors are logged rather than thrown.
    /// </summary>
    IEnumerator CRShowValueDesc()
    {
        while (true)
        {
            yield return new WaitForSeconds(2.0f);

            try
            {
                groupNodes["GOValueDescGrp"].GameObject.SetActive(false);

                Global.Manager.UI.Panel.CoroutineManager.Del("ShowValueDesc");
            }
            catch (Exception ex)
            {
                AppLogger.OnException(ex);
            }
        }
    }
    #endregion

    #region Reward Wait
    /// <summary>
    /// Draws the pending-reward list from rewardWaitList. AckRankRewardInfo calls it after
    /// refilling the list.
    /// </summary>
    void SetRewardWaitList()
    {
        if (rewardWaitNodes == null)
        {
            rewardWaitNodes = Global.Manager.UI.Util.GetAllChild(contentRewardWaitGrp);
            rewardwaitWrap = rewardWaitNodes["GOItemGrid"].transform.GetComponent<EFUIWrapContent>();
            rewardwaitWrap.onInitializeItem = RewardWaitOnInitializeItem;
        }

        rewardWaitNodes["GOItemGrid"].GameObject.SetActive(false);

        SetRewardWait();
    }

    private void SetRewardWait()
    {
        rewardWaitNodes["GOItemGrid"].GameObject.SetActive(true);
        SetRewardWaitInfoList();
        RewardWaitList();
    }

    /// <summary>
    /// Allocates one row per pending entry, only on the first draw. Later replies reuse those rows
    /// through the wrap callback, whose range follows the current list count.
    /// </summary>
    private void SetRewardWaitInfoList()
    {
        if (rewardwaitPrefab == null)
        {
            rewardwaitPrefab = new List<GameObject>();

            for (int i = 0; i < rewardWaitList.Count; i++)
            {
                RewardWaitAllocateIcon(rewardWaitList[i]);
            }
        }
    }

    void RewardWaitList()
    {
        rewardwaitWrap.SetMinMaxIndex(rewardWaitList.Count);
        rewardwaitWrap.ResetClipping();
        rewardwaitWrap.SortBasedOnScrollMovement();
    }

    void RewardWaitAllocateIcon(GetRankRewardInfo.Ack.RankingGroup item)
    {
        GameObject go = Global.Manager.Resource.LoadUiResource("UI/Rank/GroupRankWaitRewardItem") as GameObject;
        Global.Manager.UI.Util.SetChild(rewardWaitNodes["GOItemGrid"].GameObject, go);

        if (item != null)
        {
            GroupRankWaitRewardItem wait = go.GetComponent<GroupRankWaitRewardItem>();
            wait.Init(item);
            go.SetActive(true);
        }
        else
        {
            go.SetActive(false);
        }
        rewardwaitPrefab.Add(go);
    }

    /// <summary>
    /// Recycled-row callback for pending rewards. Rows past the list count, or whose entry is null,
    /// hide. A shown row is renamed to its entry's ranking number.
    /// </summary>
    void RewardWaitOnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (rewardWaitList.Count > realIndex)
        {
            GetRankRewardInfo.Ack.RankingGroup scoreRank = rewardWaitList[Math.Abs(realIndex)];
            if (scoreRank != null)
            {
                GroupRankWaitRewardItem item = go.GetComponent<GroupRankWaitRewardItem>();
                item.Init(scoreRank);
                go.name = scoreRank.ranking.ToString();
                go.SetActive(true);
            }
            else
            {
                go.SetActive(false);
                return;
            }
        }
        else
        {
            go.SetActive(false);
        }
    }
    #endregion

    #region Help Reward
    /// <summary>
    /// Help reward table for one type. The list object is created once and refilled by
    /// SetHelpRewardInifo before the nodes and wrap are prepared, so every call shows the current
    /// type's rows.
    /// </summary>
    void SetHelpRewardList(TYPE type)
    {
        if (null == listRankReward)
        {
            listRankReward = new List<Table.Sheet.Ranking_Reward.Item>();
        }

        SetHelpRewardInifo(type);

        if (helprewardNodes == null)
        {
            helprewardNodes = Global.Manager.UI.Util.GetAllChild(contentHelprewardGrp);
            helprewardWrap = helprewardNodes["GOItemGrid"].transform.GetComponent<EFUIWrapContent>();
            helprewardWrap.onInitializeItem = HelpRewardOnInitializeItem;
        }
        helprewardNodes["GOItemGrid"].GameObject.SetActive(false);
        SetHelpReward();
    }

    private void SetHelpReward()
    {
        helprewardNodes["GOItemGrid"].GameObject.SetActive(true);
        SetHelpRewardInfoList();
        HelpRewardList();
    }

    /// <summary>
    /// Rows are allocated once, one per reward row present on the first draw. Later types reuse
    /// them through the wrap callback.
    /// </summary>
    private void SetHelpRewardInfoList()
    {
        if (helprewardPrefab == null)
        {
            helprewardPrefab = new List<GameObject>();

            for (int i = 0; i < listRankReward.Count; i++)
            {
                HelpRewardAllocateIcon(listRankReward[i]);
            }
        }
    }

    void HelpRewardList()
    {
        helprewardWrap.SetMinMaxIndex(listRankReward.Count);
        helprewardWrap.ResetClipping();
        helprewardWrap.SortBasedOnScrollMovement();
    }

    void HelpRewardAllocateIcon(Table.Sheet.Ranking_Reward.Item item)
    {
        GameObject go = Global.Manager.Resource.LoadUiResource("UI/Rank/GroupRankHelpRewardItem");
        Global.Manager.UI.Util.SetChild(helprewardNodes["GOItemGrid"].GameObject, go);
        if (item != null)
        {
            GroupRankHelpRewardItem help = go.GetComponent<GroupRankHelpRewardItem>();
            help.Init(item.Reward_Type, item.Reward_Set, item.Rank_Min);
            go.SetActive(true);
        }
        else
        {
            go.SetActive(false);
        }
        helprewardPrefab.Add(go);
    }

    /// <summary>
    /// Recycled-row callback for help rewards. It passes the reward type, set and minimum rank to
    /// the row item, renames the row to the table Index, and hides rows past the list count.
    /// </summary>
    void HelpRewardOnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (listRankReward.Count > realIndex)
        {
            Table.Sheet.Ranking_Reward.Item scoreRank = listRankReward[Math.Abs(realIndex)];
            if (scoreRank != null)
            {
                GroupRankHelpRewardItem item = go.GetComponent<GroupRankHelpRewardItem>();
                item.Init(scoreRank.Reward_Type, scoreRank.Reward_Set, scoreRank.Rank_Min);
                go.name = scoreRank.Index.ToString();
                go.SetActive(true);
            }
            else
            {
                go.SetActive(false);
                return;
            }
        }
        else
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Takes the first of the user's rank group entries whose ranktype equals this type's enum
    /// value, finds its group row by type and tier, and collects every reward row under that
    /// Reward_Type with the same Reward_Set. For example, GROUP_WEAPON_SCORE matches ranktype 7.
    /// With no match the list stays empty and the help list shows nothing. Clearing first keeps
    /// rows from carrying over between types.
    /// </summary>
    void SetHelpRewardInifo(TYPE type)
    {
        int setIndex = 0;
        int rewardtype = 0;

        var enumerator = Global.Data.User.RankGroupMap.GetEnumerator();
        listRankReward.Clear();

        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Value.ranktype == (int)type)
            {
                Table.Sheet.Ranking_Group.Item item = Table.Manager.Inst.GenData.RankingGroupInfoList.Find(enumerator.Current.Value.ranktype, enumerator.Current.Value.ranktier);
                setIndex = item.Reward_Set;
                rewardtype = item.Reward_Type;

                List<Table.Sheet.Ranking_Reward.Item> rewarditem = Table.Manager.Inst.GenData.RankingRewardInfoList[rewardtype];
                foreach (var rewardItem in rewarditem)
                {
                    if (rewardItem.Reward_Set == setIndex)
                    {
                        listRankReward.Add(rewardItem);
                    }
                }
                break;
            }
        }
    }
    #endregion

    #region USER STAGE
    /// <summary>
    /// World stage list, with the same fetch-or-wait flow as the other world lists and its own
    /// title key and callback.
    /// </summary>
    void SetUserStageList()
    {
        if (userStageNodes == null)
        {
            userStageNodes = Global.Manager.UI.Util.GetAllChild(contentUserStageGrp);
            userStageWrap = userStageNodes["GOItemGrid"].transform.GetComponent<EFUIWrapContent>();
            userStageWrap.onInitializeItem = UserStageOnInitializeItem;
        }

        titleGrpNodes["LBContentTitle"].Label.text = Global.Manager.UI.Util.UIText("UI_RANKING_19");
        userStageNodes["GOItemGrid"].GameObject.SetActive(false);
        userStageNodes["GOMyRank"].GameObject.SetActive(false);

        if (Global.Data.Ranking.GetStageTopRanker(OnRankUserStageList) == null)
        {
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.SMALL_CONNECTING_PANEL);
            return;
        }
        else
        {
            SetUserStageRank();
        }
    }

    /// <summary>
    /// Same dismiss-then-popup-or-draw handling as the other list callbacks.
    /// </summary>
    private void OnRankUserStageList(Exception ex, object ack)
    {
        GameObject panel = Global.Manager.UI.Panel.LoadPanel(App.Enum.UI_PANEL.SMALL_CONNECTING_PANEL);
        panel.GetComponent<SubBasePanel>().EndPanel();

        if (ex != null)
        {
            Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[] {
                Global.Manager.UI.Util.UIText("UI_ETC_140"),
                Global.Manager.UI.Util.UIText(ex.Message),
            });

            return;
        }

        SetUserStageRank();
    }

    private void SetUserStageRank()
    {
        // refresh time suggestion
        Global.Manager.UI.Panel.RankSetRefreshTimeCheck(2); // user stage

        // Unlike the other lists, the refresh hint above goes through the panel manager's
        // RankSetRefreshTimeCheck instead of this class's SetRefreshTimeCheck.
        userStageNodes["GOItemGrid"].GameObject.SetActive(true);
        SetUserStageInfoList();
        UserStageList();

        if (Global.Data.User.Nick == string.Empty)
        {
            userStageNodes["GOMyRank"].GameObject.SetActive(false);
        }
        else
        {
            // The last nickname match wins, and userStageRank keeps its earlier value when nothing
            // matches.
            List<GetRank.DailyStageAck.Summary> stageRankList = Global.Data.Ranking.newStageRankList;
            for (int i = 0; i < stageRankList.Count; i++)
            {
                GetRank.DailyStageAck.Summary data = stageRankList[i];
                if (data != null)
                {
                    if (data.nick == Global.Data.User.Nick)
                    {
                        userStageRank = data.ranking;
                    }
                }
            }

            SetMyUserStageData();
        }
    }

    /// <summary>
    /// Creates the nine pooled rows once. Each row starts without data and inactive until the wrap
    /// callback fills it.
    /// </summary>
    private void SetUserStageInfoList()
    {
        if (userStagePrefab == null)
        {
            userStagePrefab = new List<GameObject>();
            for (int i = 0; i < 9 ; ++i)
            {
                if (userStagePrefab.Count > i)
                {
                    UserStageAllcateIcon(Global.Data.Ranking.GetStageRankInfoByIndex(i));
                }
                else
                {
                    UserStageAllcateIcon(null);
                }
            }
        }
    }

    private void UserStageList()
    {
        userStageWrap.SetMinMaxIndex(Global.Data.Ranking.GetStageRankCount());
        userStageWrap.ResetClipping();
        userStageWrap.SortBasedOnScrollMovement();
    }

    void UserStageAllcateIcon(GetRank.DailyStageAck.Summary item)
    {
        GameObject go = Global.Manager.Resource.LoadUiResource("UI/Rank/UserStageRankItem");
        Global.Manager.UI.Util.SetChild(userStageNodes["GOItemGrid"].GameObject, go);
        if (item != null)
        {
            UserStageRankItem rank = go.GetComponent<UserStageRankItem>();
            rank.Init(item);
            go.SetActive(true);
        }
        else
        {
            go.SetActive(false);
        }
        userStagePrefab.Add(go);
    }

    /// <summary>
    /// Recycled-row callback for the stage list, with the same bound and absolute-index rules as
    /// the other lists; the row is renamed to the nickname.
    /// </summary>
    void UserStageOnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (Global.Data.Ranking.GetStageRankCount() > realIndex)
        {
            GetRank.DailyStageAck.Summary stageRank = Global.Data.Ranking.GetStageRankInfoByIndex(Math.Abs(realIndex));
            if (stageRank != null)
            {
                UserStageRankItem item = go.GetComponent<UserStageRankItem>();
                item.Init(stageRank);
                go.name = stageRank.nick.ToString();
                go.SetActive(true);
            }
            else
            {
                go.SetActive(false);
                return;
            }
        }
        else
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Own stage row, hidden when the rank is 0. LBStage1 gets the player's MaxStage and LBStage2
    /// the SumStage from the list, each 0 when the player has no row.
    /// </summary>
    private void SetMyUserStageData()
    {
        if (userStageRank == 0)
        {
            userStageNodes["GOMyRank"].GameObject.SetActive(false);
            return;
        }
        else
        {
            userStageNodes["GOMyRank"].GameObject.SetActive(true);
        }

        if (Global.Data.Guild.Data != null)
        {
            Guild guild = Global.Data.Guild.Data;
            Dictionary<int, GuildIcon.Item> infoList = Table.Manager.Inst.Data.pGuildIcon.Items;

            userStageNodes["GOFlagGrp"].GameObject.SetActive(true);

            userStageNodes["LBGuildName"].Label.text = Global.Data.Guild.Data.name;
            userStageNodes["GOFlagBg"].Sprite.color
                = Global.Manager.UI.Util.ConvertColorHex(infoList[Math.Max(1, guild.emblem.bg)].BG_Color);
            userStageNodes["GOMark"].Sprite.color
                = Global.Manager.UI.Util.ConvertColorHex(infoList[Math.Max(1, guild.emblem.color)].Icon_Color);
            userStageNodes["GOMark"].Sprite.spriteName
                = infoList[Math.Max(1, guild.emblem.mark)].Icon;
        }
        else
        {
            userStageNodes["LBGuildName"].Label.text = "-";
            userStageNodes["GOFlagGrp"].GameObject.SetActive(false);
        }

        // ranking			
        userStageNodes["LBRanking"].Label.text = string.Format("{0}", userStageRank);

        int listMaxStage = 0;
        int listSumStage = 0;

        List<GetRank.DailyStageAck.Summary> stageRankList = Global.Data.Ranking.newStageRankList;
        for (int i = 0; i < stageRankList.Count; i++)
        {
            GetRank.DailyStageAck.Summary data = stageRankList[i];
            if (data != null)
            {
                if (data.nick == Global.Data.User.Nick)
                {
                    listMaxStage = data.MaxStage;
                    listSumStage = data.SumStage;
                }
            }
        }

        userStageNodes["LBStage1"].Label.text = listMaxStage.ToString();
        userStageNodes["LBStage2"].Label.text = listSumStage.ToString();

        userStageNodes["LBName"].Label.text = Global.Data.User.Nick;
        userStageNodes["LBLevel"].Label.text = string.Format("{0}", Global.Data.User.PartyLv);

        //medal
        userStageNodes["SPMedal"].Sprite.gameObject.SetActive(false);

        string medalName = Global.Manager.UI.Util.GetStageRankMedalIconName(userStageRank);
        if (!String.IsNullOrEmpty(medalName))
        {
            userStageNodes["SPMedal"].Sprite.gameObject.SetActive(true);
            userStageNodes["SPMedal"].Sprite.spriteName = medalName;
        }
    }
    #endregion

    #region ENUM
    /// <summary>
    /// Panel modes. Only their names are compared in this class; their numbers are never cast or
    /// stored.
    /// </summary>
    public enum SHOWRANKTYPE
    {
        WORLD = 0,
        GROUP,
        MYRECORD,
        HELP,
    };


    /// <summary>
    /// List types. Their integer values leave this class as keys: RankingGroupInfoList lookups, the
    /// user's RankGroupMap ranktype, the refresh type in SetGroupRank and GroupRankRewardItem.Init
    /// all receive the int form. For example, GROUP_USER_STAGE is 6 and GROUP_KAMRA is 9, so
    /// inserting or reordering members changes those keys.
    /// </summary>
    public enum TYPE
    {
        NONE = 0,
        USER_CANDY,
        GUILD_CANDY,
        USER_STAGE,
        WEAPON_SCORE,
        CHARACTER_SCORE,
        GROUP_USER_STAGE,
        GROUP_WEAPON_SCORE,
        GROUP_CHARACTER_SCORE,
		GROUP_KAMRA,
		REWARD_WAIT,
    };
    #endregion
}
