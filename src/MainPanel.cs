/*
 * Runs the main battle HUD. It builds a level-up button for each character, shows the game speed,
 * buff and premium subscription timers, and drives the PvP, dungeon, guild, shop, hot deal, sudden
 * sale and weapon alarms. It also plays the scene and jump transition effects and attaches
 * tutorial markers to its buttons. Init sets everything up in a fixed order and starts a coroutine
 * that refreshes the speed, run buff and PvP timers once per second. Most button clicks arrive
 * through EventController, which chooses a handler from the clicked GameObject's name. Level-ups
 * go through one shared queue: each character button carries a nested LevelUpJob that enqueues
 * itself on a tap or while held, and Update dequeues and runs one job per frame.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text;
using App;
using App.Enum;
using App.Data;
using App.Net;
using App.UI;
using Core.Utils;

/// <summary>
/// Derives from BasePanel. Awake marks it as a PAGE panel, and the Init, Reload, EndPanel, EndScene
/// and UpdateAsset overrides call the base version before or after their own work.
/// </summary>
public class MainPanel : BasePanel
{
	/// <summary>
	/// Requested auto level-up state. Update compares it with isCharLevelUp and pushes any change
	/// to every button's LevelUpJob on the next frame.
	/// </summary>
	public bool allCharLvlUp;
	/// <summary>
	/// Last auto level-up state pushed to the buttons, so the push happens once per change instead
	/// of every frame.
	/// </summary>
	private bool isCharLevelUp;
	/// <summary>
	/// Set when a new character button is allocated, so that Update re-sends the current auto state
	/// to every button, including the new one.
	/// </summary>
	private bool isCharChanged;
	public GameObject speedBtnObj;
	/// <summary>
	/// Current speed multiplier from GameSpeed.GetSpeed. Above 1, the speed button toggles the time
	/// buff and the seconds coroutine updates its timer; at 1, the button opens the shop instead.
	/// </summary>
	private int nowGameSpd;
	public GameObject powerBuffObj;
	public GameObject runBuffObj;
	private bool bHelperMaxGauge;
	private bool bAutoFever;
	public GameObject premiumBtnObj_1;
	public GameObject premiumBtnObj_2;
	public GameObject premiumBtnObj_3;
	/// <summary>
	/// IDs looked up in the user's IAP history. A State 3 entry for any of them decides which
	/// premium buttons SetPremiumData shows and which speed orders the speed bubble leaves out.
	/// </summary>
	private List<int> listkamorIndex;
	/// <summary>
	/// Remaining seconds for each active speed source, cleared and rebuilt every time the speed
	/// bubble opens.
	/// </summary>
	private Dictionary<SPEED_ORDER, float> orderTTL;
	public GameObject stageNext;
	public GameObject lbBtnGrp;
	public GameObject shopInfoPanelBtn;
	public GameObject presetcameraPanelBtn;
	public GameObject returnBtn;
	public GameObject pvpBtnGrp;
	public GameObject autoLvUpBtn;
	public GameObject liveBtn;
	public GameObject suddenSaleBtn;
	public UILabel lbSuddenSaleTitle;
	public UILabel lbSuddenSaleTimer;
	/// <summary>
	/// Reused option-set request. Init and AutoLvUpBtnClick point its option at the user's option
	/// object before it is sent.
	/// </summary>
	private OptionSet.Req applyReq;
	public GameObject botMidPos;
	public GameObject charInfoBtnGrp;
	/// <summary>
	/// Character buttons keyed by unit Idx. Entries are kept when the roster is rebuilt: they are
	/// hidden and then reactivated instead of being recreated.
	/// </summary>
	public Dictionary<int, GameObject> unitBtns;
	public GameObject rbBtnGrp;
	public GameObject GameBtnManuGrp;
	public GameObject charPanelBtn;
	public GameObject armsPanelBtn;
	public GameObject dongeonPanelBtn;
	public GameObject guildBtn;
	/// <summary>
	/// Helper button, created only when the user has a helper. HelperProcess and
	/// SetHelperSkillGauge do nothing while it is null.
	/// </summary>
	private GameObject helperGo;
	private GameObject weaponAlarm;
	private GameObject hotDealAlarm;
	public GameObject AnchorPivotObject;
	public GameObject botAnchorPivotObject;
	public GameObject SceneChangeStartObj;
	public GameObject SceneChangeEndObj;
	public GameObject JumpStartObj;
	public GameObject JumpEndObj;
	public TweenPosition JumpStartTwn;
	public TweenPosition JumpEndTwn;
	public GameObject JumpChangeLabel_0_Obj;
	public GameObject JumpChangeLabel_1_Obj;
	public GameObject JumpChangeLabel_2_Obj;
	public GameObject JumpChangeLabel_3_Obj;
	public GameObject JumpChangeLabel_4_Obj;
	public GameObject screenObj;
	private PanWithMouseForScreen panWithMouseForScreen;
	public GameObject tutorialIconBtn;
	public GameObject tutorialInfoGrp;
	public GameObject tutorialRewardGrp;
	public GameObject tutorialInfoBG;
	public GameObject tutorialArrowRight;
	public GameObject tutorialArrowLeft;
	private bool bIsTutorial;
	private bool bIsShowTutorialInfo;
	private float fTutorialRewardGrpY;
	private float fTutorialInfoBGHeight;
	/// <summary>
	/// Unix epoch, used to turn a count of seconds into a DateTime whose Day and Hour fields are
	/// read.
	/// </summary>
	private DateTime dtBaseTime = new DateTime(1970, 1, 1);
	private DateTime dtRemain;
	private float fRemainTime;
	private int nRemainDay;
	/// <summary>
	/// Whether the dungeon button alarm should show. Clicking the dungeon button clears it.
	/// </summary>
	private bool bConfirmDgNoti = false;
	public bool bGuildAlarmFlag = false;
	/// <summary>
	/// nSuddenSaleEnd holds the sale end in Unix seconds. The timer coroutine derives the remaining
	/// seconds from it, and state 1 tells SetSuddenSaleTimer to hide the button and stop.
	/// </summary>
	private long nSuddenSaleRemainSecond;
	private long nSuddenSaleEnd;
	private int nSuddenSaleState;
	/// <summary>
	/// Set once no touch has arrived for more than 300 seconds. It drives the twinkle on the sleep
	/// mode button.
	/// </summary>
	public bool bSleepMode;
	/// <summary>
	/// Child node lookups by name, built once in SetTopLeftData and indexed by node name throughout
	/// the panel.
	/// </summary>
	private Dictionary<string, UnityNode> gameSpdNodes;
	private Dictionary<string, UnityNode> powerBuffNodes;
	private Dictionary<string, UnityNode> runBuffNodes;
	private Dictionary<string, UnityNode> premiumBuffNodes_1;
	private Dictionary<string, UnityNode> premiumBuffNodes_2;
	private Dictionary<string, UnityNode> premiumBuffNodes_3;
	/// <summary>
	/// Last IgnoreTimeBuff value seen by ProcessGameSpdTimer. A change makes it redraw the speed
	/// icon.
	/// </summary>
	private bool prevIgnoreSpd;
	/// <summary>
	/// Once SetRunBuffData sets this, the seconds coroutine checks the run buff timer on every
	/// tick.
	/// </summary>
	private bool isRunBuff;
	private Dictionary<string, UnityNode> pvpBtnNodes;
	/// <summary>
	/// PvP button state. SetPvPBtnStats moves it between the four values and shows the matching
	/// child group.
	/// </summary>
	public MainPanel.PVP_STAT pvpStat;
	/// <summary>
	/// True while a PvPGetNext request is outstanding, so that repeated taps do not send more
	/// requests.
	/// </summary>
	private bool isPvPGetNextData;
	/// <summary>
	/// Shared level-up queue. Every LevelUpJob holds a reference to it and enqueues itself, and
	/// ActionJob drains one entry per frame.
	/// </summary>
	public Queue<MainPanel.LevelUpJob> jobs = new Queue<MainPanel.LevelUpJob>();
	/// <summary>
	/// Every character button that carries a LevelUpJob, kept so that press and auto-press states
	/// can be pushed to all of them at once.
	/// </summary>
	private List<GameObject> btnIcons = new List<GameObject>();
	/// <summary>
	/// Guard that stops ActionJob from starting a second job if it is re-entered during LevelUp.
	/// </summary>
	private bool isJobing;
	/// <summary>
	/// Latched once the day-based weapon alarm has been raised. It is cleared only when the
	/// transcendence date falls on the current day.
	/// </summary>
	private bool transWeaponAlarmState;
	private bool bResultActive;
	/// <summary>
	/// Whether this panel is currently showing the hot deal alarm on the shop button.
	/// </summary>
	private bool currentHotDealAlarmState;
	private bool currentSuddenSaleAlarmState;

	/// <summary>
	/// Sets the default speed and fills the ID list. The list order matters only in SetPremiumData:
	/// there an equal later purchase time does not replace an earlier ID.
	/// </summary>
	public MainPanel()
	{
		this.nowGameSpd = 1;
		this.listkamorIndex = new List<int>
		{
			223,
			224,
			236,
			237,
			238,
			239,
			240,
			271
		};
		this.applyReq = new OptionSet.Req();
	}

	/// <summary>
	/// Registers the panel with the base panel system as a full page.
	/// </summary>
	private void Awake()
	{
		base.panelType = PANEL_TYPE.PAGE;
	}

	private void Update()
	{
		// At most one queued level-up runs per frame, however many buttons have enqueued
		// themselves.
		this.ActionJob();
		// Fires when the auto toggle has changed, or when auto is on and a new button has been
		// added since the last push. With auto off, new buttons keep their default off state.
		if (this.allCharLvlUp != this.isCharLevelUp || (this.allCharLvlUp && this.isCharChanged))
		{
			foreach (GameObject current in this.btnIcons)
			{
				current.GetComponent<MainPanel.LevelUpJob>().LvlUpBtnAutoPress(null, this.allCharLvlUp);
			}
			this.isCharLevelUp = this.allCharLvlUp;
			this.isCharChanged = false;
		}
		this.CheckSleepMode();
	}

	/// <summary>
	/// Idle detection compares NGUI's last touch time with real time, which game speed does not
	/// scale.
	/// </summary>
	private void CheckSleepMode()
	{
		// More than 300 seconds without a touch enters sleep mode once, and a touch within 300
		// seconds leaves it. At exactly 300 seconds neither branch runs.
		if ((double)RealTime.time - UICamera.LastTouchTime > 300.0 && !this.bSleepMode)
		{
			this.bSleepMode = true;
			Global.Manager.UI.Panel.StartSleepModeButtonTwinkle(true);
		}
		else if ((double)RealTime.time - UICamera.LastTouchTime < 300.0 && this.bSleepMode)
		{
			Global.Manager.UI.Panel.StartSleepModeButtonTwinkle(false);
			this.bSleepMode = false;
		}
		// While the sleep mode panel is open, the frame rate is 45 for 5 seconds after a touch and
		// 30 otherwise. The inequality checks avoid writing the same value every frame.
		if (Global.Manager.UI.Panel.IsActive(UI_PANEL.SLEEP_MODE_PANEL))
		{
			if (RealTime.time - UICamera.LastTouchTime < 5.0)
			{
				if (Application.targetFrameRate != 45)
				{
					Application.targetFrameRate = 45;
				}
			}
			else if (Application.targetFrameRate != 30)
			{
				Application.targetFrameRate = 30;
			}
		}
	}

	public override void Init(UI_PANEL panel, object[] data)
	{
		base.Init(panel, data);
		// Runs first because it creates helperGo, which SetHelperSkillGauge reads further down.
		this.SetCharInfoBtnGrp();
		// Caches the child node tables that the speed, buff and PvP code and the seconds coroutine
		// index by name, so it must run before any of them.
		this.SetTopLeftData();
		this.SetScreenDragData();
		this.SetEvent();
		this.SetNotify();
		this.SetRetrunBtnDisplay(Global.Manager.Battle.Now.StageNo);
		this.SetLiveBtnDisplay();
		this.pvpStat = MainPanel.PVP_STAT.WATING;
		this.SetPvPBtnStats();
		// The user's saved AutoLevelUp option seeds both Global.Info and allCharLvlUp; any
		// non-zero value means on. The next Update then pushes auto-press to the buttons.
		this.applyReq.option = Global.Data.User.Option;
		int autoLevelUp = this.applyReq.option.AutoLevelUp;
		bool flag = (autoLevelUp != 0);
		Global.Info.SetLevelUpAuto(autoLevelUp);
		this.allCharLvlUp = flag;
		this.SetAutoLvUpBtn();
		// Starts the once-per-second coroutine. It keeps running until its key is removed from the
		// CoroutineManager.
		Global.Manager.UI.Panel.CoroutineManager.Add("MainPanel_SecWorking", this.CRMainPaenlSecWorking());
		this.SetWeaponAlarm();
		this.SetScreenResolution(this.AnchorPivotObject);
		this.ReSize();
		this.ShowTutorialInfo(false, false);
		this.SetPremiumInfo();
		this.SetHelperSkillGauge();
		// SetTutorialInfo offsets from these two baselines every time the tutorial text changes,
		// so they are captured before any tutorial text is set.
		this.fTutorialRewardGrpY = this.tutorialRewardGrp.transform.localPosition.y;
		this.fTutorialInfoBGHeight = (float)this.tutorialInfoBG.GetComponent<UISprite>().height;
		this.SetGuildBtn();
		// The sudden sale button, its labels and the shop's sale icon start hidden.
		// SetSuddenSaleBtnDisplay and SetSuddenSaleAlarm turn them on.
		this.suddenSaleBtn.SetActive(false);
		this.lbSuddenSaleTitle.gameObject.SetActive(false);
		this.lbSuddenSaleTimer.gameObject.SetActive(false);
		GameObject gameObject = this.shopInfoPanelBtn.transform.Find("SPSaleIcon").gameObject;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Sizes the scene-change and jump overlays to cover the parent panel, measured in this
	/// transform's local space. It returns early when there is no parent UIPanel or an overlay is
	/// unassigned.
	/// </summary>
	public void ReSize()
	{
		UIPanel uIPanel = NGUITools.FindInParents<UIPanel>(base.gameObject);
		if (uIPanel == null)
		{
			return;
		}
		// NGUI lists worldCorners as bottom-left, top-left, top-right, bottom-right, so after
		// conversion to local space, corners 0 and 2 are opposite corners.
		Vector3[] worldCorners = uIPanel.worldCorners;
		for (int i = 0; i < 4; i++)
		{
			Vector3 b = worldCorners[i];
			b = base.transform.InverseTransformPoint(b);
			worldCorners[i] = b;
		}
		// Width is the sum of the absolute x values of the opposite corners, plus a 5-unit margin.
		// Corners at x -640 and 640 give 1285. Height is derived the same way from y.
		int num = Convert.ToInt32(Mathf.Abs(worldCorners[0].x)) + Convert.ToInt32(Mathf.Abs(worldCorners[2].x)) + 5;
		int num2 = Convert.ToInt32(Mathf.Abs(worldCorners[0].y)) + Convert.ToInt32(Mathf.Abs(worldCorners[2].y)) + 5;
		if (this.SceneChangeStartObj == null || this.SceneChangeEndObj == null || this.JumpStartObj == null || this.JumpEndObj == null)
		{
			return;
		}
		UIWidget[] componentsInChildren = this.SceneChangeStartObj.transform.GetComponentsInChildren<UIWidget>(true);
		UIWidget[] componentsInChildren2 = this.SceneChangeEndObj.transform.GetComponentsInChildren<UIWidget>(true);
		UIWidget[] componentsInChildren3 = this.JumpStartObj.transform.GetComponentsInChildren<UIWidget>(true);
		UIWidget[] componentsInChildren4 = this.JumpEndObj.transform.GetComponentsInChildren<UIWidget>(true);
		// Only the first widget found in each overlay is resized. GetComponentsInChildren puts a
		// component on the root object first.
		if (componentsInChildren[0] != null)
		{
			componentsInChildren[0].SetRect((float)(-(float)num) * 0.5f, (float)(-(float)num2) * 0.5f, (float)num, (float)num2);
		}
		if (componentsInChildren2[0] != null)
		{
			componentsInChildren2[0].SetRect((float)(-(float)num) * 0.5f, (float)(-(float)num2) * 0.5f, (float)num, (float)num2);
		}
		if (componentsInChildren3[0] != null)
		{
			// The jump overlays are three panel heights tall and start one and a half heights
			// below the centre. With a height of 725, the rect spans y -1087.5 to 1087.5.
			componentsInChildren3[0].SetRect((float)(-(float)num) * 0.5f, (float)(-(float)num2) * 1.5f, (float)num, (float)(num2 * 3));
		}
		if (componentsInChildren4[0] != null)
		{
			componentsInChildren4[0].SetRect((float)(-(float)num) * 0.5f, (float)(-(float)num2) * 1.5f, (float)num, (float)(num2 * 3));
		}
	}

	public void StartSceneChange()
	{
		this.SceneChangeStartObj.SetActive(true);
		// The animation speed scales with the current game speed: 20 frames per second at x1 and
		// 40 at x2, truncated to an int.
		this.SceneChangeStartObj.GetComponent<UISpriteAnimation>().framesPerSecond = (int)(20f * Global.Manager.UI.Data.GameSpeed.GetCurrentSpeed());
		this.SceneChangeStartObj.GetComponent<UISpriteAnimation>().ResetToBeginning();
		this.SceneChangeEndObj.SetActive(false);
	}

	public void EndSceneChange()
	{
		this.SceneChangeStartObj.SetActive(false);
		this.SceneChangeEndObj.SetActive(true);
		// The end animation gets the same speed scaling as the start animation and restarts from
		// its first frame.
		this.SceneChangeEndObj.GetComponent<UISpriteAnimation>().framesPerSecond = (int)(20f * Global.Manager.UI.Data.GameSpeed.GetCurrentSpeed());
		this.SceneChangeEndObj.GetComponent<UISpriteAnimation>().ResetToBeginning();
	}

	public void ClearSceneChange()
	{
		this.SceneChangeStartObj.SetActive(false);
		this.SceneChangeEndObj.SetActive(false);
	}

	/// <summary>
	/// index must be 0 to 4. Any other value leaves gameObject null, and the SetActive call then
	/// throws.
	/// </summary>
	public void JumpSceneChangeLabel(int index, int Value)
	{
		GameObject gameObject = null;
		switch (index)
		{
		case 0:
			gameObject = this.JumpChangeLabel_0_Obj;
			break;
		case 1:
			gameObject = this.JumpChangeLabel_1_Obj;
			break;
		case 2:
			gameObject = this.JumpChangeLabel_2_Obj;
			break;
		case 3:
			gameObject = this.JumpChangeLabel_3_Obj;
			break;
		case 4:
			gameObject = this.JumpChangeLabel_4_Obj;
			break;
		}
		gameObject.SetActive(true);
		gameObject.GetComponent<UILabel>().text = Value.ToString();
		// Each tween is enabled, rewound and played forward, so a label reused in the middle of an
		// animation restarts from its start state.
		gameObject.GetComponent<TweenScale>().enabled = true;
		gameObject.GetComponent<TweenAlpha>().enabled = true;
		gameObject.GetComponent<TweenPosition>().enabled = true;
		gameObject.GetComponent<TweenScale>().ResetToBeginning();
		gameObject.GetComponent<TweenAlpha>().ResetToBeginning();
		gameObject.GetComponent<TweenPosition>().ResetToBeginning();
		gameObject.GetComponent<TweenScale>().PlayForward();
		gameObject.GetComponent<TweenAlpha>().PlayForward();
		gameObject.GetComponent<TweenPosition>().PlayForward();
	}

	public void JumpStartSceneChange()
	{
		this.JumpStartObj.SetActive(true);
		this.JumpStartTwn.ResetToBeginning();
		this.JumpStartTwn.PlayForward();
	}

	public void JumpEndSceneChange()
	{
		// The start overlay is hidden before the end tween plays, so only one jump overlay shows
		// at a time.
		this.JumpStartObj.SetActive(false);
		this.JumpEndObj.SetActive(true);
		this.JumpEndTwn.ResetToBeginning();
		this.JumpEndTwn.PlayForward();
	}

	/// <summary>
	/// Returns every jump label and both overlays to hidden, ready for the next jump.
	/// </summary>
	public void JumpClearSceneChange()
	{
		this.JumpChangeLabel_0_Obj.SetActive(false);
		this.JumpChangeLabel_1_Obj.SetActive(false);
		this.JumpChangeLabel_2_Obj.SetActive(false);
		this.JumpChangeLabel_3_Obj.SetActive(false);
		this.JumpChangeLabel_4_Obj.SetActive(false);
		this.JumpStartObj.SetActive(false);
		this.JumpEndObj.SetActive(false);
	}

	/// <summary>
	/// Refreshes the buff displays and resets PvP to WATING before recomputing it, which drops any
	/// SEARCH state.
	/// </summary>
	public override void Reload()
	{
		base.Reload();
		this.SetGameBuffData();
		this.pvpStat = MainPanel.PVP_STAT.WATING;
		this.SetPvPBtnStats();
	}

	public override void EndPanel()
	{
		// Listeners are removed before the object is deactivated and the base panel is ended.
		this.RemoveEvent();
		base.transform.gameObject.SetActive(false);
		base.EndPanel();
	}

	public void AutoLevelUp(bool bCheck)
	{
		// Only records the flag. Update applies it to the buttons on the next frame.
		this.allCharLvlUp = bCheck;
	}

	public override void EndScene()
	{
		base.EndScene();
		// Releases both the manual and the auto hold on every button so that no LevelUpJob keeps
		// enqueuing. allCharLvlUp is left unchanged, so Update re-pushes auto press only after the
		// flag changes or a new button is allocated.
		foreach (GameObject current in this.btnIcons)
		{
			current.GetComponent<MainPanel.LevelUpJob>().LvlUpBtnPress(null, false);
			current.GetComponent<MainPanel.LevelUpJob>().LvlUpBtnAutoPress(null, false);
		}
	}

	public override void UpdateAsset(ASSET type)
	{
		base.UpdateAsset(type);
		// A gold change can make level-ups newly affordable or unaffordable, so every button
		// re-checks.
		if (type == ASSET.GOLD)
		{
			this.IsAbleCharacterLevelUp();
		}
	}

	public void SetNotify()
	{
		this.SetDungeonNotify();
	}

	/// <summary>
	/// The previous maximum ticket count is stored on the panel manager, so it persists across
	/// MainPanel instances.
	/// </summary>
	public void SetDungeonNotify()
	{
		// The alarm turns on only when the tickets are at or above Dungeon_Ticket_Max and higher
		// than the last recorded count. With a max of 5, a first call at 5 records 5 and shows the
		// alarm, a later call at 5 hides it, and a call at 6 records 6 and shows it again.
		bool flag = Global.Manager.UI.Data.Dungeon.ticket >= Singleton<TableConst>.Instance.Dungeon_Ticket_Max;
		if (flag)
		{
			if (Global.Manager.UI.Panel.nPrevDgTicketMax == 0)
			{
				Global.Manager.UI.Panel.nPrevDgTicketMax = Global.Manager.UI.Data.Dungeon.ticket;
				this.bConfirmDgNoti = true;
			}
			else if (Global.Manager.UI.Panel.nPrevDgTicketMax < Global.Manager.UI.Data.Dungeon.ticket)
			{
				Global.Manager.UI.Panel.nPrevDgTicketMax = Global.Manager.UI.Data.Dungeon.ticket;
				this.bConfirmDgNoti = true;
			}
			else
			{
				this.bConfirmDgNoti = false;
			}
		}
		else
		{
			this.bConfirmDgNoti = false;
		}
		this.SetDgNotiAlarm(this.bConfirmDgNoti);
	}

	/// <summary>
	/// A completed auto dungeon forces the alarm on. Passing false leaves the current state and
	/// just re-applies it.
	/// </summary>
	public void SetAutoDungeonNotify(bool bComplete)
	{
		if (bComplete)
		{
			this.bConfirmDgNoti = true;
		}
		this.SetDgNotiAlarm(this.bConfirmDgNoti);
	}

	private void SetDgNotiAlarm(bool bVisible)
	{
		Transform transform = this.dongeonPanelBtn.transform.Find("AlarmGrp");
		transform.gameObject.SetActive(bVisible);
	}

	/// <summary>
	/// With sw true, the four bottom groups slide forward and action runs when the right-bottom
	/// group's tween finishes. With sw false, action runs at once and the groups slide back.
	/// </summary>
	public void ShowBotMenuBtn(bool sw, System.Action action)
	{
		TweenPosition component = this.rbBtnGrp.GetComponent<TweenPosition>();
		TweenPosition component2 = this.pvpBtnGrp.GetComponent<TweenPosition>();
		TweenPosition component3 = this.lbBtnGrp.GetComponent<TweenPosition>();
		TweenPosition component4 = this.charInfoBtnGrp.GetComponent<TweenPosition>();
		// Old finish handlers are cleared first so that a previous callback does not fire again.
		component.onFinished.Clear();
		component3.onFinished.Clear();
		component4.onFinished.Clear();
		if (sw)
		{
			component.AddOnFinished(delegate
			{
				action();
			});
			component3.PlayForward();
			component.PlayForward();
			component2.PlayForward();
			component4.PlayForward();
			return;
		}
		action();
		component3.PlayReverse();
		component.PlayReverse();
		component2.PlayReverse();
		component4.PlayReverse();
	}

	/// <summary>
	/// Each node table is built only once. Its bubble is hidden at that moment and is shown later
	/// only by the description coroutines.
	/// </summary>
	private void SetTopLeftData()
	{
		if (this.gameSpdNodes == null)
		{
			this.gameSpdNodes = Global.Manager.UI.Util.GetAllChild(this.speedBtnObj.transform);
			this.gameSpdNodes["GOBubble"].GameObject.SetActive(false);
		}
		if (this.powerBuffNodes == null)
		{
			this.powerBuffNodes = Global.Manager.UI.Util.GetAllChild(this.powerBuffObj.transform);
		}
		if (this.runBuffNodes == null)
		{
			this.runBuffNodes = Global.Manager.UI.Util.GetAllChild(this.runBuffObj.transform);
			this.runBuffNodes["GOBubble"].GameObject.SetActive(false);
		}
		if (this.premiumBuffNodes_1 == null)
		{
			this.premiumBuffNodes_1 = Global.Manager.UI.Util.GetAllChild(this.premiumBtnObj_1.transform);
			this.premiumBuffNodes_1["GOBubble"].GameObject.SetActive(false);
		}
		if (this.premiumBuffNodes_2 == null)
		{
			this.premiumBuffNodes_2 = Global.Manager.UI.Util.GetAllChild(this.premiumBtnObj_2.transform);
			this.premiumBuffNodes_2["GOBubble"].GameObject.SetActive(false);
		}
		if (this.premiumBuffNodes_3 == null)
		{
			this.premiumBuffNodes_3 = Global.Manager.UI.Util.GetAllChild(this.premiumBtnObj_3.transform);
			this.premiumBuffNodes_3["GOBubble"].GameObject.SetActive(false);
		}
		if (this.orderTTL == null)
		{
			this.orderTTL = new Dictionary<SPEED_ORDER, float>();
		}
		// Runs on every call, including repeat calls, so the top-left displays always match
		// current data.
		this.SetGameBuffData();
	}

	private void GameSpeendBtnClick()
	{
		// Above x1, a tap flips IgnoreTimeBuff and redraws the icon. The bubble coroutine starts
		// only when the bubble is not already visible.
		if (this.nowGameSpd > 1)
		{
			Global.Manager.Battle.Now.IgnoreTimeBuff = !Global.Manager.Battle.Now.IgnoreTimeBuff;
			this.SetGameSpdData();
			GameObject gameObject = this.gameSpdNodes["GOBubble"].GameObject;
			if (gameObject.activeInHierarchy)
			{
				return;
			}
			Global.Manager.UI.Panel.CoroutineManager.Add("MainPanel_GameSpdDesc", this.CRGameSpeedBtnDesc());
		}
		else
		{
			// At x1, the tap opens the shop panel with argument 2 instead.
			Global.Manager.UI.Panel.ShowPanel(UI_PANEL.SHOP_PANEL, new object[]
			{
				2
			});
		}
	}

	/// <summary>
	/// Shows a bubble listing each active speed source with its remaining time. After two seconds
	/// it hides the bubble and removes its own CoroutineManager entry.
	/// </summary>
	private IEnumerator CRGameSpeedBtnDesc()
	{
		GameObject goSpdBubble = this.gameSpdNodes["GOBubble"].GameObject;
		goSpdBubble.SetActive(true);
		int nKamorIndex = 0;
		DateTime dtCheckTime = default(DateTime);
		DateTime dtToday = Global.Utils.GlobalTime;
		// nKamorIndex becomes non-zero when any ID in listkamorIndex has a State 3 entry in the
		// IAP history.
		foreach (int current in this.listkamorIndex)
		{
			if (Global.Data.User.IAPHistory.ContainsKey(current) && Global.Data.User.IAPHistory[current].State == 3)
			{
				DateTime payTimePurchase = Global.Data.User.IAPHistory[current]._d;
				if (payTimePurchase > dtCheckTime)
				{
					nKamorIndex = current;
				}
			}
		}
		this.orderTTL.Clear();
		// Orders 0 to 6 are queried. A zero TTL means the source is inactive and is skipped, and
		// orders 1 and 2 are also skipped while nKamorIndex is set.
		for (int i = 0; i < 7; i++)
		{
			float ttl = Global.Manager.UI.Data.GameSpeed.GetTimeSpeed((SPEED_ORDER)i);
			if (ttl != 0f)
			{
				if (nKamorIndex == 0 || (i != 2 && i != 1))
				{
					this.orderTTL.Add((SPEED_ORDER)i, ttl);
				}
			}
		}
		int iCount = 1;
		UILabel lb = goSpdBubble.transform.Find("Label").GetComponent<UILabel>();
		UILabel Sublb = goSpdBubble.transform.Find("SubLabel").GetComponent<UILabel>();
		UILabel Declb = goSpdBubble.transform.Find("DecLabel").GetComponent<UILabel>();
		UISprite SPBg = goSpdBubble.transform.Find("Bg").GetComponent<UISprite>();
		// With no active source, the bubble shows the UI_ETC_051 text followed by the multiplier,
		// which is forced to 1 when the scenario ignores the time buff. Speed 2 gives the text
		// followed by "x2".
		if (this.orderTTL.Count == 0)
		{
			int num = (!Global.Manager.Battle.Scenario.IgnoreTimeBuff) ? this.nowGameSpd : 1;
			string text = Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_051"].Text;
			lb.text = text + "x" + num.ToString();
			SPBg.height = 70;
		}
		else
		{
			lb.text = string.Empty;
			Sublb.text = string.Empty;
			UILabel item = null;
			bool bFlag = false;
			// The first entry goes into Label and every later entry into SubLabel, separated by
			// newlines. Each entry is the name, " : ", and the formatted remaining time.
			foreach (KeyValuePair<SPEED_ORDER, float> current2 in this.orderTTL)
			{
				long num2 = (long)current2.Value;
				// Counts the TTL seconds from the epoch. 90000 seconds gives Day 2 and Hour 1.
				this.dtRemain = this.dtBaseTime.AddSeconds((double)num2);
				this.nRemainDay = this.dtRemain.Day;
				int hour = this.dtRemain.Hour;
				if (!bFlag)
				{
					bFlag = true;
					item = lb;
				}
				else
				{
					item = Sublb;
				}
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append(this.GetGameSpdDescName(current2.Key)).Append(" : ").Append(Global.Manager.UI.Util.ConvertSecToTimeUnitString(num2));
				string text2 = stringBuilder.ToString();
				if (item.text == string.Empty)
				{
					item.text = text2;
				}
				else
				{
					iCount++;
					StringBuilder stringBuilder2 = new StringBuilder();
					stringBuilder2.Append("\n").Append(text2);
					item.text += stringBuilder2.ToString();
				}
			}
		}
		// The UI_ETC_299 text is appended to Label in both cases.
		lb.text += Global.Manager.UI.Util.UIText("UI_ETC_299");
		int SubHeight = 0;
		// SubLabel is hidden when it has no text, and its height then counts as zero in the sizing
		// below.
		if (Sublb.text == string.Empty)
		{
			Sublb.gameObject.SetActive(false);
		}
		else
		{
			Sublb.gameObject.SetActive(true);
			SubHeight = Sublb.height;
		}
		// Background height is 70, plus the SubLabel height, plus the DecLabel font size. With
		// SubLabel 40 tall and a font size of 20 that is 130, which becomes 145 after the final 15
		// is added.
		SPBg.height = 70 + SubHeight + Declb.fontSize;
		Vector3 localPosition = SPBg.transform.localPosition;
		Vector3 localPosition2 = lb.transform.localPosition;
		// DecLabel goes below the background top by the background height minus half a font size,
		// measured from the background's y, and takes Label's x. With background y 0, height 130
		// and font size 20, it lands at y -120.
		float num3 = (float)SPBg.height - (float)(Declb.fontSize / 2) - localPosition.y;
		localPosition.y = 0f;
		localPosition.y -= num3;
		localPosition.x = localPosition2.x;
		Declb.transform.localPosition = localPosition;
		SPBg.height += 15;
		yield return new WaitForSeconds(2f);
		goSpdBubble.SetActive(false);
		Global.Manager.UI.Panel.CoroutineManager.Del("MainPanel_GameSpdDesc");
		yield break;
	}

	/// <summary>
	/// Names come from UI text keys or from billing and shop table rows. An order not listed in the
	/// switch yields an empty string.
	/// </summary>
	private string GetGameSpdDescName(SPEED_ORDER order)
	{
		string result = string.Empty;
		switch (order)
		{
		case SPEED_ORDER.SPEED_KAMOR:
			result = Global.Manager.UI.Util.UIText("Kamor_Name");
			break;
		case SPEED_ORDER.SPEED_HELER_SKILL_MAX_GAUGE:
		{
			Table.Sheet.Billing.Item item = Singleton<Table.Manager>.Inst.Data.pBilling.Items[223];
			result = item.Product_Name;
			break;
		}
		case SPEED_ORDER.SPEED_AUTO_FEVER:
		{
			Table.Sheet.Billing.Item item = Singleton<Table.Manager>.Inst.Data.pBilling.Items[224];
			result = item.Product_Name;
			break;
		}
		case SPEED_ORDER.SPEED_WELCOME_1:
		{
			Table.Sheet.Billing.Item item = Singleton<Table.Manager>.Inst.Data.pBilling.Items[222];
			result = item.Product_Name;
			break;
		}
		case SPEED_ORDER.SPEED_WELCOME_2:
		{
			Table.Sheet.Billing.Item item = Singleton<Table.Manager>.Inst.Data.pBilling.Items[235];
			result = item.Product_Name;
			break;
		}
		case SPEED_ORDER.SPPED_3:
			result = Global.Manager.UI.Util.UIText("UI_ETC_186");
			break;
		case SPEED_ORDER.SPEED_2:
		{
			Table.Sheet.Shop.Item item2 = Singleton<Table.Manager>.Inst.Data.pShop.Items[11];
			result = item2.Name;
			break;
		}
		}
		return result;
	}

	public void SetGameBuffData()
	{
		// Refreshes all four top-left displays. SetTopLeftData and Reload call this.
		this.SetGameSpdData();
		this.SetPowerBuffData();
		this.SetRunBuffData();
		this.SetPremiumData();
	}

	/// <summary>
	/// Reads the speed again and redraws the icon. With the time buff ignored, the x1 icon shows
	/// but the roll and timer stay visible, so the remaining time still counts.
	/// </summary>
	public void SetGameSpdData()
	{
		this.nowGameSpd = Global.Manager.UI.Data.GameSpeed.GetSpeed();
		if (Global.Manager.Battle.Scenario.IgnoreTimeBuff)
		{
			this.gameSpdNodes["SPGameSpdIcon"].Sprite.spriteName = "00_Common_Playx1";
			this.gameSpdNodes["SPGameSpdRoll"].GameObject.SetActive(true);
			this.gameSpdNodes["LBGameSpdTimer"].GameObject.SetActive(true);
		}
		else if (this.nowGameSpd == 1)
		{
			this.gameSpdNodes["SPGameSpdIcon"].Sprite.spriteName = "00_Common_Playx1";
			this.gameSpdNodes["SPGameSpdRoll"].GameObject.SetActive(false);
			this.gameSpdNodes["LBGameSpdTimer"].GameObject.SetActive(false);
		}
		else if (this.nowGameSpd == 2)
		{
			this.gameSpdNodes["SPGameSpdIcon"].Sprite.spriteName = "00_Common_Playx2";
			this.gameSpdNodes["SPGameSpdRoll"].GameObject.SetActive(true);
			this.gameSpdNodes["LBGameSpdTimer"].GameObject.SetActive(true);
		}
		else if (this.nowGameSpd == 3)
		{
			this.gameSpdNodes["SPGameSpdIcon"].Sprite.spriteName = "00_Common_Playx3";
			this.gameSpdNodes["SPGameSpdRoll"].GameObject.SetActive(true);
			this.gameSpdNodes["LBGameSpdTimer"].GameObject.SetActive(true);
		}
		// The battle speed units are reapplied after every redraw.
		Global.Manager.Battle.Now.SetSpeedUnit();
	}

	/// <summary>
	/// Called once per second while the speed is above 1.
	/// </summary>
	public void ProcessGameSpdTimer()
	{
		try
		{
			string text = string.Empty;
			long num = (long)Global.Manager.UI.Data.GameSpeed.GetTime();
			// When IgnoreTimeBuff has flipped since the last tick, the icon is redrawn and the
			// label is left empty for this tick.
			if (this.prevIgnoreSpd != Global.Manager.Battle.Now.IgnoreTimeBuff)
			{
				this.prevIgnoreSpd = Global.Manager.Battle.Now.IgnoreTimeBuff;
				this.SetGameSpdData();
			}
			else if (Global.Data.User.CheckShopBuff(SHOP_BUFF.TIME_SCALE_UP_2) || Global.Data.User.CheckShopBuff(SHOP_BUFF.TIME_SCALE_UP_3))
			{
				// While a TIME_SCALE_UP_2 or TIME_SCALE_UP_3 shop buff is active, zero remaining
				// time shows an empty label instead of a formatted zero.
				if (num == 0L)
				{
					text = string.Empty;
				}
				else
				{
					text = Global.Manager.UI.Util.ConvertSecToTimeUnitString(num);
				}
			}
			else
			{
				text = Global.Manager.UI.Util.ConvertSecToTimeUnitString(num);
			}
			this.gameSpdNodes["LBGameSpdTimer"].Label.text = text;
		}
		catch (Exception ex)
		{
			// Exceptions are logged here so that they do not escape into the seconds coroutine. An
			// uncaught exception would end that coroutine.
			AppLogger.Error("ProceesGameSpdTimer : {0}", new object[]
			{
				ex.Message
			});
		}
	}

	/// <summary>
	/// Power buff shows when BuffShop entry 10 has an item with a positive level. The label shows
	/// the entry's level times 100, so level 3 shows "300".
	/// </summary>
	private void SetPowerBuffData()
	{
		if (Global.Manager.UI.Data.BuffShop.ContainsKey(10) && Global.Manager.UI.Data.BuffShop[10].BuffShopItem != null && Global.Manager.UI.Data.BuffShop[10].BuffShopItem.Level > 0)
		{
			this.powerBuffNodes["LBPowerLv"].Label.text = (Global.Manager.UI.Data.BuffShop[10].Level * 100).ToString();
			this.powerBuffObj.SetActive(true);
		}
		else
		{
			this.powerBuffObj.SetActive(false);
		}
	}

	/// <summary>
	/// Run buff shows while BuffShop entry 15 has a positive TTL. isRunBuff then keeps the seconds
	/// coroutine checking it.
	/// </summary>
	private void SetRunBuffData()
	{
		if (Global.Manager.UI.Data.BuffShop.ContainsKey(15) && Global.Manager.UI.Data.BuffShop[15].BuffShopItem != null && Global.Manager.UI.Data.BuffShop[15].BuffShopItem.TTL > 0f)
		{
			this.runBuffObj.SetActive(true);
			this.isRunBuff = true;
		}
		else
		{
			this.runBuffObj.SetActive(false);
		}
	}

	private void ProcessRunBuffTimer()
	{
		try
		{
			string text = string.Empty;
			// Convert.ToInt64 rounds to the nearest whole second, so a TTL of 0.5 or less counts
			// as zero and SetRunBuffData re-evaluates, hiding the button. A missing entry 15
			// throws here, and the exception is logged.
			long num = Convert.ToInt64(Global.Manager.UI.Data.BuffShop[15].BuffShopItem.TTL);
			if (num < 1L)
			{
				this.SetRunBuffData();
			}
			else
			{
				text = Global.Manager.UI.Util.ConvertSecToTimeUnitString(num);
				this.runBuffNodes["LBGameRunTimer"].Label.text = text;
			}
		}
		catch (Exception ex)
		{
			AppLogger.Error("ProcessRunBuffTimer : {0}", new object[]
			{
				ex.Message
			});
		}
	}

	private void GameRunBtnClick()
	{
	}

	/// <summary>
	/// Waits two seconds, leaves the run buff bubble hidden, and removes its own CoroutineManager
	/// entry.
	/// </summary>
	private IEnumerator CRRunBuffBtnDesc()
	{
		this.runBuffNodes["GOBubble"].GameObject.SetActive(false);
		yield return new WaitForSeconds(2f);
		this.runBuffNodes["GOBubble"].GameObject.SetActive(false);
		Global.Manager.UI.Panel.CoroutineManager.Del("MainPanel_RunBuffDesc");
		yield break;
	}

	/// <summary>
	/// Ticks once per second for the panel's lifetime. The PvP timer runs on every tick; the speed
	/// and run buff timers run only while active.
	/// </summary>
	private IEnumerator CRMainPaenlSecWorking()
	{
		while (true)
		{
			if (this.nowGameSpd > 1)
			{
				this.ProcessGameSpdTimer();
			}
			if (this.isRunBuff)
			{
				this.ProcessRunBuffTimer();
			}
			this.SetPvPTimer();
			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// Picks the listed ID with the latest _d time among State 3 entries. On equal times, the
	/// earlier ID in listkamorIndex is kept because the comparison is strict.
	/// </summary>
	public void SetPremiumData()
	{
		int num = 0;
		DateTime t = default(DateTime);
		DateTime now = Global.Utils.GlobalTime;
		foreach (int current in this.listkamorIndex)
		{
			if (Global.Data.User.IAPHistory.ContainsKey(current) && Global.Data.User.IAPHistory[current].State == 3)
			{
				DateTime payTimePurchase = Global.Data.User.IAPHistory[current]._d;
				if (payTimePurchase > t)
				{
					t = payTimePurchase;
					num = current;
				}
			}
		}
		// With no such purchase, all three premium buttons hide and the switch below matches no
		// case.
		if (num != 0)
		{
			this.bHelperMaxGauge = Global.Data.User.CheckShopBuff(SHOP_BUFF.HELER_SKILL_MAX_GAUGE);
			this.bAutoFever = Global.Data.User.CheckShopBuff(SHOP_BUFF.AUTO_FEVER);
		}
		else
		{
			this.premiumBtnObj_1.SetActive(false);
			this.premiumBtnObj_2.SetActive(false);
			this.premiumBtnObj_3.SetActive(false);
		}
		switch (num)
		{
		// IDs 223 and 224 use buttons 1 and 2. Each is turned on only while its subscription time
		// is positive.
		case 223:
		case 224:
			this.premiumBtnObj_3.SetActive(false);
			if (this.bHelperMaxGauge)
			{
				this.fRemainTime = Global.Data.User.GetSubscriptionTime(SHOP_BUFF.HELER_SKILL_MAX_GAUGE);
				if (this.fRemainTime > 0f)
				{
					this.premiumBtnObj_1.SetActive(true);
					UILabel component = this.premiumBtnObj_1.transform.Find("LBTime").GetComponent<UILabel>();
					component.text = Global.Manager.UI.Util.ConvertSecToTimeUnitString((long)this.fRemainTime);
				}
			}
			else
			{
				this.premiumBtnObj_1.SetActive(false);
			}
			if (this.bAutoFever)
			{
				this.fRemainTime = Global.Data.User.GetSubscriptionTime(SHOP_BUFF.AUTO_FEVER);
				if (this.fRemainTime > 0f)
				{
					this.premiumBtnObj_2.SetActive(true);
					UILabel component2 = this.premiumBtnObj_2.transform.Find("LBTime").GetComponent<UILabel>();
					component2.text = Global.Manager.UI.Util.ConvertSecToTimeUnitString((long)this.fRemainTime);
				}
				else
				{
					this.premiumBtnObj_2.SetActive(false);
				}
			}
			else
			{
				this.premiumBtnObj_2.SetActive(false);
			}
			// Visible buttons are packed into the placeholder positions. When both are visible
			// they take Group_1_Temp and Group_2_Temp; a single visible button takes Group_1_Temp.
			bool activeSelf = this.premiumBtnObj_1.activeSelf;
			bool activeSelf2 = this.premiumBtnObj_2.activeSelf;
			GameObject gameObject = this.premiumBtnObj_1.transform.parent.Find("Group_1_Temp").gameObject;
			GameObject gameObject2 = this.premiumBtnObj_2.transform.parent.Find("Group_2_Temp").gameObject;
			Vector3 localPosition = gameObject.transform.localPosition;
			if (activeSelf && activeSelf2)
			{
				Vector3 localPosition2 = gameObject2.transform.localPosition;
				this.premiumBtnObj_1.transform.localPosition = localPosition;
				this.premiumBtnObj_2.transform.localPosition = localPosition2;
			}
			else if (activeSelf && !activeSelf2)
			{
				this.premiumBtnObj_1.transform.localPosition = localPosition;
			}
			else if (!activeSelf && activeSelf2)
			{
				this.premiumBtnObj_2.transform.localPosition = localPosition;
			}
			break;
		// The other listed IDs use button 3 only, driven by the HELER_SKILL_MAX_GAUGE subscription
		// time.
		case 236:
		case 237:
		case 238:
		case 239:
		case 240:
		case 271:
			this.premiumBtnObj_1.SetActive(false);
			this.premiumBtnObj_2.SetActive(false);
			if (this.bHelperMaxGauge)
			{
				this.fRemainTime = Global.Data.User.GetSubscriptionTime(SHOP_BUFF.HELER_SKILL_MAX_GAUGE);
				if (this.fRemainTime > 0f)
				{
					this.premiumBtnObj_3.SetActive(true);
					UILabel component3 = this.premiumBtnObj_3.transform.Find("LBTime").GetComponent<UILabel>();
					component3.text = Global.Manager.UI.Util.ConvertSecToTimeUnitString((long)this.fRemainTime);
				}
			}
			else
			{
				this.premiumBtnObj_3.SetActive(false);
			}
			break;
		}
	}

	/// <summary>
	/// The return button shows from REBORN_MIN_STAGE onward, judged by
	/// Global.Manager.Battle.Now.StageNo. The dungeon button needs at least one reborn.
	/// </summary>
	public void SetRetrunBtnDisplay(int stage)
	{
		if (Global.Manager.Battle.Now.StageNo >= Singleton<TableConst>.Instance.REBORN_MIN_STAGE)
		{
			this.returnBtn.SetActive(true);
		}
		else
		{
			this.returnBtn.SetActive(false);
		}
		if (Global.Data.User.Reborn.count < 1)
		{
			this.dongeonPanelBtn.SetActive(false);
			// The grid is repositioned after the visibility change so that a hidden button leaves
			// no gap.
			this.GameBtnManuGrp.transform.GetComponent<UIGrid>().Reposition();
		}
		else
		{
			this.dongeonPanelBtn.SetActive(true);
			this.GameBtnManuGrp.transform.GetComponent<UIGrid>().Reposition();
		}
	}

	/// <summary>
	/// Shows the live button when an EventID 1 row is active. The current time is UTC shifted by a
	/// fixed nine hours.
	/// </summary>
	public void SetLiveBtnDisplay()
	{
		foreach (KeyValuePair<int, Table.Sheet.EventController.Item> current in Singleton<Table.Manager>.Inst.Data.pEventController.Items)
		{
			int eventID = current.Value.EventID;
			if (eventID == 1)
			{
				DateTime dateTime = Convert.ToDateTime(current.Value.StartDay);
				DateTime dateTime2 = Convert.ToDateTime(current.Value.EndDay);
				// The date must fall within StartDay to EndDay inclusive.
				if (DateTime.UtcNow.AddHours(9.0) >= dateTime)
				{
					if (DateTime.UtcNow.AddHours(9.0) <= dateTime2)
					{
						// StartTime and EndTime are read as hours added to today's date. "20" and
						// "22.5" show the button from 20:00 to 22:30. The first matching row shows
						// the button and returns; if no row matches, the button hides.
						DateTime dateTime3 = DateTime.UtcNow.AddHours(9.0).Date.AddHours(double.Parse(current.Value.StartTime));
						DateTime dateTime4 = DateTime.UtcNow.AddHours(9.0).Date.AddHours(double.Parse(current.Value.EndTime));
						if (DateTime.UtcNow.AddHours(9.0) >= dateTime3)
						{
							if (DateTime.UtcNow.AddHours(9.0) <= dateTime4)
							{
								this.liveBtn.SetActive(true);
								return;
							}
						}
					}
				}
			}
		}
		this.liveBtn.SetActive(false);
	}

	public void LiveBtnClick()
	{
		// Plays the button sound, then opens an external address through Application.OpenURL.
		EFUISoundPlay component = this.liveBtn.GetComponent<EFUISoundPlay>();
		component.OnApply();
		Application.OpenURL("https://www.twitch.tv/example_channel");
	}

	/// <summary>
	/// Acts only when the chat panel is registered. The groups slide down, and when the
	/// right-bottom group finishes, the guild chat opens with isBtnClick.
	/// </summary>
	public void ChatBtnClick(bool isBtnClick = false)
	{
		if (Global.Manager.UI.Panel.Control.ContainsKey(UI_PANEL.CHATING_PANEL))
		{
			ChatingPanel cp = (ChatingPanel)Global.Manager.UI.Panel.Control[UI_PANEL.CHATING_PANEL];
			TweenPosition component = this.rbBtnGrp.GetComponent<TweenPosition>();
			TweenPosition component2 = this.pvpBtnGrp.GetComponent<TweenPosition>();
			TweenPosition component3 = this.lbBtnGrp.GetComponent<TweenPosition>();
			TweenPosition component4 = this.charInfoBtnGrp.GetComponent<TweenPosition>();
			// These lines overwrite the shared tweens' target positions, so later forward plays
			// from ShowBotMenuBtn use them too. The PvP group keeps its previous target.
			component.to = new Vector3(0f, -450f, 0f);
			component3.to = new Vector3(0f, -300f, 0f);
			component4.to = new Vector3(0f, -400f, 0f);
			component.onFinished.Clear();
			component3.PlayForward();
			component.PlayForward();
			component2.PlayForward();
			component4.PlayForward();
			component.AddOnFinished(delegate
			{
				cp.ShowGuildChatPanel(isBtnClick);
			});
		}
	}

	/// <summary>
	/// Same flow as ChatBtnClick, but all four groups target y 100 and the mini chat opens when the
	/// slide ends.
	/// </summary>
	public void ChatMiniBtnClick()
	{
		if (Global.Manager.UI.Panel.Control.ContainsKey(UI_PANEL.CHATING_PANEL))
		{
			ChatingPanel cp = (ChatingPanel)Global.Manager.UI.Panel.Control[UI_PANEL.CHATING_PANEL];
			TweenPosition component = this.rbBtnGrp.GetComponent<TweenPosition>();
			TweenPosition component2 = this.pvpBtnGrp.GetComponent<TweenPosition>();
			TweenPosition component3 = this.lbBtnGrp.GetComponent<TweenPosition>();
			TweenPosition component4 = this.charInfoBtnGrp.GetComponent<TweenPosition>();
			component.to = new Vector3(0f, 100f, 0f);
			component2.to = new Vector3(0f, 100f, 0f);
			component3.to = new Vector3(0f, 100f, 0f);
			component4.to = new Vector3(0f, 100f, 0f);
			component.onFinished.Clear();
			component3.PlayForward();
			component.PlayForward();
			component2.PlayForward();
			component4.PlayForward();
			component.AddOnFinished(delegate
			{
				cp.ShowGuildChatMiniPanel(true);
			});
		}
	}

	/// <summary>
	/// Reverses all four groups back to their start positions. Nothing is called when they finish.
	/// </summary>
	public void CloseChat()
	{
		TweenPosition component = this.rbBtnGrp.GetComponent<TweenPosition>();
		TweenPosition component2 = this.pvpBtnGrp.GetComponent<TweenPosition>();
		TweenPosition component3 = this.lbBtnGrp.GetComponent<TweenPosition>();
		TweenPosition component4 = this.charInfoBtnGrp.GetComponent<TweenPosition>();
		component.onFinished.Clear();
		component3.PlayReverse();
		component.PlayReverse();
		component2.PlayReverse();
		component4.PlayReverse();
	}

	public void SetPvPBtnStats()
	{
		// Without PvP data, or with league 0, the whole group hides and nothing else runs.
		if (Global.Data.User.PvP == null || Global.Data.User.PvP.league == 0)
		{
			this.pvpBtnGrp.SetActive(false);
			return;
		}
		this.pvpBtnGrp.SetActive(true);
		// Nodes and click handlers are wired on the first visible call only. The asset panel is
		// refreshed at that moment if it is open.
		if (this.pvpBtnNodes == null)
		{
			this.pvpBtnNodes = Global.Manager.UI.Util.GetAllChild(this.pvpBtnGrp.transform);
			UIEventListener.Get(this.pvpBtnNodes["GOPvPStartGrp"].GameObject).onClick = new UIEventListener.VoidDelegate(this.ClickPvPStartBtn);
			UIEventListener.Get(this.pvpBtnNodes["GOSearchIconGrp"].GameObject).onClick = new UIEventListener.VoidDelegate(this.ClickPvPCancelBtn);
			UIEventListener.Get(this.pvpBtnNodes["GOChargeIconGrp"].GameObject).onClick = new UIEventListener.VoidDelegate(this.ClickPvPTicketBuyBtn);
			if (Global.Manager.UI.Panel.IsActivePanel(UI_PANEL.ASSET_PANEL) != UI_PANEL.NONE)
			{
				Global.Manager.UI.Panel.loadedPanel[UI_PANEL.ASSET_PANEL].GetComponent<AssetPanel>().SetData();
			}
		}
		// Entering the clearing window clears pvpNext and resets PvP once. The state check stops
		// the reset from repeating on every tick.
		if (this.IsPvPClearingTime() && this.pvpStat != MainPanel.PVP_STAT.CLEARING_TIME)
		{
			Global.Data.User.pvpNext = null;
			Global.Data.User.ResetPvP();
			this.pvpStat = MainPanel.PVP_STAT.CLEARING_TIME;
		}
		// Leaving the clearing window returns the state to WATING; the ticket checks below can
		// then move it on.
		if (!this.IsPvPClearingTime() && this.pvpStat == MainPanel.PVP_STAT.CLEARING_TIME)
		{
			this.pvpStat = MainPanel.PVP_STAT.WATING;
		}
		// WATING with no tickets becomes CHARGING, and CHARGING with tickets becomes WATING. The
		// ticket count does not change SEARCH.
		int count = Global.Data.User.PvPTicket.Count;
		if (this.pvpStat == MainPanel.PVP_STAT.WATING && count < 1)
		{
			this.pvpStat = MainPanel.PVP_STAT.CHARGING;
		}
		if (this.pvpStat == MainPanel.PVP_STAT.CHARGING && count > 0)
		{
			this.pvpStat = MainPanel.PVP_STAT.WATING;
		}
		switch (this.pvpStat)
		{
		case MainPanel.PVP_STAT.CLEARING_TIME:
			this.pvpBtnNodes["GOPvPStartGrp"].GameObject.SetActive(false);
			this.pvpBtnNodes["GOSearchIconGrp"].GameObject.SetActive(false);
			this.pvpBtnNodes["GOChargeIconGrp"].GameObject.SetActive(false);
			this.pvpBtnNodes["GOPvPClearingTimeGrp"].GameObject.SetActive(true);
			break;
		case MainPanel.PVP_STAT.WATING:
			this.pvpBtnNodes["GOPvPStartGrp"].GameObject.SetActive(true);
			this.pvpBtnNodes["GOSearchIconGrp"].GameObject.SetActive(false);
			this.pvpBtnNodes["GOChargeIconGrp"].GameObject.SetActive(false);
			this.pvpBtnNodes["GOPvPClearingTimeGrp"].GameObject.SetActive(false);
			this.pvpBtnNodes["GOPvPStartGrp"].GameObject.SetActive(true);
			// Shows the ticket count, for example "X 3" for three tickets.
			this.pvpBtnNodes["LBPvPTicketCnt"].Label.text = "X " + count;
			break;
		case MainPanel.PVP_STAT.SEARCH:
			this.pvpBtnNodes["GOPvPStartGrp"].GameObject.SetActive(false);
			this.pvpBtnNodes["GOSearchIconGrp"].GameObject.SetActive(true);
			this.pvpBtnNodes["GOChargeIconGrp"].GameObject.SetActive(false);
			this.pvpBtnNodes["GOPvPClearingTimeGrp"].GameObject.SetActive(false);
			break;
		case MainPanel.PVP_STAT.CHARGING:
			this.pvpBtnNodes["GOPvPStartGrp"].GameObject.SetActive(false);
			this.pvpBtnNodes["GOChargeIconGrp"].GameObject.SetActive(true);
			this.pvpBtnNodes["GOSearchIconGrp"].GameObject.SetActive(false);
			this.pvpBtnNodes["GOPvPClearingTimeGrp"].GameObject.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// Called once per second from CRMainPaenlSecWorking.
	/// </summary>
	private void SetPvPTimer()
	{
		this.SetPvPTicketTimeCounter();
	}

	/// <summary>
	/// True during the closing minutes of the hour before PvP_StartTime, in local time.
	/// </summary>
	private bool IsPvPClearingTime()
	{
		DateTime dateTime = Global.Utils.ToLocalTime();
		int num = (int)Singleton<TableConst>.Instance.PvP_StartTime;
		// The window's start minute is 60 minus PvP_Time_Delay times 2 divided by 60, in integer
		// math. A delay of 300 gives minute 50. With a start time of 0, treated as 24, the window
		// is then 23:50 to 23:59:59.
		int num2 = 60 - (int)Singleton<TableConst>.Instance.PvP_Time_Delay * 2 / 60;
		if (num == 0)
		{
			num = 24;
		}
		bool flag = dateTime.Hour == num - 1 && dateTime.Minute >= num2;
		bool flag2 = dateTime.Hour == num - 1 && dateTime.Minute <= 59 && dateTime.Second <= 59;
		return flag && flag2;
	}

	private void SetPvPTicketTimeCounter()
	{
		// Runs every second. The state is recomputed first, so the timer label matches the current
		// state.
		int remain = (int)Global.Data.User.PvPTicket.Remain;
		this.SetPvPBtnStats();
		// pvpBtnNodes stays null until the group has been shown once, so there is nothing to
		// update before then.
		if (this.pvpBtnNodes == null)
		{
			return;
		}
		if (this.pvpStat == MainPanel.PVP_STAT.WATING)
		{
			// While waiting, a positive remaining time shows a countdown. Otherwise the label
			// shows the UI_ETC_067 text wrapped in an NGUI color tag.
			if (remain > 0)
			{
				this.pvpBtnNodes["LBPvPTicketTimer"].Label.text = Global.Manager.UI.Util.ConvetSecToTimeString(Global.Data.User.PvPTicket.Remain, 2);
			}
			else
			{
				this.pvpBtnNodes["LBPvPTicketTimer"].Label.text = "[FFC300FF]" + Singleton<Table.Manager>.Inst.Data.pUIText.Items["UI_ETC_067"].Text + "[-]";
			}
		}
		else if (this.pvpStat == MainPanel.PVP_STAT.CHARGING)
		{
			// While charging, the charge timer shows the countdown to the next ticket.
			this.pvpBtnNodes["LBChargeTimer"].Label.text = Global.Manager.UI.Util.ConvetSecToTimeString(Global.Data.User.PvPTicket.Remain, 2);
		}
	}

	/// <summary>
	/// Ignored without a league, with no tickets, while a request is pending, or while the offline
	/// reward panel is open.
	/// </summary>
	public void ClickPvPStartBtn(GameObject go)
	{
		if (Global.Data.User.PvP == null || Global.Data.User.PvP.league == 0)
		{
			return;
		}
		if (Global.Data.User.PvPTicket.Count < 1)
		{
			return;
		}
		if (this.isPvPGetNextData)
		{
			return;
		}
		if (Global.Manager.UI.Panel.IsActive(UI_PANEL.OFFLINE_REWARD_PANEL))
		{
			return;
		}
		// Set before the request and cleared in the callback before the error check, so a failed
		// request allows a new tap. Success moves the state to SEARCH.
		this.isPvPGetNextData = true;
		Global.Data.User.PvPGetNext(delegate(Exception ex, AckBase pAck)
		{
			this.isPvPGetNextData = false;
			if (ex != null)
			{
				return;
			}
			this.pvpStat = MainPanel.PVP_STAT.SEARCH;
			this.SetPvPBtnStats();
		});
	}

	/// <summary>
	/// Drops the fetched opponent and goes back to the ready state.
	/// </summary>
	private void ClickPvPCancelBtn(GameObject go)
	{
		Global.Data.User.pvpNext = null;
		this.pvpStat = MainPanel.PVP_STAT.WATING;
		this.SetPvPBtnStats();
	}

	private void ClickPvPTicketBuyBtn(GameObject go)
	{
		Global.Manager.UI.Panel.ShowPanel(UI_PANEL.PVP_TICKET_BUY_PANEL, null);
	}

	/// <summary>
	/// Dequeues and runs at most one job. An empty queue or a running job makes it return at once.
	/// </summary>
	private void ActionJob()
	{
		if (this.isJobing)
		{
			return;
		}
		if (this.jobs.Count < 1)
		{
			return;
		}
		this.isJobing = true;
		MainPanel.LevelUpJob levelUpJob = this.jobs.Dequeue();
		levelUpJob.LevelUp();
		this.isJobing = false;
	}

	/// <summary>
	/// Rebuilds the roster in SortedPC order, reusing existing buttons. Every known button is
	/// hidden first, so a unit that is no longer in the sort order stays hidden.
	/// </summary>
	public void SetCharInfoBtnGrp()
	{
		if (this.unitBtns == null)
		{
			this.unitBtns = new Dictionary<int, GameObject>();
		}
		else
		{
			foreach (KeyValuePair<int, GameObject> current in this.unitBtns)
			{
				current.Value.SetActive(false);
			}
		}
		int i = 0;
		int count = Global.Manager.UI.Data.SortedPC.Count;
		while (i < count)
		{
			int num = Global.Manager.UI.Data.SortedPC[i];
			App.Data.PC pC = Global.Data.User.PC[num];
			GameObject gameObject = this.AllocateCharInfoBtn("UI/Character/PCItem", pC);
			// The sibling index follows the sort position, so the grid lays the buttons out in
			// that order.
			gameObject.transform.SetSiblingIndex(i);
			i++;
		}
		App.Data.Helper helper = Global.Data.User.Helper;
		if (helper != null)
		{
			// The helper button goes last. Its skill button's clicks go to EventController, which
			// picks the action from that button's name.
			this.helperGo = this.AllocateCharInfoBtn("UI/Character/HelperItem", helper);
			this.helperGo.transform.SetAsLastSibling();
			UIEventListener.Get(this.helperGo.GetComponent<HelperItem>().skillBtn).onClick = new UIEventListener.VoidDelegate(this.EventController);
		}
		this.charInfoBtnGrp.GetComponent<UIGrid>().Reposition();
	}

	private GameObject AllocateCharInfoBtn(string path, App.Data.PC unit)
	{
		// An existing button is re-parented under charInfoBtnGrp, re-initialized and shown, and
		// keeps its LevelUpJob.
		if (this.unitBtns.ContainsKey(unit.Idx))
		{
			Global.Manager.UI.Util.SetChild(this.charInfoBtnGrp, this.unitBtns[unit.Idx], -1);
			this.unitBtns[unit.Idx].GetComponent<BaseCharItem>().Init(unit.Idx);
			this.unitBtns[unit.Idx].SetActive(true);
			return this.unitBtns[unit.Idx];
		}
		// A new button is named after the unit Idx, registered, given a LevelUpJob bound to the
		// shared queue, and flagged so that Update sends it the auto state.
		GameObject gameObject = Global.Manager.Resource.LoadUiResource(path, true);
		GameObject gameObject2 = Global.Manager.UI.Util.SetChild(this.charInfoBtnGrp, gameObject, -1);
		gameObject2.name = unit.Idx.ToString();
		gameObject2.GetComponent<BaseCharItem>().Init(unit.Idx);
		this.unitBtns.Add(unit.Idx, gameObject2);
		MainPanel.LevelUpJob levelUpJob = gameObject2.AddComponent<MainPanel.LevelUpJob>();
		this.btnIcons.Add(gameObject2);
		levelUpJob.Init(unit.Idx, gameObject2, this.jobs);
		this.isCharChanged = true;
		// A tap enqueues one level-up. Press and release toggle the held state, which enqueues
		// repeatedly.
		UIEventListener.Get(gameObject2).onClick = new UIEventListener.VoidDelegate(levelUpJob.LvlUpBtnClick);
		UIEventListener.Get(gameObject2).onPress = new UIEventListener.BoolDelegate(levelUpJob.LvlUpBtnPress);
		this.unitBtns[unit.Idx].SetActive(true);
		return this.unitBtns[unit.Idx];
	}

	/// <summary>
	/// Forwards the helper's progress to its button when a helper button exists.
	/// </summary>
	public void HelperProcess(float process, float CoolTime, bool isReward)
	{
		if (this.helperGo != null)
		{
			this.helperGo.GetComponent<HelperItem>().ProcessBar(process, CoolTime, isReward);
		}
	}

	public void SetRefrashCharBtn(int charIdx)
	{
		if (this.unitBtns.ContainsKey(charIdx))
		{
			this.unitBtns[charIdx].GetComponent<BaseCharItem>().Init(charIdx);
		}
	}

	/// <summary>
	/// Helper buttons get a full re-init on level-up; other buttons only refresh their level text.
	/// Global.Manager.UI.Data.Unit must contain charIdx whenever a button exists for it.
	/// </summary>
	public void SetBtnLevelUp(int charIdx)
	{
		if (this.unitBtns.ContainsKey(charIdx))
		{
			if (Global.Manager.UI.Data.Unit[charIdx].isHelper)
			{
				this.unitBtns[charIdx].GetComponent<BaseCharItem>().Init(charIdx);
			}
			else
			{
				this.unitBtns[charIdx].GetComponent<BaseCharItem>().SetLevelText();
			}
		}
	}

	/// <summary>
	/// Same split as SetBtnLevelUp, applied to grade changes.
	/// </summary>
	public void SetBtnGradeUp(int charIdx)
	{
		if (this.unitBtns.ContainsKey(charIdx))
		{
			if (Global.Manager.UI.Data.Unit[charIdx].isHelper)
			{
				this.unitBtns[charIdx].GetComponent<BaseCharItem>().Init(charIdx);
			}
			else
			{
				this.unitBtns[charIdx].GetComponent<BaseCharItem>().SetGradeText();
			}
		}
	}

	public void IsAbleCharacterLevelUp()
	{
		foreach (KeyValuePair<int, GameObject> current in this.unitBtns)
		{
			current.Value.GetComponent<BaseCharItem>().IsAbleLevelUp();
		}
	}

	/// <summary>
	/// Opens the info panel on the CHAR tab. While the tutorial named by TUTORIAL_STAGE_PAUSE is
	/// not done, the scenario also pauses.
	/// </summary>
	private void CharInfoPanelBtnClick()
	{
		Global.Manager.UI.Panel.ShowPanel(UI_PANEL.GAME_INFO_PANEL, new object[]
		{
			CHAR_INFO_PANEL_TYPE.CHAR
		});
		if (!Global.Manager.UI.Panel.IsDoneTutorial((int)Singleton<Table.Manager>.Inst.Data.pCONST.Items["TUTORIAL_STAGE_PAUSE"].Value))
		{
			Global.Manager.Battle.Scenario.Pause();
		}
		int progressTutorialIndex = Global.Manager.UI.Panel.GetProgressTutorialIndex();
		// At tutorial 7, the grade-up marker hides, the tutorial scene advances, and the button's
		// depth sorting is reset.
		if (progressTutorialIndex == 7)
		{
			this.charPanelBtn.transform.Find("Icon").transform.Find("TutorialGradeUp").gameObject.SetActive(false);
			Global.Manager.UI.Panel.TutorialNextScene(2, true);
			Global.Manager.UI.Panel.ChangeTutorialDepthSorting(this.charPanelBtn, false, 2);
		}
	}

	private void ArmsInfoPanelBtnClick()
	{
		Global.Manager.UI.Panel.ShowPanel(UI_PANEL.GAME_INFO_PANEL, new object[]
		{
			CHAR_INFO_PANEL_TYPE.WEAPON
		});
		if (!Global.Manager.UI.Panel.IsDoneTutorial((int)Singleton<Table.Manager>.Inst.Data.pCONST.Items["TUTORIAL_STAGE_PAUSE"].Value))
		{
			Global.Manager.Battle.Scenario.Pause();
		}
		int progressTutorialIndex = Global.Manager.UI.Panel.GetProgressTutorialIndex();
		switch (progressTutorialIndex)
		{
		// Tutorials 4 and 5 hide the weapon marker, call TutorialNextScene with 3 or 2, and reset
		// the depth. Tutorial 15 advances without a depth change.
		case 4:
			this.armsPanelBtn.transform.Find("Icon").transform.Find("TutorialWeapon").gameObject.SetActive(false);
			Global.Manager.UI.Panel.TutorialNextScene(3, true);
			Global.Manager.UI.Panel.ChangeTutorialDepthSorting(this.armsPanelBtn, false, 2);
			break;
		case 5:
			this.armsPanelBtn.transform.Find("Icon").transform.Find("TutorialWeapon").gameObject.SetActive(false);
			Global.Manager.UI.Panel.TutorialNextScene(2, true);
			Global.Manager.UI.Panel.ChangeTutorialDepthSorting(this.armsPanelBtn, false, 2);
			break;
		case 15:
			this.armsPanelBtn.transform.Find("Icon").transform.Find("TutorialWeapon").gameObject.SetActive(false);
			Global.Manager.UI.Panel.TutorialNextScene(2, true);
			break;
		}
	}

	private void DungeonInfoBtnClick()
	{
		// Tapping clears the dungeon alarm before requesting dungeon info. The panel opens later,
		// in AckDungeonInfo.
		if (this.bConfirmDgNoti)
		{
			this.bConfirmDgNoti = false;
			this.SetDgNotiAlarm(false);
		}
		Singleton<ApiTrans>.Inst.Push(new DungeonInfo.Req(), new OnNetRecv(this.AckDungeonInfo));
	}

	private void GuildBtnClick()
	{
		// No guild means a Guild of 0 or an empty GuildUUID. Members go straight to the guild
		// panel.
		if (Global.Data.User.Guild == 0L || Global.Data.User.GuildUUID == string.Empty)
		{
			// The confirm panel gets two callbacks. The first opens guild creation only if guild
			// controller row 3 is non-zero; the second searches for guilds only if row 4 is
			// non-zero.
			System.Action go_ok = new System.Action(() =>
			{
				if (Singleton<Table.Manager>.Inst.Data.pGuild_Controller.Items[3].Controller != 0)
				{
					Global.Manager.UI.Panel.ShowPanel(UI_PANEL.NEW_GUILD_CREATE_PANEL, new object[]
					{
						NewGuildCreatePanel.PANEL_TYPE.CREATE
					});
				}
			});
			System.Action go_no = new System.Action(() =>
			{
				if (Singleton<Table.Manager>.Inst.Data.pGuild_Controller.Items[4].Controller != 0)
				{
					Global.Data.Guild.FindFirst(string.Empty, new App.Data.Guild.OnRecv(this.RecvGuildFind));
				}
			});
			Global.Manager.UI.Panel.ShowPanel(UI_PANEL.NEW_GUILD_CONFIRM_PANEL, new object[]
			{
				"UI_PVP_013",
				go_ok,
				go_no
			});
			NewGuildConfirmPanel newGuildConfirmPanel = (NewGuildConfirmPanel)Global.Manager.UI.Panel.Control[UI_PANEL.NEW_GUILD_CONFIRM_PANEL];
		}
		else
		{
			Global.Manager.UI.Panel.ShowPanel(UI_PANEL.NEW_GUILD_PANEL, new object[]
			{
				0
			});
		}
	}

	private void RecvGuildFind(Exception error, AckBase pAck = null)
	{
		try
		{
			// Errors are rethrown so that both failure sources reach the same popup, which uses
			// the exception message as a UI text key.
			if (error != null)
			{
				throw error;
			}
			Global.Manager.UI.Panel.ShowPanel(UI_PANEL.NEW_GUILD_JOIN_PANEL, null);
		}
		catch (Exception ex)
		{
			Global.Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL, new object[]
			{
				Global.Manager.UI.Util.UIText("UI_ETC_140"),
				Global.Manager.UI.Util.UIText(ex.Message)
			});
		}
	}

	private void ShopInfoBtnClick()
	{
		// Opens the shop with arguments 6 and 9999, then lets the tutorial steps react.
		if (Global.Info.hotDealAlarmActive)
		{
			Global.Manager.UI.Panel.ShowPanel(UI_PANEL.SHOP_PANEL, new object[]
			{
				6,
				9999
			});
			this.ClickTutorialShopPanel();
			return;
		}
		Global.Manager.UI.Panel.ShowPanel(UI_PANEL.SHOP_PANEL, new object[]
		{
			6,
			9999
		});
		this.ClickTutorialShopPanel();
	}

	private void PreSetCameraClick()
	{
		MainCamera.Instance.ChangeCamera();
		// bIsTutorial is shared with the return button tutorial, and either click clears it.
		if (this.bIsTutorial)
		{
			this.bIsTutorial = false;
			this.presetcameraPanelBtn.transform.Find("TutorialCamera").gameObject.SetActive(false);
			Global.Manager.UI.Panel.ClearTutorial(13);
		}
	}

	private void RetrunBtnClick()
	{
		Global.Manager.UI.Panel.ShowPanel(UI_PANEL.RETRUN_PANEL, null);
		// Opens the return panel, then finishes the return button tutorial step if one is
		// attached.
		if (this.bIsTutorial)
		{
			this.bIsTutorial = false;
			this.returnBtn.transform.Find("GOTutorial").gameObject.SetActive(false);
			Global.Manager.UI.Panel.TutorialNextScene(3, true);
			Global.Manager.UI.Panel.ChangeTutorialDepthSorting(this.returnBtn, false, 2);
		}
	}

	private void HellperSkillBtnClick(int nIndex)
	{
		// 1 starts rage mode and 3 starts heal mode; 2 does nothing.
		switch (nIndex)
		{
		case 1:
			Global.Manager.Battle.Now.NewBeginRageMode();
			break;
		case 2:
			break;
		case 3:
			Global.Manager.Battle.Now.NewBeginHealMode();
			break;
		}
	}

	/// <summary>
	/// Dispatches on the GameObject name, so renaming a button in the prefab silently stops its
	/// handler. Unknown names do nothing. The click sound plays first when the object has
	/// EFUISoundPlay.
	/// </summary>
	private void EventController(GameObject go)
	{
		EFUISoundPlay component = go.GetComponent<EFUISoundPlay>();
		if (component != null)
		{
			component.OnApply();
		}
		string name = go.name;
		switch (name)
		{
		case "GameSpd":
			this.GameSpeendBtnClick();
			return;
		case "RunSpd":
			this.GameRunBtnClick();
			return;
		case "CharInfoBtn":
			this.CharInfoPanelBtnClick();
			return;
		case "ArmsInfoBtn":
			this.ArmsInfoPanelBtnClick();
			return;
		case "DungeonInfoBtn":
			this.DungeonInfoBtnClick();
			return;
		case "GuildBtn":
			this.GuildBtnClick();
			return;
		case "ShopInfoBtn":
			this.ShopInfoBtnClick();
			return;
		case "ReturnBtn":
			this.RetrunBtnClick();
			return;
		case "PreSetCamera":
			this.PreSetCameraClick();
			return;
		case "AutuLevelUpBtn":
			this.AutoLvUpBtnClick();
			return;
		case "TwichLiveBtn":
			this.LiveBtnClick();
			return;
		case "SuddenSaleBtn":
			this.SuddenSaleBtnClick();
			return;
		case "SkillBtnFirst":
			this.HellperSkillBtnClick(1);
			return;
		case "SkillBtnSecond":
			this.HellperSkillBtnClick(2);
			return;
		case "SkillBtnThird":
			this.HellperSkillBtnClick(3);
			return;
		default:
			return;
		}
	}

	private void SetEvent()
	{
		// Most buttons share EventController. Screen drag and the tutorial widgets get their own
		// handlers. Each assignment replaces any earlier handler instead of adding to it.
		UIEventListener.Get(this.speedBtnObj).onClick = new UIEventListener.VoidDelegate(this.EventController);
		UIEventListener.Get(this.runBuffObj).onClick = new UIEventListener.VoidDelegate(this.EventController);
		UIEventListener.Get(this.shopInfoPanelBtn).onClick = new UIEventListener.VoidDelegate(this.EventController);
		UIEventListener.Get(this.returnBtn).onClick = new UIEventListener.VoidDelegate(this.EventController);
		UIEventListener.Get(this.presetcameraPanelBtn).onClick = new UIEventListener.VoidDelegate(this.EventController);
		UIEventListener.Get(this.autoLvUpBtn).onClick = new UIEventListener.VoidDelegate(this.EventController);
		UIEventListener.Get(this.liveBtn).onClick = new UIEventListener.VoidDelegate(this.EventController);
		UIEventListener.Get(this.suddenSaleBtn).onClick = new UIEventListener.VoidDelegate(this.EventController);
		UIEventListener.Get(this.charPanelBtn).onClick = new UIEventListener.VoidDelegate(this.EventController);
		UIEventListener.Get(this.armsPanelBtn).onClick = new UIEventListener.VoidDelegate(this.EventController);
		UIEventListener.Get(this.dongeonPanelBtn).onClick = new UIEventListener.VoidDelegate(this.EventController);
		UIEventListener.Get(this.guildBtn).onClick = new UIEventListener.VoidDelegate(this.EventController);
		UIEventListener.Get(this.screenObj).onDrag = new UIEventListener.VectorDelegate(this.OnDragScreen);
		UIEventListener.Get(this.screenObj).onDragEnd = new UIEventListener.VoidDelegate(this.OnDragEndScreen);
		UIEventListener.Get(this.tutorialIconBtn).onClick = new UIEventListener.VoidDelegate(this.ClickTutorialBasicInfo);
		UIEventListener.Get(this.tutorialRewardGrp.transform.Find("Reward").gameObject).onClick = new UIEventListener.VoidDelegate(this.ClickTutorialReward);
		UIEventListener.Get(this.tutorialRewardGrp.transform.Find("RewardInfo").gameObject).onClick = new UIEventListener.VoidDelegate(this.ClickTutorialRewardInfo);
	}

	private void RemoveEvent()
	{
		// Clears the click handlers on these buttons by assigning null.
		UIEventListener.Get(this.speedBtnObj).onClick = null;
		UIEventListener.Get(this.shopInfoPanelBtn).onClick = null;
		UIEventListener.Get(this.returnBtn).onClick = null;
		UIEventListener.Get(this.presetcameraPanelBtn).onClick = null;
		UIEventListener.Get(this.charPanelBtn).onClick = null;
		UIEventListener.Get(this.armsPanelBtn).onClick = null;
		UIEventListener.Get(this.dongeonPanelBtn).onClick = null;
	}

	public void SetWeaponAlarm()
	{
		// The alarm object is looked up once and cached. Below Transcendence_Need_Lv, the alarm
		// hides.
		if (this.weaponAlarm == null)
		{
			this.weaponAlarm = this.armsPanelBtn.transform.Find("AlarmGrp").gameObject;
		}
		int partyLv = Global.Data.User.PartyLv;
		int num = (int)Singleton<TableConst>.Instance.Transcendence_Need_Lv;
		if (partyLv < num)
		{
			this.weaponAlarm.SetActive(false);
			return;
		}
		DateTime globalTime = Global.Utils.GlobalTime;
		// Transcendence.date is a count of seconds since 1970. A date on the same calendar day as
		// GlobalTime clears the day-based alarm.
		DateTime t = new DateTime(1970, 1, 1).AddSeconds((double)Global.Data.User.Transcendence.date);
		if (globalTime.Year == t.Year && globalTime.Month == t.Month && globalTime.Day == t.Day)
		{
			this.transWeaponAlarmState = false;
		}
		else
		{
			// Otherwise the alarm latches once, and later calls return early while it stays
			// latched.
			if (this.transWeaponAlarmState)
			{
				return;
			}
			this.transWeaponAlarmState = true;
		}
		this.CheckFinalWeaponAlarm();
	}

	private void CheckFinalWeaponAlarm()
	{
		this.bResultActive = false;
		// The alarm shows when either the day-based state or the panel manager's WeaponAlarmFlags
		// is set.
		if (this.transWeaponAlarmState || Global.Manager.UI.Panel.WeaponAlarmFlags)
		{
			this.bResultActive = true;
		}
		this.weaponAlarm.SetActive(this.bResultActive);
	}

	public void SetHotDealAlarm()
	{
		if (this.hotDealAlarm == null)
		{
			this.hotDealAlarm = this.shopInfoPanelBtn.transform.Find("AlarmGrp").gameObject;
		}
		App.Net.HotDeal hotDeal = Global.Data.User.HotDeal;
		// The last hot deal TTL seen is kept in PlayerPrefs, so a changed TTL replays the alarm
		// tween, even after a restart.
		if (hotDeal.TTL != this.GetHotDealTTL())
		{
			this.SaveHotDealTTL(hotDeal.TTL);
			this.currentHotDealAlarmState = true;
			UITweener component = this.hotDealAlarm.GetComponent<UITweener>();
			component.ResetToBeginning();
			component.PlayForward();
			Global.Info.hotDealAlarmActive = true;
		}
		else
		{
			// Global.Info.hotDealAlarmActive keeps an alarm that is already shown from being
			// reconsidered.
			if (Global.Info.hotDealAlarmActive)
			{
				return;
			}
			// A positive TTL that is already below the current seconds value shows the alarm once.
			// Any other TTL hides it.
			if (hotDeal.TTL > 0L && hotDeal.TTL - Global.Utils.Secs() < 0L)
			{
				if (this.currentHotDealAlarmState)
				{
					return;
				}
				this.currentHotDealAlarmState = true;
				UITweener component2 = this.hotDealAlarm.GetComponent<UITweener>();
				component2.ResetToBeginning();
				component2.PlayForward();
				Global.Info.hotDealAlarmActive = true;
			}
			else
			{
				this.currentHotDealAlarmState = false;
				this.hotDealAlarm.SetActive(false);
			}
		}
	}

	private void SaveHotDealTTL(long ttl)
	{
		PlayerPrefs.SetString("HotDealTTL", ttl.ToString());
	}

	/// <summary>
	/// A missing or unparsable value reads as 0, so on first use any non-zero TTL counts as new.
	/// </summary>
	private long GetHotDealTTL()
	{
		string @string = PlayerPrefs.GetString("HotDealTTL");
		long value = 0L;
		long.TryParse(@string, out value);
		return value;
	}

	public void LoadRaidPanel(string result, string reply)
	{
		// "success" decodes the raid info, stores it and passes it on. "__raid_closed" opens the
		// raid panel without data. Any other result becomes a popup that uses it as a text key.
		if (result == "success")
		{
			RaidBossInfo.Ack ack = NJson.Decode<RaidBossInfo.Ack>(reply);
			Global.Data.User.RaidInfo = ack;
			Global.Manager.UI.Panel.ShowPanel(UI_PANEL.RAID_PANEL, new object[]
			{
				ack
			});
		}
		else if (result == "__raid_closed")
		{
			Global.Manager.UI.Panel.ShowPanel(UI_PANEL.RAID_PANEL, null);
		}
		else
		{
			Global.Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL, new object[]
			{
				Global.Manager.UI.Util.UIText("UI_ETC_140"),
				Global.Manager.UI.Util.UIText(result)
			});
		}
	}

	protected override void SetScreenResolution(GameObject AnchorPivotObject)
	{
		// When Global.IsIPhoneX is true, the side and bottom anchors are inset. Each call shifts
		// the PvP tween's target left by the offset again.
		if (Global.IsIPhoneX())
		{
			UIWidget component = AnchorPivotObject.GetComponent<UIWidget>();
			component.leftAnchor.absolute = (int)Global.IPhoneXOffset;
			component.rightAnchor.absolute = -(int)Global.IPhoneXOffset;
			UIWidget component2 = this.botAnchorPivotObject.GetComponent<UIWidget>();
			component2.bottomAnchor.absolute = (int)Global.IPhoneXBotOffset;
			TweenPosition component3 = this.pvpBtnGrp.GetComponent<TweenPosition>();
			if (component3)
			{
				component3.to -= new Vector3(Global.IPhoneXOffset, 0f);
			}
		}
	}

	private void SetScreenDragData()
	{
		if (this.panWithMouseForScreen == null)
		{
			this.panWithMouseForScreen = this.screenObj.GetComponent<PanWithMouseForScreen>();
		}
		// The drag collider is sized to the whole window, so a drag anywhere reaches
		// PanWithMouseForScreen.
		BoxCollider component = this.screenObj.GetComponent<BoxCollider>();
		Vector2 windowSize = base.GetComponent<UIPanel>().GetWindowSize();
		component.size = new Vector3(windowSize.x, windowSize.y, 0f);
	}

	private void OnDragScreen(GameObject go, Vector2 delta)
	{
		this.panWithMouseForScreen.OnDrag(delta);
	}

	private void OnDragEndScreen(GameObject go)
	{
		this.panWithMouseForScreen.OnDragEnd();
	}

	public void SetTutorialIndex(int nTutorialIndex, int nSceneIndex)
	{
		Table.Sheet.Tutorial_New.Item item = Singleton<Table.Manager>.Inst.GenData.TutorialInfoList.Find(nTutorialIndex);
		// An unknown tutorial index hides all tutorial UI.
		if (item == null)
		{
			this.ShowTutorialInfo(false, false);
			return;
		}
		this.SetTutorialInfo(item);
		bool bShowTutorial = item.Iconview == 1;
		bool bIsSetting = false;
		// Depth is raised only when the tutorial is not waiting for a reward. Tutorials 1 and 3
		// always qualify, tutorials 2, 5 and 7 up to scene 1, and tutorials 4 and 6 up to scene 2.
		if (!Global.Manager.UI.Panel.IsTutorialCheckRewardWait(nTutorialIndex))
		{
			switch (nTutorialIndex)
			{
			case 1:
			case 3:
				bIsSetting = true;
				break;
			case 2:
				if (nSceneIndex <= 1)
				{
					bIsSetting = true;
				}
				break;
			case 4:
				if (nSceneIndex <= 2)
				{
					bIsSetting = true;
				}
				break;
			case 5:
				if (nSceneIndex <= 1)
				{
					bIsSetting = true;
				}
				break;
			case 6:
				if (nSceneIndex <= 2)
				{
					bIsSetting = true;
				}
				break;
			case 7:
				if (nSceneIndex <= 1)
				{
					bIsSetting = true;
				}
				break;
			}
		}
		// Scene 1 opens the info box and updates the reward markers. Later scenes keep the info
		// box's current open or closed state.
		if (nSceneIndex == 1)
		{
			this.bIsShowTutorialInfo = true;
			this.RewardClickCheck(nTutorialIndex);
		}
		this.SetTutorialInfoDepth(bIsSetting);
		this.ShowTutorialInfo(bShowTutorial, this.bIsShowTutorialInfo);
	}

	public void SetTutorialInfoDepth(bool bIsSetting)
	{
		// With bIsSetting, the text group and the icon go to Tutorial_DepthSortingOrder_Value plus
		// one. Otherwise they go back to 5.
		if (bIsSetting)
		{
			Global.Manager.UI.Panel.ChangeTutorialDepthSorting(this.tutorialInfoGrp.transform.Find("TutorialTextGrp").gameObject, true, (int)Singleton<Table.Manager>.Inst.Data.pCONST.Items["Tutorial_DepthSortingOrder_Value"].Value + 1);
			Global.Manager.UI.Panel.ChangeTutorialDepthSorting(this.tutorialIconBtn, true, (int)Singleton<Table.Manager>.Inst.Data.pCONST.Items["Tutorial_DepthSortingOrder_Value"].Value + 1);
		}
		else
		{
			Global.Manager.UI.Panel.ChangeTutorialDepthSorting(this.tutorialInfoGrp.transform.Find("TutorialTextGrp").gameObject, false, 5);
			Global.Manager.UI.Panel.ChangeTutorialDepthSorting(this.tutorialIconBtn, false, 5);
		}
	}

	private void SetTutorialInfo(Table.Sheet.Tutorial_New.Item pItem)
	{
		this.tutorialInfoGrp.transform.Find("TutorialTextGrp").transform.Find("TutorialTitle").transform.GetComponent<UILabel>().text = pItem.Name;
		UILabel component = this.tutorialInfoGrp.transform.Find("TutorialTextGrp").transform.Find("TutoriaDec").transform.GetComponent<UILabel>();
		component.text = pItem.Minititle_dec;
		int fontSize = component.fontSize;
		// Extra lines are the label height divided by the font size, minus one. A 60-tall label at
		// font size 20 is 3 lines, so the reward group drops 40 below its baseline and the
		// background grows by 40.
		int num = component.height / fontSize;
		if (num != 0)
		{
			num--;
		}
		Vector3 localPosition = this.tutorialRewardGrp.transform.localPosition;
		localPosition.y = this.fTutorialRewardGrpY - (float)(num * fontSize);
		this.tutorialRewardGrp.transform.localPosition = localPosition;
		this.tutorialInfoBG.GetComponent<UISprite>().height = (int)(this.fTutorialInfoBGHeight + (float)(num * fontSize));
	}

	private void ShowTutorialInfo(bool bShowTutorial, bool bInfo)
	{
		// With the tutorial hidden, all three groups hide whatever bInfo is.
		if (!bShowTutorial)
		{
			this.tutorialIconBtn.SetActive(false);
			this.tutorialInfoGrp.SetActive(false);
			this.tutorialRewardGrp.SetActive(false);
		}
		else
		{
			this.tutorialIconBtn.SetActive(bShowTutorial);
			this.tutorialInfoGrp.SetActive(bInfo);
			this.tutorialRewardGrp.SetActive(bInfo);
		}
		// The arrows follow bInfo even when everything else is hidden.
		this.tutorialArrowRight.SetActive(!bInfo);
		this.tutorialArrowLeft.SetActive(bInfo);
	}

	/// <summary>
	/// The reward-click marker goes on the reward group while the info box is open, and on the icon
	/// while it is closed. Both hide when no reward is waiting or the icon is not shown.
	/// </summary>
	public void RewardClickCheck(int nTutorialIndex)
	{
		bool flag = Global.Manager.UI.Panel.IsTutorialCheckRewardWait(nTutorialIndex);
		Table.Sheet.Tutorial_New.Item item = Singleton<Table.Manager>.Inst.GenData.TutorialInfoList.Find(nTutorialIndex);
		bool bIconView = item.Iconview == 1;
		if (flag && bIconView)
		{
			if (this.bIsShowTutorialInfo)
			{
				this.tutorialRewardGrp.transform.Find("Reward").transform.Find("RewardClick").gameObject.SetActive(true);
				this.tutorialIconBtn.transform.Find("RewardClick").gameObject.SetActive(false);
			}
			else
			{
				this.tutorialRewardGrp.transform.Find("Reward").transform.Find("RewardClick").gameObject.SetActive(false);
				this.tutorialIconBtn.transform.Find("RewardClick").gameObject.SetActive(true);
			}
		}
		else
		{
			this.tutorialRewardGrp.transform.Find("Reward").transform.Find("RewardClick").gameObject.SetActive(false);
			this.tutorialIconBtn.transform.Find("RewardClick").gameObject.SetActive(false);
		}
	}

	private void ClickTutorialBasicInfo(GameObject go)
	{
		int progressTutorialIndex = Global.Manager.UI.Panel.GetProgressTutorialIndex();
		// Toggles the info box and moves the reward marker to match.
		this.bIsShowTutorialInfo = !this.bIsShowTutorialInfo;
		this.ShowTutorialInfo(true, this.bIsShowTutorialInfo);
		this.RewardClickCheck(progressTutorialIndex);
	}

	private void ClickTutorialReward(GameObject go)
	{
		int progressTutorialIndex = Global.Manager.UI.Panel.GetProgressTutorialIndex();
		this.TutorialRewardReq(progressTutorialIndex);
	}

	public void TutorialRewardReq(int nTutorialindex)
	{
		// Sends a request only while the tutorial is waiting for its reward, using a synchronous
		// push.
		if (Global.Manager.UI.Panel.IsTutorialCheckRewardWait(nTutorialindex))
		{
			TutorialStepReward.Req req = new TutorialStepReward.Req();
			req.tutorialID = nTutorialindex;
			Singleton<ApiTrans>.Inst.PushSync(req, new OnNetRecv(this.AckTutorialStepReward));
		}
	}

	protected void AckTutorialStepReward(string result, string reply, ReqBase req)
	{
		try
		{
			if (result == "success")
			{
				Singleton<ApiTrans>.Inst.IfErrorThrowException(result);
				TutorialStepReward.Ack ack = NJson.Decode<TutorialStepReward.Ack>(reply);
				Global.Box.Arms.ApplyRewardList(ack.rewardList);
				Global.GLog_TutorialReward(ack.tutorial.idx, ack.rewardList, Global.Data.User.Stage);
				// State 2 marks the tutorial done, closes the info box, refreshes the markers and
				// shows the reward panel.
				if (ack.tutorial.state == 2)
				{
					Global.Manager.UI.Panel.AddDoneTutorial(ack.tutorial.idx);
					this.bIsShowTutorialInfo = false;
					this.RewardClickCheck(ack.tutorial.idx);
					Global.Manager.UI.Panel.RefreshTutorialInfo();
					Global.Manager.UI.Panel.ShowPanel(UI_PANEL.TUTORIAL_REWARD_PANEL, new object[]
					{
						ack.tutorial.idx
					});
					// The next unfinished tutorial decides whether the icon stays visible. If
					// there is none, all tutorial UI hides.
					int index = Global.Manager.UI.Panel.FindNotDoneTutorial();
					Table.Sheet.Tutorial_New.Item item = Singleton<Table.Manager>.Inst.GenData.TutorialInfoList.Find(index);
					if (item == null)
					{
						this.ShowTutorialInfo(false, false);
					}
					else
					{
						bool bShowTutorial = item.Iconview == 1;
						this.ShowTutorialInfo(bShowTutorial, false);
						AssetPanel assetPanel = (AssetPanel)Global.Manager.UI.Panel.Control[UI_PANEL.ASSET_PANEL];
						assetPanel.SetAchiNotify();
					}
				}
			}
		}
		catch (Exception ex)
		{
			// Failures are logged and the tutorial state is left unchanged.
			AppLogger.OnException(ex, false);
		}
	}

	private void ClickTutorialRewardInfo(GameObject go)
	{
		Global.Manager.UI.Panel.ShowPanel(UI_PANEL.ACHI_PANEL, new object[]
		{
			ACHIPANEL_SHOW.TutorialInfo
		});
	}

	public void ClickTutorialShopPanel()
	{
		int progressTutorialIndex = Global.Manager.UI.Panel.GetProgressTutorialIndex();
		// Tutorial 2 hides the speed marker, advances and resets depth. Tutorial 10 hides the buy
		// marker and advances.
		switch (progressTutorialIndex)
		{
		case 2:
			this.shopInfoPanelBtn.transform.Find("TutorialShopSpeed").gameObject.gameObject.SetActive(false);
			Global.Manager.UI.Panel.TutorialNextScene(2, true);
			Global.Manager.UI.Panel.ChangeTutorialDepthSorting(this.shopInfoPanelBtn, false, 2);
			break;
		default:
			if (progressTutorialIndex == 10)
			{
				this.shopInfoPanelBtn.transform.Find("TutorialBuy").gameObject.gameObject.SetActive(false);
				Global.Manager.UI.Panel.TutorialNextScene(2, true);
			}
			break;
		}
	}

	/// <summary>
	/// Uses the same panel-size math as ReSize. With bIsWidth, the sprite keeps its own height.
	/// </summary>
	private void ConvertTutorialBackground(UISprite uISprite, bool bIsWidth = false)
	{
		UIPanel uIPanel = NGUITools.FindInParents<UIPanel>(base.gameObject);
		Vector3[] worldCorners = uIPanel.worldCorners;
		for (int i = 0; i < 4; i++)
		{
			Vector3 b = worldCorners[i];
			b = base.transform.InverseTransformPoint(b);
			worldCorners[i] = b;
		}
		int num = Convert.ToInt32(Mathf.Abs(worldCorners[0].x)) + Convert.ToInt32(Mathf.Abs(worldCorners[2].x)) + 5;
		int num2 = Convert.ToInt32(Mathf.Abs(worldCorners[0].y)) + Convert.ToInt32(Mathf.Abs(worldCorners[2].y)) + 5;
		if (uISprite != null)
		{
			if (bIsWidth)
			{
				uISprite.SetDimensions(num, uISprite.height);
			}
			else
			{
				uISprite.SetDimensions(num, num2);
			}
		}
	}

	public void AttachRebornTutorial(GameObject goAttach)
	{
		// bIsTutorial is set before the child lookup, so it stays set even when GOTutorial is
		// absent.
		this.bIsTutorial = true;
		Transform transform = this.returnBtn.transform.Find("GOTutorial");
		if (transform == null)
		{
			return;
		}
		transform.gameObject.SetActive(true);
		Global.Manager.UI.Util.SetChild(transform.gameObject, goAttach, -1);
		Global.Manager.UI.Panel.ChangeTutorialDepthSorting(this.returnBtn, true, 0);
	}

	public void AttachCharLevelUpTutorial(GameObject goAttach, int iTargetIndex, int iCount)
	{
		// Does nothing when there is no button for the target index. Otherwise the attaching is
		// handed to that button.
		if (!this.unitBtns.ContainsKey(iTargetIndex))
		{
			return;
		}
		this.unitBtns[iTargetIndex].GetComponent<BaseCharItem>().AttachCharItemTutorial(goAttach, iCount, iTargetIndex);
	}

	public void AttachWeaponEnterTutorial(GameObject goAttach)
	{
		// Attaches only while the container has fewer than two children, so repeated calls do not
		// stack copies. Depth is raised only at tutorial 4 or 5.
		if (this.armsPanelBtn.transform.Find("Icon").transform.Find("TutorialWeapon").transform.childCount < 2)
		{
			Global.Manager.UI.Util.SetChild(this.armsPanelBtn.transform.Find("Icon").transform.Find("TutorialWeapon").gameObject, goAttach, -1);
		}
		this.armsPanelBtn.transform.Find("Icon").transform.Find("TutorialWeapon").gameObject.SetActive(true);
		if (Global.Manager.UI.Panel.GetProgressTutorialIndex() == 4 || Global.Manager.UI.Panel.GetProgressTutorialIndex() == 5)
		{
			Global.Manager.UI.Panel.ChangeTutorialDepthSorting(this.armsPanelBtn, true, 0);
		}
	}

	public void AttachHelperFirstSkill(GameObject goAttach)
	{
		// Requires helperGo to exist before it is called.
		this.helperGo.GetComponent<HelperItem>().AttachHelperSkill(goAttach);
	}

	public void AttachGradeUpTutorial(GameObject goAttach)
	{
		Global.Manager.UI.Util.SetChild(this.charPanelBtn.transform.Find("Icon").transform.Find("TutorialGradeUp").gameObject, goAttach, -1);
		this.charPanelBtn.transform.Find("Icon").transform.Find("TutorialGradeUp").gameObject.SetActive(true);
		// Shows the grade-up marker and raises the character button above the tutorial overlay.
		Global.Manager.UI.Panel.ChangeTutorialDepthSorting(this.charPanelBtn, true, 0);
	}

	public void AttachDungeonEnter(GameObject goAttach)
	{
		this.dongeonPanelBtn.transform.Find("Icon").transform.Find("TutorialNormalDungeon").gameObject.SetActive(true);
		// Uses the same fewer-than-two-children guard as AttachWeaponEnterTutorial.
		if (this.dongeonPanelBtn.transform.Find("Icon").transform.Find("TutorialNormalDungeon").transform.childCount < 2)
		{
			Global.Manager.UI.Util.SetChild(this.dongeonPanelBtn.transform.Find("Icon").transform.Find("TutorialNormalDungeon").gameObject, goAttach, -1);
		}
	}

	public void AttachShopSpeed(GameObject goAttach)
	{
		Global.Manager.UI.Util.SetChild(this.shopInfoPanelBtn.transform.Find("TutorialShopSpeed").gameObject, goAttach, -1);
		this.shopInfoPanelBtn.transform.Find("TutorialShopSpeed").gameObject.gameObject.SetActive(true);
		// Shows the speed marker and raises the shop button above the tutorial overlay.
		Global.Manager.UI.Panel.ChangeTutorialDepthSorting(this.shopInfoPanelBtn, true, 0);
	}

	public void AttachShopWeapon(GameObject goAttach)
	{
		Global.Manager.UI.Util.SetChild(this.shopInfoPanelBtn.transform.Find("TutorialBuy").gameObject, goAttach, -1);
		this.shopInfoPanelBtn.transform.Find("TutorialBuy").gameObject.gameObject.SetActive(true);
	}

	public void AttachSkillLevelUpEnter(GameObject goAttach)
	{
		Global.Manager.UI.Util.SetChild(this.charPanelBtn.transform.Find("Icon").transform.Find("TutorialSkillUp").gameObject, goAttach, -1);
		this.charPanelBtn.transform.Find("Icon").transform.Find("TutorialSkillUp").gameObject.SetActive(true);
	}

	public void AttachChangeCamera(GameObject goAttach)
	{
		// Sets bIsTutorial so that the next camera tap clears tutorial 13.
		this.bIsTutorial = true;
		Global.Manager.UI.Util.SetChild(this.presetcameraPanelBtn.transform.Find("TutorialCamera").gameObject, goAttach, -1);
		this.presetcameraPanelBtn.transform.Find("TutorialCamera").gameObject.SetActive(true);
	}

	private void SetPremiumInfo()
	{
		// Wires the click handlers on whichever premium buttons are assigned.
		if (this.premiumBtnObj_1 != null)
		{
			UIEventListener.Get(this.premiumBtnObj_1).onClick = new UIEventListener.VoidDelegate(this.ClickPremiumBuff_1);
		}
		if (this.premiumBtnObj_2 != null)
		{
			UIEventListener.Get(this.premiumBtnObj_2).onClick = new UIEventListener.VoidDelegate(this.ClickPremiumBuff_2);
		}
		if (this.premiumBtnObj_3 != null)
		{
			UIEventListener.Get(this.premiumBtnObj_3).onClick = new UIEventListener.VoidDelegate(this.ClickPremiumBuff_3);
		}
	}

	private void ClickPremiumBuff_1(GameObject go)
	{
		// Starts the description bubble only when billing row 223 is found.
		Table.Sheet.Billing.Item item = Singleton<Table.Manager>.Inst.Data.pBilling.Items[223];
		if (item != null)
		{
			Global.Manager.UI.Panel.CoroutineManager.Add("MainPanel_PremiumDesc_1", this.CRPremiumBtnDesc_1());
		}
	}

	private void ClickPremiumBuff_2(GameObject go)
	{
		// Starts the description bubble only when billing row 224 is found.
		Table.Sheet.Billing.Item item = Singleton<Table.Manager>.Inst.Data.pBilling.Items[224];
		if (item != null)
		{
			Global.Manager.UI.Panel.CoroutineManager.Add("MainPanel_PremiumDesc_2", this.CRPremiumBtnDesc_2());
		}
	}

	private void ClickPremiumBuff_3(GameObject go)
	{
		// Starts the description bubble only when billing row 236 is found.
		Table.Sheet.Billing.Item item = Singleton<Table.Manager>.Inst.Data.pBilling.Items[236];
		if (item != null)
		{
			Global.Manager.UI.Panel.CoroutineManager.Add("MainPanel_PremiumDesc_3", this.CRPremiumBtnDesc_3());
		}
	}

	/// <summary>
	/// Shows this bubble and hides the other two, so only one description shows at a time. After
	/// two seconds it hides the bubble and removes its own key.
	/// </summary>
	private IEnumerator CRPremiumBtnDesc_1()
	{
		GameObject goPremiumBubble = this.premiumBuffNodes_1["GOBubble"].GameObject;
		goPremiumBubble.SetActive(true);
		GameObject goPremiumBubbleOther = this.premiumBuffNodes_2["GOBubble"].GameObject;
		goPremiumBubbleOther.SetActive(false);
		GameObject goPremiumBubbleOther2 = this.premiumBuffNodes_3["GOBubble"].GameObject;
		goPremiumBubbleOther2.SetActive(false);
		UILabel lbPremium_1 = goPremiumBubble.transform.Find("Label").GetComponent<UILabel>();
		Table.Sheet.Billing.Item item = Singleton<Table.Manager>.Inst.Data.pBilling.Items[223];
		if (item != null)
		{
			lbPremium_1.text = item.Description;
		}
		yield return new WaitForSeconds(2f);
		goPremiumBubble.SetActive(false);
		Global.Manager.UI.Panel.CoroutineManager.Del("MainPanel_PremiumDesc_1");
		yield break;
	}

	/// <summary>
	/// Same as CRPremiumBtnDesc_1, for button 2 and billing row 224.
	/// </summary>
	private IEnumerator CRPremiumBtnDesc_2()
	{
		GameObject goPremiumBubble = this.premiumBuffNodes_2["GOBubble"].GameObject;
		goPremiumBubble.SetActive(true);
		GameObject goPremiumBubbleOther = this.premiumBuffNodes_1["GOBubble"].GameObject;
		goPremiumBubbleOther.SetActive(false);
		GameObject goPremiumBubbleOther2 = this.premiumBuffNodes_3["GOBubble"].GameObject;
		goPremiumBubbleOther2.SetActive(false);
		UILabel lbPremium_2 = goPremiumBubble.transform.Find("Label").GetComponent<UILabel>();
		Table.Sheet.Billing.Item item = Singleton<Table.Manager>.Inst.Data.pBilling.Items[224];
		if (item != null)
		{
			lbPremium_2.text = item.Description;
		}
		yield return new WaitForSeconds(2f);
		goPremiumBubble.SetActive(false);
		Global.Manager.UI.Panel.CoroutineManager.Del("MainPanel_PremiumDesc_2");
		yield break;
	}

	/// <summary>
	/// Same as CRPremiumBtnDesc_1, for button 3 and billing row 236.
	/// </summary>
	private IEnumerator CRPremiumBtnDesc_3()
	{
		GameObject goPremiumBubble = this.premiumBuffNodes_3["GOBubble"].GameObject;
		goPremiumBubble.SetActive(true);
		GameObject goPremiumBubbleOther = this.premiumBuffNodes_1["GOBubble"].GameObject;
		goPremiumBubbleOther.SetActive(false);
		GameObject goPremiumBubbleOther2 = this.premiumBuffNodes_2["GOBubble"].GameObject;
		goPremiumBubbleOther2.SetActive(false);
		UILabel lbPremium_2 = goPremiumBubble.transform.Find("Label").GetComponent<UILabel>();
		Table.Sheet.Billing.Item item = Singleton<Table.Manager>.Inst.Data.pBilling.Items[236];
		if (item != null)
		{
			lbPremium_2.text = item.Description;
		}
		yield return new WaitForSeconds(2f);
		goPremiumBubble.SetActive(false);
		Global.Manager.UI.Panel.CoroutineManager.Del("MainPanel_PremiumDesc_3");
		yield break;
	}

	public void SetHelperSkillGauge()
	{
		if (this.helperGo != null)
		{
			this.helperGo.GetComponent<HelperItem>().SetSkillGauge();
		}
	}

	private void SetAutoLvUpBtn()
	{
		GameObject gameObject = this.autoLvUpBtn.transform.Find("IconOn_ring").gameObject;
		GameObject gameObject2 = this.autoLvUpBtn.transform.Find("IconOn").gameObject;
		GameObject gameObject3 = this.autoLvUpBtn.transform.Find("IconOff").gameObject;
		// The ring and the on icon show together; the off icon shows alone.
		if (this.allCharLvlUp)
		{
			gameObject.SetActive(true);
			gameObject2.SetActive(true);
			gameObject3.SetActive(false);
		}
		else
		{
			gameObject.SetActive(false);
			gameObject2.SetActive(false);
			gameObject3.SetActive(true);
		}
	}

	private void AutoLvUpBtnClick()
	{
		int autoLevelUp = Global.Info.LevelUpAuto;
		// Flips the option between 0 and 1. The new value goes to Global.Info, to the panel flag,
		// and to the user option, which is then sent with no callback.
		autoLevelUp = ((autoLevelUp != 0) ? 0 : 1);
		bool flag = autoLevelUp != 0;
		Global.Info.SetLevelUpAuto(autoLevelUp);
		this.AutoLevelUp(flag);
		Global.Data.User.Option.SetAutoLevelUp(autoLevelUp);
		if (this.applyReq != null)
		{
			this.applyReq.option = Global.Data.User.Option;
			Singleton<ApiTrans>.Inst.Push(this.applyReq, null);
		}
		// Redraws the on and off icons to match the new option value.
		this.SetAutoLvUpBtn();
	}

	protected void AckDungeonInfo(string result, string reply, ReqBase req)
	{
		try
		{
			// A failed result throws, and the exception is logged in the catch without opening the
			// panel.
			Singleton<ApiTrans>.Inst.IfErrorThrowException(result);
			DungeonInfo.Ack ack = NJson.Decode<DungeonInfo.Ack>(reply);
			int progressTutorialIndex = Global.Manager.UI.Panel.GetProgressTutorialIndex();
			// Tutorials 9 and 12 hide the dungeon marker and advance before the dungeon panel
			// opens.
			switch (progressTutorialIndex)
			{
			case 9:
				this.dongeonPanelBtn.transform.Find("Icon").transform.Find("TutorialNormalDungeon").gameObject.SetActive(false);
				Global.Manager.UI.Panel.TutorialNextScene(2, true);
				break;
			default:
				if (progressTutorialIndex == 12)
				{
					this.dongeonPanelBtn.transform.Find("Icon").transform.Find("TutorialNormalDungeon").gameObject.SetActive(false);
					Global.Manager.UI.Panel.TutorialNextScene(2, true);
				}
				break;
			}
			Global.Manager.UI.Panel.ShowPanel(UI_PANEL.DUNGEON_PANEL, new object[]
			{
				ack.listsubinfo
			});
		}
		catch (Exception ex)
		{
			AppLogger.OnException(ex, false);
		}
	}

	public void SetGuildBtn()
	{
		// The guild button needs Guild_Button_Reborn reborns and a non-zero guild controller row
		// 2.
		if (Global.Data.User.Reborn.count < Singleton<TableConst>.Instance.Guild_Button_Reborn)
		{
			this.guildBtn.SetActive(false);
		}
		else if (Singleton<Table.Manager>.Inst.Data.pGuild_Controller.Items[2].Controller == 0)
		{
			this.guildBtn.SetActive(false);
		}
		else
		{
			this.guildBtn.SetActive(true);
		}
	}

	public void SetGuildNotiAlarm()
	{
		// Re-applies the stored guild alarm flag. The overload below also updates the flag.
		Transform transform = this.guildBtn.transform.Find("AlarmGrp");
		transform.gameObject.SetActive(this.bGuildAlarmFlag);
	}

	public void SetGuildNotiAlarm(bool bVisible)
	{
		this.bGuildAlarmFlag = bVisible;
		Transform transform = this.guildBtn.transform.Find("AlarmGrp");
		transform.gameObject.SetActive(bVisible);
	}

	public void SetSuddenSaleAlarm()
	{
		// Reset before each check. The shop sale icon shows when any sudden event is live now,
		// with start and end inclusive in seconds, and has category 1 or 2.
		this.currentSuddenSaleAlarmState = false;
		if (Global.Info.SuddenEvents != null)
		{
			SuddenEventMap suddenEvents = Global.Info.SuddenEvents;
			if (suddenEvents.Count > 0)
			{
				using (Dictionary<string, App.Net.SuddenEvent>.Enumerator enumerator = suddenEvents.GetEnumerator())
				{
					long num = Global.Utils.Secs();
					while (enumerator.MoveNext())
					{
						KeyValuePair<string, App.Net.SuddenEvent> current = enumerator.Current;
						if (num >= current.Value.start_date && current.Value.end_date >= num)
						{
							if (current.Value.category == 1 || current.Value.category == 2)
							{
								this.currentSuddenSaleAlarmState = true;
								break;
							}
						}
					}
				}
			}
		}
		GameObject gameObject = this.shopInfoPanelBtn.transform.Find("SPSaleIcon").gameObject;
		if (this.currentSuddenSaleAlarmState)
		{
			gameObject.SetActive(true);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	public void SetSuddenSaleBtnDisplay()
	{
		bool flag = false;
		bool flag2 = false;
		bool flag3 = false;
		// The button needs three things: the TIME_SALE_EVENT_ENABLE_AOS constant equal to 1, a
		// live sale of category 12, 13 or 14, and at least one reborn.
		if (Singleton<TableConst>.Instance.TIME_SALE_EVENT_ENABLE_AOS == 1f)
		{
			flag3 = true;
		}
		else
		{
			flag3 = false;
		}
		// When TIME_SALE_EVENT_CLIENT_SIDE is 1, sales come from the local table by date strings.
		// Otherwise they come from the server's sudden events by timestamps in seconds.
		if (Singleton<TableConst>.Instance.TIME_SALE_EVENT_CLIENT_SIDE == 1f)
		{
			using (Dictionary<int, Table.Sheet.SuddenEvent.Item>.Enumerator enumerator = Singleton<Table.Manager>.Inst.Data.pSuddenEvent.Items.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<int, Table.Sheet.SuddenEvent.Item> current = enumerator.Current;
					DateTime d = Convert.ToDateTime(current.Value.StartDay);
					DateTime d2 = Convert.ToDateTime(current.Value.EndDay);
					DateTime dateTime = Global.Utils.GlobalTime;
					if (dateTime >= d)
					{
						if (dateTime <= d2)
						{
							if (current.Value.Sale_Enable == 1)
							{
								if (current.Value.Sale_Type == 12 || current.Value.Sale_Type == 13 || current.Value.Sale_Type == 14)
								{
									flag = true;
									DateTime d3 = Convert.ToDateTime(current.Value.EndDay);
									TimeSpan timeSpan = d3 - dateTime;
									if ((float)timeSpan.TotalSeconds > 0f)
									{
										this.nSuddenSaleRemainSecond = (long)timeSpan.TotalSeconds;
										// Stores the end as seconds since the Unix epoch, reading
										// the table's EndDay as UTC.
										this.nSuddenSaleEnd = (long)d3.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
									}
									// The first matching entry wins, even when its end has already
									// been reached.
									break;
								}
							}
						}
					}
				}
			}
		}
		else if (Global.Info.SuddenEvents != null)
		{
			SuddenEventMap suddenEvents = Global.Info.SuddenEvents;
			if (suddenEvents.Count > 0)
			{
				using (Dictionary<string, App.Net.SuddenEvent>.Enumerator enumerator2 = suddenEvents.GetEnumerator())
				{
					long num = Global.Utils.Secs();
					while (enumerator2.MoveNext())
					{
						KeyValuePair<string, App.Net.SuddenEvent> current2 = enumerator2.Current;
						if (num >= current2.Value.start_date && current2.Value.end_date >= num)
						{
							if (current2.Value.category == 12 || current2.Value.category == 13 || current2.Value.category == 14)
							{
								flag = true;
								long num2 = Global.Utils.Secs();
								long end_date = current2.Value.end_date;
								long num3 = end_date - num2;
								this.nSuddenSaleRemainSecond = num3;
								this.nSuddenSaleEnd = end_date;
								break;
							}
						}
					}
				}
			}
		}
		if (Global.Data.User.Reborn.count < 1)
		{
			flag2 = false;
		}
		else
		{
			flag2 = true;
		}
		// The timer coroutine starts only when all three conditions hold. Otherwise the button
		// hides and the coroutine is removed.
		if (flag && flag2 && flag3)
		{
			this.suddenSaleBtn.SetActive(true);
			this.lbSuddenSaleTitle.gameObject.SetActive(true);
			this.lbSuddenSaleTimer.gameObject.SetActive(true);
			Global.Manager.UI.Panel.CoroutineManager.Add("SuddenSale_Timer", this.CRSuddenSaleTimer());
		}
		else
		{
			this.suddenSaleBtn.SetActive(false);
			this.lbSuddenSaleTitle.gameObject.SetActive(false);
			this.lbSuddenSaleTimer.gameObject.SetActive(false);
			Global.Manager.UI.Panel.CoroutineManager.Del("SuddenSale_Timer");
		}
	}

	private IEnumerator CRSuddenSaleTimer()
	{
		while (true)
		{
			try
			{
				// The remaining time is recomputed from the end on every tick instead of being
				// decremented, so it stays tied to the clock. Once past the end, state 1 tells
				// SetSuddenSaleTimer to hide the button.
				this.nSuddenSaleRemainSecond = this.nSuddenSaleEnd - Global.Utils.Secs();
				if (this.nSuddenSaleRemainSecond < 0L)
				{
					this.nSuddenSaleState = 1;
					this.nSuddenSaleRemainSecond = 0L;
				}
				this.SetSuddenSaleTimer();
			}
			catch (Exception ex)
			{
				AppLogger.OnException(ex, false);
			}
			yield return new WaitForSeconds(1f);
		}
	}

	private void SetSuddenSaleTimer()
	{
		// In state 1, the button and labels hide, the state resets and the coroutine removes
		// itself. Otherwise the countdown label updates.
		if (this.nSuddenSaleState == 1)
		{
			this.nSuddenSaleRemainSecond = 0L;
			this.nSuddenSaleState = 0;
			this.suddenSaleBtn.SetActive(false);
			this.lbSuddenSaleTitle.gameObject.SetActive(false);
			this.lbSuddenSaleTimer.gameObject.SetActive(false);
			Global.Manager.UI.Panel.CoroutineManager.Del("SuddenSale_Timer");
		}
		else
		{
			this.lbSuddenSaleTimer.text = Global.Manager.UI.Util.ConvetSecToTimeString(this.nSuddenSaleRemainSecond, 1);
		}
	}

	public void SuddenSaleBtnClick()
	{
		EFUISoundPlay component = this.suddenSaleBtn.GetComponent<EFUISoundPlay>();
		component.OnApply();
		// Repeats the display search to find the live sale's category, shop index and ratio. The
		// first matching entry wins.
		SUDDEN_EVENT_SALE_CATEGORY saleCategory = SUDDEN_EVENT_SALE_CATEGORY.NONE;
		int num = 0;
		int saleUI = 0;
		long nRemain = 0L;
		if (Singleton<TableConst>.Instance.TIME_SALE_EVENT_CLIENT_SIDE == 1f)
		{
			using (Dictionary<int, Table.Sheet.SuddenEvent.Item>.Enumerator enumerator = Singleton<Table.Manager>.Inst.Data.pSuddenEvent.Items.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<int, Table.Sheet.SuddenEvent.Item> current = enumerator.Current;
					DateTime d = Convert.ToDateTime(current.Value.StartDay);
					DateTime d2 = Convert.ToDateTime(current.Value.EndDay);
					DateTime dateTime = Global.Utils.GlobalTime;
					if (dateTime >= d)
					{
						if (dateTime <= d2)
						{
							if (current.Value.Sale_Enable == 1)
							{
								if (current.Value.Sale_Type == 12 || current.Value.Sale_Type == 13 || current.Value.Sale_Type == 14)
								{
									saleCategory = (SUDDEN_EVENT_SALE_CATEGORY)current.Value.Sale_Type;
									num = current.Value.Shop_Index;
									saleUI = current.Value.Sale_Ratio;
									DateTime d3 = Convert.ToDateTime(current.Value.EndDay);
									TimeSpan timeSpan = d3 - dateTime;
									if ((float)timeSpan.TotalSeconds > 0f)
									{
										this.nSuddenSaleRemainSecond = (long)timeSpan.TotalSeconds;
									}
									break;
								}
							}
						}
					}
				}
			}
		}
		else if (Global.Info.SuddenEvents != null)
		{
			SuddenEventMap suddenEvents = Global.Info.SuddenEvents;
			if (suddenEvents.Count > 0)
			{
				using (Dictionary<string, App.Net.SuddenEvent>.Enumerator enumerator2 = suddenEvents.GetEnumerator())
				{
					long num2 = Global.Utils.Secs();
					while (enumerator2.MoveNext())
					{
						KeyValuePair<string, App.Net.SuddenEvent> current2 = enumerator2.Current;
						if (num2 >= current2.Value.start_date && current2.Value.end_date >= num2)
						{
							if (current2.Value.category == 12 || current2.Value.category == 13 || current2.Value.category == 14)
							{
								saleCategory = (SUDDEN_EVENT_SALE_CATEGORY)current2.Value.category;
								num = current2.Value.shop_idx;
								saleUI = current2.Value.sale_ratio;
								long num3 = Global.Utils.Secs();
								long end_date = current2.Value.end_date;
								long num4 = end_date - num3;
								nRemain = num4;
								break;
							}
						}
					}
				}
			}
		}
		// Dispatches on the category. NONE, meaning no live sale was found, matches no branch and
		// nothing opens.
		if (saleCategory != SUDDEN_EVENT_SALE_CATEGORY.COSTUME)
		{
			if (saleCategory != SUDDEN_EVENT_SALE_CATEGORY.CASH_PACKAGE)
			{
				if (saleCategory != SUDDEN_EVENT_SALE_CATEGORY.CASH_PREMIUM)
				{
					if (saleCategory == SUDDEN_EVENT_SALE_CATEGORY.CASH_MULTI)
					{
						// CASH_MULTI opens the second sale panel once the billing row for the shop
						// index exists.
						Table.Sheet.Billing.Item billingShopInfo = this.GetBillingShopInfo(num);
						if (billingShopInfo != null)
						{
							Global.Manager.UI.Panel.ShowPanel(UI_PANEL.SUDDEN_SALE_PANEL2, null);
						}
					}
				}
				else
				{
					// CASH_PREMIUM looks up the billing row by ProductID and opens the sale panel
					// with first argument 100.
					Table.Sheet.Billing.Item billingShopInfo2 = this.GetBillingShopInfo(num);
					if (billingShopInfo2 != null)
					{
						Global.Manager.UI.Panel.ShowPanel(UI_PANEL.SUDDEN_SALE_PANEL, new object[]
						{
							100,
							billingShopInfo2,
							(int)saleCategory,
							saleUI
						});
					}
				}
			}
			else
			{
				// CASH_PACKAGE uses the arms shop row's Price as the billing key and passes the
				// row's SellType first.
				Table.Sheet.ArmsShop.Item armsShopInfo = this.GetArmsShopInfo(num);
				if (armsShopInfo != null)
				{
					Table.Sheet.Billing.Item item = Singleton<Table.Manager>.Inst.Data.pBilling.Items[armsShopInfo.Price];
					if (item != null)
					{
						Global.Manager.UI.Panel.ShowPanel(UI_PANEL.SUDDEN_SALE_PANEL, new object[]
						{
							armsShopInfo.SellType,
							item,
							armsShopInfo,
							(int)saleCategory,
							saleUI
						});
					}
				}
			}
		}
		else
		{
			// COSTUME takes the first box entry for the arms shop row's BoxID and passes its first
			// Class_Type, with first argument 200.
			Table.Sheet.ArmsShop.Item armsShopInfo2 = this.GetArmsShopInfo(num);
			if (armsShopInfo2 != null)
			{
				Table.Sheet.ArmsBox.Item item2 = Singleton<Table.Manager>.Inst.GenData.ArmBox.GetBox(armsShopInfo2.BoxID)[0];
				if (item2 != null)
				{
					Global.Manager.UI.Panel.ShowPanel(UI_PANEL.SUDDEN_SALE_PANEL, new object[]
					{
						200,
						item2.Class_Type[0],
						(int)saleCategory,
						saleUI
					});
				}
			}
		}
	}

	/// <summary>
	/// Scans linearly for a matching Index field rather than using the dictionary key. Returns null
	/// when nothing matches.
	/// </summary>
	private Table.Sheet.ArmsShop.Item GetArmsShopInfo(int idx)
	{
		foreach (KeyValuePair<int, Table.Sheet.ArmsShop.Item> current in Singleton<Table.Manager>.Inst.Data.pArmsShop.Items)
		{
			if (current.Value.Index == idx)
			{
				return current.Value;
			}
		}
		return null;
	}

	/// <summary>
	/// Scans linearly for a matching ProductID. Returns null when nothing matches.
	/// </summary>
	private Table.Sheet.Billing.Item GetBillingShopInfo(int idx)
	{
		using (Dictionary<int, Table.Sheet.Billing.Item>.Enumerator enumerator = Singleton<Table.Manager>.Inst.Data.pBilling.Items.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Table.Sheet.Billing.Item value = enumerator.Current.Value;
				if (value.ProductID == idx)
				{
					return value;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// States used by SetPvPBtnStats: the clearing window, ready to start, searching after a
	/// successful GetNext, and waiting for tickets.
	/// </summary>
	public enum PVP_STAT
	{
		CLEARING_TIME,
		WATING,
		SEARCH,
		CHARGING
	}

	public class LevelUpNumMgr
	{
		public LevelUpNumMgr()
		{
		}

		public void Action(GameObject go)
		{
			// A level of 1 is used when none is given.
			this.Action(go, 1);
		}

		public void Action(GameObject go, int level)
		{
			// Spawns a floating number prefab under the target. Its world position is then set to
			// the origin, and the number plays only when it has UpAndFadeNum.
			GameObject gameObject = Global.Manager.Resource.LoadUiResource("UI/Common/UpAndFadeNum", true);
			Global.Manager.UI.Util.SetChild(go, gameObject, -1);
			gameObject.transform.position = new Vector3(0f, 0f, 0f);
			if (gameObject.GetComponent<UpAndFadeNum>() != null)
			{
				gameObject.GetComponent<UpAndFadeNum>().Play(level);
			}
		}
	}

	/// <summary>
	/// Component added to each character button. It enqueues itself into the panel's shared queue
	/// and performs the level-up when MainPanel.ActionJob dequeues it.
	/// </summary>
	public class LevelUpJob : MonoBehaviour
	{
		private int idx;
		private GameObject go;
		private MainPanel.LevelUpNumMgr effectNumber;
		private Queue<MainPanel.LevelUpJob> jobs;
		private BaseCharItem item;
		public bool nowPress;
		public bool autoPress;
		/// <summary>
		/// time counts since the last enqueue; totalTime counts since the hold began and sets the
		/// levels per job.
		/// </summary>
		private float time;
		private float totalTime;

		public LevelUpJob()
		{
		}

		private void Update()
		{
			// Runs only while the button is held or auto-pressed.
			if (!this.nowPress && !this.autoPress)
			{
				return;
			}
			// Enqueuing pauses while the queue holds more than the character count plus one, which
			// bounds the backlog.
			int num = Global.Data.User.PC.Count + 1;
			if (this.jobs.Count > num)
			{
				return;
			}
			this.time += Time.deltaTime;
			this.totalTime += Time.deltaTime;
			// One enqueue every 0.2 seconds. Subtracting keeps the remainder, so the rate stays
			// steady when frames are long.
			if (this.time > 0.2f)
			{
				this.jobs.Enqueue(this);
				this.time -= 0.2f;
			}
		}

		public void Init(int idx, GameObject go, Queue<MainPanel.LevelUpJob> jobs)
		{
			this.idx = idx;
			this.go = go;
			this.item = go.GetComponent<BaseCharItem>();
			this.jobs = jobs;
			// Stores the unit index, the button, its BaseCharItem and the shared queue, and
			// creates the number effect helper.
			this.effectNumber = new MainPanel.LevelUpNumMgr();
		}

		public void LevelUp()
		{
			int level = Global.Manager.UI.Data.Unit[this.idx].Base.Level;
			bool flag = false;
			int num = 1;
			int upCnt = 0;
			if (this.nowPress || this.autoPress)
			{
				// While held, the levels per job grow with the square of the hold time, rounded up
				// and clamped to 1–60. 1.5 s gives 2.25, which becomes 3; 8 s gives 64, which
				// becomes 60. A plain tap stays at 1.
				num = Convert.ToInt32(Mathf.Ceil(Mathf.Pow(this.totalTime, 2f)));
				num = ((num >= 1) ? num : 1);
				num = ((num <= 60) ? num : 60);
			}
			// Counts consecutive levels that LevelUpCheck allows, starting from the current level,
			// and stops at the first refusal.
			for (int i = 0; i < num; i++)
			{
				bool flag2 = Global.Manager.UI.Data.Unit[this.item.Idx].LevelUpCheck(this.item.Idx, level + i);
				if (!flag2)
				{
					break;
				}
				upCnt++;
				flag = true;
			}
			// If even the first level is refused, nothing changes and no effect plays.
			if (!flag)
			{
				return;
			}
			Global.Manager.UI.Data.Unit[this.idx].LevelUp();
			// The sound, the floating number showing upCnt, and the button refresh all run in the
			// ScaleParticle callback.
			this.item.ScaleParticle(delegate
			{
				this.go.GetComponent<EFUISoundPlay>().OnApply();
				this.ActionEffect(this.item, upCnt);
				this.SetUnitLevelUp();
			});
		}

		public void LvlUpBtnClick(GameObject go)
		{
			this.jobs.Enqueue(this);
		}

		public void LvlUpBtnPress(GameObject go, bool press)
		{
			// Resets both timers so that a new hold starts its growth from zero.
			this.nowPress = press;
			this.totalTime = 0f;
			this.time = 0f;
		}

		public void LvlUpBtnAutoPress(GameObject go, bool press)
		{
			// Same reset as LvlUpBtnPress, for the auto-press state that Update on MainPanel
			// pushes.
			this.autoPress = press;
			this.totalTime = 0f;
			this.time = 0f;
		}

		private void ActionEffect(BaseCharItem item, int crowLevel)
		{
			this.effectNumber.Action(item.faceGrp, crowLevel);
		}

		private void SetUnitLevelUp()
		{
			// Finds the main panel through the panel manager and refreshes this unit's button
			// after the level-up.
			MainPanel mainPanel = (MainPanel)Global.Manager.UI.Panel.Control[UI_PANEL.MAIN_PANEL];
			mainPanel.SetBtnLevelUp(this.idx);
		}
	}
}
