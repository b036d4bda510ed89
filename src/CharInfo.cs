/*
 * Drives one character-detail view in a Unity UI. The constructor caches the named child nodes of
 * a parent GameObject and wires the click handlers once. After that, Init(charIdx) stores the
 * chosen index and refreshes each section from global UI data and tables: info rows, stats, grade,
 * name, party controls, the grade-up button, the karma-return button and the score. All refresh
 * and click methods read the shared nowIdx, so Init or SetStatsInfo(int) must run before a click
 * acts on the intended character. Party clicks change user data and then re-run SetCharParty and
 * SetReturnKarma. A tutorial flag set by TutorialGradeUpVisible changes what the grade-up click
 * does.
 */
using System.Collections.Generic;
using UnityEngine;
using App.UI;
using App;
using Core.Utils;
using System;
using Core;

public class CharInfo
{
    /// <summary>
    /// Child nodes keyed by name, built once in the constructor. Every later lookup uses the
    /// Dictionary indexer, so a missing name throws KeyNotFoundException instead of failing
    /// silently.
    /// </summary>
    private Dictionary<string, UnityNode> nodes;
    private GameObject parent = null;

    /// <summary>
    /// Index of the character being shown. It keys Unit[], CharacterInven, pCharacter.Items and the
    /// party lookups. It stays 0 until Init or SetStatsInfo(int) sets it.
    /// </summary>
    private int nowIdx = 0;

    private GameObject goDetailGrp;
    private GameObject goLevel;
    private GameObject goAtk;
    private GameObject goDef;
    private GameObject goHP;

    /// <summary>
    /// Set only by TutorialGradeUpVisible and read by UpdateGrade to decide whether a grade-up
    /// click also advances the tutorial.
    /// </summary>
    private bool bIsTutorial;
    
    public CharInfo(GameObject parent)
    {
        this.parent = parent;
        // The dictionary must be filled before SetEvent runs, because SetEvent looks its button
        // nodes up by name.
        nodes = Global.Manager.UI.Util.GetAllChild(parent.transform);

        // Transform.Find returns null for a missing child, so a missing group or row makes the
        // .gameObject access throw during construction.
        goDetailGrp = parent.transform.Find("DetailInfoGrp").gameObject;
        goLevel = goDetailGrp.transform.Find("InfoGrid").Find("Level").gameObject;
        goAtk = goDetailGrp.transform.Find("InfoGrid").Find("Atk").gameObject;
        goDef = goDetailGrp.transform.Find("InfoGrid").Find("Def").gameObject;
        goHP = goDetailGrp.transform.Find("InfoGrid").Find("Hp").gameObject;

        // Handlers are attached here only once. Later Init calls just change nowIdx, and the
        // handlers read it when they fire.
        SetEvent();
    }

    /// <summary>
    /// Refreshes only the grade button, since that is the part whose state depends on the karma
    /// asset amount.
    /// </summary>
    public void UpdateAsset()
    {
        SetGradeBtn();
    }

    public void Init(int charIdx)
    {
        // Stored first because every Set method below reads nowIdx instead of taking a parameter.
        this.nowIdx = charIdx;

        SetCharInfo();
        SetStatsInfo();
        SetIcon();
        SetGrade();
        SetCharName();
        SetCharParty();
        SetGradeBtn();
        SetReturnKarma();
        SetCharacterScore();
    }

    public void DisActive()
    {
        parent.SetActive(false);
    }

    public void OnActive()
    {
        parent.SetActive(true);
    }

    public void SetStatsInfo(int charIdx)
    {
        this.nowIdx = charIdx;
        SetStatsInfo();
    }

