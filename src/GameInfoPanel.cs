/*
 * A panel with three modes, character (skills), weapon and costume, selected by the first element
 * of the data array passed to Init and kept in curPanelType. Init creates the six sub-views (icon
 * strip, character info, skill list, weapon info, weapon list, costume list) and the click
 * listeners on the first call. Each Init*Info method then sets the mode, shows the views that mode
 * uses, hides the rest, and redraws the shared header: background sprite, asset counters, titles,
 * mode buttons, notice text and ranking score. nowIdx (selected character) and nowWeaponIdx are
 * shared state. SelectedCharacter, Refresh and the equip methods update them and pass them into
 * the sub-views, while the character preview is rendered through GameManager and dragged through
 * PanWithMouseforChar. The Attach* and Tutorial* methods, SelectedCharacter and the close handler
 * move tutorial scenes forward based on the tutorial index and its scene index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using App.Enum;
using App.Net;
using Core.Utils;
using Table;

/// <summary>
/// Relies on inherited members mainPanel, bg and the base Init/ClickCloseBtn, so base.Init must run
/// before anything here touches them.
/// </summary>
public class GameInfoPanel : TSBasePanel
{
    public GameObject topLeftGrp;
    public GameObject topRightGrp;
    public GameObject panelSelecterGrp;
    public GameObject charterSelecterGrp;
    public GameObject skillSelecterGrp;
    public GameObject charInfoGrp;
    public GameObject weaponInfoGrp;
    public GameObject weaponSelecterGrp;
    public GameObject costumSelecterGrp;
    /// <summary>
    /// Shown only in weapon mode, and only when the user's decks contain key 1001; its click opens
    /// WEAPON_SAVE_PANEL.
    /// </summary>
    public GameObject weaponSetOenBtn;
    public GameObject costumeSetBtn;
    public GameObject skillSetBtn;
    public GameObject AssetGrp;
    /// <summary>
    /// Receives drag events for the character preview; its child named SpriteRenderTarget holds the
    /// UITexture and PanWithMouseforChar used by SetRenderTarget, and the whole object is hidden in
    /// weapon mode.
    /// </summary>
    public GameObject SpriteRenderTarget;
    /// <summary>
    /// Looked up lazily in SetRenderTarget; its texture is loaded from Resources only on the first
    /// lookup that finds the component.
    /// </summary>
    private UITexture uiTexture;

    public GameObject AnchorPivotObject;

    public GameObject titleIcon;

    /// <summary>
    /// Position anchors only: ChangeBtnIcon copies their world positions onto the two visible mode
    /// buttons, and Init hides these objects afterwards.
    /// </summary>
    public GameObject firstBtn;
    public GameObject secondBtn;

    /// <summary>
    /// SetNoticeText turns on exactly one of these per known mode and all three off otherwise.
    /// </summary>
    public GameObject goNoticeChr;
    public GameObject goNoticeWeapon;
    public GameObject goNoticeCostume;

    /// <summary>
    /// SetRankingScore toggles the two total groups and writes the rounded score into their LBCount
    /// label.
    /// </summary>
    public GameObject goTotalWeaponScoreGrp;
    public GameObject goSingleWeaponScoreGrp;
    public GameObject goTotalCharacterScoreGrp;
    public GameObject goSingleCharacterScoreGrp;


    /// <summary>
    /// Almost every refresh method switches on this value, so each Init*Info assigns it first,
    /// before SetAsset, SetTitle, SetTopButton and the rest run.
    /// </summary>
    public CHAR_INFO_PANEL_TYPE curPanelType = CHAR_INFO_PANEL_TYPE.CHAR;
    /// <summary>
    /// Selected character, used as the key into Global.Manager.UI.Data.Unit and the character
    /// tables; it is kept between showings because Init only resets it when the sub-views are first
    /// created.
    /// </summary>
    private int nowIdx;
    public int NowIdx
    {
        get { return nowIdx; }
    }
    /// <summary>
    /// Weapon shown in the weapon info view: normally the unit's Base.Weapon, but for helper
    /// characters SetHolyItem replaces it with a matching inventory weapon, or 0 when there is
    /// none.
    /// </summary>
    private int nowWeaponIdx;
    public CharIcon charIcon;
    public CharInfo charInfo;
    public SkillList skillList;
    private WeaponInfo weaponInfo;
    private WeaponList weaponList;
    private CostumeList costumList;
    /// <summary>
    /// Filled either by SetEventListener from SpriteRenderTarget itself or by SetRenderTarget from
    /// its child, whichever first runs while it is still null.
    /// </summary>
    private PanWithMouseforChar panWithMouse;
    /// <summary>
    /// Character the current tutorial step targets; set by AttachCharSelect or
    /// AttachCharSelectGrade, 0 until then, and compared with nowIdx in SelectedCharacter.
    /// </summary>
    private int nTutorialCharIndex;
    private int iTutorialSkillIndex;
    /// <summary>
    /// Seconds counted by CRKarmaShowTime in 0.5 s steps; reset to 0 once it passes 2.
    /// </summary>
    private float fTutorialKarmaShowTimeCheck = 0f;
    /// <summary>
    /// data[0] must be a boxed CHAR_INFO_PANEL_TYPE. In COSTUME mode data[1] is a boxed int
    /// character index, or null to keep nowIdx, and an optional data[2] is the costume to select
    /// and preview. Example: {COSTUME, 3, 12} sets nowIdx to 3, calls InitCostumeInfo(12), then
    /// renders character 3 with costume 12. A mode with no case here, such as SHOP, leaves
    /// curPanelType as it was.
    /// </summary>
    public override void Init(UI_PANEL panel, object[] data)
    {
        base.Init(panel, data);

        // Sub-views and listeners are built once; later Inits reuse them, so the previous nowIdx
        // and view state carry over.
        if (charIcon == null)
        {
            nowIdx = (int)Singleton<TableConst>.Instance.Init_Character_ID;
            // Reads Unit[nowIdx], so the initial character from TableConst must have an entry in
            // the unit data.
            nowWeaponIdx = Global.Manager.UI.Data.Unit[nowIdx].Base.Weapon;
            charIcon = new CharIcon(charterSelecterGrp);
            skillList = new SkillList(skillSelecterGrp);
            charInfo = new CharInfo(charInfoGrp);
            weaponInfo = new WeaponInfo(weaponInfoGrp);
            weaponList = new WeaponList(weaponSelecterGrp);
            costumList = new CostumeList(costumSelecterGrp);
            SetEventListener();
        }

        SetScreenResolution(AnchorPivotObject);
		SetScreen4_3Resolution();
        // Runs before the mode switch below, so the counters briefly follow the previous
        // curPanelType; every Init*Info calls SetAsset again after setting the mode.
        SetAsset();

        bool isCharInfoType = false;
        // Unboxing cast: it throws if data[0] holds anything other than this enum type.
        CHAR_INFO_PANEL_TYPE panelType = (CHAR_INFO_PANEL_TYPE)data[0];
        switch (panelType)
		{
            case CHAR_INFO_PANEL_TYPE.CHAR:
                InitCharInfo();
                isCharInfoType = true;
                break;
            case CHAR_INFO_PANEL_TYPE.WEAPON:
                InitWeaponInfo();
                break;
            case CHAR_INFO_PANEL_TYPE.COSTUME:
                if( data[1] != null)
                {
                    nowIdx = (int)data[1];
                }

                // With three elements, data[2] is both the costume selected in the list here and
                // the preview costume passed to SetRenderTarget further down.
                if(data.Length == 3)
                {
                    InitCostumeInfo((int)data[2]);
                }
                else
                {
                    InitCostumeInfo();
                }

                isCharInfoType = true;
                break;
                
        }

        SetNoticeText();

        // Only CHAR and COSTUME set the preview here, because weapon mode hides
        // SpriteRenderTarget; InitCostumeInfo may already have rendered the plain character, and
        // the target is set again here.
        if(isCharInfoType)
        {
            if ((CHAR_INFO_PANEL_TYPE)data[0] == CHAR_INFO_PANEL_TYPE.COSTUME)
            {
                if (data.Length == 3)
                {
                    SetRenderTarget(NowIdx, true, (int)data[2]); // 코스튬 타입
                }
                else
                {
                    SetRenderTarget(NowIdx); // 캐릭터 타입
                }
            }
            else
            {
                SetRenderTarget(NowIdx); // 캐릭터 타입
            }
        }

        // Hidden only after the Init*Info call above has used their positions in ChangeBtnIcon.
        firstBtn.SetActive(false);
        secondBtn.SetActive(false);
    }

    /// <summary>
    /// Asks GameManager to render character charIdx, optionally wearing costumeIdx as a preview,
    /// into the shop render target. It then hands the created character object to panWithMouse,
    /// which receives the drag deltas from OnDragCharacter.
    /// </summary>
    private void SetRenderTarget(int charIdx, bool costumePreview = false, int costumeIdx = 0)
    {
        GameManager.Inst.SetCharSkillShopRenderTarget(charIdx, costumePreview, costumeIdx);

        // Transform.Find returns null for a missing child, so a missing SpriteRenderTarget child
        // throws here on .gameObject.
        if (panWithMouse == null)
        {
            panWithMouse = SpriteRenderTarget.transform.Find("SpriteRenderTarget").gameObject.GetComponent<PanWithMouseforChar>();
        }
        if (uiTexture == null)
        {
            uiTexture = SpriteRenderTarget.transform.Find("SpriteRenderTarget").gameObject.GetComponent<UITexture>();
            if (uiTexture != null)
            {
                uiTexture.mainTexture = Resources.Load("Atlas/Common/CharSkillShop") as Texture;
            }
        }
        // Fetched after SetCharSkillShopRenderTarget so it refers to the character just created
        // rather than an earlier one.
        GameObject charSkillShop = GameManager.Inst.GetCharSkillShop_Char();
        panWithMouse.SetTrn(charSkillShop);
        
    }

	/// <summary>
	/// Runs on every Init but acts only on 4:3 screens, moving the background and selector groups
	/// to fixed local positions and enabling bottombg; nothing here moves them back for other
	/// ratios.
	/// </summary>
	private void SetScreen4_3Resolution()
	{
		if (Global.Is4_3_ratio())
		{
            mainPanel.transform.Find("Bg").transform.localPosition = new Vector3(0f, 135, 0f);
			charterSelecterGrp.transform.localPosition = new Vector3(0f, 50, 0f);
            
            // The weapon and costume selectors take skillSelecterGrp's x and z, so all three share
            // one column and the same y of -20.
            Vector3 v = skillSelecterGrp.transform.localPosition;
			skillSelecterGrp.transform.localPosition = new Vector3(v.x, -20, v.z);
			weaponSelecterGrp.transform.localPosition = new Vector3(v.x, -20, v.z);
            costumSelecterGrp.transform.localPosition = new Vector3(v.x, -20, v.z);

            transform.Find("bottombg").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Registered as SpriteRenderTarget's onDrag in SetEventListener; it needs panWithMouse to be
    /// set by then.
    /// </summary>
    public void OnDragCharacter(GameObject go, Vector2 delta)
    {
        panWithMouse.OnDrag(delta);
    }
    
    /// <summary>
    /// Switches to character mode: shows icon, character info and skill list, hides the weapon and
    /// costume views, loads the three views for nowIdx, then redraws the header. It does not set
    /// the render target itself; Init and onClickCharInfoBtn call SetRenderTarget after it.
    /// </summary>
    private void InitCharInfo()
    {
        curPanelType = CHAR_INFO_PANEL_TYPE.CHAR;
        bg.spriteName = "04_CharacterSkill_bg";

        SetTopButton();

        charIcon.OnActive();
        charInfo.OnActive();
        skillList.OnActive();

        weaponInfo.DisActive();
        weaponList.DisActive();
        costumList.DisActive();

        charIcon.SelectIcon(nowIdx);
        charInfo.Init(nowIdx);
        skillList.Init(nowIdx);
        SetAsset();
        SetTitle();
        SetPostionBtn();


        // Checked after the views are filled, so the row counts used by IsAbleScrollView are
        // current.
        IsAbleScrollView(charterSelecterGrp);
        IsAbleScrollView(skillSelecterGrp);
        charIcon.RefrashIcon();
        SpriteRenderTarget.SetActive(true);
        ChangeTitleIcon();
        ChangeBtnIcon();
        SetRankingScore();
    }
    /// <summary>
    /// Switches to weapon mode with the preview hidden. Both branches below show the same views;
    /// they differ in where nowWeaponIdx comes from and in the helper flag passed to the list and
    /// info views.
    /// </summary>
    private void InitWeaponInfo()
    {
        curPanelType = CHAR_INFO_PANEL_TYPE.WEAPON;
        bg.spriteName = "05_Weapon_bg";

        // 초기화 떄문에 한 번 걸러준다.
        if (!Global.Manager.UI.Data.Unit[nowIdx].isHave || Global.Manager.UI.Data.Unit[nowIdx].isHelper)
        {
            // Unowned or helper characters cannot start the weapon view, so the selection falls
            // back to the initial character.
            nowIdx = (int)Singleton<TableConst>.Instance.Init_Character_ID;
        }


        // 장비창이 펫 캐릭터로 초기화될 때 신성한도끼로 초기화되도록 한다.
        if (Singleton<Table.Manager>.Inst.Data.pHelper.Items.ContainsKey(nowIdx))
        {
            // Helper membership here comes from the helper table, not from the unit's isHelper
            // flag checked just above.
            SetHolyItem();

            // The weapon data is refreshed for nowIdx before the list and info views are
            // initialised from it.
            Global.Manager.UI.Data.Weapon.Refreash(nowIdx);
            SetTopButton();
            charIcon.OnActive();
            weaponInfo.OnActive();
            weaponList.OnActive();

            // 펫으로 장비창이 띄우기.
            SpriteRenderTarget.SetActive(false);

            charInfo.DisActive();
            skillList.DisActive();
            costumList.DisActive();

            SetAsset();
            SetTitle();
            SetPostionBtn();
            // Creates the equip effect on the first visit to weapon mode only;
            // PlayEffectEquipWeapon needs it.
            SetParticle();
            // 펫으로 장비창이 띄우기.
            charIcon.RefrashIcon();
            charIcon.SelectIcon(nowIdx);
            weaponList.Init(nowIdx, true);
            weaponInfo.Init(nowIdx, nowWeaponIdx, true);
        }
        else
        {
            Global.Manager.UI.Data.Weapon.Refreash(nowIdx);
            // Read after Refreash so the equipped weapon comes from the refreshed unit data.
            nowWeaponIdx = Global.Manager.UI.Data.Unit[nowIdx].Base.Weapon;

            SetTopButton();
            charIcon.OnActive();
            weaponInfo.OnActive();
            weaponList.OnActive();
            charInfo.DisActive();
            skillList.DisActive();
            costumList.DisActive();

            SpriteRenderTarget.SetActive(false);

            SetAsset();
            SetTitle();
            SetPostionBtn();
            SetParticle();

            charIcon.RefrashIcon();
            charIcon.SelectIcon(nowIdx);
            weaponList.Init(nowIdx, false);
            weaponInfo.Init(nowIdx, nowWeaponIdx, false);
        }

        // Opening weapon mode clears the panel manager's weapon alarm flag.
        if (Global.Manager.UI.Panel.WeaponAlarmFlags)
        {
            Global.Manager.UI.Panel.WeaponAlarmFlags = false;
        }
        ChangeTitleIcon();
        ChangeBtnIcon();
        SetRankingScore();
    }

    /// <summary>
    /// Switches to costume mode. select and wearing go to the panel manager before costumList.Init
    /// runs; every caller in this class leaves wearing at its default of 0.
    /// </summary>
    private void InitCostumeInfo(int select = 0, int wearing = 0)
    {
        curPanelType = CHAR_INFO_PANEL_TYPE.COSTUME;
        bg.spriteName = "04_CharacterSkill_bg";


        SetTopButton();

        charIcon.OnActive();
        costumList.OnActive();
        weaponInfo.DisActive();
        weaponList.DisActive();
        charInfo.DisActive();
        skillList.DisActive();

        SetAsset();
        SetTitle();
        SetPostionBtn();

        charIcon.SelectIcon(nowIdx);
        Global.Manager.UI.Panel.SetSelectIdx(select);
        Global.Manager.UI.Panel.SetWearingIdx(wearing);

        // A false result gives a plain character preview here. On true the render target is left
        // to the caller: Init sets it afterwards, while OpenCostumeInfoPanel and
        // onClickCostumeInfoBtn do not.
        if (!costumList.Init(nowIdx))
        {
            SetRenderTarget(nowIdx, false); // 착용한 코스튬 없을 때는 캐릭터 타입
        }

        // 스크롤 문제 해결.
        IsAbleScrollView(charterSelecterGrp);
        IsAbleScrollView(costumSelecterGrp);


        charIcon.RefrashIcon();

        SpriteRenderTarget.SetActive(true);
		ChangeTitleIcon();
        ChangeBtnIcon();
        SetRankingScore();
	}

	/// <summary>
	/// Counters are always refreshed. Only the view that spends the changed asset in the current
	/// mode is forwarded to: karma goes to the skill list and character info in CHAR, stone to
	/// weapon info in WEAPON, diamond or PVP coin to the costume list in COSTUME. Any other pairing
	/// updates only the counters.
	/// </summary>
	public override void UpdateAsset( ASSET type )
	{
	    SetAsset();

		if(type == ASSET.KARMA)
		{
		    if(curPanelType == CHAR_INFO_PANEL_TYPE.CHAR)
		    {
				skillList.UpdateAsset();
				charInfo.UpdateAsset();
			}
		}
		else if(type == ASSET.STONE)
		{
		    if(curPanelType == CHAR_INFO_PANEL_TYPE.WEAPON)
		    {
		        weaponInfo.UpdateAsset();
		    }
		}
		else if(type == ASSET.DIAMOND || type == ASSET.PVP_COIN)
        {
		    if(curPanelType == CHAR_INFO_PANEL_TYPE.COSTUME)
            {
                costumList.UpdateAsset();
            }
        }
	}

    #region click

    /// <summary>
    /// Before closing, advances or clears the tutorial based on the tutorial index and its scene
    /// index; index 0 and any index without a case skip straight to the close steps. Example: in
    /// tutorial 7 at scene 8 with no reward wait it moves on one scene and hides the focus markers;
    /// at scene 9 it clears; above 9 it does nothing.
    /// </summary>
    public override void ClickCloseBtn(GameObject go)
    {
        int iTutoMainIndex = Global.Manager.UI.Panel.GetProgressTutorialIndex();

        switch (iTutoMainIndex)
        {
            case 0:
                break;

            // Below scene 6 it advances two scenes unless a reward wait is pending; any scene of 6
            // or more clears, unlike cases 7 and 5, which clear only at one exact scene.
            case 4:
                if (Global.Manager.UI.Panel.GetSceneIndex() < 6)
                {
                    if (!Global.Manager.UI.Panel.IsTutorialCheckRewardWait(iTutoMainIndex))
                    {
                        Global.Manager.UI.Panel.TutorialNextScene(2, true);
                        weaponList.ClearTutorialIndex();
                    }
                }
                else
                {
                    ClearTutorial();
                }
                break;

            case 7:
                if (Global.Manager.UI.Panel.GetSceneIndex() < 9)
                {
                    if (!Global.Manager.UI.Panel.IsTutorialCheckRewardWait(iTutoMainIndex))
                    {
                        Global.Manager.UI.Panel.TutorialNextScene(1, true);
                        TutorialForcusVisible(false);
                    }
                }
                else if (Global.Manager.UI.Panel.GetSceneIndex() == 9)
                {
                    ClearTutorial();
                }
                break;

            // Below scene 7 it advances one scene and resets the weapon list's tutorial index
            // unless a reward wait is pending; exactly 7 clears.
            case 5:
                if (Global.Manager.UI.Panel.GetSceneIndex() < 7)
                {
                    if (!Global.Manager.UI.Panel.IsTutorialCheckRewardWait(iTutoMainIndex))
                    {
                        Global.Manager.UI.Panel.TutorialNextScene(1, true);
                        weaponList.ClearTutorialIndex();
                    }
                }
                else if (Global.Manager.UI.Panel.GetSceneIndex() == 7)
                {
                    ClearTutorial();
                }
                break;

            // Unlike the other cases, it advances without checking for a pending reward wait.
            case 15:
                if (Global.Manager.UI.Panel.GetSceneIndex() < 3)
                {
                    Global.Manager.UI.Panel.TutorialNextScene(1, true);
                }
                else if (Global.Manager.UI.Panel.GetSceneIndex() == 3)
                {
                    ClearTutorial();
                }
                break;
        }

        // The preview character is removed before the panel closes so it does not stay in the
        // render target.
        GameManager.Inst.ClearCharSkillShop();

        // The `if (characterInfoPanel)` test uses Unity's object truth check, so a destroyed panel
        // is skipped rather than ended.
        if (Global.Manager.UI.Panel.IsActivePanel(UI_PANEL.CHARACTER_INFO_PANEL) != ActivateState.Not_Active)
        {
            CharacterInfoPanel characterInfoPanel = (CharacterInfoPanel)Global.Manager.UI.Panel.Control[UI_PANEL.CHARACTER_INFO_PANEL];
            if(characterInfoPanel)
            {
                characterInfoPanel.EndPanel();
            }
        }

        skillList.DisActive();
        base.ClickCloseBtn(go);
        // Battle resumes only after the base close has run.
        Global.Manager.Battle.Now.Resume();
    }

   
    #endregion

    /// <summary>
    /// Ignored outside CHAR mode. Info and skills reload only when the changed character is the
    /// selected one, but the icons always refresh. charIdx must be a boxed int, and _bSort is
    /// passed on to the skill list.
    /// </summary>
    public override void UpdateCharInfo(object charIdx, bool _bSort = true)
    {
        if(curPanelType != CHAR_INFO_PANEL_TYPE.CHAR)
        {
            return;
        }

        
		if((int)charIdx == nowIdx)
		{
			charInfo.Init( nowIdx );
			skillList.Init( nowIdx, _bSort );
		}

		charIcon.RefrashIcon();
    }

    /// <summary>
    /// charInfo reloads for charIdx before the early return, so it runs even when charIdx is
    /// already selected. In WEAPON mode a helper-table character gets SetHolyItem's weapon and
    /// returns before weaponList.Init and SetEventListener; other characters show their Base.Weapon
    /// in the info view while nowWeaponIdx is left as is.
    /// </summary>
    public void Refresh( int charIdx, bool isSkill )
	{
		charInfo.Init( charIdx );
        if (nowIdx == charIdx) return;


        if (curPanelType == CHAR_INFO_PANEL_TYPE.WEAPON)
        {
            if (Singleton<Table.Manager>.Inst.Data.pHelper.Items.ContainsKey(charIdx))
            {
                SetHolyItem(); //신성한 도끼로 초기화
                weaponInfo.Init(charIdx, nowWeaponIdx, true);
                nowIdx = charIdx;
                charIcon.SelectIcon(charIdx);
                return;
            }

            weaponInfo.Init(charIdx, Global.Manager.UI.Data.Unit[charIdx].Base.Weapon);
        }
              
        nowIdx = charIdx;
		charIcon.SelectIcon( charIdx );

        // Runs in every mode that gets this far, always with the helper flag false.
        weaponList.Init(nowIdx, false);

        // 스킬 갱신이 필요할 때만 갱신
        if (curPanelType == CHAR_INFO_PANEL_TYPE.CHAR)
        {
            // The skill list reloads only when isSkill is true; the scroll check runs in CHAR mode
            // either way.
            if (isSkill == true)
            {
                skillList.Init(charIdx);
            }

            IsAbleScrollView(charterSelecterGrp);
        }

        // Re-registers every click handler; the handlers are assigned with =, so they are replaced
        // rather than stacked.
        SetEventListener();
	}

    public void RefreshCostume()
    {
        charIcon.RefrashIcon();
        costumList.RefreshList();
    }

    public void SetSelectIdx(int idx = 0)
    {
        costumList.SetSelectIdx(idx);
    }

    public void SetWearingIdx(int idx = 0)
    {
        costumList.SetWearingIdx(idx);
    }

    /// <summary>
    /// The current preview is cleared before the new one is built, so the old and new characters
    /// are never both in the render target.
    /// </summary>
    public void RefreshCostumePreview(bool isPreview, int costumeIdx)
    {
        GameManager.Inst.ClearCharSkillShop();

        SetRenderTarget(NowIdx, isPreview, costumeIdx);
    }

    //  선택된 무기 언셀렉
    public void UnselectWeapon(int weaponIdx)
    {
        // When nowIdx is not a key in the character table, only grade 6 weapons are unselected.
        // Otherwise only weapons whose Type equals the character's UnitType are unselected.
        if (!Singleton<Table.Manager>.Inst.Data.pCharacter.Items.ContainsKey(nowIdx))
        {
            Table.Sheet.Arms.Item weaponTable = Singleton<Table.Manager>.Inst.Data.pArms.Items[weaponIdx];
            if(weaponTable.Grade == 6)
            {
               weaponList.UnselectWeapon(weaponIdx);
            }
            return;
        }

        int unitType = Singleton<Table.Manager>.Inst.Data.pCharacter.Items[nowIdx].UnitType;
        int weaponType = Singleton<Table.Manager>.Inst.Data.pArms.Items[weaponIdx].Type;
        if (unitType == weaponType)
        {
            weaponList.UnselectWeapon(weaponIdx);
        }
    }

    //  현재 캐릭터 정보창에 무기 정보 갱신
    public void SetWeaponInfo(int weaponIdx)
    {
        // The helper flag comes from the unit data, so helpers show weapons in helper mode.
        if (Global.Manager.UI.Data.Unit[nowIdx].isHelper)
        {
            weaponInfo.Init(nowIdx, weaponIdx, true);
        }
        else
        {
            weaponInfo.Init(nowIdx, weaponIdx);
        }
    }

   //  현재 무기 선택된것 장착 해제처리 후 입력 무기, 장착 처리
   public void EquipWeapon(int weaponIdx)
   {
       // The change is logged before the type check, so a mismatched weapon is still logged. State
       // and views change only when the weapon Type equals the character's UnitType. Example:
       // UnitType 2 with a Type 3 weapon only logs.
       int unitType = Singleton<Table.Manager>.Inst.Data.pCharacter.Items[nowIdx].UnitType;
       int weaponType = Singleton<Table.Manager>.Inst.Data.pArms.Items[weaponIdx].Type;

       Global.GLog_EquipWeapon(nowIdx, nowWeaponIdx, weaponIdx);

       if (unitType == weaponType)
       {
           // Set before SetStatsInfo and the list update so both use the new weapon.
           nowWeaponIdx = weaponIdx;
           charInfo.SetStatsInfo(nowIdx);                   // 스텟 갱신.
           weaponList.EqiupWeapon(nowWeaponIdx);  // 장착된 무기 갱신.
           weaponInfo.Init(nowIdx, weaponIdx);              // 무기 정보 창 갱신
           weaponList.EqiupWeapon(weaponIdx);               // 선택된 무기 갱신
       }
   }


    /// <summary>
    /// Info and list refresh with the same weaponIdx and isForce, which keeps the two views in
    /// step.
    /// </summary>
    public void RefrashWeapon(int weaponIdx, bool isForce = false)
    {        
        weaponInfo.Refresh(weaponIdx, isForce);
        weaponList.RefreshWeapon(weaponIdx, isForce);
    }

    /// <summary>
    /// Moves effObj to the list slot of weaponIdx and replays each child's ParticleSystem. effObj
    /// stays null until SetParticle runs in InitWeaponInfo, and every child needs a ParticleSystem
    /// component.
    /// </summary>
    public void PlayEffectEquipWeapon(int weaponIdx)
    {
        effObj.transform.position = weaponList.GetSelectWeaponPos(weaponIdx);
        int cnt = effObj.transform.childCount;
        for (int i = 0; i < cnt; ++i)
        {
            effObj.transform.GetChild(i).GetComponent<ParticleSystem>().Play();
        }
    }

    public void RefreshWeaponTransAlarm()
    {
        weaponList.CheckTransWeaponAlarm();
    }

    /// <summary>
    /// Keeps the object returned by LoadUiResource; NGUITools.AddChild instantiates a copy of it
    /// under EquipEff, which is the one renamed WeaponEquipEffect.
    /// </summary>
    GameObject effObj;
    private void SetParticle()
    {
        // One-time guard: after the first call the effect is not loaded or attached again.
        if (effObj != null) return;

        effObj = Global.Manager.Resource.LoadUiResource("Effect/eff_weapon_change_01");
        GameObject EquipEff = weaponInfoGrp.transform.Find("WeaponInfo/EquipEff").gameObject;
        Transform effTran = NGUITools.AddChild(EquipEff, effObj).transform;
        effTran.name = "WeaponEquipEffect";
    }

    /// <summary>
    /// All three counters are hidden and filled on every call; then one is shown per mode: karma in
    /// CHAR, stone in WEAPON, none in COSTUME or any other mode.
    /// </summary>
    private void SetAsset()
    {
        Transform assetGrp = AssetGrp.transform;

        Transform karmaGrp = assetGrp.Find("KarmaCostGrp");
        Transform stoneGrp = assetGrp.Find("StoneCostGrp");
        Transform diaGrp = assetGrp.Find("DiaCostGrp");

        karmaGrp.gameObject.SetActive(false);
        stoneGrp.gameObject.SetActive(false);
        diaGrp.gameObject.SetActive(false);
        

        UILabel karmaLabel = karmaGrp.Find("LabelGrp").Find("Label").GetComponent<UILabel>();
        karmaLabel.text = Global.Data.User.Assets[ASSET.KARMA].Value.ToDisplay();

        UILabel stoneLabel = stoneGrp.Find("LabelGrp").Find("Label").GetComponent<UILabel>();
        stoneLabel.GetComponent<UILabel>().text = Global.Data.User.Assets[ASSET.STONE].Value.ToDisplay();

        UILabel diaLabel = diaGrp.Find("LabelGrp/Label").GetComponent<UILabel>();
        // Uses the standard "n0" numeric format, with group separators and no decimals; for
        // example 12345 shows as 12,345 under a culture that groups with commas.
        diaLabel.GetComponent<UILabel>().text = Global.Data.User.Assets[ASSET.DIAMOND].Value.ToString("n0");
        switch(curPanelType)
        {
            case CHAR_INFO_PANEL_TYPE.CHAR:
                karmaGrp.gameObject.SetActive(true);
                break;
            case CHAR_INFO_PANEL_TYPE.WEAPON:
                stoneGrp.gameObject.SetActive(true);
                break;
            case CHAR_INFO_PANEL_TYPE.COSTUME:
                break;
        }
    }

    /// <summary>
    /// CHAR shows the sum of weapon points (argument true), character grade points and skill
    /// points, rounded up. WEAPON shows GetTotalWeaponPoint(false) rounded up. COSTUME hides both
    /// groups. Example: 10.2 + 5.5 + 3.1 = 18.8, Ceil gives 19, and the label shows "19".
    /// </summary>
    public void SetRankingScore()
    {
        switch (curPanelType)
        {
            case CHAR_INFO_PANEL_TYPE.CHAR:
                goTotalWeaponScoreGrp.SetActive(false);
                goTotalCharacterScoreGrp.SetActive(true);

                float fWeaponCountPoint = Global.Manager.UI.Data.GetTotalWeaponPoint(true);
                float fCharacterGradePoint = Global.Manager.UI.Data.GetTotalCharacterGradePoint();
                float fSkillLvPoint = Global.Manager.UI.Data.GetTotalCharSkillPoint();
                float fWeaponCount = fWeaponCountPoint + fCharacterGradePoint + fSkillLvPoint;
                

                UILabel charCountLabel = goTotalCharacterScoreGrp.transform.Find("LBCount").GetComponent<UILabel>();

                fWeaponCount = Mathf.Ceil(fWeaponCount);
                charCountLabel.text = fWeaponCount.ToString();

                break;
            case CHAR_INFO_PANEL_TYPE.WEAPON:
                goTotalWeaponScoreGrp.SetActive(true);
                goTotalCharacterScoreGrp.SetActive(false);
                float fWeaponGradeCountPoint = Global.Manager.UI.Data.GetTotalWeaponPoint(false);

                UILabel weaponCountLabel = goTotalWeaponScoreGrp.transform.Find("LBCount").GetComponent<UILabel>();

                fWeaponGradeCountPoint = Mathf.Ceil(fWeaponGradeCountPoint);
                weaponCountLabel.text = fWeaponGradeCountPoint.ToString();

                break;
            case CHAR_INFO_PANEL_TYPE.COSTUME:
                goTotalWeaponScoreGrp.SetActive(false);
                goTotalCharacterScoreGrp.SetActive(false);
                break;

        }

    }



    /// <summary>
    /// Icon sizes and position are reset on every call because the SHOP case enlarges and moves
    /// them; without the reset a later mode would keep SHOP's layout. Titles are read from the UI
    /// text table by key.
    /// </summary>
    private void SetTitle()
	{
        Transform iconGrp = panelSelecterGrp.transform.Find("InfoGrp");

		Transform icon = iconGrp.Find("Icon");

        UILabel titleLabel = iconGrp.Find("Info").Find("Label").GetComponent<UILabel>();
		UISprite iconSprite = icon.Find("Icon").GetComponent<UISprite>();
		UISprite bgSprite = icon.Find("Bg").GetComponent<UISprite>();
        
        iconSprite.SetDimensions(52, 58);
		bgSprite.SetDimensions(66, 66);
		icon.localPosition = new Vector3(-200, 0, 0);

        switch (curPanelType)
		{
			case CHAR_INFO_PANEL_TYPE.CHAR:
                titleLabel.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Character_001"].Text;
                iconSprite.spriteName = "icon_go_skill01";
				break;
			case CHAR_INFO_PANEL_TYPE.WEAPON:
                titleLabel.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Arm_01"].Text;
				iconSprite.spriteName = "icon_go_weapon01";
				break;
            case CHAR_INFO_PANEL_TYPE.SHOP:
                iconSprite.SetDimensions(88, 64);
                bgSprite.SetDimensions(93, 66);
                icon.localPosition = new Vector3(-210, 0, 0);
                titleLabel.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ArmShop_001"].Text;
                iconSprite.spriteName = "icon_w_market01";
                break;
            case CHAR_INFO_PANEL_TYPE.COSTUME:
                titleLabel.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Costume_01"].Text;
                iconSprite.spriteName = "icon_go_costume01";
                break;
            default:
				break;
		}
	}

    /// <summary>
    /// CHAR and COSTUME share the layout with the Skill button, WEAPON uses the Weapon button, and
    /// any other mode leaves both as they were.
    /// </summary>
    private void SetPostionBtn()
	{
		switch (curPanelType)
		{
			case CHAR_INFO_PANEL_TYPE.CHAR:
                PostionCharInfoBtn();
				break;
			case CHAR_INFO_PANEL_TYPE.WEAPON:
                PostionWeaponBtn();
				break;
            case CHAR_INFO_PANEL_TYPE.COSTUME:
                PostionCharInfoBtn();
                break;
        }
	}
    

    /// <summary>
    /// Each step of the Find chain must match a child; Transform.Find returns null otherwise and
    /// the SetActive call throws.
    /// </summary>
    private void PostionCharInfoBtn()
    {
        Transform SkillButton = panelSelecterGrp.transform.Find("BtnGrp").Find("SwapBtnGrp").Find("Skill");
        Transform WeaponButton = panelSelecterGrp.transform.Find("BtnGrp").Find("SwapBtnGrp").Find("Weapon");

        SkillButton.gameObject.SetActive(true);
        WeaponButton.gameObject.SetActive(false);
    }

    private void PostionWeaponBtn()
    {
        Transform SkillButton = panelSelecterGrp.transform.Find("BtnGrp").Find("SwapBtnGrp").Find("Skill");
        Transform WeaponButton = panelSelecterGrp.transform.Find("BtnGrp").Find("SwapBtnGrp").Find("Weapon");

        SkillButton.gameObject.SetActive(false);
        WeaponButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Scrolling is enabled only when the content is at least as tall as the window. Content height
    /// is the grid's cellHeight times the child count of the parent's first child, and inactive
    /// children count too. Example: cellHeight 100 with 5 rows gives 500; a 600 window disables
    /// scrolling, and a 500 window enables it because 500 is not greater. Without a UIGrid on the
    /// first child nothing changes.
    /// </summary>
    private void IsAbleScrollView(GameObject parent)
    {
        Transform child = parent.transform.GetChild(0);
        UIGrid childGrid = child.GetComponent<UIGrid>();
        if (childGrid == null)
        {
            return;
        }
        float height = childGrid.cellHeight;
        height *= child.childCount;

        float height2 = parent.GetComponent<UIPanel>().GetWindowSize().y;
        
        if (height2 > height)
        {
            parent.GetComponent<UIScrollView>().enabled = false;
        }
        else  // 스크롤 
        {
            parent.GetComponent<UIScrollView>().enabled = true;
        }

    }

    /// <summary>
    /// Choosing the already selected character is ignored unless isForce is set or that character
    /// is the tutorial target. Example: nowIdx 3, idx 3 and nTutorialCharIndex 3 goes on so the
    /// tutorial can advance, while nTutorialCharIndex 0 returns.
    /// </summary>
    public void SelectedCharacter( int idx , bool isForce = false)
	{
        if (nowIdx == idx && !isForce && nTutorialCharIndex != nowIdx) return;
        // Weapon mode ignores characters the user does not own.
        if (curPanelType == CHAR_INFO_PANEL_TYPE.WEAPON && !Global.Manager.UI.Data.Unit[idx].isHave) return;

        bool isNowChar = false;

        if(curPanelType == CHAR_INFO_PANEL_TYPE.CHAR)
        {
            nowIdx = idx;
            charIcon.SelectIcon(idx);
            isNowChar = true;

            charInfo.Init( idx );
            skillList.Init( idx );
            SetRenderTarget(idx, false);
            int iTutoMainIndex = Global.Manager.UI.Panel.GetProgressTutorialIndex();

            // Character-mode tutorial steps move forward only when no reward wait is pending:
            // selecting the target in tutorial 7 advances five scenes, and any other character
            // hides the focus markers and advances four.
            if (!Global.Manager.UI.Panel.IsTutorialCheckRewardWait(iTutoMainIndex))
            {
                if (iTutoMainIndex == 7)
                {
                    if(nTutorialCharIndex == nowIdx)
                    {
                        Global.Manager.UI.Panel.TutorialNextScene(5, true);
                        AttachCharTutorialShow(false, nTutorialCharIndex);
                    }
                    else
                    {
                        TutorialForcusVisible(false);
                        Global.Manager.UI.Panel.TutorialNextScene(4, true);
                    }                    
                }
            }      
        }
        else if (curPanelType == CHAR_INFO_PANEL_TYPE.WEAPON)
        {
            nowIdx = idx;
            charIcon.SelectIcon(idx);
            isNowChar = true;
             // Read before the helper check so SetHolyItem can override it for helpers.
             nowWeaponIdx = Global.Manager.UI.Data.Unit[nowIdx].Base.Weapon;

            bool bIsHelper = Global.Manager.UI.Data.Unit[idx].isHelper;
            if (bIsHelper)
            {
                SetHolyItem();
            }

            weaponInfo.Init(idx, nowWeaponIdx, bIsHelper);
            weaponList.Init(idx, bIsHelper);
            int iTutoMainIndex = Global.Manager.UI.Panel.GetProgressTutorialIndex();
            // 무기 레벨업 튜토리얼 송출
            if (iTutoMainIndex == 4) // 장비강화 튜토리얼
            {
                // Unlike the character branch, the weapon tutorial steps do not check for a
                // pending reward wait. In tutorial 4, away from scene 6, the target advances four
                // scenes and any other character hides the markers and advances three.
                if (Global.Manager.UI.Panel.GetSceneIndex() != 6)
                {
                    if(nTutorialCharIndex == nowIdx)
                    {
                        Global.Manager.UI.Panel.TutorialNextScene(4, true);
                        AttachCharTutorialShow(false, nTutorialCharIndex);
                    }
                    else
                    {
                        TutorialForcusVisible(false);
                        Global.Manager.UI.Panel.TutorialNextScene(3, true);
                        weaponList.ClearTutorialIndex();
                    }
                }
            }
            else if(iTutoMainIndex == 5) // 장착 튜토리얼
            {
                // Tutorial 5 follows the same pattern away from scene 7: the target advances three
                // scenes, and any other character advances two after hiding the markers.
                if (Global.Manager.UI.Panel.GetSceneIndex() != 7)
                {
                    if (nTutorialCharIndex == nowIdx)
                    {
                        Global.Manager.UI.Panel.TutorialNextScene(3, true);
                        AttachCharTutorialShow(false, nTutorialCharIndex);
                    }
                    else
                    {
                        TutorialForcusVisible(false);
                        Global.Manager.UI.Panel.TutorialNextScene(2, true);
                        weaponList.ClearTutorialIndex();
                    }
                }
            }
        }
        else if( curPanelType == CHAR_INFO_PANEL_TYPE.COSTUME )
        {
            List<int> charCos = Global.Manager.UI.Data.GetCharCostumeList(idx);
            // Characters with no costumes keep nowIdx unchanged and only get a bubble on their
            // icon; isNowChar stays false, so the character info panel is not updated.
            if (charCos.Count > 0) // 코스튬 갖고 있는 캐릭터만 호출
            {
                nowIdx = idx;
                charIcon.SelectIcon(idx);
                isNowChar = true;

                Global.Manager.UI.Panel.SetSelectIdx(0);
                Global.Manager.UI.Panel.SetWearingIdx(0);
                SetRenderTarget(idx, false);

                costumList.Init(idx); // 유저가 갖고있는 코스튬 리스트
            }
            else
            {
                charIcon.SetShowBubble(idx);            // 코스튬 없는 캐릭터 자극
            }
        }

        // The character info panel's stats follow the selection only when nowIdx actually changed
        // in one of the branches above.
        if (Global.Manager.UI.Panel.IsActivePanel(UI_PANEL.CHARACTER_INFO_PANEL) != ActivateState.Not_Active)
        {
            CharacterInfoPanel characterInfoPanel = (CharacterInfoPanel)Global.Manager.UI.Panel.GetActiveBasePanel(UI_PANEL.CHARACTER_INFO_PANEL);
            if (characterInfoPanel != null && isNowChar)
            {
                characterInfoPanel.SetStatsInfo(idx);
            }
        }
	}

    public List<int> GetcurHaveWeaponList()
    {
        return weaponList.GetcurHaveWeaponList();
    }

    /// <summary>
    /// Each known mode shows one set button: costume in CHAR, weapon save in WEAPON (deck
    /// permitting) and skill in COSTUME. Other modes leave the buttons as they are.
    /// </summary>
    private void SetTopButton()
    {
        if (curPanelType == CHAR_INFO_PANEL_TYPE.CHAR)
        {
            OnActiveWpSet(false);
            OnActiveCostumeBtn(true);
            OnActiveCharSetBtn(false);
        }
        else if (curPanelType == CHAR_INFO_PANEL_TYPE.WEAPON)
        {
            OnActiveWpSet(true);
            OnActiveCostumeBtn(false);
            OnActiveCharSetBtn(false);
        }
        else if (curPanelType == CHAR_INFO_PANEL_TYPE.COSTUME)
        {
            OnActiveWpSet(false);
            OnActiveCostumeBtn(false);
            OnActiveCharSetBtn(true);
        }
    }

    /// <summary>
    /// Turning off always hides the button; turning on still hides it unless deck 1001 exists.
    /// </summary>
    private void OnActiveWpSet(bool isActive)
    {
        // 무기저장 버튼 켜지는거 처리, 중복 방지
        if (!isActive)
        {
            weaponSetOenBtn.SetActive(false);
            return;
        }

        if (Global.Data.User.Decks.ContainsKey(1001L))
        {
            weaponSetOenBtn.SetActive(true);
        }
        else
        {
            weaponSetOenBtn.SetActive(false);
        }
    }

    /// <summary>
    /// The Unity null check lets a missing reference pass without error; this method and
    /// OnActiveCharSetBtn share that pattern.
    /// </summary>
    private void OnActiveCostumeBtn(bool isActive)
    {
        if(costumeSetBtn)
        {
            costumeSetBtn.SetActive(isActive);
        }
    }

    private void OnActiveCharSetBtn(bool isActive)
    {
        if (skillSetBtn)
        {
            skillSetBtn.SetActive(isActive);
        }
    }

    // 타이틀 아이콘 체인지
    private void ChangeTitleIcon()
    {
        // Title icon and label follow the mode; any mode without a case keeps whatever was set
        // last.
        UISprite icon = titleIcon.transform.Find("Icon").GetComponent<UISprite>();
        UILabel lable = titleIcon.transform.Find("Label").GetComponent<UILabel>();

        switch (curPanelType)
        {
            case CHAR_INFO_PANEL_TYPE.COSTUME:
                icon.spriteName = "03_Icon_Skin";
                lable.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_Costume_01"].Text;
                break;

            case CHAR_INFO_PANEL_TYPE.CHAR:
                icon.spriteName = "03_Icon_Chr";
                lable.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_BTN_CHARACTER"].Text;
                break;

            case CHAR_INFO_PANEL_TYPE.WEAPON:
                icon.spriteName = "03_Icon_Weapon";
                lable.text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_BTN_WEAPON"].Text;
                break;
        }
    }

    // 버튼 아이콘 체인지
    private void ChangeBtnIcon()
    {
        // All three buttons are hidden, then the two leading to the other modes are shown and
        // moved to the firstBtn and secondBtn world positions. CHAR shows Arms then Costume,
        // WEAPON shows Char then Costume, and COSTUME shows Arms then Char.
        topLeftGrp.transform.Find("ArmsInfoBtn").gameObject.SetActive(false);
        topLeftGrp.transform.Find("CharInfoBtn").gameObject.SetActive(false);
        topLeftGrp.transform.Find("CostumeInfoBtn").gameObject.SetActive(false);

        switch (curPanelType)
        {
            case CHAR_INFO_PANEL_TYPE.COSTUME:
                topLeftGrp.transform.Find("ArmsInfoBtn").gameObject.SetActive(true);
                topLeftGrp.transform.Find("CharInfoBtn").gameObject.SetActive(true);
                topLeftGrp.transform.Find("ArmsInfoBtn").position = firstBtn.transform.position;
                topLeftGrp.transform.Find("CharInfoBtn").position = secondBtn.transform.position;
                break;
            case CHAR_INFO_PANEL_TYPE.CHAR:
                topLeftGrp.transform.Find("ArmsInfoBtn").gameObject.SetActive(true);
                topLeftGrp.transform.Find("CostumeInfoBtn").gameObject.SetActive(true);
                topLeftGrp.transform.Find("ArmsInfoBtn").position = firstBtn.transform.position;
                topLeftGrp.transform.Find("CostumeInfoBtn").position = secondBtn.transform.position;
                break;
            case CHAR_INFO_PANEL_TYPE.WEAPON:
                topLeftGrp.transform.Find("CharInfoBtn").gameObject.SetActive(true);
                topLeftGrp.transform.Find("CostumeInfoBtn").gameObject.SetActive(true);
                topLeftGrp.transform.Find("CharInfoBtn").position = firstBtn.transform.position;
                topLeftGrp.transform.Find("CostumeInfoBtn").position = secondBtn.transform.position;
                break;
            default:
                break;
        }
    }

    #region EventListener

    /// <summary>
    /// Wires close, the three mode buttons, weapon save, the diamond plus button, the costume and
    /// skill set buttons, and preview dragging. Init calls it only on first creation and Refresh
    /// calls it again; because each handler is assigned with =, repeat calls leave one handler per
    /// event.
    /// </summary>
    private void SetEventListener()
    {
        UIEventListener.Get(topRightGrp.transform.Find("Close").gameObject).onClick = new UIEventListener.VoidDelegate( ClickCloseBtn );
        UIEventListener.Get(topLeftGrp.transform.Find("ArmsInfoBtn").gameObject).onClick = new UIEventListener.VoidDelegate( onClickArmsInfoBtn);
        UIEventListener.Get(topLeftGrp.transform.Find("CharInfoBtn").gameObject).onClick = new UIEventListener.VoidDelegate( onClickCharInfoBtn );
        UIEventListener.Get(topLeftGrp.transform.Find("CostumeInfoBtn").gameObject).onClick = new UIEventListener.VoidDelegate( onClickCostumeInfoBtn );

        UIEventListener.Get(weaponSetOenBtn).onClick = new UIEventListener.VoidDelegate( ClickOpenBtn );
        Transform assetGrp = AssetGrp.transform;

		GameObject dia = assetGrp.Find("DiaCostGrp/PlusBtnGrp").gameObject;
		UIEventListener.Get( dia ).onClick = new UIEventListener.VoidDelegate(onClickDiaPlusBtn);

        // The costume set button opens costume mode and the skill set button opens character mode;
        // both objects must exist here even though OnActiveCostumeBtn and OnActiveCharSetBtn
        // tolerate nulls.
        UIEventListener.Get(costumeSetBtn).onClick = OpenCostumeInfoPanel;
        UIEventListener.Get(skillSetBtn).onClick = OpenCharInfoPanel;

        // Checks SpriteRenderTarget itself first; SetRenderTarget later falls back to its child
        // when this lookup yields nothing.
        if (panWithMouse == null)
        {
            panWithMouse = SpriteRenderTarget.GetComponent<PanWithMouseforChar>();
        }
        UIEventListener.Get(SpriteRenderTarget).onDrag = OnDragCharacter;
    }

    /// <summary>
    /// 캐릭터 정보 갱신
    /// </summary>
    /// <param name="go"></param>
    private void UpdateCharInfo(GameObject go, bool _bSort = true)
    {
        // Reloads selection, info and skills for nowIdx with no mode check, unlike the public
        // override.
        charIcon.SelectIcon(nowIdx);
        charInfo.Init(nowIdx);
        skillList.Init(nowIdx);
    }

    /// <summary>
    /// 스킬 리스트 갱신
    /// </summary>
    /// <param name="go"></param>
    private void OpenCharInfoPanel(GameObject go)
    {
        // Plays the button's sound only if the clicked object carries EFUISoundPlay; the Open*
        // handlers all follow this pattern.
        EFUISoundPlay play = go.GetComponent<EFUISoundPlay>();
        if (play != null)
        {
            play.OnApply();
        }
        InitCharInfo();
        SetNoticeText();
    }

    /// <summary>
    /// 장비 리스트 갱신
    /// </summary>
    /// <param name="go"></param>
    private void OpenWeaponInfoPanel(GameObject go)
    {
        EFUISoundPlay play = go.GetComponent<EFUISoundPlay>();
        if (play != null)
        {
            play.OnApply();
        }
        InitWeaponInfo();
        SetNoticeText();
    }

    private void ClickOpenBtn(GameObject go)
    {
        // Opens the weapon save panel on top without changing this panel's mode.
        Global.Manager.UI.Panel.ShowPanel(UI_PANEL.WEAPON_SAVE_PANEL);
    }

    private void OpenCostumeInfoPanel(GameObject go)
    {
        EFUISoundPlay play = go.GetComponent<EFUISoundPlay>();
        if (play != null)
        {
            play.OnApply();
        }
        InitCostumeInfo();
        SetNoticeText();
    }

    /// <summary>
    /// All sub panels close before the shop opens with argument 3.
    /// </summary>
    public void onClickDiaPlusBtn(GameObject go)
    {
        Global.Manager.UI.Panel.CloseAllSubPanel();
        Global.Manager.UI.Panel.ShowPanel(UI_PANEL.SHOP_PANEL, new object[] { 3 });
    }

    #endregion EventListener

    /// <summary>
    /// 신성한도끼로 바꿔치기.
    /// </summary>
    private void SetHolyItem()
    {
        // Scans the user's weapon inventory in enumeration order and takes the first weapon whose
        // arms table entry has Grade 6 and Guild 2. If none matches, nowWeaponIdx stays 0. Each
        // inventory Idx is looked up in the arms table.
        nowWeaponIdx = 0;

        foreach (var item in Global.Data.User.WeaponInven)
        {  
            {
                Table.Sheet.Arms.Item armInfo = Singleton<Table.Manager>.Inst.Data.pArms.Items[item.Value.Idx];                 
                if (armInfo.Grade != 6 || armInfo.Guild != 2) continue;
                else
                {
                    nowWeaponIdx = item.Value.Idx;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 무기 정보
    /// </summary>
    /// <param name="go"></param>
    public void onClickArmsInfoBtn(GameObject go)
    {
        // 내 캐릭터나 코스튬에서만 호출.
        if (curPanelType == CHAR_INFO_PANEL_TYPE.CHAR || curPanelType == CHAR_INFO_PANEL_TYPE.COSTUME)
        {
            // Only from CHAR or COSTUME: switches to weapon mode and also ends the character info
            // panel if it is active.
            InitWeaponInfo();
            SetNoticeText();
            if (Global.Manager.UI.Panel.IsActivePanel(UI_PANEL.CHARACTER_INFO_PANEL) != ActivateState.Not_Active)
            {
                CharacterInfoPanel characterInfoPanel = (CharacterInfoPanel)Global.Manager.UI.Panel.Control[UI_PANEL.CHARACTER_INFO_PANEL];
                if (characterInfoPanel)
                {
                    characterInfoPanel.EndPanel();
                }
            }
        }
    }

    /// <summary>
    /// 캐릭터 정보
    /// </summary>
    /// <param name="go"></param>
    public void onClickCharInfoBtn(GameObject go)
    {
        // Only from WEAPON or COSTUME. After InitCharInfo it re-renders the plain character with
        // no costume preview, which also restores the preview that weapon mode hid.
        if (curPanelType==CHAR_INFO_PANEL_TYPE.WEAPON || curPanelType == CHAR_INFO_PANEL_TYPE.COSTUME)
        {
            InitCharInfo();
            SetNoticeText();
            SetRenderTarget(NowIdx);
        }
    }


    /// <summary>
    /// Only from CHAR or WEAPON. It does not set the render target itself, so the preview is
    /// whatever InitCostumeInfo renders when no costume is worn.
    /// </summary>
    public void onClickCostumeInfoBtn(GameObject go)
    {
        if (curPanelType == CHAR_INFO_PANEL_TYPE.CHAR || curPanelType == CHAR_INFO_PANEL_TYPE.WEAPON)
        {
            InitCostumeInfo();
            SetNoticeText();
            if (Global.Manager.UI.Panel.IsActivePanel(UI_PANEL.CHARACTER_INFO_PANEL) != ActivateState.Not_Active)
            {
                CharacterInfoPanel characterInfoPanel = (CharacterInfoPanel)Global.Manager.UI.Panel.Control[UI_PANEL.CHARACTER_INFO_PANEL];
                if (characterInfoPanel)
                {
                    characterInfoPanel.EndPanel();
                }
            }
        }
    }

    /// <summary>
    /// Any mode without a case, such as SHOP, hides all three notices.
    /// </summary>
    private void SetNoticeText()
    {
        switch (curPanelType)
        {
            case CHAR_INFO_PANEL_TYPE.CHAR:
                goNoticeChr.SetActive(true);
                goNoticeWeapon.SetActive(false);
                goNoticeCostume.SetActive(false);
                break;

            case CHAR_INFO_PANEL_TYPE.WEAPON:
                goNoticeChr.SetActive(false);
                goNoticeWeapon.SetActive(true);
                goNoticeCostume.SetActive(false);
                break;

            case CHAR_INFO_PANEL_TYPE.COSTUME:
                goNoticeChr.SetActive(false);
                goNoticeWeapon.SetActive(false);
                goNoticeCostume.SetActive(true);
                break;

            default:
                goNoticeChr.SetActive(false);
                goNoticeWeapon.SetActive(false);
                goNoticeCostume.SetActive(false);
                break;

        }
    }

    /// <summary>
    /// Records the target for SelectedCharacter's tutorial comparisons before attaching the pointer
    /// to that character's icon.
    /// </summary>
    public void AttachCharSelect(GameObject goAttach, int nTargetIndex)
    {
        nTutorialCharIndex = nTargetIndex;
        charIcon.AttachCharIconPanelTutorial(goAttach, nTargetIndex);
    }

    /// <summary>
    /// The target character comes from the skill entry. Example: a skill whose charIdx is 5 sets
    /// nTutorialCharIndex to 5 and attaches the grade pointer to character 5's icon.
    /// </summary>
    public void AttachCharSelectGrade(GameObject goAttach, int nTargetIndex)
    {
        Table.Sheet.Active.Item skillInfo = Singleton<Table.Manager>.Inst.GetSkillInfo(nTargetIndex);

        nTutorialCharIndex = skillInfo.charIdx;
        charIcon.AttachCharGradePanelTutorial(goAttach, nTutorialCharIndex);
    }

    public void AttachWeaponSelect(GameObject goAttach, int nTargetIndex)
    {
        weaponList.AttachWeaponSelect(goAttach, nTargetIndex);
    }

    public void AttachWeaponLv(GameObject goAttach, int nTargetIndex)
    {
        weaponList.AttachWeaponLv(goAttach, nTargetIndex);
    }

    public void AttachWeapoinEquip(GameObject goAttach, int nTargetIndex)
    {
        weaponList.AttachWeapoinEquip(goAttach, nTargetIndex);
    }

    /// <summary>
    /// Toggles the tutorial highlight on the icon strip for nTargetIndex.
    /// </summary>
    public void AttachCharTutorialShow(bool bIsShow, int nTargetIndex)
    {
        charIcon.AttachTutorialShow(bIsShow, nTargetIndex);
    }

    /// <summary>
    /// goAttach is parented under GOTutorialClose only while that object has fewer than two
    /// children. The overlay is then shown and the close button is raised in the tutorial depth
    /// sorting; ClearTutorial later hides it again.
    /// </summary>
    public void AttachCloseTutorialGameinfo(GameObject goAttach)
    {
        GameObject btnClose = null;

        btnClose = topRightGrp.transform.Find("Close").gameObject;

        if (btnClose == null)
        {
            return;
        }

        Transform tfTutorialClose = btnClose.transform.Find("GOTutorialClose");

        if (tfTutorialClose.childCount < 2)
            Global.Manager.UI.Util.SetChild(tfTutorialClose.gameObject, goAttach);

        tfTutorialClose.gameObject.SetActive(true);

        Global.Manager.UI.Panel.ChangeTutorialDepthSorting(topRightGrp.transform.Find("Close").gameObject, true);     
    }

    /// <summary>
    /// Stores the skill index so TutorialForcusVisible can later hide the same skill pointer.
    /// </summary>
    public void AttachCharSkillLevelup(GameObject goAttach, int iTargetIndex, int iTargetCount)
    {
        iTutorialSkillIndex = iTargetIndex;
        skillList.AttachSkillLevelupPanelTutorial(goAttach, iTargetIndex, iTargetCount);
    }

    /// <summary>
    /// Shows the TutorialGradeUp label, parents goAttach to it and starts CRKarmaShowTime under the
    /// key TutorialKarmaShowTime. The karma group is also raised to the tutorial depth and sorting
    /// order from the CONST table. The group is switched off while its UIPanel depth and
    /// sortingOrder change and back on afterwards.
    /// </summary>
    public void AttachShowKarma(GameObject goAttach)
    {
        Transform assetGrp = AssetGrp.transform;
        Transform karmaGrp = assetGrp.Find("KarmaCostGrp");

        GameObject goShowLabel = karmaGrp.Find("LabelGrp").Find("TutorialGradeUp").gameObject;
        goShowLabel.SetActive(true);
        Global.Manager.UI.Util.SetChild(goShowLabel, goAttach);

        Global.Manager.UI.Panel.CoroutineManager.Add("TutorialKarmaShowTime", CRKarmaShowTime());

        karmaGrp.gameObject.SetActive(false);
        //uipanel 찾기
        UIPanel uipnlTutorialSort = karmaGrp.gameObject.GetComponent<UIPanel>();

        // A UIPanel is added only when the group lacks one, so repeat calls reuse the same
        // component.
        if (uipnlTutorialSort == null)
        {
            uipnlTutorialSort = karmaGrp.gameObject.AddComponent<UIPanel>();
        }

        uipnlTutorialSort.depth = (int)Singleton<Table.Manager>.Inst.Data.pCONST.Items["Tutorial_DepthSortingOrder_Value"].Value;
        uipnlTutorialSort.sortingOrder = (int)Singleton<Table.Manager>.Inst.Data.pCONST.Items["Tutorial_DepthSortingOrder_Value"].Value;
        karmaGrp.gameObject.SetActive(true);
    }

    public void AttachCharInfoGradeUpClick(GameObject goAttach, int iTargetIndex, int iTargetCount)
    {
        charInfo.AttachCharInfoGradeUpClick(goAttach, iTargetIndex, iTargetCount);
    }

    /// <summary>
    /// Every 0.5 s it adds 0.5 to the counter. Once the counter exceeds 2, which happens on the
    /// fifth tick at 2.5, it unregisters the coroutine, advances the tutorial four scenes, resets
    /// the counter, hides the label and sets the karma group depth and sortingOrder to 10. An
    /// exception in a tick is logged and the loop goes on.
    /// </summary>
    IEnumerator CRKarmaShowTime()
    {
        for (; ; )
        {
            yield return new WaitForSeconds(0.5f);
            try
            {
                fTutorialKarmaShowTimeCheck += 0.5f;
                
                if (fTutorialKarmaShowTimeCheck > 2f)
                {
                    Global.Manager.UI.Panel.CoroutineManager.Del("TutorialKarmaShowTime");
                    Global.Manager.UI.Panel.TutorialNextScene(4, true);
                    fTutorialKarmaShowTimeCheck = 0f;
                    Transform assetGrp = AssetGrp.transform;
                    Transform karmaGrp = assetGrp.Find("KarmaCostGrp");

                    GameObject goShowLabel = karmaGrp.Find("LabelGrp").Find("TutorialGradeUp").gameObject;
                    goShowLabel.SetActive(false);

                    //uipanel 찾기
                    UIPanel uipnlTutorialSort = karmaGrp.gameObject.GetComponent<UIPanel>();

                    // The depth is restored only if AttachShowKarma left a UIPanel on the group.
                    if (uipnlTutorialSort != null)
                    {
                        karmaGrp.gameObject.SetActive(false);

                        uipnlTutorialSort.depth = 10;
                        uipnlTutorialSort.sortingOrder = 10;
                        karmaGrp.gameObject.SetActive(true);
                    }
                }
            }
            catch (System.Exception ex)
            {
                AppLogger.OnException(ex);
            }
        }
    }

    /// <summary>
    /// Hides the target character's highlight and the close-button overlay. For tutorials 4, 5 and
    /// 7 it also passes false and 15 to ChangeTutorialDepthSorting for the close button.
    /// </summary>
    private void ClearTutorial()
    {
        AttachCharTutorialShow(false, nTutorialCharIndex);

        GameObject btnClose = null;
        btnClose = topRightGrp.transform.Find("Close").gameObject;

        Transform tfTutorialClose = btnClose.transform.Find("GOTutorialClose");
        tfTutorialClose.gameObject.SetActive(false);

        int iTutoMainIndex = Global.Manager.UI.Panel.GetProgressTutorialIndex();

        if (iTutoMainIndex == 4 || iTutoMainIndex == 7 || iTutoMainIndex == 5)
        {            
            Global.Manager.UI.Panel.ChangeTutorialDepthSorting(topRightGrp.transform.Find("Close").gameObject, false, 15);
        }
    }

    /// <summary>
    /// Shows or hides, together, the icon highlight, the grade-up pointer and the skill level-up
    /// pointer for the stored tutorial targets.
    /// </summary>
    private void TutorialForcusVisible(bool bIsVisible)
    {
        AttachCharTutorialShow(bIsVisible, nTutorialCharIndex);
        charInfo.TutorialGradeUpVisible(bIsVisible);
        skillList.TutorialSKillLevelupListVisible(bIsVisible, iTutorialSkillIndex);
    }

    /// <summary>
    /// Passes bIsEnable through to WeaponScrollEnable on the weapon list.
    /// </summary>
    public void TutorialWeaponListScrollEnable(bool bIsEnable)
    {
        weaponList.WeaponScrollEnable(bIsEnable);
    }

    public void AttachTutorialWeaponUpBtn(GameObject goAttach)
    {
        weaponInfo.AttachWeaponUpBtn(goAttach);
    }

    public void AttachWeaponListTransBtn(GameObject goAttach)
    {
        weaponList.AttachTransBtn(goAttach);
    }
}
