/*
 * Shows guild members ranked in one of four lists (stage, candy, weapon, character), each sorted
 * by its own score and drawn through a recycling wrap-content grid. Init must run first: its first
 * call gathers popup nodes, wires clicks and sets labels, and every call resets to the stage
 * ranking and redraws through SetData. SetData shows only the content group for nowType and calls
 * that type's builder. The builder re-reads and sorts the member list, binds the wrap callback and
 * creates seven rows once. The refresh button refetches guild data, re-running Init when it
 * returns, then locks itself behind a one-second countdown coroutine.
 */
using App.Data;
using App.Net;
using App.UI;
using Core.Utils;
using Table;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Join = App.Net.Guild.Join;

public class NewGuildRankTab : MonoBehaviour
{
    private Join item;

    /// <summary>
    /// Opens and closes the type popup; its LBRankSelectName child label shows the current type's
    /// name.
    /// </summary>
    public GameObject RankSelectBtn;
    /// <summary>
    /// Popup holding one selectable label and one selection background per ranking type, looked up
    /// by name through RankPop_nodes.
    /// </summary>
    public Transform RankPopList;

    /// <summary>
    /// Content groups, one per ranking type. SetData keeps only the group matching nowType active.
    /// Each group is expected to contain a GOItemGrid child carrying an EFUIWrapContent.
    /// </summary>
    public Transform contentUserStageGrp;
    public Transform contentUserCandyGrp;
    public Transform contentWeaponGrp;
    public Transform contentCharacterGrp;

    /// <summary>
    /// Its Label child shows the mm:ss cooldown while refresh is locked, and a single space when
    /// refresh is usable.
    /// </summary>
    public GameObject RefreshBtn;

    /// <summary>
    /// Child maps of each content group, built on the first build of that list; null means that
    /// list has never been shown yet.
    /// </summary>
    Dictionary<string, UnityNode> Stage_nodes;
    Dictionary<string, UnityNode> Candy_nodes;
    Dictionary<string, UnityNode> Weapon_nodes;
    Dictionary<string, UnityNode> Character_nodes;
    /// <summary>
    /// Child map of RankPopList, filled once in Init and read by SetEvent and RankSelectMark.
    /// </summary>
    Dictionary<string, UnityNode> RankPop_nodes;

    /// <summary>
    /// Ranking kinds; each one picks a content group, a sort order, a row prefab and a UI text key.
    /// </summary>
    public enum TYPE
    {
        STAGE_SCORE = 0,
        CANDY_SCORE = 1,
        WEAPON_SCORE = 2,
        CHARACTER_SCORE = 3,
    }

    /// <summary>
    /// Wrap components, fetched again on every list build from the GOItemGrid node of the matching
    /// group.
    /// </summary>
    private EFUIWrapContent StageScoreWrap;
    private EFUIWrapContent CandyScoreWrap;
    private EFUIWrapContent WeaponScoreWrap;
    private EFUIWrapContent CharacterScoreWrap;

    /// <summary>
    /// Rows created for each list; an empty list is what triggers the one-time creation of seven
    /// rows.
    /// </summary>
    private List<GameObject> StageScorePrefab;
    private List<GameObject> CandyScorePrefab;
    private List<GameObject> WeaponScorePrefab;
    private List<GameObject> CharacterScorePrefab;


    private GameObject ItemGrid;

    /// <summary>
    /// Member list shared by the builders and the wrap callbacks. Each builder reassigns it from
    /// global guild data and sorts it before binding, so the callbacks index into the most recently
    /// sorted order.
    /// </summary>
    private List<Join> GuildMembers;

    /// <summary>
    /// Seconds left before refresh can be pressed again, counted down by one on each coroutine
    /// tick.
    /// </summary>
    private int RefreshTime;

