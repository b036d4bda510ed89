/*
 * Builds and refreshes one weapon detail panel under a given GameObject: its title, icon, level,
 * grade pips, stats, score, equip mark and enchant button. Init stores the character, the weapon
 * and the helper flag, then runs a fixed chain of Set methods. Refresh and UpdateAsset rerun all
 * or part of that chain for the stored weapon. Each step finds child objects by hard-coded path
 * names and reads weapon data from Manager.UI.Data and the arms table. Helper mode switches to the
 * holy stat layout and to the character portrait. A tutorial flag set by AttachWeaponUpBtn changes
 * what the next enchant click does.
 */
using App;
using App.Enum;
using App.UI;
using Core.BigInt;
using static Global;
using System.Collections.Generic;
using Table.Sheet;
using UnityEngine;

class WeaponInfo
{
    public GameObject parent = null;

    /// <summary>
    /// The weapon index last passed to Init. Refresh, the score, the equip mark, the holy icon and
    /// the click handler all read it instead of taking a parameter.
    /// </summary>
    private int curWeaponIdx = 0;
    /// <summary>
    /// The unit whose equipped weapon decides the equip mark. It is also sent to the upgrade panel.
    /// </summary>
    private int charIdx = 0;
    /// <summary>
    /// A cached icon atlas, fetched again only when a weapon needs a different atlas name.
    /// </summary>
    private UIAtlas atlas = null;

    /// <summary>
    /// Selects the holy layout in SetWeaponInfo and allows the character portrait in
    /// SetHolyCharIcon.
    /// </summary>
    private bool isHelper = false;

    /// <summary>
    /// Set by AttachWeaponUpBtn and cleared by the first WeaponEnchant click afterwards.
    /// </summary>
    private bool bIsTutorial = false;

    /// <summary>
    /// A lookup of all children of parent by name, built lazily on the first SetHolyCharIcon call
    /// and reused after that.
    /// </summary>
    private Dictionary<string, UnityNode> nodesHolyGrp;
    
    public WeaponInfo(GameObject parent)
    {
        this.parent = parent;        
    }

    public void DisActive()
    {
        parent.SetActive(false);
    }

    public void OnActive()
    {
        parent.SetActive(true);
    }

    public void Init(int charIdx, int weaponIdx, bool isHelper = false)
    {
        // Shows the empty layout only when all three hold: helper mode, index 0, and no owned
        // entry for 0. It returns before any field is updated, so curWeaponIdx and isHelper keep
        // their previous values.
        if (!Manager.UI.Data.Weapon.ContainsKey(weaponIdx) && isHelper && weaponIdx == 0)
        {
            SetEmptyInfo(true);
            return;
        }
        // Runs before SetWeaponInfo because it turns on both detail groups, and SetWeaponInfo then
        // hides the one the mode does not use.
        SetEmptyInfo(false);

        // Must be set before SetWeaponInfo and SetHolyCharIcon, which branch on it.
        this.isHelper = isHelper;

        parent.SetActive(true);

        // The fields are stored before the Set calls because SetEquipMarkGrp, SetHolyCharIcon and
        // SetWeaponScore read them rather than the argument.
        this.charIdx = charIdx;
        this.curWeaponIdx = weaponIdx;
        
        SetWeaponInfo(weaponIdx);
        SetWeaponTitle(weaponIdx);
        SetWeaponIcon(weaponIdx);
        SetEnchantGrp(weaponIdx);
        SetEquipMarkGrp();
        SetHolyCharIcon();
        SetWeaponScore();
    }

    public void Refresh(int weaponIdx, bool isForce)
    {
        // Another weapon's index is ignored unless isForce is true. Even when forced, the stored
        // curWeaponIdx is redrawn and not weaponIdx.
        if(weaponIdx != curWeaponIdx && isForce == false)
            return;

        SetWeaponInfo(curWeaponIdx);
        SetWeaponTitle(curWeaponIdx);
        SetWeaponIcon(curWeaponIdx);
        SetEnchantGrp(curWeaponIdx);
        SetEquipMarkGrp();
        SetHolyCharIcon();
        SetWeaponScore();
    }

    /// <summary>
    /// Re-evaluates only the enchant button, which is the only part here that depends on the stone
    /// balance.
    /// </summary>
    public void UpdateAsset()
    {
        SetEnchantGrp(curWeaponIdx);
    }

