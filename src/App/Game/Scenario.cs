/*
 * Runs the scenario game mode. A coroutine loads each stage: it resets player, standby and enemy
 * units, shows dialogue, tutorial and attendance panels, and pushes a ScenarioBegin request whose
 * reply updates rewards and guild season state. A per-frame tick coroutine drives the stage state
 * machine. From END it loads the next stage, or reloads the same number after a failure. From FAIL
 * it plays a death sequence and rolls back one stage. A won battle may push a ScenarioEnd request,
 * and box rewards from its reply are applied at the next END. Gold, quest reward, the offline
 * level cap and combat stat overrides are derived from table constants, shop buffs and player
 * stats.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Core.BigInt;
using App.Enum;

namespace App.Game
{
    /// <summary>
    /// Builds on GameMode with GAME_MODE.SCENARIO. It overrides the tick, battle-end, gold and
    /// combat-stat hooks with the scenario rules below.
    /// </summary>
    public class Scenario : GameMode
    {
        /// <summary>
        /// A single request object is reused for every load. Its stats and buffs are cleared and
        /// refilled each time, but fields set only under a condition keep the values from the
        /// previous load.
        /// </summary>
        private App.Net.ScenarioBegin.Req scenarioBegin = new App.Net.ScenarioBegin.Req();
        /// <summary>
        /// Holds box rewards from a ScenarioEnd reply whose isOpen is 1. The END branch of
        /// GetNextTick applies them and sets this back to null before the next Load.
        /// </summary>
        private App.Net.RewardList clearRewards = null;

        /// <summary>
        /// Set in OnEndRecv when a candy reward arrives. OnBeginRecv reads it on a new season to
        /// choose between updating and resetting the candy asset panel, then clears it.
        /// </summary>
        private bool isMimic = false;

        /// <summary>
        /// Stage table row for the current stageNo, set in LoadCorutine. The crit, CPOW, ATTDELAY
        /// and MOVSPD overrides read its dec_ fields, so a stage must have been loaded before they
        /// are called.
        /// </summary>
        private Table.Sheet.StageData.Item pDesc;
        /// <summary>
        /// Working variables for NewInitPC and NewInitNPC. They hold only the last item handled and
        /// carry no meaning between calls.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, App.Data.PC>.Enumerator _PCIter;
        private System.Collections.Generic.KeyValuePair<int, App.Data.PC> _KeyValuePC;
        private Table.Sheet.StageData.Item _NewInitNPC_stage;
        private Table.Sheet.LevelDesign.Item _NewInitNPC_design;
        private App.Data.NPC _NewInitNPC_data;
        /// <summary>
        /// Pool size after the last NewInitNPC. It is the divisor that GetMonsterDeadGold uses to
        /// split stage gold per monster.
        /// </summary>
        private int nStageNpcTotalCount;
        /// <summary>
        /// LevelID of the stage, used as the key into the pLevelDesign table in NewInitNPC.
        /// </summary>
        private int level;
        protected Table.Ganerate.StillImageList pImageList;
        /// <summary>
        /// A nonzero value means a character introduction is pending. CheckShowIntrouceInfo sets it
        /// to the stage's ImageID when that character is not owned. While it is nonzero, END shows
        /// the image instead of loading. FAIL, image expiry and StopStillImage reset it to 0.
        /// </summary>
        private int nShowCharIntroduceIndex;
        /// <summary>
        /// Seconds left on the introduction image. ShowImage sets it from the table's Sustain, and
        /// CheckImageExpire counts it down by deltaTime.
        /// </summary>
        public float imageTime;
        /// <summary>
        /// State restored when the introduction image ends. ShowImage is only called from END, so
        /// this is END in practice.
        /// </summary>
        protected App.Enum.STAGE_STATE nextSt;

        /// <summary>
        /// Running sum of MaxOffHP over all party units in NewInitPC, written to
        /// Global.Data.User.TotalHP at the end.
        /// </summary>
        Core.BigInt.BigInteger _totalHp = 0f;
        public Scenario() : base(App.Enum.GAME_MODE.SCENARIO)
        {
            destX = +10f;
        }
        /// <summary>
        /// Becomes false at the start of LoadCorutine and true right after the party and helper are
        /// initialised. True therefore does not mean the NPCs, dialogue or server request are done.
        /// </summary>
        private bool bIsScenarioLoadEnd = false;
        public bool GetScenarioLoadEnd() { return bIsScenarioLoadEnd; }

        /// <summary>
        /// Starts LoadCorutine through GameManager.Inst.StartCoroutine and keeps the handle in
        /// ___InitCorutine. The END branch of the tick calls this to move between stages.
        /// </summary>
        public void Load(int no)
        {
            ___InitCorutine = GameManager.Inst.StartCoroutine(LoadCorutine(no));
        }


        /// <summary>
        /// Monster level reduction worked out in NewInitNPC: the MON_LVL_DOWN shop buff plus the
        /// LEVEL_DOWN stat. MaxEnableLv adds it to its level bonus. Fever stages skip NewInitNPC,
        /// so the value from the last normal stage stays.
        /// </summary>
        private int passiveLevelDown = 0;
        /// <summary>
        /// Number of STONE standby rolls that succeeded in the last InitStandBy. InitStandBy
        /// returns early on a bonus stage before resetting it, so the previous count remains.
        /// </summary>
        private int gainStone = 0;

        /// <summary>
        /// The order matters. Units are cleared first, the fever reservation is consumed, the stage
        /// row and map are set, and a pause is waited out. Then the party, helper and NPCs are
        /// created, panels and dialogue are handled, the state is set to READY, and the begin
        /// request is built and pushed. The jump check and event requests come last.
        /// </summary>
        private IEnumerator LoadCorutine(int no)
        {
            bIsScenarioLoadEnd = false;
            // Removes every unit except the player characters, so existing PC units can be reused
            // by NewInitPC below.
            ClearWithoutPC(true);

            Global.Pool.ResetStage(no);

            // Each wait in this file is multiplied by GetReversCurrentSpeed(). For example, a
            // factor of 0.5 turns this 0.5 s into 0.25 s.
            yield return new WaitForSeconds(0.5f* Global.Manager.UI.Data.GameSpeed.GetReversCurrentSpeed());

            // OnBattleEnd sets isReserveFeverStage after a win with the helper's FeverTime. It is
            // consumed here, so fever lasts exactly this one load. Fever loads skip NewInitNPC and
            // the random dialogue.
            if (isReserveFeverStage)
            {
                isFeverStage = true;
                isReserveFeverStage = false;

                // The attack-speed tutorial is dropped once it has started and is not waiting on a
                // reward check.
                if (Global.Manager.UI.Panel.IsStartTutorial((int)GAME_TUTO_STATE.ATT_SPD_UP_TUTO) == true && Global.Manager.UI.Panel.IsTutorialCheckRewardWait((int)GAME_TUTO_STATE.ATT_SPD_UP_TUTO) == false)
                {
                    Global.Manager.UI.Panel.RemoveETCTutorial((int)GAME_TUTO_STATE.ATT_SPD_UP_TUTO);
                }
            }
            else
            {
                isFeverStage = false;
            }

            bCheckCrystal = false; // 크리스탈은 스테이지 로드 후 체크하자.

            Global.Data.User.ResetShopBuff();
            Global.Data.User.ResetSubscriptionBuff();

            // A pending PvP entry is taken only when no popup is on the click stack. It is marked
            // used before the scene load so it fires once. If a popup is open, it stays pending
            // for a later load, and this coroutine goes on either way.
            if (Global.Data.User.pvpNext != null && !Global.Data.User.pvpNext.isUse)
            {
                if (Global.Manager.UI.Panel.stackClickUI.Count == 0) // 현재 팝업 없을 때 진입.
                {
                    Global.Data.User.pvpNext.isUse = true;
                    Global.Manager.UI.Panel.LoadScene("PvP", false);
                }
            }


            // stage start.
            stageNo = no;

            // pDesc must be set here, before OnLoad and before any combat stat override reads its
            // dec_ values.
            pDesc = Core.Utils.Singleton<Table.Manager>.Inst.Data.pStageData.Items[this.stageNo];

            StopPC();

            GameManager.Inst.Map.SetNextStage(no, Mode, pDesc.MapID);
            GameManager.Inst.StartGameBGM(Mode, pDesc.MapID);

            // Polls every 0.1 s (scaled by game speed) until the game is unpaused, so units are
            // not created while paused.
            while (IsPause)
                yield return new WaitForSeconds(0.1f * Global.Manager.UI.Data.GameSpeed.GetReversCurrentSpeed());

            // NewInitPC must run before ApplyGameStats and MaxEnableLv, because it rewrites
            // User.TotalHP, which MaxEnableLv compares against stage HP.
            NewInitPC();
            NewInitHelper();

            bIsScenarioLoadEnd = true;

            // Fever stages create no NPCs, so GetMonsterDeadGold keeps the count from the last
            // normal stage.
            if (isFeverStage == false)
            {
                NewInitNPC(this.stageNo, false);
            }

            bEnd = false;

            Global.Data.User.Stage = stageNo;

            Global.Manager.UI.Panel.SetStageInfo(stageNo);

            // joinDate is seconds since 1970-01-01. The attendance panel opens at most once per
            // session through IsAttendanceOpen. Conditions: the join date is in the current year
            // and month but not today, the step is under 28, and the game info, dungeon and shop
            // panels are all inactive.
            var join = new DateTime(1970, 1, 1).AddSeconds(Global.Data.User.attendance.joinDate);
            var today = Global.Utils.GlobalTime;

            if (join.Year == today.Year && join.Month == today.Month && join.Day != today.Day && Global.Info.IsAttendanceOpen == false
                && Global.Data.User.attendance.step < 28
                && Global.Manager.UI.Panel.IsActivePanel(UI_PANEL.GAME_INFO_PANEL) == UI_PANEL_STATE.DEACTIVE
                && Global.Manager.UI.Panel.IsActivePanel(UI_PANEL.DUNGEON_PANEL) == UI_PANEL_STATE.DEACTIVE
                && Global.Manager.UI.Panel.IsActivePanel(UI_PANEL.SHOP_PANEL) == UI_PANEL_STATE.DEACTIVE)
            {
                Global.Manager.UI.Panel.ShowPanel(UI_PANEL.ATTENDANCE_PANEL, Global.Data.User.attendance.type);
                Global.Info.IsAttendanceOpen = true;
            }

            // The party-unlock tutorial is removed once PartyLv reaches the Count of its
            // TutorialInfoList row. It must have started and must not be waiting on a reward
            // check.
            if (Global.Manager.UI.Panel.IsStartTutorial((int)GAME_TUTO_STATE.PARTY_UNLOCK_TUTO) == true && Global.Manager.UI.Panel.IsTutorialCheckRewardWait((int)GAME_TUTO_STATE.PARTY_UNLOCK_TUTO) == false)
            {
                var pTempTable = Core.Utils.Singleton<Table.Manager>.Inst.GenData.TutorialInfoList.Find((int)GAME_TUTO_STATE.PARTY_UNLOCK_TUTO);

                if (pTempTable.Count <= Global.Data.User.PartyLv)
                {
                    Global.Manager.UI.Panel.RemoveETCTutorial((int)GAME_TUTO_STATE.PARTY_UNLOCK_TUTO);
                }
            }
            // The tutorial panel is always shown. CheckShowTutorial runs only when no tutorial
            // scene is already up, so it is not triggered twice.
            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.TUTORIAL_PANEL, 0);

            var tutoPanel = Global.Manager.UI.Panel.GetPanel(UI_PANEL.TUTORIAL_PANEL);
            if (tutoPanel != null)
            {
                if (tutoPanel.GetComponent<TutorialPanel>().IsTutorialSceneShow() == false)
                {
                    tutoPanel.GetComponent<TutorialPanel>().CheckShowTutorial();
                }
            }

            Global.Data.User.ApplyGameStats();

            // Below the reborn threshold, the stage's scripted dialogue and introduction check
            // run, except on a reload after a failure (bStartStageFail). At or above it, a random
            // dialogue may start, but only when none is playing and the stage is not fever.
            if (Global.Data.User.Reborn.count < TableConst.Instance.Rand_Dialogue_Need_Reborn)
            {
                CloseDialoguePanel();

                if (bStartStageFail == false)
                {
                    CheckDialogueInfo();

                    CheckShowIntrouceInfo();
                }
            }
            else
            {
                if (IsDialoguePlay == false)
                {
                    CloseDialoguePanel();

                    if (isFeverStage == false)
                    {
                        CheckRandDialogue();
                    }
                }
            }


            OnLoad(this.stageNo);

            // READY makes the tick coroutine call Works() every frame until the state changes.
            state = App.Enum.STAGE_STATE.READY;

            // MaxEnableLv does a table scan when TotalHP has changed. Reading it once here caches
            // the value in Global.Info and the request.
            Global.Info.MaxEnableLv = MaxEnableLv;

            this.scenarioBegin.reborn = Global.Data.User.Reborn.count;
            this.scenarioBegin.stageNo = this.stageNo;
            // Turning BigInteger into a string and splitting at '.' keeps only the integer part.
            // For example, "12345.6" is sent as "12345". The same idiom is used for quest and gold
            // values.
            this.scenarioBegin.totalHp = Global.Data.User.TotalHP.ToString().Split('.')[0];
            this.scenarioBegin.maxLv = Global.Info.MaxEnableLv;
            this.scenarioBegin.stats.Clear();

            // Copies every player stat into the request, keyed by the enum name, such as
            // "LEVEL_DOWN".
            var statsEnumtor = new System.Collections.Generic.Dictionary<App.Enum.STATS, float>.Enumerator();
            statsEnumtor = Global.Data.User.GetPlayerStats().GetEnumerator();
            while (statsEnumtor.MoveNext())
            {
                var _pairStat = statsEnumtor.Current;
                this.scenarioBegin.stats[_pairStat.Key.ToString()] = _pairStat.Value;
            }
            statsEnumtor.Dispose();

            // quest, coolTime and speed are written only when a helper exists. Because
            // scenarioBegin is reused, a load without a helper sends the values of the last load
            // that had one. speed is STAGE_PROGRESS_SPEED minus the MOV_SPD_OFFLINE_UP buff,
            // truncated to int.
            if (Global.Data.User.Helper != null)
            {
                int heroLevel = Global.Data.User.Helper.Level;

                this.scenarioBegin.quest = this.QuestReward.ToString().Split('.')[0];
                this.scenarioBegin.coolTime = this.QuestCoolTime;

                this.scenarioBegin.speed = TableConst.Instance.STAGE_PROGRESS_SPEED;
                this.scenarioBegin.speed -= (int)Global.Data.User.ShopBuff[App.Enum.SHOP_BUFF.MOV_SPD_OFFLINE_UP];
            }
            this.scenarioBegin.golds = StageGainGolds().ToString().Split('.')[0];
            this.scenarioBegin.buffs.Clear();
            if (Global.Data.User.IsLoaded == true)
            {
                // Each timed shop buff is added with its TTL, cooldown and time. Its local time is
                // then zeroed, so the next begin request starts counting from zero.
                List<App.Net.Shop> _TimeBuffList = Global.Data.User.ShopTimeBuff;
                for (int _i = 0; _i < _TimeBuffList.Count; _i++)
                {
                    App.Net.Shop _TimeBuff = _TimeBuffList[_i];
                    this.scenarioBegin.AddBuffTime(_TimeBuff.Index, (int)_TimeBuff.TTL, (int)_TimeBuff.CoolTime, _TimeBuff.time);
                    _TimeBuff.time = 0.0f;
                }
            }
            this.scenarioBegin.slots = Global.Data.User.Slots;

            // gainStone is read before InitStandBy recomputes it on the next line. The request
            // therefore carries the stone count rolled by the previous load.
            this.scenarioBegin.gainStone = gainStone;

            InitStandBy();

            this.ResetGameTTL();
            GameManager.Inst.Map.SetCreateMap(false);
            // The reply arrives later through OnBeginRecv. Nothing below depends on it.
            Core.Utils.Singleton<App.Net.ApiTrans>.Inst.Push(this.scenarioBegin, this.OnBeginRecv);
            // After JumpCheckTime, scaled by game speed, the helper's jump probability is checked,
            // on non-fever stages only.
            yield return new WaitForSeconds(GlobalInspector.Instance.JumpCheckTime * Global.Manager.UI.Data.GameSpeed.GetReversCurrentSpeed());


            if (this.isFeverStage == false && helper != null)
            {
                helper.CheckJumpProbability();
            }

            Global.Manager.UI.Panel.SetLiveIcon();
            Global.Manager.UI.Panel.SetGameEventBtnDisplay();
            App.Net.SuddenEventGet.Req _ReqSuddenEvent = new App.Net.SuddenEventGet.Req();
            Core.Utils.Singleton<App.Net.ApiTrans>.Inst.Push(_ReqSuddenEvent, this.SuddenEventResp);
            Global.Manager.UI.Panel.SetPromotionSaleBtn();
            Global.Manager.UI.Panel.SetGameEventOneStoreBtnDisplay();
            Global.Manager.UI.Panel.SetPeriodEventBtnDisplay();
            Global.Manager.UI.Panel.CheckGoldenPigEvent(no);
        }

        private bool bStartStageFail = false;

        bool bTTLStageFail = false;

        /// <summary>
        /// Expired-time results reload the whole game. Any other non-success result is dropped
        /// without logging. On success, LastStageNo comes from the request that was sent, not the
        /// current stageNo, which may have moved on by the time the reply arrives.
        /// </summary>
        protected void OnBeginRecv(string result, string reply, App.Net.ReqBase reqBase)
        {
            try
            {
                if (result == "__expire_api_time" || result == "__expired_time")
                {
                    GameManager.Inst.Reload();
                    return;
                }


                if (result != "success") return;

                LastStageNo = ((App.Net.ScenarioBegin.Req)reqBase).stageNo;

                var rep = Core.Utils.NJson.Decode<App.Net.ScenarioBegin.Ack>(reply);

                if (rep.stageReward != null)
                {
                    Global.Data.User.ApplyStageReward(rep.stageReward);
                }

                if (rep.stone != null)
                {
                    Global.Data.User.Assets[App.Enum.ASSET.STONE].SetCost(rep.stone.value);
                }

                Global.Data.Guild.Season = rep.season;

                // Season handling runs only for a player in a guild, with a nonzero Guild and a
                // non-empty GuildUUID.
                if (Global.Data.User.Guild != 0 && Global.Data.User.GuildUUID != string.Empty)
                {
                    if (rep.season.state == 1) // 신청 상태 일 때
                    {
                        Global.Manager.UI.Panel.UpdateGuildCandyAssetPanel();
                    }
                    // Global.Info.MimicReward keeps the state-3 reward popup to one showing. It is
                    // cleared again only when a new season index arrives.
                    if (rep.season.state == 3 && !Global.Info.MimicReward && Global.Data.Guild.EnableMimicReward && Global.Data.User.IsMimic)  // 보상 팝업 
                    {
                        Global.Info.MimicReward = true;
                        Global.Manager.Battle.Now.OnSystemPopup(App.Enum.SYSTEMPOPUP_TYPE.MIMIC_REWARD);
                    }
                    if (rep.season.state == 2 && !Global.Info.fairyFruit) // 요정의 열매 scenarioBegin할 때만 확인
                    {
                        Global.Info.fairyFruit = true;
                        Global.Manager.Battle.Now.OnSystemPopup(App.Enum.SYSTEMPOPUP_TYPE.MIMIC_NOTIFY);
                    }
                    // A new season index with a state other than 3 does several things: it
                    // refreshes guild info, shows the notice popup, and zeroes every candy asset
                    // listed in pGuildCandy. It also re-arms both one-shot popup flags for the new
                    // season.
                    if (Global.Info.MimicSeason != rep.season.idx && rep.season.state != 3) // Global.Info.MimicSeason는 껐다 켰을 때만 초기화 
                    {
                        Global.Info.MimicSeason = (int)rep.season.idx;

                        Global.Data.Guild.bRefreshInfo = true;
                        Global.Data.Guild.Get((Exception ex, App.Net.AckBase _) =>
                        {
                            Global.Manager.UI.Panel.CheckShowCandyInfo();
                        });

                        Global.Manager.Battle.Now.OnSystemPopup(App.Enum.SYSTEMPOPUP_TYPE.MIMIC_NOTIFY);

                        // clear
                        foreach (var each in Core.Utils.Singleton<Table.Manager>.Inst.Data.pGuildCandy.Items)
                        {
                            App.Enum.ASSET _Asset = (App.Enum.ASSET)each.Value.CandyID;
                            Global.Data.User.Assets[_Asset].SetCost("0");
                        }

                        // A candy reward seen since the last season change means the panel is
                        // updated instead of reset.
                        if (isMimic)
                        {
                            isMimic = false;
                            Global.Manager.UI.Panel.UpdateGuildCandyAssetPanel();
                        }
                        else
                        {
                            Global.Manager.UI.Panel.ResetGuildCandyAssetPanel();
                        }

                        Global.Info.MimicReward = false;
                        Global.Info.fairyFruit = false;
                    }
                    Global.Manager.UI.Panel.CheckShowCandyInfo();
                }
            }
            catch (Exception ex)
            {
                Core.Utils.AppLogger.OnException(ex, false);
            }
        }

        /// <summary>
        /// A non-success result is thrown into the catch, where it is logged. On success, the event
        /// list is stored. Only the eight listed categories start ShowSuddenEvent, under the key
        /// "Show_SuddenEvent"; any other category shows nothing.
        /// </summary>
        protected void SuddenEventResp(string result, string reply, App.Net.ReqBase reqBase)
        {
            try
            {

                if (result != "success")
                {
                    throw new Exception(result);
                }


                var rep = Core.Utils.NJson.Decode<App.Net.SuddenEventGet.Ack>(reply);

                Global.Info.SuddenEvents = rep.sudden_events;

                Global.Manager.UI.Panel.SetSuddenSaleBtnDisplay();
                Global.Manager.UI.Panel.SetSuddenSaleAlarm();

                App.Enum.SUDDEN_EVENT_SALE_CATEGORY eventID = (App.Enum.SUDDEN_EVENT_SALE_CATEGORY)Global.Info.SuddenEvents.GetEnableEvent();

                switch (eventID)
                {
                    case App.Enum.SUDDEN_EVENT_SALE_CATEGORY.ARMS_SHOP:
                    case App.Enum.SUDDEN_EVENT_SALE_CATEGORY.SHOP:
                    case App.Enum.SUDDEN_EVENT_SALE_CATEGORY.WEAPON_TRANS_GET:
                    case App.Enum.SUDDEN_EVENT_SALE_CATEGORY.WEAPON_TRANS_REFRESH:
                    case App.Enum.SUDDEN_EVENT_SALE_CATEGORY.WEAPON_TRANS_BUY:
                    case App.Enum.SUDDEN_EVENT_SALE_CATEGORY.GAME_REBORN:
                    case App.Enum.SUDDEN_EVENT_SALE_CATEGORY.SLEEP_RESET:
                    case App.Enum.SUDDEN_EVENT_SALE_CATEGORY.SLEEP_DISCOUNT:
                        Global.Manager.UI.Panel.CoroutineManager.Add("Show_SuddenEvent", ShowSuddenEvent(eventID));
                        break;
                }

            }
            catch (Exception ex)
            {
                Core.Utils.AppLogger.OnException(ex, false);
            }
        }

        /// <summary>
        /// Repeats a notice while the event stays enabled. For example, with
        /// TIME_SALE_EVENT_POPUP_DURATION = 5 the notice reappears every 300 s. The wait is not
        /// scaled by game speed. Once GetEnableEvent(eventID) returns 0 or less, the loop ends and
        /// the coroutine key is removed.
        /// </summary>
        IEnumerator ShowSuddenEvent(App.Enum.SUDDEN_EVENT_SALE_CATEGORY eventID)
        {
            while (true)
            {
                // Yields a frame before each check, so the first notice appears one frame after
                // registration.
                yield return null;

                var nEnableMedidate = Global.Info.SuddenEvents.GetEnableEvent(eventID);

                if (nEnableMedidate > 0)
                {
                    Global.Manager.UI.Panel.SetSuddenEventNotice(eventID);
                    var duration = TableConst.Instance.TIME_SALE_EVENT_POPUP_DURATION * 60f;
                    yield return new WaitForSeconds(duration);
                }
                else
                {
                    break;
                }
            }
            Global.Manager.UI.Panel.CoroutineManager.Del("Show_SuddenEvent");
        }

        /// <summary>
        /// For each owned party character: clear its standby flag; reuse the existing unit unless
        /// its costume changed; otherwise allocate from the pool and initialise. Every unit's
        /// MaxOffHP is added to the total, which becomes User.TotalHP.
        /// </summary>
        protected void NewInitPC()
        {
            _totalHp = 0f;
            _PCIter = Global.Data.User.PC.GetEnumerator();

            while (_PCIter.MoveNext())
            {
                _KeyValuePC = _PCIter.Current;

                _KeyValuePC.Value.IsStandBy = false;

                App.Unit.NewPC _pc = null;

                if ((_pc = ((App.Unit.NewPC)newctrlList.GetPC(_KeyValuePC.Key))) != null)
                {
                    // A changed costume means the old unit and its viewer are removed and
                    // destroyed. Control then falls through to allocate a fresh unit with the new
                    // look.
                    if (_pc.IsChangeCostume())
                    {
                        NewRemoveUnit(_pc);
                        UnityEngine.Object.Destroy(_pc.goViewer);
                        _pc.goViewer = null;
                    }
                    else
                    {
                        // An unchanged unit is only reset. continue skips the allocation below, so
                        // its HP must be counted here.
                        _pc.Reset(this);
                        _totalHp += MaxOffHP(_pc.Data);
                        continue;
                    }
                }

                _pc = Global.Pool.NewAllocPC(_KeyValuePC.Key);
                // A pooled unit can come back with a stale viewer. Destroying it when the costume
                // changed lets Init build the current one.
                if (_pc.IsChangeCostume() && _pc.goViewer != null)
                {
                    UnityEngine.Object.Destroy(_pc.goViewer);
                    _pc.goViewer = null;
                }
                _pc.Init(_KeyValuePC.Value, this);
                newctrlList.AddUnit(_pc);

                _totalHp += MaxOffHP(_pc.Data);
            }
            _PCIter.Dispose();

            Global.Data.User.TotalHP = _totalHp;
        }
        /// <summary>
        /// Queues enemy NPC data for the stage. monLv = stageNo + LevelPlus − passiveLevelDown,
        /// clamped to at least 1. For example, stage 50, LevelPlus 2 and a reduction of 3 + 5 give
        /// level 44. monLv uses this.stageNo, not _stage, so the two must match for a consistent
        /// level.
        /// </summary>
        protected void NewInitNPC(int _stage, bool _bInit)
        {
            _NewInitNPC_stage = Core.Utils.Singleton<Table.Manager>.Inst.Data.pStageData.Items[_stage];
            level = _NewInitNPC_stage.LevelID;
            monLv = stageNo + _NewInitNPC_stage.LevelPlus;
            passiveLevelDown = (int)Global.Data.User.ShopBuff[App.Enum.SHOP_BUFF.MON_LVL_DOWN];
            // The LEVEL_DOWN stat comes from the RAEL unit when it is on the field. Otherwise it
            // comes from the player stats.
            App.Unit.NewPC _pc = (App.Unit.NewPC)NewGetUnit(App.Enum.UNIT_SN.RAEL);
            if (_pc != null)
            {
                passiveLevelDown += (int)_pc.Data.GameStats[App.Enum.STATS.LEVEL_DOWN];
            }
            else
            {
                passiveLevelDown += (int)Global.Data.User.GetPlayerStats()[App.Enum.STATS.LEVEL_DOWN];
            }

            Core.Utils.AppLogger.Debug("InitNPC. PassiveLevelDown:{0}", passiveLevelDown);

            monLv -= passiveLevelDown;

            if (monLv <= 0)
                monLv = 1;

            // A missing level design returns before the count is reset, so nStageNpcTotalCount
            // keeps its previous value.
            if (!Core.Utils.Singleton<Table.Manager>.Inst.Data.pLevelDesign.Items.ContainsKey(level))
            {
                Core.Utils.DebugX.LogWarning(string.Format("InitNPC. level:{0} is not existed..", level));
                return;
            }

            _NewInitNPC_design = Core.Utils.Singleton<Table.Manager>.Inst.Data.pLevelDesign.Items[level];

            nStageNpcTotalCount = 0;

            // The design is spawned REPEAT times. Slots with ID 0 are skipped, and boss slots
            // appear only in the first pass, flagged isBoss. For example, REPEAT 3 with IDs [101,
            // 0, boss 900] queues 101 three times plus the boss once: 4 entries.
            for (int r = 0; r < _NewInitNPC_stage.REPEAT; r++)
            {
                for (int i = 0; i < _NewInitNPC_design.ID.Count; i++)
                {
                    if (_NewInitNPC_design.ID[i] == 0) continue;

                    if (r != 0 && _NewInitNPC_design.SPAWN[i] == (int)App.Enum.MON_SPAWN.BOSS)
                        continue;



                    _NewInitNPC_data = new App.Data.NPC(_NewInitNPC_design.ID[i], monLv, App.Enum.UNIT_GROUP.ENEMY);

                    if (r == 0 && _NewInitNPC_design.SPAWN[i] == (int)App.Enum.MON_SPAWN.BOSS)
                    {
                        _NewInitNPC_data.isBoss = true;
                    }
                    newctrlListNpcPool.Add(_NewInitNPC_data);
                }
            }
            // Counts the whole pool after adding, including any entries it already held.
            nStageNpcTotalCount = newctrlListNpcPool.Count;
        }
        /// <summary>
        /// Brings characters outside the party onto the field through their standby skills, which
        /// need level 1 or more and a row in pStandby. A CHARACTER-type skill always adds the
        /// character, except charIdx 1007 once Stage has reached MaxEnableLv. Other types roll a
        /// chance: STONE adds to gainStone and HERO adds the character. Bonus stages skip all of
        /// this.
        /// </summary>
        protected void InitStandBy()
        {
            if (this.IsBonusStage) return;

            var Emitr = Global.Data.User.CharacterInven.GetEnumerator();

            gainStone = 0;

            // Keys can repeat when several skills of one character succeed. The second entry finds
            // the unit already placed and only resets it.
            List<string> addedList = new List<string>();

            while (Emitr.MoveNext())
            {
                var pStandby = Emitr.Current;

                // Characters already in the party are handled by NewInitPC and never take part in
                // standby.
                if (Global.Data.User.PC.ContainsKey(pStandby.Value.idx))
                    continue;

                var StandbyEmitr = pStandby.Value.standby.GetEnumerator();


                while (StandbyEmitr.MoveNext())
                {
                    var skill = StandbyEmitr.Current.Value;
                    if (skill.level < 1)
                        continue;
                    if (!Core.Utils.Singleton<Table.Manager>.Inst.Data.pStandby.Items.ContainsKey(skill.idx))
                    {
                        continue;
                    }

                    var StandbyTableItem = Core.Utils.Singleton<Table.Manager>.Inst.Data.pStandby.Items[skill.idx];

                    if (StandbyTableItem.Type == (int)App.Enum.SB_TYPE.CHARACTER)
                    {
                        if (StandbyTableItem.charIdx == 1007 && Global.Data.User.Stage >= Global.Info.MaxEnableLv)
                        {
                            continue;
                        }

                        addedList.Add(pStandby.Key);
                        continue;
                    }

                    // Chance in units of 1/10000. For example, Parameter [0.1, 0.02] at skill
                    // level 3 gives (0.1 + 0.04) × 10000 = 1400. Range(1, 10000) returns 1 to
                    // 9999, so the roll succeeds when it is 1400 or lower, about 14%.
                    int nProb = (int)((StandbyTableItem.Parameter[0] + StandbyTableItem.Parameter[1] * (skill.level - 1)) * 10000);
                    int nRandom = UnityEngine.Random.Range(1, 10000);

                    if (nProb < nRandom)
                        continue;

                    switch (StandbyTableItem.Type)
                    {
                        case (int)App.Enum.SB_TYPE.STONE:
                            ++gainStone;
                            break;

                        case (int)App.Enum.SB_TYPE.HERO:
                            addedList.Add(pStandby.Key);
                            break;
                    }
                }

                StandbyEmitr.Dispose();
            }

            Emitr.Dispose();


            for (int i = 0; i < addedList.Count; i++)
            {

                var key = addedList[i];
                var pCharacter = Global.Data.User.CharacterInven[key];

                // The PC data for an inventory character is created lazily and cached in its Tag,
                // so later calls share the same object. MaxEnableLv uses the same pattern.
                if (pCharacter.Tag == null)
                {
                    pCharacter.SetTag(new App.Data.PC(pCharacter));
                }

                App.Data.PC pDesc = pCharacter.Tag as App.Data.PC;

                // IsStandBy marks this PC as a standby unit. NewInitPC clears the flag for party
                // members on every load.
                pDesc.IsStandBy = true;

                App.Unit.NewPC _pc = null;

                if ((_pc = ((App.Unit.NewPC)newctrlList.GetPC(pDesc.Idx))) == null)
                {
                    _pc = Global.Pool.NewAllocPC(pDesc.Idx);
                    _pc.Init(pDesc, this);
                    newctrlList.AddUnit(_pc);
                }
                else
                {
                    _pc.Reset(this);
                }

            }
        }

        /// <summary>
        /// Any exception from the base ready handler is logged instead of propagating into the
        /// timer that raised it.
        /// </summary>
        protected override void OnReady(object sender, Core.Utils.WaitTimer.eState st)
        {
            try
            {
                base.OnReady(sender, st);
            }
            catch (Exception ex)
            {
                Core.Utils.AppLogger.OnException(ex, false);
            }
        }

        /// <summary>
        /// Advances once per frame. The IMAGE state counts down the introduction image. IDLE skips
        /// everything, including the TTL countdown, which is how LoadForce and END freeze the
        /// stage. In other states, gameTTL and lethalTime fall by deltaTime while unpaused, and a
        /// gameTTL below 0 forces FAIL with bTTLStageFail set.
        /// </summary>
        protected override IEnumerator GetNextTick()
        {
            while (true)
            {
                yield return null;

                if (this.State == App.Enum.STAGE_STATE.IMAGE)
                    this.CheckImageExpire();

                if (this.State == App.Enum.STAGE_STATE.IDLE)
                    continue;

                if (IsPause == false)
                {
                    gameTTL -= deltaTime;
                    lethalTime -= deltaTime;
                }

                if (gameTTL < 0)
                {
                    State = App.Enum.STAGE_STATE.FAIL;
                    ResetGameTTL();

                    bTTLStageFail = true;
                }

                switch (State)
                {
                    // Fever advances the dialogue enumerator one step per frame and drops it when
                    // finished. isFeverStage is kept true for as long as this state lasts.
                    case App.Enum.STAGE_STATE.FEVER:
                        {
                            if (null != pDialogue)
                            {
                                if (pDialogue.MoveNext() == false)
                                    pDialogue = null;
                            }
                            Works();
                            isFeverStage = true;
                            break;
                        }
                    case App.Enum.STAGE_STATE.BATTLE:
                    case App.Enum.STAGE_STATE.JUMP:
                        {
                            // Reaching BATTLE or JUMP means the stage actually started. Clearing
                            // bStartStageFail lets the next END advance to a new stage and lets
                            // dialogue run on later loads.
                            bStartStageFail = false;
                            if (null != pDialogue)
                            {
                                if (pDialogue.MoveNext() == false)
                                    pDialogue = null;
                            }
                            Works();
                            break;
                        }
                    case App.Enum.STAGE_STATE.READY:
                    case App.Enum.STAGE_STATE.ENDMOVE:
                        {
                            Works();
                            break;
                        }
                    case App.Enum.STAGE_STATE.END:
                        {
                            // With no introduction pending, the state goes to IDLE first, so the
                            // next frames do nothing while Load runs. Held box rewards are
                            // applied, and spawning stops. The next stage loads when below
                            // Stage_Max and not after a failure. Otherwise the same stage number
                            // is reloaded; for example, a failure on 30 makes the fail coroutine
                            // force stage 29, and 29 loads again here.
                            if (nShowCharIntroduceIndex == 0)
                            {
                                State = App.Enum.STAGE_STATE.IDLE;

                                OnEnd(stageNo, true, mode);

                                if (clearRewards != null)
                                {
                                    Global.Box.Arms.ApplyRewardList(clearRewards);
                                    clearRewards = null;
                                }


                                CheckEnablePC();

                                StopNPCSpanwCoroutine();

                                if (this.stageNo < TableConst.Instance.Stage_Max && !bStartStageFail)
                                {
                                    Global.GLog_StageClear(this.stageNo);
                                    Core.Utils.Singleton<Platform.AppsFlyerPlatform>.Inst.StageCompleteLog(this.stageNo);
                                    int nNewStageNo = this.stageNo + 1;
                                    this.Load(nNewStageNo);
                                }
                                else
                                {
                                    int nNewStageNo = this.stageNo;
                                    this.Load(nNewStageNo);
                                }
                            }
                            else
                            {
                                // A pending introduction plays first. CheckImageExpire returns the
                                // state to END afterwards, with the index cleared, so this branch
                                // then loads.
                                ShowImage(App.Enum.STAGE_STATE.END);
                            }
                            break;
                        }
                    case App.Enum.STAGE_STATE.FAIL:
                        {
                            // bStartStageFail makes the setup run on the first FAIL frame only.
                            // StageFail() below is still called on every frame spent in FAIL.
                            if (bStartStageFail == false)
                            {
                                StopNPCSpanwCoroutine();

                                ClearLethal();

                                bStartStageFail = true;
                                nShowCharIntroduceIndex = 0;

                                GameManager.Inst.StartCoroutine(ContinuanceStageFAIL());

                                // The grow-up guide panel appears only for failures other than a
                                // timeout, and only when the guide option is 0 and chat is closed.
                                // A timeout failure just consumes its flag.
                                if (bTTLStageFail == false)
                                {
                                    if (Global.Data.User.Option.GuideButton == 0 && !Global.Manager.UI.Panel.isChatingOpen())
                                    {
                                        Global.Manager.UI.Panel.ShowPanel(UI_PANEL.GROWUP_GUIDE_PANEL, 0);
                                    }
                                }
                                else
                                {
                                    bTTLStageFail = false;
                                }
                            }

                            Global.Manager.UI.Panel.StageFail();

                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Plays the failure sequence. Player and helper units play a death animation, and others
        /// stand idle at their current position. The camera moves to the helper. After 2.5 s the
        /// scene change starts and every unit is removed. After another second, Stage becomes
        /// stageNo − 1, clamped to 1. After 0.5 s more, LoadForce reloads that stage.
        /// </summary>
        IEnumerator ContinuanceStageFAIL()
        {

            for (int nIdx = 0; nIdx < newctrlList.Units.Count; ++nIdx)
            {
                var nu = newctrlList.Units[nIdx];
                if (nu.Data.Group == UNIT_GROUP.PLAYER || nu.Data.Group == UNIT_GROUP.HELPER)
                {
                    if (nu.State == UNIT_STATE.DEAD) continue;
                    nu.SetAni(UNIT_ANI.DIE);
                    continue;
                }
                nu.SetAni(UNIT_ANI.IDLE);
                nu.comNavMeshUnit.SetDestination(nu.GoUnit.transform.position);
            }


            if (helper != null && helper.GoUnit != null)
            {
                // 카메라 타겟.

                MainCamera.Instance.SetTarget(helper.GoUnit.transform.position);


                helper.SetAni(UNIT_ANI.DIE);
            }


            yield return new WaitForSeconds(2.5f * Global.Manager.UI.Data.GameSpeed.GetReversCurrentSpeed());

            Global.Manager.UI.Panel.StartSceneChange();
            RemoveAll();

            helper = null;

            yield return new WaitForSeconds(1.0f * Global.Manager.UI.Data.GameSpeed.GetReversCurrentSpeed()); // 로딩시간 보장

            Global.Manager.Battle.Scenario.LastStageNo = Global.Data.User.Stage;

            // For example, a failure on stage 30 rolls back to 29, and a failure on stage 1 stays
            // on 1.
            int _StageNo = stageNo - 1;

            if (_StageNo <= 0)
                _StageNo = 1;

            Global.Manager.Battle.Scenario.LastStageNo = _StageNo;
            Global.Data.User.Stage = _StageNo;

            yield return new WaitForSeconds(0.5f* Global.Manager.UI.Data.GameSpeed.GetReversCurrentSpeed());

            Global.Manager.Battle.Scenario.LoadForce(Global.Data.User.Stage);
        }

        private Core.BigInt.BigInteger _StageGainGolds_reward1 = new Core.BigInt.BigInteger();
        private Core.BigInt.BigInteger _StageGainGolds_reward2 = new Core.BigInt.BigInteger();
        private Core.BigInt.BigInteger _OnUnitDead_reward = new Core.BigInt.BigInteger();
        /// <summary>
        /// Stage gold is the larger of a stage-based value and a helper quest rate. For example,
        /// base 100 + 10 × stage 20 = 300, against a quest reward of 600 / cooldown 3 × PAR2 of 2 =
        /// 400, returns 400. QuestCoolTime is at least 1 whenever a helper exists, so the division
        /// has a positive divisor.
        /// </summary>
        public Core.BigInt.BigInteger StageGainGolds()
        {

            _StageGainGolds_reward1 = TableConst.Instance.STAGE_REWARD_BASE + TableConst.Instance.STAGE_REWARD_PAR1 * this.stageNo;
            _StageGainGolds_reward2 = 0;
            if (Global.Data.User.Helper != null)
            {
                _StageGainGolds_reward2 =
                    this.QuestReward / this.QuestCoolTime * TableConst.Instance.STAGE_REWARD_PAR2;
            }

            return _StageGainGolds_reward1 > _StageGainGolds_reward2 ? _StageGainGolds_reward1 : _StageGainGolds_reward2;
        }

        protected override void OnUnitDead(App.Unit.NewGameUnit unit)
        {
        }

        /// <summary>
        /// Splits the stage gold evenly across the queued NPCs. For example, 400 gold over 8 NPCs
        /// is 50 per kill.
        /// </summary>
        public override Core.BigInt.BigInteger GetMonsterDeadGold()
        {
            return StageGainGolds() / nStageNpcTotalCount;
        }

        /// <summary>
        /// Adds the gold locally and queues an action in AssetApplyGold.Inst. SyncForGolds later
        /// clones these queued actions into a request.
        /// </summary>
        public override void SendStageGainGold(int _idx, Core.BigInt.BigInteger _Gold)
        {
            Global.Data.User.Assets[App.Enum.ASSET.GOLD].Calculator(_Gold);
            App.Net.AssetApplyGold.Inst.Add(1, _idx, _Gold.ToNet());
        }
        /// <summary>
        /// Sets the order of steps at battle end: reserve fever, close the dialogue panel, play the
        /// clear image, and run the base handler. It then decides whether to send ScenarioEnd.
        /// Losses outside fever send nothing. Wins with no stage reward are throttled by a shared
        /// counter.
        /// </summary>
        protected override void OnBattleEnd(bool pcWin)
        {
            if (pcWin && Helper != null)
            {
                if (Helper.FeverTime && isReserveFeverStage == false)
                {
                    Core.Utils.AppLogger.Debug("GameMode.CheckClear. STAGE_STATE.FEVER");
                    isReserveFeverStage = true;
                }
            }

            if (Global.Data.User.Reborn.count < TableConst.Instance.Rand_Dialogue_Need_Reborn)
            {
                if (Global.Manager.UI.Panel.IsActivePanel(UI_PANEL.DIALOGUE_PANEL) != UI_PANEL_STATE.DEACTIVE)
                {
                    var panelObject = Global.Manager.UI.Panel.GetPanel(UI_PANEL.DIALOGUE_PANEL);
                    if (panelObject != null)
                    {
                        panelObject.GetComponent<DialoguePanel>().EndPanel();
                        panelObject.SetActive(false);
                    }
                }
            }

            if (pcWin)
            {
                Global.Manager.UI.Panel.StartStageClearImage();
                Global.Manager.UI.Panel.PlayForwardStageGrpAnimation();
            }

            base.OnBattleEnd(pcWin);

            if (pcWin == false && isFeverStage == false)
                return;

            bool bHaveReward = false;

            // A stage counts as having a reward only when its StageReward entry has _b or _m above
            // zero.
            if (pcWin && Global.Data.User.StageReward.ContainsKey(stageNo))
            {
                App.Net.StageReward sr = Global.Data.User.StageReward[stageNo];
                bHaveReward = sr._b > 0 || sr._m > 0;
            }

            if (pcWin == true && bHaveReward == false)
            {
                // The counter throttles these sends. For example, with ScenarioEndDelay 3, the
                // first two wins only count down (3 → 2 → 1). The third reaches 0 and sends, and
                // the counter is refilled. Fever stages always send.
                if (--App.Net.ScenarioEnd.count > 0 && isFeverStage == false)
                    return;
            }

            App.Net.ScenarioEnd.count = GameManager.Inst.ScenarioEndDelay;

            App.Net.ScenarioEnd.Req req = new App.Net.ScenarioEnd.Req();
            req.reborn = Global.Data.User.Reborn.count;
            req.stageNo = stageNo;
            req.bClear = pcWin ? 1 : 0;
            req.bDance = this.isFeverStage ? 1 : 0;
            // goldSync may be null when the last sync was under 5 s ago or no gold actions are
            // queued.
            req.goldSync = SyncForGolds();
            Core.Utils.Singleton<App.Net.ApiTrans>.Inst.Push(req, this.OnEndRecv);
        }

        /// <summary>
        /// On failure, a clear reported for a stage past NowMax that has a reward row forces a
        /// reload of that stage; any other failure is ignored. On success, box rewards with isOpen
        /// 1 are held for the next END, other box rewards apply at once, and a candy reward updates
        /// its asset and marks isMimic.
        /// </summary>
        protected void OnEndRecv(string result, string reply, App.Net.ReqBase reqBase)
        {
            App.Net.ScenarioEnd.Req req = (App.Net.ScenarioEnd.Req)reqBase;

            if (result != "success")
            {
                if (stageNo > Global.Data.User.NowMax && req.bClear != 0)
                {
                    var pTableReward = GetReward(stageNo);
                    if (pTableReward == null)
                    {
                        return;
                    }


                    LoadForce(req.stageNo);
                }

                return;
            }

            var rep = Core.Utils.NJson.Decode<App.Net.ScenarioEnd.Ack>(reply);

            if (rep.boxID != 0)
            {
                if (rep.isOpen == 1)
                {
                    clearRewards = rep.rewardList;
                }
                else
                {
                    Global.Box.Arms.ApplyRewardList(rep.rewardList);
                }
            }

            if (rep.candy != null)
            {
                isMimic = true;
                GameManager.Inst.SetCandyEff(StageNo);
                Global.Data.User.Assets[(App.Enum.ASSET)rep.candy.idx].SetCost(rep.candy.value);
                Global.Manager.UI.Panel.UpdateGuildCandyAssetPanel();
            }
        }

        /// <summary>
        /// Sets IDLE so the tick does nothing, cancels timers and clears non-PC units. After 0.5 s
        /// it sets stageNo and END, and the END branch then loads stageNo + 1, or stageNo itself
        /// after a failure. bOffMove does not change the result.
        /// </summary>
        public override void LoadForce(int stageNo, bool bOffMove = false)
        {
            this.State = App.Enum.STAGE_STATE.IDLE;
            timers.CancelAllTimer();
            this.ClearWithoutPC(true);

            timers.AddTimer(0.5f, delegate (object param, Core.Utils.WaitTimer.eState st)
            {
                this.stageNo = stageNo;
                this.State = App.Enum.STAGE_STATE.END;
            });
        }

        /// <summary>
        /// Works like LoadForce but keeps the current non-PC units. LoadCorutine's own
        /// ClearWithoutPC removes them when the load starts.
        /// </summary>
        public void LoadJump(int stageNo, bool bOffMove = false)
        {
            this.State = App.Enum.STAGE_STATE.IDLE;
            timers.CancelAllTimer();

            timers.AddTimer(0.5f, delegate (object param, Core.Utils.WaitTimer.eState st)
            {
                this.stageNo = stageNo;
                this.State = App.Enum.STAGE_STATE.END;
            });
        }

        /// <summary>
        /// Forces stageNo − 1, and END then adds one. For example, running away on stage 30 sets 29
        /// and reloads 30, unless a failure is in progress.
        /// </summary>
        public override void RunAway()
        {
            LoadForce(this.stageNo - 1);
        }

        /// <summary>
        /// Stops the stage: IDLE freezes the tick, and the game is resumed. It reloads the Scenario
        /// scene, clears map data and stops NPC spawning. The stageNo and reward arguments and
        /// beforePartyLv do not affect what it does.
        /// </summary>
        public void Reborn(int stageNo, Core.BigInt.BigInteger reward)
        {
            State = App.Enum.STAGE_STATE.IDLE;
            Resume();
            int beforePartyLv = Global.Data.User.PartyLv;

            Global.Manager.UI.Panel.LoadScene("Scenario", true);

            GameManager.Inst.Map.ClearData();

            StopNPCSpanwCoroutine();
        }

        /// <summary>
        /// Based on n = NowMax + 1; below REBORN_MIN_STAGE it returns 0. Otherwise the reward is
        /// PAR1 + PAR2 × min(PAR4, n)^PAR3. Past PAR4, a second curve over (n − PAR4_1) is added.
        /// Then n × PAR0 is added. The total is scaled by 1 + the rebirth stat + KARMA_UP +
        /// SoulIncrease, and doubled if asked.
        /// </summary>
        public Core.BigInt.BigInteger RebornReward(bool isDoubleReward)
        {
            if (Global.Data.User.NowMax + 1 < TableConst.Instance.REBORN_MIN_STAGE)
                return 0f;

            float reward1_par1 = TableConst.Instance.REBORN_REWARD_PAR1;
            float reward1_par2 = TableConst.Instance.REBORN_REWARD_PAR2;
            float reward1_par3 = TableConst.Instance.REBORN_REWARD_PAR3;
            float reward1_pMax = TableConst.Instance.REBORN_REWARD_PAR4;


            // For example, PAR1 10, PAR2 2, PAR3 2, PAR4 100 and n = 50 give 10 + 2 × 50² = 5010.
            // PAR0 1 then adds 50, so the sum is 5060.
            double dReward = reward1_par1 + reward1_par2 * Mathf.Pow(reward1_pMax <= (Global.Data.User.NowMax + 1) ? reward1_pMax : (Global.Data.User.NowMax + 1), reward1_par3);

            if (reward1_pMax < (Global.Data.User.NowMax + 1))
            {
                reward1_par1 = TableConst.Instance.REBORN_REWARD_PAR1_1;
                reward1_par2 = TableConst.Instance.REBORN_REWARD_PAR2_1;
                reward1_par3 = TableConst.Instance.REBORN_REWARD_PAR3_1;
                reward1_pMax = TableConst.Instance.REBORN_REWARD_PAR4_1;

                dReward += reward1_par1 + reward1_par2 * Mathf.Pow((Global.Data.User.NowMax + 1) - reward1_pMax, reward1_par3);
            }

            dReward += (Global.Data.User.NowMax + 1) * TableConst.Instance.REBORN_REWARD_PAR0;

            App.Net.Stats _Stats = Global.Data.User.GetPlayerStats(App.Enum.UNIT.RAEL);

            float rebirthValue = 0f;
            if (_Stats.ContainsKey(App.Enum.STATS.REBIRTH_REWARD))
            {
                rebirthValue = _Stats[App.Enum.STATS.REBIRTH_REWARD];
            }
            else if (_Stats.ContainsKey(App.Enum.STATS.REBIRTH_REWARD))
            {
                rebirthValue = _Stats[App.Enum.STATS.REBIRTH_REWARD];
            }

            // Continuing the example, a total multiplier of 1.2 gives 6072, and a double reward
            // gives 12144.
            dReward *= 1f + rebirthValue + (float)Global.Data.User.ShopBuff[App.Enum.SHOP_BUFF.KARMA_UP]
                + Core.Utils.Singleton<Table.Manager>.Inst.GenData.AccountLv.SoulIncrease;

            if (isDoubleReward)
            {
                dReward *= 2f;
            }
            // The double is converted to BigInteger, which keeps only the integer part of the
            // reward.
            return new BigInteger((BigInteger)dReward);
        }
        /// <summary>
        /// Caps how far stages may progress. It finds the first stage level whose table HP exceeds
        /// TotalHP × HP_COMPARE, scales it by STAGE_PROGRESS_PAR1, and adds the level bonuses. It
        /// never goes below the current Stage, and the offline maximum caps it last. Any exception
        /// returns the last good result (0 before the first success).
        /// </summary>
        public int MaxEnableLv
        {
            get
            {
                try
                {
                    Core.BigInt.BigInteger nowHp = Global.Data.User.TotalHP;
                    int rngLv = 1;
                    int maxLv = Global.Data.User.MaxLv;

                    // The scan runs only when TotalHP changed. If the scaled HP grew past the last
                    // scaled HP, it resumes from the last result rather than from level 1;
                    // otherwise it starts again from 1.
                    if (prevTotalHp != nowHp)
                    {
                        float rate = TableConst.Instance.STAGE_PROGRESS_HP_COMPARE;
                        Core.BigInt.BigInteger divHp = nowHp * rate;

                        if (prevNowHp < divHp)
                            rngLv = prevMaxLv;

                        // Stops at the first level in [rngLv, MaxLv) whose table HP is above
                        // divHp, or at MaxLv if none is.
                        for (; rngLv < maxLv; ++rngLv)
                        {
                            Core.BigInt.BigInteger _stageHp =
                                Core.Utils.Singleton<Table.Manager>.Inst.Data.pStageHp.Items[rngLv].TotalHp;

                            if (divHp < _stageHp)
                                break;
                        }

                        prevMaxLv = rngLv;
                        prevTotalHp = nowHp;
                        prevNowHp = divHp;
                    }
                    else
                    {
                        rngLv = prevMaxLv;
                    }

                    // For example, a scan result of 40 with PAR1 0.9 floors to 36.
                    rngLv = Mathf.FloorToInt((float)rngLv * Core.Utils.Singleton<Table.Manager>.Inst.Data.pCONST.Items["STAGE_PROGRESS_PAR1"].Value);

                    int charLvlUpBuff = (int)Global.Data.User.ShopBuff[App.Enum.SHOP_BUFF.CHAR_LVL_UP];

                    if (Global.Data.User.CharacterInven.ContainsKey((int)App.Enum.CHAR.FIONA_FAIRY))
                    {
                        var fiona = Global.Data.User.CharacterInven[(int)App.Enum.CHAR.FIONA_FAIRY];
                        if (fiona.Tag == null)
                        {
                            fiona.SetTag(new App.Data.PC(fiona));
                        }
                        App.Data.PC fionaDesc = fiona.Tag as App.Data.PC;

                        // The FIONA_FAIRY character's active skill in slot 4 adds its first buff's
                        // Apply_Value + Apply_Level × (level − 1), rounded. It must be owned, and
                        // the skill must be at level 1 or more.
                        if (fionaDesc.Active.ContainsKey(4) && fionaDesc.Active[4].Level > 0)
                        {
                            App.Data.Unit.CActive active = fionaDesc.Active[4];

                            var activeBuffInfo = active.ApplySkill.BuffList[0];

                            charLvlUpBuff += Mathf.RoundToInt(activeBuffInfo.Apply_Value + activeBuffInfo.Apply_Level * (active.Level - 1));
                        }
                    }

                    charLvlUpBuff += this.passiveLevelDown;

                    // The bonus is scaled by Off_Reward_Lvl_Par before it is added. For example, 6
                    // × 0.5 = 3 turns 36 into 39.
                    if (charLvlUpBuff > 0)
                    {
                        charLvlUpBuff = Mathf.RoundToInt(charLvlUpBuff * Core.Utils.Singleton<Table.Manager>.Inst.Data.pCONST.Items["Off_Reward_Lvl_Par"].Value);
                        rngLv += charLvlUpBuff;
                    }

                    if (rngLv < Global.Data.User.Stage)
                        rngLv = Global.Data.User.Stage;

                    float maxOffLvPar = TableConst.Instance.STAGE_PROGRESS_PAR2;

                    if (Global.Data.User.CheckShopBuff(App.Enum.SHOP_BUFF.OFFLINE_MAX_STAGE))
                        maxOffLvPar = TableConst.Instance.STAGE_PROGRESS_PAR3;

                    maxOffLvPar += Global.Data.User.GetGameStats().account[App.Enum.STATS.OFF_LIMIT];

                    // The cap is applied after the Stage floor, so it can still push the result
                    // below the current Stage. For example, MaxLv 100 × 0.3 gives a cap of 30,
                    // even when Stage is 35.
                    int maxOffLv = Mathf.RoundToInt(Global.Data.User.MaxLv * maxOffLvPar);
                    if (maxOffLv < rngLv)
                        rngLv = maxOffLv;

                    backupMaxLv = rngLv;
                    return rngLv;
                }
                catch (Exception ex)
                {
                    Core.Utils.AppLogger.OnException(ex, false);
                    return backupMaxLv;
                }
            }

        }

        /// <summary>
        /// Cache for MaxEnableLv: last scan result, last successful return, and the TotalHP and
        /// scaled HP that the scan was run for.
        /// </summary>
        private int prevMaxLv = 1;
        private int backupMaxLv;


        

        private Core.BigInt.BigInteger prevTotalHp = 0;
        private Core.BigInt.BigInteger prevNowHp = 0;

        public Core.BigInt.BigInteger GetOffDoubleCost()
        {
            return Global.Data.OffRewards.doubleCost;
        }

        /// <summary>
        /// Mutes the audio source only when background music is on in the options. Errors are
        /// logged rather than thrown.
        /// </summary>
        public void JumpOffReward()
        {
            try
            {
                if (Global.Data.User.Option.BackMusic > 0)
                {
                    Audio.volume = 0;
                }
            }
            catch (Exception ex)
            {
                Core.Utils.AppLogger.OnException(ex, false);
            }
        }


        /// <summary>
        /// Table cooldown for the helper's level, minus the FEVER_TIME_DOWN buff (truncated to int)
        /// and the QUEST_TIME stat, with a floor of 1. For example, 10 − 2 − 3 = 5. With no helper
        /// data it returns 0.
        /// </summary>
        public float QuestCoolTime
        {
            get
            {
                if (Global.Data.User.Helper == null)
                    return 0;

                float coolTime = (float)Core.Utils.Singleton<Table.Manager>.Inst.GetQuestCoolTime(Global.Data.User.Helper.Level);

                float buffRed = (int)Global.Data.User.ShopBuff[App.Enum.SHOP_BUFF.FEVER_TIME_DOWN];
                float dungeonRed = Global.Data.User.Helper.GameStats[App.Enum.STATS.QUEST_TIME];

                coolTime -= buffRed;
                coolTime -= dungeonRed;
                coolTime = coolTime < 1 ? 1 : coolTime;

                return coolTime;
            }
        }
        /// <summary>
        /// Table reward for the helper's level, scaled by 1 + QUEST_REWARD. For example, 1000 ×
        /// 1.25 = 1250. The helper unit is created on first use when only its data exists, because
        /// the stat is read from the unit's data.
        /// </summary>
        public Core.BigInt.BigInteger QuestReward
        {
            get
            {
                if (Global.Data.User.Helper == null)
                    return 0f;
                if (helper == null)
                    NewInitHelper();
                var pHelper = Helper.Data as App.Data.Helper;
                Core.BigInt.BigInteger qReward = Core.Utils.Singleton<Table.Manager>.Inst.GetQuestReward(Global.Data.User.Helper.Level);
                float RelicReward = pHelper.GameStats[App.Enum.STATS.QUEST_REWARD];
                Core.BigInt.BigInteger qReward2 = qReward * (1f + RelicReward);
                return qReward2;
            }
        }

        /// <summary>
        /// Does nothing while a dialogue enumerator is running. Otherwise it resets dialogue and
        /// image state, then loads the reward row's dialogue, starting it at index 0, and its still
        /// image list where the tables have them.
        /// </summary>
        protected override void CheckLoadStage()
        {
            if (pDialogue != null)
                return;

            startTime = 0;
            pDialogueList = null;
            pDialogue = null;
            pImageList = null;

            var pTableReward = GetReward(stageNo);
            if (pTableReward == null)
            {
                return;
            }


            if (Core.Utils.Singleton<Table.Manager>.Inst.GenData.Dialogue.ContainsKey(pTableReward.DialogueID))
            {
                pDialogueList = Core.Utils.Singleton<Table.Manager>.Inst.GenData.Dialogue[pTableReward.DialogueID];
                pDialogue = BeginDialogue();
                dialgueIdx = 0;
            }

            if (Core.Utils.Singleton<Table.Manager>.Inst.GenData.StillImage.ContainsKey(pTableReward.ImageID))
            {
                pImageList = Core.Utils.Singleton<Table.Manager>.Inst.GenData.StillImage[pTableReward.ImageID];
            }
        }

        /// <summary>
        /// Runs only for players at or above the reborn threshold with no dialogue active. The
        /// first ArmBox number must not exceed Rand_Dialogue_Rate. A second number, modulo the list
        /// size, picks the dialogue. If any line's character is not owned, nothing is shown. Lines
        /// with CharacterID 3001 are not checked while a helper exists. It is shown with bTimeScale
        /// false.
        /// </summary>
        protected void CheckRandDialogue()
        {
            try
            {
                if (pDialogue != null ||
                    Global.Data.User.Reborn.count < TableConst.Instance.Rand_Dialogue_Need_Reborn)
                {
                    return;
                }

                int number = Global.Manager.Random.ArmBox;

                int Rand_Dialogue_Rate = (int)Core.Utils.Singleton<Table.Manager>.Inst.Data.pCONST.Items["Rand_Dialogue_Rate"].Value;

                if (Rand_Dialogue_Rate < number)
                {
                    return;
                }

                number = Global.Manager.Random.ArmBox;
                int _Rand = number % Core.Utils.Singleton<Table.Manager>.Inst.GenData.RandDialogue.Count;
                int _Dialogue = Core.Utils.Singleton<Table.Manager>.Inst.GenData.RandDialogue[_Rand];

                if (!Core.Utils.Singleton<Table.Manager>.Inst.GenData.Dialogue.ContainsKey(_Dialogue))
                {
                    return;
                }

                var tTalbeDialog = Core.Utils.Singleton<Table.Manager>.Inst.GenData.Dialogue[_Dialogue];
                if (tTalbeDialog == null)
                {
                    return;
                }

                for (int _t = 0; _t < tTalbeDialog.Count; ++_t)
                {
                    var pTable = tTalbeDialog[_t];
                    if (pTable.CharacterID == 3001 && Global.Data.User.Helper != null) // 핀
                    { 
                        continue;
                    }

                    var charDesc = Global.Manager.UI.Data.Unit[pTable.CharacterID];
                    if (charDesc.isHave == false)
                    {
                        return;
                    }
                }

                ShowDialogueBox(_Dialogue, false);
                dialgueIdx = 0;
            }
            catch (Exception ex)
            {
                Core.Utils.AppLogger.OnException(ex, false);
            }
        }

        /// <summary>
        /// Opens the dialogue panel for the stage reward row's DialogueID, when the row and the
        /// dialogue exist.
        /// </summary>
        public void CheckDialogueInfo()
        {
            var pTableReward = GetReward(stageNo);
            if (pTableReward == null)
            {
                return;
            }
            ShowDialogueBox(pTableReward.DialogueID);
        }

        /// <summary>
        /// When the stage has an ImageID above 0, the introduction is queued only if that character
        /// is not owned yet; otherwise the index is cleared. A stage with no image leaves the index
        /// unchanged.
        /// </summary>
        private void CheckShowIntrouceInfo()
        {
            var pTableReward = GetReward(stageNo);
            if (pTableReward == null)
            {
                return;
            }

            if(pTableReward.ImageID > 0)
            {
                int charId = pTableReward.ImageID; 
                var charDesc = Global.Manager.UI.Data.Unit[charId];
                
                if(charDesc.isHave == false)
                {
                    nShowCharIntroduceIndex = pTableReward.ImageID;
                }
                else
                {
                    nShowCharIntroduceIndex = 0;
                }
            }
        }

        public void ShowDialogueBox(int nDialogueID, bool bTimeScale = true)
        {
            if (Core.Utils.Singleton<Table.Manager>.Inst.GenData.Dialogue.ContainsKey(nDialogueID))
            {
                Global.Manager.UI.Panel.ShowPanel(UI_PANEL.DIALOGUE_PANEL, nDialogueID, bTimeScale);
            }
        }

        /// <summary>
        /// Ends and hides the dialogue panel when it is in any state other than DEACTIVE.
        /// </summary>
        public void CloseDialoguePanel()
        {
            if (Global.Manager.UI.Panel.IsActivePanel(UI_PANEL.DIALOGUE_PANEL) != UI_PANEL_STATE.DEACTIVE)
            {
                var panelObject = Global.Manager.UI.Panel.GetPanel(UI_PANEL.DIALOGUE_PANEL);
                if (panelObject != null)
                {
                    panelObject.GetComponent<DialoguePanel>().EndPanel();
                    panelObject.SetActive(false);
                }
            }
        }

        public GameObject StillImage { get; set; }

        /// <summary>
        /// Without a CharIntroduceInfo row for the pending index, it clears the index and returns.
        /// The state stays put, and END then loads the next stage on the following frame. Otherwise
        /// it enters IMAGE for the row's Sustain seconds, closes sub panels and opens the
        /// introduction panel.
        /// </summary>
        protected void ShowImage(App.Enum.STAGE_STATE next)
        {
            var pDialogueNpc = Core.Utils.Singleton<Table.Manager>.Inst.GenData.CharIntroduceInfo;
            var pDialogueEmitr = pDialogueNpc.Find(nShowCharIntroduceIndex);
            if (pDialogueEmitr == null)
            {
                nShowCharIntroduceIndex = 0;
                return;
            }

            State = App.Enum.STAGE_STATE.IMAGE;

            imageTime = pDialogueEmitr.Sustain;

            Global.Manager.UI.Panel.CloseAllSubPanel();
            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.CHARINTRODUCE_PANEL, nShowCharIntroduceIndex);

            nextSt = next;
        }

        /// <summary>
        /// Once the countdown drops below 0, the index is cleared before the state is restored.
        /// This way END does not show the image again.
        /// </summary>
        protected void CheckImageExpire()
        {
            imageTime -= deltaTime;

            if (imageTime < 0f)
            {
                nShowCharIntroduceIndex = 0;

                var panelObject = Global.Manager.UI.Panel.GetPanel(UI_PANEL.CHARINTRODUCE_PANEL);
                if (panelObject != null)
                {
                    panelObject.GetComponent<CharIntroducePanel>().CloseCharIntroducePanel();
                }

                State = nextSt;
            }
        }

        /// <summary>
        /// Closes the introduction early and restores the saved state, with the same effect as
        /// expiry. It does nothing when no table row exists for the index.
        /// </summary>
        public void StopStillImage()
        {
            var pDialogueNpc = Core.Utils.Singleton<Table.Manager>.Inst.GenData.CharIntroduceInfo;
            var pDialogueEmitr = pDialogueNpc.Find(nShowCharIntroduceIndex);
            if (pDialogueEmitr == null)
            {
                return;
            }

            var panelObject = Global.Manager.UI.Panel.GetPanel(UI_PANEL.CHARINTRODUCE_PANEL);
            if (panelObject != null)
            {
                panelObject.GetComponent<CharIntroducePanel>().CloseCharIntroducePanel();
            }

            nShowCharIntroduceIndex = 0;
            State = nextSt;
        }




        /// <summary>
        /// Refreshes the scenario heal gauge's count before returning it. The rage getter below
        /// follows the same order.
        /// </summary>
        protected override int GetHealCount()
        {
            GetHelperSkillCount(App.Enum.GAME_MODE.SCENARIO, Global.Data.User.HealGauge);
            return Global.Data.User.HealGauge.count;
        }
        protected override float GetHealGuage()
        {
            return GetHealGuage(App.Enum.GAME_MODE.SCENARIO, Global.Data.User.HealGauge);
        }
        protected override int GetRageCount()
        {
            GetHelperSkillCount(App.Enum.GAME_MODE.SCENARIO, Global.Data.User.RageGauge);
            return Global.Data.User.RageGauge.count;
        }
        protected override float GetRageGuage()
        {
            return GetRageGuage(App.Enum.GAME_MODE.SCENARIO, Global.Data.User.RageGauge);
        }
        public override void UseRageCount(int count = 1)
        {
            UseHelperRageSkillCount(Global.Data.User.RageGauge, count);
        }
        public override void UseHealCount(int count = 1)
        {
            UseHelperHealSkillCount(Global.Data.User.HealGauge, count);
        }

        private long prevSyncTime = 0;
        /// <summary>
        /// At most one sync per 5 seconds, measured with Global.Utils.Secs(). For example, after a
        /// sync at 100, a call at 103 returns null and one at 105 proceeds. The throttle time is
        /// updated even when no actions are queued. With bForce, the request is pushed here and
        /// null is returned.
        /// </summary>
        public App.Net.AssetApplyGold.Req SyncForGolds(bool bForce = false)
        {
            long val = Global.Utils.Secs();
            if (val < prevSyncTime + 5)
                return null;

            prevSyncTime = val;
            App.Net.AssetApplyGold.Req req = App.Net.AssetApplyGold.Inst.Clone();
            if (req.actions.Count < 1)
                return null;

            req.golds = Global.Data.User.Assets[App.Enum.ASSET.GOLD].Value.ToNet();

            // Helper data (gold, quest reward, cooldown, progress) is attached only when the
            // helper's level differs from the level last recorded in the request.
            if (helper != null && req.HelperLv != helper.Data.Level)
            {
                req.helper = new App.Net.AssetApplyGold.Req.Helper();

                req.helper.golds = StageGainGolds().ToString().Split('.')[0];
                req.helper.quest = QuestReward.ToString().Split('.')[0];
                req.helper.coolTime = QuestCoolTime;
                req.helper.progress = (int)Global.Data.User.HelperLevelUpNowTime;
                req.SetHelperLv(helper.Data.Level);
            }

            if (bForce)
            {
                Core.Utils.Singleton<App.Net.ApiTrans>.Inst.Push(req);
                return null;
            }
            return req;
        }

        /// <summary>
        /// Shared scratch value for the stat overrides below. Each override assigns it first, so no
        /// value carries over between calls.
        /// </summary>
        float val = 0.0f;



        /// <summary>
        /// Players with option 0 lose the stage's dec_CRIT. Every unit's result is then raised to
        /// at least its Desc.CRIT.
        /// </summary>
        protected override float crit(App.Data.Unit unit, int option = 0)
        {
            val = base.crit(unit);
            if (unit.Group == App.Enum.UNIT_GROUP.PLAYER && option == 0)
            {
                val -= pDesc.dec_CRIT;
            }

            if (val < unit.Desc.CRIT)
            {
                val = unit.Desc.CRIT;
            }

            return val;
        }
        /// <summary>
        /// Players with option 0 lose dec_CPOW, and the result is clamped at 0.
        /// </summary>
        public override float CPOW(App.Data.Unit unit, int option = 0)
        {
            val = base.CPOW(unit, option);
            if (unit.Group == App.Enum.UNIT_GROUP.PLAYER && option == 0)
            {
                val -= pDesc.dec_CPOW;
            }
            return val < 0 ? 0 : val;
        }
        /// <summary>
        /// Only players change. With option 0 the stage's dec_ATTDELAY is added, and the result is
        /// never below Desc.Max_ATTDELAY.
        /// </summary>
        public override float ATTDELAY(App.Data.Unit unit, int option = 0)
        {
            val = base.ATTDELAY(unit, option);

            if (unit.Group != App.Enum.UNIT_GROUP.PLAYER)
                return val;

            if (option == 0)
            {
                val += pDesc.dec_ATTDELAY;
            }

            if (val < unit.Desc.Max_ATTDELAY)
            {
                val = unit.Desc.Max_ATTDELAY;
            }

            return val;
        }

        /// <summary>
        /// Players and helpers with option 0 lose dec_MOVSPD. Only players are capped at
        /// Desc.Max_MOVSPD, and every result is clamped at 0.
        /// </summary>
        public override float MOVSPD(App.Data.Unit unit, int option = 0)
        {
            val = base.MOVSPD(unit, option);

            if (unit.Group == App.Enum.UNIT_GROUP.PLAYER || unit.Group == App.Enum.UNIT_GROUP.HELPER)
            {
                if (option == 0)
                {
                    val -= pDesc.dec_MOVSPD;
                }
                if (unit.Group == App.Enum.UNIT_GROUP.PLAYER && unit.Desc.Max_MOVSPD < val)
                {
                    val = unit.Desc.Max_MOVSPD;
                }
            }

            return val < 0 ? 0 : val;
        }
        /// <summary>
        /// Players add their HIT stat. Other units gain HIT_inc per level above HIT_inc_start_Lv;
        /// for example, level 20 with start 10 and inc 0.5 adds 5. The floor of 0 comes before
        /// buffs, so a negative buff can still make the result negative.
        /// </summary>
        public override float HIT(App.Data.Unit unit, BuffList buffs = null)
        {
            val = unit.Desc.HIT;

            if (unit.Group == App.Enum.UNIT_GROUP.PLAYER)
                val += unit.GameStats[App.Enum.STATS.HIT];
            else if (unit.Level >= unit.Desc.HIT_inc_start_Lv)
                val += (unit.Level - unit.Desc.HIT_inc_start_Lv) * unit.Desc.HIT_inc;

            if (val < 0f)
                val = 0f;

            if (buffs != null)
            {
                if (buffs.Count > 0)
                    val += buffs.GetBuffValue((int)App.Enum.BUFF_TYPE.HIT, 0f);
            }

            return val;
        }
        /// <summary>
        /// Works like HIT, but non-players scale by DOD_inc. They use the same HIT_inc_start_Lv
        /// threshold. The result is clamped at 0.
        /// </summary>
        public override float DOD(App.Data.Unit unit)
        {
            val = unit.Desc.DOD;

            if (unit.Group == App.Enum.UNIT_GROUP.PLAYER)
                val += unit.GameStats[App.Enum.STATS.DOD];
            else if (unit.Level >= unit.Desc.HIT_inc_start_Lv)
                val += (unit.Level - unit.Desc.HIT_inc_start_Lv) * unit.Desc.DOD_inc;

            return val < 0 ? 0 : val;
        }

        /// <summary>
        /// Jump gauge rate is the unit's JUMP_GAUGE_RATE plus the active value, minus the stage
        /// penalty (GRASSRatePenalty × 2.5 when bPanelty). The FIONA_FAIRY entry's passive unit
        /// JUMP_GAUGE_RATE is added to every other unit but not to that character itself.
        /// </summary>
        public override float JumpRate(App.Data.Unit unit, float _ActiveValue, bool bPanelty = true)
        {
            var f1 = 0f;
            float f3 = 0f;
            if (bPanelty)
            {
                f1 = Core.Utils.Singleton<Table.Manager>.Inst.Data.pStageData.Items[StageNo].GRASSRatePenalty * 2.5f;
            }
            if (Global.Data.User.GameStats.chars.ContainsKey((int)App.Enum.UNIT_SN.FIONA_FAIRY)) // 1007 피오나
            {

                var fiona = Global.Data.User.GameStats.chars[(int)App.Enum.UNIT_SN.FIONA_FAIRY];

                if (fiona.passive.ContainsKey(App.Enum.STAT_TARGET.UNIT))
                {
                    App.Net.Stats unit2 = fiona.passive[App.Enum.STAT_TARGET.UNIT];

                    f3 = unit2[App.Enum.STATS.JUMP_GAUGE_RATE];
                }
            }
            float f2 = unit.GameStats[App.Enum.STATS.JUMP_GAUGE_RATE] + _ActiveValue + f3 - f1;

            if (unit.Idx == ((int)App.Enum.UNIT_SN.FIONA_FAIRY))
            {
                f2 = unit.GameStats[App.Enum.STATS.JUMP_GAUGE_RATE] + _ActiveValue - f1;
            }

            return f2;
        }

        /// <summary>
        /// With no active parameter, the unit's JUMP_GAUGE_UP is returned. Otherwise the stage
        /// penalty (GRASSPenalty × 3) is taken off and JUMP_GAUGE_UP is added, never below the
        /// parameter. Values above pVal 1 are boosted, then capped at GrassValueMax and rounded up.
        /// For example, 10 with pVal 1.5 and over-rate 0.4 gives 12.
        /// </summary>
        public override int JumpGauage(App.Data.Unit unit, float pVal, float _ActiveParam = 0.0f, bool bPanelty = true)
        {
            if (_ActiveParam == 0.0f)
                return (int)unit.GameStats[App.Enum.STATS.JUMP_GAUGE_UP];

            float result = _ActiveParam;

            if (bPanelty)
            {
                result -= Core.Utils.Singleton<Table.Manager>.Inst.Data.pStageData.Items[StageNo].GRASSPenalty * 3;
            }

            result += unit.GameStats[App.Enum.STATS.JUMP_GAUGE_UP];

            if (result < _ActiveParam)
                result = _ActiveParam;


            if (pVal > 1f)
            {
                result *= 1f + (pVal - 1f) * TableConst.Instance.GrassValueOverRate;
            }

            if (result > TableConst.Instance.GrassValueMax)
            {
                result = TableConst.Instance.GrassValueMax;
            }

            int Val1 = (int)Mathf.Ceil(result);

            return Val1;
        }


    }
}