    /// <summary>
    /// UI text keys per type, used both for the popup entries and for the select button label.
    /// </summary>
    Dictionary<TYPE, string> typeTxt = new Dictionary<TYPE, string>
    {
        { TYPE.STAGE_SCORE, "UI_RANKING_09" },
        { TYPE.CANDY_SCORE, "UI_RANKING_26" },
        { TYPE.WEAPON_SCORE, "UI_RANKING_15" },
        { TYPE.CHARACTER_SCORE, "UI_RANKING_16" }
    };

    /// <summary>
    /// isFirst guards the one-time setup in Init. isRefreshActive is true when the refresh button
    /// may be pressed, and false while the countdown runs.
    /// </summary>
    bool isFirst;
    bool isOpenRankSelectList;
    bool isRefreshActive;

    /// <summary>
    /// Current ranking type, read by SetData and RankSelectMark.
    /// </summary>
    TYPE nowType;

    /// <summary>
    /// 길드원 랭킹 목록을 갱신해서 화면에 뿌려준다.
    /// </summary>
    public void Init()
    {
        // Hides the whole tab and skips all setup when the guild controller table's entry at index
        // 7 has Controller 0.
        if (Singleton<Table.Manager>.Inst.Data.pGuild_Controller.Items[7].Controller == 0)
        {
            gameObject.SetActive(false);
            return;
        }

        // Resetting here means every Init, including the one run after a refresh, returns to the
        // stage list.
        nowType = TYPE.STAGE_SCORE;

        if (!isFirst)
        {
            isFirst = true;



            // Must come before SetEvent, whose popup handlers are looked up by name in this map.
            RankPop_nodes = Global.Manager.UI.Util.GetAllChild(RankPopList);

            GuildMembers = Global.Data.Guild.Data.joins;

            SetEvent();
            SetLabel();

            // Zero seconds with refresh enabled: the button starts usable and its label blank.
            RefreshTime = 0;
            isRefreshActive = true;

            RefreshBtn.transform.Find("Label").GetComponent<UILabel>().text = " ";


        }

        // When Init runs while the countdown is pending, as in the callback after a refresh click,
        // the countdown coroutine is added again under its key.
        if (!isRefreshActive)
        {
            Global.Manager.UI.Panel.CoroutineManager.Add("Guild_get_refresh_btn", CRUCheckRefreshTime());
        }



        // Every Init closes the type popup before redrawing.
        isOpenRankSelectList = false;
        RankPopList.gameObject.SetActive(false);
        SetData();
    }

    void SetEvent()
    {
        UIEventListener.Get(RankSelectBtn).onClick = ClickSwapBtn;
        UIEventListener.Get(RankPop_nodes["LBStageRank"].GameObject).onClick = (go) => ClickSelectList(TYPE.STAGE_SCORE);
        UIEventListener.Get(RankPop_nodes["LBCandyRank"].GameObject).onClick = (go) => ClickSelectList(TYPE.CANDY_SCORE);
        UIEventListener.Get(RankPop_nodes["LBWeaponRank"].GameObject).onClick = (go) => ClickSelectList(TYPE.WEAPON_SCORE);
        UIEventListener.Get(RankPop_nodes["LBCharacterRank"].GameObject).onClick = (go) => ClickSelectList(TYPE.CHARACTER_SCORE);

        UIEventListener.Get(RefreshBtn.gameObject).onClick = RefreshBtnClick;
    }

    void RefreshBtnClick(GameObject go)
    {
        // Presses during the countdown are ignored.
        if (isRefreshActive)
        {
            // Sets the guild data's bRefreshInfo flag before the fetch. The callback re-runs Init
            // whatever its exception argument holds, so the lists are redrawn from whatever data
            // is then present.
            Global.Data.Guild.bRefreshInfo = true;

            Global.Data.Guild.Get((ex, c) =>
            {
                Init();
            });

            // The lock and countdown start as soon as the request is sent, without waiting for the
            // reply. RefreshTime comes from the table constant GUILD_RANK_REFRESH_TIME, truncated
            // to int.
            isRefreshActive = false;

            RefreshTime = (int)TableConst.Instance.GUILD_RANK_REFRESH_TIME;
            Global.Manager.UI.Panel.CoroutineManager.Add("Guild_get_refresh_btn", CRUCheckRefreshTime());
        }
    }

