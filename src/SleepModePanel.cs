/*
 * Drives a sleep-mode screen. Init resets the labels and alert flags, records or restores group
 * positions, and schedules a coroutine that enables each group's TweenPosition after ten seconds.
 * StartData starts a once-per-second timer that refreshes battery and clock until the UI manager
 * reports the panel inactive, and shows the stage label and the stacked alerts. Dragging the
 * wake-up slider fades the gray character cover. Past 0.9, the slider plays the wake-up particles
 * and schedules EndPanel after 1.2 seconds; EndPanel cancels both scheduled coroutines, turns
 * sleep mode off and hides the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SleepModePanel : TSBasePanel
{
	/// <summary>
	/// Matches the switch cases in CheckAlert; any other value hides all three alerts.
	/// </summary>
	public enum ALERT_TYPE
	{
		STAGE_FAIL = 0,
		GET_MAIL,
		MAX_STAGE,
	}

	public GameObject goSystemGrp;
	public GameObject goImageGrp;
	public GameObject goStageGrp;
	public GameObject goTextGrp;
	public GameObject goSliderGrp;
	public GameObject goAlertGrp;
	public GameObject goWakeUpEffectGrp;
	
	public UILabel	Battery;
	public UILabel	Stage;
	public UILabel	LBTime;
	public UIGrid	gridAlert;
	public GameObject goMaxStage;
	public GameObject goGetMail;
	public GameObject goStageFail;
	
	UISlider wakeupSlider;
	/// <summary>
	/// These are captured on the first Init and written back on later ones, so each opening starts
	/// from the same layout.
	/// </summary>
	Vector3 systemGrpPos;
	Vector3 imageGrpPos;
	Vector3 stageGrpPos;
	Vector3 textGrpPos;
	Vector3 sliderGrpPos;
	Vector3 alertGrpPos;

	bool IsStageFail = false;
	bool IsGetMail = false;
	bool IsMaxStage = false;
	
	List<ParticleSystem> wakeupEffects;
	
	const float fReadyToMoveTime = 10f;
	const float fReserveClosePanelTime = 1.2f;
	
	/// <summary>
	/// Kept across Init calls on the same instance, so only the first Init captures positions.
	/// </summary>
	bool bFirstUpdate = false;
	
	public override void Init(App.Enum.UI_PANEL panel, params object[] data)
	{
		base.Init(panel, data);
		// A cached one-second wait reused by every __Timer pass. StartData must follow Init, or
		// the timer yields null and repeats every frame.
		ws = new WaitForSeconds(1f);
		
		if(goSliderGrp != null)
		{
			wakeupSlider = goSliderGrp.GetComponent<UISlider>();
			wakeupSlider.value = 0f;
		}
		
		// Clear hides the alerts and clears _bEndPanel before the slider can fire. The move
		// coroutine is registered under the key that StartTween and EndPanel delete.
		Clear();
		InitCharImage();
		InitTween();
		SetWakeUpEffectsParticle();
		Global.Manager.UI.Panel.CoroutineManager.Add("SleepModePanel_MoveGameObject",CRMoveGameObject());
	
		// The first Init records the placed positions (mode 1). Later Inits restore them (mode 2),
		// undoing any movement from the previous session's tweens.
		if(!bFirstUpdate)
		{
			bFirstUpdate = true;
			
			ModifyGameObjectOriginPos(1);
		}
		else
		{
			ModifyGameObjectOriginPos(2);
		}
	}
	
	/// <summary>
	/// Mode 1 copies each present group's local position into its field; any other value writes the
	/// stored field back. Null groups are skipped in both modes.
	/// </summary>
	void ModifyGameObjectOriginPos(int nModifyType)
	{
		if(goSystemGrp != null)
		{
			if(nModifyType == 1)
			{
				systemGrpPos = goSystemGrp.transform.localPosition;
			}
			else
			{
				goSystemGrp.transform.localPosition = systemGrpPos;
			}
		}
		if(goImageGrp != null)
		{
			if(nModifyType == 1)
			{
				imageGrpPos = goImageGrp.transform.localPosition;
			}
			else
			{
				goImageGrp.transform.localPosition = imageGrpPos;
			}
		}
		if(goStageGrp != null)
		{
			if(nModifyType == 1)
			{
				stageGrpPos = goStageGrp.transform.localPosition;
			}
			else
			{
				goStageGrp.transform.localPosition = stageGrpPos;
			}
		}
		if(goTextGrp != null)
		{
			if(nModifyType == 1)
			{
				textGrpPos = goTextGrp.transform.localPosition;
			}
			else
			{
				goTextGrp.transform.localPosition = textGrpPos;
			}
		}
		if(goSliderGrp != null)
		{
			if(nModifyType == 1)
			{
				sliderGrpPos = goSliderGrp.transform.localPosition;
			}
			else
			{
				goSliderGrp.transform.localPosition = sliderGrpPos;
			}
		}
		if(goAlertGrp != null)
		{
			if(nModifyType == 1)
			{
				alertGrpPos = goAlertGrp.transform.localPosition;
			}
			else
			{
				goAlertGrp.transform.localPosition = alertGrpPos;
			}
		}
	}
	
	/// <summary>
	/// Disables each group's TweenPosition so nothing moves until StartTween runs. Missing groups
	/// or tweens are skipped.
	/// </summary>
	void InitTween()
	{
		if(goSystemGrp != null)
		{
			TweenPosition tSystemGrp = goSystemGrp.GetComponent<TweenPosition>();
			if(tSystemGrp != null)
			{
				tSystemGrp.enabled = false;
			}
		}
		if(goImageGrp != null)
		{
			TweenPosition tImageGrp = goImageGrp.GetComponent<TweenPosition>();
			if(tImageGrp != null)
			{
				tImageGrp.enabled = false;
			}
		}
		if(goStageGrp != null)
		{
			TweenPosition tStageGrp = goStageGrp.GetComponent<TweenPosition>();
			if(tStageGrp != null)
			{
				tStageGrp.enabled = false;
			}
		}
		if(goTextGrp != null)
		{
			TweenPosition tTextGrp = goTextGrp.GetComponent<TweenPosition>();
			if(tTextGrp != null)
			{
				tTextGrp.enabled = false;
			}
		}
		if(goSliderGrp != null)
		{
			TweenPosition tSliderGrp = goSliderGrp.GetComponent<TweenPosition>();
			if(tSliderGrp != null)
			{
				tSliderGrp.enabled = false;
			}
		}
		if(goAlertGrp != null)
		{
			TweenPosition tAlertGrp = goAlertGrp.GetComponent<TweenPosition>();
			if(tAlertGrp != null)
			{
				tAlertGrp.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Deletes the move coroutine's entry, including when called from that coroutine, then enables
	/// every TweenPosition found on the groups.
	/// </summary>
	void StartTween()
	{
		Global.Manager.UI.Panel.CoroutineManager.Del("SleepModePanel_MoveGameObject");
		
		if(goSystemGrp != null)
		{
			TweenPosition tSystemGrp = goSystemGrp.GetComponent<TweenPosition>();
			if(tSystemGrp != null)
			{
				tSystemGrp.enabled = true;
			}
		}
		if(goImageGrp != null)
		{
			TweenPosition tImageGrp = goImageGrp.GetComponent<TweenPosition>();
			if(tImageGrp != null)
			{
				tImageGrp.enabled = true;
			}
		}
		if(goStageGrp != null)
		{
			TweenPosition tStageGrp = goStageGrp.GetComponent<TweenPosition>();
			if(tStageGrp != null)
			{
				tStageGrp.enabled = true;
			}
		}
		if(goTextGrp != null)
		{
			TweenPosition tTextGrp = goTextGrp.GetComponent<TweenPosition>();
			if(tTextGrp != null)
			{
				tTextGrp.enabled = true;
			}
		}
		if(goSliderGrp != null)
		{
			TweenPosition tSliderGrp = goSliderGrp.GetComponent<TweenPosition>();
			if(tSliderGrp != null)
			{
				tSliderGrp.enabled = true;
			}
		}
		if(goAlertGrp != null)
		{
			TweenPosition tAlertGrp = goAlertGrp.GetComponent<TweenPosition>();
			if(tAlertGrp != null)
			{
				tAlertGrp.enabled = true;
			}
		}
	}
	
	/// <summary>
	/// This is the cover alpha at slider zero; ChangeImageAlpha subtracts the slider value from it.
	/// </summary>
	float _fStartAlpha = 0.8f;
	void InitCharImage()
	{
		if(goImageGrp != null)
		{
			UISprite imgCharGray = goImageGrp.transform.Find("SPCoverGray").GetComponent<UISprite>();
			if(imgCharGray != null)
			{
				imgCharGray.alpha = _fStartAlpha;
			}
		}
	}

	/// <summary>
	/// The three alert objects are used without null checks, so they must be assigned.
	/// </summary>
	void Clear()
	{
		if (Battery != null)
			Battery.text = string.Empty;
		if (Stage != null)
			Stage.text = string.Empty;
		if (LBTime != null)
			LBTime.text = string.Empty;
			
		IsStageFail = false;
		IsGetMail = false;
		IsMaxStage = false;
		
		_bEndPanel = false;
		
		goMaxStage.SetActive(false);
		goGetMail.SetActive(false);
		goStageFail.SetActive(false);
			
	}
	
	IEnumerator CRMoveGameObject()
	{
		yield return new WaitForSeconds(fReadyToMoveTime);
		
		StartTween();
	}
	/// <summary>
	/// Deletes both scheduled coroutines so neither fires after closing. Then it switches sleep
	/// mode off, resets state and deactivates the GameObject.
	/// </summary>
	public override void EndPanel()
	{
		Global.Manager.UI.Panel.CoroutineManager.Del("SleepModePanel_MoveGameObject");
		Global.Manager.UI.Panel.CoroutineManager.Del("SleepModePanel_ClosePanel");
		GameManager.Inst.SleepMode(false);
		Clear();
		base.EndPanel();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Stage-fail and max-stage appear only if their setters ran after Init's Clear; the mail flag
	/// is always recomputed here.
	/// </summary>
	public void StartData()
	{
		StartCoroutine(__Timer());

		SetStage(Global.Manager.Battle.Now.StageNo);

		if (CheckMail())
		{
			IsGetMail = true;
		}
		else
		{
			IsGetMail = false;
		}
		
		CheckAlert(ALERT_TYPE.STAGE_FAIL);
		CheckAlert(ALERT_TYPE.GET_MAIL);
		CheckAlert(ALERT_TYPE.MAX_STAGE);
	}

	public void SetStage(int _Stage)
	{
		if (Stage)
		{
			Stage.text = "Stage : " + _Stage;
		}
	}

	// 우편확인 
	public bool CheckMail()
	{
		// Returns true when any inbox entry has state 1 or any BoxInven value is above zero. A
		// null inbox list returns false without checking BoxInven.
		if (Global.Data.User.InboxList == null)
		{
			return false;
		}

		List<App.Net.InBox>.Enumerator _et = Global.Data.User.InboxList.GetEnumerator();

		while (_et.MoveNext() == true)
		{
			App.Net.InBox inBox = _et.Current;

			if (inBox.state == 1)
			{
				return true;
			}
		}

		_et.Dispose();

		var eter = Global.Data.User.BoxInven.GetEnumerator();

		while( eter.MoveNext() == true )
		{
			if( eter.Current.Value > 0 )
				return true;
		}

		eter.Dispose();

		return false;
	}
	/// <summary>
	/// Each setter raises one flag and reruns CheckAlert, which also repositions all three alerts.
	/// </summary>
	public void StageFail()
	{
		IsStageFail = true;
		CheckAlert(ALERT_TYPE.STAGE_FAIL);
	}
	public void GetMail()
	{
		IsGetMail = true;
		CheckAlert(ALERT_TYPE.GET_MAIL);
	}
	public void MaxStage()
	{
		IsMaxStage = true;
		CheckAlert(ALERT_TYPE.MAX_STAGE);
	}
	
	WaitForSeconds ws;
	/// <summary>
	/// Each pass updates the battery, charge icon and clock, waits ws, then starts a fresh copy of
	/// itself.
	/// </summary>
	IEnumerator __Timer()
	{
		if (Battery != null)
		{

			// Unity reports -1 when the level is unavailable, and then the text and gauge are left
			// as they were. For example, a level of 0.734 gives (int)73.4, shown as 73%, and a
			// fill of 0.734.
			if (SystemInfo.batteryLevel != -1)
			{
				var batteryPercent = (int)(SystemInfo.batteryLevel * 100);

				Battery.text = batteryPercent + "%";
				goSystemGrp.transform.Find("BatteryGrp").Find("Gauge").GetComponent<UISprite>().fillAmount = SystemInfo.batteryLevel;
			}

			// The charge icon shows only while charging; Unknown and every other status hide it.
			if (SystemInfo.batteryStatus == BatteryStatus.Unknown)
			{
				goSystemGrp.transform.Find("BatteryGrp").Find("ChargeIcon").gameObject.SetActive(false);
			}
			else if (SystemInfo.batteryStatus == BatteryStatus.Charging)
			{
				goSystemGrp.transform.Find("BatteryGrp").Find("ChargeIcon").gameObject.SetActive(true);
			}
			else
			{
				goSystemGrp.transform.Find("BatteryGrp").Find("ChargeIcon").gameObject.SetActive(false);
			}
		}

		if (LBTime != null && Global.Utils != null)
		{
			LBTime.text = System.DateTime.Now.ToLocalTime().ToShortTimeString();
		}
		
		yield return ws;
		
		// Stopping here ends the chain, since otherwise every pass starts the next one.
		if (Global.Manager.UI.Panel.IsActive(App.Enum.UI_PANEL.SLEEP_MODE_PANEL) == false)
			yield break;
		
		StartCoroutine(__Timer());
	}
	
	#region positioning
	/// <summary>
	/// These Y values persist between calls, because the branches below assign only the alerts
	/// whose flags are on.
	/// </summary>
	float _fFailPos;
	float _fStagePos;
	float _fMailPos;
	/// <summary>
	/// Shows or hides the one alert named by eType. It then stacks the visible alerts in the order
	/// stage-fail, max-stage, mail, starting at Y -160 and spaced 80 apart.
	/// </summary>
	void CheckAlert(ALERT_TYPE eType)
	{
		switch (eType)
		{
		case ALERT_TYPE.STAGE_FAIL:
		{
			if (IsStageFail == true )
			{
				goStageFail.SetActive(true);
				
			}
			else
			{
				goStageFail.SetActive(false);

			}			
		}
		break;
		case ALERT_TYPE.GET_MAIL:
		{
			if (IsGetMail == true)
			{
				goGetMail.SetActive(true);
				
			}
			else
			{
				goGetMail.SetActive(false);
			}
			
		}
		break;
		case ALERT_TYPE.MAX_STAGE:
		{
			if (IsMaxStage == true)
			{
				goMaxStage.SetActive(true);
				
			}
			else
			{
				goMaxStage.SetActive(false);
			}			
		}
		break;
		default:
		{
			goStageFail.SetActive(false);	
			goGetMail.SetActive(false);	
			goMaxStage.SetActive(false);	
			
		}
		break;	
			
		}
		
		#region alert panel position setting
		// With all three flags on, fail is at -160, max stage at -80 and mail at 0. With only mail
		// on, mail is at -160. With max stage and mail on, they are at -160 and -80.
		if (IsStageFail == true)
		{
			_fFailPos = -160;
			
			if (IsMaxStage == true)
			{
				_fStagePos = -80f;
				
				if (IsGetMail == true)
				{
					_fMailPos = 0f;
					
				}
			}
			else
			{
				if (IsGetMail == true)
				{
					_fMailPos = -80f;
					
				}
			}
		}
		else if (IsMaxStage == true)
		{
			_fStagePos = -160f;
			
			if (IsGetMail == true)
			{
				_fMailPos = -80f;
			}
		}
		else if (IsGetMail == true)
		{
			_fMailPos = -160f;
			
		}
		
		goStageFail.transform.localPosition = new Vector3(goStageFail.transform.localPosition.x, _fFailPos, goStageFail.transform.localPosition.z);
		goMaxStage.transform.localPosition = new Vector3(goMaxStage.transform.localPosition.x, _fStagePos, goMaxStage.transform.localPosition.z);
		goGetMail.transform.localPosition = new Vector3(goGetMail.transform.localPosition.x, _fMailPos, goGetMail.transform.localPosition.z);
		#endregion
	}
	#endregion
	
	/// <summary>
	/// Set by the close coroutine so that later slider changes do nothing until Clear resets it.
	/// </summary>
	bool _bEndPanel = false;
	/// <summary>
	/// Above 0.9, and at most 1, it schedules the close coroutine and plays the particles. At any
	/// value it refreshes the cover alpha.
	/// </summary>
	public void WakeUpSliderChange()
	{
		if(_bEndPanel == true)
		{
			return;
		}
		
		if(wakeupSlider != null)
		{
			if(wakeupSlider.value <= 1f)
			{
				if(wakeupSlider.value > 0.9f)
				{
					Global.Manager.UI.Panel.CoroutineManager.Add("SleepModePanel_ClosePanel", CRReserveSleepModeClosePanel());
					
					PlayWakeUpEffect();
				}
			}
			ChangeImageAlpha(wakeupSlider.value);
		}
	}
	
	/// <summary>
	/// At slider 0.5 the alpha is 0.8 - 0.5 = 0.3. At 0.9 it would be -0.1, so it clamps to 0.
	/// </summary>
	void ChangeImageAlpha(float fChangeValue)
	{
		UISprite imgCharGray = goImageGrp.transform.Find("SPCoverGray").GetComponent<UISprite>();
		if(imgCharGray != null)
		{
			var alpha = _fStartAlpha - fChangeValue;
			if(alpha < 0)
			{
				alpha = 0f;
			}
			
			imgCharGray.alpha = alpha;
		}
	}
	
	/// <summary>
	/// Runs only once per instance, since later Inits find the list and return. It instantiates the
	/// effect prefab under goWakeUpEffectGrp and collects the ParticleSystem of each direct child.
	/// </summary>
	void SetWakeUpEffectsParticle()
	{
		if(wakeupEffects != null)
			return;

		wakeupEffects = new List<ParticleSystem>();

		var parentParticle = NGUITools.AddChild(goWakeUpEffectGrp, Global.Manager.Resource.LoadUiResource("Effect/eff_UI_SleepON", true)).transform;
		parentParticle.name = "WakeUpEffect";
		
		for(int i = 0 , nCount =parentParticle.childCount; i < nCount ; ++i)
		{
			Transform child = parentParticle.GetChild(i);
			wakeupEffects.Add(child.GetComponent<ParticleSystem>());
		}
	}
	
	void PlayWakeUpEffect()
	{
		for(int i = 0 , nCount = wakeupEffects.Count; i < nCount ; ++ i)
		{
			wakeupEffects[i].Play();
		}
	}
	
	/// <summary>
	/// Blocks further slider handling once it starts running, then closes the panel after
	/// fReserveClosePanelTime seconds.
	/// </summary>
	IEnumerator CRReserveSleepModeClosePanel()
	{
		_bEndPanel = true;
		
		yield return new WaitForSeconds(fReserveClosePanelTime);
		
		EndPanel();
	}
}