    private void SetWeaponTitle(int weaponIdx)
    {
        var titleInfoGrp = parent.transform.Find("Info").Find("NameGrp");
        UISprite sprGrade = titleInfoGrp.Find("Icon").GetComponent<UISprite>();
        UILabel labelName = titleInfoGrp.Find("NameLabelGrp").Find("Label").GetComponent<UILabel>();
        UILabel labelGrade = titleInfoGrp.Find("GradeLabelGrp").Find("Label").GetComponent<UILabel>();

        int grade = Core.Utils.Singleton<Table.Manager>.Inst.Data.pArms.Items[weaponIdx].Grade;

        // Builds the sprite name from the grade digit, so grade 3 gives weapon_grade_03.
        string gradeStr = "weapon_grade_0" + grade;
        sprGrade.spriteName = gradeStr;

        labelName.text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pArms.Items[weaponIdx].Name;
        // Grade supplies both the localized name key and the label colour from GradeInfo.
        string gradeName = Manager.UI.Data.GradeInfo[grade].text;
        labelGrade.text = Manager.UI.Util.UIText(gradeName);
        labelGrade.color = Manager.UI.Data.GradeInfo[grade].gradeName;        
    }
    
    private void SetWeaponIcon(int weaponIdx)
    {
        var weaponInfo = parent.transform.Find("WeaponInfo");
        int grade = Core.Utils.Singleton<Table.Manager>.Inst.Data.pArms.Items[weaponIdx].Grade;
        UISprite sprWeapon = weaponInfo.Find("Icon").GetComponent<UISprite>();
        UILabel labelLevel = weaponInfo.Find("LevelLabelGrp").Find("Label").GetComponent<UILabel>();
        GameObject goLBMax = weaponInfo.Find("LBMax").gameObject;

        Table.Sheet.Arms.Item pArm = Core.Utils.Singleton<Table.Manager>.Inst.Data.pArms.Items[weaponIdx];
        App.UI.WeaponItem item = Manager.UI.Data.Weapon.items[weaponIdx];

        // Weapons use the "Big " variant of their table atlas name, loaded from Atlas/Common/.
        string atlasName = "Big "+Core.Utils.Singleton<Table.Manager>.Inst.Data.pArms.Items[weaponIdx].Atlas_Name;
        // Loads from the pool only when nothing is cached or the cached atlas name differs, so
        // consecutive weapons that share an atlas reuse it.
        if (atlas == null || (atlas != null && atlas.name != atlasName))
        {
            atlas = Global.Manager.UI.Data.AtlasPool.Get("Atlas/Common/" + atlasName);
        }
        sprWeapon.atlas = atlas;
        sprWeapon.spriteName = "w" + (pArm.Arm_Icon);

        // At max level the numeric level label is swapped for the LBMax marker.
        if (item.isMaxLv()) // 만렙 일경우
        {
            weaponInfo.Find("LevelLabelGrp").gameObject.SetActive(false);
            goLBMax.SetActive(true);
        }
        else // 아닌경우
        {
            weaponInfo.Find("LevelLabelGrp").gameObject.SetActive(true);
            labelLevel.text = Manager.UI.Data.Weapon.items[weaponIdx].Base.Level.ToString();
            goLBMax.SetActive(false);
        }

        SetWeaponTransInfo(weaponInfo, weaponIdx);
    }
    
    private void SetHolyCharIcon()
    {
        // Built once. Later calls reuse the same child map, so it reflects the hierarchy as it was
        // at that first call.
        if(nodesHolyGrp == null)
        {
            nodesHolyGrp = Global.Manager.UI.Util.GetAllChild(parent.transform);
        }
        if (!isHelper)
        {
            nodesHolyGrp["GOHolyCharacterGrp"].GameObject.SetActive(false);
            return;
        }

        // Without an arms row for the current weapon there is no unit type to match, so the
        // portrait group is hidden.
        if (!Core.Utils.Singleton<Table.Manager>.Inst.Data.pArms.Items.ContainsKey(curWeaponIdx))
        {
            nodesHolyGrp["GOHolyCharacterGrp"].GameObject.SetActive(false);
            return;
        }

        var pItem = Core.Utils.Singleton<Table.Manager>.Inst.Data.pArms.Items[curWeaponIdx];
        Table.Sheet.Character.Item charInfo = null;
        var enumChar = Core.Utils.Singleton<Table.Manager>.Inst.Data.pCharacter.Items.GetEnumerator();
        // Scans every character without breaking out, so when several share the weapon's UnitType,
        // the last one enumerated wins.
        while (enumChar.MoveNext())
        {
            if(enumChar.Current.Value.UnitType == pItem.Type)
            {
                charInfo = enumChar.Current.Value;
            }
        }
        enumChar.Dispose();

        // With no matching character, the portrait group is left in whatever state it already had.
        if (charInfo == null)
            return;

        // The icon and its shadow use the same sprite name.
        nodesHolyGrp["SPHolyCharacter"].Sprite.spriteName = charInfo.CharacterIcon;
        nodesHolyGrp["SPHolyCharacterShadow"].Sprite.spriteName = charInfo.CharacterIcon;
    }