    /// <summary>
    /// One countdown tick. Each run waits a second, decrements RefreshTime and shows it. It then
    /// either finishes or replaces its own registration with a fresh instance, so the countdown is
    /// a chain of one-tick coroutines under a single key.
    /// </summary>
    IEnumerator CRUCheckRefreshTime()
    {
        // A tick that starts while refresh is already enabled removes its key and stops without
        // touching the label.
        if (isRefreshActive)
        {
            Global.Manager.UI.Panel.CoroutineManager.Del("Guild_get_refresh_btn");
            yield break;
        }

        yield return new WaitForSeconds(1.0f);

        RefreshTime--;

        // Example: RefreshTime 125 after the decrement gives min 2 and second 5, shown as 02:05.
        int min = RefreshTime / 60;
        int second = RefreshTime % 60;
        string formatted = string.Format("{0:00}:{1:00}", min, second);

        RefreshBtn.transform.Find("Label").GetComponent<UILabel>().text = formatted;

        // At zero the label is blanked, refresh is re-enabled and the key removed, which ends the
        // chain.
        if (RefreshTime <= 0)
        {
            RefreshBtn.transform.Find("Label").GetComponent<UILabel>().text = " ";
            isRefreshActive = true;
            Global.Manager.UI.Panel.CoroutineManager.Del("Guild_get_refresh_btn");

            yield break;
        }

        // Removes this key, then adds a new instance for the next second.
        Global.Manager.UI.Panel.CoroutineManager.Del("Guild_get_refresh_btn");
        Global.Manager.UI.Panel.CoroutineManager.Add("Guild_get_refresh_btn", CRUCheckRefreshTime());
    }

    /// <summary>
    /// Toggles the type popup; opening it also marks the current type.
    /// </summary>
    void ClickSwapBtn(GameObject go)
    {
        if (isOpenRankSelectList)
        {
            RankPopList.gameObject.SetActive(false);
            isOpenRankSelectList = false;
        }
        else
        {
            RankPopList.gameObject.SetActive(true);
            RankSelectMark();
            isOpenRankSelectList = true;
        }
    }

    void RankSelectMark()
    {
        // All four selection backgrounds are cleared first, so only the one matching nowType stays
        // visible.
        RankPop_nodes["SPStageBGSelect"].GameObject.SetActive(false);
        RankPop_nodes["SPCandyBGSelect"].GameObject.SetActive(false);
        RankPop_nodes["SPWeaponBGSelect"].GameObject.SetActive(false);
        RankPop_nodes["SPCharacterBGSelect"].GameObject.SetActive(false);

        switch (nowType)
        {
            case TYPE.STAGE_SCORE:
                {
                    RankPop_nodes["SPStageBGSelect"].GameObject.SetActive(true);
                    break;
                }
            case TYPE.CANDY_SCORE:
                {
                    RankPop_nodes["SPCandyBGSelect"].GameObject.SetActive(true);
                    break;
                }
            case TYPE.WEAPON_SCORE:
                {
                    RankPop_nodes["SPWeaponBGSelect"].GameObject.SetActive(true);
                    break;
                }
            case TYPE.CHARACTER_SCORE:
                {
                    RankPop_nodes["SPCharacterBGSelect"].GameObject.SetActive(true);
                    break;
                }
        }
    }

    /// <summary>
    /// Closes the popup, records the chosen type and redraws. Choosing the type already shown still
    /// rebuilds its list.
    /// </summary>
    void ClickSelectList(TYPE selectType)
    {
        RankPopList.gameObject.SetActive(false);
        isOpenRankSelectList = false;

        nowType = selectType;

        ChangeRankType();
    }

    /// <summary>
    /// 길드 랭킹에서 보여줄 랭킹 타입을 바꾼다.
    /// </summary>
    public void ChangeRankType()
    {
        string typeName = RankSelectBtn.transform.Find("LBRankSelectName").GetComponent<UILabel>().text;
        // Redraws through SetData using nowType, which ClickSelectList has already set.
        SetData();
    }

