/*
 * Shows the details of one character: the id passed to Init or SetStatsInfo is checked against the
 * UI unit data, and the panel closes itself when the id is missing, belongs to a helper or is not
 * owned. Otherwise it fills a header with name, grade, portrait, costume, story and skill, then
 * rebuilds up to three stat lists. Each list is a pool of row objects under its own grid, reused
 * slot by slot through the shared counter unitListObejctCount and grown from a prefab when it runs
 * out. After the rows are filled, the grids are repositioned, then the outer table, then the
 * scroll view is reset. SetSaleBtn enables the diamond or karma buy buttons, whose clicks send a
 * PcShopBuy request. OnShopBuyResp then updates the user's assets, selects the character on
 * GameInfoPanel and closes this panel.
 */
using UnityEngine;
using System.Collections.Generic;
using Core.Utils;
using Core.BigInt;
using Table;
using App;
using App.UI;
using App.Net;
using static Table.Sheet.Character;
using static Table.Sheet.Helper;
using App.Enum;
using static Table.Sheet.Costume;
using STATS_UNIT_TYPE = App.UI.Data.STATS_UNIT_TYPE;
/// <summary>
/// Panel whose fields persist across openings: Init rebuilds node lookups only while nodes is null,
/// and the row pools only grow.
/// </summary>
public class CharacterInfoPanel : TSBasePanel
{
    /// <summary>
    /// 노드 네임 캐쉬용
    /// </summary>
    Dictionary<string, App.UI.UnityNode> nodes;
    
    /// <summary>
    /// 호출시 넘어온 넘버, 유저의 소유 정보가 아직 없을때의 값을 위한것
    /// </summary>
    int nowIdx;

    /// <summary>
    /// 한번 가져온 후 캐싱
    /// </summary>
    Table.Sheet.Character.Item charTableItem;
    /// <summary>
    /// UI unit entry for nowIdx. It is cleared together with charTableItem on rejection;
    /// SetUnitStatList reloads it, and SetSheepKnightList reloads it when it is null, before they
    /// use Base.
    /// </summary>
    App.UI.Unit currentUnit;

    /// <summary>
    /// Each grid parents the rows of one stat list. ListTable stacks the sections, so it is
    /// repositioned after the grids have settled.
    /// </summary>
    UIGrid BaseStatGrid;
    UIGrid UnitStatGrid;
    UIGrid PartyStatGrid;
    UITable ListTable;

    /// <summary>
    /// Row pools. Index i of each list is the i-th visible row of that section. Rows are only
    /// appended here and are hidden with SetActive(false) instead of being destroyed.
    /// </summary>
    List<GameObject> BaseStatObjects;
    List<GameObject> UnitStatObjects;
    List<GameObject> PartyStatObjects;

    /// <summary>
    /// Atlas paths passed to AtlasPool.Get for the large portrait when no costume is worn.
    /// </summary>
    string bigIconAtlas = "Atlas/Common/Big Icon";
    string costumeAtlas = "Atlas/Common/Costume Icon01";

    /// <summary>
    /// Character id for which SetUnitStatList adds the jump rows and calls SetSheepKnightList.
    /// </summary>
    const int SHEEP_KNIGHT = 1007;

    /// <summary>
    /// Handed to SetScreenResolution as the last step of Init.
    /// </summary>
    public GameObject AnchorPivotObject;

    #region 재사용 UI 용 초기화
    /// <summary>
    /// 추가될 UI 카운트
    /// </summary>
    int unitListObejctCount = 0;
    #endregion

    /// <summary>
    /// data[0] carries the character id. The node cache and the close-button binding are built
    /// once, pools are created if absent, then the id is checked and the header and lists are
    /// filled before base.Init runs.
    /// </summary>
    public override void Init(UI_PANEL panel, params object[] data)
    {
        // A null cache marks the first Init on this instance, so the grid lookups and
        // SetButtonEvent run together only once.
        if (nodes == null)
        {
            nodes = Global.Manager.UI.Util.GetAllChild(this.mainPanel.transform);
            BaseStatGrid = nodes["GOBaseStateGrid"].GameObject.GetComponent<UIGrid>();
            UnitStatGrid = nodes["GOStateGrid"].GameObject.GetComponent<UIGrid>();
            PartyStatGrid = nodes["GOPartyStateGrid"].GameObject.GetComponent<UIGrid>();
            ListTable = nodes["GOListTable"].GameObject.GetComponent<UITable>();
            SetButtonEvent();
        }
        // The pools are created lazily and then kept, so rows made on earlier openings are reused
        // rather than loaded again.
        if (BaseStatObjects == null)
        {
            BaseStatObjects = new List<GameObject>();
        }
        if (UnitStatObjects == null)
        {
            UnitStatObjects = new List<GameObject>();
        }
        if (PartyStatObjects == null)
        {
            PartyStatObjects = new List<GameObject>();
        }

        // Unboxing requires data[0] to be a boxed int; another type throws InvalidCastException,
        // and an empty array throws IndexOutOfRangeException.
        nowIdx = (int)data[0];

        // An unknown id closes the panel at once. Only nowIdx has changed at this point, and
        // base.Init is not reached.
        if (!Global.Manager.UI.Data.Unit.ContainsKey(nowIdx))
        {
            EndPanel();
            return;
        }

        // Helpers and unowned units are rejected. Both references are nulled first so that nothing
        // from a previously shown character stays in them.
        if (Global.Manager.UI.Data.Unit[nowIdx].isHelper || !Global.Manager.UI.Data.Unit[nowIdx].isHave)
        {
            charTableItem = null;
            currentUnit = null;

            EndPanel();
            return;
        }

        // Caches the sheet row and the Unit entry for nowIdx, which the Set* methods below rely
        // on.
        charTableItem = Singleton<Table.Manager>.Inst.Data.pCharacter.Items[nowIdx];
        currentUnit = Global.Manager.UI.Data.Unit[nowIdx];

        // Ownership picks the layout: the purchase buttons with the base stats only, or the full
        // owned info with all three stat lists.
        if (!Global.Manager.UI.Data.Unit[nowIdx].isHave)
        {
            SetSaleBtn();
            SetNotHaveCharacterList();
        }
        else
        {
            SetCharacterInfo();
            SetStatList();
        }

        // base.Init runs only after the content is filled, followed by the screen resolution
        // adjustment.
        base.Init(panel, data);
        SetScreenResolution(AnchorPivotObject);
    }

