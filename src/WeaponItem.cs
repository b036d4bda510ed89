/*
 * Drives one slot in a weapon list. Init stores the character index, the weapon index and the wrap
 * container, then SetWeaponIcon draws the slot from the arms table and the player's weapon data,
 * either as owned (level, progress bar, grade marks) or as locked (black silhouette, empty
 * counts). Selecting an owned slot raises its UIPanel, shows its selection effect and equip
 * button, and asks the shared panel manager to clear other selections and show details;
 * UnselectItem reverses this. Tutorial methods attach pointer objects to the slot, record the
 * tutorial step in the index fields, and lift the slot above other UI with SetDepthTutorial until
 * the step is clicked through or ClearTutorialIndex resets it.
 */
using UnityEngine;
using System.Collections.Generic;
using App.Net;
using App.UI;

public class WeaponItem : MonoBehaviour
{
    /// <summary>
    /// Character whose equipped weapon is compared against weaponIdx to decide the equip mark and
    /// which button to show.
    /// </summary>
    private int charIdx;
    private int weaponIdx;
    /// <summary>
    /// Cached atlas; SetIcon reloads it from the pool only when it is null or its name differs from
    /// the item's Atlas_Name.
    /// </summary>
    private UIAtlas atlas;
    /// <summary>
    /// Wrap container used to look up this slot's position so selection can focus it.
    /// </summary>
    private EFUIWrapContent efwrap;
    /// <summary>
    /// True while this slot is selected; SelectItem returns early while it is set, and UnselectItem
    /// clears it.
    /// </summary>
    private bool isActive;
    /// <summary>
    /// Set by SetIcon for grade 6 items; holy items take a separate selection path and never show
    /// the equip mark.
    /// </summary>
    private bool isHoly;


    /// <summary>
    /// Character index the active tutorial step points at; tutorial clicks only advance when it
    /// equals charIdx.
    /// </summary>
    private int nWeaponTutorialTargetIndex;
    /// <summary>
    /// Tutorial step recorded when the select or level-up pointer is attached. It is 0 before
    /// attachment or after ClearTutorialIndex, and -1 once the click is done.
    /// </summary>
    private int nWeaponTutorialIndex;
    /// <summary>
    /// Same lifecycle as nWeaponTutorialIndex, but for the equip-button pointer.
    /// </summary>
    private int nWeaponEquipTutorialIndex;
    private int nWeaponLevelupTargetIndex;
    /// <summary>
    /// Sentinel for a finished step; every Attach method refuses to reattach once its index holds
    /// this value.
    /// </summary>
    private const int WEAPON_CLICK_TUTORIAL_DONE = -1;
    /* ************************************************************ 
     * Parameters
     */
    public void Init(int charIdx,int weaponIdx,EFUIWrapContent efwrap)
    {
        // These must be stored before SetWeaponIcon runs, because every drawing helper reads the
        // fields.
        this.charIdx = charIdx;
        this.weaponIdx = weaponIdx;
        this.efwrap = efwrap;

        // The slot is redrawn immediately, so Init is the only setup needed.
        SetWeaponIcon();

    }

    /* ************************************************************ 
     * Weapon info
     */
    private bool SetWeaponIcon()
    {
        gameObject.SetActive(true);
        // SetIcon must run before SetMarkEquip because it sets isHoly, which SetMarkEquip checks
        // first.
        SetIcon(transform, weaponIdx);
        SetMarkEquip();

        // Ownership is decided by the player's weapon collection, not the table. A weapon missing
        // from the collection is drawn locked.
        if (Global.Manager.UI.Data.Weapon.ContainsKey(weaponIdx))
            ActiveIcon(transform, weaponIdx);
        else
            DisActiveIcon(transform, weaponIdx);

        // tutorial
		if(Global.Manager.UI.Panel.GetProgressTutorialIndex () == 4 && Global.Manager.UI.Panel.GetSceneIndex() == 4)
			CheckAttachWeaponSelect();
        else if(Global.Manager.UI.Panel.GetProgressTutorialIndex () == 5  && Global.Manager.UI.Panel.GetSceneIndex() == 3)
			CheckAttachWeaponLvUpSelect ();

        // The result is always true; nothing in this method reports failure.
        return true;
    }