    /// <summary>
    /// Labels default to level "1" and "-" for each stat, so unowned characters and helpers show
    /// placeholders instead of computed values.
    /// </summary>
    public void SetStatsInfo()
    {
        string lv = "1";
        string atk = "-", def = "-", hp = "-", cri = "-", criD = "-", atkSpd = "-", moveSpd = "-", hit = "-", dodge = "-";

        if (Global.Manager.UI.Data.Unit[nowIdx].Base != null)
            lv = Global.Manager.UI.Data.Unit[nowIdx].Base.Level.ToString();

        // Stats are computed only for an owned character that is not a helper. In every other case
        // the dash placeholders are kept.
        if (Global.Manager.UI.Data.Unit[nowIdx].isHave && !Global.Manager.UI.Data.Unit[nowIdx].isHelper)
        {
            var unit = Global.Data.User.CharacterInven[nowIdx].Tag;

            // Each battle value passes through SetStatsString, which caps attack delay and move
            // speed before formatting.
            atk = SetStatsString(App.Enum.STAT_TARGET.UNIT, App.Enum.STATS.ATK, Data.STATS_UNIT_TYPE.CHAR,
                Global.Manager.Battle.Now.ATK(unit));

            def = SetStatsString(App.Enum.STAT_TARGET.UNIT, App.Enum.STATS.DEF, Data.STATS_UNIT_TYPE.CHAR,
                Global.Manager.Battle.Now.DEF(unit));

            hp = SetStatsString(App.Enum.STAT_TARGET.UNIT, App.Enum.STATS.HP, Data.STATS_UNIT_TYPE.CHAR,
                Global.Manager.Battle.Now.MaxHP(unit));

            cri = SetStatsString(App.Enum.STAT_TARGET.UNIT, App.Enum.STATS.CRIT, Data.STATS_UNIT_TYPE.CHAR,
                Global.Manager.Battle.Now.CRIT(unit,1));

            criD = SetStatsString(App.Enum.STAT_TARGET.UNIT, App.Enum.STATS.CPOW, Data.STATS_UNIT_TYPE.CHAR,
                Global.Manager.Battle.Now.CPOW(unit,1));

            atkSpd = SetStatsString(App.Enum.STAT_TARGET.UNIT, App.Enum.STATS.ATTDELAY, Data.STATS_UNIT_TYPE.CHAR,
                Global.Manager.Battle.Now.ATTDELAY(unit,1));

            moveSpd = SetStatsString(App.Enum.STAT_TARGET.UNIT, App.Enum.STATS.MOVSPD, Data.STATS_UNIT_TYPE.CHAR,
                Global.Manager.Battle.Now.MOVSPD(unit,1));

            hit = SetStatsString(App.Enum.STAT_TARGET.UNIT, App.Enum.STATS.HIT, Data.STATS_UNIT_TYPE.CHAR,
                Global.Manager.Battle.Now.HIT(unit, null));

            dodge = SetStatsString(App.Enum.STAT_TARGET.UNIT, App.Enum.STATS.DOD, Data.STATS_UNIT_TYPE.CHAR,
                Global.Manager.Battle.Now.DOD(unit));
        }

        nodes["LBLevelInfo"].Label.text = lv;
        nodes["LBAtkInfo"].Label.text = atk;
        nodes["LBDefInfo"].Label.text = def;
        nodes["LBHpInfo"].Label.text = hp;
        nodes["LBCriInfo"].Label.text = cri;
        nodes["LBCriDInfo"].Label.text = criD;
        nodes["LBAtkSpdInfo"].Label.text = atkSpd;
        nodes["LBMoveSpdInfo"].Label.text = moveSpd;
        nodes["LBHitInfo"].Label.text = hit;
        nodes["LBDodgeInfo"].Label.text = dodge;
    }

    /// <summary>
    /// Formats one stat and caps it at the character table's limit. Attack delay is capped from
    /// below: with Max_ATTDELAY 0.5 and a value of 0.4, the label shows 0.5. Move speed is capped
    /// from above: with Max_MOVSPD 10 and a value of 12, the label shows 10. In both cases the
    /// UI_ETC_067 text is appended in parentheses. A value exactly at the limit also counts as
    /// capped.
    /// </summary>
    private string SetStatsString(App.Enum.STAT_TARGET target, App.Enum.STATS type, App.UI.Data.STATS_UNIT_TYPE unitType, Core.BigInt.BigInteger value)
    {
        var card = Table.Manager.Inst.Data.pCharacter.Items[nowIdx];
        bool isOver = false;
        switch(type)
        {
            case App.Enum.STATS.ATTDELAY:
                if (value.ToFloat() <= card.Max_ATTDELAY)
                {
                    value = new Core.BigInt.BigInteger(card.Max_ATTDELAY);
                    isOver = true;
                }
                break;
            case App.Enum.STATS.MOVSPD:
                if (value.ToFloat() >= card.Max_MOVSPD)
                {
                    value = new Core.BigInt.BigInteger(card.Max_MOVSPD);
                    isOver = true;
                }
                break;
        }

        // Only the possibly replaced value is formatted, so the label never shows a number beyond
        // the cap.
        var strStat = Global.Manager.UI.Data.GetStatsString(target, type, unitType, value);
        if (isOver)
            strStat += "(" + Global.Manager.UI.Util.UIText("UI_ETC_067") + ")";
        return strStat;
    }