    private void SetWeaponInfo(int weaponIdx)
    {
        // 무기 정보 부분임.
        var colleGrp = parent.transform.Find("DetailInfoGrp");
        var holycolleGrp = parent.transform.Find("HolyDetailInfoGrp");

        // Helper weapons show the holy layout: one stat list is split into collection stats and
        // level-gated stats by SeparateHolyStat. Other weapons show HAVE stats as collection and
        // EQUIP stats as equipped.
        if (isHelper)
        {
            int level = Manager.UI.Data.Weapon.items[weaponIdx].Base.Level;
            int grade = Manager.UI.Data.Weapon.items[weaponIdx].Base.Grade;

            colleGrp.gameObject.SetActive(false);
            holycolleGrp.gameObject.SetActive(true);

            var collesInfoGrp = holycolleGrp.Find("ColletionStats").Find("DescGrp");
            var levelInfoGrp = holycolleGrp.Find("LevelStats").Find("DescGrp");
            StatsList pColleStats = new StatsList();
            StatsList pLevelStats = new StatsList();
            // Both lists are filled through ref arguments, so they must be created beforehand.
            Manager.UI.Util.SeparateHolyStat(weaponIdx, ref pColleStats, ref pLevelStats);
            
            SetStatsInfo(level, grade, collesInfoGrp, pColleStats);
            SetHolyStatsInfo(level, grade, levelInfoGrp, pLevelStats);
        }
        else
        {
            int level = Manager.UI.Data.Weapon.items[weaponIdx].Base.Level;
            int grade = Manager.UI.Data.Weapon.items[weaponIdx].Base.Grade;
            var collesInfoStat = Manager.UI.Data.Weapon.items[weaponIdx].Base.GetStatList(WEAPON_APPLY.HAVE);
            var equipInfoStat = Manager.UI.Data.Weapon.items[weaponIdx].Base.GetStatList(WEAPON_APPLY.EQUIP);
            
            colleGrp.gameObject.SetActive(true);
            holycolleGrp.gameObject.SetActive(false);

            var collesInfoGrp = colleGrp.Find("ColletionStats").Find("DescGrp");
            var equipInfoGrp = colleGrp.Find("EquipStats").Find("DescGrp");

            SetStatsInfo(level, grade, collesInfoGrp, collesInfoStat);
            SetStatsInfo(level, grade, equipInfoGrp, equipInfoStat);
        }
    }

    private void SetWeaponScore()
    {
        int level = Manager.UI.Data.Weapon.items[curWeaponIdx].Base.Level;
        int grade = Manager.UI.Data.Weapon.items[curWeaponIdx].Base.Grade;

        // The score is computed from the owned weapon's current level and grade, not the table
        // defaults.
        var score = Manager.UI.Data._GetWeaponPointByWeaponIdx(curWeaponIdx, level, grade);

        var infoGrp = parent.transform.Find("SingleWeaponScoreGrp");
        infoGrp.gameObject.SetActive(true);
        UILabel labelScore = infoGrp.Find("LBCount").GetComponent<UILabel>();
        // Rounded up before display, so 12.1 shows as 13.
        score = Mathf.Ceil(score);
        labelScore.text = score.ToString();
    }