    void SetLabel()
    {
        // Fills the popup's four entry labels with localized text. The labels are found by path
        // under Grid, not through RankPop_nodes.
        RankPopList.transform.Find("Grid/LBStageRank").GetComponent<UILabel>().text = Global.Manager.UI.Util.UIText(typeTxt[TYPE.STAGE_SCORE]);
        RankPopList.transform.Find("Grid/LBCandyRank").GetComponent<UILabel>().text = Global.Manager.UI.Util.UIText(typeTxt[TYPE.CANDY_SCORE]);
        RankPopList.transform.Find("Grid/LBWeaponRank").GetComponent<UILabel>().text = Global.Manager.UI.Util.UIText(typeTxt[TYPE.WEAPON_SCORE]);
        RankPopList.transform.Find("Grid/LBCharacterRank").GetComponent<UILabel>().text = Global.Manager.UI.Util.UIText(typeTxt[TYPE.CHARACTER_SCORE]);
    }

    /// <summary>
    /// 선택한 타입에 따른 데이터를 만들어 출력한다.
    /// 1. 선택 타입을 확인해서 라벨에 뿌려준다.
    /// 2. 타입에 따른 리스트 데이터를 생성해서 보여준다.
    /// </summary>
    public void SetData()
    {
        // Every TYPE value has an entry in typeTxt, so this lookup always finds a key.
        var typeName = typeTxt[nowType];

        string label = Global.Manager.UI.Util.UIText(typeName);
        RankSelectBtn.transform.Find("LBRankSelectName").GetComponent<UILabel>().text = label;

        // All four groups are hidden first, so exactly one is active after the switch.
        contentUserCandyGrp.gameObject.SetActive(false);
        contentUserStageGrp.gameObject.SetActive(false);
        contentWeaponGrp.gameObject.SetActive(false);
        contentCharacterGrp.gameObject.SetActive(false);

        switch (nowType)
        {
            case TYPE.STAGE_SCORE:
                {
                    contentUserStageGrp.gameObject.SetActive(true);
                    SetGuildStageList();
                    break;
                }
            case TYPE.CANDY_SCORE:
                {
                    contentUserCandyGrp.gameObject.SetActive(true);
                    SetGuildCandyList();
                    break;
                }
            case TYPE.WEAPON_SCORE:
                {
                    contentWeaponGrp.gameObject.SetActive(true);
                    SetGuildWeaponList();
                    break;
                }
            case TYPE.CHARACTER_SCORE:
                {
                    contentCharacterGrp.gameObject.SetActive(true);
                    SetGuildCharacterList();
                    break;
                }
        }
 
    }

    void SetGuildStageList()
    {
        // First build of this list: creates its row list and its child map.
        if (Stage_nodes == null)
        {
            StageScorePrefab = new List<GameObject>();
            Stage_nodes = Global.Manager.UI.Util.GetAllChild(contentUserStageGrp);
        }

        // Re-read on every build so refreshed data is used; List.Sort then reorders this list in
        // place.
        GuildMembers = Global.Data.Guild.Data.joins;

        // Orders by maxLv descending, with ties broken by nick in reverse of string CompareTo
        // order. Example: maxLv 40 ranks above 35, and two members at 40 named "Bo" and "Al" put
        // "Bo" first.
        GuildMembers.Sort(delegate (Join a, Join b)
        {
            if (a.maxLv > b.maxLv)
            {
                return -1;
            }
            else if (a.maxLv == b.maxLv)
            {
                return a.nick.CompareTo(b.nick) * -1;
            }
            else
            {
                return 1;
            }
        });

        // Binds the wrap to the sorted list. On the first build this happens before any rows
        // exist.
        SetGuildStageListItem();

        // Seven row objects are created only when this list has none yet; later builds reuse them
        // through the wrap callback.
        if (StageScorePrefab.Count < 1)
        {
            for (int i = 0; i < 7; ++i)
            {
                if (StageScorePrefab.Count > i)
                {
                    GuildStage_allocation(GuildMembers[i]);
                }
                else
                {
                    GuildStage_allocation(null);
                }
            }
        }
    }

