/*
 * Shows and drives the upgrade panel for one weapon. Init takes a character index and a weapon
 * index from data[0], and SetInfo repaints every section for the current weaponIdx. Holy-grade
 * weapons use their own stat layout and button group. Enchant, equip and the next/previous browse
 * buttons all change state and then call SetInfo again. Browsing walks listUserHaveWeaponList by
 * position, which is held in nShowWeaponUpIndex. The Attach methods set bIsTutorial, and that flag
 * makes the next enchant or close also advance the tutorial.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class WeaponUpPanel : TSBasePanel
{
    /// <summary>
    /// Key into both the Arms table and the weapon data. It changes when the user browses to
    /// another weapon.
    /// </summary>
    int weaponIdx;
    int charIdx;
    List<ParticleSystem> effects;
    TweenPosition twLevel;
    GameObject upIcon;
    /// <summary>
    /// EchentWeapon ignores clicks while this is true. The level tween's finish callback clears it.
    /// </summary>
    bool isLevelUp = false;
    
    /// <summary>
    /// Weapon indices in browse order. An entry of -1 is not shown; ChangeWeaponIndex refuses it.
    /// </summary>
    List<int> listUserHaveWeaponList;
    /// <summary>
    /// Position of weaponIdx inside listUserHaveWeaponList.
    /// </summary>
    int nShowWeaponUpIndex = 0;
    Transform NextBtn;
    Transform PreBtn;

    /// <summary>
    /// Set by either Attach method. It is cleared by the first successful enchant or by closing the
    /// panel.
    /// </summary>
    bool bIsTutorial = false;

    public override void Init(App.Enum.UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);

        // data[0] must be a List<int> holding at least two values: the character index first, then
        // the weapon index.
        var list = (List<int>)data[0];
        charIdx = list[0];
        weaponIdx = list[1];

        // The order matters. SetInfo assigns NextBtn and PreBtn through SetBtn, and
        // FindShowWeapoonUpIndex fills the list and the position. SetChangeItemBtn needs all of
        // these.
        SetInfo();
        FindShowWeapoonUpIndex();
        SetChangeItemBtn(nShowWeaponUpIndex);

        transform.gameObject.SetActive(true);
    }

    /// <summary>
    /// Repaints every section for the current weaponIdx. It runs again after each enchant, equip
    /// and browse, so each step re-queries the data instead of keeping state.
    /// </summary>
    void SetInfo()
    {
        SetTitle(weaponIdx);
        SetDetailInfo(weaponIdx);
        SetIcon(weaponIdx);
        SetParticle();
        SetAsset();
        SetProcess();
        SetBtn();
        SetWeaponTrans();
        SetWeaponScore(weaponIdx);
        Global.Manager.UI.Panel.RefreshRankingScore();
    }

    void SetTitle(int weaponIdx)
    {
        int grade = Table.Manager.Inst.Data.pArms.Items[weaponIdx].Grade;
        var title = mainPanel.transform.Find("Title");
        var icon = title.Find("Icon").GetComponent<UISprite>();
        var nameLabel = title.Find("NameLabelGrp").Find("Label").GetComponent<UILabel>();
        var gradeLabel = title.Find("GradeLabelGrp").Find("Label").GetComponent<UILabel>();

        // The sprite name is the grade appended to a prefix. For example, grade 3 gives
        // "weapon_grade_03".
        icon.spriteName = "weapon_grade_0" + grade;
        nameLabel.text = Table.Manager.Inst.Data.pArms.Items[weaponIdx].Name;

        // GradeInfo is indexed by grade and supplies both the UI text key for the grade name and
        // its label colour.
        string strKey = Global.Manager.UI.Data.GradeInfo[grade].text;
        gradeLabel.text = Global.Manager.UI.Util.UIText(strKey);  // 무기 등급이름 UI Text 하드 코딩
        gradeLabel.color = Global.Manager.UI.Data.GradeInfo[grade].gradeName;
    }

    void SetDetailInfo(int weaponIdx)
    {
        int level = Global.Manager.UI.Data.Weapon.items[weaponIdx].Base.Level;

        var detailInfoGrp = mainPanel.transform.Find("DetailInfoGrp");
        var holyDetailInfoGrp = mainPanel.transform.Find("HolyDetailInfoGrp");
        int nGrade = Global.Manager.UI.Data.Weapon.items[weaponIdx].GetGrade();
        // Holy weapons show the separate holy group. Their stats are split into a collection list
        // and a level list, and grade 0 is passed to the value lookups.
        if( nGrade == (int)App.Enum.WEAPON_GRADE.Holy )
        {
            detailInfoGrp.gameObject.SetActive(false);
            holyDetailInfoGrp.gameObject.SetActive(true);

            var equipStatsGrp = holyDetailInfoGrp.Find("ColletionStats").Find("DescGrp");
            var leveltatsGrp = holyDetailInfoGrp.Find("LevelStats").Find("DescGrp");
            App.StatsList equipStatsList = new App.StatsList();
            App.StatsList normalStatsList = new App.StatsList();
            Global.Manager.UI.Util.SeparateHolyStat(weaponIdx, ref equipStatsList, ref normalStatsList);
            // The level stats go through SetHolyStatsInfo, which locks rows that open at later
            // levels.
            SetHolyStatsInfo(level, 0, leveltatsGrp, normalStatsList);
            SetInfo(equipStatsGrp, level, 0, equipStatsList);
        }
        else
        {
            int grade = Global.Manager.UI.Data.Weapon.items[weaponIdx].Base.Grade;

            detailInfoGrp.gameObject.SetActive(true);
            holyDetailInfoGrp.gameObject.SetActive(false);
            var equipStatsGrp = detailInfoGrp.Find("EquipStats").Find("DescGrp");
            var collectionStatsGrp = detailInfoGrp.Find("ColletionStats").Find("DescGrp");
            // Non-holy weapons show two lists. EQUIP holds stats that apply while equipped, and
            // HAVE holds stats that apply from owning the weapon.
            var equipStatsList = Global.Manager.UI.Data.Weapon.items[weaponIdx].Base.GetStatList(App.Enum.WEAPON_APPLY.EQUIP);
            var collectionStatsList = Global.Manager.UI.Data.Weapon.items[weaponIdx].Base.GetStatList(App.Enum.WEAPON_APPLY.HAVE);

            SetInfo(equipStatsGrp, level, grade, equipStatsList);
            SetInfo(collectionStatsGrp, level, grade, collectionStatsList);
        }
    }

    void SetIcon(int weaponIdx)
    {
        var weaponInfo = mainPanel.transform.Find("InfoGrp").Find("WeaponInfo");
        var icon = weaponInfo.Find("Icon").GetComponent<UISprite>();
        var eFront = weaponInfo.Find("EffectGrp").Find("Front").GetComponent<UISprite>();
        var eBack = weaponInfo.Find("EffectGrp").Find("Back").GetComponent<UISprite>();
        var level = weaponInfo.Find("LevelLabelGrp").Find("Label").GetComponent<UILabel>();
        var infLv = weaponInfo.Find("LBMax").gameObject;
        // prevItem and item read the same table row.
        Table.Sheet.Arms.Item prevItem = Table.Manager.Inst.Data.pArms.Items[weaponIdx];
        Table.Sheet.Arms.Item item = Table.Manager.Inst.Data.pArms.Items[weaponIdx];
        
        string atlasPath = "Big " + Table.Manager.Inst.Data.pArms.Items[weaponIdx].Atlas_Name;

        if (icon.atlas.name != item.Atlas_Name)
        {
            UIAtlas tmpAtlas = Global.Manager.UI.Data.AtlasPool.Get("Atlas/Common/" + atlasPath);
            icon.atlas = tmpAtlas;
            icon.atlas = tmpAtlas;
            icon.spriteName = "w" + prevItem.Arm_Icon;
        }
        // The icon is scaled uniformly by the table's Upgrade_Icon_Size, with z set to 0.
        icon.transform.localScale = new Vector3(prevItem.Upgrade_Icon_Size, prevItem.Upgrade_Icon_Size, 0);

        eFront.color = Global.Manager.UI.Data.GradeInfo[item.Grade].inCir;
        eBack.color = Global.Manager.UI.Data.GradeInfo[item.Grade].outCir;

        // At max level the numeric level label is swapped for the LBMax marker.
        if (Global.Manager.UI.Data.Weapon.items[weaponIdx].isMaxLv())
        {
            weaponInfo.Find("LevelLabelGrp").gameObject.SetActive(false);
            infLv.SetActive(true);
        }
        else
        {
            weaponInfo.Find("LevelLabelGrp").gameObject.SetActive(true);
            infLv.SetActive(false);
            level.text = Global.Manager.UI.Data.Weapon.items[weaponIdx].Base.Level.ToString();
        }
    }

    void SetParticle()
    {
        // Because of this guard, the effect prefab is instantiated and the tween callback is
        // registered only once per panel instance, even though SetInfo runs repeatedly.
        if (effects != null)
        {
            return;
        }

        effects = new List<ParticleSystem>();
        var obj = mainPanel.transform.Find("InfoGrp").Find("WeaponInfo").gameObject;
        var eff = NGUITools.AddChild(obj, Global.Manager.Resource.LoadUiResource("Effect/eff_UI_weaponup")).transform;
        twLevel = obj.transform.Find("LevelLabelGrp").Find("UpIcon").GetComponent<TweenPosition>();
        upIcon = obj.transform.Find("LevelLabelGrp").Find("UpIcon").gameObject;

        eff.name = "WeaponUpEffect";
        // Collects the ParticleSystem of each direct child of the effect, so NextEchentWeapon can
        // play them all together.
        for (int i = 0, max = eff.childCount; i < max; i++)
        {
            effects.Add(eff.GetChild(i).GetComponent<ParticleSystem>());
        }

        // When the level-up tween finishes, the up icon is hidden and enchanting is allowed again.
        twLevel.onFinished.Add(new EventDelegate(() => {
            isLevelUp = false;
            upIcon.SetActive(false);
        }));
    }

    void SetAsset()
    {
        var asset = mainPanel.transform.Find("StoneGrp").Find("LabelGrp");
        var labelAsset = asset.Find("Label").GetComponent<UILabel>();
        // Shows the user's current stone balance formatted by ToDisplay. It is refreshed on every
        // SetInfo, so it reflects what an enchant has spent.
        labelAsset.text = Global.Data.User.Assets[App.Enum.ASSET.STONE].Value.ToDisplay();
    }

    void SetBtn()
    {
        int grade = Global.Manager.UI.Data.Weapon.items[weaponIdx].GetGrade();
        if( grade == (int)App.Enum.WEAPON_GRADE.Holy )
        {
            // The browse buttons are assigned before returning, because SetChangeItemBtn reads
            // them later.
            NextBtn = mainPanel.transform.Find("BtnGrp").Find("NextBtn");
            PreBtn = mainPanel.transform.Find("BtnGrp").Find("PreBtn");
            SetHolyBtn();
            return;
        }

        var btnGrp = mainPanel.transform.Find("BtnGrp");
        var btnClose = btnGrp.Find("CloseBtn");
        var btnDEnchant = btnGrp.Find("DisableEnchantBtn");
        var btnEnchant = btnGrp.Find("EnchantBtn");
        var btnMaxEnchant = btnGrp.Find("MaxEnchantBtn");
        NextBtn = btnGrp.Find("NextBtn");
        PreBtn = btnGrp.Find("PreBtn");
        // The normal and holy groups are mutually exclusive. Each branch activates its own group
        // and deactivates the other one.
        var holyBtnGrp = mainPanel.transform.Find("HolyBtnGrp");

        holyBtnGrp.gameObject.SetActive(false);
        btnGrp.gameObject.SetActive(true);

        //item check
        int count = Global.Manager.UI.Data.Weapon.items[weaponIdx].Base.Count;
        var stone = Global.Data.User.Assets[App.Enum.ASSET.STONE].Value;
        UILabel disTitle = btnDEnchant.Find("Title").GetComponent<UILabel>();
        UILabel enchantCost = btnEnchant.Find("BtnGrp").Find("LabelGrp").Find("Label").GetComponent<UILabel>();
        UILabel disEnchantCost = btnDEnchant.Find("BtnGrp").Find("LabelGrp").Find("Label").GetComponent<UILabel>();

        // All three enchant states are hidden first, and then exactly one is shown below: max,
        // enabled or disabled.
        btnDEnchant.gameObject.SetActive(false);
        btnEnchant.gameObject.SetActive(false);
        btnMaxEnchant.gameObject.SetActive(false);

        // 닫기
        UIEventListener.Get(btnClose.gameObject).onClick = ClosePanel;

        // 장비, 해제
        if (Global.Manager.UI.Data.Weapon.items[weaponIdx].Base.Equipped)
        {
            SetEquipBtn(true);
        }
        else
        {
            SetEquipBtn(false);
        }

        // 무기 이동
        UIEventListener.Get(NextBtn.gameObject).onClick = ClickChangeItemBtn;
        UIEventListener.Get(PreBtn.gameObject).onClick = ClickChangeItemBtn;    

        // 강화
        if (Global.Manager.UI.Data.Weapon.items[weaponIdx].isMaxLv())
        {
            btnMaxEnchant.gameObject.SetActive(true);
            btnMaxEnchant.transform.Find("BtnGrp").transform.Find("LabelGrp").transform.Find("Label").GetComponent<UILabel>().text = "-";
        }
        else
        {
            // The enchant needs two things: enough stones for GetLevelUpCost, and at least
            // GetLevelUpItemCount copies of the weapon.
            int nNeedCount = Global.Manager.UI.Data.Weapon.items[weaponIdx].GetLevelUpItemCount();
            int cost = Global.Manager.UI.Data.Weapon.items[weaponIdx].GetLevelUpCost();
            enchantCost.text = cost.ToString();
            disEnchantCost.text = cost.ToString();
            bool isHaveCost = stone >= cost;
            bool isHaveWeapon = count >= nNeedCount;
            if (isHaveCost && isHaveWeapon)
            {
                btnEnchant.gameObject.SetActive(true);
            }
            else
            {
                if (isHaveWeapon == false)
                {
                    disTitle.text = Global.Manager.UI.Util.UIText("UI_ETC_054");
                }
                // This check runs after the weapon-count check, so when both are missing the stone
                // message wins. For example, with stone 50 against cost 100 and count 1 against 3
                // needed, the title shows UI_Arm_10.
                if (isHaveCost == false)
                {
                    disTitle.text = Global.Manager.UI.Util.UIText("UI_Arm_10");
                }
                btnDEnchant.gameObject.SetActive(true);
            }

            // The click handler sits on the inner BtnGrp of the enchant button. It is registered
            // whether the enabled button or the disabled one is visible.
            UIEventListener.Get(btnEnchant.Find("BtnGrp").gameObject).onClick = EchentWeapon;
        }
    }
    /// <summary>
    /// Mirrors the enchant logic of SetBtn on the holy button group. It has no equip or browse
    /// handlers, and at max level its label shows the level-up cost instead of "-".
    /// </summary>
    void SetHolyBtn()
    {
        var btnGrp = mainPanel.transform.Find("BtnGrp");
        btnGrp.gameObject.SetActive(false);

        var holyBtnGrp = mainPanel.transform.Find("HolyBtnGrp");
        holyBtnGrp.gameObject.SetActive(true);

        var btnDEnchant = holyBtnGrp.Find("DisableEnchantBtn");
        var btnEnchant = holyBtnGrp.Find("EnchantBtn");
        var btnMaxEnchant = holyBtnGrp.Find("MaxEnchantBtn");
        var btnClose = holyBtnGrp.Find("CloseBtn");

        UIEventListener.Get(btnClose.gameObject).onClick = ClosePanel;

        //item check
        int count = Global.Manager.UI.Data.Weapon.items[weaponIdx].Base.Count;
        var stone = Global.Data.User.Assets[App.Enum.ASSET.STONE].Value;
        UILabel disTitle = btnDEnchant.Find("Title").GetComponent<UILabel>();
        UILabel enchantCost = btnEnchant.Find("BtnGrp").Find("LabelGrp").Find("Label").GetComponent<UILabel>();
        UILabel disEnchantCost = btnDEnchant.Find("BtnGrp").Find("LabelGrp").Find("Label").GetComponent<UILabel>();
        
        btnDEnchant.gameObject.SetActive(false);
        btnEnchant.gameObject.SetActive(false);
        btnMaxEnchant.gameObject.SetActive(false);

        // 강화
        if (Global.Manager.UI.Data.Weapon.items[weaponIdx].isMaxLv())
        {
            btnMaxEnchant.gameObject.SetActive(true);
            btnMaxEnchant.transform.Find("BtnGrp").transform.Find("LabelGrp").transform.Find("Label").GetComponent<UILabel>().text = Global.Manager.UI.Data.Weapon.items[weaponIdx].GetLevelUpCost().ToString();
        }
        else
        {
            int nNeedCount = Global.Manager.UI.Data.Weapon.items[weaponIdx].GetLevelUpItemCount();
            int cost = Global.Manager.UI.Data.Weapon.items[weaponIdx].GetLevelUpCost();
            enchantCost.text = cost.ToString();
            disEnchantCost.text = cost.ToString();
            bool isHaveCost = stone >= cost;
            bool isHaveWeapon = count >= nNeedCount;
            if (isHaveCost && isHaveWeapon)
            {
                btnEnchant.gameObject.SetActive(true);
            }
            else
            {
                if (isHaveWeapon == false)
                {
                    disTitle.text = Global.Manager.UI.Util.UIText("UI_ETC_054");
                }
                if (isHaveCost == false)
                {
                    disTitle.text = Global.Manager.UI.Util.UIText("UI_Arm_10");
                }
                btnDEnchant.gameObject.SetActive(true);
            }

            UIEventListener.Get(btnEnchant.Find("BtnGrp").gameObject).onClick = EchentWeapon;
        }
    }

    /// <summary>
    /// Shows exactly one of equip or unequip. Only the equip button receives a click handler here.
    /// </summary>
    void SetEquipBtn(bool isSet)
    {
        var btnGrp = mainPanel.transform.Find("BtnGrp");
        var btnUnEquip = btnGrp.Find("UnequipBtn");
        var btnEquip = btnGrp.Find("EquipBtn");
        if (isSet)
        {
            btnEquip.gameObject.SetActive(false);
            btnUnEquip.gameObject.SetActive(true);
        }
        else
        {
            btnEquip.gameObject.SetActive(true);
            btnUnEquip.gameObject.SetActive(false);
        }

        UIEventListener.Get(btnEquip.gameObject).onClick = EquipWeapon;
    }

    /// <summary>
    /// Fills up to four rows named "1" to "4". Column 0 holds the value at the given level and
    /// column 1 holds the value at level + 1, or "-" at max level. Rows beyond the list are dashed.
    /// For example, two stats fill rows 1 and 2, and rows 3 and 4 show "-".
    /// </summary>
    void SetInfo(Transform go, int level, int grade, App.StatsList statsList)
    {
        int i = 1;
        foreach (var stat in statsList)
        {
            var name = Global.Manager.UI.Data.StatsName[stat.Target][stat.Type];
            var infoText = GetStatsLabel(go, i.ToString(), name);

            infoText[0].text = Global.Manager.UI.Data.GetStatsString(stat.Target, stat.Type, App.UI.Data.STATS_UNIT_TYPE.WEAPON, stat.GetValue(level, grade));
            // The max-level check uses the level passed in, so the preview matches the row values.
            if (Global.Manager.UI.Data.Weapon.items[weaponIdx].isMaxLv(level))
            {
                infoText[1].text = "-";
            }
            else
            {
                infoText[1].text = Global.Manager.UI.Data.GetStatsString(stat.Target, stat.Type, App.UI.Data.STATS_UNIT_TYPE.WEAPON, stat.GetValue(level + 1, grade));
            }
            ++i;
        }
        for (; i <= 4; ++i)
        {
            var infoText = GetStatsLabel(go, i.ToString(), string.Empty);
            infoText[0].text = "-";
            infoText[1].text = "-";
        }
    }

    /// <summary>
    /// Like SetInfo, but each row depends on the stat's OpenLevel. If OpenLevel is above level + 1,
    /// the row shows a locked description. If OpenLevel equals level + 1, the current value is "-"
    /// and only the next value is shown. Otherwise both values are shown. For example, at level 4,
    /// OpenLevel 5 shows "-" and then the level-5 value, while OpenLevel 7 is locked.
    /// </summary>
    void SetHolyStatsInfo(int level, int grade, UnityEngine.Transform go, App.StatsList statsList)
    {
        int i = 1;
        foreach (var stat in statsList)
        {
            if (stat.OpenLevel > level + 1)
            {
                go.Find(i.ToString()).Find("Des").gameObject.SetActive(true);
                go.Find(i.ToString()).Find("Title").gameObject.SetActive(false);
                go.Find(i.ToString()).Find("Info").gameObject.SetActive(false);
                go.Find(i.ToString()).Find("Upgrade").gameObject.SetActive(false);
                
                var tomorrow = go.Find(i.ToString()).Find("Des").Find("Label");
                string temporary = string.Format(Global.Manager.UI.Util.UIText("UI_ETC_231"), stat.OpenLevel);
                tomorrow.GetComponent<UILabel>().text = Global.Manager.UI.Util.UIText(temporary);
                // A locked row still uses a row slot, so the index advances before continue.
                i++;
                continue;
            }
            
            go.Find(i.ToString()).Find("Des").gameObject.SetActive(false);
            go.Find(i.ToString()).Find("Title").gameObject.SetActive(true);
            go.Find(i.ToString()).Find("Info").gameObject.SetActive(true);
            go.Find(i.ToString()).Find("Upgrade").gameObject.SetActive(true);

            var name = Global.Manager.UI.Data.StatsName[stat.Target][stat.Type];
            var infoText = GetStatsLabel(go, i.ToString(), name);

            if (stat.OpenLevel == level + 1)
            {
                infoText[0].text = "-";
            }
            else
            {
                infoText[0].text = Global.Manager.UI.Data.GetStatsString(stat.Target, stat.Type, App.UI.Data.STATS_UNIT_TYPE.WEAPON, stat.GetValue(level, 0));
            }
            
            if (Global.Manager.UI.Data.Weapon.items[weaponIdx].isMaxLv(level))
            {
                infoText[1].text = "-";
            }
            else
            {
                infoText[1].text = Global.Manager.UI.Data.GetStatsString(stat.Target, stat.Type, App.UI.Data.STATS_UNIT_TYPE.WEAPON, stat.GetValue(level + 1, 0));
            }
            ++i;
        }
        for (; i <= 4; ++i)
        {
            var infoText = GetStatsLabel(go, i.ToString(), string.Empty);
            infoText[0].text = "-";
            infoText[1].text = "-";
        }
    }

    /// <summary>
    /// Activates the Title, Info and Upgrade children of the row named by tag. The title is set
    /// only if the text is a UIText key; otherwise it is empty. Both value labels are reset to "-".
    /// The returned list is [Info label, Upgrade label], which callers use as current and next.
    /// </summary>
    List<UILabel> GetStatsLabel(Transform go, string tag, string text)
    {
        List<UILabel> infos = new List<UILabel>();
        go.Find(tag).Find("Title").gameObject.SetActive(true);
        Transform title = go.Find(tag).Find("Title").Find("Label");
        if (Table.Manager.Inst.Data.pUIText.Items.ContainsKey(text))
        {
            title.GetComponent<UILabel>().text = Global.Manager.UI.Util.UIText(text);
        }
        else
        {
            title.GetComponent<UILabel>().text = string.Empty;
        }
        go.Find(tag).Find("Info").gameObject.SetActive(true);
        var info = go.Find(tag).Find("Info").Find("Label").GetComponent<UILabel>();
        info.text = "-";
        infos.Add(info);

        go.Find(tag).Find("Upgrade").gameObject.SetActive(true);
        var upgrade = go.Find(tag).Find("Upgrade").Find("Label").GetComponent<UILabel>();
        upgrade.text = "-";
        infos.Add(upgrade);

        return infos;
    }

    void EchentWeapon(GameObject go)
    {
        if (isLevelUp)
        {
            return;
        }
        // The level-up request receives NextEchentWeapon as its completion callback, so the
        // repaint and effects run only after it completes.
        Global.Manager.UI.Data.Weapon.items[weaponIdx].levelUp(weaponIdx, NextEchentWeapon);
    }
    /// <summary>
    /// Runs after a successful level-up. It refreshes the weapon elsewhere, repaints this panel and
    /// sends ranking data, then plays the upgrade effects.
    /// </summary>
    void NextEchentWeapon()
    {
        Global.Manager.UI.Panel.RefrashWeapon(weaponIdx);
        SetInfo();
        Global.Manager.UI.Data.SendRankingData();

        for (int i = 0, max = effects.Count; i < max; i++)
        {
            effects[i].Play();
        }

        upIcon.SetActive(true);
        // ResetToBeginning is needed so the tween replays from its start on every level-up. Its
        // finish callback then hides upIcon again.
        twLevel.ResetToBeginning();
        twLevel.PlayForward();

        // The first enchant during the tutorial hides the tutorial marker, advances the tutorial
        // scene and restores the button depth.
        if(bIsTutorial)
        {
            bIsTutorial = false;
            var btnGrp = mainPanel.transform.Find("BtnGrp");
            var btnEnchant = btnGrp.Find("EnchantBtn");
            btnEnchant.Find("BtnGrp").Find("TutorialWeaponUp").gameObject.SetActive(false);
            Global.Manager.UI.Panel.TutorialNextScene( (int)App.TUTORIAL_NEXT_SCENE.WEAPON_LEVEL_UP, false );
            Global.Manager.UI.Panel.ChangeTutorialDepthSorting(btnEnchant.Find("BtnGrp").gameObject, false, 202);    // EnchantBtn Depth 재조절. 202
        }
    }

    /// <summary>
    /// Draws the copies-owned progress bar by scaling the Front sprite's x by owned / needed,
    /// clamped to 1. For example, 3 of 5 gives 0.6, and 7 of 5 gives 1.4, which is clamped to 1. An
    /// unowned weapon shows "0/1" and an empty bar. Max level shows the count over "-" and a full
    /// bar.
    /// </summary>
    void SetProcess()
    {
        var processGrp = mainPanel.transform.Find("ProcessGrp");
        var label = processGrp.Find("Label").GetComponent<UILabel>();
        var front = processGrp.Find("BgGrp").Find("Front").GetComponent<UISprite>();
        // This local upIcon is the ProcessGrp icon, not the level-tween field of the same name.
        var upIcon = processGrp.Find("UpIcon").gameObject;
        int selfCount = 0;
        int levelCount = 0;
        float count;
        if (!Global.Manager.UI.Data.Weapon.ContainsKey(weaponIdx))
        {
            count = 0;
            label.text = 0 + "/" + 1;
            upIcon.SetActive(false);
        }
        else if (Global.Manager.UI.Data.Weapon.items[weaponIdx].isMaxLv())
        {
            selfCount = Global.Manager.UI.Data.Weapon.items[weaponIdx].Base.Count;
            count = 1;
            label.text = selfCount + "/ -";
            upIcon.SetActive(false);
        }
        else
        {
            selfCount = Global.Manager.UI.Data.Weapon.items[weaponIdx].Base.Count;
            levelCount = Global.Manager.UI.Data.Weapon.items[weaponIdx].GetLevelUpItemCount();
            count = (float)selfCount / (float)levelCount;
            label.text = selfCount + "/" + levelCount;
            upIcon.SetActive(true);
        }

        count = (count > 1) ? 1 : count;
        front.transform.localScale = new Vector3(count, 1, 0);
    }

    /// <summary>
    /// Shows one grade marker per grade step. Every child is hidden first, then Grade_0 to
    /// Grade_{grade-1} are enabled. For example, grade 3 enables Grade_0, Grade_1 and Grade_2.
    /// Grade 0 leaves the whole group hidden.
    /// </summary>
    void SetWeaponTrans()
    {
        var weapon = mainPanel.transform.Find("InfoGrp").Find("WeaponInfo");
        var gradeGrp = weapon.Find("GradeGrp");
        int grade = Global.Manager.UI.Data.Weapon.items[weaponIdx].Base.Grade;
        gradeGrp.gameObject.SetActive(false);

        for (int i = 0; i < gradeGrp.childCount; ++i)
        {
            gradeGrp.GetChild(i).gameObject.SetActive(false);
        }

        if (grade != 0)
        {
            GameObject tmpGo = null;
            gradeGrp.gameObject.SetActive(true);

            for (int i = 0; i < grade; ++i)
            {
                tmpGo = gradeGrp.transform.Find("Grade_" + i).gameObject;

                if (tmpGo == null)
                {
                    continue;
                }

                tmpGo.SetActive(true);
            }
        }
    }

    void SetWeaponScore(int weaponIdx)
    {
        int level = Global.Manager.UI.Data.Weapon.items[weaponIdx].Base.Level;
        int grade = Global.Manager.UI.Data.Weapon.items[weaponIdx].Base.Grade;

        float nScore = Global.Manager.UI.Data._GetWeaponPointByWeaponIdx(weaponIdx, level, grade);

        Transform trsLBWeaponScore = mainPanel.transform.Find("SingleWeaponScoreGrp");
        trsLBWeaponScore.gameObject.SetActive(true);
        UILabel lbScore = trsLBWeaponScore.Find("LBCount").GetComponent<UILabel>();
        // The score is rounded up for display. For example, 12.1 shows as 13.
        nScore = Mathf.Ceil(nScore);
        lbScore.text = nScore.ToString();
    }

    /// <summary>
    /// Linear search for weaponIdx in the weapon list from the panel manager. If weaponIdx is not
    /// found, nShowWeaponUpIndex ends equal to the list count.
    /// </summary>
    void FindShowWeapoonUpIndex()
    {
        listUserHaveWeaponList = Global.Manager.UI.Panel.GetcurHaveWeaponList();

        List<int>.Enumerator enumerator = listUserHaveWeaponList.GetEnumerator();

        nShowWeaponUpIndex = 0;

        while (enumerator.MoveNext())
        {
            if (enumerator.Current == weaponIdx) break;
            ++nShowWeaponUpIndex;
        }
    }

    /// <summary>
    /// Both buttons are shown first. Next is then hidden at the last position and Pre at position
    /// 0. A one-element list hides both.
    /// </summary>
    void SetChangeItemBtn(int nIndex)
    {
        NextBtn.gameObject.SetActive(true);
        PreBtn.gameObject.SetActive(true);

        if (nIndex == listUserHaveWeaponList.Count - 1)
        {
            NextBtn.gameObject.SetActive(false);
        }

        if (nIndex == 0)
        {
            PreBtn.gameObject.SetActive(false);
        }
    }

    void ClickChangeItemBtn(GameObject go)
    {
        int changeItemIndex = -1;

        // The two buttons share one handler and are told apart by their GameObject names. Any
        // other name is ignored.
        switch (go.name)
        {
            case "NextBtn": changeItemIndex = nShowWeaponUpIndex + 1; break;
            case "PreBtn": changeItemIndex = nShowWeaponUpIndex - 1; break;
            default: return;
        }

        bool isChage = ChangeWeaponIndex(changeItemIndex);

        // The position and the button visibility change only when the move actually loaded a
        // weapon.
        if (isChage == true)
        {
            SetChangeItemBtn(changeItemIndex);
            nShowWeaponUpIndex = changeItemIndex;
        }

    }

    bool ChangeWeaponIndex(int nIndex)
    {
        // Out-of-range positions and -1 entries are refused without touching weaponIdx. On success
        // the panel is fully repainted.
        if (nIndex < 0 || nIndex >= listUserHaveWeaponList.Count)
        {
            return false;
        }

        int weaponIdTmp = listUserHaveWeaponList[nIndex];

        if (weaponIdTmp != -1)
        {
            weaponIdx = weaponIdTmp;
            SetInfo();
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Assigns the weapon to the character's data and tells the panel manager. SetInfo then flips
    /// the equip button to unequip.
    /// </summary>
    void EquipWeapon(GameObject go)
    {
        Global.Manager.UI.Data.Unit[charIdx].Base.SetWeapon(weaponIdx);
        Global.Manager.UI.Panel.EquipWeapon(weaponIdx);
        SetInfo();
    }

    void ClosePanel(GameObject go)
    {
        // The panel is ended first. After that, a pending tutorial step hides its close marker,
        // advances the tutorial scene and restores the close button's depth.
        EndPanel();

        if (bIsTutorial)
        {
            bIsTutorial = false;

            var btnGrp = mainPanel.transform.Find("BtnGrp");
            var btnClose = btnGrp.Find("CloseBtn");
            btnClose.Find("TutorialClose").gameObject.SetActive(false);
            Global.Manager.UI.Panel.TutorialNextScene( (int)App.TUTORIAL_NEXT_SCENE.GACHA_DETAIL_OPEN, true );
            Global.Manager.UI.Panel.ChangeTutorialDepthSorting(btnClose.gameObject, false, 210);   // CloseBtn Depth 재조절. 210
        }
    }

    #region UI Animation
    /// <summary>
    /// Clearing onFinished keeps callbacks from an earlier open or close from firing on the next
    /// tween.
    /// </summary>
    void AniTweenClear()
    {
        mainPanel.GetComponent<TweenScale>().onFinished.Clear();
    }
    void OpenTweenAni(string finishFun)
    {
        AniTweenClear();
        if (finishFun != null)
        {
            // finishFun is the name of a method on this panel that EventDelegate calls when the
            // open tween finishes.
            mainPanel.GetComponent<TweenScale>().onFinished.Add(new EventDelegate(this, finishFun));
        }
        mainPanel.GetComponent<TweenScale>().PlayForward();
    }
    void CloseTweenAni()
    {
        AniTweenClear();
        // The close tween plays in reverse. Only when it finishes is the panel deactivated and the
        // base EndPanel called.
        mainPanel.GetComponent<TweenScale>().onFinished.Add(new EventDelegate(() =>
        {
            transform.gameObject.SetActive(false);
            base.EndPanel();
        }));
        mainPanel.GetComponent<TweenScale>().PlayReverse();
    }
    #endregion

    /// <summary>
    /// Parents the given tutorial object under the enchant button's marker and lifts the button's
    /// depth. The flag makes the next completed enchant advance the tutorial.
    /// </summary>
    public void AttachWeaponUp( GameObject goAttach )
    {
        bIsTutorial = true;
        var btnGrp = mainPanel.transform.Find("BtnGrp");
        var btnEnchant = btnGrp.Find("EnchantBtn");
        var tutorialPos = btnEnchant.Find("BtnGrp").Find("TutorialWeaponUp").gameObject;
        Global.Manager.UI.Util.SetChild(tutorialPos, goAttach);
        tutorialPos.SetActive(true);
        Global.Manager.UI.Panel.ChangeTutorialDepthSorting(btnEnchant.Find("BtnGrp").gameObject, true, 0);    // EnchantBtn Depth 게이트 체크용으로 조절
    }

    /// <summary>
    /// Same as AttachWeaponUp but for the close button. The flag makes ClosePanel advance the
    /// tutorial to its next scene.
    /// </summary>
    public void AttachWeaponUpClose( GameObject goAttach )
    {
        bIsTutorial = true;
        var btnGrp = mainPanel.transform.Find("BtnGrp");
        var btnClose = btnGrp.Find("CloseBtn");
        var tutorialPos = btnClose.Find("TutorialClose").gameObject;
        Global.Manager.UI.Util.SetChild( tutorialPos, goAttach );
        tutorialPos.SetActive( true );
        Global.Manager.UI.Panel.ChangeTutorialDepthSorting( btnClose.gameObject, true, 0);  // CloseBtn Depth 게이트 체크용으로 조절
    }
}