    /// <summary>
    /// Runs at the end of the open animation and repeats the table reposition and scroll reset done
    /// by the list builders. The scroll view component is optional, and the reset is skipped when
    /// it is missing.
    /// </summary>
    public override void OpenAniEndEvent()
    {
        ListTable.repositionNow = true;
        ListTable.Reposition();

        UIScrollView scrollView = nodes["GOScrollView"].GameObject.GetComponent<UIScrollView>();

        if (scrollView)
        {
            scrollView.ResetPosition();
        }
    }

    /// <summary>
    /// 보유중인 캐릭터
    /// </summary>
    void SetCharacterInfo()
    {
        string gradeString = Global.Manager.UI.Data.Unit[nowIdx].Grade.ToString();

        nodes["LBGrade"].Label.gameObject.SetActive(true);
        nodes["LBGrade"].Label.text = gradeString;
        nodes["LBCharacterName"].Label.text = Global.Manager.UI.Data.Unit[nowIdx].Desc.Name;


        // A costume value of 0 means none. Any other value is a key into pCostume, and an absent
        // key throws. The costume row supplies both the atlas path and the sprite name, and the
        // alarm marker is shown.
        if (Global.Manager.UI.Data.Unit[nowIdx].Base.Costume != 0)
        {
            nodes["GOCostumeAlarm"].GameObject.SetActive(true);
            Table.Sheet.Costume.Item costumeData = Singleton<Table.Manager>.Inst.Data.pCostume.Items[Global.Manager.UI.Data.Unit[nowIdx].Base.Costume];
            nodes["SPBigIconCharacter"].Sprite.atlas = Global.Manager.UI.Data.AtlasPool.Get(costumeData.Character_BigIcon_Path);
            nodes["SPBigIconCharacter"].Sprite.spriteName = costumeData.Character_BigIcon;
        }
        else
        {
            nodes["GOCostumeAlarm"].GameObject.SetActive(false);
            nodes["SPBigIconCharacter"].Sprite.atlas = Global.Manager.UI.Data.AtlasPool.Get(bigIconAtlas);
            nodes["SPBigIconCharacter"].Sprite.spriteName = charTableItem.Sale_Img;
        }

        nodes["SPCharacterIcon"].Sprite.spriteName = Global.Manager.UI.Util.GetCharcterIcon(nowIdx, false);

        nodes["LBCharInfoDesc"].Label.text = charTableItem.Char_Story;

        var activeDataList = Singleton<Table.Manager>.Inst.GenData.Active[nowIdx];
        // Active entries with IsSkill equal to 0 are skipped. Each other entry overwrites the
        // skill icon, so the last matching entry in the list is the one displayed.
        for (int i = 0; i < activeDataList.Count; i++)
        {
            if (activeDataList[i].IsSkill == 0)
            {
                continue;
            }
            nodes["SPSkillIcon"].Sprite.atlas = Global.Manager.UI.Data.AtlasPool.Get("Atlas/Common/Common Icon");
            nodes["SPSkillIcon"].Sprite.spriteName = activeDataList[i].SkillIcon;
        }
        nodes["LBSkillInfoDesc"].Label.text = charTableItem.Char_Concept;


        // Owned characters never show the buy buttons.
        nodes["GOSaleBtnGrp"].GameObject.SetActive(false);
    }

    /// <summary>
    /// 미보유중인 캐릭터
    /// </summary>
    void SetNotHaveCharacterInfo()
    {
        nodes["LBGrade"].Label.gameObject.SetActive(false);
        nodes["LBCharacterName"].Label.gameObject.SetActive(true);
        nodes["LBCharacterName"].Label.text = charTableItem.Name;
        nodes["GOCostumeAlarm"].GameObject.SetActive(false);
        nodes["SPBigIconCharacter"].Sprite.atlas = Global.Manager.UI.Data.AtlasPool.Get(bigIconAtlas);
        nodes["SPBigIconCharacter"].Sprite.spriteName = charTableItem.Sale_Img;
        nodes["SPCharacterIcon"].Sprite.spriteName = Global.Manager.UI.Util.GetCharcterIcon(nowIdx, false);
        nodes["LBCharInfoDesc"].Label.text = charTableItem.Char_Story;

        var activeDataList = Singleton<Table.Manager>.Inst.GenData.Active[nowIdx];
        for (int i = 0; i < activeDataList.Count; i++)
        {
            if (activeDataList[i].IsSkill == 0)
            {
                continue;
            }
            nodes["SPSkillIcon"].Sprite.atlas = Global.Manager.UI.Data.AtlasPool.Get("Atlas/Common/Common Icon");
            nodes["SPSkillIcon"].Sprite.spriteName = activeDataList[i].SkillIcon;
        }
        nodes["LBSkillInfoDesc"].Label.text = charTableItem.Char_Concept;
    }

    /// <summary>
    /// 도우미
    /// </summary>
    void SetHelperCharacterInfo()
    {
        string gradeString = Global.Manager.UI.Data.Unit[nowIdx].Grade.ToString();

        nodes["LBGrade"].Label.gameObject.SetActive(true);
        nodes["LBGrade"].Label.text = gradeString;
        nodes["LBCharacterName"].Label.text = Global.Manager.UI.Data.Unit[nowIdx].Desc.Name;

        var helperData = Singleton<Table.Manager>.Inst.Data.pHelper.Items[nowIdx];

        if (Global.Manager.UI.Data.Unit[nowIdx].Base != null && Global.Manager.UI.Data.Unit[nowIdx].Base.Costume != 0)
        {
            nodes["GOCostumeAlarm"].GameObject.SetActive(true);
            Table.Sheet.Costume.Item costumeData = Singleton<Table.Manager>.Inst.Data.pCostume.Items[Global.Manager.UI.Data.Unit[nowIdx].Base.Costume];
            nodes["SPBigIconCharacter"].Sprite.atlas = Global.Manager.UI.Data.AtlasPool.Get(costumeData.Character_BigIcon_Path);
            nodes["SPBigIconCharacter"].Sprite.spriteName = costumeData.Character_BigIcon;
        }
        else
        {
            nodes["GOCostumeAlarm"].GameObject.SetActive(false);
            nodes["SPBigIconCharacter"].Sprite.atlas = Global.Manager.UI.Data.AtlasPool.Get(bigIconAtlas);
            nodes["SPBigIconCharacter"].Sprite.spriteName = helperData.Sale_Img;
        }

        nodes["SPCharacterIcon"].Sprite.spriteName = Global.Manager.UI.Util.GetCharcterIcon(nowIdx, false);
        nodes["LBCharInfoDesc"].Label.text = helperData.Char_Story;
        nodes["SPSkillIcon"].Sprite.atlas = Global.Manager.UI.Data.AtlasPool.Get("Atlas/Common/Character Icon");
        nodes["SPSkillIcon"].Sprite.spriteName = Global.Manager.UI.Util.GetCharcterIcon(nowIdx, false);
        nodes["LBSkillInfoDesc"].Label.text = helperData.Char_Concept;
        nodes["GOSaleBtnGrp"].GameObject.SetActive(false);
    }