    public void SetIcon()
    {
    }

    public void SetGrade()
    {
        var grade = Global.Manager.UI.Data.Unit[nowIdx].Grade.ToString();
        nodes["LBGrade"].Label.text = grade;
    }

    public void SetCharName()
    {
        nodes["LBCharName"].Label.text = Global.Manager.UI.Data.Unit[nowIdx].Desc.Name;
    }

    /// <summary>
    /// Picks which party control shows. An unowned character hides all four party groups and shows
    /// its dialogue line. A helper, or the only character in Slots, gets the no-party group.
    /// Otherwise the method resets the groups and shows the party button when the character is in
    /// PC or is the current helper. It shows the disabled button with feedback when PC is full, and
    /// the join button otherwise.
    /// </summary>
    public void SetCharParty()
    {
        if (!Global.Manager.UI.Data.Unit[nowIdx].isHave)
        {
            nodes["GOPartyBtnGrp"].GameObject.SetActive(false);
            nodes["GONoPartyGrp"].GameObject.SetActive(false);
            nodes["GODisablePartyBtnGrp"].GameObject.SetActive(false);
            nodes["GOFeedBackGrp"].GameObject.SetActive(false);

            // Returns right after, so the script text is filled only for unowned characters.
            SetCharScprit();
            return;
        }
        else if (Global.Manager.UI.Data.Unit[nowIdx].isHelper ||
            (Global.Data.User.Slots.Count == 1 && Global.Data.User.Slots.Contains(nowIdx)))
        {
            nodes["GOPartyBtnGrp"].GameObject.SetActive(false);
            nodes["GODisablePartyBtnGrp"].GameObject.SetActive(false);
            nodes["GOFeedBackGrp"].GameObject.SetActive(false);

            nodes["GONoPartyGrp"].GameObject.SetActive(true);
        }
        else
        {
            nodes["GOCharScript"].GameObject.SetActive(false);

            nodes["GONoPartyGrp"].GameObject.SetActive(false);
            nodes["GOPartyBtnGrp"].GameObject.SetActive(false);
            nodes["GODisablePartyBtnGrp"].GameObject.SetActive(false);
            nodes["GOFeedBackGrp"].GameObject.SetActive(false);

            if (Global.Data.User.PC.ContainsKey(nowIdx) || (Global.Data.User.Helper != null && Global.Data.User.Helper.Idx == nowIdx))
            {
                nodes["GOPartyBtnGrp"].GameObject.SetActive(true);
                nodes["LBPartyInfo"].Label.text = Table.Manager.Inst.Data.pUIText.Items["UI_Character_007"].Text;
            }
            else
            {
                // Full means PC.Count has reached Char_Slot_Travel. For example, with a limit of 4
                // and 4 members, a non-member gets the disabled button instead of a join button.
                if (Global.Data.User.PC.Count >= Singleton<TableConst>.Instance.Char_Slot_Travel)
                {
                    nodes["GODisablePartyBtnGrp"].GameObject.SetActive(true);
                    nodes["GOFeedBackGrp"].GameObject.SetActive(true);
                }
                else
                {
                    nodes["GOPartyBtnGrp"].GameObject.SetActive(true);
                    nodes["LBPartyInfo"].Label.text = Table.Manager.Inst.Data.pUIText.Items["UI_Character_008"].Text;
                }
            }
        }
    }

    private void SetCharScprit()
    {
        nodes["LBCharScript"].Label.text = Global.Manager.UI.Data.Unit[nowIdx].Desc.UI_Dialogue2;
    }