    void SetGuildCandyList()
    {
        // Same one-time setup as the stage list, for the candy group.
        if (Candy_nodes == null)
        {
            CandyScorePrefab = new List<GameObject>();
            Candy_nodes = Global.Manager.UI.Util.GetAllChild(contentUserCandyGrp);
        }

        GuildMembers = Global.Data.Guild.Data.joins;

        // Adds a zero entry for each of the keys 7030, 7020 and 7010 that a member lacks, so the
        // comparer below can index all three without a missing-key exception. This writes into the
        // members' own candy maps.
        for (int i = 0; i < GuildMembers.Count; ++i)
        {
            Join user = GuildMembers[i];
            if (!user.candy.ContainsKey(7030L))
            {
                user.candy.Add(7030L, 0);
            }

            if (!user.candy.ContainsKey(7020L))
            {
                user.candy.Add(7020L, 0);
            }

            if (!user.candy.ContainsKey(7010L))
            {
                user.candy.Add(7010L, 0);
            }
        }

        // Compares candy[7030] descending, then candy[7020], then candy[7010], then nick reversed.
        // Example: a has 5 and 1 and b has 5 and 3 at 7030 and 7020. The 7030 values tie and a's
        // 7020 is not greater, so it returns 1 and b ranks higher.
        GuildMembers.Sort(delegate (Join a, Join b)
        {
            bool isCharaA1 = a.candy[7030L] > b.candy[7030L];
            if (a.candy[7030L] == b.candy[7030L])
            {
                bool isCharaA2 = a.candy[7020L] > b.candy[7020L];
                if (a.candy[7020L] == b.candy[7020L])
                {
                    bool isCharaA3 = a.candy[7010L] > b.candy[7010L];
                    if (a.candy[7010L] == b.candy[7010L])
                    {
                        return a.nick.CompareTo(b.nick) * -1;
                    }
                    else if (isCharaA3)
                    {
                        return -1;
                    }
                    else
                    {
                        return 1;
                    }
                }
                else if (isCharaA2)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            }
            else if (isCharaA1)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        });

        SetGuildCandyListItem();

        if (CandyScorePrefab.Count < 1)
        {
            for (int i = 0; i < 7; ++i)
            {
                if (CandyScorePrefab.Count > i)
                {
                    GuildCandy_allocation(GuildMembers[i]);
                }
                else
                {
                    GuildCandy_allocation(null);
                }
            }
        }
    }

    void SetGuildWeaponList()
    {
        if (Weapon_nodes == null)
        {
            WeaponScorePrefab = new List<GameObject>();
            Weapon_nodes = Global.Manager.UI.Util.GetAllChild(contentWeaponGrp);
        }

        GuildMembers = Global.Data.Guild.Data.joins;

        // Orders by weaponPower descending, with ties broken by nick reversed as in the stage
        // list.
        GuildMembers.Sort(delegate (Join a, Join b)
        {
            if (a.weaponPower > b.weaponPower)
            {
                return -1;
            }
            else if (a.weaponPower == b.weaponPower)
            {
                return a.nick.CompareTo(b.nick) * -1;
            }
            else
            {
                return 1;
            }
        });

        SetGuildWeaponListItem();

        if (WeaponScorePrefab.Count < 1)
        {
            for (int i = 0; i < 7; ++i)
            {
                if (WeaponScorePrefab.Count > i)
                {
                    GuildWeapon_allocation(GuildMembers[i]);
                }
                else
                {
                    GuildWeapon_allocation(null);
                }
            }
        }
    }