    /// <summary>
    /// 캐릭 구매버튼
    /// </summary>
    void SetSaleBtn()
    {
        nodes["GOBuyTerms"].GameObject.SetActive(false);
        
        // An isSale value below 1 hides the group and returns before the cost labels are written.
        if (Global.Manager.UI.Data.Unit[nowIdx].Desc.isSale < 1)
        {
            nodes["GOSaleBtnGrp"].GameObject.SetActive(false);
            return;
        }

        bool isTerms = false;
        // Both conditions must hold. For example, with 2 rebirths against a SaleCondition_Reborn
        // of 3, isTerms stays false whatever MaxLv is.
        if (Global.Data.User.Reborn.count >= Global.Manager.UI.Data.Unit[nowIdx].Desc.SaleCondition_Reborn &&
            Global.Data.User.MaxLv >= Global.Manager.UI.Data.Unit[nowIdx].Desc.SaleCondition_Stage)
        {
            isTerms = true;
        }

        // Locked state: both covers are shown and both onClick handlers are set to null, so a
        // handler bound while a previous, affordable character was shown cannot fire.
        if (!isTerms)
        {
            nodes["GOSaleBtnGrp"].GameObject.SetActive(true);
            nodes["SPDiaBtnCorver"].GameObject.SetActive(true);
            UIEventListener.Get(nodes["GODiaBuyBtnGrp"].GameObject).onClick = null;

            nodes["SPKarmaBtnCorver"].GameObject.SetActive(true);
            UIEventListener.Get(nodes["GOKarmaBtnGrp"].GameObject).onClick = null;

            nodes["GOBuyTerms"].GameObject.SetActive(true);

            var checkRebornCount = false;
            var BuyTermsInfoString = string.Empty;

            // The terms text is built from UI text templates formatted with the required values:
            // the rebirth part first, then ", ", then the stage part. A condition of 0 contributes
            // no template text.
            if (this.currentUnit.Desc.SaleCondition_Reborn > 0)
            {
                BuyTermsInfoString = string.Format(Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Dialogue_39"].Text, this.currentUnit.Desc.SaleCondition_Reborn);
                checkRebornCount = true;
            }

            if(checkRebornCount)
            {
                BuyTermsInfoString += ", ";
            }

            if (this.currentUnit.Desc.SaleCondition_Stage > 0)
            {
                BuyTermsInfoString += string.Format(Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Dialogue_41"].Text, this.currentUnit.Desc.SaleCondition_Stage);
            }
            
            nodes["LBBuyTermsInfo"].Label.text = BuyTermsInfoString;
        }
        else
        {
            nodes["GOSaleBtnGrp"].GameObject.SetActive(true);

            // Each currency is checked on its own. For example, with 500 diamonds and a Price_Cash
            // of 800, the diamond button is covered and unbound while the karma button may still
            // be enabled.
            if (Global.Data.User.Assets[ASSET.DIAMOND].Value < charTableItem.Price_Cash)
            {
                nodes["SPDiaBtnCorver"].GameObject.SetActive(true);
                UIEventListener.Get(nodes["GODiaBuyBtnGrp"].GameObject).onClick = null;
            }
            else
            {
                nodes["SPDiaBtnCorver"].GameObject.SetActive(false);
                UIEventListener.Get(nodes["GODiaBuyBtnGrp"].GameObject).onClick = ClickBuyDiaBtn;
            }

            if (Global.Data.User.Assets[ASSET.KARMA].Value < charTableItem.Price_Soul)
            {
                nodes["SPKarmaBtnCorver"].GameObject.SetActive(true);
                UIEventListener.Get(nodes["GOKarmaBtnGrp"].GameObject).onClick = null;
            }
            else
            {
                nodes["SPKarmaBtnCorver"].GameObject.SetActive(false);
                UIEventListener.Get(nodes["GOKarmaBtnGrp"].GameObject).onClick = ClickBuyKaramaBtn;
            }

        }

        // The cost labels are written in both the locked and the unlocked state. The karma price
        // goes through BigInteger.ToDisplay as a double.
        nodes["LBDiaCost"].Label.text = charTableItem.Price_Cash.ToString();
        nodes["LBKarmaCost"].Label.text = BigInteger.ToDisplay((double)charTableItem.Price_Soul, false);
    }

    /// <summary>
    /// Sends the purchase request with second argument 1. The karma button sends 2, and both share
    /// OnShopBuyResp.
    /// </summary>
    void ClickBuyDiaBtn(GameObject go)
    {
        Singleton<ApiTrans>.Inst.PushSync(new PcShopBuy.Req(charTableItem.ID, 1), OnShopBuyResp);
    }

    /// <summary>
    /// Purchase reply. The result string is passed to IfErrorThrowException before the reply JSON
    /// is decoded into PcShopBuy.Ack.
    /// </summary>
    void OnShopBuyResp(string result, string reply, ReqBase reqBase)
    {
        Singleton<ApiTrans>.Inst.IfErrorThrowException(result);
        var packet = NJson.Decode<PcShopBuy.Ack>(reply);

        // remain.idx is cast to ASSET to pick which currency balance receives remain.value. The
        // new character is then added to the user by pc.idx.
        Global.Data.User.Assets[(ASSET)packet.remain.idx].SetCost(packet.remain.value);
        Global.Data.User.AddPC(packet.pc.idx);   
        // The GAME_INFO_PANEL control must be a GameInfoPanel, or the cast throws. It is told to
        // select the bought character before this panel ends.
        GameInfoPanel gip = (GameInfoPanel)Global.Manager.UI.Panel.Control[UI_PANEL.GAME_INFO_PANEL];
        gip.SelectedCharacter(charTableItem.ID, true);

        this.EndPanel();
    }

    void ClickBuyKaramaBtn(GameObject go)
    {
        Singleton<ApiTrans>.Inst.PushSync(new PcShopBuy.Req(charTableItem.ID, 2), OnShopBuyResp);
    }

    /// <summary>
    /// Registers ClickCloseBtn on the close button's onClick, if the node carries a UIButton.
    /// </summary>
    void SetButtonEvent()
    {
        UIButton closeBtn = nodes["GOCloseBtn"].GameObject.GetComponent<UIButton>();
        if (closeBtn)
        {
            EventDelegate.Add(closeBtn.onClick, ClickCloseBtn);
        }
    }

    /// <summary>
    /// 패널 종료 메서드
    /// </summary>
    void ClickCloseBtn()
    {
        EndPanel();        
    }


    /// <summary>
    /// 스탯 리스트 그리드 셋팅
    /// </summary>
    void SetNotHaveCharacterList()
    {
        nodes["GOBaseStateTitleGrp"].GameObject.SetActive(true);
        nodes["GOStateTitleGrp"].GameObject.SetActive(false);
        nodes["GOPartyStateTitleGrp"].GameObject.SetActive(false); 

        for (int i = 0; i < BaseStatObjects.Count; i++ )
        {
            BaseStatObjects[i].SetActive(false);
        }

        for (int i = 0; i < UnitStatObjects.Count; i++)
        {
            UnitStatObjects[i].SetActive(false);
        }

        for (int i = 0; i < PartyStatObjects.Count; i++)
        {
            PartyStatObjects[i].SetActive(false);
        }

        SetBaseStatList();

        ListTable.repositionNow = true;
        ListTable.Reposition();

        UIScrollView scrollView = nodes["GOScrollView"].GameObject.GetComponent<UIScrollView>();

        if (scrollView)
        {
            scrollView.ResetPosition();
        }
    }

    /// <summary>
    /// 스탯 리스트 그리드 셋팅
    /// </summary>
    void SetStatList()
    {
        nodes["GOBaseStateTitleGrp"].GameObject.SetActive(true);
        nodes["GOStateTitleGrp"].GameObject.SetActive(true);
        nodes["GOPartyStateTitleGrp"].GameObject.SetActive(true);

        for (int i = 0; i < BaseStatObjects.Count; i++)
        {
            BaseStatObjects[i].SetActive(false);
        }

        for (int i = 0; i < UnitStatObjects.Count; i++)
        {
            UnitStatObjects[i].SetActive(false);
        }

        for (int i = 0; i < PartyStatObjects.Count; i++)
        {
            PartyStatObjects[i].SetActive(false);
        }
        SetBaseStatList();
        SetUnitStatList();
        SetPartyStatList();


        ListTable.repositionNow = true;
        ListTable.Reposition();

        UIScrollView scrollView = nodes["GOScrollView"].GameObject.GetComponent<UIScrollView>();

        if (scrollView)
        {
            scrollView.ResetPosition();
        }
    }

    /// <summary>
    /// Public entry for switching to another character id on an open panel. It applies the same
    /// rejection and fill logic as Init but skips base.Init and the resolution step.
    /// </summary>
    public void SetStatsInfo(int charIdx)
    {
        nowIdx = charIdx;

        if (!Global.Manager.UI.Data.Unit.ContainsKey(nowIdx))
        {
            EndPanel();
            return;
        }

        if (Global.Manager.UI.Data.Unit[nowIdx].isHelper || !Global.Manager.UI.Data.Unit[nowIdx].isHave)
        {
            charTableItem = null;
            currentUnit = null;

            EndPanel();
            return;
        }

        charTableItem = Singleton<Table.Manager>.Inst.Data.pCharacter.Items[nowIdx];
        currentUnit = Global.Manager.UI.Data.Unit[nowIdx];

        if (!Global.Manager.UI.Data.Unit[nowIdx].isHave)
        {
            SetSaleBtn();
            SetNotHaveCharacterList();
        }
        else
        {
            SetCharacterInfo();
            SetStatList();
        }
    }

    /// <summary>
    /// 기본 스탯
    /// </summary>
    void SetBaseStatList()
    {
        nodes["GOBaseStateTitleGrp"].GameObject.SetActive(true);

        Table.Sheet.Character.Item characterItem = Singleton<Table.Manager>.Inst.Data.pCharacter.Items[nowIdx];

        unitListObejctCount = 0;

        float atk = characterItem.ATK;
        float def = characterItem.DEF;
        float hp = characterItem.HP;


        // Only owned units read game stats here, and statResult.chars must contain nowIdx for the
        // indexer to succeed.
        if (Global.Manager.UI.Data.Unit[nowIdx].isHave)
        {
            App.Game.GameStats.Result statResult = Global.Data.User.GetGameStats();
            App.Net.Stats charStats = statResult.chars[nowIdx].stats;

            atk = characterItem.ATK + charStats[STATS.BASE_ATK];
            def = characterItem.DEF + charStats[STATS.BASE_DEF];
            hp = characterItem.HP + charStats[STATS.BASE_HP];
        }

        // Each call passes the current counter as the slot index, and rows with a value of 0 or
        // less are skipped inside the call.
        SetBaseStatListObject(unitListObejctCount, STAT_TARGET.UNIT, STATS.BASE_ATK, STATS_UNIT_TYPE.CHAR, atk);
        SetBaseStatListObject(unitListObejctCount, STAT_TARGET.UNIT, STATS.BASE_DEF, STATS_UNIT_TYPE.CHAR, def);
        SetBaseStatListObject(unitListObejctCount, STAT_TARGET.UNIT, STATS.BASE_HP, STATS_UNIT_TYPE.CHAR, hp);
        SetBaseStatListObject(unitListObejctCount, STAT_TARGET.UNIT, STATS.CRIT, STATS_UNIT_TYPE.CHAR, characterItem.CRIT);
        SetBaseStatListObject(unitListObejctCount, STAT_TARGET.UNIT, STATS.CPOW, STATS_UNIT_TYPE.CHAR, characterItem.CPOW);
        SetBaseStatListObject(unitListObejctCount, STAT_TARGET.UNIT, STATS.HIT, STATS_UNIT_TYPE.CHAR, characterItem.HIT);
        SetBaseStatListObject(unitListObejctCount, STAT_TARGET.UNIT, STATS.DOD, STATS_UNIT_TYPE.CHAR, characterItem.DOD);
        SetBaseStatListObject(unitListObejctCount, STAT_TARGET.UNIT, STATS.ATTDELAY, STATS_UNIT_TYPE.CHAR, characterItem.ATTDELAY);
        SetBaseStatListObject(unitListObejctCount, STAT_TARGET.UNIT, STATS.MOVSPD, STATS_UNIT_TYPE.CHAR, characterItem.MOVSPD);

        // The grid is repositioned after all its rows are set, so hidden rows drop out of the
        // layout.
        BaseStatGrid.repositionNow = true;
        BaseStatGrid.Reposition();
    }

    /// <summary>
    /// 유닛 스탯
    /// </summary>
    void SetUnitStatList()
    {
        nodes["GOStateTitleGrp"].GameObject.SetActive(true);

        Table.Sheet.Character.Item characterItem = Singleton<Table.Manager>.Inst.Data.pCharacter.Items[nowIdx];

        App.Game.GameStats.Result statResult = Global.Data.User.GetGameStats();
        App.Net.Stats charStats = statResult.chars[nowIdx].stats;

        // Reloaded here because SetSheepKnightList and the jump rows below read currentUnit.Base.
        currentUnit = Global.Manager.UI.Data.Unit[nowIdx];

        unitListObejctCount = 0;
        SetUnitListObject(unitListObejctCount, STAT_TARGET.UNIT, STATS.ATK, STATS_UNIT_TYPE.CHAR, charStats[STATS.ATK]);
        SetUnitListObject(unitListObejctCount, STAT_TARGET.UNIT, STATS.DEF, STATS_UNIT_TYPE.CHAR, charStats[STATS.DEF]);
        SetUnitListObject(unitListObejctCount, STAT_TARGET.UNIT, STATS.HP, STATS_UNIT_TYPE.CHAR, charStats[STATS.HP]);
        SetUnitListObject(unitListObejctCount, STAT_TARGET.UNIT, STATS.PVP_ATK, STATS_UNIT_TYPE.CHAR, charStats[STATS.PVP_ATK]);
        SetUnitListObject(unitListObejctCount, STAT_TARGET.UNIT, STATS.PVP_DEF, STATS_UNIT_TYPE.CHAR, charStats[STATS.PVP_DEF]);
        SetUnitListObject(unitListObejctCount, STAT_TARGET.UNIT, STATS.PVP_HP, STATS_UNIT_TYPE.CHAR, charStats[STATS.PVP_HP]);
        SetUnitListObject(unitListObejctCount, STAT_TARGET.UNIT, STATS.RAID_ATK, STATS_UNIT_TYPE.CHAR, charStats[STATS.RAID_ATK]);
        SetUnitListObject(unitListObejctCount, STAT_TARGET.UNIT, STATS.RAID_DEF, STATS_UNIT_TYPE.CHAR, charStats[STATS.RAID_DEF]);
        SetUnitListObject(unitListObejctCount, STAT_TARGET.UNIT, STATS.RAID_HP, STATS_UNIT_TYPE.CHAR, charStats[STATS.RAID_HP]);
        SetUnitListObject(unitListObejctCount, STAT_TARGET.UNIT, STATS.CRIT, STATS_UNIT_TYPE.CHAR, characterItem.CRIT + charStats[STATS.CRIT]);
        SetUnitListObject(unitListObejctCount, STAT_TARGET.UNIT, STATS.CPOW, STATS_UNIT_TYPE.CHAR, characterItem.CPOW + charStats[STATS.CPOW]);
        SetUnitListObject(unitListObejctCount, STAT_TARGET.UNIT, STATS.EVD_CRIT, STATS_UNIT_TYPE.CHAR, charStats[STATS.EVD_CRIT]);
        SetUnitListObject(unitListObejctCount, STAT_TARGET.UNIT, STATS.CPOW_DEF, STATS_UNIT_TYPE.CHAR, charStats[STATS.CPOW_DEF]);
        SetUnitListObject(unitListObejctCount, STAT_TARGET.UNIT, STATS.HIT, STATS_UNIT_TYPE.CHAR, characterItem.HIT + charStats[STATS.HIT]);
        SetUnitListObject(unitListObejctCount, STAT_TARGET.UNIT, STATS.DOD, STATS_UNIT_TYPE.CHAR, characterItem.DOD + charStats[STATS.DOD]);

        // The delay shrinks as the bonus grows and is floored at Max_ATTDELAY. For example, 2.0 /
        // (1 + 0.25) = 1.6; with a Max_ATTDELAY of 1.8 the value becomes 1.8, and SetStatItem then
        // appends the max label.
        float attdelay = characterItem.ATTDELAY;
        attdelay = attdelay / (1f + charStats[STATS.ATTDELAY]);
        if (attdelay < characterItem.Max_ATTDELAY)
        {
            attdelay = characterItem.Max_ATTDELAY;
        }
        SetUnitListObject(unitListObejctCount, STAT_TARGET.UNIT, STATS.ATTDELAY, STATS_UNIT_TYPE.CHAR, attdelay);

        // Speed is scaled by the stat bonus plus the shop buff and capped at Max_MOVSPD. For
        // example, 100 × (1 + 0.2 + 0.1) = 130, which becomes 120 when Max_MOVSPD is 120.
        float movspd = characterItem.MOVSPD;
        movspd = movspd * (1f + charStats[STATS.MOVSPD] + (float)Global.Data.User.ShopBuff[SHOP_BUFF.MOV_SPD_MOVE_UP]);

        if (movspd > characterItem.Max_MOVSPD)
        {
            movspd = characterItem.Max_MOVSPD;
        }

        SetUnitListObject(unitListObejctCount, STAT_TARGET.UNIT, STATS.MOVSPD, STATS_UNIT_TYPE.CHAR, movspd);

        // Only the SHEEP_KNIGHT id gets four jump rows computed through Battle.Now, with false as
        // the last argument. SetSheepKnightList then continues from the current counter and
        // appends two more rows.
        if (nowIdx == SHEEP_KNIGHT)
        {
            SetUnitListObject(unitListObejctCount, STAT_TARGET.UNIT, STATS.JUMP_GAUGE_RATE, STATS_UNIT_TYPE.CHAR,
                Global.Manager.Battle.Now.JumpRate(currentUnit.Base, 0f, false));
            SetUnitListObject(unitListObejctCount, STAT_TARGET.UNIT, STATS.JUMP_GAUGE_UP, STATS_UNIT_TYPE.CHAR,
                Global.Manager.Battle.Now.JumpGauage(currentUnit.Base, 0, 0, false));
            SetUnitListObject(unitListObejctCount, STAT_TARGET.UNIT, STATS.JUMP_MOVE_MIN, STATS_UNIT_TYPE.CHAR, charStats[STATS.JUMP_MOVE_MIN]);
            SetUnitListObject(unitListObejctCount, STAT_TARGET.UNIT, STATS.JUMP_MOVE_MAX, STATS_UNIT_TYPE.CHAR, charStats[STATS.JUMP_MOVE_MAX]);
            SetSheepKnightList();
        }

        UnitStatGrid.repositionNow = true;
        UnitStatGrid.Reposition();
    }

    /// <summary>
    /// 양기사에 한해 추가 정보 표시.
    /// </summary>
    void SetSheepKnightList()
    {
        // 양기사 점프 게이지 상승률 , 점프 게이지 상승량   
        float rate = 0f;
        // Unlike the Set*ListObject helpers, this loop has no value check, so both rows appear
        // even when their values are 0.
        for (int i = 0; i < 2; ++i)
        {
            GameObject uiInfoObject;

            if (this.UnitStatObjects.Count > this.unitListObejctCount)
            {
                uiInfoObject = this.UnitStatObjects[this.unitListObejctCount];
                uiInfoObject.SetActive(true);
            }
            else
            {
                uiInfoObject = Global.Manager.Resource.LoadUiResource("UI/Character/CharacterInfoStatItem", true);
                this.UnitStatGrid.AddChild(uiInfoObject.transform);
                uiInfoObject.transform.localPosition = Vector3.zero;
                uiInfoObject.transform.localRotation = Quaternion.identity;
                uiInfoObject.transform.localScale = Vector3.one;

                this.UnitStatObjects.Add(uiInfoObject);
            }
            Transform statNameTransform = uiInfoObject.transform.Find("LBStatName");
            Transform statValueTransform = uiInfoObject.transform.Find("LBStatValue");

            UILabel statName = statNameTransform.gameObject.GetComponent<UILabel>() as UILabel;
            UILabel statValue = statValueTransform.gameObject.GetComponent<UILabel>() as UILabel;

            // Guards against a null currentUnit by reloading it from Unit data before Base is
            // read.
            if (currentUnit == null)
            {
                currentUnit = Global.Manager.UI.Data.Unit[nowIdx];
            }

            // The first row computes rate through Battle.Scenario with true as the last argument.
            // The second row reuses that rate, so the order of the two iterations matters.
            if (i == 0)
            {
                statName.text = string.Format(Global.Manager.UI.Util.UIText("UI_StatName_028_1"), Global.Manager.Battle.Scenario.StageNo);
                rate = Global.Manager.Battle.Scenario.JumpRate(currentUnit.Base, 0f, true);
                // The stored rate is a fraction; 0.25 is shown as "25%".
                statValue.text = (rate * 100f).ToString() + "%";
            }

            if (i == 1)
            {
                statName.text = string.Format(Global.Manager.UI.Util.UIText("UI_StatName_029_1"), Global.Manager.Battle.Scenario.StageNo);
                // A gauge amount at or above GrassValueMax gets the UI_ETC_067 text appended in
                // parentheses.
                int tmpValue = Global.Manager.Battle.Scenario.JumpGauage(currentUnit.Base, rate, 0f, true);

                float grassMAX = TableConst.Instance.GrassValueMax;

                bool isMaxValue = false;

                if (tmpValue >= grassMAX) { isMaxValue = true; }

                string valueString = tmpValue.ToString();
                if (isMaxValue) { valueString += "(" + Global.Manager.UI.Util.UIText("UI_ETC_067") + ')'; }

                statValue.text = valueString;
            }

            // 카운트 증가.
            this.unitListObejctCount++;
        }
    }

	/// <summary>
	/// 파츠 스탯
	/// </summary>
   void SetPartyStatList()
    {
        // Party rows: three BASE_* rows looked up under the UNIT target, then GROUP combat and
        // utility rows, then PRICE rows. Every value comes from GetStatValue, and zero totals are
        // skipped.
        unitListObejctCount = 0;
        //base
        SetPartyListObject(unitListObejctCount, STAT_TARGET.UNIT, STATS.BASE_ATK,      STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.BASE_ATK));
        SetPartyListObject(unitListObejctCount, STAT_TARGET.UNIT, STATS.BASE_DEF,      STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.BASE_DEF));
        SetPartyListObject(unitListObejctCount, STAT_TARGET.UNIT, STATS.BASE_HP,      STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.BASE_HP));
        //battle
        SetPartyListObject(unitListObejctCount, STAT_TARGET.GROUP, STATS.ATK,           STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.ATK));
        SetPartyListObject(unitListObejctCount, STAT_TARGET.GROUP, STATS.DEF,           STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.DEF));
        SetPartyListObject(unitListObejctCount, STAT_TARGET.GROUP, STATS.HP,            STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.HP));
        //pvp
        SetPartyListObject(unitListObejctCount, STAT_TARGET.GROUP, STATS.PVP_ATK,       STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.PVP_ATK));
        SetPartyListObject(unitListObejctCount, STAT_TARGET.GROUP, STATS.PVP_DEF,       STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.PVP_DEF));
        SetPartyListObject(unitListObejctCount, STAT_TARGET.GROUP, STATS.PVP_HP,        STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.PVP_HP));
        //crit
        SetPartyListObject(unitListObejctCount, STAT_TARGET.GROUP, STATS.CRIT,          STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.CRIT));
        SetPartyListObject(unitListObejctCount, STAT_TARGET.GROUP, STATS.CPOW,          STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.CPOW));
        SetPartyListObject(unitListObejctCount, STAT_TARGET.GROUP, STATS.EVD_CRIT,      STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.EVD_CRIT));
        SetPartyListObject(unitListObejctCount, STAT_TARGET.GROUP, STATS.CPOW_DEF,      STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.CPOW_DEF));
        //hit
        SetPartyListObject(unitListObejctCount, STAT_TARGET.GROUP, STATS.HIT,           STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.HIT));
        SetPartyListObject(unitListObejctCount, STAT_TARGET.GROUP, STATS.DOD,           STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.DOD));
        //global
        SetPartyListObject(unitListObejctCount, STAT_TARGET.GROUP, STATS.ATTDELAY,      STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.ATTDELAY));
        SetPartyListObject(unitListObejctCount, STAT_TARGET.GROUP, STATS.MOVSPD,        STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.MOVSPD));
        SetPartyListObject(unitListObejctCount, STAT_TARGET.GROUP, STATS.LEVEL_UP,      STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.LEVEL_UP));
        SetPartyListObject(unitListObejctCount, STAT_TARGET.GROUP, STATS.LEVEL_DOWN,    STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.LEVEL_DOWN));
        SetPartyListObject(unitListObejctCount, STAT_TARGET.GROUP, STATS.MAX_CHAR_LV,   STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.MAX_CHAR_LV));
        SetPartyListObject(unitListObejctCount, STAT_TARGET.GROUP, STATS.MOV_SPD_OFFLINE_UP, STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.MOV_SPD_OFFLINE_UP));
        //price
        SetPartyListObject(unitListObejctCount, STAT_TARGET.PRICE, STATS.QUEST_REWARD, STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.QUEST_REWARD));
        SetPartyListObject(unitListObejctCount, STAT_TARGET.PRICE, STATS.QUEST_PRICE, STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.QUEST_PRICE));
        SetPartyListObject(unitListObejctCount, STAT_TARGET.PRICE, STATS.HERO_PRICE, STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.HERO_PRICE));
        SetPartyListObject(unitListObejctCount, STAT_TARGET.PRICE, STATS.QUEST_TIME, STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.QUEST_TIME));
        SetPartyListObject(unitListObejctCount, STAT_TARGET.PRICE, STATS.REBIRTH_REWARD, STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.REBIRTH_REWARD));
        SetPartyListObject(unitListObejctCount, STAT_TARGET.PRICE, STATS.OFF_LIMIT, STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.OFF_LIMIT));
        SetPartyListObject(unitListObejctCount, STAT_TARGET.PRICE, STATS.SLEEP_KARMA, STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.SLEEP_KARMA));

        // Positions the party rows once all of them are placed.
        PartyStatGrid.repositionNow = true;
        PartyStatGrid.Reposition();
    }

    /// <summary>
    /// Helper layout: every pooled row is hidden, only the party title is shown, and five PRICE
    /// rows plus one GROUP MOVSPD row are added at slots starting from the counter's current value.
    /// </summary>
    void SetHelperStatList()
    {
        for (int i = 0; i < BaseStatObjects.Count; i++)
        {
            BaseStatObjects[i].SetActive(false);
        }

        for (int i = 0; i < UnitStatObjects.Count; i++)
        {
            UnitStatObjects[i].SetActive(false);
        }

        for (int i = 0; i < PartyStatObjects.Count; i++)
        {
            PartyStatObjects[i].SetActive(false);
        }
        nodes["GOBaseStateTitleGrp"].GameObject.SetActive(false);
        nodes["GOStateTitleGrp"].GameObject.SetActive(false);
        nodes["GOPartyStateTitleGrp"].GameObject.SetActive(true);

        SetPartyListObject(unitListObejctCount, STAT_TARGET.PRICE, STATS.QUEST_REWARD, STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.QUEST_REWARD));
        SetPartyListObject(unitListObejctCount, STAT_TARGET.PRICE, STATS.QUEST_PRICE, STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.QUEST_PRICE));
        SetPartyListObject(unitListObejctCount, STAT_TARGET.PRICE, STATS.HERO_PRICE, STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.HERO_PRICE));
        SetPartyListObject(unitListObejctCount, STAT_TARGET.PRICE, STATS.QUEST_TIME, STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.QUEST_TIME));
        SetPartyListObject(unitListObejctCount, STAT_TARGET.PRICE, STATS.REBIRTH_REWARD, STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.REBIRTH_REWARD));
        SetPartyListObject(unitListObejctCount, STAT_TARGET.GROUP, STATS.MOVSPD, STATS_UNIT_TYPE.CHAR, GetStatValue(STATS.MOVSPD));

        PartyStatGrid.repositionNow = true;
        PartyStatGrid.Reposition();
    }

    /// <summary>
    /// Writes one base row at slot listCount. It reuses the pooled object when the pool is long
    /// enough and otherwise creates and appends a new one.
    /// </summary>
    void SetBaseStatListObject(int listCount, STAT_TARGET target, STATS type, STATS_UNIT_TYPE unitType, float value)
    {
        // A value of 0 or less returns before the counter is incremented, so the next stat takes
        // this slot.
        if (value <= 0f) { return; }

        GameObject infoPrefab;
        
        if (this.BaseStatObjects.Count > listCount)
        {
            this.BaseStatObjects[listCount].SetActive(true);
            this.SetStatItem(BaseStatObjects[listCount], target, type, unitType, value);
        }
        else
        {
            // New rows are loaded from the CharacterInfoStatItem prefab, parented to the grid,
            // given an identity local transform and scale 1, filled, and then added to the pool at
            // the index just checked.
            infoPrefab = Global.Manager.Resource.LoadUiResource("UI/Character/CharacterInfoStatItem", true);
            BaseStatGrid.AddChild(infoPrefab.transform);
            infoPrefab.transform.localPosition = Vector3.zero;
            infoPrefab.transform.localRotation = Quaternion.identity;
            infoPrefab.transform.localScale = Vector3.one;
            SetStatItem(infoPrefab, target, type, unitType, value);
            BaseStatObjects.Add(infoPrefab);
        }

        unitListObejctCount++;
    }

    /// <summary>
    /// Unit-list counterpart of SetBaseStatListObject, filling UnitStatObjects under UnitStatGrid
    /// with the same skip and reuse rules.
    /// </summary>
    void SetUnitListObject(int listCount, STAT_TARGET target, STATS type, STATS_UNIT_TYPE unitType, float value)
    {
        if (value <= 0f) { return; }

        GameObject infoPrefab;
        
        if (this.UnitStatObjects.Count > listCount)
        {
            this.UnitStatObjects[listCount].SetActive(true);
            this.SetStatItem(UnitStatObjects[listCount], target, type, unitType, value);
        }
        else
        {
            infoPrefab = Global.Manager.Resource.LoadUiResource("UI/Character/CharacterInfoStatItem", true);
            this.UnitStatGrid.AddChild(infoPrefab.transform);
            infoPrefab.transform.localPosition = Vector3.zero;
            infoPrefab.transform.localRotation = Quaternion.identity;
            infoPrefab.transform.localScale = Vector3.one;
            SetStatItem(infoPrefab, target, type, unitType, value);
            UnitStatObjects.Add(infoPrefab);
        }

        unitListObejctCount++;
    }
    
    /// <summary>
    /// Party-list counterpart, filling PartyStatObjects under PartyStatGrid with the same skip and
    /// reuse rules.
    /// </summary>
    void SetPartyListObject(int listCount, STAT_TARGET target, STATS type, STATS_UNIT_TYPE unitType, float value)
    {
        if (value <= 0f) { return; }

        GameObject infoPrefab;

        if (this.PartyStatObjects.Count > listCount)
        {
            this.PartyStatObjects[listCount].SetActive(true);
            this.SetStatItem(PartyStatObjects[listCount], target, type, unitType, value);
        }
        else
        {
            infoPrefab = Global.Manager.Resource.LoadUiResource("UI/Character/CharacterInfoStatItem", true);
            this.PartyStatGrid.AddChild(infoPrefab.transform);
            infoPrefab.transform.localPosition = Vector3.zero;
            infoPrefab.transform.localRotation = Quaternion.identity;
            infoPrefab.transform.localScale = Vector3.one;
            SetStatItem(infoPrefab, target, type, unitType, value);
            this.PartyStatObjects.Add(infoPrefab);
        }

        unitListObejctCount++;
    }

	/// <summary>
	/// Sums a stat across all non-UNIT entries for nowIdx: the character's passive stats, the
	/// weapon collection and equipped weapon stats for the sheet row's UnitType, and the costume
	/// stats. It returns 0 when the character has no game-stats entry.
	/// </summary>
	private float GetStatValue(STATS stat)
    {
        float statValue = 0f;
       
        // Returns early with 0 for characters that are absent from chars.
        if(Global.Data.User.GetGameStats().chars.ContainsKey(nowIdx) == false)return 0f;

        if (Global.Data.User.GetGameStats().chars.ContainsKey(nowIdx))
		{
			foreach (var pair in Global.Data.User.GetGameStats().chars[nowIdx].passive)
			{
				// Entries targeted at UNIT are excluded here and in each source below.
				if (pair.Key == STAT_TARGET.UNIT) continue;
				
                App.Net.Stats stats = pair.Value;
                if(stats.ContainsKey(stat))
                {
                    statValue += stats[stat];
                }
			}
		}

		//weapon
        if (charTableItem != null)
        {
            // Weapons are keyed by the sheet row's UnitType, so this part is skipped when
            // charTableItem is null.
            int unitType = charTableItem.UnitType;
            if (Global.Data.User.GetGameStats().weaponMap.ContainsKey(unitType))
            {
                foreach (var pair in Global.Data.User.GetGameStats().weaponMap[unitType].collection)
                {
                    if (pair.Key == STAT_TARGET.UNIT) continue;

                    App.Net.Stats stats = pair.Value;
                    if (stats.ContainsKey(stat))
                    {
                        statValue += stats[stat];
                    }
                }
                
                App.Game.GameStats.Result.Weapon wepon = Global.Data.User.GetGameStats().weaponMap[unitType];
                // Equipped entries are single typed stats: an entry counts when its Target is not
                // UNIT and its Type equals the requested stat.
                for (int i = 0; i < wepon.equip.Count; ++i)
                {
                    App.Game.GameStats.CStat stats = wepon.equip[i];

                    if (stats.Target == STAT_TARGET.UNIT)
                    {
                        continue;

                    }
                    if (stat == stats.Type)
                        statValue += stats.Value;
                }
            }
        }
		
		//costume
        if (Global.Data.User.GetGameStats().costume.ContainsKey(nowIdx))
		{
			// Costume stats are keyed by character id and grouped by target, like the passive map.
			foreach(var pair in Global.Data.User.GetGameStats().costume[nowIdx])
			{
				if (pair.Key == STAT_TARGET.UNIT) continue;

                App.Net.Stats stats = pair.Value;
				if (stats.ContainsKey(stat))
				{
					statValue += stats[stat];
				}
			}
		}
		
        // For example, passive GROUP ATK of 10, a weapon collection adding 5 and a costume adding
        // 3 return 18.
        return statValue;
	}

    /// <summary>
    /// Fills one row. The name comes from the StatsName text key for the target and type, the value
    /// is converted to BigInteger, certain values are replaced by a capped value with the
    /// UI_ETC_067 suffix, and the result is formatted through GetStatsString.
    /// </summary>
    void SetStatItem(GameObject item, STAT_TARGET target, STATS type, STATS_UNIT_TYPE unitType, float value)
    {
        Transform statNameTransform = item.transform.Find("LBStatName");
        Transform statValueTransform = item.transform.Find("LBStatValue");

        UILabel statName = statNameTransform.gameObject.GetComponent<UILabel>() as UILabel;
        UILabel statValue = statValueTransform.gameObject.GetComponent<UILabel>() as UILabel;

        // StatsName must contain the target and type pair, or the nested indexer throws.
        string Name = Global.Manager.UI.Util.UIText(Global.Manager.UI.Data.StatsName[target][type]);
        statName.text = Name;

        bool setMaxValue = false;
        // totemValue starts as the plain value, and the cases below replace it only when a cap
        // applies.
        BigInteger totemValue = new BigInteger(value);

        switch (type)
        {
            // Under the UNIT target, a delay at or below Max_ATTDELAY is shown as Max_ATTDELAY and
            // marked as the max. Since SetUnitStatList floors the delay there, reaching the floor
            // shows the suffix.
            case STATS.ATTDELAY:
                if (target == STAT_TARGET.UNIT)
                {
                    if (value <= (float)this.charTableItem.Max_ATTDELAY)
                    {
                        totemValue = new BigInteger((float)this.charTableItem.Max_ATTDELAY);
                        setMaxValue = true;
                    }
                }
                break;
            // Under the UNIT target, a speed at or above Max_MOVSPD is shown as the cap and
            // marked.
            case STATS.MOVSPD:
                if (target == STAT_TARGET.UNIT)
                {
                    if (value >= (float)this.charTableItem.Max_MOVSPD)
                    {
                        totemValue = new BigInteger((float)this.charTableItem.Max_MOVSPD);
                        setMaxValue = true;
                    }
                }
                break;
            // The jump gauge cap applies for any target and compares against GrassValueMax.
            case STATS.JUMP_GAUGE_UP :
                float grassMAX = TableConst.Instance.GrassValueMax;

                if(value >= grassMAX)
                {
                    totemValue = new BigInteger(grassMAX);
                    setMaxValue = true;
                }
                break;

        }

        string bigDisplay = string.Empty;

        // Under the UNIT target, HP, ATK and DEF pass true as the last GetStatsString argument,
        // and all other stats pass false.
        if (target == STAT_TARGET.UNIT)
        {
            switch (type)
            {
                case STATS.HP:
                case STATS.ATK:
                case STATS.DEF:
                    bigDisplay = Global.Manager.UI.Data.GetStatsString(target, type, unitType, totemValue, true);
                    break;
                default:
                    bigDisplay = Global.Manager.UI.Data.GetStatsString(target, type, unitType, totemValue, false);
                    break;
            }
        }
        else
            bigDisplay = Global.Manager.UI.Data.GetStatsString(target, type, unitType, totemValue, false);

        // The suffix is added after formatting, so the number itself is formatted like any other
        // value.
        if (setMaxValue)
        {
            bigDisplay = bigDisplay + "(" + Global.Manager.UI.Util.UIText("UI_ETC_067") + ")";
        }

        statValue.text = bigDisplay;
    }
}