    /// <summary>
    /// All four button groups are hidden first so exactly one state shows after the branches below.
    /// GetGradeCost(grade + 1) is the cost of the next grade, and -1 is treated as no next grade.
    /// Example: at grade 2 with a next cost of 500 and 300 karma, the inactive button shows with
    /// the UI_Character_005 text. When the cost is -1, the first two tests fail and the last branch
    /// shows UI_ETC_065.
    /// </summary>
    public void SetGradeBtn()
    {
        nodes["GOBuyChar"].GameObject.SetActive(false);
        nodes["GOInactiveBtn"].GameObject.SetActive(false);
        nodes["GOActiveBtnGrp"].GameObject.SetActive(false);
        nodes["GOBuyTrems"].GameObject.SetActive(false);

        if (!Global.Manager.UI.Data.Unit[nowIdx].isHave)
        {
            SetBuyTerms();
            return;
        }

        var grade = Global.Manager.UI.Data.Unit[nowIdx].Grade;
        var needCost = Table.Manager.Inst.GetGradeCost(grade + 1);

        var strCost = needCost == -1 ? "-" : needCost.ToDisplay();
        nodes["LBGradeUpCost"].Label.text = strCost;
        nodes["LBInactiveGradeUpCost"].Label.text = strCost;

        if (needCost != -1 && needCost <= Global.Data.User.Assets[App.Enum.ASSET.KARMA].Value)
        {
            nodes["GOActiveBtnGrp"].GameObject.SetActive(true);
        }
        else if(needCost > Global.Data.User.Assets[App.Enum.ASSET.KARMA].Value)
        {
            nodes["GOInactiveBtn"].GameObject.SetActive(true);
            nodes["LBInactiveTitle"].Label.text = Table.Manager.Inst.Data.pUIText.Items["UI_Character_005"].Text;
        }
        else
        {
            nodes["GOInactiveBtn"].GameObject.SetActive(true);
            nodes["LBInactiveTitle"].Label.text = Table.Manager.Inst.Data.pUIText.Items["UI_ETC_065"].Text;
        }
    }

    /// <summary>
    /// Nothing shows when isSale is below 1. The buy button appears when both the reborn count and
    /// MaxLv meet the sale conditions. Otherwise the missing conditions are listed. Example: reborn
    /// 0 and stage 30 give only the stage text. Nonzero values for both give the two texts joined
    /// by ", ".
    /// </summary>
    private void SetBuyTerms()
    {
        if (Global.Manager.UI.Data.Unit[nowIdx].Desc.isSale < 1)
            return;
        
        nodes["GOBuyChar"].GameObject.SetActive(false);
        nodes["GOBuyTrems"].GameObject.SetActive(false);

        if (Global.Data.User.Reborn.count >= Global.Manager.UI.Data.Unit[nowIdx].Desc.SaleCondition_Reborn &&
            Global.Data.User.MaxLv >= Global.Manager.UI.Data.Unit[nowIdx].Desc.SaleCondition_Stage)
        {
            nodes["GOBuyChar"].GameObject.SetActive(true);
        }
        else
        {
            nodes["GOBuyTrems"].GameObject.SetActive(true);
            bool bIsFirst = false;
            string strTerms = string.Empty;

            if (Global.Manager.UI.Data.Unit[nowIdx].Desc.SaleCondition_Reborn > 0)
            {
                strTerms = string.Format(Table.Manager.Inst.Data.pUIText.Items["UI_Dialogue_39"].Text, 
                    Global.Manager.UI.Data.Unit[nowIdx].Desc.SaleCondition_Reborn);
                bIsFirst = true;
            }

            if (bIsFirst)
                strTerms += ", ";

            
            if (Global.Manager.UI.Data.Unit[nowIdx].Desc.SaleCondition_Stage > 0)
            {
                strTerms += string.Format(Table.Manager.Inst.Data.pUIText.Items["UI_Dialogue_41"].Text, 
                    Global.Manager.UI.Data.Unit[nowIdx].Desc.SaleCondition_Stage);
            }

            nodes["LBBuyTermsInfo"].Label.text = strTerms;
        }
    }