    private void SetEnchantGrp(int weaponIdx)
    {
        App.UI.WeaponItem item = Manager.UI.Data.Weapon.items[weaponIdx];
        int count = item.Base.Count;

        // The branches are checked in order: max level, then item count, then stone balance. Only
        // the last case gives the usable enchant button. At max level, needCnt 0 makes the counter
        // show count/-.
        if (item.isMaxLv()) // 만렙이면 강화버튼 막자.
        {
            SetLackWeaponEnchantBtn(weaponIdx, count, 0);
            return;
        }

        int needCount = item.GetLevelUpItemCount();
        int needGold = item.GetLevelUpCost();
        
        if (count < needCount) // 갯수가 부족하면 노랑색 버튼
        {
            SetLackWeaponEnchantBtn(weaponIdx, count, needCount);
        }
        else if (Global.Data.User.Assets[ASSET.STONE].Value < needGold)
        {
            SetStoneLackEnchantBtn(weaponIdx, count, needCount);
        }
        else
        {
            SetEnchartBtn(weaponIdx, count, needCount);
        }
    }    

    private void SetEquipMarkGrp()
    {
        var switchGrp = parent.transform.Find("WeaponInfo").Find("EquipLabel");
        
        // The equip label shows only when unit charIdx currently holds this weapon.
        if(Manager.UI.Data.Unit[charIdx].Base.Weapon == curWeaponIdx)
            switchGrp.gameObject.SetActive(true);
        else
            switchGrp.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the not-enough-items state: the progress bar and the disabled button. The disabled
    /// button still opens the upgrade panel on click, while the normal enchant button's handler is
    /// cleared.
    /// </summary>
    private void SetLackWeaponEnchantBtn(int weaponIdx, int count, int needCnt)
    {
        var weaponEnchantGrp = parent.transform.Find("WeaponEnchantGrp");
        var enchantGrp = weaponEnchantGrp.Find("EnchantGrp");
        var enchantAvailGrp = enchantGrp.Find("EnchantGrp");
        var lackGrp = weaponEnchantGrp.Find("LackGrp");
        var stoneLackGrp = weaponEnchantGrp.Find("StonLackGrp");
        var countGrp = lackGrp.Find("ProcessGrp");
        var enchartBtn = enchantAvailGrp.Find("EnchantBtnGrp");
        var weaponEchantDisableGrp = weaponEnchantGrp.Find("DisableEnchantGrp");
        var enchartDisableBtn = weaponEchantDisableGrp.Find("DisableEnchantBtn");

        UILabel label = countGrp.Find("Label").GetComponent<UILabel>();
        Transform processFront = countGrp.Find("Front");

        enchantGrp.gameObject.SetActive(false);
        stoneLackGrp.gameObject.SetActive(false);
        enchartDisableBtn.Find("BgGrp/SPDisable").gameObject.SetActive(false);

        lackGrp.gameObject.SetActive(true);        
        weaponEchantDisableGrp.gameObject.SetActive(true);
        
        // needCnt 0 is displayed as "-" rather than a count.
        string needCountStr = needCnt == 0  ? "-" : needCnt.ToString();
        label.text = count + "/" + needCountStr;
        // Example: 3 of 5 gives a bar scale of 0.6. With needCnt 0, a positive count gives
        // infinity, which is clamped to 1, and 0/0 gives NaN, which is set to 1, so the max-level
        // case always shows a full bar.
        float rate = (float)count / (float)needCnt;
        rate = rate > 1.0f ? 1.0f : rate;
        if(float.IsNaN(rate))
        {
            rate = 1.0f;
        }
        // Only the x scale carries the fill ratio.
        processFront.localScale = new Vector3(rate, 1, 0);

        UILabel enchartDisableEnabledLabel = enchartDisableBtn.Find("LabelGrp").Find("Label").GetComponent<UILabel>();
        int goldCount = Global.Manager.UI.Data.Weapon.items[weaponIdx].GetLevelUpCost();
        enchartDisableEnabledLabel.text = goldCount.ToString();

        // At max level the cost label shows "-", button scaling is turned off and the SPDisable
        // overlay replaces Front. The click handler stays attached in both branches.
        if (Global.Manager.UI.Data.Weapon.items[weaponIdx].isMaxLv())
        {
            weaponEchantDisableGrp.Find("Label").GetComponent<UILabel>().text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_067"].Text;
            enchartDisableEnabledLabel.text = "-";
            enchartDisableBtn.GetComponent<UIButtonScale>().enabled = false;
            UIEventListener.Get(enchartBtn.gameObject).onClick = null;
            UIEventListener.Get(enchartDisableBtn.gameObject).onClick = WeaponEnchant;
            enchartDisableBtn.Find("BgGrp/SPDisable").gameObject.SetActive(true);
            enchartDisableBtn.Find("BgGrp/Front").gameObject.SetActive(false);
        }
        else
        {
            processFront.gameObject.SetActive(true);
            enchartDisableBtn.GetComponent<UIButtonScale>().enabled = true;
            weaponEchantDisableGrp.Find("Label").GetComponent<UILabel>().text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_054"].Text;
            UIEventListener.Get(enchartBtn.gameObject).onClick = null;
            UIEventListener.Get(enchartDisableBtn.gameObject).onClick = WeaponEnchant;
            enchartDisableBtn.Find("BgGrp/SPDisable").gameObject.SetActive(false);
            enchartDisableBtn.Find("BgGrp/Front").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the enough-items-but-not-enough-stones state: a full bar with the stone icon, and the
    /// cost on both labels. Only the disabled button keeps a click handler.
    /// </summary>
    private void SetStoneLackEnchantBtn(int weaponIdx, int count, int needCnt)
    {
        int stoneCnt = Manager.UI.Data.Weapon.items[weaponIdx].GetLevelUpCost();

        var weaponEnchantGrp = parent.transform.Find("WeaponEnchantGrp");
        var enchantAvailGrp = weaponEnchantGrp.Find("EnchantGrp");
        var stoneLackGrp = weaponEnchantGrp.Find("StonLackGrp");
        var lackGrp = weaponEnchantGrp.Find("LackGrp");
        var countGrp = stoneLackGrp.Find("ProcessGrp");
        var enchartBtn = stoneLackGrp.Find("EnchantBtnGrp");
        var weaponEchantDisableGrp = weaponEnchantGrp.Find("DisableEnchantGrp");
        var enchartDisableBtn = weaponEchantDisableGrp.Find("DisableEnchantBtn");

        enchartDisableBtn.Find("BgGrp/SPDisable").gameObject.SetActive(false);

        enchantAvailGrp.gameObject.SetActive(false);
        lackGrp.gameObject.SetActive(false);
        stoneLackGrp.gameObject.SetActive(true);
        weaponEchantDisableGrp.gameObject.SetActive(true);
        
        UILabel label = countGrp.Find("Label").GetComponent<UILabel>();
        Transform processFront = countGrp.Find("BgGrp").Find("Front");
        GameObject processStoneIcon = countGrp.Find("UpIcon").gameObject;

        UILabel stoneEnchantIcon = enchartBtn.Find("LabelGrp").Find("Label").GetComponent<UILabel>();
        UILabel enchartDisableLabel = enchartDisableBtn.Find("LabelGrp").Find("Label").GetComponent<UILabel>();
        
        label.text = count + "/" + needCnt;
        // The bar is drawn full because this state is only reached when the item count already
        // meets the requirement.
        processFront.localScale = new Vector3(1, 1, 0);
        processStoneIcon.SetActive(true);

        stoneEnchantIcon.text = stoneCnt.ToString();
        enchartDisableLabel.text = stoneCnt.ToString();

        weaponEchantDisableGrp.Find("Label").GetComponent<UILabel>().text = Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Arm_10"].Text;
        UIEventListener.Get(enchartBtn.gameObject).onClick = null;
        UIEventListener.Get(enchartDisableBtn.gameObject).onClick = WeaponEnchant;
    }

    /// <summary>
    /// Shows the usable state: the whole disabled group is hidden and the click handler moves from
    /// the disabled button to the real enchant button.
    /// </summary>
    private void SetEnchartBtn(int weaponIdx, int count, int needCnt)
    {
        int stoneCnt = Manager.UI.Data.Weapon.items[weaponIdx].GetLevelUpCost();

        var weaponEnchantGrp = parent.transform.Find("WeaponEnchantGrp");
        var enchantGrp = weaponEnchantGrp.Find("EnchantGrp");
        var enchantAvailGrp = enchantGrp.Find("EnchantGrp");
        var stoneLackGrp = weaponEnchantGrp.Find("StonLackGrp");
        var lackGrp = weaponEnchantGrp.Find("LackGrp");
        var countGrp = enchantGrp.Find("ProcessGrp");
        var enchartBtn = enchantAvailGrp.Find("EnchantBtnGrp");
        var weaponEchantDisableGrp = weaponEnchantGrp.Find("DisableEnchantGrp");
        var enchartDisableBtn = weaponEchantDisableGrp.Find("DisableEnchantBtn");

        enchantGrp.gameObject.SetActive(true);
        lackGrp.gameObject.SetActive(false);
        stoneLackGrp.gameObject.SetActive(false);
        weaponEchantDisableGrp.gameObject.SetActive(false);

        UILabel label = countGrp.Find("Label").GetComponent<UILabel>();
        Transform processFront = countGrp.Find("BgGrp").Find("Front");
        
        UILabel stoneEnchantIcon = enchartBtn.Find("LabelGrp").Find("Label").GetComponent<UILabel>();

        label.text = count + "/" + needCnt;
        processFront.localScale = new Vector3(1, 1, 0);

        stoneEnchantIcon.text = stoneCnt.ToString();

        UIEventListener.Get(enchartBtn.gameObject).onClick = WeaponEnchant;
        UIEventListener.Get(enchartDisableBtn.gameObject).onClick = null;
    }

    // Stats Set
    private void SetStatsInfo(int level, int grade, Transform go, StatsList statsList)
    {
        // UI slots are children named "1" to "4", filled in list order.
        int uiInfoCount = 1;
        foreach (var stats in statsList)
        {
            string des = Manager.UI.Data.StatsName[stats.Target][stats.Type];
            // Values are computed for the weapon's current level and grade and then formatted as
            // weapon stats.
            var val = stats.GetValue(level, grade);

            UILabel label = GetStatsLabel(go, uiInfoCount.ToString(), des);
            label.text = Manager.UI.Data.GetStatsString(stats.Target, stats.Type, App.UI.Data.STATS_UNIT_TYPE.WEAPON, (BigInteger)val, false);
            uiInfoCount ++;
        }

        // Unused slots up to 4 get an empty title and "-". For example, two stats fill slots 1 and
        // 2 and pad slots 3 and 4.
        for (; uiInfoCount <= 4; uiInfoCount++)
        {
            UILabel label = GetStatsLabel(go, uiInfoCount.ToString(), string.Empty);
            label.text = "-";
        }
    }

    private void SetHolyStatsInfo(int level, int grade, Transform go, StatsList statsList)
    {
        int uiInfoCount = 1;
        foreach (var stats in statsList)
        {
            // A stat whose OpenLevel is above the current level takes its slot as a locked line.
            // Des is shown with the unlock level, for example level 10 against OpenLevel 20 shows
            // the message with 20, and Title and Info are hidden.
            if(stats.OpenLevel > level)
            {
                go.Find(uiInfoCount.ToString()).Find("Des").gameObject.SetActive(true);
                go.Find(uiInfoCount.ToString()).Find("Title").gameObject.SetActive(false);
                go.Find(uiInfoCount.ToString()).Find("Info").gameObject.SetActive(false);
                var des = go.Find(uiInfoCount.ToString()).Find("Des").Find("Label");
                string txt = string.Format(Global.Manager.UI.Util.UIText("UI_ETC_231"), stats.OpenLevel);
                des.GetComponent<UILabel>().text = Global.Manager.UI.Util.UIText(txt);
                uiInfoCount++;
                // The slot counter still advances, so locked stats keep their position among the
                // four slots.
                continue;
            }
            else
            {
                // Unlocked stats hide the lock description before GetStatsLabel shows Title and
                // Info.
                go.Find(uiInfoCount.ToString()).Find("Des").gameObject.SetActive(false);
            }

            string des2 = Manager.UI.Data.StatsName[stats.Target][stats.Type];
            var val = stats.GetValue(level, grade);

            UILabel label = GetStatsLabel(go, uiInfoCount.ToString(), des2);
            label.text = Manager.UI.Data.GetStatsString(stats.Target, stats.Type, App.UI.Data.STATS_UNIT_TYPE.WEAPON, (BigInteger)val, false);
            uiInfoCount++;
        }

        for (; uiInfoCount <= 4; uiInfoCount++)
        {
            UILabel label = GetStatsLabel(go, uiInfoCount.ToString(), string.Empty);
            label.text = "-";
        }
    }

    /// <summary>
    /// Activates the Title and Info children of slot tag and sets the title from the UI text table
    /// only when text is a key there, otherwise blank. It returns the value label preset to "-" so
    /// the caller can overwrite it.
    /// </summary>
    private UILabel GetStatsLabel(Transform go, string tag, string text)
    {
        go.Find(tag).Find("Title").gameObject.SetActive(true);
        var info = go.Find(tag).Find("Title").Find("Label");
        if(Core.Utils.Singleton<Table.Manager>.Inst.Data.pUIText.Items.ContainsKey(text))
        {
            info.GetComponent<UILabel>().text = Global.Manager.UI.Util.UIText(text);
        }
        else
        {
            info.GetComponent<UILabel>().text = string.Empty;
        }
        
        go.Find(tag).Find("Info").gameObject.SetActive(true);
        UILabel label = go.Find(tag).Find("Info").Find("Label").GetComponent<UILabel>();
        label.text = "-";

        return label;
    }

    // 클릭
    private void WeaponEnchant(GameObject go)
    {
        // The upgrade panel receives one argument, a list of character index then weapon index.
        List<int> param = new List<int>();
        param.Add(charIdx);
        param.Add(curWeaponIdx);

        Manager.UI.Panel.ShowPanel(UI_PANEL.WEAPON_UPGRADE_PANEL, new object[] { param });

        // 튜토리얼
        if (bIsTutorial)
        {
            bIsTutorial = false;
            var parent = this.parent.transform.Find("WeaponEnchantGrp");
            var enchantGrp = parent.Find("EnchantGrp");
            var countGrp = enchantGrp.Find("EnchantGrp");
            var enchartBtn = countGrp.Find("EnchantBtnGrp");
            enchartBtn.Find("TutorialWeaponUp").gameObject.SetActive(false);
            Manager.UI.Panel.TutorialNextScene(5, true);

            Manager.UI.Panel.ChangeTutorialDepthSorting(enchartBtn.gameObject, false, 11);
        }
    }

    /// <summary>
    /// Turns every grade pip off, then turns on Grade_0 up to Grade_(grade-1). Grade 3 lights
    /// Grade_0, Grade_1 and Grade_2, and grade 0 leaves all of them off.
    /// </summary>
    private void SetWeaponTransInfo(Transform go, int weaponIdx)
    {
        var pGradeGrp = go.Find("GradeGrp");
        int itemGrade = Manager.UI.Data.Weapon.items[weaponIdx].Base.Grade;
        for (int i = 0; i < pGradeGrp.childCount; i++)
        {
            pGradeGrp.GetChild(i).gameObject.SetActive(false);
        }
        if (itemGrade != 0)
        {
            GameObject pGO = null;
            pGradeGrp.gameObject.SetActive(true);
            for (int j = 0; j < itemGrade; j++)
            {
                pGO = pGradeGrp.transform.Find("Grade_" + j.ToString()).gameObject;

                if (pGO == null)
                    continue;

                pGO.SetActive(true);
            }
        }
    }

    private void SetEmptyInfo(bool isEmpty)
    {
        var go = parent.transform.Find("HolyEmptyGrp");
        // HolyEmptyGrp is switched off for both values of isEmpty. Each lookup is checked, so a
        // missing child is skipped.
        if (go) go.gameObject.SetActive(false);

        // Every other group shown here is visible exactly when the panel is not empty.
        bool isActive = isEmpty == true ? false : true;
        go = parent.transform.Find("Info");
        if (go) go.gameObject.SetActive(isActive);
        go = parent.transform.Find("WeaponInfo");
        if (go) go.gameObject.SetActive(isActive);
        go = parent.transform.Find("WeaponEnchantGrp");
        if (go) go.gameObject.SetActive(isActive);
        go = parent.transform.Find("DetailInfoGrp");
        if (go) go.gameObject.SetActive(isActive);
        go = parent.transform.Find("HolyDetailInfoGrp");
        if (go) go.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Marks the tutorial as active and parents goAttach under the TutorialWeaponUp holder. The
    /// path is the one SetEnchartBtn uses for the enabled button, so the highlight sits on the
    /// usable enchant button. It also raises that button's depth sorting until WeaponEnchant resets
    /// it.
    /// </summary>
    public void AttachWeaponUpBtn(GameObject goAttach)
    {
        bIsTutorial = true;
        var parent = this.parent.transform.Find("WeaponEnchantGrp");
        var enchantGrp = parent.Find("EnchantGrp");
        var countGrp = enchantGrp.Find("EnchantGrp");
        var enchartBtn = countGrp.Find("EnchantBtnGrp");
        Manager.UI.Util.SetChild(enchartBtn.Find("TutorialWeaponUp").gameObject, goAttach, -1);
        enchartBtn.Find("TutorialWeaponUp").gameObject.SetActive(true);

        Manager.UI.Panel.ChangeTutorialDepthSorting(enchartBtn.gameObject, true, 0);
    }
}
