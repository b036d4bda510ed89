/*
 * Main story battle mode. On start it creates the scenario game, registers it with the battle
 * manager, links audio, the still-image object and the camera, clears map data and requests
 * offline rewards from the server. The reward reply applies the rewards and loads the user's
 * current stage, so the stage is loaded only from that reply. Each tick advances the battle and
 * refreshes the main panel alarm at most once a second. Leaving removes units and syncs gold
 * unless the scenario's _restart flag is set.
 */
using System;
using UnityEngine;
using App;
using App.Game;
using App.Net;
using App.UI;
using static Global;
using Json = Core.Utils.NJson;
using Core.Utils;
using App.Unit;
using App.Enum;

public class Scenario : GameBase
{
    public GameObject StilllImage;
    public int character;

    protected App.Game.Scenario scenario = null;

    private float nextTime;



    protected override void OnGameStart()
    {
        Singleton<Platform.DradevoPlatform>.Inst.ShowImageNotice(false);
        scenario = new App.Game.Scenario();

        Manager.Battle.SetMode(scenario);
        Global.Platform.IAP = GameManager.Inst.IAP;
        Global.Data.User.ModifyStats();

        scenario.Audio = bgPlay;
        scenario.StillImage = StilllImage;
        scenario.SetCamera(Camera.main.transform);

        GameManager.Inst.Map.ClearData();

        Singleton<ApiTrans>.Inst.PushSync(new CheckOffReward.Req(), CheckOffRewardResp);

        Manager.UI.Panel.StartPanel("Scenario");
        Manager.UI.SetMode();
        Manager.UI.SetBattleEvt();
        if (Global.Data.User.Guild > 0)
            Global.Data.Guild.OnChatRecv();
        Manager.UI.Panel.StartSceneChange();
        if (scenario.Helper != null)
            scenario.Helper.pJumpSkill = null;
    }

    /// <summary>
    /// step records how far the handler got: the reported reason reads CheckOffRewardResp.0 for a
    /// decode failure, .1 if applying rewards failed and .2 if the scene change or stage load
    /// failed.
    /// </summary>
    protected void CheckOffRewardResp(string result, string reply, ReqBase req)
    {
        int step = 0;
        try
        {
            Singleton<ApiTrans>.Inst.IfErrorThrowException(result);

            var ack = Json.Decode<CheckOffReward.Ack>(reply);
            ++step;

            // Resetting to 0 before applying rewards makes the comparison below differ for any
            // nonzero stage, so each reward reply reloads the current stage.
            scenario.LastStageNo = 0;
            Global.Data.User.ApplyOffReward(ack, true);
            ++step;

            Manager.UI.Panel.StartSceneChange();

            if (scenario.LastStageNo != Global.Data.User.Stage) {
                scenario.LastStageNo = Global.Data.User.Stage;
                scenario.Load(Global.Data.User.Stage);
                ++step;
            }
        }
        catch (Exception ex)
        {
            Singleton<ApiTrans>.Inst.QuitByServer(string.Format("CheckOffRewardResp.{0}", step), ex);
        }
    }



    protected override void OnGameTick(float tick)
    {
        try
        {
            // Exceptions from one tick are reported and swallowed, so DisplayUI still runs and
            // later ticks proceed.
            Manager.Battle.Scenario.Next(tick);
        }
        catch (Exception ex)
        {
            ex.OnException();
        }
        DisplayUI();
    }

    protected override void OnLeave()
    {
        try
        {
            if (scenario != null)
            {
                scenario.RemoveAll();
                if (!scenario._restart)
                {
                    scenario.SyncForGolds(true);
                }
                Mimic.Inst.Close(true);
            }
        }
        catch (Exception ex) { ex.OnException(); }
    }

    private void DisplayUI()
    {
        // Countdown throttle: nextTime starts at 0, so the first tick refreshes at once, and later
        // refreshes happen once per second of frame time.
        nextTime -= Time.deltaTime;
        if (nextTime > 0f) return;
        nextTime = 1f;

        App.Game.GameMode mode = Manager.Battle.Scenario;

        Manager.UI.Panel.RefreshMainPanelAlarm();


    }

    protected override void OnMouseDown()
    {
        if (Camera.main == null) return;
        
        // 분노 스킬 사용중에는 터치 불가
        if (Manager.UI.Panel.RageEvnet > 0)
            return;

        // Converts the touch into a world point just beyond the near clip plane, the point used by
        // the touch effect and the unit hit tests.
        Vector3 point = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.nearClipPlane + 0.1f));


        if (scenario == null)
            return;

        // During fever stages the helper takes every touch for its effect, before the pause and
        // battle-state checks are reached.
        if (scenario.Helper != null && Manager.Battle.Now.isFeverStage)
        {
            scenario.Helper.OnClickTouchEffect(point);
            return;
        }

        if (scenario.IsPause || scenario.State != STAGE_STATE.BATTLE) 
            return;


        // Summoned and standby units are skipped, and a hit on any other player unit ends the
        // scan.
        NewUnitList units = scenario.NewGetUnitList(UNIT_GROUP.PLAYER);
        foreach (NewGameUnit unit in units)
        {
            if (unit.IsSummon || unit.Data.IsStandBy)
                continue;

            if (unit.IsCollision(point))
            {
                return;
            }
        }
    }

    protected override void OnMouseUp()
    {
    }
}