    /// <summary>
    /// The spirit group shows only for an owned character once PartyLv reaches
    /// Karma_Init_Party_Level. Past that check, the current helper always shows it. Any other
    /// character shows it only when it is not in PC and its grade is above 0. Example: with PartyLv
    /// 10 and a threshold of 15, it stays hidden.
    /// </summary>
    private void SetReturnKarma()
    {
        if (!Global.Manager.UI.Data.Unit[nowIdx].isHave)
        {
            nodes["GOSpiritGrp"].GameObject.SetActive(false);
            return;
        }
            

        int partyLv = Global.Data.User.PartyLv;
        int karmaLv = (int)Singleton<TableConst>.Instance.Karma_Init_Party_Level;

        if (partyLv < karmaLv)
        {
            nodes["GOSpiritGrp"].GameObject.SetActive(false);
            return;
        }

        bool isActive = Global.Data.User.PC.ContainsKey(nowIdx);
        bool isHelper = (Global.Data.User.Helper != null && Global.Data.User.Helper.Idx == nowIdx);

        if (isHelper)
        {
            nodes["GOSpiritGrp"].GameObject.SetActive(true);
            return;
        }

        var unit = Global.Manager.UI.Data.Unit[nowIdx];
        if  (isActive || unit.Grade == 0)
        {
            nodes["GOSpiritGrp"].GameObject.SetActive(false);
        }
        else
        {
            nodes["GOSpiritGrp"].GameObject.SetActive(true);
        }
        
    }

    /// <summary>
    /// The helper branch is tested before isHave, so a helper hides the face button and keeps only
    /// the level row. Owned non-helpers get the face button, and unowned characters get all rows
    /// without the button.
    /// </summary>
    private void SetCharInfo()
    {
        if(Global.Manager.UI.Data.Unit[nowIdx].isHelper)
        {
            UIButton uiButton = nodes["GOFaceIconGrp"].GameObject.GetComponent<UIButton>();
            if (uiButton)
            {
                uiButton.gameObject.SetActive(false);
            }

            goLevel.SetActive(true);
            goAtk.SetActive(false);
            goDef.SetActive(false);
            goHP.SetActive(false);
        }
        else if(Global.Manager.UI.Data.Unit[nowIdx].isHave)
        {
            UIButton uiButton = nodes["GOFaceIconGrp"].GameObject.GetComponent<UIButton>();
            if (uiButton)
            {
                uiButton.gameObject.SetActive(true);
            }

            goLevel.SetActive(true);
            goAtk.SetActive(true);
            goDef.SetActive(true);
            goHP.SetActive(true);
        }
        else
        {
            UIButton uiButton = nodes["GOFaceIconGrp"].GameObject.GetComponent<UIButton>();
            if (uiButton)
            {
                uiButton.gameObject.SetActive(false);
            }

            goLevel.SetActive(true);
            goAtk.SetActive(true);
            goDef.SetActive(true);
            goHP.SetActive(true);
        }
    }

    /// <summary>
    /// Score is the sum of weapon, grade and skill points, where the weapon part is skipped for
    /// helpers. Mathf.Ceil rounds the sum up: 10.2 + 5 + 3.1 = 18.3 becomes 19. The label is
    /// written even when the group is hidden for unowned characters.
    /// </summary>
    private void SetCharacterScore()
    {
        // Find returns null when this group is missing, and the SetActive call below would then
        // throw.
        Transform singleCharacterScoreGrp = parent.transform.Find("SingleCharacterScoreGrp");

        if (Global.Manager.UI.Data.Unit[nowIdx].isHave)
            singleCharacterScoreGrp.gameObject.SetActive(true);
        else
            singleCharacterScoreGrp.gameObject.SetActive(false);

        float weaponPoint = 0f;

        if (Global.Manager.UI.Data.Unit[nowIdx].isHelper == false)
        {
            weaponPoint = Global.Manager.UI.Data.GetWeaponPointByCharIndex(nowIdx, true);
        }   

        float gradePoint = Global.Manager.UI.Data.GetCharacterGradePointByCharIndex(nowIdx);
        float skillPoint = Global.Manager.UI.Data.GetSkillPointByCharIndex(nowIdx);
        float sumCharacterPoint = weaponPoint + gradePoint + skillPoint;

        UILabel lbCount = singleCharacterScoreGrp.Find("LBCount").GetComponent<UILabel>() as UILabel;
        sumCharacterPoint = Mathf.Ceil(sumCharacterPoint);
        lbCount.text = sumCharacterPoint.ToString();
    }

