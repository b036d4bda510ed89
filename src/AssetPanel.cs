/*
 * Runs the top HUD panel. It shows gold and diamond totals, stage progress, the utility and event
 * buttons with their notification dots, a foldable event-button row, a promotion-sale icon and a
 * test purchase flow. Init looks up child transforms once, then SetData and the display helpers
 * refresh visibility from Global data and table constants. Every click is routed through
 * EventController by GameObject name, and network actions push a request to ApiTrans with one of
 * the Ack/Resp methods as the callback. SetEventGrp builds eventGrpList, which the fold and
 * fold-notification methods read, so it must run before them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using static Global;
using System.Linq;
using App;
using App.Net;
using App.UI;
using Core.Utils;
using Core.BigInt;
using Table;
using Enum = App.Enum;

/// <summary>
/// Init is the entry point. It must run before any Notify, fold or click method, because those use
/// transforms that are only looked up inside Init.
/// </summary>
public class AssetPanel : BasePanel
{
	#region variable
	/// <summary>
	/// Filled by SetAsset with the gold amount through ToDisplay; cash shows the diamond amount.
	/// </summary>
	public UILabel gold;
	public UILabel cash;

	/// <summary>
	/// Root of the account icon and also its click target. EventController only reacts when this
	/// object's name is "AccountIconGrp".
	/// </summary>
	public GameObject accouontIconGrp;
	/// <summary>
	/// Created in Init from accouontIconGrp; its constructor reads the current party level and icon
	/// sprite.
	/// </summary>
	public AccountIcon accountIcon;
	public GameObject weaponSelectGrp;

	/// <summary>
	/// Carries a TweenScale that Init and the StageGrp region methods reconfigure and replay.
	/// </summary>
	public GameObject StageGrp;
	public GameObject StageInfoGrp;
	public UILabel stageText;
	/// <summary>
	/// Rush-stage objects used only by CRRushImpatect. RushStageScale1 holds the TweenScale that
	/// hides itself when it finishes.
	/// </summary>
	public GameObject RushStageScale1;
	public GameObject RushStageScale2;
	public UILabel RushStageText;

	/// <summary>
	/// Parent of the stage progress line. StageDP expects a child named "LineGrp" holding the
	/// templates it clones.
	/// </summary>
	public GameObject StageDpGrp;
	public StageDP stageDP;

	/// <summary>
	/// Button containers. Init finds children here by exact name; eventGrp also needs a UIGrid and
	/// a TweenPosition for folding.
	/// </summary>
	public GameObject utilGrp;
	public GameObject eventGrp;

	/// <summary>
	/// Assigned in the inspector. EventController only routes them if their names are
	/// "DiaPlusBtnGrp", "GoldPlusBtnGrp", "HelpBtnGrp" and "SleepModeBtnGrp".
	/// </summary>
	public Transform diaPlusBtn;
	public Transform goldPlusBtn;
	public Transform helpBtn;
	public Transform sleepModeBtn;
	public Transform ChatBtnGrp;

	public GameObject clearGrp;

	public GameObject skillGaugeGrp;

	public GameObject CandyInfoGrp;

	/// <summary>
	/// Toggles the event row; its "Noti" child mirrors any active event notification through
	/// SetFoldBtnNoti.
	/// </summary>
	public GameObject FoldBtnGrp;
	/// <summary>
	/// Slides alongside eventGrp when folding and swaps between its "Icon" and "IconSale" children
	/// in CheckPromotionSale.
	/// </summary>
	public GameObject PromotionBtnGrp;

	public GameObject TestGrp;
	/// <summary>
	/// Found by name in Init; null until the first Init runs.
	/// </summary>
	protected Transform optionBtn;
	protected Transform achiBtn;
	protected Transform googleBtn;
	protected Transform pvpBtn;
	protected Transform postBtn;
	protected Transform rankBtn;
	protected Transform AttendanceBtn;
	protected Transform rpsEventBtn;
	protected Transform OneStoreEventBtn;
	protected Transform chatBtn;
	protected Transform goldenPigBtn;
	protected Transform noticeBtn;
	protected Transform NewbieMissonBtn;
	protected Transform DailyMissonBtnGrp;
	protected Transform DebugBtn;
	#endregion
	/// <summary>
	/// Passed to SetScreenResolution on every Init.
	/// </summary>
	public GameObject AnchorPivotObject;

	public void Update()
	{

	}

	/// <summary>
	/// Set by AttachHelpClick or AttachAccount. The next help or account-icon click clears it,
	/// hides the tutorial marker and advances the tutorial.
	/// </summary>
	bool bIsTutorial = false;

	/// <summary>
	/// Caches transforms on the first call only, then refreshes all displayed data. The call order
	/// matters: button visibility is settled before SetEventGrp, because that step snapshots only
	/// active children.
	/// </summary>
	public override void Init(Enum.UI_PANEL panel, params object[] data)
	{
		base.Init(panel, data);

		// googleBtn acts as the once-only marker. Later Init calls skip the lookups and reuse the
		// cached transforms.
		if (googleBtn == null)
		{
			panelType = Enum.PANEL_TYPE.SUB_PAGE;

			// Built only once, because StageDP's constructor clones a full set of line items under
			// LineGrp each time it runs.
			stageDP = new StageDP(StageDpGrp);
			accountIcon = new AccountIcon(accouontIconGrp);


			// rpsEventBtn, OneStoreEventBtn, NewbieMissonBtn, chatBtn, noticeBtn, goldenPigBtn and
			// DailyMissonBtnGrp are null-checked in SetEvent. Several methods still dereference
			// them directly, so the prefab must contain every one of these names.
			googleBtn = TestGrp.transform.Find("GoogleBtnGrp");
			postBtn = utilGrp.transform.Find("PostBtnGrp");
			optionBtn = eventGrp.transform.Find("OptionBtnGrp");
			achiBtn = utilGrp.transform.Find("AchiBtnGrp");
			pvpBtn = utilGrp.transform.Find("PvPBtnGrp");
			rankBtn = utilGrp.transform.Find("RankBtnGrp");
			sleepModeBtn = utilGrp.transform.Find("SleepModeBtnGrp");
			AttendanceBtn = eventGrp.transform.Find("AttendanceBtnGrp");

			// Lights the attendance dot when a reward is claimable and clears it otherwise.
			if (Global.Data.User.attendance.IsRewardAvailable())
			{
				AttendanceBtn.Find("Noti").gameObject.SetActive(true);
			}
			else
			{
				AttendanceBtn.Find("Noti").gameObject.SetActive(false);
			}

			rpsEventBtn = eventGrp.transform.Find("RPSBtnGrp");
			OneStoreEventBtn = eventGrp.transform.Find("OneStoreBtnGrp");
			goldenPigBtn = eventGrp.transform.Find("GoldenPigBtnGrp");

			chatBtn = utilGrp.transform.Find("ChatBtnGrp");
			DebugBtn = TestGrp.transform.Find("DebugInfoGrp");
			noticeBtn = eventGrp.transform.Find ("NoticeBtnGrp");
			NewbieMissonBtn = eventGrp.transform.Find ("NewbieMissonBtnGrp");
			DailyMissonBtnGrp = eventGrp.transform.Find ("DailyMissonBtnGrp");

            // from and to are both one here, so the tween causes no visible scaling until
            // PlayForwardStageGrpAnimation sets a collapsing target.
            TweenScale stageAniShake = StageGrp.transform.GetComponent<TweenScale>() as TweenScale;

			if (stageAniShake != null)
			{
				stageAniShake.from = Vector3.one;
				stageAniShake.to = new Vector3(1f, 1f, 1f);
			}

            // Reference x for every fold position. It is captured once, before SetFoldIcon or
            // SetFoldIconForce moves eventGrp.
            iFoldStartPos = eventGrp.transform.localPosition.x;
        }

		// Unlike the cached lookups above, everything from here on runs on each Init.
		SetScreenResolution(AnchorPivotObject);
		SetData();

		// Event buttons depend on the current clock, so they are re-evaluated on every Init.
		SetGameEventBtnDisplay();
		SetOneStoreEventBtnDisplay();
        
		// The rank dot shows only while at least one season reward is waiting.
		NotifyStageRanking(Global.Data.User.GetRankSeasonRewardCount > 0 ? true : false);

        // Day 0 and day 8 hide the newbie button; NewbieMissonBtnClick likewise only sends a
        // request below day 8.
        if (Global.Data.User.NewbieMission.day == 0 || Global.Data.User.NewbieMission.day == 8)
            NewbieMissonBtn.gameObject.SetActive(false);

        // Starts with the golden pig button hidden; SetPeriodEventBtnDisplay reveals it when a
        // matching period event is live.
        SetGoldenPigBtnDisplay(false);

		// Runs after every visibility change above, so eventGrpList and the fold distance count
		// only buttons that are actually shown.
		SetEventGrp();
		SetPromotionSale();
	}


	/// <summary>
	/// Resets button visibility to defaults, applies branch and reborn rules, then fills assets,
	/// stage, click handlers and notification dots. SetAchiNotify and SetInboxNotify run last and
	/// overwrite the dots cleared here.
	/// </summary>
	public void SetData()
	{

		// Hidden by default; shown below only for the listed build branch names.
		googleBtn.gameObject.SetActive(false);

		rankBtn.gameObject.SetActive(true);

		DebugBtn.gameObject.SetActive(false);
		NotifyAchienement(false);
        NotifyNewbieMission(false);
		NotifyGoldenPigEvent(false);

		CandyInfoGrp.gameObject.SetActive(false);

		SetIngameNotiBtn ();

		if (Global.Info.Branch == "dev_test" ||
			Global.Info.Branch == "test" ||
			Global.Info.Branch == "dev" ||
			Global.Info.Branch == "qa" ||
			Global.Info.Branch == "dev_alpha" ||
		    Global.Info.Branch == "dev_alpha_new" ||
		    Global.Info.Branch == "dev_beta_new")
		{
			googleBtn.gameObject.SetActive(true);
			DebugBtn.gameObject.SetActive(true);
		}

		// Overrides the rankBtn activation above when the reborn count is below the
		// Guild_Button_Reborn table constant. For example, a threshold of 3 with 2 reborns hides
		// the button.
		if (Global.Data.User.Reborn.count < TableConst.Instance.Guild_Button_Reborn)
		{
			rankBtn.gameObject.SetActive(false);
		}

		// Toggles chat and re-lays out utilGrp before the other refreshes.
		SetGuildBtn();
		SetAsset();
		SetStageInfo(Global.Manager.Battle.Now.StageNo);
		// onClick is assigned with '=', so calling SetData again replaces each handler instead of
		// stacking duplicates.
		SetEvent();
		SetAchiNotify();
		SetInboxNotify();

		// Shows the IconOff state of the sleep-mode button.
		StartSleepModeButtonTwinkle(false);
	}

	/// <summary>
	/// Swaps the sleep-mode icons: true shows IconOn and hides IconOff, false does the reverse.
	/// </summary>
	public void StartSleepModeButtonTwinkle(bool bPlayTwinkle)
	{
		GameObject objIconOn = sleepModeBtn.Find("IconOn").gameObject;
		GameObject objIconOff = sleepModeBtn.Find("IconOff").gameObject;

		if (bPlayTwinkle)
		{
			objIconOn.SetActive(true);
			objIconOff.SetActive(false);
		}
		else
		{
			objIconOn.SetActive(false);
			objIconOff.SetActive(true);
		}
	}


	/// <summary>
	/// Waits 300 seconds (five minutes), switches the sleep icon to its On state, then deletes its
	/// entry from CoroutineManager by key. That key string must match the one it was registered
	/// under.
	/// </summary>
	IEnumerator CRSleepModeBtnTwinkle ()
	{
		yield return new WaitForSeconds (300f);

		StartSleepModeButtonTwinkle (true);

		Global.Manager.UI.Panel.CoroutineManager.Del ("AseetPanel_SleepModeBtnTwinkle");
	}

	/// <summary>
	/// Shows the button for the first EventController row with EventID 2 whose date range and daily
	/// hour window both contain the current time shifted to UTC+9. The button is hidden up front,
	/// so any other outcome leaves it hidden.
	/// </summary>
	public void SetGameEventBtnDisplay()
	{
		if (rpsEventBtn == null)
		{
			return;
		}

		rpsEventBtn.gameObject.SetActive(false);
	
		DateTime st;
		DateTime et;

		foreach ( KeyValuePair < int, Table.Sheet.EventController.Item > datum in Singleton < Table.Manager >.Inst.Data.pEventController.Items )
		{
			int eventID = datum.Value.EventID;

			if ( eventID == 2 )
			{
				st = Convert.ToDateTime( datum.Value.StartDay );
				et = Convert.ToDateTime( datum.Value.EndDay );

				// Both bounds are inclusive, and StartDay and EndDay are parsed with
				// Convert.ToDateTime on each matching row.
				if ( DateTime.UtcNow.AddHours( 9 ) >= st && DateTime.UtcNow.AddHours( 9 ) <= et )
				{
					// StartTime and EndTime are hours added to the UTC+9 date. With StartTime "10"
					// and EndTime "22", the button shows from 10:00 to 22:00 that day; a
					// fractional value such as "9.5" means 9:30.
					DateTime startTime = DateTime.UtcNow.AddHours( 9 ).Date.AddHours( double.Parse( datum.Value.StartTime ) );
					DateTime endTime = DateTime.UtcNow.AddHours( 9 ).Date.AddHours( double.Parse( datum.Value.EndTime ) );
					if ( DateTime.UtcNow.AddHours( 9 ) >= startTime && DateTime.UtcNow.AddHours( 9 ) <= endTime )
					{
						rpsEventBtn.gameObject.SetActive( true );
						return;
					}
				}
			}
		}
	}

    /// <summary>
    /// Works like SetGameEventBtnDisplay for EventID 3, but only when App.Const.Market equals 3.
    /// Here the hour window is anchored at DateTime.Today, the device's local date, while the
    /// comparisons use UTC+9.
    /// </summary>
    public void SetOneStoreEventBtnDisplay()
    {
        if (OneStoreEventBtn == null)
        {
            return;
        }

        OneStoreEventBtn.gameObject.SetActive(false);

        DateTime st;
        DateTime et;

        foreach (KeyValuePair<int, Table.Sheet.EventController.Item> datum in Singleton<Table.Manager>.Inst.Data.pEventController.Items)
        {
            int eventID = datum.Value.EventID;

            if ( eventID == 3 )
			{         
                    if(App.Const.Market == 3)
				{
					st = Convert.ToDateTime( datum.Value.StartDay );
					et = Convert.ToDateTime( datum.Value.EndDay );

					if ( DateTime.UtcNow.AddHours( 9 ) >= st && DateTime.UtcNow.AddHours( 9 ) <= et )
					{
						DateTime startTime = DateTime.Today.AddHours( double.Parse( datum.Value.StartTime ) );
						DateTime endTime = DateTime.Today.AddHours( double.Parse( datum.Value.EndTime ) );
						if ( DateTime.UtcNow.AddHours( 9 ) >= startTime && DateTime.UtcNow.AddHours( 9 ) <= endTime )
						{
							OneStoreEventBtn.gameObject.SetActive( true );
							return;
						}
					}
				}                                
			}
		}
    }

	/// <summary>
	/// Activates the golden pig button when any period event has type 1 and the current Secs()
	/// value lies within its start_date..end_date, both bounds inclusive. The first time that
	/// happens, Global.Info.IsGameEventGoldenPigOpen is set, so the notification dot is raised only
	/// once per value of that flag.
	/// </summary>
	public void SetPeriodEventBtnDisplay()
	{
		if ( goldenPigBtn == null )
		{
			return;
		}
		
		bool isActive = false;
	
		if(Global.Data.User.PeriodEventList != null)
		{
			PeriodEventMap pepm = Global.Data.User.PeriodEventList;
			if( pepm.Count > 0 )
			{
				Dictionary<string, PeriodEvent>.Enumerator iterPEMap = pepm.GetEnumerator();
				
				long nCurrentTime = Global.Utils.Secs();
				
				while( iterPEMap.MoveNext() )
				{
					// Out-of-window entries fall into the empty branch and are skipped; the loop
					// keeps scanning the other entries.
					if ( nCurrentTime < iterPEMap.Current.Value.start_date ||
						 iterPEMap.Current.Value.end_date < nCurrentTime)
					{
					}
					else if(  iterPEMap.Current.Value.type == 1 )
					{
						isActive = true;
						
						if( Global.Info.IsGameEventGoldenPigOpen == false )
						{
							Global.Info.IsGameEventGoldenPigOpen = true;
							NotifyGoldenPigEvent(true);
						}
					}
				}

                // The enumerator is driven by hand instead of with foreach, so it is disposed
                // explicitly.
                iterPEMap.Dispose();
			}
		}

		// Also applied when isActive is false, which hides the button when no event qualifies or
		// the list is empty or null.
		SetGoldenPigBtnDisplay(isActive);
	}

	/// <summary>
	/// After toggling, rebuilds eventGrpList with bHold set, so the current fold state is
	/// re-applied for the new button count without flipping bFold.
	/// </summary>
	private void SetGoldenPigBtnDisplay(bool bActive)
	{
		goldenPigBtn.gameObject.SetActive( bActive );
		SetEventGrp( true );
	}

	/// <summary>
	/// The notice button is visible only when the INGAME_NOTI constant casts to exactly 1.
	/// </summary>
	private void SetIngameNotiBtn()
	{
		int ingameNoti = (int)TableConst.Instance.INGAME_NOTI;

		if (ingameNoti == 1)
		{
			noticeBtn.gameObject.SetActive(true);
		}
		else
		{
			noticeBtn.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Other asset types only reach the base handler; just gold and diamond change these labels.
	/// </summary>
	public override void UpdateAsset(Enum.ASSET type)
	{
		base.UpdateAsset(type);
		if (type == Enum.ASSET.GOLD || type == Enum.ASSET.DIAMOND)
		{
			SetAsset();
		}
	}


	/// <summary>
	/// Diamonds use the standard "n0" format, a whole number with group separators, so 12345 shows
	/// as "12,345" under an English culture.
	/// </summary>
	void SetAsset()
	{
		gold.text = Global.Data.User.Assets[Enum.ASSET.GOLD].Value.ToDisplay();
		cash.text = Global.Data.User.Assets[Enum.ASSET.DIAMOND].Value.ToString("n0");
	}


	/// <summary>
	/// Binds every panel button to EventController. The guarded buttons may be absent; the
	/// unguarded ones throw if Init did not find them.
	/// </summary>
	void SetEvent()
	{
		UIEventListener.Get(googleBtn.gameObject).onClick = EventController;
		UIEventListener.Get(accouontIconGrp.gameObject).onClick = EventController;
		UIEventListener.Get(achiBtn.gameObject).onClick = EventController;
		UIEventListener.Get(pvpBtn.gameObject).onClick = EventController;
		UIEventListener.Get(optionBtn.gameObject).onClick = EventController;
		UIEventListener.Get(goldPlusBtn.gameObject).onClick = EventController;
		UIEventListener.Get(diaPlusBtn.gameObject).onClick = EventController;
		UIEventListener.Get(rankBtn.gameObject).onClick = EventController;
		UIEventListener.Get(postBtn.gameObject).onClick = EventController;
		UIEventListener.Get(helpBtn.gameObject).onClick = EventController;
		UIEventListener.Get(sleepModeBtn.gameObject).onClick = EventController;
		UIEventListener.Get(DebugBtn.gameObject).onClick = EventController;
		UIEventListener.Get(AttendanceBtn.gameObject).onClick = EventController;
		if (rpsEventBtn != null)
		{
			UIEventListener.Get( rpsEventBtn.gameObject ).onClick = EventController;
		}
		if (OneStoreEventBtn != null)
		{
			UIEventListener.Get(OneStoreEventBtn.gameObject).onClick =  EventController;
		}
		if (NewbieMissonBtn != null)
		{
			UIEventListener.Get(NewbieMissonBtn.gameObject).onClick = EventController;
		}
		if (chatBtn != null)
		{
			UIEventListener.Get( chatBtn.gameObject ).onClick = EventController;
		}
		if (noticeBtn != null)
		{
			UIEventListener.Get( noticeBtn.gameObject ).onClick = EventController;
		}
		if (goldenPigBtn != null)
		{
			UIEventListener.Get( goldenPigBtn.gameObject ).onClick = EventController;
		}
		if(DailyMissonBtnGrp != null)
		{
			UIEventListener.Get( DailyMissonBtnGrp.gameObject ).onClick = EventController;
		}
		// These are GameObject fields, so they are passed directly instead of through .gameObject.
		UIEventListener.Get(FoldBtnGrp).onClick = EventController;
		UIEventListener.Get(PromotionBtnGrp).onClick = EventController;
	}

	/// <summary>
	/// Dispatches on the clicked object's name, not its reference. Renaming an object in the prefab
	/// leaves its click unhandled, and unmatched names do nothing.
	/// </summary>
	void EventController(GameObject go)
	{
		switch (go.name)
		{
			case "GoogleBtnGrp":
				GoogleBtnClick();
				break;
			case "AccountIconGrp":
				AccountIconClick();
				break;
			case "AchiBtnGrp":
				AchiBtnClick();
				break;
			case "PostBtnGrp":
				PostBtnClick();
				break;
			case "OptionBtnGrp":
				OptionBtnClick();
				break;
			case "PvPBtnGrp":
				PvPBtnClick();
				break;
			case "RankBtnGrp":
				RankBtnClick();
				break;
			case "DiaPlusBtnGrp":
				DiaBtnClick();
				break;
			case "GoldPlusBtnGrp":
				GoldBtnClick();
				break;
			case "HelpBtnGrp":
				HelpBtnClick();
				break;
			case "SleepModeBtnGrp":
				SleepModeBtnClick();
				break;
			case "DebugInfoGrp":
				DebugBtnClick();
				break;
			case "AttendanceBtnGrp":
				AttendanceBtnClick();
				break;
			case "RPSBtnGrp":
				RPSEventBtnClick();
				break;
			case "ChatBtnGrp":
				ChatBtnGrpClick();
				break;
			case "NoticeBtnGrp":
				NoticeBtnGrpClick();
				break;
			case "OneStoreBtnGrp":
				OneStoreEventBtnClick();
				break;
			case "GoldenPigBtnGrp":
				GoldenPigBtnClick();
				break;
            case "NewbieMissonBtnGrp":
                NewbieMissonBtnClick();
                break;
			case "DailyMissonBtnGrp":
				DailyMissonBtnClick();
				break;
            case "FoldBtnGrp":
                FoldBtnGrpClick();
				break;
			case "PromotionBtnGrp":
				PromotionBtnGrpClick();
				break;
		}
	}

	/// <summary>
	/// Every click handler that uses EFUISoundPlay needs that component on the referenced button,
	/// since OnApply is called on the GetComponent result without a check.
	/// </summary>
	public void OptionBtnClick()
	{
		EFUISoundPlay ss = optionBtn.GetComponent<EFUISoundPlay>();
		ss.OnApply();

		Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.OPTION_PANEL);
	}

	
	/// <summary>
	/// Opens nothing here; the reward panel opens in InBoxGetResp once the inbox list reply
	/// arrives.
	/// </summary>
	public void PostBtnClick()
	{
		EFUISoundPlay ss = postBtn.GetComponent<EFUISoundPlay>();
		ss.OnApply();

		Singleton<ApiTrans>.Inst.Push(new InBoxList.Req(), InBoxGetResp);

	}

	/// <summary>
	/// Stores the decoded inbox on the user and then shows REWARD_PANEL. This callback has no
	/// try/catch, so anything IfErrorThrowException or the decode throws leaves it before the panel
	/// opens.
	/// </summary>
	protected void InBoxGetResp(string result, string reply, ReqBase reqBase)
	{
		Singleton<ApiTrans>.Inst.IfErrorThrowException(result);

		InBoxList.Ack ack = NJson.Decode<InBoxList.Ack>(reply);

		Global.Data.User.SetInBox(ack);

		Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.REWARD_PANEL);
	}
	public void GoogleBtnClick()
	{
		EFUISoundPlay ss = googleBtn.GetComponent<EFUISoundPlay>();
		ss.OnApply();
	}

	/// <summary>
	/// Opens account info. If a tutorial marker is attached, it is cleared once and the tutorial is
	/// advanced.
	/// </summary>
	void AccountIconClick()
	{
		EFUISoundPlay ss = accouontIconGrp.GetComponent<EFUISoundPlay>();
		ss.OnApply();

		Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.ACCOUNT_INFO_PANEL);

		if( bIsTutorial )
		{
			bIsTutorial = false;

			accouontIconGrp.transform.Find( "TutorialAccount" ).gameObject.SetActive( false );
			Global.Manager.UI.Panel.TutorialNextScene( 2, true );      
		}
	}

	void AchiBtnClick()
	{
		EFUISoundPlay ss = achiBtn.GetComponent<EFUISoundPlay>();
		ss.OnApply();

		Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.ACHI_PANEL, 0);
	}

	void PvPBtnClick()
	{
		EFUISoundPlay ss = achiBtn.GetComponent<EFUISoundPlay>();
		ss.OnApply();

		Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.PVP_PANEL);

	}
    
	/// <summary>
	/// Sets the skill gauge fill, where 0.25 fills a quarter. The "SkillGauge" child is re-checked
	/// on every call, but the GameObject and its UISprite are looked up once and cached in
	/// _ClearJumpGauge and _ClearJumpGaugeUI.
	/// </summary>
	public void ClearJumpGauge(float _Value)
	{
		if(skillGaugeGrp.transform.Find( "SkillGauge" ) == null)
		{
			return;
		}

		if (_ClearJumpGauge == null)
		{
			_ClearJumpGauge = skillGaugeGrp.transform.Find( "SkillGauge" ).gameObject;
		}

		if (_ClearJumpGaugeUI == null)
		{
			_ClearJumpGaugeUI = _ClearJumpGauge.GetComponent<UISprite>();
		}

		_ClearJumpGaugeUI.fillAmount = _Value;
	}


	void RankBtnClick()
	{
		EFUISoundPlay ss = rankBtn.GetComponent<EFUISoundPlay>();
		ss.OnApply();
		Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.RANK_PANEL, 0);
	}

	/// <summary>
	/// Opens the shop on a tab chosen by the second argument. Unlike most handlers, this one and
	/// GoldBtnClick play no click sound.
	/// </summary>
	void DiaBtnClick()
	{
		Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.SHOP_PANEL, 3);
	}

	void GoldBtnClick()
	{
		Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.SHOP_PANEL, 2);
	}

	/// <summary>
	/// Pauses the current battle before the help panel opens. During the tutorial it also hides the
	/// marker, advances the tutorial and clears tutorial 11.
	/// </summary>
	public void HelpBtnClick()
	{
		Global.Manager.Battle.Now.Pause();

		if( bIsTutorial )
		{
			bIsTutorial = false;

			helpBtn.Find( "TutorialHelp" ).gameObject.SetActive( false );
			Global.Manager.UI.Panel.TutorialNextScene( 2, true );      
			Global.Manager.UI.Panel.ClearTutorial(11);
		}

		Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.HELP_PANEL);
	}

	/// <summary>
	/// Runs only when result is "success". It stores the event info and reward list, clears the
	/// notification dot, then branches on joinstate: 0 shows a popup, 1 opens the golden pig panel
	/// and 2 shows a different popup and hides the button. Any other joinstate shows nothing, and
	/// exceptions are logged instead of thrown.
	/// </summary>
	protected void AckGoldenPigEvent(string result, string reply, ReqBase reqBase)
	{
		try
		{
			if (result == "success")
			{
				Singleton<ApiTrans>.Inst.IfErrorThrowException(result);
	
				GoldenPigEventGet.Ack ack = NJson.Decode<GoldenPigEventGet.Ack>(reply);
				
				Global.Data.User.SetGoldenPigEventInfo(ack.goldenpig_event_info); 
				Global.Data.User.SetGoldenPigEventRewardList(ack.goldenpig_event_rewardinfo);
	
				EFUISoundPlay ss = NewbieMissonBtn.GetComponent<EFUISoundPlay>();
				ss.OnApply();
	
				NotifyGoldenPigEvent(false);

				if ( ack.goldenpig_event_info.joinstate == 0 )
				{
					Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.POPUP_PANEL, 
						                                  Global.Manager.UI.Util.UIText("UI_ETC_140"),
						                                  Global.Manager.UI.Util.UIText("UI_GOLDEN_PIG_05"));
				}
				else if ( ack.goldenpig_event_info.joinstate == 1 )
				{
				    Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.GAME_EVENT_GOLDENPIG_PANEL);
				}
				else if ( ack.goldenpig_event_info.joinstate == 2 )
				{
					Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.POPUP_PANEL, 
						                                  Global.Manager.UI.Util.UIText("UI_ETC_140"),
						                                  Global.Manager.UI.Util.UIText("UI_GOLDEN_PIG_10"));
					SetGoldenPigBtnDisplay(false);
				}
	
                
			}
		}
		catch (System.Exception e)
		{
			AppLogger.OnException(e);
		}
	}

	/// <summary>
	/// Chains into SetFoldBtnNoti so the fold button's dot reflects this change.
	/// </summary>
	public void NotifyGoldenPigEvent(bool sw)
	{
		goldenPigBtn.Find("Noti").gameObject.SetActive(sw);
		SetFoldBtnNoti ();
	}

	/// <summary>
	/// Resets the icon, switches GameManager into sleep mode, then shows the sleep panel before
	/// StartSleepMode runs.
	/// </summary>
	public void SleepModeBtnClick()
	{
		StartSleepModeButtonTwinkle (false);

		GameManager.Inst.SleepMode(true);
		Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.SLEEP_MODE_PANEL);

		Global.Manager.UI.Panel.StartSleepMode();
	}

	
	public void DebugBtnClick()
	{
		Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.DEBUG_PANEL);
	}
	/// <summary>
	/// Passes the user's attendance type through to the attendance panel.
	/// </summary>
	public void AttendanceBtnClick()
	{
		EFUISoundPlay ss = AttendanceBtn.GetComponent<EFUISoundPlay>();
		ss.OnApply();

		Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.ATTENDANCE_PANEL, Global.Data.User.attendance.type);
	}
	public void RPSEventBtnClick()
	{
		EFUISoundPlay ss = rpsEventBtn.GetComponent<EFUISoundPlay>();
		ss.OnApply();

		Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.GAME_EVENT_RPS_PANEL);
	}

    public void OneStoreEventBtnClick()
    {
        EFUISoundPlay ss = OneStoreEventBtn.GetComponent<EFUISoundPlay>();
        ss.OnApply();

        Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.GAME_EVENT_ONESTORE_PAYBACK_PANEL);
    }

	/// <summary>
	/// The panel or popup is chosen later by AckGoldenPigEvent from the server's joinstate.
	/// </summary>
	public void GoldenPigBtnClick()
	{
		EFUISoundPlay ss = goldenPigBtn.GetComponent<EFUISoundPlay>();
		ss.OnApply();

		Singleton<ApiTrans>.Inst.Push(new GoldenPigEventGet.Req(), AckGoldenPigEvent);
	}
	
    /// <summary>
    /// After opening the chat panel, it also calls ChatBtnClick(true) on the main panel, but only
    /// when MAIN_PANEL is registered in the panel Control map.
    /// </summary>
    public void ChatBtnGrpClick()
    {
        EFUISoundPlay ss = optionBtn.GetComponent<EFUISoundPlay>();
        ss.OnApply();

        Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.CHATING_PANEL);
        if (Global.Manager.UI.Panel.Control.ContainsKey(Enum.UI_PANEL.MAIN_PANEL))
        {
            var mainPanel = (MainPanel)Global.Manager.UI.Panel.Control[Enum.UI_PANEL.MAIN_PANEL];
            mainPanel.ChatBtnClick(true);
        }
    }

    public void NoticeBtnGrpClick()
    {
        Singleton<Platform.DradevoPlatform>.Inst.ShowImageNotice(true);
    }
    public void FairyEffBtnClick()
    {
    }

    /// <summary>
    /// No request is sent from day 8 on, which matches Init hiding the button at that day.
    /// </summary>
    public void NewbieMissonBtnClick()
    {
		if( Global.Data.User.NewbieMission.day < 8 )
		{
			Singleton<ApiTrans>.Inst.Push(new NewbieMissionList.Req(), AckNewbieMissionList);
		}
    }

    /// <summary>
    /// Merges the received steps into NewbieMissionStepList. Keys already present keep their object
    /// and have day, state and value overwritten; new keys store the decoded step object itself.
    /// Then it plays the sound, clears the dot and opens the mission panel. A non-success result
    /// does nothing, and exceptions are logged.
    /// </summary>
    protected void AckNewbieMissionList(string result, string reply, ReqBase reqBase)
    {
        try
        {
            if (result == "success")
            {

                Singleton<ApiTrans>.Inst.IfErrorThrowException(result);

                NewbieMissionList.Ack ack = NJson.Decode<NewbieMissionList.Ack>(reply);

                foreach (var variable in ack.newbiMissionStep)
                {
                    if (Global.Data.User.NewbieMissionStepList.ContainsKey(variable.Key))
                    {
                        Global.Data.User.NewbieMissionStepList[variable.Key].day = variable.Value.day;
                        Global.Data.User.NewbieMissionStepList[variable.Key].state = variable.Value.state;
                        Global.Data.User.NewbieMissionStepList[variable.Key].value = variable.Value.value;
                    }
                    else
                    {
                        NewbieMissionStep data = new NewbieMissionStep();
                        data = variable.Value;
                        Global.Data.User.NewbieMissionStepList.Add(variable.Key, data);
                    }
                }

                EFUISoundPlay ss = NewbieMissonBtn.GetComponent<EFUISoundPlay>();
                ss.OnApply();

                NotifyNewbieMission(false);

                Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.MISSION_NEWBIEDAILY);
            }

        }
        catch (System.Exception e)
        {
            AppLogger.OnException(e);
        }
    }

	/// <summary>
	/// Always sends the request; AckDailyMissionList opens the panel.
	/// </summary>
	public void DailyMissonBtnClick()
	{
		Singleton<ApiTrans>.Inst.Push(new DailyMissionList.Req(), AckDailyMissionList);
	}

	/// <summary>
	/// bfoldClick blocks further clicks until the eventGrp tween finishes and clears it.
	/// SetFoldIcon receives the current bFold before it is flipped, so clicks alternate: false
	/// slides the row out to start plus distance, and the next click slides it back.
	/// </summary>
	public void FoldBtnGrpClick()
    {
	    if ( bfoldClick == false )
	    {
		    bfoldClick = true;
		    SetFoldIcon(bFold);
		    bFold = !bFold;
	    }
	}

    public void PromotionBtnGrpClick()
    {
        Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.SHOP_PANEL, 6, 9999);
    }

	/// <summary>
	/// Passes the mission contents, the normal and special recounts and their update dates to
	/// MISSION_DAILY_SYSTEM in that order, then plays the sound and clears the daily dot. A
	/// non-success result does nothing.
	/// </summary>
	protected void AckDailyMissionList(string result, string reply, ReqBase reqBase)
	{
		try
		{
			if (result == "success")
			{
				Singleton<ApiTrans>.Inst.IfErrorThrowException(result);
				
				DailyMissionList.Ack ack = NJson.Decode<DailyMissionList.Ack>(reply);
				
				Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.MISSION_DAILY_SYSTEM, 
				                                  ack.daily_mission_contents, 
				                                  ack.daily_mission.normal_recount,
				                                  ack.daily_mission.special_recount,
				                                  ack.daily_mission.normal_update_date,
				                                  ack.daily_mission.special_update_date);
				
				EFUISoundPlay ss = DailyMissonBtnGrp.GetComponent<EFUISoundPlay>();
				ss.OnApply();

				NotifyDailyMission(false);
			}
		}
		catch (System.Exception e)
		{
			AppLogger.OnException(e);
		}
	}
    

    public void FairyBoxOpenClick()
    {
    }
	
	
	/// <summary>
	/// Starts a test purchase for billing index idx. It reuses the user's IAP history record when
	/// one exists, records a pending IAPTransTest under the product code (replacing any earlier
	/// one), then asks the server for a transaction id. IapTransIdRecvTest continues the flow.
	/// </summary>
	public void PurchaseTest(int idx, OnNetRecv onRecv)
	{
		AppLogger.Debug("IAP.BuyGoods. idx:{0}", idx);
		IAP item = null;
		if (!Global.Data.User.IAPHistory.ContainsKey(idx))
		{
			item = new IAP(idx);
		}
		else
		{
			item = Global.Data.User.IAPHistory[idx];
		}

		Table.Sheet.Billing.Item billingItem = Singleton<Table.Manager>.Inst.Data.pBilling.Items[idx];

		if (transTestMap.ContainsKey(billingItem.ProductCode))
		{
			transTestMap.Remove(billingItem.ProductCode);
		}

		IAPTransTest trans = new IAPTransTest();
		trans.code = billingItem.ProductCode;
		trans.item = item;
		trans.recv = onRecv;
		trans.retry = false;
		trans.receipt = string.Empty;
		trans.date = Global.Utils.Secs();
		
		transTestMap[trans.code] = trans;

		Singleton<ApiTrans>.Inst.Push(new IapGetTransID.Req(item.ProuctId), IapTransIdRecvTest);
	}

	/// <summary>
	/// Static, so it is shared by every AssetPanel instance. An entry stays until the next
	/// PurchaseTest for the same product code replaces it.
	/// </summary>
	protected static Dictionary<string, IAPTransTest> transTestMap = new Dictionary<string, IAPTransTest>();
	
	/// <summary>
	/// State of one pending test purchase: the product code, the start time from Secs(), the IAP
	/// record and the callback that receives failures.
	/// </summary>
	public class IAPTransTest
	{
		public string code;
		public long date;
		public bool retry;
		public string receipt;
		public IAP item;
		public OnNetRecv recv;
	}

	/// <summary>
	/// Recovers the billing index from the original request and finds the pending transaction by
	/// product code. It stores the IAP in history if absent, sets _s to 2 on the entry at req.idx,
	/// then requests the end-of-process step. Errors raised after the transaction is found go to
	/// its recv callback with the exception message; earlier errors are only logged.
	/// </summary>
	protected void IapTransIdRecvTest(string result, string reply, ReqBase reqBase)
	{ 
		IAPTransTest trans = null;
		
		try
		{
			IapGetTransID.Req req = (IapGetTransID.Req)reqBase;
			Table.Sheet.Billing.Item billingItem = Singleton<Table.Manager>.Inst.Data.pBilling.Items[req.idx];

			if (!transTestMap.ContainsKey(billingItem.ProductCode))
				throw new Exception("__not_existed_trans");
			 
			trans = transTestMap[billingItem.ProductCode];
			Singleton<ApiTrans>.Inst.IfErrorThrowException(result);
			
			if (!Global.Data.User.IAPHistory.ContainsKey(trans.item.ProuctId))
			{ 
				Global.Data.User.IAPHistory[trans.item.ProuctId] = trans.item;
			}
			
			Global.Data.User.IAPHistory[req.idx]._s = 2;

			Singleton<ApiTrans>.Inst.Push(new App.Net.IapEndProcessTest.Req(trans.item.ProuctId), IapResultRecvTest);
		}
		catch (System.Exception e)
		{
			if (trans != null)
			{
				trans.recv((e.Message), null, reqBase);
			}else
			{
				AppLogger.OnException(e);
			}
		}
	}

	/// <summary>
	/// An iap_result of 1 updates the history with the returned IAP. When GetMain_Fairy returns
	/// null, it also applies the reward list, shows the box-open panel and calls ShowFairy. Any
	/// other code shows a toast containing the number. The finally block always closes an active
	/// connecting panel and ends this panel, whether the purchase succeeded, failed or threw.
	/// </summary>
	public void IapResultRecvTest(string result, string reply, ReqBase reqBase)
	{
		try
		{
			IapEndProcessTest.Ack ack = NJson.Decode<IapEndProcessTest.Ack>(reply);

			if (ack.iap_result == 1)
			{
				RewardList rewardList= ack.rewardList;

				if (ack.iap != null)
				{
					Global.Data.User.IAPHistory[ack.iap.ProuctId] = ack.iap;
				}

				if (GameManager.Inst.GetMain_Fairy() == null)
				{
					Global.Box.Arms.ApplyRewardList(rewardList);
				
					Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.NEW_GUILD_BOX_OPEN_PANEL, rewardList);
					GameManager.Inst.ShowFairy();
				}
			}
			else
			{
				Dradevo.Common.ShowToast("Billing Error!! code : " + ack.iap_result);
			}
		}catch (System.Exception e)
		{
			DebugX.LogWarning(e);
			AppLogger.OnException(e);
		}finally
		{	
			if(Global.Manager.UI.Panel.IsActive(Enum.UI_PANEL.CONNECTING_PANEL) == true)
			{
				var connectingPanel = Global.Manager.UI.Panel.LoadPanel(Enum.UI_PANEL.CONNECTING_PANEL);	
				connectingPanel.GetComponent<SubBasePanel>().EndPanel();
			}
			EndPanel();	
		}
	}

	public void SetRushStageInfo(int stage)
	{
		StartCoroutine(CRRushImpatect(stage));
	}

	/// <summary>
	/// Polls once per fixed update, adding Time.deltaTime, until more than 2 seconds have passed.
	/// It then runs the rush animation once and exits. The particle is created lazily on first use.
	/// </summary>
	IEnumerator CRRushImpatect(int stage)
	{
		float time = 0f;

		while (true)
		{
			time += Time.deltaTime;

			if (time > 2f)
			{
				if (rushSatgePartcle == null)
				{
					rushSatgePartcle = new EFUIPartclePlay(StageGrp.transform, "Effect/eff_UI_rush");
				}

				RushStageText.text = stage.ToString();
				StageInfoGrp.gameObject.SetActive(false);
				
				TweenScale stageAniShake = RushStageScale1.transform.GetComponent<TweenScale>() as TweenScale;
				// Clearing onFinished first keeps callbacks from earlier rush runs from stacking.
				// The finish callback hides the rush scale, writes the stage number and restores
				// StageInfoGrp.
				stageAniShake.onFinished.Clear();
				stageAniShake.ResetToBeginning();
				stageAniShake.AddOnFinished(() => { RushStageScale1.SetActive(false); stageText.text = stage.ToString(); StageInfoGrp.gameObject.SetActive(true); });
					
				RushStageScale1.SetActive(true);
				stageAniShake.PlayForward();
				rushSatgePartcle.Play();

				break;
			}            

			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Updates the numeric label and the progress line; StageDP folds the number into one cycle.
	/// </summary>
	public void SetStageInfo(int stage)
	{
		stageText.text = stage.ToString();
		stageDP.SetStageNo(stage);
	}

	public void NotifyAchienement(bool sw)
	{
		achiBtn.Find("Noti").gameObject.SetActive(sw);

	}

	/// <summary>
	/// Raising the inbox dot also calls GetMail on the panel manager; clearing it does not.
	/// </summary>
	public void NotifyInbox(bool sw)
	{
		postBtn.Find("Noti").gameObject.SetActive(sw);

		if(sw)
			Global.Manager.UI.Panel.GetMail();
	}

    /// <summary>
    /// This and NotifyDailyMission recompute the fold button's dot after changing their own.
    /// </summary>
    public void NotifyNewbieMission(bool sw)
    {
        NewbieMissonBtn.Find("Noti").gameObject.SetActive(sw);
        SetFoldBtnNoti();
	}

	public void NotifyStageRanking(bool sw)
	{
		rankBtn.Find("Noti").gameObject.SetActive(sw);
	}

	public void NotifyDailyMission(bool sw)
	{
		DailyMissonBtnGrp.Find("Noti").gameObject.SetActive(sw);
		SetFoldBtnNoti();
	}

	/// <summary>
	/// Reads activeSelf, so it reports the dot's own flag even when a parent is hidden.
	/// </summary>
	public bool IsNotifyAchienement()
	{
		return achiBtn.Find("Noti").gameObject.activeSelf;
	}

	/// <summary>
	/// Lights the achievement dot when any achievement below its MaxLevel has reached the threshold
	/// for its current level, or when any tutorial status equals 1. For example, level 2 with
	/// Ach_Level[2] = 100 and value 120 qualifies. Exceptions are swallowed, which leaves the dot
	/// as it was.
	/// </summary>
	public void SetAchiNotify()
	{
        try
        {

            bool isAchivement = false;
            bool isTutorial = false;

            foreach (App.Net.Achievement info in Global.Data.User.Achievements.Values)
            {
                // Achievements already at or beyond MaxLevel are skipped before the Ach_Level
                // lookup.
                if (Singleton<Table.Manager>.Inst.Data.pAchievement.Items[info.idx].MaxLevel <= info.level)
                {
                    continue;
                }

                if (info.value >= Singleton<Table.Manager>.Inst.Data.pAchievement.Items[info.idx].Ach_Level[info.level])
                {
                    isAchivement = true;
                    break;
                }
            }

			foreach( int status in Global.Manager.UI.Panel.GetTutorialInfo().Values )
			{
				if( status == 1 )
				{
					isTutorial = true;

					break;
				}
			}

            if (isAchivement || isTutorial)
            {
                NotifyAchienement(true);
            }
            else
            {
                NotifyAchienement(false);
            }

       }
       catch (Exception)
       {

       }
    }

	/// <summary>
	/// With a null inbox list the dot is left untouched. Otherwise it is cleared, then raised at
	/// the first item whose state is 1, which also triggers GetMail. Exceptions are swallowed.
	/// </summary>
	public void SetInboxNotify()
	{
		try
		{
			if (Global.Data.User.InboxList == null)
			{
				return;
			}

			NotifyInbox(false);

			foreach( InBox item in Global.Data.User.InboxList )
			{
				if (item.state == 1)
				{
					NotifyInbox(true);

					return;
				}
			}
		}
		catch (Exception)
		{
			
		}
	}


	#region StageGrp

	/// <summary>
	/// Shows clearGrp and restarts its scale tween. On finish it hides clearGrp and resets the
	/// StageGrp tween. onFinished is cleared first so only this callback runs.
	/// </summary>
	public void StarStageClearImage()
	{
		TweenScale stageAniShake = clearGrp.transform.GetComponent<TweenScale>() as TweenScale;
		stageAniShake.onFinished.Clear();
		stageAniShake.ResetToBeginning();
		stageAniShake.AddOnFinished(() => { clearGrp.SetActive(false); ResetStageGrpAnimation(); });
			
		clearGrp.SetActive(true);
		stageAniShake.PlayForward();

		PlayClearStageParticle();
	}

	/// <summary>
	/// The particle is created once and plays only when IsActivePanel reports NONE for the dungeon
	/// panel.
	/// </summary>
	public void PlayClearStageParticle()
	{
		if (clearStagePartcle == null)
		{
			clearStagePartcle = new EFUIPartclePlay(clearGrp.transform, "Effect/eff_shop_open");
		}

		if (Global.Manager.UI.Panel.IsActivePanel(Enum.UI_PANEL.DUNGEON_PANEL) == Enum.UI_PANEL.NONE)
		{
			clearStagePartcle.Play();
		}
	}

	/// <summary>
	/// Collapses StageGrp from full scale to (0, 0, 1), shrinking x and y while keeping z.
	/// ResetToBeginning makes each call replay from full scale.
	/// </summary>
	public void PlayForwardStageGrpAnimation()
	{

		TweenScale stageAniShake = StageGrp.transform.GetComponent<TweenScale>() as TweenScale;

		if (stageAniShake != null)
		{
			stageAniShake.from = Vector3.one;
			stageAniShake.to = new Vector3(0f, 0f, 1f);
			stageAniShake.onFinished.Clear();
			stageAniShake.ResetToBeginning();
			stageAniShake.PlayForward();
		}
	}

	/// <summary>
	/// Returns the StageGrp tween to its start value and drops finish callbacks without playing it.
	/// </summary>
	public void ResetStageGrpAnimation()
	{
		TweenScale stageAniShake = StageGrp.transform.GetComponent<TweenScale>() as TweenScale;

		if (stageAniShake != null)
		{
			stageAniShake.onFinished.Clear();
			stageAniShake.ResetToBeginning();
		}
	}

	#endregion

	/// <summary>
	/// Draws progress through one stage cycle of STAGE_CYCLE_COUNT points. The constructor indexes
	/// the direct children of stageDpGrp/LineGrp by name; the templates "BgGrp", "BgStart",
	/// "LineGrp", "Line" and "SwordIcon" must each exist once, because Dictionary.Add throws on a
	/// duplicate name.
	/// </summary>
	public class StageDP
	{
		protected GameObject root;
		Dictionary<string, Transform> childTFs;
		protected int maxStage;

		protected GameObject swordIcon;
		protected GameObject bossIcon;
		protected GameObject smallBassIcon;

		public StageDP(GameObject stageDpGrp)
		{
			root = stageDpGrp.transform.Find("LineGrp").gameObject;
			maxStage = (int)TableConst.Instance.STAGE_CYCLE_COUNT;
			childTFs = new Dictionary<string, Transform>();

			foreach (Transform child in root.transform)
			{
				childTFs.Add(child.name, child);
			}

			SetBg();
			SetLine();
		}


		public void SetStageNo(int stageNo)
		{
			int calcStageNo = stageNo % maxStage;
			calcStageNo = calcStageNo == 0 ? maxStage : calcStageNo;

			Transform lineGrp = childTFs["LineGrp"];

			foreach (Transform child in lineGrp)
			{
				int number = Convert.ToInt32(child.name);

				if (calcStageNo >= number)
				{
					child.Find("Point").gameObject.SetActive(true);
				}
				else
				{
					child.Find("Point").gameObject.SetActive(false);
				}

				if (calcStageNo > number)
				{
					child.Find("Line").gameObject.SetActive(true);
				}
				else
				{
					child.Find("Line").gameObject.SetActive(false);
				}

				if (calcStageNo == number)
				{
					CheckSwordIcon(child);
				}

				if( number == 1 )
				{
					CheckBossIcon( stageNo );
				}
			}
		}

		protected void CheckBossIcon( int stageNo )
		{
		}


		/// <summary>
		/// On first use the SwordIcon template itself is activated and cached. Every call then
		/// reparents it under the current point, and the final local position is (22, 0, 0).
		/// </summary>
		protected void CheckSwordIcon(Transform tf)
		{
			if (swordIcon == null)
			{
				swordIcon = childTFs["SwordIcon"].gameObject;
				swordIcon.SetActive(true);
			}

			swordIcon.transform.parent = tf;
			swordIcon.transform.position = tf.transform.position;
			swordIcon.transform.localPosition = new Vector3(22, 0, 0);
		}

		/// <summary>
		/// A failure is printed and construction continues on to SetLine.
		/// </summary>
		protected void SetBg()
		{
			try
			{
				LoadItem(childTFs["BgGrp"].gameObject, childTFs["BgStart"].gameObject, "Start");
			}
			catch (Exception e)
			{
				print(e.Message);
			}
		}

		/// <summary>
		/// Clones the "Line" template maxStage times into the inner LineGrp, named "1" to maxStage,
		/// then repositions the grid. SetStageNo parses these names back to integers.
		/// </summary>
		protected void SetLine()
		{
			for (int i = 0; i < maxStage; i++)
			{
				LoadItem(childTFs["LineGrp"].gameObject, childTFs["Line"].gameObject, (i + 1).ToString());
			}

			childTFs["LineGrp"].GetComponent<UIGrid>().Reposition();
		}

		/// <summary>
		/// Returns "Big" when StageRewardDesc has the stage, or when a StageReward row has a
		/// nonzero BoxID and a Reborn of -1 or equal to the user's reborn count; otherwise "Small".
		/// For example, a row with BoxID 7 and Reborn 2 gives "Big" at 2 reborns and "Small" at 3.
		/// </summary>
		protected string GetBossSize(int stageNo)
		{
			if (Singleton<Table.Manager>.Inst.GenData.StageRewardDesc.ContainsKey(stageNo))
			{
				return "Big";
			}

			if (!Singleton<Table.Manager>.Inst.GenData.StageReward.ContainsKey(stageNo))
			{
				return "Small";
			}

			List<Table.Sheet.StageReward.Item> list = Singleton<Table.Manager>.Inst.GenData.StageReward[stageNo];
			
			for (int i = 0; i < list.Count; i++)
			{
				if( list[i].BoxID != 0 && list[i].Reborn == -1 )
				{
					return "Big";
				}
				else if( list[i].BoxID != 0 && list[i].Reborn == Global.Data.User.Reborn.count )
				{
					return "Big";
				}
			}

			return "Small";
		}



		/// <summary>
		/// Instantiates a copy of child under parent with NGUITools.AddChild, activates it in case
		/// the template is inactive, and renames it; lookups by name depend on that rename.
		/// </summary>
		protected GameObject LoadItem(GameObject parent, GameObject child, string name)
		{
			GameObject newObj = NGUITools.AddChild(parent, child);

			newObj.SetActive(true);
			newObj.name = name;

			return newObj;
		}
	}

	/// <summary>
	/// Shows the party level and account icon sprite; calling Init again re-reads both from global
	/// data.
	/// </summary>
	public class AccountIcon
	{
		protected GameObject root;

		UILabel level;
		UISprite accountIcon;

		public AccountIcon(GameObject obj)
		{
			root = obj;
			accountIcon = root.transform.Find("Icon").GetComponent<UISprite>();
			level = root.transform.Find("LevelGrp").Find("Label").GetComponent<UILabel>();
			Init();
		}

		public void Init()
		{
			SetAcountLevel();
			SetAccountIcon();
		}

		protected void SetAcountLevel()
		{
			level.text = Global.Data.User.PartyLv.ToString();
		}

		protected void SetAccountIcon()
		{
			accountIcon.spriteName = Global.Manager.UI.Data.GetAccountIcon();
		}
	}

	/// <summary>
	/// Marks tutorial mode and parents goAttach under the help button's TutorialHelp marker; the
	/// next HelpBtnClick undoes it.
	/// </summary>
	public void AttachHelpClick(GameObject goAttach)
	{
		bIsTutorial = true;
		helpBtn.Find( "TutorialHelp" ).gameObject.SetActive( true );

		Global.Manager.UI.Util.SetChild(helpBtn.Find( "TutorialHelp" ).gameObject, goAttach, -1);
	}

	/// <summary>
	/// Same as AttachHelpClick for the account icon, except the marker is activated after the
	/// object is attached.
	/// </summary>
	public void AttachAccount(GameObject goAttach)
	{
		bIsTutorial = true;

		Global.Manager.UI.Util.SetChild(accouontIconGrp.transform.Find( "TutorialAccount" ).gameObject, goAttach, -1);
		accouontIconGrp.transform.Find( "TutorialAccount" ).gameObject.SetActive( true );
	}

	public void EnableCandyInfo()
	{
		CandyInfoGrp.gameObject.SetActive(true);
		SetCandyInfo();
	}

	public void DisableCandyInfo()
	{
		CandyInfoGrp.gameObject.SetActive( false );
	}

	/// <summary>
	/// Runs only for a user in a guild. It finds the joined guild by UUID and writes "x " plus the
	/// formatted count into the three candy labels, using "x 0" for keys that are absent. A null
	/// candy map resets all labels; outside a guild the labels are left as they were.
	/// </summary>
	public void SetCandyInfo()
	{
		if ( Global.Data.User.Guild != 0 && Global.Data.User.GuildUUID != string.Empty )
		{ 
			Guild.Join guildInfo = Global.Data.Guild.Data.joins.Find ( x => x.uuid == Global.Data.User.GuildUUID);

			StringMap < int > Candy = guildInfo.candy;

			if (Candy != null)
			{
				GameObject Candy1 = CandyInfoGrp.transform.Find ("Candy1/LBGuildCandy1").gameObject;
				GameObject Candy2 = CandyInfoGrp.transform.Find ("Candy2/LBGuildCandy2").gameObject;
				GameObject Candy3 = CandyInfoGrp.transform.Find ("Candy3/LBGuildCandy3").gameObject;

				if (Candy.ContainsKey(7010L))
				{
					// The int count is cast to BigInteger so it uses the same ToDisplay formatting
					// as the gold label.
					Candy1.GetComponent<UILabel> ().text = "x " + ((BigInteger)Candy[7010L]).ToDisplay ();
				}
				else
				{
					Candy1.GetComponent<UILabel> ().text = "x 0";
				}

				if (Candy.ContainsKey(7020L))
				{
					Candy2.GetComponent<UILabel> ().text = "x " + ((BigInteger)Candy[7020L]).ToDisplay ();
				}
				else
				{
					Candy2.GetComponent<UILabel> ().text = "x 0";
				}

				if (Candy.ContainsKey(7030L))
				{
					Candy3.GetComponent<UILabel> ().text = "x " + ((BigInteger)Candy[7030L]).ToDisplay ();
				}
				else
				{
					Candy3.GetComponent<UILabel> ().text = "x 0";
				}
			}
			else
			{
				ResetCandyInfo ();
			}
		} 
	}

	public void ResetCandyInfo()
	{
		GameObject Candy1 = CandyInfoGrp.transform.Find("Candy1/LBGuildCandy1").gameObject;
		GameObject Candy2 = CandyInfoGrp.transform.Find("Candy2/LBGuildCandy2").gameObject;
		GameObject Candy3 = CandyInfoGrp.transform.Find("Candy3/LBGuildCandy3").gameObject;

		Candy1.GetComponent<UILabel>().text = "x 0";
		Candy2.GetComponent<UILabel>().text = "x 0";
		Candy3.GetComponent<UILabel>().text = "x 0";
	}

	/// <summary>
	/// The candy panel is shown only when IsMimic is true and the guild season state is 1;
	/// otherwise it is hidden.
	/// </summary>
	public void CheckShowCandyInfo()
	{
		if ( Global.Data.User.IsMimic == true
			&& Global.Data.Guild.Season.state == 1 )
		{
			EnableCandyInfo();
		}
		else
		{
			DisableCandyInfo();
		}
	}

	
	/// <summary>
	/// Chat is shown only when the user is in a guild and the Controller value of guild controller
	/// entry 1 is nonzero.
	/// </summary>
	public void SetGuildBtn()
	{
		CheckShowCandyInfo();

		if (Global.Data.User.Guild == 0 || Global.Data.User.GuildUUID == string.Empty)
		{
			chatBtn.gameObject.SetActive(false);
		}
		else
		{
			if (Singleton<Table.Manager>.Inst.Data.pGuild_Controller.Items[1].Controller == 0)
			{
				chatBtn.gameObject.SetActive(false);
			}
			else
			{
				chatBtn.gameObject.SetActive(true);
			}
		}
		
		// 자리배치가 변경됨에 따라 재배치 시켜줌
		utilGrp.GetComponent<UIGrid>().Reposition();
	}

	/// <summary>
	/// Remembers the last requested chat dot state, so the parameterless SetChatingNotiAlarm can
	/// re-apply it.
	/// </summary>
	public bool bChatingAlarmFlag = false;


	public void SetChatingNotiAlarm()
	{
		// -----Noti-----
		Transform tradeNotiTf = chatBtn.transform.Find("Noti");
		tradeNotiTf.gameObject.SetActive( bChatingAlarmFlag );
	}
	
	public void SetChatingNotiAlarm( bool bVisible )
	{
		bChatingAlarmFlag = bVisible;
		
		// -----Noti-----
		Transform tradeNotiTf = chatBtn.transform.Find("Noti");
		tradeNotiTf.gameObject.SetActive( bVisible );
	}

	/// <summary>
	/// Active children of eventGrp, in sibling order, captured by SetEventGrp. It sets the fold
	/// distance, the promotion button's end position and the fold dot, and stays null until the
	/// first SetEventGrp, which SetFoldBtnNoti checks.
	/// </summary>
	private List<GameObject> eventGrpList;
	/// <summary>
	/// Fold direction for the next toggle. FoldBtnGrpClick and SetEventGrp(false) flip it;
	/// SetEventGrp(true) keeps it.
	/// </summary>
	private bool bFold;
	/// <summary>
	/// True while a fold tween is playing; cleared when the eventGrp tween finishes.
	/// </summary>
	private bool bfoldClick;
	private float iFoldStartPos;
	/// <summary>
	/// Filled by SetPromotionSale and scanned by CheckPromotionSale.
	/// </summary>
	private List<BillingItem> promotionSaleList;
	public GameObject effObj;
	private GameObject _ClearJumpGauge;
	private UISprite _ClearJumpGaugeUI;
	public EFUIPartclePlay rushSatgePartcle;
	public EFUIPartclePlay clearStagePartcle;

	/// <summary>
	/// Clears the fold dot, re-lays out the grid and rebuilds eventGrpList, then snaps the row to
	/// position without animation. Without bHold it applies bFold and flips it; with bHold it
	/// applies the opposite of bFold and keeps it, which reproduces the layout the last flip
	/// produced. For example, bFold false becomes layout false and then true, and a later bHold
	/// call applies false again.
	/// </summary>
	private void SetEventGrp( bool bHold = false )
	{
		// Noti 초기화.
		FoldBtnGrp.transform.Find("Noti").gameObject.SetActive(false);
		eventGrp.GetComponent<UIGrid> ().Reposition ();

		if(eventGrpList == null)
		{
			eventGrpList = new List<GameObject>();
		}

		eventGrpList.Clear();
	
		SetEventGrpList ( ref eventGrp );

		if (bHold == false)
		{
			SetFoldIconForce(bFold);
			bFold = !bFold;
		}
		else
		{
			SetFoldIconForce(!bFold);
		}

		SetFoldBtnNoti();
	}

	/// <summary>
	/// Appends rather than replaces, so the caller clears eventGrpList first. Hidden children are
	/// left out.
	/// </summary>
	public void SetEventGrpList ( ref GameObject go )
	{
		for ( int i = 0; i < go.transform.childCount; i = (i+1) )
		{
			var child = go.transform.GetChild( i ).gameObject;
			if( child.activeInHierarchy == true )
			{
				eventGrpList.Add( child );
			}
		}
	}

	/// <summary>
	/// Animates the row and the promotion button. count is the active child count capped at
	/// maxPerLine, and distance is abs(cellWidth) times count: cellWidth -80 with 3 active gives
	/// 240. true slides eventGrp from start+240 back to start while the promotion button moves out
	/// to the last item's x plus start plus cellWidth. At least one active child is needed for the
	/// eventGrpList[count - 1] lookup.
	/// </summary>
	public void SetFoldIcon( bool bFold )
	{
		UIGrid eventGrpUIGrid = eventGrp.GetComponent<UIGrid>();

		TweenPosition tween = eventGrp.GetComponent<TweenPosition> ();
		TweenPosition promotionTween = PromotionBtnGrp.GetComponent<TweenPosition> ();

		// Seeding from and to with the current value keeps y and z where they are; only x is
		// overwritten below.
		tween.from = tween.value;
		tween.to = tween.value;
		promotionTween.from = promotionTween.value;
		promotionTween.to = promotionTween.value;

		int count = eventGrpList.Count > eventGrpUIGrid.maxPerLine ? eventGrpUIGrid.maxPerLine : eventGrpList.Count;

		float distance = Math.Abs(eventGrpUIGrid.cellWidth) * count;

		if ( bFold == true )
		{
			tween.from.x = iFoldStartPos + distance;
			tween.to.x = iFoldStartPos;

			promotionTween.from.x = iFoldStartPos;
			promotionTween.to.x = (eventGrpList [count - 1].transform.localPosition.x + iFoldStartPos + eventGrpUIGrid.cellWidth);
		}
		else
		{
			tween.from.x = iFoldStartPos;
			tween.to.x = iFoldStartPos + distance;

			promotionTween.from.x = (eventGrpList [count - 1].transform.localPosition.x + iFoldStartPos + eventGrpUIGrid.cellWidth);
			promotionTween.to.x = iFoldStartPos;
		}

		tween.onFinished.Clear ();
		tween.ResetToBeginning ();
		tween.PlayForward ();

		// Added after PlayForward but still fires when the tween ends; the earlier Clear keeps it
		// the only callback.
		tween.onFinished.Add (new EventDelegate(()=>
			{
				bfoldClick = false;
			}));
		
		promotionTween.onFinished.Clear ();
		promotionTween.ResetToBeginning ();
		promotionTween.PlayForward ();
	}

	/// <summary>
	/// Same geometry as SetFoldIcon, but it writes localPosition directly, plays no tween and
	/// leaves bfoldClick unchanged.
	/// </summary>
	public void SetFoldIconForce( bool bFold )
	{
		UIGrid eventGrpUIGrid = eventGrp.GetComponent<UIGrid>();

		int count = eventGrpList.Count > eventGrpUIGrid.maxPerLine ? eventGrpUIGrid.maxPerLine : eventGrpList.Count;

		float distance = Math.Abs(eventGrpUIGrid.cellWidth) * count;

		Vector3 eventPos = eventGrp.transform.localPosition;
		Vector3 promPos = PromotionBtnGrp.transform.localPosition;

		if ( bFold == true )
		{
			eventPos.x = (iFoldStartPos);
			promPos.x = (eventGrpList [count - 1].transform.localPosition.x + iFoldStartPos + eventGrpUIGrid.cellWidth);

			eventGrp.transform.localPosition = eventPos;
			PromotionBtnGrp.transform.localPosition = promPos;
		}
		else
		{
			eventPos.x = (iFoldStartPos + distance);
			promPos.x = (iFoldStartPos);

			eventGrp.transform.localPosition = eventPos;
			PromotionBtnGrp.transform.localPosition = promPos;
		}
	}

	/// <summary>
	/// Lights the fold button's dot when any button in eventGrpList has a "Noti" child that is
	/// active in the hierarchy, and stops at the first one. Buttons without a Noti child are
	/// ignored.
	/// </summary>
	public void SetFoldBtnNoti()
	{
		if (eventGrpList == null)
		{
			return;
		}
		
		// event Noti 덮어씌우기 작업.
		foreach(GameObject go in eventGrpList)
		{
			Transform t = go.transform.Find("Noti");

			if ( t != null )
			{
				if( t.gameObject.activeInHierarchy == true )
				{
					FoldBtnGrp.transform.Find("Noti").gameObject.SetActive(true);
					return;
				}
			}
		}
		FoldBtnGrp.transform.Find("Noti").gameObject.SetActive(false);
	}

	/// <summary>
	/// Refreshes IAPInfo before filtering, because CheckSaleCondition and CheckHistoryBuy read
	/// purchase records from it.
	/// </summary>
	public void SetPromotionSale()
	{
		if(promotionSaleList == null)
		{
			promotionSaleList = new List<BillingItem>();
		}
		
		promotionSaleList.Clear();
		Global.Manager.UI.Data.IAPInfo.SetData();

		promotionSaleList.AddRange(GetSaleItem());
	}
	/// <summary>
	/// Keeps billing rows that pass each filter in turn: Promotion_Check of 1, a Sale_Icon_Type of
	/// 4 or 6 or a nonzero Sale_Value, no SeriesID, the sale period (end only), the purchase
	/// conditions, remaining purchase allowance and a store code. Each kept row is wrapped as a
	/// BillingItem with 0.
	/// </summary>
	List < BillingItem> GetSaleItem()
	{
		List < BillingItem > list = new List<BillingItem>();

		foreach(Table.Sheet.Billing.Item item in Singleton<Table.Manager>.Inst.Data.pBilling.Items.Values)
		{
			if (item.Promotion_Check != 1)
			{
				continue;
			}

			// 할인기간 설정이 초기화 값(0) 이거나 할인 값(0) 으로 세팅되있을 시 제외
			if (item.Sale_Icon_Type != 4 
				&& item.Sale_Icon_Type != 6
				&& item.Sale_Value == 0
				)
			{
				continue;
			}

			// 시리즈로 판매되는 아이템은 표시하지 않습니다.
			if( item.SeriesID > 0 )
			{
				continue;
			}
			
			//기간 제외
			if(CheckSalePeriod(item, false) == false)
			{
				continue;
			}
			
			//제한 제외
			if(CheckSaleCondition(item) == false)
			{
				continue;
			}
			
			//히스토리 제외
			if(CheckHistoryBuy(item) == false)
			{
				continue;
			}
			
			//마켓에 없는 것 제외
			if(CheckStore(item) == false)
			{
				continue;
			}
			
			list.Add(new BillingItem(item, 0));
		}

        return list;
	}

	/// <summary>
	/// Sale_period 0 rejects and 1 accepts. For 2, the item is rejected once GlobalTime is past
	/// Sale_End and, when bStart is true, before Sale_Start. Any other value accepts. GetSaleItem
	/// passes false so upcoming sales are kept; CheckPromotionSale uses the full window.
	/// </summary>
	public bool CheckSalePeriod(Table.Sheet.Billing.Item item, bool bStart = true)
	{
		switch (item.Sale_period)
		{
		case 0:
			return false;
		case 1:
			return true;
		case 2:

			if ( bStart == true )
			{
				int resultStart = DateTime.Compare ( Convert.ToDateTime ( item.Sale_Start ), Global.Utils.GlobalTime );
				if ( resultStart > 0 ) // 라이브 타임이 Sale_start 보다 작다 (이전이다).
				{
					return false;
				}
			}

			int result = DateTime.Compare ( Convert.ToDateTime ( item.Sale_End ), Global.Utils.GlobalTime );
			if ( result < 0 ) // 라이브 타임이 Sale_end 보다 크다 (이후다).
			{
				return false;
			}
			break;
		}
		return true;
	}

	/// <summary>
	/// Checks run in order and the first decisive one wins: an owned costume group, an owned
	/// excluded character, an unowned required character, and party level bounds each reject. A
	/// reborn count above Condition_Reborn accepts immediately, skipping the stage and
	/// prior-purchase checks; for example, Condition_Reborn 2 with 3 reborns accepts at any stage.
	/// </summary>
	bool CheckSaleCondition( Table.Sheet.Billing.Item item)
	{
		if(item.Condition_NonCostume != 0 && Global.Manager.UI.Data.IsHaveGroupCostume( item.Condition_NonCostume ))
		{
			return false;
		}

		//none_char_id
		if(item.Condition_NoneChar != 0 && Global.Manager.UI.Data.Unit.ContainsKey(item.Condition_NoneChar) && Global.Manager.UI.Data.Unit[item.Condition_NoneChar].isHave == true)
		{
			return false;
		}
		
		//char_id
		
		if(item.Condition_Char != 0 && Global.Manager.UI.Data.Unit.ContainsKey(item.Condition_Char) && Global.Manager.UI.Data.Unit[item.Condition_Char].isHave == false)
		{
			return false;
		}
		//acc_lv_min
		if(item.Condition_AccLv_Min != 0 && Global.Data.User.PartyLv < item.Condition_AccLv_Min)
		{
			return false;
		}
		
		//acc_lv_max
		if(item.Condition_AccLv_Max != 0 && Global.Data.User.PartyLv > item.Condition_AccLv_Max)
		{
			return false;
		}
		
		//reborn_count
		if(item.Condition_Reborn != 0 && Global.Data.User.Reborn.count > item.Condition_Reborn)
		{
			return true;
		}
		
		//stage_no
		if(item.Condition_Stage != 0)
		{
			// A stage condition accepts only when the reborn count equals Condition_Reborn and
			// MaxLv is at least the stage number; otherwise it rejects.
			if(Global.Data.User.Reborn.count == item.Condition_Reborn && Global.Data.User.MaxLv >= item.Condition_Stage)
			{
				return true;
			}
			
			return false;
		}
		
		//buy_product_id
		if(item.Condition_BuyProductID != 0)
		{
	
			Table.Sheet.Billing.Item tmp = Singleton<Table.Manager>.Inst.Data.pBilling.Items[item.Condition_BuyProductID];
			// 판매조건 아이템이 현금성이라면 조건체크 다르게 함.
			if(item.Sale_Type == 7)
			{
				bool buy = Global.Manager.UI.Data.IAPInfo.ContainsKey(item.Condition_BuyProductID);
				if (buy == true) // 있으면
				{
					return true;
				}
			}
			else
			{
				if (CheckHistoryBuy(tmp) == false) // 현금성이 아니라면 지급구매여부체크 반대로 함.
				{
					return true;
				}
			}

			return false;
		}
		
		
		
		return true;
	}

	/// <summary>
	/// Returns true while the item can still be bought. With no IAPInfo record it returns true.
	/// When the record's State is 3, type 1 blocks for good, type 2 blocks when the record's _d has
	/// the same month and day as GlobalTime, type 3 blocks in the same month, and type 4 blocks
	/// when _d falls strictly between Sale_Start and Sale_End. Type 0 and other types never block.
	/// </summary>
	bool CheckHistoryBuy(Table.Sheet.Billing.Item item)
	{
		bool check = Global.Manager.UI.Data.IAPInfo.ContainsKey(item.ProductID);
		
		if( check == false )
		{
			return true;
		}
		
		IAP iap = Global.Manager.UI.Data.IAPInfo[item.ProductID];

        switch (item.Sale_Type)
		{
		case 0:
			return true;
		case 1:
			if(iap.State == 3)
				return false;
			
			break;
		case 2:
			if (iap._d.Month == Global.Utils.GlobalTime.Month)
			{
                if (iap._d.Day == Global.Utils.GlobalTime.Day && iap.State == 3)
				{
					return false;
				}
			}
			break;
		case 3:
			if (iap._d.Month == Global.Utils.GlobalTime.Month && iap.State == 3)
			{
				return false;
			}

			break;
		case 4:
			if (iap.State != 3)
			{
				return true;
			}
			int resultStart = DateTime.Compare(Convert.ToDateTime(item.Sale_Start), iap._d);
			int resultEnd = DateTime.Compare(Convert.ToDateTime(item.Sale_End), iap._d);

			if (resultStart < 0 && resultEnd > 0)
			{
				return false;
			}
			break;
		}
		return true;
	}
	
	/// <summary>
	/// Items whose Google code is string.Empty are dropped from the promotion list.
	/// </summary>
	bool CheckStore(Table.Sheet.Billing.Item item)
	{
		if(item.Google == string.Empty)
		{
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Shows the sale icon and effect when any listed promotion is inside its full sale window;
	/// otherwise it shows the plain icon. SetPromotionSale must have run first so promotionSaleList
	/// is not null.
	/// </summary>
	public void CheckPromotionSale ()
	{
		GameObject icon = PromotionBtnGrp.transform.Find("Icon").gameObject;
		GameObject iconSale = PromotionBtnGrp.transform.Find("IconSale").gameObject;

		foreach( BillingItem item in promotionSaleList )
		{
			if(CheckSalePeriod(item.item))
			{
				iconSale.SetActive(true);
				effObj.SetActive(true);
				icon.SetActive(false);
				return;
			}
		}

		icon.SetActive(true);
		iconSale.SetActive(false);
		effObj.SetActive(false);
	}


}