    void SetGuildCharacterList()
    {
        if (Character_nodes == null)
        {
            CharacterScorePrefab = new List<GameObject>();
            Character_nodes = Global.Manager.UI.Util.GetAllChild(contentCharacterGrp);
        }

        GuildMembers = Global.Data.Guild.Data.joins;

        // Orders by characterPower descending, with ties broken by nick reversed.
        GuildMembers.Sort(delegate (Join a, Join b)
        {
            if (a.characterPower > b.characterPower)
            {
                return -1;
            }
            else if (a.characterPower == b.characterPower)
            {
                return a.nick.CompareTo(b.nick) * -1;
            }
            else
            {
                return 1;
            }
        });

        SetGuildCharacterListItem();

        if (CharacterScorePrefab.Count < 1)
        {
            for (int i = 0; i < 7; ++i)
            {
                if (CharacterScorePrefab.Count > i)
                {
                    GuildCharacter_allocation(GuildMembers[i]);
                }
                else
                {
                    GuildCharacter_allocation(null);
                }
            }
        }
    }

    /// <summary>
    /// Loads the stage row from its UI resource path, parents it under the stage group's GOItemGrid
    /// node and records it in StageScorePrefab.
    /// </summary>
    void GuildStage_allocation(Join item)
    {
        GameObject GuildListItem = Global.Manager.Resource.LoadUiResource("UI/New Guild/NewGuildStageRankItem", true);

        Global.Manager.UI.Util.SetChild(Stage_nodes["GOItemGrid"].GameObject, GuildListItem, -1);

        StageScorePrefab.Add(GuildListItem);
    }

    /// <summary>
    /// Same as the stage allocation, using the candy row resource, the candy grid and
    /// CandyScorePrefab.
    /// </summary>
    void GuildCandy_allocation(Join item)
    {
        GameObject GuildListItem = Global.Manager.Resource.LoadUiResource("UI/New Guild/NewGuildCandyRankItem", true);

        Global.Manager.UI.Util.SetChild(Candy_nodes["GOItemGrid"].GameObject, GuildListItem, -1);

        CandyScorePrefab.Add(GuildListItem);
    }

    /// <summary>
    /// Same as the stage allocation, using the weapon row resource, the weapon grid and
    /// WeaponScorePrefab.
    /// </summary>
    void GuildWeapon_allocation(Join item)
    {
        GameObject GuildListItem = Global.Manager.Resource.LoadUiResource("UI/New Guild/NewGuildWeaponRankItem", true);

        Global.Manager.UI.Util.SetChild(Weapon_nodes["GOItemGrid"].GameObject, GuildListItem, -1);

        WeaponScorePrefab.Add(GuildListItem);
    }

    /// <summary>
    /// Same as the stage allocation, using the character row resource, the character grid and
    /// CharacterScorePrefab.
    /// </summary>
    void GuildCharacter_allocation(Join item)
    {
        GameObject GuildListItem = Global.Manager.Resource.LoadUiResource("UI/New Guild/NewGuildCharacterRankItem", true);

        Global.Manager.UI.Util.SetChild(Character_nodes["GOItemGrid"].GameObject, GuildListItem, -1);

        CharacterScorePrefab.Add(GuildListItem);
    }

    void SetGuildStageListItem()
    {
        // Assigns the row callback and bounds the wrap's indexes by the member count after
        // sorting. Example: with 12 members, realIndex 12 and above fall outside the list and the
        // callback hides those rows.
        StageScoreWrap = Stage_nodes["GOItemGrid"].transform.GetComponent<EFUIWrapContent>();
        StageScoreWrap.onInitializeItem = StageScoreOnInitializeItem;
        StageScoreWrap.SetMinMaxIndex(GuildMembers.Count);
        StageScoreWrap.ResetClipping();
        StageScoreWrap.SortBasedOnScrollMovement();
    }

    void SetGuildCandyListItem()
    {
        // Same binding as the stage list, for the candy grid and its callback.
        CandyScoreWrap = Candy_nodes["GOItemGrid"].transform.GetComponent<EFUIWrapContent>();
        CandyScoreWrap.onInitializeItem = CandyScoreOnInitializeItem;
        CandyScoreWrap.SetMinMaxIndex(GuildMembers.Count);
        CandyScoreWrap.ResetClipping();
        CandyScoreWrap.SortBasedOnScrollMovement();
    }