    /// <summary>
    /// The three nodes below get a handler through UIEventListener. Assigning with = replaces any
    /// onClick already set on those listeners. The UIButton handlers are added with
    /// EventDelegate.Add, and only when that component exists.
    /// </summary>
    private void SetEvent()
    {
        UIEventListener.Get(nodes["GOPartyBtnGrp"].GameObject).onClick = ClickPartyBtn;
        UIEventListener.Get(nodes["GOBuyChar"].GameObject).onClick = ClickCharBuyBtn;
        UIEventListener.Get(nodes["GOActiveBtn"].GameObject).onClick = UpdateGrade;

        UIButton spirit = nodes["GOSpiritBtnGrp"].GameObject.GetComponent<UIButton>();
        if (spirit)
        {
            EventDelegate.Add(spirit.onClick, ClickReturnKarmaBtn);
        }

        UIButton charButton = nodes["GOFaceIconGrp"].GameObject.GetComponent<UIButton>();
        if (charButton)
        {
            EventDelegate.Add(charButton.onClick, ClickCharInfoBtn);
        }
    }

    #region Event
    /// <summary>
    /// Ignores a click on the helper, a join attempt when PC is already at Char_Slot_Travel, and
    /// removal of the last remaining member. For example, with PC holding only this character, the
    /// click does nothing. A passing click toggles membership, then refreshes the party UI, the
    /// game info icon and PartyFlags. SetReturnKarma runs last because spirit visibility depends on
    /// membership.
    /// </summary>
    private void ClickPartyBtn(GameObject go)
    {
        bool isActive = Global.Data.User.PC.ContainsKey(nowIdx);
        bool isHelper = (Global.Data.User.Helper != null && Global.Data.User.Helper.Idx == nowIdx);

        if (isHelper)
            return;

        if (Global.Data.User.PC.Count >= Singleton<TableConst>.Instance.Char_Slot_Travel && !Global.Data.User.PC.ContainsKey(nowIdx))
            return;

        if (Global.Data.User.PC.Count <= 1 && Global.Data.User.PC.ContainsKey(nowIdx))
            return;

        if(isActive)
        {
            Global.Manager.UI.Data.Unit[nowIdx].SetOutPatry();
        }       
        else
        {
            Global.Manager.UI.Data.Unit[nowIdx].SetInPatry();
        }
        
        SetCharParty();
        nodes["GOPartyBtnGrp"].SoundPlay.OnApply();

        var gameInfoPanel = (GameInfoPanel)Global.Manager.UI.Panel.Control[App.Enum.UI_PANEL.GAME_INFO_PANEL];
        gameInfoPanel.charIcon.SetInParty(nowIdx);
        Global.Manager.UI.Panel.PartyFlags = true;

        SetReturnKarma();
    }