    /// <summary>
    /// Only the icon state is redrawn for the given index. The stored weaponIdx field is not
    /// updated, and SetTransMark inside ActiveIcon still reads that field.
    /// </summary>
    public void RefreshWeapon(int weaponIdx)
    {
        // Assumes the weapon is owned, since ActiveIcon indexes the player's weapon items
        // directly.
        ActiveIcon(transform, weaponIdx);
    }

    /* ************************************************************ 
    * Setting Item
    */
    private void SetIcon(Transform icon, int weaponIdx)
    {
        // Grade 6 marks a holy weapon. All other grades count as normal.
        Table.Sheet.Arms.Item itemInfo = Core.Utils.Singleton<Table.Manager>.Inst.Data.pArms.Items[weaponIdx];

        if (itemInfo.Grade == 6)
            isHoly = true;
        else
            isHoly = false;

        Transform basic = icon.Find("BasicItem");
        Transform iconSprite = basic.Find("InfoGrp").Find("WeaponIcon");
        UISprite sprite = iconSprite.GetComponent<UISprite>();

        Transform guildFlag = basic.Find("GuildFlagGrp");
        // The guild flag is hidden first, so a recycled slot does not keep the flag from a
        // previous weapon.
        guildFlag.gameObject.SetActive(false);

        // Weapon Icon
        Table.Sheet.Arms.Item item = Core.Utils.Singleton<Table.Manager>.Inst.Data.pArms.Items[weaponIdx];
        string atlasName = Core.Utils.Singleton<Table.Manager>.Inst.Data.pArms.Items[weaponIdx].Atlas_Name;

        // Reusing the cached atlas avoids a pool lookup when neighbouring weapons share an atlas.
        if (atlas == null || (atlas != null && atlas.name != atlasName))
            atlas = Global.Manager.UI.Data.AtlasPool.Get("Atlas/Common/" + Core.Utils.Singleton<Table.Manager>.Inst.Data.pArms.Items[weaponIdx].Atlas_Name);

        // The flag appears only for guild weapons the player actually owns.
        if (Global.Manager.UI.Data.Weapon.ContainsKey(weaponIdx) && item.Guild == 1)
            guildFlag.gameObject.SetActive(true);

        sprite.atlas = atlas;
        sprite.spriteName = itemInfo.Arm_Icon;
    }

    /// <summary>
    /// Draws the locked state: counts read 0/0, the bar is empty, and the weapon art is tinted
    /// black.
    /// </summary>
    private void DisActiveIcon(Transform icon, int weaponIdx)
    {
        Table.Sheet.Arms.Item itemInfo = Core.Utils.Singleton<Table.Manager>.Inst.Data.pArms.Items[weaponIdx];

        Transform basic = icon.Find("BasicItem");
        Transform iconSprite = basic.Find("InfoGrp").Find("WeaponIcon");
        Transform processGroup = basic.Find("ProcessGrp");
        Transform levelGroup = basic.Find("LevelLabelGrp");
        GameObject lbMax = basic.Find("LBMax").gameObject;
        GameObject glUcon = processGroup.Find("UpIcon").gameObject;
        GameObject processBar = processGroup.Find("ProcessBar").Find("Front").gameObject;
        UISprite bg = basic.Find("Bg").GetComponent<UISprite>();
        UISprite itemLabel = basic.Find("Icon").GetComponent<UISprite>();
        UILabel cardCount = processGroup.Find("Label").GetComponent<UILabel>();
        UISprite sprite = iconSprite.GetComponent<UISprite>();

        glUcon.SetActive(false);
        levelGroup.gameObject.SetActive(false);
        processGroup.Find("UpIcon").gameObject.SetActive(false);
        lbMax.SetActive(false);

        int iconNum = 0;

        // Grades 0 to 5 pick their own box, and any other grade (including holy grade 6) falls
        // back to 0. For example, grade 3 gives "05_Weapon_Box003" and grade 6 gives
        // "05_Weapon_Box000", matching GetGradeIconName.
        switch (itemInfo.Grade)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
                iconNum = itemInfo.Grade;
                break;
        }
        bg.spriteName = "05_Weapon_Box00" + iconNum;
        cardCount.text = "0/0";
        // A zero scale collapses the progress bar's front sprite, so no progress shows.
        processBar.transform.localScale = new Vector3(0, 0, 0);
        // The grade label takes the raw grade, so grade 6 yields "weapon_grade_06".
        itemLabel.spriteName = "weapon_grade_0" + itemInfo.Grade;
        // Full-alpha black turns the icon into a silhouette. ActiveIcon restores white.
        sprite.color = new Color32(0, 0, 0, 255);

