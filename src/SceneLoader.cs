/*
 * Per-scene driver that registers itself as the scene time source and handles app focus changes.
 * While enabled, it runs a coroutine loop about every 0.02 seconds that pumps the transaction
 * queue and re-registers notifications every minute after a first ten seconds. The loop also feeds
 * real elapsed time to the user timers and checks level-ups. Losing focus records the pause time
 * and saves; regaining focus after the offline limit reconnects and loads either the Goodnight or
 * the Scenario scene.
 */
using System;
using UnityEngine;

using App;
using static Global;
using Core.Utils;
using App.Net;

public class SceneLoader : MonoBehaviour
{
	string _name;
	bool _run;

    /// <summary>
    /// Starts at 1, and nothing in this class changes it.
    /// </summary>
    public float GameSpeed { get { return gameSpeed; } }
    private float gameSpeed = 1.0f;

    float prevRealTime;
    float thisRealTime;


    /// <summary>
    /// Clearing _run ends the Start loop at its next check, so disabling the object stops the pump.
    /// </summary>
    void OnDisable()
    {
        _run = false;
    }

    System.Collections.IEnumerator Start()
	{
        AdjustCameraScale();

        var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
		_name = scene.name;

		Manager.Scene.Time = this;

		// The loop and the UI pool object are set up only when the scene manager accepts this
		// scene as the current one.
		if (Manager.Scene.SetNow(_name))
		{
			Manager.Scene.UiPool = new GameObject("__ui_pool");
            if(_name == "Scenario")
                OnApplicationFocus(true);

            Screen.sleepTimeout = SleepTimeout.NeverSleep;


            _run = true;

            float flushTime = 10.0f;

            float now = Time.realtimeSinceStartup;
            while (_run)
			{
                Singleton<TransQueue>.Inst.Next();
                try
                {
                    flushTime -= Time.deltaTime;
                    if (flushTime <= 0.0f)
                    {
                        Data.User.RegisterNotification(false);
                        flushTime = 60; //  1분 주기
                    }

                    float tik = Time.realtimeSinceStartup;
                    float dt = tik - now;
                    now = tik;

                    // Real time is used so the timers keep counting while timeScale is 0; a gap of
                    // one second or more, such as after a pause, is dropped rather than added.
                    if (dt < 1)
                    {
                        Data.User.UpdateTime(dt);
                        Data.User.UpdateSubscriptionTime(dt);
                    }
                    GameManager.Inst.CheckSkillLvUp();
                    GameManager.Inst.CheckPcLevelUp();
                }
                catch (Exception ex) { ex.OnException(); }

                // While a pause time is recorded, the loop waits a second and reruns the
                // focus-gain path, which clears the value or, past the offline limit, reloads a
                // scene.
                if (Info.OffPauseTime > 0)
                {
                    yield return new WaitForSeconds(1.0f);
                    OnApplicationFocus(true);
                }
                yield return new WaitForSeconds(0.02f);
            }
		}
	}

	void Update()
    {
        prevRealTime = thisRealTime;
        thisRealTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Frame delta with timeScale removed: a positive scale is divided out, so 0.01 at scale 0.5
    /// gives 0.02. At scale 0 it falls back to the real-time gap recorded in Update.
    /// </summary>
    public float deltaTime
    {
        get
        {
            if (Time.timeScale > 0.0f)
            {
                return Time.deltaTime / Time.timeScale;
            }

            return Time.realtimeSinceStartup - prevRealTime;
        }
    }

    void OnApplicationFocus(bool focusStatus)
    {
        // 초기로딩 state가 END 인 상태에서 시작
        if (Singleton<Table.Manager>.Inst.State != App.Enum.TABLE_LOAD.END || !Data.User.IsLoaded)
            return;

        var timeout = Global.Utils.Secs();
        if (focusStatus)  // onActivity
        {
            // Zero means no pause was recorded. The value is cleared before the limit check, so a
            // short absence is simply forgotten.
            if (Info.OffPauseTime == 0) return;
            var offTime = timeout - Info.OffPauseTime;
            Info.OffPauseTime = 0;
            var offLimit = Info.OffLimitTime;
            AppLogger.Debug("OnApplicationFocus. offTime:{0}, offLimit:{1}", offTime, offLimit);
            if (offTime < offLimit) return;

            Singleton<ApiTrans>.Inst.Reconnect();

            // A sleep state of 1 sends the player to the Goodnight scene instead of the scenario.
            if (Global.Data.User.Sleep.state == 1)
            {
                Manager.UI.Panel.LoadScene("Goodnight", false);
                return;
            }
            Manager.UI.Panel.LoadScene("Scenario", false);
        }
        else //offActivity
        {
            Info.OffPauseTime = timeout;
            GameManager.Inst.SaveLog();
            if (Global.Manager.Battle.Now.Mode == App.Enum.GAME_MODE.SCENARIO)
                ((App.Game.Scenario)Global.Manager.Battle.Now).SyncForGolds(bForce:true);
        }
    }

    private void AdjustCameraScale() {
        // The aspect ratio is taken in hundredths and compared with 178. A 16:9 screen rounds to
        // 178 and gets size 5, a 2:1 screen gives val -22 and size 5 - 0.88 = 4.12, and a 4:3
        // screen gives 6.8.
        int width = Mathf.RoundToInt((float)Screen.width / Screen.height * 100f);
        int val = 178 - width;

        float screenRatio = 5.0f + (4.0f * val / 100.0f);
        Info.Zoom = screenRatio;
        Camera.main.orthographicSize = screenRatio;

        AppLogger.Debug("Screen. Width:{0}, Height:{1}, Aspect:{2:F}, Zoom:{3:F}", Screen.width, Screen.height, width / 100.0f, screenRatio);
    }
    
}
