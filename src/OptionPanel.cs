/*
 * Runs the options screen. Init finds the language popup's parts and, on the first open only,
 * collects child nodes by name and wires the click handlers. SetData then redraws the language,
 * sound, push, post-processing and frame-rate controls, plus the version and ID labels. Each
 * toggle handler flips a 0/1 value, redraws its on/off pair, and calls ApplyOption, which copies
 * the whole user option record into the shared applyReq and pushes it to the server. Some changes
 * wait for a confirm popup, push waits for a platform callback, and a language change is saved
 * locally only after the server accepts it.
 */
using System;
using System.Collections.Generic;
using Core.Utils;
using static Table.Sheet.Language;
using UnityEngine;
using App.Net;
using App.Enum;
using App.UI;
using Platform;
using Dradevo;
    
    public class OptionPanel : TSBasePanel
    {
        /// <summary>
        /// Child nodes of mainPanel keyed by name, filled on the first Init. Its null check limits
        /// SetBasePrefab and SetEvent to that first open. SetLanguage reads the LBLanguageName
        /// entry from it, so Init must run before SetLanguage.
        /// </summary>
        Dictionary<string,UnityNode> nodes;

		// 닫기 버튼
        public GameObject goCloseBtn;

        // 언어 선택
        public GameObject goLanguagePoplist;
		// popuplist setting
        private UIPopupList _goLanguagePoplist;
        /// <summary>
        /// Label under the popup named LBLanguageName. SetLanguageSelecter writes the current
        /// language name here, and SetLanguage reads a node found under the same child name.
        /// </summary>
        private UILabel _goLanguagePoplist_Label;

		//배경음 ON/OFF
		public GameObject goMusicBtn;
		/// <summary>
		/// Background-music on/off visuals. After SetBackMusic, one object of each pair is active
		/// and the other is inactive.
		/// </summary>
		public GameObject _goMusicBtn_BgOn;
		public GameObject _goMusicBtn_BgOff; 
		public UILabel _goMusicBtn_Label_On;
		public UILabel _goMusicBtn_Label_Off;

		// 효과음
		public GameObject GOSoundEffBtn_On_Btn;
        public GameObject GOSoundEffBtn_Off_Btn;

		public UILabel GOSoundEffBtn_On_Label;
		public UILabel GOSoundEffBtn_Off_Label;

		// 알림
		public GameObject GOPushBtn_On_Btn;
        public GameObject GOPushBtn_Off_Btn;

		public UILabel GOPushBtn_On_Label;
		public UILabel GOPushBtn_Off_Label;

		//그래픽설정
		public GameObject GOPostProcessingBtn_On_Btn;
        public GameObject GOPostProcessingBtn_Off_Btn;

		public UILabel GOPostProcessingBtn_On_Label;
		public UILabel GOPostProcessingBtn_Off_Label;

		public UILabel _LBVersion;
		public UILabel _LBPlayID;

		public GameObject GOPvPAutoBtn_On_Btn;
		public GameObject GOPvPAutoBtn_Off_Btn;

		public UILabel GOPvPAutoBtn_On_Label;
		public UILabel GOPvPAutoBtn_Off_Label;

		public GameObject GOLvAutoBtn_On_Btn;
		public GameObject GOLvAutoBtn_Off_Btn;

		public UILabel GOLvAutoBtn_On_Label;
		public UILabel GOLvAutoBtn_Off_Label;

		public GameObject GOLogoutBtn;
		public GameObject GOLinkBtn;
		public GameObject GOSoundEffBtn;
		public GameObject GOPostProcessingBtn;
		public GameObject GOResetBtn;
		public GameObject GOInquiryBtn;
		public GameObject GOPushBtn;

		public GameObject GOCommnityBtn;
	
		public GameObject GOFPS_35;
		public GameObject GOFPS_45;
		public GameObject GOFPS_60;

		/// <summary>
		/// Selected and unselected markers for the three frame-rate buttons. SetFPS turns every
		/// "on" marker off and then turns one back on.
		/// </summary>
		public GameObject _GOFPS_35_On_Btn;
		public GameObject _GOFPS_35_Off_Btn;
		public GameObject _GOFPS_45_On_Btn;
		public GameObject _GOFPS_45_Off_Btn;
		public GameObject _GOFPS_60_On_Btn;
		public GameObject _GOFPS_60_Off_Btn;

        // API Apply 파라메터
        private OptionSet.Req applyReq = new OptionSet.Req();

        /// <summary>
        /// Language code read from the user option. SetLanguage records it before the change, and
        /// OnRevLanguage refreshes it once the server accepts the change.
        /// </summary>
        private string nowLang = string.Empty;
        /// <summary>
        /// Frame rate picked by the last ClickFPS. The confirm action for 60 reads this field when
        /// it runs, not a copy taken at click time.
        /// </summary>
        private int _FPS = 0;
		/// <summary>
		/// The popup components are resolved before SetData because SetLanguageSelecter returns
		/// early when any of them is missing. The last line points applyReq at the user option
		/// record; ApplyOption sets this again before each push.
		/// </summary>
		public override void Init(UI_PANEL panel, object[] data = null)
		{
			base.Init(panel, data);
			if(goLanguagePoplist != null)
			{
				_goLanguagePoplist 		= goLanguagePoplist.GetComponent<UIPopupList>();

				if (goLanguagePoplist.transform.Find("LBLanguageName") != null)
				{
					_goLanguagePoplist_Label= goLanguagePoplist.transform.Find("LBLanguageName").GetComponent<UILabel>();
				}
				
			}

			if (nodes == null)
			{
				// GetAllChild maps the panel's descendants by name. SetBasePrefab and SetEvent
				// follow in this block, so both run only on the first open.
				nodes = Global.Manager.UI.Util.GetAllChild(mainPanel.transform);
				SetBasePrefab();
				SetEvent();
			}

			SetData();

			applyReq.option = Global.Data.User.Option;
		}

		public override void EndPanel()
        {
			base.EndPanel();
		}

		protected override void SetBasePrefab()
		{
			base.SetBasePrefab();
		}

        private void SetData()
        {
            SetLanguageSelecter();
			SetBackMusic();
			SetEffecSound();
			SetPush();
			SetPostProcessing();
			SetVersionInfo();
			SetNickName();

			// Outside the editor, a device that reports no vibration support, no GPU instancing
			// support and an Intel processor gets its target frame rate set to 60 before SetFPS
			// draws the frame-rate buttons.
			if (!SystemInfo.supportsVibration && !SystemInfo.supportsInstancing && SystemInfo.processorType.Contains("Intel") && !Application.isEditor)
			{
				Application.targetFrameRate = 60;
			}
			SetFPS();			
		}

		/// <summary>
		/// 언어 선택 list box 셋팅
		/// </summary>
		private void SetLanguageSelecter()
		{
			if (goLanguagePoplist == null) {
				return;
			}

			if (_goLanguagePoplist == null) {
				return;
			}
			if (_goLanguagePoplist_Label == null) {
				return;
			}

			//초기 언어 선택 
			var selectLangueageCode  = Global.Info.Language ?? "KO";
			
			
			// Walks every language table row. The row whose code matches the current language (KO
			// when none is set) supplies the label text. Only rows with the five listed codes are
			// added to the popup, so a current language outside those five appears on the label
			// but cannot be picked.
			var dicLanguageData = Table.Manager.Inst.Data.pLanguage.Items.GetEnumerator();
			// The list is cleared first so reopening the panel does not add every name a second
			// time.
			_goLanguagePoplist.items.Clear();

			while (dicLanguageData.MoveNext ()) {
				Item langData = dicLanguageData.Current.Value;
				if (langData.CountryCode == selectLangueageCode) {
					_goLanguagePoplist_Label.text = langData.CountryName;
				}

				if (langData.CountryCode == "KO"|| langData.CountryCode == "EN" 
					|| langData.CountryCode == "JP"|| langData.CountryCode == "CT"
					|| langData.CountryCode == "CS") {
					_goLanguagePoplist.items.Add(langData.CountryName);
				}
			}

			// The enumerator was taken by hand rather than through foreach, so it is disposed
			// here.
			dicLanguageData.Dispose();
		}

		/// <summary>
		/// setting : backmusic enable
		/// </summary>
		private void SetBackMusic()
		{
			if (goMusicBtn == null) {
				return;
			}

			// A value of 1 draws the on state; any other value draws the off state. Each state
			// shows one background object and one label, and the label text comes from the UI text
			// table.
			var bm = Global.Data.User.Option.BackMusic;

			if (bm == 1) { // SOUND_ON
				if (_goMusicBtn_BgOn != null) {
					_goMusicBtn_BgOn.SetActive (true);
				}
				if (_goMusicBtn_BgOff != null) {
					_goMusicBtn_BgOff.SetActive (false);
				}

				if (_goMusicBtn_Label_On != null) {
					_goMusicBtn_Label_On.gameObject.SetActive (true);
					_goMusicBtn_Label_On.text = Table.Manager.Inst.Data.pUIText.Items["UI_ETC_028"].Text;	
				}
				
				if (_goMusicBtn_Label_Off != null) {
					_goMusicBtn_Label_Off.gameObject.SetActive (false);	
				}
			} 
			else { // SOUND_OFF
				if (_goMusicBtn_BgOn != null) {
					_goMusicBtn_BgOn.SetActive (false);
				}
				if (_goMusicBtn_BgOff != null) {
					_goMusicBtn_BgOff.SetActive (true);
				}
				
				if (_goMusicBtn_Label_On != null) {
					_goMusicBtn_Label_On.gameObject.SetActive (false);	
				}

				if (_goMusicBtn_Label_Off != null) {
					_goMusicBtn_Label_Off.gameObject.SetActive (true);	
					_goMusicBtn_Label_Off.text = Table.Manager.Inst.Data.pUIText.Items["UI_ETC_029"].Text;
				}
			}
		}
		/// <summary>
		/// Draws the effect sound value the same way SetBackMusic draws music. There is no
		/// container-object check here, so the pairs are always updated.
		/// </summary>
		private void SetEffecSound()
		{
			var bm = Global.Data.User.Option.EffectMusic;

			if (bm == 1) { // SOUND_ON
				if (GOSoundEffBtn_On_Btn != null) {
					GOSoundEffBtn_On_Btn.SetActive (true);
				}
				if (GOSoundEffBtn_Off_Btn != null) {
					GOSoundEffBtn_Off_Btn.SetActive (false);
				}

				if (GOSoundEffBtn_On_Label != null) {
					GOSoundEffBtn_On_Label.gameObject.SetActive (true);
					GOSoundEffBtn_On_Label.text = Table.Manager.Inst.Data.pUIText.Items ["UI_ETC_028"].Text;	
				}

				// Uses Unity's implicit bool conversion on the object, which behaves like the !=
				// null checks beside it.
				if (GOSoundEffBtn_Off_Label) {
					GOSoundEffBtn_Off_Label.gameObject.SetActive (false);	
				}

			} 
			else { // SOUND_OFF
				if (GOSoundEffBtn_On_Btn != null) {
					GOSoundEffBtn_On_Btn.SetActive (false);
				}
				if (GOSoundEffBtn_Off_Btn != null) {
					GOSoundEffBtn_Off_Btn.SetActive (true);
				}

				if (GOSoundEffBtn_On_Label != null) {
					GOSoundEffBtn_On_Label.gameObject.SetActive (false);	
				}
				if (GOSoundEffBtn_Off_Label != null) {
					GOSoundEffBtn_Off_Label.gameObject.SetActive (true);	
					GOSoundEffBtn_Off_Label.text = Table.Manager.Inst.Data.pUIText.Items ["UI_ETC_029"].Text;
				}
			}
		}
		private void SetPush()
		{
			// Only draws the stored value. The value itself changes in SetPushEnableCallback,
			// after the platform confirms the switch.
			var bm = Global.Data.User.Option.Push;

			if (bm == 1) {
				if (GOPushBtn_On_Btn != null) {
					GOPushBtn_On_Btn.SetActive (true);
				}
				if (GOPushBtn_Off_Btn != null) {
					GOPushBtn_Off_Btn.SetActive (false);
				}

				if (GOPushBtn_On_Label != null) {
					GOPushBtn_On_Label.gameObject.SetActive (true);
					GOPushBtn_On_Label.text = Table.Manager.Inst.Data.pUIText.Items ["UI_ETC_028"].Text;	
				}

				if (GOPushBtn_Off_Label != null) {
					GOPushBtn_Off_Label.gameObject.SetActive (false);	
				}

			} 
			else {
				if (GOPushBtn_On_Btn != null) {
					GOPushBtn_On_Btn.SetActive (false);
				}
				if (GOPushBtn_Off_Btn != null) {
					GOPushBtn_Off_Btn.SetActive (true);
				}

				if (GOPushBtn_On_Label != null) {
					GOPushBtn_On_Label.gameObject.SetActive (false);	
				}
				if (GOPushBtn_Off_Label != null) {
					GOPushBtn_Off_Label.gameObject.SetActive (true);	
					GOPushBtn_Off_Label.text = Table.Manager.Inst.Data.pUIText.Items ["UI_ETC_029"].Text;
				}
			}
		}
		private void SetPostProcessing()
		{
			// Same 1-means-on drawing as the sound toggles, for the post-processing value.
			var data = Global.Data.User.Option.PostProcessing;

			if (data == 1) {
				if (GOPostProcessingBtn_On_Btn != null) {
					GOPostProcessingBtn_On_Btn.SetActive (true);
				}
				if (GOPostProcessingBtn_Off_Btn != null) {
					GOPostProcessingBtn_Off_Btn.SetActive (false);
				}
				
				if (GOPostProcessingBtn_On_Label != null) {
					GOPostProcessingBtn_On_Label.gameObject.SetActive (true);
					GOPostProcessingBtn_On_Label.text = Table.Manager.Inst.Data.pUIText.Items ["UI_ETC_028"].Text;	
				}
				
				if (GOPostProcessingBtn_Off_Label != null) {
					GOPostProcessingBtn_Off_Label.gameObject.SetActive (false);	
				}
				
			} 
			else {
				if (GOPostProcessingBtn_On_Btn != null) {
					GOPostProcessingBtn_On_Btn.SetActive (false);
				}
				if (GOPostProcessingBtn_Off_Btn != null) {
					GOPostProcessingBtn_Off_Btn.SetActive (true);
				}
				
				if (GOPostProcessingBtn_On_Label != null) {
					GOPostProcessingBtn_On_Label.gameObject.SetActive (false);	
				}
				if (GOPostProcessingBtn_Off_Label != null) {
					GOPostProcessingBtn_Off_Label.gameObject.SetActive (true);	
					GOPostProcessingBtn_Off_Label.text = Table.Manager.Inst.Data.pUIText.Items ["UI_ETC_029"].Text;
				}
			}
			// After redrawing, the main, lethal and shake camera singletons are told to refresh
			// their post-processing. This happens on every SetData and on every post-processing
			// change, and none of the three instances is null-checked.
			MainCamera.Instance.gameObject.GetComponent<MainCamera>().RefreshPostProcess();
			LethalCamera.Instance.RefreshPostProcess();
			ShakeCamera.Instance.RefreshPostProcess();
		}

		/// <summary>
		/// 앱 기본 정보 설정
		/// </summary>
		private void SetVersionInfo()
		{
			if (_LBVersion != null) {
				// The label is the localized prefix followed by Version, Bundle and Build joined
				// with dots. For example, constants 1, 2 and 3 give "prefix 1.2.3".
				_LBVersion.text = Table.Manager.Inst.Data.pUIText.Items["UI_ETC_040"].Text + " " + App.Const.Version +"."+App.Const.Bundle+"."+App.Const.Build;
			}
		}

		private void SetMarketIcon()
		{
		}

		/// <summary>
		/// 유저 PlayID
		/// </summary>
		private void SetNickName()
		{
			string playID = string.Empty;

			// The platform user key is shown after a localized prefix. If the key is null, C#
			// concatenation leaves just the prefix and a space.
			playID = DradevoPlatform.Inst.GetUserKey();

			if (_LBPlayID != null) {
				_LBPlayID.text = Table.Manager.Inst.Data.pUIText.Items ["UI_ETC_305"].Text + " " + playID;
			}

		}

		/// <summary>
		/// PvP Auto
		/// </summary>
		private void SetPvPAutoBtn()
		{
			// Reads the PvP auto value from Global.Info rather than from the user option record,
			// with the same rule: 1 is on, anything else is off.
			var param = Global.Info.PvPAuto;

			if (param == 1) {
				if (GOPvPAutoBtn_On_Btn != null) {
					GOPvPAutoBtn_On_Btn.SetActive (true);
				}
				if (GOPvPAutoBtn_Off_Btn != null) {
					GOPvPAutoBtn_Off_Btn.SetActive (false);
				}
				
				if (GOPvPAutoBtn_On_Label != null) {
					GOPvPAutoBtn_On_Label.gameObject.SetActive (true);
					GOPvPAutoBtn_On_Label.text = Table.Manager.Inst.Data.pUIText.Items ["UI_ETC_028"].Text;	
				}
				
				if (GOPvPAutoBtn_Off_Label != null) {
					GOPvPAutoBtn_Off_Label.gameObject.SetActive (false);	
				}
				
			} 
			else {
				if (GOPvPAutoBtn_On_Btn != null) {
					GOPvPAutoBtn_On_Btn.SetActive (false);
				}
				if (GOPvPAutoBtn_Off_Btn != null) {
					GOPvPAutoBtn_Off_Btn.SetActive (true);
				}
				
				if (GOPvPAutoBtn_On_Label != null) {
					GOPvPAutoBtn_On_Label.gameObject.SetActive (false);	
				}
				if (GOPvPAutoBtn_Off_Label != null) {
					GOPvPAutoBtn_Off_Label.gameObject.SetActive (true);	
					GOPvPAutoBtn_Off_Label.text = Table.Manager.Inst.Data.pUIText.Items ["UI_ETC_029"].Text;
				}
			}
		}
		/// <summary>
		/// LEVEL UP AUTO
		/// </summary>

		private void SetLevelUpAutoBtn()
		{
			// Draws the level-up auto value from Global.Info with the same 1-means-on rule.
			var param = Global.Info.LevelUpAuto;
			
			if (param == 1) {
				if (GOLvAutoBtn_On_Btn != null) {
					GOLvAutoBtn_On_Btn.SetActive (true);
				}
				if (GOLvAutoBtn_Off_Btn != null) {
					GOLvAutoBtn_Off_Btn.SetActive (false);
				}
				
				if (GOLvAutoBtn_On_Label != null) {
					GOLvAutoBtn_On_Label.gameObject.SetActive (true);
					GOLvAutoBtn_On_Label.text = Table.Manager.Inst.Data.pUIText.Items ["UI_ETC_028"].Text;	
				}
				
				if (GOLvAutoBtn_Off_Label != null) {
					GOLvAutoBtn_Off_Label.gameObject.SetActive (false);	
				}
				
			} 
			else {
				if (GOLvAutoBtn_On_Btn != null) {
					GOLvAutoBtn_On_Btn.SetActive (false);
				}
				if (GOLvAutoBtn_Off_Btn != null) {
					GOLvAutoBtn_Off_Btn.SetActive (true);
				}
				
				if (GOLvAutoBtn_On_Label != null) {
					GOLvAutoBtn_On_Label.gameObject.SetActive (false);	
				}
				if (GOLvAutoBtn_Off_Label != null) {
					GOLvAutoBtn_Off_Label.gameObject.SetActive (true);	
					GOLvAutoBtn_Off_Label.text = Table.Manager.Inst.Data.pUIText.Items ["UI_ETC_029"].Text;
				}
			}
		}

		public void SetFPS()
		{
			// Every "on" marker is turned off and every "off" marker on, so only the branch below
			// decides which single choice appears selected.
			if (_GOFPS_35_On_Btn != null) {
				_GOFPS_35_On_Btn.SetActive (false);
			}
			if (_GOFPS_35_Off_Btn != null) {
				_GOFPS_35_Off_Btn.SetActive (true);
			}
			if (_GOFPS_45_On_Btn != null) {
				_GOFPS_45_On_Btn.SetActive (false);
			}
			if (_GOFPS_45_Off_Btn != null) {
				_GOFPS_45_Off_Btn.SetActive (true);
			}
			if (_GOFPS_60_On_Btn != null) {
				_GOFPS_60_On_Btn.SetActive (false);
			}
			if (_GOFPS_60_Off_Btn != null) {
				_GOFPS_60_Off_Btn.SetActive (true);
			}

			// On the two listed device models, the 45 and 60 buttons are hidden and 35 is shown as
			// selected. The stored value is not read or changed in this case.
			if (SystemInfo.deviceModel == "iPhone6.2" || SystemInfo.deviceModel == "iPhone6.1") {
				GOFPS_45.gameObject.SetActive(false);
				GOFPS_60.gameObject.SetActive(false);

				_GOFPS_35_On_Btn.SetActive(true);
			}else {
				// A stored value other than 35 or 60, such as an unset 0, is rewritten to 45 in
				// the option record and shown as 45. Nothing is sent to the server from here.
				switch (Global.Data.User.Option.FPS) {
				case 35:
					_GOFPS_35_On_Btn.SetActive(true);
					break;
				case 60:
					_GOFPS_60_On_Btn.SetActive (true);
					break;
				default :
					Global.Data.User.Option.SetFPS(45);
					_GOFPS_45_On_Btn.SetActive(true);
					break;
				}
			}

			// Runs last, after the stored value may have been normalized to 45 above.
			Global.Data.User.ResetFPS();
		}

		private void SetEvent()
		{
			// Wires each button that is present. Assigning onClick replaces any earlier handler
			// rather than adding one. All three frame-rate buttons share ClickFPS, which tells
			// them apart by reference.
			if (goCloseBtn != null) {
				UIEventListener.Get (goCloseBtn).onClick = ClickCloseBtn;
			}

			if (GOLogoutBtn != null) {
				UIEventListener.Get (GOLogoutBtn).onClick = ClickLogoutBtn;
			}

			if (goMusicBtn != null) {
				UIEventListener.Get (goMusicBtn).onClick = ClickMusicBtn;
			}
			
			if (GOLinkBtn != null) {
				UIEventListener.Get (GOLinkBtn).onClick = ClickLinkBtn;
			}
			
			if (GOSoundEffBtn != null) {
				UIEventListener.Get (GOSoundEffBtn).onClick = ClickSoundEffBtn;
			}

			if (GOPushBtn != null) {
				UIEventListener.Get (GOPushBtn).onClick = ClickPushBtn;
			}
			
			if (GOPostProcessingBtn != null) {
				UIEventListener.Get (GOPostProcessingBtn).onClick = ClickPostProcessingBtn;
			}

			if (GOResetBtn != null) {
				UIEventListener.Get (GOResetBtn).onClick = ClickAccountResetBtn;
			}
			
			if (GOInquiryBtn != null) {
				UIEventListener.Get (GOInquiryBtn).onClick = ClickInquiryBtn;
			}	
			
			if (GOCommnityBtn != null) {
				UIEventListener.Get (GOCommnityBtn).onClick = ClickCafeBtn;
			}

			if (GOFPS_35 != null) {
				UIEventListener.Get (GOFPS_35).onClick = ClickFPS;
			}

			if (GOFPS_45 != null) {
				UIEventListener.Get (GOFPS_45).onClick = ClickFPS;
			}

			if (GOFPS_60 != null) {
				UIEventListener.Get (GOFPS_60).onClick = ClickFPS;
			}
		}

		private void ClickAccountResetBtn(GameObject go)
		{
            // A user with a nonzero Guild and a non-empty GuildUUID only gets a message popup and
            // cannot reach the withdraw confirmation.
            if(Global.Data.User.Guild != 0 && Global.Data.User.GuildUUID != string.Empty)
            {
                Global.Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL, new object[] { Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText("UI_GUILD_152") });
                return;
            }

            // The withdraw request is sent only if the user confirms. OnWithdraw clears the app
            // when the reply reports success.
            System.Action yesAction = () =>
            {
                Withdraw.Req param = new Withdraw.Req();
                ApiTrans.Inst.Push(param, OnWithdraw);
            };
            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.CONFRIM_PANEL, new object[] { "UI_ETC_142", "UI_ETC_143", yesAction });
		}

		private void ClickLogoutBtn(GameObject go)
        {
            // The logout popup receives a title, a body and two actions. One opens the platform
            // profile screen; the other logs out and reports back to LogoutCallback.
            System.Action profileAction = () => {
                Core.Utils.Singleton<DradevoPlatform>.Inst.ShowProfileByUI();
            };

            System.Action yesAction = () => {
                Core.Utils.Singleton<DradevoPlatform>.Inst.Logout(LogoutCallback);
            };
            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.LOGOUT_PANEL, new object[] { 
                                                                 Global.Manager.UI.Util.UIText("UI_ETC_244"), 
                                                                 Global.Manager.UI.Util.UIText("UI_ETC_245"),
                                                                 profileAction, 
                                                                 yesAction });

		}

		/// <summary>
		/// 로그아웃 콜백 처리
		/// </summary>
		/// <param name="result">Result.</param>
		private void LogoutCallback (Result result)
        {
			// On success, app state is cleared and a logout tracking event is sent. On failure, a
			// toast shows the error code and message.
			if (result.Success) {
                Core.Utils.Singleton<DradevoPlatform>.Inst.ClearApp();
                Core.Utils.Singleton<Platform.DradevoTrackerPlatform>.Inst.TrackerEventLogout();
			}
            else {
                Dradevo.Common.ShowToast(result.ErrorCode + " : " + result.ErrorMessage);
			}
		}

		private void OnWithdraw(string result, string reply, ReqBase reqBase)
		{
			try {
				// Any result other than the literal "success" is thrown and caught right away, so
				// it is only logged through AppLogger and no popup appears.
				switch(result)
				{
				case "success":
					Core.Utils.Singleton<DradevoPlatform>.Inst.ClearApp();
					break;
				default :
					throw new Exception(result);
				}
			} catch(Exception e) {
				AppLogger.OnException(e, false);
			}
		}
		private void ClickMusicBtn(GameObject go)
		{
			var data = Global.Data.User.Option.BackMusic;

			// Maps 0 to 1 and any other value to 0, then redraws and saves that value to the
			// server.
			data = data == 0  ? 1 : 0;

			Global.Data.User.Option.SetBackMusic(data);
			SetBackMusic();

			ApplyOption();

			// The same value is also stored in PlayerPrefs under BackMusic, and Save writes it to
			// disk immediately.
			PlayerPrefs.SetInt ("BackMusic", data);
			PlayerPrefs.Save ();

			// The new value also switches the music that is actually playing: 0 stops background
			// music and 1 starts it.
			if(data == 0)
			{
				GameManager.Inst.StopBGM();
			}
			else
			{
				GameManager.Inst.StartBGM();
			}
		}
		
		private void ClickLinkBtn(GameObject go)
		{
			
            Core.Utils.Singleton<DradevoPlatform>.Inst.ShowProfileByUI();
		}

		private void ClickCafeBtn(GameObject go)
		{
            // Opens the platform web view with the text for UI_ETC_270. The result callback
            // ignores its result.
            Core.Utils.Singleton<DradevoPlatform>.Inst.ShowWebviewByUI(Global.Manager.UI.Util.UIText("UI_ETC_270"),
                                                                      (Result result) => { return; },
																	  true);
		}

		private void ClickSoundEffBtn(GameObject go)
		{				
			// Same flow as ClickMusicBtn, but it uses the effect sound value and the EffectMusic
			// PlayerPrefs key, and it switches the ambient track through StopAMB and StartAMB.
			var param = Global.Data.User.Option.EffectMusic;
			param = param == 0  ? 1 : 0;
			Global.Data.User.Option.SetEffectMusic( param);
			SetEffecSound ();

			//// 옵션값 설정 Api Call
			ApplyOption ();

			PlayerPrefs.SetInt ("EffectMusic", param);
			PlayerPrefs.Save ();

			if(param == 0)
			{
				GameManager.Inst.StopAMB();
			}
			else
			{
				GameManager.Inst.StartAMB();
			}
		}

		private void ClickPushBtn(GameObject go)
		{
			// Only computes the target state, which is true when push is currently 0. The stored
			// value is flipped later in SetPushEnableCallback, and the connecting panel stays up
			// until that callback runs.
			var data = Global.Data.User.Option.Push;
			bool onoff = data == 0 ? true : false;

			Global.Manager.UI.Panel.ShowPanel (UI_PANEL.CONNECTING_PANEL);
			Core.Utils.Singleton<DradevoPlatform>.Inst.SetPushEnable(onoff, SetPushEnableCallback);
		}
		private void ClickPostProcessingBtn(GameObject go)
		{
			var sw = Global.Data.User.Option.PostProcessing;
			
			sw = sw == 0  ? 1 : 0;

			// Turning post-processing on waits for a confirm popup, and nothing changes if the
			// popup is dismissed. Turning it off applies at once. The lambda captures sw, so it
			// saves the value computed at click time.
			if(sw == 1)
			{
				System.Action changeAction = () => {				
					Global.Data.User.Option.SetPostProcessing(sw);
					SetPostProcessing ();
					ApplyOption();
				};

				Global.Manager.UI.Panel.ShowPanel(UI_PANEL.CONFRIM_PANEL, new object[] { "UI_ETC_294", "UI_ETC_295", changeAction });
			}
			else
			{
				Global.Data.User.Option.SetPostProcessing(sw);
				SetPostProcessing ();
				ApplyOption();
			}		
		}

		private void ClickMarketBtn(GameObject go)
        {
		}

		private void ClickInquiryBtn(GameObject go)
		{
            Core.Utils.Singleton<DradevoPlatform>.Inst.ShowCustomServiceByUI();
		}

		private void ClickPvPAuto(GameObject go)
        {
			// Flips the PvP auto value held in Global.Info, redraws that pair, then pushes the
			// user option record through ApplyOption.
			var param = Global.Info.PvPAuto;
			
			param = param == 0  ? 1 : 0;
			
			Global.Info.SetPvPAuto(param);
			SetPvPAutoBtn ();
			//// 옵션값 설정 Api Call
			ApplyOption();
		}

		/// <summary>
		/// Levels up auto.
		/// </summary>
		/// <param name="go">Go.</param>
		private void ClickLevelUpAuto(GameObject go)
        {
			// Unlike the other toggles, this calls no ApplyOption. It passes the new state to the
			// panel manager's AutoLevelUp, true when the value became 1.
			var param = Global.Info.LevelUpAuto;
			
			param = param == 0  ? 1 : 0;

			bool onoff = param == 0 ? false : true;
			
			Global.Info.SetLevelUpAuto(param);
			SetLevelUpAutoBtn ();
			Global.Manager.UI.Panel.AutoLevelUp(onoff);
		}

		private void ClickFPS(GameObject go)
        {
			// Any sender other than the 35 and 60 buttons counts as 45.
			if (GOFPS_35 == go) {
				_FPS = 35;
			}else if (GOFPS_60 == go){
				_FPS = 60;
			}else {
				_FPS = 45;
			}

			// 35 and 45 are stored, redrawn and sent at once. 60 goes through the same confirm
			// popup as post-processing, and saving waits until the user confirms.
			if (_FPS == 35 || _FPS == 45) {
						Global.Data.User.Option.SetFPS(_FPS);
						SetFPS();
						ApplyOption();
			}else {
				System.Action changeAction = () => {				
					Global.Data.User.Option.SetFPS(_FPS);
					SetFPS();
					ApplyOption();
				};
				
				Global.Manager.UI.Panel.ShowPanel(UI_PANEL.CONFRIM_PANEL, new object[] { "UI_ETC_294", "UI_ETC_295", changeAction });
			}
		}

		public void SetLanguage()
		{
			// The displayed name must exactly equal a table row's CountryName. The first matching
			// row's code is stored and sent with OnRevLanguage as the reply handler. If no row
			// matches, nothing is saved or sent.
			var label = nodes["LBLanguageName"].Label.text;

			var enumerator = Table.Manager.Inst.Data.pLanguage.Items.GetEnumerator();

			nowLang = Global.Data.User.Option.Languge;


			while (enumerator.MoveNext())
			{
				Item data = enumerator.Current.Value;
				if (label == data.CountryName)
				{
					Global.Data.User.Option.SetLanguage(data.CountryCode);
					ApplyOption(OnRevLanguage);
					break;
				}
			}

			enumerator.Dispose();
		}

		public void OnRevLanguage(string result, string reply, ReqBase reqBase = null)
		{
			try
			{
				// A non-success result is thrown and caught below, where the result string is
				// looked up as a UI text key for the error popup.
				if (result != "success")
				{
					throw new Exception(result);
				}

                string subTopic = string.Empty;
                    
                Core.Utils.AppLogger.Debug("FirebaseMessaging.Subscribe:{0}", new object[] {subTopic});

				// Only after the server accepts is the code copied into nowLang and into
				// PlayerPrefs under language. The confirm popup's action then clears the app
				// through the platform.
				nowLang = Global.Data.User.Option.Languge;
				PlayerPrefs.SetString("language",nowLang);
				PlayerPrefs.Save();

                System.Action confrimAction = () => {
                    Core.Utils.Singleton<DradevoPlatform>.Inst.ClearApp();                   
                };
                Global.Manager.UI.Panel.ShowPanel(UI_PANEL.CONFRIM_PANEL, new object[] { "UI_ETC_140", "UI_ETC_283", confrimAction});
			}
			catch (Exception e)
			{
				Global.Manager.UI.Panel.ShowPanel (UI_PANEL.POPUP_PANEL, new object[]{Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText(e.Message)});
			}
		}
		
		public void CallbackFb(bool isSuccess)
		{

		}
		
		/// <summary>
		/// 마켓 프로토콜 콜백
		/// </summary>
		/// <param name="isSuccess"></param>
		public void CallbackMarket(bool isSuccess)
		{
		}
	
		/// <summary>
		/// 옵션 데이터 API로 Apply 처리
		/// </summary>
		protected void ApplyOption(OnNetRecv req = null)
		{	
			// 필요 데이터  set 
			if (applyReq != null) {
				// The option field is refreshed just before the push, so each save sends the whole
				// current option record rather than one changed field.
				applyReq.option = Global.Data.User.Option;
			}
			// Both branches push the same request. When no handler is given, null is passed and
			// this panel does not handle the reply.
			if (req != null) {
				ApiTrans.Inst.Push (applyReq, req);
			} else {
				ApiTrans.Inst.Push (applyReq, null);
			}		
		}

        private void SetPushEnableCallback(Result result)
        {
			// Closes the connecting panel opened by ClickPushBtn, if it is still active, before
			// acting on the result.
			if(Global.Manager.UI.Panel.IsActive(UI_PANEL.CONNECTING_PANEL))
			{
				var go = Global.Manager.UI.Panel.LoadPanel(UI_PANEL.CONNECTING_PANEL);
				go.GetComponent<SubBasePanel>().EndPanel();
			}
			
            if (result.Success)
            {
				// The stored push value is flipped only now (0 to 1, anything else to 0), then
				// redrawn and sent to the server.
				var data = Global.Data.User.Option.Push;
				data = data == 0  ? 1 : 0;
				Global.Data.User.Option.SetPush( data);

				SetPush ();

				//// 옵션값 설정 Api Call
				ApplyOption ();
            }
            else
            {
                // ErrorCode is read with .Value, so a failed result must carry an error code.
                int errorCode = result.ErrorCode.Value;
                string errorMessage = result.ErrorMessage;
                Global.Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL, new object[]{Global.Manager.UI.Util.UIText("UI_ETC_140"), errorMessage + "(" + errorCode + ")"});
            }

            return;
        }
    }