        Transform gradeGrp = basic.Find("GradeGrp");
        gradeGrp.gameObject.SetActive(false);
    }

    private void ActiveIcon(Transform icon, int weaponIdx)
    {
        Table.Sheet.Arms.Item itemInfo = Core.Utils.Singleton<Table.Manager>.Inst.Data.pArms.Items[weaponIdx];

        // Grade marks are drawn first from the owned weapon's grade. This relies on the stored
        // weaponIdx field.
        SetTransMark();

        Transform basic = icon.Find("BasicItem");
        Transform processGroup = basic.Find("ProcessGrp");
        Transform levelGroup = basic.Find("LevelLabelGrp");
        Transform iconSprite = basic.Find("InfoGrp").Find("WeaponIcon");
        GameObject lbMax = basic.Find("LBMax").gameObject;
        GameObject glUcon = processGroup.Find("UpIcon").gameObject;
        GameObject processBar = processGroup.Find("ProcessBar").Find("Front").gameObject;
        UILabel lbLevelLabel = levelGroup.Find("Label").GetComponent<UILabel>();
        UILabel procLabel = processGroup.Find("Label").GetComponent<UILabel>();
        UISprite sprite = iconSprite.GetComponent<UISprite>();
        UISprite bg = basic.Find("Bg").GetComponent<UISprite>();

        // Base holds the owned weapon's count, level and grade. The wrapper supplies the level-up
        // helpers.
        App.Net.WeaponItem item = Global.Manager.UI.Data.Weapon.items[weaponIdx].Base;
		App.UI.WeaponItem weaponItemData = Global.Manager.UI.Data.Weapon.items[weaponIdx];
        int totalcnt = 0;
		string strTotalcnt = "";
		// At max level there is no requirement, so the label shows "-" instead of a number.
		if (weaponItemData.isMaxLv())
		{
			totalcnt = 0;
			strTotalcnt = "-";
		}
		else
		{
			totalcnt = weaponItemData.GetLevelUpItemCount();
			strTotalcnt = totalcnt.ToString();
		}
		// Float division gives the fill ratio. For example, 3 cards with 5 needed gives 0.6 and
		// the label "3/5"; 7 with 5 needed gives 1.4, which the next line clamps to 1.
		float f = (float)item.Count / totalcnt;
		// Clamping keeps the bar from drawing past full when extra cards are held, or when a
		// positive count is divided by the max-level 0 and gives infinity.
		f = f > 1 ? 1 : f;
		processBar.transform.localScale = new Vector3(f, 1, 0);
		lbMax.SetActive(false);
        procLabel.text = item.Count + "/" + strTotalcnt;
        bg.spriteName = GetGradeIconName(itemInfo.Grade);
        levelGroup.gameObject.SetActive(true);
        lbLevelLabel.text = item.Level.ToString();
        sprite.color = new Color32(255, 255, 255, 255);

		// At max level, the MAX label replaces both the up arrow and the level number. The early
		// return stops the final line from showing the level group again.
		if (weaponItemData.isMaxLv())
		{
			glUcon.SetActive(false);
			lbMax.SetActive(true);
			levelGroup.gameObject.SetActive(false);
			return;
		}
        else if (item.Count >= totalcnt)
        {
            glUcon.SetActive(true);
        }
        else
        {
            glUcon.SetActive(false);
        }
        levelGroup.gameObject.SetActive(true);
    }

    public void SetMarkEquip()
    {
        // Holy weapons hide the equip group outright and skip the equipped check.
        if(isHoly)
        {
            Transform equip = transform.Find("BasicItem").Find("EquipGrp");
            equip.gameObject.SetActive(false);
            return;
        }

        Transform equipedMark = transform.Find("BasicItem").Find("EquipGrp");
        equipedMark.gameObject.SetActive(true);
        UILabel label = equipedMark.Find("Label").GetComponent<UILabel>();
        label.text = Global.Manager.UI.Util.UIText("UI_Arm_11");

        // The group was activated above to set its label; this check decides its final visibility
        // by whether the character has this weapon equipped.
        if (Global.Manager.UI.Data.Unit[charIdx].Base.Weapon == weaponIdx)
        {
            transform.Find("BasicItem").Find("EquipGrp").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("BasicItem").Find("EquipGrp").gameObject.SetActive(false);
        }
    }

    /* ************************************************************ 
    * Item Selection
    */
    private void SelectItem(GameObject go)
    {
        // check lock
        if (!Global.Manager.UI.Data.Weapon.ContainsKey(weaponIdx))
            return;
        // Repeated clicks on an already selected slot do nothing.
        if (isActive) return;
        if(isHoly)
        {
            SelectHolyItem(go);
            return;
        }

        Transform effect = gameObject.transform.Find("ActiveEffect");
        // A visible selection effect also means the slot is already selected.
        if (effect.gameObject.activeSelf) return;

        Transform holyEffect = gameObject.transform.Find("HolyActiveEffect");
        // Hides the holy-selection effect so only the normal effect is shown.
        holyEffect.gameObject.SetActive(false);

        // Unactive all weapon mark
        Global.Manager.UI.Panel.UnselectWeapon(weaponIdx);

        // The slot gets its own UIPanel with a higher sorting order and depth, so the selection
        // effect draws above neighbouring slots. UnselectItem destroys this panel.
        UIPanel panel = gameObject.GetComponent<UIPanel>();
        if (panel == null)
            panel = gameObject.AddComponent<UIPanel>();
        panel.sortingOrder = 55;
        panel.depth = 11;

        effect.gameObject.SetActive(true);
        // Turning BasicItem off and on re-enables its widgets after the panel change.
        gameObject.transform.Find("BasicItem").gameObject.SetActive(false);
        gameObject.transform.Find("BasicItem").gameObject.SetActive(true);

        // set button event
        SetEquipBtn();


        // Setting weapon information
        Global.Manager.UI.Panel.SetWeaponInfo(weaponIdx);

        // Set before the tutorial step, so a tutorial click also leaves the slot selected.
        isActive = true;

        // 튜토리얼
        if (nWeaponTutorialTargetIndex == charIdx)
        {
            // The recorded step picks the next scene: step 4 moves to scene 5, and step 5 moves to
            // scene 4. The step index becomes -1 in both cases, so a second click cannot advance
            // again.
            if (nWeaponTutorialIndex == 4)
            {
                gameObject.transform.Find("GOWeaponTutorial").gameObject.SetActive(false);
                nWeaponTutorialIndex = WEAPON_CLICK_TUTORIAL_DONE;
                Global.Manager.UI.Panel.TutorialNextScene(5, true);
            }
            else if (nWeaponTutorialIndex == 5)
            {
                gameObject.transform.Find("GOWeaponTutorial").gameObject.SetActive(false);
                nWeaponTutorialIndex = WEAPON_CLICK_TUTORIAL_DONE;
                Global.Manager.UI.Panel.TutorialNextScene(4, true);
            }
        }

    }

    /// <summary>
    /// Holy items get the same selection as SelectItem, using HolyActiveEffect, but without equip
    /// buttons or tutorial steps.
    /// </summary>
    private void SelectHolyItem(GameObject go)
    {
        

        Transform holyEffect = gameObject.transform.Find("HolyActiveEffect");
        // Returns early when the holy effect is already showing, meaning the slot is already
        // selected.
        if (holyEffect.gameObject.activeSelf) return;

        Transform effect = gameObject.transform.Find("ActiveEffect");
        effect.gameObject.SetActive(false);

        // Unactive all weapon mark
        Global.Manager.UI.Panel.UnselectWeapon(weaponIdx);

        UIPanel panel = gameObject.AddComponent<UIPanel>();
        panel.sortingOrder = 55;
        panel.depth = 11;

        holyEffect.gameObject.SetActive(true);
        gameObject.transform.Find("BasicItem").gameObject.SetActive(false);
        gameObject.transform.Find("BasicItem").gameObject.SetActive(true);

        // Setting weapon information
        Global.Manager.UI.Panel.SetWeaponInfo(weaponIdx);

        isActive = true;

    }

    /// <summary>
    /// Fills the button labels, focuses this slot in the wrap container, and shows the equip or
    /// unequip button according to the current equip state.
    /// </summary>
    private void SetEquipBtn()
    {
        Transform effect = gameObject.transform.Find("ActiveEffect");

        GameObject equipBtn = effect.Find("BtnGrp").Find("EquipBtn").gameObject;
        GameObject unEquipBtn = effect.Find("BtnGrp").Find("UnEquipBtn").gameObject;

        UILabel equipText = equipBtn.transform.Find("Label").GetComponent<UILabel>();
        UILabel unEquipText = unEquipBtn.transform.Find("Label").GetComponent<UILabel>();
        
        equipText.text = Global.Manager.UI.Util.UIText("UI_Arm_02");
        unEquipText.text = Global.Manager.UI.Util.UIText("UI_Arm_11");

        // A negative index means the wrap container does not hold this transform, so no focus
        // change is made.
        int index = efwrap.GetIndex(transform);

        if (index > -1)
        {
            efwrap.SetFocus(index);
        }

        // 착용 중이라면 해제하는 버튼으로 변경한다.
        if (Global.Manager.UI.Data.Unit[charIdx].Base.Weapon == weaponIdx)
        {
            equipBtn.SetActive(false);
            unEquipBtn.SetActive(true);
        }
        else
        {
            equipBtn.SetActive(true);
            unEquipBtn.SetActive(false);
        }

        // Assignment replaces any earlier click handler, so reselecting does not stack calls. Only
        // the equip button gets a handler here.
        UIEventListener.Get(equipBtn).onClick = ClickEquipWeaponBtn;
    }

    private void SetTransMark()
    {
        Transform basic = transform.Find("BasicItem");
        Transform gradeGrp = basic.Find("GradeGrp");

        // The owned weapon's grade is the number of grade marks to show.
        int gradeCount = Global.Manager.UI.Data.Weapon.items[weaponIdx].Base.Grade;
        
        // All marks are hidden first, so a slot reused for a lower grade does not keep extra
        // marks.
        gradeGrp.gameObject.SetActive(false);
        for (int i = 0; i < gradeGrp.childCount; i++)
        {
            gradeGrp.GetChild(i).gameObject.SetActive(false);
        }

        if (gradeCount != 0)
        {
            GameObject grade = null;
            gradeGrp.gameObject.SetActive(true);
            // Marks are named Grade_0 upward. For example, grade 3 turns on Grade_0, Grade_1 and
            // Grade_2.
            for (int i = 0; i < gradeCount; i++)
            {
                grade = transform.Find("BasicItem").Find("GradeGrp").transform.Find("Grade_" + i).gameObject;
                if (grade == null)
                    continue;
                grade.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Opens the upgrade panel. The panel receives a list holding the character index and then the
    /// weapon index, wrapped as its single argument.
    /// </summary>
    private void ClickDetailWeapon(GameObject go)
    {
        // 캐릭터 인덱스 위치, 무기 아이템 index value값을 반환하여 주도록 한다.
        List<int> list = new List<int>()
        {
            charIdx, weaponIdx
        };
        // Unactive all weapon mark
        Global.Manager.UI.Panel.UnselectWeapon(weaponIdx);

        Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.WEAPON_UPGRADE_PANEL, new object[] { list });
    }

    /// <summary>
    /// Does the same as ClickDetailWeapon: clears selections, then opens the upgrade panel with the
    /// character index and weapon index.
    /// </summary>
    private void ClickEnchantWeaponBtn(GameObject go)
    {
        // 캐릭터 인덱스 위치, 무기 아이템 index value값을 반환하여 주도록 한다.
        List<int> list = new List<int>()
        {
            charIdx, weaponIdx
        };

        // Unactive all weapon mark
        Global.Manager.UI.Panel.UnselectWeapon(weaponIdx);

        Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.WEAPON_UPGRADE_PANEL, new object[] { list });
    }
    /// <summary>
    /// Writes the new weapon to the character's data first, then asks the panel manager to clear
    /// selections, apply the equip and play its effect.
    /// </summary>
    private void ClickEquipWeaponBtn(GameObject go)
    {
        Global.Manager.UI.Data.Unit[charIdx].Base.SetWeapon(weaponIdx);

        // Unactive all weapon mark
        Global.Manager.UI.Panel.UnselectWeapon(weaponIdx);
        // 여기서 update로 돌아가도록 한다.
        Global.Manager.UI.Panel.EquipWeapon(weaponIdx);

        Global.Manager.UI.Panel.PlayEffectEquipWeapon(weaponIdx);
        // 튜토리얼
        if (nWeaponEquipTutorialIndex == 4 &&
            nWeaponTutorialTargetIndex == charIdx)
        {
            Global.Manager.UI.Panel.TutorialNextScene(6, true);
            nWeaponEquipTutorialIndex = WEAPON_CLICK_TUTORIAL_DONE;
            Transform effect = gameObject.transform.Find("ActiveEffect");
            GameObject equipBtn = effect.Find("BtnGrp").Find("EquipBtn").gameObject;
            Transform GOTutorialEquip = equipBtn.transform.Find("GOTutorialEquip");
            GOTutorialEquip.gameObject.SetActive(false);
        }
    }

    /* ************************************************************ 
    * Release Item Selection
    */
    public void UnselectItem()
    { 
        GameObject go = gameObject;

        // While a tutorial step is still pending (a positive index), the UIPanel is kept, so the
        // slot stays raised at tutorial depth.
        if (nWeaponTutorialIndex <= 0)
        {
            UIPanel panel = go.GetComponent<UIPanel>();
            Destroy(panel);
        }
        
        // Both selection effects are hidden, whichever path selected the slot.
        go.transform.Find("ActiveEffect").gameObject.SetActive(false);
        Transform holyEffect = gameObject.transform.Find("HolyActiveEffect");
        holyEffect.gameObject.SetActive(false);
        isActive = false;
    }

    /// <summary>
    /// Maps grades 1 to 5 to their box sprites. Grade 6 and any other value use "05_Weapon_Box000".
    /// </summary>
    private string GetGradeIconName(int nGrade)
    {
        string strIconName = string.Empty;
        switch (nGrade)
        {
            case 1:
                strIconName = "05_Weapon_Box001";
                break;
            case 2:
                strIconName = "05_Weapon_Box002";
                break;
            case 3:
                strIconName = "05_Weapon_Box003";
                break;
            case 4:
                strIconName = "05_Weapon_Box004";
                break;
            case 5:
                strIconName = "05_Weapon_Box005";
                break;
            case 6:
                strIconName = "05_Weapon_Box000";
                break;
            default:
                strIconName = "05_Weapon_Box000";
                break;
        }
        return strIconName;
    }
    /* ************************************************************ 
     * Tutotial
     */
    //Weapon Sellct
    public bool AttachWeaponSelect(GameObject goAttach, int nTargetIndex)
    {

        // Turn a light on
        if (Global.Manager.UI.Data.Unit[charIdx].Base.Weapon == weaponIdx ||
            !Global.Manager.UI.Data.Weapon.ContainsKey(weaponIdx)||
            nWeaponTutorialIndex == WEAPON_CLICK_TUTORIAL_DONE)
            return false;


        Transform tutorial = gameObject.transform.Find("GOWeaponTutorial");
        tutorial.gameObject.SetActive(true);
        // Records the current tutorial step, which SelectItem later checks to pick the next scene.
        nWeaponTutorialIndex = Global.Manager.UI.Panel.GetProgressTutorialIndex();
        nWeaponTutorialTargetIndex = nTargetIndex;
        // Raises the slot before attaching, so the pointer draws above other UI.
        SetDepthTutorial();
        Global.Manager.UI.Util.SetChild(tutorial.gameObject, goAttach);
        // Clicking the attached object runs SelectItem, which both selects this slot and advances
        // the tutorial.
        UIEventListener.Get(goAttach).onClick = SelectItem;

        return true;
    }

    /// <summary>
    /// Called when the slot is redrawn during tutorial step 4, so a recycled slot shows the pointer
    /// only if it still qualifies.
    /// </summary>
    public void CheckAttachWeaponSelect()
    {
        Transform tutorial = gameObject.transform.Find("GOWeaponTutorial");
        // Slots without a pointer child are skipped.
        if (tutorial == null)
            return;

        // Hides the pointer when the weapon is equipped, not owned, meant for another character,
        // or already clicked.
        if (Global.Manager.UI.Data.Unit[charIdx].Base.Weapon == weaponIdx ||
            !Global.Manager.UI.Data.Weapon.ContainsKey(weaponIdx) ||
            nWeaponTutorialTargetIndex != charIdx ||
            nWeaponTutorialIndex == WEAPON_CLICK_TUTORIAL_DONE
            )
        {
            tutorial.gameObject.SetActive(false);
        }
        else
        {
            SetDepthTutorial();
            tutorial.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Called during tutorial step 5. Unlike the select check, ownership and equip state are
    /// ignored, and the depth is not raised here.
    /// </summary>
    public void CheckAttachWeaponLvUpSelect()
    {
        Transform tutorial = gameObject.transform.Find("GOWeaponTutorial");
        if (tutorial == null)
            return;

        // Visible only for the exact character and weapon recorded by AttachWeaponLvUp, and only
        // until the step is done.
        if (nWeaponTutorialTargetIndex != charIdx ||
            nWeaponLevelupTargetIndex != weaponIdx ||
            nWeaponTutorialIndex == WEAPON_CLICK_TUTORIAL_DONE
            )
        {
            tutorial.gameObject.SetActive(false);
        }
        else
        {
            tutorial.gameObject.SetActive(true);
        }
    }


    //Weapon Equip

    public bool AttachWeapoinEquip(GameObject goAttach, int nTargetIndex)
    {
        // Turn a light on
        if (Global.Manager.UI.Data.Unit[charIdx].Base.Weapon == weaponIdx ||
            !Global.Manager.UI.Data.Weapon.ContainsKey(weaponIdx) ||
            nWeaponEquipTutorialIndex == WEAPON_CLICK_TUTORIAL_DONE)
            return false;

        // Records the step that ClickEquipWeaponBtn compares against 4.
        nWeaponEquipTutorialIndex = Global.Manager.UI.Panel.GetProgressTutorialIndex();
        nWeaponTutorialTargetIndex = nTargetIndex;

        Transform effect = gameObject.transform.Find("ActiveEffect");
        GameObject equipBtn = effect.Find("BtnGrp").Find("EquipBtn").gameObject;
        Transform GOTutorialEquip = equipBtn.transform.Find("GOTutorialEquip");
        GOTutorialEquip.gameObject.SetActive(true);
        SetDepthTutorial();
        Global.Manager.UI.Util.SetChild(GOTutorialEquip.gameObject, goAttach);
        return true;
    }

    /// <summary>
    /// Refreshes the equip pointer's visibility with the same rules as CheckAttachWeaponSelect,
    /// using the equip step index.
    /// </summary>
    public void CheckAttachWeaponEquip()
    {
        Transform effect = gameObject.transform.Find("ActiveEffect");
        GameObject equipBtn = effect.Find("BtnGrp").Find("EquipBtn").gameObject;
        Transform GOTutorialEquip = equipBtn.transform.Find("GOTutorialEquip");
        if (GOTutorialEquip == null)
            return;

        if (Global.Manager.UI.Data.Unit[charIdx].Base.Weapon == weaponIdx ||
            !Global.Manager.UI.Data.Weapon.ContainsKey(weaponIdx) ||
            nWeaponTutorialTargetIndex != charIdx ||
            nWeaponEquipTutorialIndex == WEAPON_CLICK_TUTORIAL_DONE
            )
        {
            GOTutorialEquip.gameObject.SetActive(false);
        }
        else
        {
            SetDepthTutorial();
            GOTutorialEquip.gameObject.SetActive(true);
        }
    }


    /// <summary>
    /// Resets both step indices to 0 rather than -1, so the Attach methods can attach pointers
    /// again. The target indices are left unchanged.
    /// </summary>
    public void ClearTutorialIndex()
    {
        nWeaponTutorialIndex = 0;
        nWeaponEquipTutorialIndex = 0;

        Transform tutorial = gameObject.transform.Find("GOWeaponTutorial");
        tutorial.gameObject.SetActive(false);

        Transform effect = gameObject.transform.Find("ActiveEffect");
        GameObject equipBtn = effect.Find("BtnGrp").Find("EquipBtn").gameObject;
        Transform GOTutorialEquip = equipBtn.transform.Find("GOTutorialEquip");
        GOTutorialEquip.gameObject.SetActive(false);

        // If a selection panel exists, it is returned to the normal selected order 55 and depth
        // 11. The object is toggled off and on around the change, as in SetDepthTutorial.
        UIPanel panel = gameObject.GetComponent<UIPanel>();
        if (panel != null)
        {
            gameObject.SetActive(false);
            panel.sortingOrder = 55;
            panel.depth = 11;
            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Lifts the whole slot to the tutorial sorting order and depth from the constant table. The
    /// value is cast to int, so any fraction is dropped.
    /// </summary>
    private void SetDepthTutorial()
    {

        // Deactivating before the change and reactivating after it makes the slot's widgets
        // re-enable under the updated panel.
        gameObject.SetActive(false);
        UIPanel panel = gameObject.GetComponent<UIPanel>();
        if (panel == null)
            panel = gameObject.AddComponent<UIPanel>();
        panel.sortingOrder = (int)Core.Utils.Singleton<Table.Manager>.Inst.Data.pCONST.Items["Tutorial_DepthSortingOrder_Value"].Value;
        panel.depth = (int)Core.Utils.Singleton<Table.Manager>.Inst.Data.pCONST.Items["Tutorial_DepthSortingOrder_Value"].Value;
        gameObject.SetActive(true);
    }

    // 업그레이드 버튼 강조.
    public bool AttachWeaponLvUp(GameObject goAttach, int nTargetIndex)
    {
        // Only the slot whose weapon index matches the target takes the level-up pointer.
        if (weaponIdx != nTargetIndex)
            return false;

        Transform tutorial = gameObject.transform.Find("GOWeaponTutorial");
        tutorial.gameObject.SetActive(true);
        nWeaponTutorialIndex = Global.Manager.UI.Panel.GetProgressTutorialIndex();
        int nTarCharIdx = 0;
        // Finds the character whose UnitType matches the weapon's Type, taking the first match. If
        // none matches, the target character stays 0. This lookup indexes the player's weapon
        // items, so the target weapon must be owned.
        foreach (var pair in Core.Utils.Singleton<Table.Manager>.Inst.Data.pCharacter.Items)
        {
            if (Global.Manager.UI.Data.Weapon.items[nTargetIndex].Base.Type == pair.Value.UnitType)
            {
                nTarCharIdx = pair.Value.ID;
                break;
            }
        }

        // These two targets are what CheckAttachWeaponLvUpSelect compares, so a redrawn slot keeps
        // the pointer only on this weapon.
        nWeaponLevelupTargetIndex = nTargetIndex;
        nWeaponTutorialTargetIndex = nTarCharIdx;
        SetDepthTutorial();

        Global.Manager.UI.Util.SetChild(tutorial.gameObject, goAttach);
        // Clicking the pointer selects the slot, and SelectItem moves the tutorial on when the
        // recorded step is 4 or 5.
        UIEventListener.Get(goAttach).onClick = SelectItem;

        return true;
    }

}