    void SetGuildWeaponListItem()
    {
        // Same binding as the stage list, for the weapon grid and its callback.
        WeaponScoreWrap = Weapon_nodes["GOItemGrid"].transform.GetComponent<EFUIWrapContent>();
        WeaponScoreWrap.onInitializeItem = WeaponScoreOnInitializeItem;
        WeaponScoreWrap.SetMinMaxIndex(GuildMembers.Count);
        WeaponScoreWrap.ResetClipping();
        WeaponScoreWrap.SortBasedOnScrollMovement();
    }

    void SetGuildCharacterListItem()
    {
        // Same binding as the stage list, for the character grid and its callback.
        CharacterScoreWrap = Character_nodes["GOItemGrid"].transform.GetComponent<EFUIWrapContent>();
        CharacterScoreWrap.onInitializeItem = CharacterScoreOnInitializeItem;
        CharacterScoreWrap.SetMinMaxIndex(GuildMembers.Count);
        CharacterScoreWrap.ResetClipping();
        CharacterScoreWrap.SortBasedOnScrollMovement();
    }

    /// <summary>
    /// Fills one recycled row. realIndex is the member's position in the sorted list and the
    /// displayed rank is realIndex + 1, so index 0 shows rank 1.
    /// </summary>
    void StageScoreOnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Rows at or past the member count are hidden.
        if (GuildMembers.Count > realIndex)
        {
            // A negative index returns early and leaves the row as it was.
            if (GuildMembers == null || GuildMembers.Count < realIndex || realIndex < 0)
            {
                return;
            }

            var item = GuildMembers[System.Math.Abs(realIndex)];

            if (item != null)
            {
                NewGuildStageRankItem comp = go.GetComponent<NewGuildStageRankItem>();

                // The row component receives the member and its 1-based rank.
                comp.Init(item, realIndex + 1);

                // The row object is renamed to the member's nick.
                go.name = item.nick.ToString();
                go.SetActive(true);
            }
            else
            {
                // A null entry in the member list hides its row instead of drawing it.
                go.SetActive(false);
            }
        }
        else
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Same row filling as the stage callback, using NewGuildCandyRankItem on the row.
    /// </summary>
    void CandyScoreOnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (GuildMembers.Count > realIndex)
        {
            if (GuildMembers == null || GuildMembers.Count < realIndex || realIndex < 0)
            {
                return;
            }

            var item = GuildMembers[System.Math.Abs(realIndex)];

            if (item != null)
            {
                NewGuildCandyRankItem comp = go.GetComponent<NewGuildCandyRankItem>();

                comp.Init(item, realIndex + 1);

                go.name = item.nick.ToString();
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
    /// Same row filling as the stage callback, using NewGuildWeaponRankItem on the row.
    /// </summary>
    void WeaponScoreOnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (GuildMembers.Count > realIndex)
        {
            if (GuildMembers == null || GuildMembers.Count < realIndex || realIndex < 0)
            {
                return;
            }

            var item = GuildMembers[System.Math.Abs(realIndex)];

            if (item != null)
            {
                NewGuildWeaponRankItem comp = go.GetComponent<NewGuildWeaponRankItem>();

                comp.Init(item, realIndex + 1);

                go.name = item.nick.ToString();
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
    /// Same row filling as the stage callback, using NewGuildCharacterRankItem on the row.
    /// </summary>
    void CharacterScoreOnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (GuildMembers.Count > realIndex)
        {
            if (GuildMembers == null || GuildMembers.Count < realIndex || realIndex < 0)
            {
                return;
            }

            var item = GuildMembers[System.Math.Abs(realIndex)];

            if (item != null)
            {
                NewGuildCharacterRankItem comp = go.GetComponent<NewGuildCharacterRankItem>();

                comp.Init(item, realIndex + 1);

                go.name = item.nick.ToString();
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
}