    private void ClickCharBuyBtn(GameObject go)
    {
        nodes["GOBuyChar"].SoundPlay.OnApply();
        Global.Manager.UI.Panel.CloseAllSubPanel();
        // Sub panels are closed before the shop opens, and the arguments passed to the shop are 0
        // and the current index.
        Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.SHOP_PANEL, new object[]{(int)0, nowIdx});
    }

    /// <summary>
    /// The error check throws before the reply is decoded, so the asset and PC updates run only
    /// after a successful response. The remaining asset is set from the reply, the character is
    /// added to PC, and it is then selected in the game info panel.
    /// </summary>
    void OnShopBuyTestResp(string result, string reply, App.Net.ReqBase reqBase)
    {
        Singleton<App.Net.ApiTrans>.Inst.IfErrorThrowException(result);
        var ack = Core.Utils.NJson.Decode<App.Net.PcShopBuy.Ack>(reply);

        Global.Data.User.Assets[(App.Enum.ASSET)ack.remain.idx].SetCost(ack.remain.value);
        Global.Data.User.AddPC(ack.pc.idx);

        var curCharacter = Table.Manager.Inst.Data.pCharacter.Items[nowIdx];
        GameInfoPanel gameInfoPanel = (GameInfoPanel)Global.Manager.UI.Panel.Control[App.Enum.UI_PANEL.GAME_INFO_PANEL];
        gameInfoPanel.SelectedCharacter(curCharacter.ID, true);
    }

    /// <summary>
    /// Opens the grade-up panel for nowIdx. In tutorial mode it also hides the tutorial marker and
    /// advances the tutorial with step value 6.
    /// </summary>
    private void UpdateGrade(GameObject go)
    {
        nodes["GOActiveBtn"].SoundPlay.OnApply();
        Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.GRADE_UP_PANEL, new object[]{nowIdx});

        //튜토리얼용
        if (bIsTutorial)
        {
            TutorialGradeUpVisible(false);
            Global.Manager.UI.Panel.TutorialNextScene(6, true);
        }
    }

    /// <summary>
    /// Repeats the ownership, party-level and membership checks from SetReturnKarma, so a stray
    /// click cannot open the return panel when those fail. The grade check is not repeated here.
    /// </summary>
    private void ClickReturnKarmaBtn()
    {
        if (!Global.Manager.UI.Data.Unit[nowIdx].isHave)
            return;

        int partyLv = Global.Data.User.PartyLv;
        int karmaLv = (int)Singleton<TableConst>.Instance.Karma_Init_Party_Level;

        if (partyLv < karmaLv)
            return;

        bool isActive = Global.Data.User.PC.ContainsKey(nowIdx);
        if (isActive)
            return;

        nodes["GOSpiritBtnGrp"].SoundPlay.OnApply();
        Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.RETURN_KARMA_PANEL, new object[] { nowIdx });
    }

    /// <summary>
    /// Opens the character info panel for nowIdx. The sound comes from the GOSpiritBtnGrp node.
    /// </summary>
    private void ClickCharInfoBtn()
    {
        nodes["GOSpiritBtnGrp"].SoundPlay.OnApply();
        Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.CHARACTER_INFO_PANEL, new object[] { nowIdx });
    }
    #endregion

    /// <summary>
    /// When the target character's Base.Grade has already reached iTargetCount, the tutorial moves
    /// on with step value 8 and nothing is attached. Example: with a target count of 2 and grade 2,
    /// the method skips. Otherwise the marker is shown and goAttach is parented under the
    /// TutorialGradeUp child.
    /// </summary>
    public void AttachCharInfoGradeUpClick(GameObject goAttach, int iTargetIndex, int iTargetCount)
    {
        if (iTargetCount <= Global.Manager.UI.Data.Unit[iTargetIndex].Base.Grade)
        {
            Global.Manager.UI.Panel.TutorialNextScene(8, true);
            return;
        }

        TutorialGradeUpVisible(true);
        Global.Manager.UI.Util.SetChild(nodes["GOActiveBtn"].transform.Find("TutorialGradeUp").gameObject, goAttach);
    }

    /// <summary>
    /// Stores the tutorial flag and toggles the TutorialGradeUp marker. It then changes the
    /// button's UIPanel depth and sorting order while the button object is switched off. When
    /// showing, a UIPanel is added if none exists.
    /// </summary>
    public void TutorialGradeUpVisible(bool bIsVisible)
    {
        bIsTutorial = bIsVisible;

        GameObject goBtnGrp = nodes["GOActiveBtn"].GameObject;
        goBtnGrp.transform.Find("TutorialGradeUp").gameObject.SetActive(bIsVisible);


        goBtnGrp.SetActive(false);

        UIPanel uiPanel = goBtnGrp.GetComponent<UIPanel>();
        if (bIsVisible)
        {
            if(uiPanel == null)
                uiPanel = goBtnGrp.AddComponent<UIPanel>();
        }
        else
        {
            if (uiPanel == null)
                return;
        }
        
        // Depth and sorting order both come from the same table constant while the tutorial is
        // visible, and both reset to 10 when it is hidden.
        uiPanel.depth = bIsVisible ? (int)Table.Manager.Inst.Data.pCONST.Items["Tutorial_DepthSortingOrder_Value"].Value : 10;
        uiPanel.sortingOrder = bIsVisible ? (int)Table.Manager.Inst.Data.pCONST.Items["Tutorial_DepthSortingOrder_Value"].Value : 10;
        goBtnGrp.SetActive(true);
    }
}
