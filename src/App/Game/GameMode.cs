/*
 * Drives one battle stage as an abstract base that concrete modes extend through GetNextTick, HIT,
 * DOD and the virtual hooks. Each frame, Next stores the frame time, advances the subclass tick
 * iterator one step and runs the TimerList with time multiplied by TimeScale. Works ticks every
 * unit in newctrlList, aims the camera at the frontmost PC, drains the deferred removals and
 * additions, then checks for a clear. State starts at IDLE, becomes READY in OnReady, then BATTLE
 * or FEVER in WorkReady once IsAllReady holds, then WAIT and ENDMOVE through StageEnd, and finally
 * END through the timers of EndMove or FeverEndMove, or FAIL from OnBattleEnd. NPCs reach the
 * field through the newctrlListNpcPool queue, which NPCSpawnCoroutine drains on GameManager.Inst,
 * while MaxHP, ATK and DEF are derived from unit data, buffs and per-unit caches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.BigInt;
using Core.Utils;
using UnityEngine;
using App.Enum;
using App.Data;
using App.Unit;
using UnityEngine.SceneManagement;

namespace App.Game
{
    public abstract class GameMode
    {        
        /// <summary>
        /// Set to the user's current stage in OnJumpEnd, just before LoadForce reloads that stage.
        /// </summary>
        public int LastStageNo = 0;
        /// <summary>
        /// Offsets handed out in order by GetNextFeverPos, which wraps back to the first entry
        /// after the last one.
        /// </summary>
        protected List<float> feverPosList = new List<float>{2,-2,4,-4,1,-1,5,-5,3,-3};
        /// <summary>
        /// Index of the last offset returned from feverPosList. OnLoad resets it to 0, so the first
        /// GetNextFeverPos after a load returns the second entry (-2), not the first.
        /// </summary>
        protected int feverPos = 0;        

        /// <summary>
        /// Raised by the matching On* methods below. The load, end, clear, dead, skill and
        /// off-reward paths test for a subscriber first, but SystemPopup and PcBattleEnter are
        /// invoked directly, so those two need a subscriber attached before OnSystemPopup or
        /// OnPcBattleEnter is called.
        /// </summary>
        public event LoadDelegate LoadEvent;
        public event EndDelegate EndEvent;
        public event ClearDelegate ClearEvent;
        public event OffRewardDelegate OffRewardEvent;
        public event PcDeadDelegatee PcDeadEvent;
        public event PcSkillDelegatee PcSkill;
        public event SystemPopupDelegate SystemPopup;
        public event PCBattleEnterDelegate PcBattleEnter;

        public delegate void LoadDelegate(int stageNo);
        /// <summary>
        /// argv is passed through unchanged from OnEnd; OnLoad raises this with bClear false and no
        /// argv when the mode is SCENARIO.
        /// </summary>
        public delegate void EndDelegate(int stageNo, bool bClear, GAME_MODE eMode, object argv = null);
        public delegate void ClearDelegate(int stageNo);
        public delegate void OffRewardDelegate();
        public delegate void PcDeadDelegatee(int idx);
        public delegate void PcSkillDelegatee(object sender, object argv = null);
        public delegate void SystemPopupDelegate(SYSTEMPOPUP_TYPE type, int param);
        public delegate void PCBattleEnterDelegate(int charIdx);
        
        /// <summary>
        /// Coroutine handle that StopInit stops on GameManager.Inst, so whatever starts it must
        /// start it on that same MonoBehaviour.
        /// </summary>
        public Coroutine ___InitCorutine = null;
        /// <summary>
        /// While true, Next returns at once, so neither the subclass tick nor the timers advance.
        /// </summary>
        public bool _restart = false;
        /// <summary>
        /// Stops the stored init coroutine if there is one and always nulls the handle, so a second
        /// call does nothing.
        /// </summary>
        public void StopInit()
        {
            if (___InitCorutine != null)
            {
                GameManager.Inst.StopCoroutine(___InitCorutine);
            }
            ___InitCorutine = null;
        }
        
        /// <summary>
        /// Fixed at construction; every mode-specific branch below (SCENARIO, DUNGEON, PVP, RAID)
        /// reads it through this field or Mode.
        /// </summary>
        protected readonly GAME_MODE mode;

        /// <summary>
        /// Chooses the fever path: WorkReady enters FEVER instead of BATTLE, and Works calls
        /// FeverEndMove instead of EndMove in ENDMOVE.
        /// </summary>
        public bool isFeverStage = false;
        protected bool isReserveFeverStage = false;
        public NewGameUnit smileBoxUnit;
        
        /// <summary>
        /// Created lazily by Next from GetNextTick and advanced one MoveNext per frame; it is not
        /// recreated here once it has run to the end.
        /// </summary>
        protected IEnumerator tick = null;

        /// <summary>
        /// Horizontal camera limits; SetCamera fixes MinX at -9.3 and derives MaxX from the map
        /// length and the camera width.
        /// </summary>
        public float MinX;
        public float MaxX;

        /// <summary>
        /// Queues filled during the unit loop in Works and applied only after it, so newctrlList is
        /// not changed while it is being indexed.
        /// </summary>
        private List<BaseCtrl> addList = new List<BaseCtrl>();
        private List<BaseCtrl> delList = new List<BaseCtrl>();

        public static int __idx = 0;

        /// <summary>
        /// Raises LoadEvent, then picks the stage TimeScale from the buffs, resets the audio volume
        /// and the fever position. A SCENARIO load also raises EndEvent with bClear false.
        /// </summary>
        public void OnLoad(int stageNo)
        {
            
            if (this.LoadEvent != null)
                this.LoadEvent(stageNo);

            // With the buffs ignored, the scale is forced back to 1; the setter is skipped when it
            // is already 1.
            if (IgnoreTimeBuff)
            {
                if (this.TimeScale != 1f)
                    this.TimeScale = 1f;
            }
            else
            {
                // Remembered so the plain shop speed buff is applied only when it differs from the
                // current scale.
                float prevScale = this.TimeScale;

                // The third speed tier is tested first, so when both timed buffs are active
                // Game_Speed_3 wins over Game_Speed_2.
                if (Global.Data.User.CheckShopBuff(SHOP_BUFF.TIME_SCALE_UP_2) || Global.Data.User.CheckShopBuff(SHOP_BUFF.TIME_SCALE_UP_3))
                {
                    if (Global.Data.User.CheckShopBuff(SHOP_BUFF.TIME_SCALE_UP_3))
                    {
                        this.TimeScale = TableConst.Instance.Game_Speed_3;
                    }
                    else if (Global.Data.User.CheckShopBuff(SHOP_BUFF.TIME_SCALE_UP_2))
                    {
                        this.TimeScale = TableConst.Instance.Game_Speed_2;
                    }
                }
                else
                {
                    // The TIME_SCALE_UP shop value is used directly as the multiplier; for
                    // example, a stored 1.5 makes TimeScale 1.5.
                    float curScale = (float)Global.Data.User.ShopBuff[SHOP_BUFF.TIME_SCALE_UP];

                    if (prevScale != curScale)
                        this.TimeScale = curScale;

                    // Only when no buff has raised the speed does a still-running period purchase
                    // grant Game_Speed_2; the first match ends the search.
                    if (this.TimeScale == 1f)
                    {
                        Dictionary<string, Net.IAP>.Enumerator enumerator = Global.Data.User.IAPHistory.GetEnumerator();
                        System.DateTime LocalTime = Global.Utils.ToLocalTime();

                        while (enumerator.MoveNext())
                        {
                            KeyValuePair<string, Net.IAP> pair = enumerator.Current;

                            // Purchases whose state is not IAP_VALID never grant the speed.
                            if (pair.Value.State != Stats.IAP_VALID)
                                continue;
                    
                            // Only products that appear in the PeriodIap table count as timed
                            // speed purchases.
                            if (!Table.Manager.Inst.GenData.PeriodIap.ContainsKey(pair.Value.ProuctId))
                                continue;            
                        
                            // The purchase Date acts as the end of the period: while local time is
                            // still before it, the purchase is active.
                            if (LocalTime < pair.Value.Date)
                            {
                                this.TimeScale = TableConst.Instance.Game_Speed_2;
                                break;
                            
                            }
                        }

                        // The enumerator is driven by hand, so it is disposed explicitly once the
                        // loop ends.
                        enumerator.Dispose();
                    }
                }
            }

            // Audio may not be assigned yet; when it is, a new stage always starts at full volume.
            if (this.Audio != null)
                this.Audio.volume = 1;

            // In SCENARIO mode a load also tells EndEvent listeners that the stage ended without a
            // clear, using the stage number being loaded.
            if (this.Mode == GAME_MODE.SCENARIO)
            {
                if (EndEvent != null)
                {
                    this.EndEvent(stageNo, false, this.Mode);
                }
            }
            
            // Restarts the fever position rotation for the new stage.
            feverPos = 0;
        }
        
        /// <summary>
        /// Raises EndEvent first and then lets every unit of the PLAYER group run OnGameEnd; when
        /// that group does not exist yet, only the event fires.
        /// </summary>
        public void OnEnd(int stageNo, bool bClear, GAME_MODE mode, object argv = null)
        {
            if (this.EndEvent != null)
                this.EndEvent(stageNo, bClear, mode, argv);

            NewUnitList list = this.NewGetUnitList(UNIT_GROUP.PLAYER);
            if (null == list) return;
            for (int i=0; i<list.Count; ++i)
            {
                list[i].OnGameEnd();
            }
        }
        
        /// <summary>
        /// Besides raising ClearEvent, stops the main camera state; OnBattleEnd calls this on a
        /// win.
        /// </summary>
        public void OnClear(int stageNo)
        {
            if (this.ClearEvent != null)
                this.ClearEvent(stageNo);
            
            cameraState = MAIN_CAMERA_STATE.STOP;
        }
        
        /// <summary>
        /// Any exception thrown by an OffRewardEvent handler is logged as a warning and swallowed,
        /// so a failing listener does not reach the caller.
        /// </summary>
        public void OnOffReward()
        {
            try
            {
                if (OffRewardEvent != null)
                    OffRewardEvent();
            }
            catch (Exception e)
            {
                DebugX.LogWarning(e);
            }
        }

        public void OnPcDead(int idx)
        {
            if (this.PcDeadEvent != null)
            {
                this.PcDeadEvent(idx);
            }
        }

        public void OnPcSkill(object sender, object argv = null)
        {
            if (this.PcSkill != null)
            {
                this.PcSkill(sender, argv);
            }
        }
          
        /// <summary>
        /// Calls SystemPopup with no subscriber check.
        /// </summary>
        public void OnSystemPopup(SYSTEMPOPUP_TYPE type,int param = 0)
        {
            this.SystemPopup(type, param);
        }

        /// <summary>
        /// Calls PcBattleEnter with no subscriber check.
        /// </summary>
        public void OnPcBattleEnter(int charIdx)
        {
            this.PcBattleEnter(charIdx);
        }


        /// <summary>
        /// Walks every PC the user owns and clears the navigation of those that have a live NewPC
        /// in newctrlList; owned characters not on the field are skipped.
        /// </summary>
        protected void StopPC()
        {
            var em = Global.Data.User.PC.GetEnumerator();
            while (em.MoveNext())
            {
                KeyValuePair<int, PC> kv = em.Current;
                NewPC pc = null;
                if ((pc = (NewPC)newctrlList.GetPC(kv.Key)) != null)
                {
                    pc.ClearNav();
                }
            }
            em.Dispose();
        }

        /// <summary>
        /// Hit and dodge values are mode-specific, so every concrete mode must supply them.
        /// </summary>
        public abstract float HIT(Data.Unit unit, BuffList buffs = null);
        public abstract float DOD(Data.Unit unit);
        /// <summary>
        /// Defaults: a dead monster is worth one gold and gold gains are not reported; modes
        /// override these.
        /// </summary>
        public virtual BigInteger GetMonsterDeadGold() { return BigInteger.One; }
        public virtual void SendStageGainGold( int _idx, BigInteger _Gold) { }


        public GAME_MODE Mode { get { return this.mode; } }

        /// <summary>
        /// Every mode starts IDLE; readyEvt is bound here so the subclass can pass it to a timer
        /// that later moves the stage to READY through OnReady.
        /// </summary>
        public GameMode(GAME_MODE eMode)
        {
            State = STAGE_STATE.IDLE;
            this.mode = eMode;                        

            readyEvt = new WaitTimer.TimeOutDelegate(OnReady);
        }

        /// <summary>
        /// Per-frame entry. It keeps the raw deltaTime for Works and the dialogue coroutine, steps
        /// the subclass tick once and advances the timers by deltaTime * TimeScale. For example, a
        /// 0.02 s frame at TimeScale 2 moves every timer by 0.04, so the delays scheduled in
        /// EndMove and FeverEndMove are in scaled seconds.
        /// </summary>
        public void Next(float deltaTime)
        {
            if (_restart) return;

            this.deltaTime = deltaTime;

            if (this.tick == null)
                this.tick = GetNextTick();

            // The result of MoveNext is ignored; once the iterator has finished, later frames only
            // advance the timers.
            this.tick.MoveNext();
            timers.CheckTimeOut(deltaTime * this.TimeScale);
            
        }

        /// <summary>
        /// Body of the per-frame tick supplied by each concrete mode; Next steps it once per frame.
        /// </summary>
        protected abstract IEnumerator GetNextTick();
        
        /// <summary>
        /// Set when the battle has been decided, by CheckClear or SetBattleEnd; Works then calls
        /// StageEnd(true).
        /// </summary>
        protected bool bEnd = false;
        public bool IsEnd { get { return this.bEnd; } }

        /// <summary>
        /// Puts the nav-mesh agent of every unit in Units into the stopped state; the cast needs
        /// every entry to be a NewGameUnit.
        /// </summary>
        private void SetStartTarget()
        {
            for (int i = 0; i < newctrlList.Units.Count; i++)
            {
                NewGameUnit unit = (NewGameUnit)newctrlList.Units[i];                
                unit.comNavMeshUnit.SetStop(true);
            }
        }

        /// <summary>
        /// The stage counts as ready only when every unit in Units has its viewer object and
        /// initialised object data. A HELP_UNIT found in Units counts as not ready, and the helper
        /// held in the helper field must also have finished initialising.
        /// </summary>
        protected bool IsAllReady()
        {
            for (int i = 0; i < newctrlList.Units.Count; i++)
            {
                NewGameUnit unit = (NewGameUnit)newctrlList.Units[i];                
                if (null == unit.goViewer || unit.GENERIC == UNIT_GENERIC.HELP_UNIT)
                    return false;
                if (!unit.bInitObjectData)
                    return false;                
            }
            if (null != helper && helper.bInitObjectData == false)
                return false;
            return true;
        }

        /// <summary>
        /// Brings the party onto the field. It first calls SetLethal with _bEnable true to hide the
        /// lethal camera and show the renderers again, then spawns each PC and ends its lethal
        /// state.
        /// </summary>
        protected void SummonCharacter()
        {
            this.SetLethal(Vector3.zero, -1, true, 1f);

            for (int i = 0; i < this.newctrlList.Units.Count; i++)
            {
                NewGameUnit unit = (NewGameUnit)newctrlList.Units[i];
                // In PVP every unit is taken, and each is cast to NewPC, so PVP units must all be
                // NewPC instances.
                if (unit.GENERIC == UNIT_GENERIC.PC_UNIT || mode == GAME_MODE.PVP)
                {
                    // WorkReady sets State before starting the start coroutine, so in a fever
                    // stage State is already FEVER here and FeverSpawn gets the loop index as its
                    // slot.
                    if( State == STAGE_STATE.FEVER)
                    {
                        ((NewPC)unit).FeverSpawn(true,i);
                    }
                    else
                    {
                        ((NewPC)unit).SummonSpawn(true, unit.Data.Idx);
                    }
                    ((NewPC)unit).EndLethal();
                }
            }
        }


        #region Work
        /// <summary>
        /// Largest z seen among PC units during one Works call; reset to -50 at the start of every
        /// call.
        /// </summary>
        private float _Works_firstZ = -50f;
        /// <summary>
        /// Spawn x handed to the map in SCENARIO mode; taken from the frontmost PC's z, or 4 after
        /// a crystal has died.
        /// </summary>
        private float _Works_fFirstX = 4.0f;
        private Transform _Works_Trn;

        /// <summary>
        /// Camera goals worked out each frame: the frontmost PC's position, and the position of the
        /// PC named by the character camera.
        /// </summary>
        private Vector3 _vTargetCameraPos = Vector3.zero;
        private Vector3 _vTargetCameraPos_Char = Vector3.zero;

        /// <summary>
        /// When the character camera's target name equals this value and no PC matched it, the
        /// camera follows the helper instead.
        /// </summary>
        private string _Works_3001 = "3001";  

        /// <summary>
        /// Removed from a PC viewer's name before that name is compared with
        /// MainCamera.Instance.CharTargetName.
        /// </summary>
        private string _Works_Character = "_Character";
        private string _Works_Null = string.Empty;
        /// <summary>
        /// One frame of stage logic, called by concrete modes. It ticks every controller and
        /// gathers camera targets, places the camera, removes terminated units and adds queued
        /// ones. Then, unless the stage is in JUMP or FEVER, it checks for a clear, starts the
        /// battle when ready, ends the stage and runs the end-move sequence. Any exception is
        /// logged and the rest of the frame is skipped.
        /// </summary>
        protected void Works()
        {
            try
            {
                _Works_firstZ = -50f;
                // Units are sorted before ticking, so units update in the order set by their own
                // comparison.
                newctrlList.Units.Sort();
                _vTargetCameraPos = Vector3.zero;
                _vTargetCameraPos_Char = Vector3.zero;
                
                for (int i = 0; i < this.newctrlList.Count; i++)
                {   
                
                    BaseCtrl ctrl = newctrlList[i];
                    
                    // Checked for every unit, so if a unit's tick moves the stage out of the
                    // active states, the remaining units are not ticked this frame.
                    if (State != STAGE_STATE.READY && State != STAGE_STATE.BATTLE && State != STAGE_STATE.FEVER && State != STAGE_STATE.JUMP && State != STAGE_STATE.ENDMOVE)
                        break;
                        
                    // While paused, units are still ticked but with zero time, so they keep
                    // running their per-frame code without advancing.
                    if (IsPause)
                        ctrl.NextTick(0f);
                    else
                        ctrl.NextTick(this.DeltaTime);
                        
                    // Terminated controllers are only queued here; they are removed after the loop
                    // so the loop indices stay valid.
                    if (ctrl.IsTerminated)
                        this.delList.Add(ctrl);

                    if (UNIT_GENERIC.PC_UNIT == ctrl.GENERIC)
                    {
                        NewGameUnit unit = (NewGameUnit)ctrl;
                        // The PC furthest along z becomes the camera goal; with PCs at z 3 and z
                        // 7, the one at 7 wins.
                        if (this._Works_firstZ < unit.GoUnit.transform.position.z)
                        {
                            this._Works_firstZ = unit.GoUnit.transform.position.z;
                            this._vTargetCameraPos = unit.GoUnit.transform.position;
                        }

                        // The character camera follows the PC whose viewer name, with the suffix
                        // removed, equals CharTargetName.
                        if (MainCamera.Instance.CharCamera && unit.Viewer.name.Replace(this._Works_Character, this._Works_Null) == MainCamera.Instance.CharTargetName)
                        {
                            this._vTargetCameraPos_Char = unit.GoUnit.transform.position;
                        }
                    }
                }

                // With no PC on the field, the spawn x stays at the initial -50.
                this._Works_fFirstX = this._Works_firstZ;

                // After a crystal has died, the spawn x is pinned at 4 instead of following the
                // PCs.
                if (this.bCheckCrystal)
                    this._Works_fFirstX = 4.0f;

                if (this.Mode == GAME_MODE.SCENARIO)
                {
                    GameManager.Inst.Map.SetSpawnPos(this._Works_fFirstX);
                }
                
                // No PC matched the character camera: either follow the helper, or turn the
                // character camera off and clear its target. The helper branch needs the helper to
                // exist.
                if (this._vTargetCameraPos_Char == Vector3.zero)
                {
                    if (MainCamera.Instance.CharCamera && MainCamera.Instance.CharTargetName == this._Works_3001)
                    {
                        this._vTargetCameraPos_Char = helper.GoUnit.transform.position;
                    }
                    else
                    {
                        MainCamera.Instance.CharCamera = false;
                        MainCamera.Instance.CharTargetName = string.Empty;
                    }
                }

                // The normal goal moves x halfway toward 0 and pulls z back by 1.5; a frontmost PC
                // at (4, 0, 10) gives (2, 0, 8.5).
                Vector3 vTargetCameraPos = MainCamera.Instance.CharCamera ? _vTargetCameraPos_Char : this._vTargetCameraPos + new Vector3(this._vTargetCameraPos.x * -0.5f, 0, -1.5f);
                
                // Reads the fever flag from the mode that Global.Manager.Battle.Now points at. In
                // fever the camera aims 1 unit above the map's FEVER spawn point, or at (0, 1, 0)
                // when the map has none.
                if (Global.Manager.Battle.Now.isFeverStage)
                {
                    _Works_Trn = GameManager.Inst.Map.GetSpawn(GameManager.Inst.Map.GetCurMapInfo(), SPAWN_TYPE.FEVER);
                    if (_Works_Trn == null)
                    {
                        _vTargetCameraPos = Vector3.zero;
                    }
                    else
                    {
                        _vTargetCameraPos = _Works_Trn.position;
                    }    
                    _vTargetCameraPos.y += 1;
                    MainCamera.Instance.SetTarget(_vTargetCameraPos);
                }
                else
                {
                    MainCamera.Instance.SetTarget(vTargetCameraPos);
                }
                
                // Each removed unit is handled front to back. The death of a crystal-group unit
                // sets bCheckCrystal, which CheckClear later in this same call turns into a win.
                // PC deaths raise PcDeadEvent, and a dead boss NPC adds 1 to the BOSS_KILL daily
                // mission.
                while (this.delList.Count > 0)
                {
                    BaseCtrl ctrl = this.delList[0];

                    if (ctrl.GENERIC == UNIT_GENERIC.NPC_UNIT || ctrl.GENERIC == UNIT_GENERIC.PC_UNIT || ctrl.GENERIC == UNIT_GENERIC.SUMMON_UNIT)
                    {
                        NewGameUnit _unit = (NewGameUnit)ctrl;
                        if (_unit.Data.Group == UNIT_GROUP.ENEMY_CRYSTAL)
                            bCheckCrystal = true;

                        OnUnitDead(_unit);

                        if (ctrl.GENERIC == UNIT_GENERIC.PC_UNIT)
                            OnPcDead(_unit.Data.Idx);

                        if (ctrl.GENERIC == UNIT_GENERIC.NPC_UNIT && _unit.Data.isBoss)
                        {
                            Global.Utils.SendDailyMissionProgress(App.Enum.DAILYMISSION_MISSION_TYPE.BOSS_KILL, 1.ToString());
                        }
                    }

                    // Returns the controller to its pool and takes it out of newctrlList; the
                    // queue entry is dropped only afterwards.
                    NewRemoveUnit(ctrl);
                    delList.RemoveAt(0);
                }

                while (this.addList.Count > 0)
                {
                    BaseCtrl ctrl = this.addList[0];
                    // The category is the GENERIC value rounded down to a multiple of 100; for
                    // example, 123 becomes 100. Only the GAME_UNIT and SUB_UNIT categories are
                    // added; any other entry is simply dropped from the queue.
                    switch ((UNIT_GENERIC)((int)ctrl.GENERIC - (int)ctrl.GENERIC % 100))
                    {
                        case UNIT_GENERIC.GAME_UNIT:
                            newctrlList.AddUnit((NewGameUnit)ctrl);
                            break;

                        case UNIT_GENERIC.SUB_UNIT:
                            newctrlList.Add(ctrl);
                            break;
                    }

                    this.addList.RemoveAt(0);
                }

                // During a jump, the clear, ready and end steps are skipped for the whole frame.
                if (State == STAGE_STATE.JUMP)
                    return;


                // In FEVER no clear check or end handling runs here, so leaving FEVER is left to
                // the fever flow outside this method.
                if (State == STAGE_STATE.FEVER || State == STAGE_STATE.JUMP)
                    return;

                // CheckClear may set bEnd, so StageEnd below can start the end sequence in the
                // same frame.
                this.CheckClear();

                // READY is handled only after the clear check, which itself returns early while
                // READY.
                if (this.State == STAGE_STATE.READY)
                    this.WorkReady();

                if (this.IsEnd)
                    this.StageEnd(true);

                // ENDMOVE is reached through StageEnd's timer. Both end methods run their body
                // only once, because each clears bEndMove on entry.
                if (this.State == STAGE_STATE.ENDMOVE)
                {
                    if (isFeverStage)
                    {
                        this.FeverEndMove();
                    }
                    else
                    {
                        this.EndMove();
                    }
                }
            }
            catch (System.Exception e)
            {
                AppLogger.OnException(e, false);
            }
        }
        #endregion

        /// <summary>
        /// Raised together with State ENDMOVE by StageEnd's timer. The first EndMove or
        /// FeverEndMove call consumes it, so the end timers are scheduled once even though Works
        /// calls every frame.
        /// </summary>
        bool bEndMove = false;
        /// <summary>
        /// End sequence for a fever stage, timed with the scaled timers: at once, PCs reset their
        /// animation and the helper goes idle. After 0.02 s PCs go idle, after 0.7 s every NPC is
        /// killed, after 1.5 s the scene change starts and after 2 s State becomes END.
        /// </summary>
        public void FeverEndMove()
        {
            if (false == bEndMove) return;
            bEndMove = false;
            
            for (var i = 0; i < this.newctrlList.Units.Count; ++i)
            {
                // Every PC in Units first drops back to its default animation; the timer below
                // then forces IDLE.
                NewGameUnit ctrl = newctrlList.Units[i];

                if (ctrl.Data.GENERIC != UNIT_GENERIC.PC_UNIT)
                    continue;

                ctrl.OnAnimFinished_SetDefault(string.Empty);
            }

            //튜토리얼 진행상황확인하여 튜토리얼 16번의 슬라임박스가 나오지 않았을때 보상을 획득했었다면 무시
            if (!Global.Manager.UI.Panel.IsTutorialCheckRewardWait((int)TUTORIAL_MAIN_INDEX.SlimeBox))
            { 
                if (Global.Manager.UI.Panel.IsStartTutorial((int)TUTORIAL_MAIN_INDEX.SlimeBox))
                    Global.Manager.UI.Panel.TutorialSlimeBox(false);
            }
            //피버가 걸린 상태는 00.02초 기다림
            this.timers.AddTimer(0.02f, (object param, WaitTimer.eState st) =>
           {

                //피버 시작 상태이던 케릭터를 멈춤상태로 변경 
                for (var i = 0; i < this.newctrlList.Units.Count; ++i)
                {
                    NewGameUnit ctrl = newctrlList.Units[i];

                    if (ctrl.Data.GENERIC != UNIT_GENERIC.PC_UNIT)
                        continue;

                    // State and animation are both set, so the PCs stand still while the fever
                    // reward is shown.
                    ctrl.SetState(UNIT_STATE.IDLE);
                    ctrl.SetAni(UNIT_ANI.IDLE);

                }
           });
            
            //(꼭두에서) 도우미 정지상태로 변경
            this.helper.SetState(UNIT_STATE.IDLE);
            // Called right away, not through a timer, so the helper stops before the PCs do.
            this.helper.SetAni(UNIT_ANI.IDLE);

            //피버 보상 기다림
            this.timers.AddTimer(0.7f, (object param, WaitTimer.eState st) =>
            {


                //보상을 얻으면 몹들을 소멸시킴 
                for (var i = 0; i < this.newctrlList.Units.Count; ++i)
                {
                    NewGameUnit ctrl = newctrlList.Units[i];

                    if (ctrl.Data.GENERIC != UNIT_GENERIC.NPC_UNIT)
                        continue;

                    // Each killed NPC refreshes the stage time limit to 180.
                    this.ResetGameTTL();
                    // Empties the HP bar: 0 divided by MaxHP is zero, converted to a float for the
                    // bar.
                    ctrl.HpBar.MoveBar((0  / ctrl.MaxHP).ToFloat());
                    ctrl.pawn.SetMaterialFlash(0);

                    if (ctrl.Data.GENERIC != UNIT_GENERIC.HELP_UNIT)
                        ctrl.pawn.SetColliderState(false);
                    // Marking the NPC DEAD and restarting its death timer lets it finish dying;
                    // once it reports terminated, Works removes it.
                    ctrl.SetState(UNIT_STATE.DEAD);
                    ctrl.deadTTL = ctrl._DEADTTL;
                }
            });

            timers.AddTimer(1.5f, (object param, WaitTimer.eState st) =>
            {
                // Starts the scene change half a second before the stage switches to END.
                Global.Manager.UI.Panel.StartSceneChange();
            });
            //스테이지 결과 페이지로 넘어가기
            timers.AddTimer(2f, (object param, WaitTimer.eState st) =>
            {
                // END is the final state of the fever end sequence; it is set 2 scaled seconds
                // after the sequence began.
                this.State = STAGE_STATE.END;
            });
        }

        /// <summary>
        /// End sequence for a normal stage. It stops NPC spawning and settles PC and fever-slime
        /// animations at once. After 0.5 s PCs walk off (ENDMOVE). After 0.6 s the remaining NPCs
        /// are killed and, unless a jump has begun, the scene change starts; at 0.9 s State becomes
        /// END unless a jump has begun.
        /// </summary>
        public void EndMove()
        {            
            if (false == bEndMove) return;
            
            // Stopping spawning empties the spawn queue and frees NPCs still being created, so no
            // new enemy appears during the end sequence.
            StopNPCSpanwCoroutine();
            
            bEndMove = false;

            for (int i = 0; i < this.newctrlList.Units.Count; ++i)
            {
                NewGameUnit ctrl = newctrlList.Units[i];

                // NPCs in fever play the slime end clip at the speed given by their own time
                // scale.
                if (ctrl.Data.GENERIC == UNIT_GENERIC.NPC_UNIT && ctrl.IsFever() ==true)
                {
                    ctrl.pawn.SetAnimationSpeed(ctrl.fCurrentTimeScale);
                    ctrl.pawn.SetAnim("Fevertime_Slime_End");
                }

      
                if (ctrl.Data.GENERIC != UNIT_GENERIC.PC_UNIT)
                    continue;

              
                // PCs already running keep their animation; the others go back to their default
                // one.
                if (ctrl.pawn.IsRun() == false)
                    ctrl.OnAnimFinished_SetDefault(string.Empty);

            }

            timers.AddTimer(0.5f, (object param, WaitTimer.eState st) =>
            {
                for (int i = 0; i < this.newctrlList.Units.Count; ++i)
                {
                    NewGameUnit ctrl = newctrlList.Units[i];

                    if (ctrl.Data.GENERIC != UNIT_GENERIC.PC_UNIT)
                        continue;

                    // PCs move to ENDMOVE so they leave the field; the timer below also gives them
                    // the animation for it.
                    ctrl.SetState(UNIT_STATE.ENDMOVE);

                    // The active Unity scene decides the end animation: in the scene named
                    // Dungeon, PCs stand idle; elsewhere they run.
                    if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Dungeon")
                    {
                        ctrl.SetAni(UNIT_ANI.IDLE);
                    }
                    else
                    {
                        ctrl.SetAni(UNIT_ANI.RUN);
                    }

                }
            });

            // The helper follows the same scene rule immediately, unless a jump is in progress.
            if (this.helper != null && State != STAGE_STATE.JUMP)
            {
                this.helper.SetState(UNIT_STATE.ENDMOVE);
                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Dungeon")
                {
                    helper.SetAni(UNIT_ANI.IDLE);


                }
                else
                {
                    this.helper.SetAni(UNIT_ANI.RUN);
                    
                }
            }


            timers.AddTimer(0.6f, (object param, WaitTimer.eState st) =>
            {                
                for (int i = 0; i < this.newctrlList.Units.Count; ++i)
                {
                    NewGameUnit ctrl = newctrlList.Units[i];

                    if (ctrl.Data.GENERIC != UNIT_GENERIC.NPC_UNIT)
                        continue;

                    this.ResetGameTTL();
                    // Same kill step as in the fever sequence: empty bar, no flash, collider off,
                    // then DEAD with its death timer restarted.
                    ctrl.HpBar.MoveBar((0 / ctrl.MaxHP).ToFloat());
                    ctrl.pawn.SetMaterialFlash(0);

                    if (ctrl.Data.GENERIC != UNIT_GENERIC.HELP_UNIT)
                        ctrl.pawn.SetColliderState(false);
                    ctrl.SetState(UNIT_STATE.DEAD);
                    ctrl.deadTTL = ctrl._DEADTTL;
                }
            });

            timers.AddTimer(0.6f, (object param, WaitTimer.eState st) =>
            {
                // JUMP is tested when the timer fires, so a jump that begins during the wait stops
                // the scene change.
                if (State != STAGE_STATE.JUMP)
                    Global.Manager.UI.Panel.StartSceneChange();
            });



            timers.AddTimer(0.9f, (object param, WaitTimer.eState st) =>
            {
                // Likewise, END is set only if no jump began in the meantime.
                if (State != STAGE_STATE.JUMP)
                    this.State = STAGE_STATE.END;
            });
        }


        /// <summary>
        /// Leaves READY once every unit is ready. State is set first, so Works stops calling this
        /// and SummonCharacter sees FEVER. Any earlier start coroutine of the same kind is stopped
        /// before the new one starts.
        /// </summary>
        public void WorkReady()
        {
            if (this.State != STAGE_STATE.READY)
                return;

            if (this.IsAllReady())
            {
                if (isFeverStage)
                {                    
                    State = STAGE_STATE.FEVER;

                    if (__FeverStartCoroutine != null)
                    {
                        GameManager.Inst.StopCoroutine(__FeverStartCoroutine);
                    }
                    __FeverStartCoroutine = GameManager.Inst.StartCoroutine(GameFeverStart());
                }
                else
                {
                    State = STAGE_STATE.BATTLE;
                    if (__GameStartCoroutine != null)
                    {
                        GameManager.Inst.StopCoroutine(__GameStartCoroutine);
                    }
                    __GameStartCoroutine = GameManager.Inst.StartCoroutine(GameStart());                    
                }
            }
        }


        /// <summary>
        /// Handles of the start coroutines launched by WorkReady on GameManager.Inst.
        /// </summary>
        public Coroutine __FeverStartCoroutine = null;
        public Coroutine __GameStartCoroutine = null;

        /// <summary>
        /// Stops the start coroutines stored on the scenario mode object reached through
        /// Global.Manager.Battle.Scenario, whatever mode this instance is; the handles are left as
        /// they are.
        /// </summary>
        public void ClearCoroutine()
        {
            if (Global.Manager.Battle.Scenario.__FeverStartCoroutine != null)
            {
                GameManager.Inst.StopCoroutine(Global.Manager.Battle.Scenario.__FeverStartCoroutine);
            }
            if (Global.Manager.Battle.Scenario.__GameStartCoroutine != null)
            {
                GameManager.Inst.StopCoroutine(Global.Manager.Battle.Scenario.__GameStartCoroutine);
            }
        }

        /// <summary>
        /// Start of a fever stage. It summons the party and starts NPC spawning, then holds camera
        /// smoothing at 5 for about 1 s before setting it back to 1 and closing the scene change.
        /// After another 0.3 s, it either adds the fever NPC to the unit list or, with the
        /// AUTO_FEVER buff, plays a helper effect at the FEVER spawn point.
        /// </summary>
        protected IEnumerator GameFeverStart()
        {
            this.SummonCharacter();
            this.StartNPCSpawn();
            MainCamera.Instance.SetSmoothing(5f);
            
            // These are Unity waits, multiplied by GameSpeed.GetReversCurrentSpeed(); they do not
            // go through this mode's TimerList.
            yield return new WaitForSeconds(1f * Global.Manager.UI.Data.GameSpeed.GetReversCurrentSpeed());

            MainCamera.Instance.SetSmoothing(1f);
            Global.Manager.UI.Panel.EndSceneChange();

            yield return new WaitForSeconds( 0.3f * Global.Manager.UI.Data.GameSpeed.GetReversCurrentSpeed());

            Global.Manager.UI.Panel.ClearSceneChange();
            if (Global.Data.User.CheckShopBuff(SHOP_BUFF.AUTO_FEVER) == false)
            {
                // The fever NPC is created only when some controller is on the field; it is added
                // to the units directly, without going through the spawn queue.
                if (newctrlList.Count != 0)
                {
                    NPC _npc = new NPC(10002, 1, UNIT_GROUP.FEVERTIME);
                    NewNPC gameKoop = Global.Pool.NewNPC.GetObject(_npc.Idx);
                    gameKoop.Init( _npc, this);
                    this.newctrlList.AddUnit(gameKoop);
                }

            }
            else
            {
                CreateMapInfo _map = GameManager.Inst.Map.GetCurMapInfo();
                if (_map != null)
                {
                    Transform _t = GameManager.Inst.Map.GetSpawn(_map, SPAWN_TYPE.FEVER);
                    helper.NewApplyEffect(42, _t.position);
                }
            }
        }     

        /// <summary>
        /// Start of a normal stage, with the same camera and scene-change steps as the fever start
        /// but a 0.5 s first wait. It also clears the jump scene change. In SCENARIO mode it then
        /// creates and initialises a crystal-group NPC.
        /// </summary>
        protected IEnumerator GameStart()
        {
            this.SummonCharacter();
            this.StartNPCSpawn();
            MainCamera.Instance.SetSmoothing(5f);

            yield return new WaitForSeconds(0.5f * Global.Manager.UI.Data.GameSpeed.GetReversCurrentSpeed());

            MainCamera.Instance.SetSmoothing(1f);            
            Global.Manager.UI.Panel.EndSceneChange();

            yield return new WaitForSeconds(0.3f * Global.Manager.UI.Data.GameSpeed.GetReversCurrentSpeed());

            Global.Manager.UI.Panel.JumpClearSceneChange();
            Global.Manager.UI.Panel.ClearSceneChange();

            // Unlike the fever path, the crystal NPC is only initialised here with this mode; no
            // AddUnit call appears after it.
            if (mode == GAME_MODE.SCENARIO)
            {
                if (newctrlList.Count != 0)
                {
                    NPC _npc = new NPC(10001, 1, UNIT_GROUP.ENEMY_CRYSTAL);
                    NewNPC gameKoop = Global.Pool.NewNPC.GetObject(_npc.Idx);
                    gameKoop.Init(_npc, this);
                }
            }
        }

        /// <summary>
        /// Current stage phase; StageEnd relies on the declared order of the values, treating WAIT
        /// and every later state as already ending.
        /// </summary>
        protected STAGE_STATE state;
        public STAGE_STATE State { get { return this.state; } set { this.state = value; } }

        protected float destX = 0f;

        /// <summary>
        /// Set in Works when a crystal-group unit is removed; the next CheckClear turns it into a
        /// win, and while it is set, Works pins the spawn x at 4.
        /// </summary>
        public bool bCheckCrystal = false;

        /// <summary>
        /// Forces the battle result: OnBattleEnd runs first with the given flag, then bEnd takes
        /// the same value. Passing false therefore reports a loss and leaves bEnd false.
        /// </summary>
        public void SetBattleEnd(bool _end)
        {
            this.OnBattleEnd(_end);
            this.bEnd = _end;
        }

        /// <summary>
        /// Decides the battle and sets bEnd. A dead helper means a loss and a dead crystal means a
        /// win; otherwise the battle ends only when one side has no units left, no NPCs wait in the
        /// spawn queue and none are still being created. At the end, crystals play an effect and
        /// are hidden.
        /// </summary>
        protected void CheckClear()
        {
            // Nothing is decided before the battle has started.
            if (this.State == STAGE_STATE.READY)
                return;

            if (helper != null && helper.State == UNIT_STATE.DEAD)
            {
                this.OnBattleEnd(false);
                this.bEnd = true;
            }
            
            if (this.bCheckCrystal)
            {
                this.bCheckCrystal = false;
                this.OnBattleEnd(true);
                this.bEnd = true;
            }

            // Once a result exists, the group counts below are skipped.
            if( true == bEnd)
                return;

            bool npcClear = this.NewCheckClearGroup(UNIT_GROUP.ENEMY, UNIT_GENERIC.NPC_UNIT);
            bool pcClear = this.NewCheckClearGroup(UNIT_GROUP.PLAYER, UNIT_GENERIC.PC_UNIT);
            
            // Both sides still have units, so the battle goes on.
            if ((!npcClear && !pcClear) == true)
                return;
            // Enemies are gone but more are queued to spawn, so this is not a win yet.
            if(npcClear == true && newctrlListNpcPool.Count > 0)
                return;

            // NPCs created by the spawn coroutine and still in _ReadyList also hold off the
            // result.
            if (_ReadyList.Count > 0)
                return;

            for (int i = 0; i < this.newctrlList.Units.Count; ++i)
            {
                NewGameUnit _unit = (NewGameUnit)this.newctrlList.Units[i];

                // Crystals are not removed; they only play an effect and have their viewer hidden.
                if (_unit.IsCrystal())
                {
                    _unit.NewApplyEffect(42, _unit.GoUnit.transform.position);
                    _unit.Viewer.SetActive(false);

                    continue;
                }

            
            }
             
            this.bEnd = true;
            // The PCs win only if they still have units; when both sides are empty, pcClear is
            // true and the result is a loss.
            this.OnBattleEnd((pcClear == true) ? false : true);
        }        

        /// <summary>
        /// Moves a decided battle toward its end. RAID never ends here, nothing happens unless bEnd
        /// or bForce is set, and a stage already in WAIT or later is left alone so the sequence
        /// starts once. After 0.02 s, bEndMove and ENDMOVE are raised for EndMove or FeverEndMove.
        /// </summary>
        public void StageEnd(bool bForce = false)
        {            
            if (mode == GAME_MODE.RAID)
                return;
            if (!bEnd && !bForce)
                return;            
            if ((int)STAGE_STATE.WAIT <= (int)this.State)
                return;
            if (mode == GAME_MODE.SCENARIO)
            {
                // A SCENARIO stage waits while the scenario's dialogue coroutine is still set;
                // Works calls again on later frames.
                if (Global.Manager.Battle.Scenario.Dialogue != null)
                    return;
            }            

            this.State = STAGE_STATE.WAIT;

            timers.AddTimer(0.02f, (object param, WaitTimer.eState st) =>
            {
                bEndMove = true;
                State = STAGE_STATE.ENDMOVE;
            });
        }

        public virtual void RunAway()
        {
            
        }
        

        /// <summary>
        /// True when the group has no counted units; a missing group also counts as cleared.
        /// Standby units are skipped. For ENEMY, each NPC or summon not yet terminated counts; for
        /// PLAYER, every unit of the given generic counts, terminated or not. For example, two
        /// enemy NPCs with one terminated gives a count of 1, so the group is not cleared.
        /// </summary>
        protected bool NewCheckClearGroup(UNIT_GROUP eGrp, UNIT_GENERIC eGeneric)
        {
            if (!newctrlList.Map.ContainsKey(eGrp))
                return true;

            int num = 0;
            NewUnitList ctrlList = newctrlList.Map[eGrp];
            for (int i = ctrlList.Count - 1; i >= 0; i--)
            {
                if (ctrlList[i].Data.IsStandBy)
                    continue;
                if (eGrp == UNIT_GROUP.ENEMY)
                {
                    if (ctrlList[i].GENERIC == UNIT_GENERIC.NPC_UNIT || ctrlList[i].GENERIC == UNIT_GENERIC.SUMMON_UNIT)
                    {
                        if (!ctrlList[i].IsTerminated)
                            num++;
                    }
                }
                if (eGrp == UNIT_GROUP.PLAYER && ctrlList[i].GENERIC == eGeneric)
                {
                    num++;
                }
            }
            return num == 0 ? true : false;
        }
       
        /// <summary>
        /// Reloads a stage; the base does nothing and OnJumpEnd calls it with the user's stage.
        /// </summary>
        public virtual void LoadForce(int stageNo, bool bOffMove = false)
        {
            
        }
        /// <summary>
        /// Refreshes the stage time limit to 180; the NPC kill steps call it.
        /// </summary>
        public void ResetGameTTL()
        {
            this.gameTTL = 180f;
        }

        protected float gameTTL = 0f;

        protected float deltaTime = 0f;
        public float DeltaTime { get { return this.deltaTime; } }

        protected float lethalTime = 0f;
        public float LethalTime { get { return this.lethalTime; } }

        /// <summary>
        /// True once lethalTime has dropped below zero.
        /// </summary>
        public bool ISChargeLethal()
        {
            if (LethalTime < 0f)
                return true;
            return false;
        }
        
        /// <summary>
        /// Restarts the lethal timer, at 15 or at 10 in DUNGEON, and moves the rotation on so the
        /// next GetLethalPCIndex picks the next character.
        /// </summary>
        public void ClearLethal()
        {
            this.lethalTime = 15f;
  
            switch(mode)
            {
                case GAME_MODE.DUNGEON:
                    this.lethalTime = 10f;
                    break;
            }            

            this.lethalPCIndex++;
        }

        protected int lethalPCIndex = 0;

        /// <summary>
        /// Returns the id of the character at position _nPCIndex, counting from 0, or -1 when that
        /// position does not exist. SCENARIO counts the keys of the main panel's unit buttons in
        /// enumeration order; DUNGEON counts SortedCharInven entries that are in the current
        /// dungeon's Joins. Other modes always give -1.
        /// </summary>
        private int GetPCIndex(int _nPCIndex)
        {
            int ptr = -1;
            int num = 0;
            switch(mode)
            {
                case GAME_MODE.SCENARIO:
                    if (Global.Manager.UI.Panel.Control.ContainsKey(UI_PANEL.MAIN_PANEL))
                    {
                        MainPanel _mainPanel = (MainPanel)Global.Manager.UI.Panel.Control[UI_PANEL.MAIN_PANEL];
                        if (_mainPanel != null)
                        {
                            if (_mainPanel.unitBtns != null)
                            {
                                var em = _mainPanel.unitBtns.GetEnumerator();
                                while (em.MoveNext())
                                {
                                    if (num == _nPCIndex)
                                        ptr = em.Current.Key;
                                    num++;
                                }
                                em.Dispose();
                            }
                        }
                    }
                    break;
                case GAME_MODE.DUNGEON:
                    if (!Global.Data.User.Dungeons.ContainsKey(Global.Data.User.CurrentDungeon))
                        return ptr;
                    var e = Global.Manager.UI.Data.SortedCharInven.GetEnumerator();
                    var joins = Global.Data.User.Dungeons[Global.Data.User.CurrentDungeon].Joins;
                    while (e.MoveNext())
                    {
                        int _idx = e.Current;
                        // List.Find returns 0 when nothing matches, so a non-zero result means
                        // _idx is among the joined ids; an id of 0 is never treated as joined.
                        var findIndex = joins.Find(x => x == _idx);
                        // For example, with Joins [5, 9] and inventory order [9, 3, 5], the
                        // counted order is 9 then 5, so index 1 gives 5.
                        if (findIndex != 0)
                        {
                            if (num == _nPCIndex)
                                ptr = _idx;
                            num++;
                        }
                    }
                    e.Dispose();
                    break;
            }

           
            return ptr;
        }

        /// <summary>
        /// Picks the character for the next lethal move. It returns 0 while the helper has its
        /// lethal event or when no PCs remain. A position past the end wraps the rotation back to
        /// 0, and a character not on the field moves the rotation on by one before trying again.
        /// With three listed characters and lethalPCIndex 3, the first lookup gives -1, the index
        /// resets to 0 and the first character is returned.
        /// </summary>
        public int GetLethalPCIndex()
        {
            if (this.Helper != null && this.Helper.LethalEvent)
                return 0;

            if (NewCheckClearGroup(UNIT_GROUP.PLAYER, UNIT_GENERIC.PC_UNIT))
                return 0;

            int idx = GetPCIndex(lethalPCIndex);
            if (idx == -1)
                lethalPCIndex = 0;

            idx = GetPCIndex(lethalPCIndex);
            if (idx == -1)
                return 0;
            
            if (NewGetUnit(idx) == null)
            {
                lethalPCIndex = lethalPCIndex + 1;
                return GetLethalPCIndex();
            }

            return idx;
        }

        /// <summary>
        /// True while the lethal view is showing; SetLethal and SetHelperSkill set it to the
        /// opposite of _bEnable.
        /// </summary>
        protected bool isLethal = false;
        public bool IsLethal { get { return this.isLethal; } }

        /// <summary>
        /// Switches the lethal close-up. _bEnable false turns it on and aims both cameras at _vPos;
        /// true turns it off and lets the helper run CheckReservationJump. Each listed PC is drawn
        /// when _bEnable is true or when its Idx equals _idx, so the acting character stays
        /// visible; the helper and summons simply follow _bEnable.
        /// </summary>
        public void SetLethal(Vector3 _vPos, int _idx, bool _bEnable, float _fSpeed)
        {
            this.isLethal = !_bEnable;

            if (!_bEnable)
            {
                
                // The UI camera object is deactivated while the lethal camera is activated, then
                // activated again.
                GameObject goUI = Global.Manager.UI.Panel.UICamera.gameObject;
                if (goUI != null)
                    goUI.SetActive(false);
                GameObject goLethalCamera = LethalCamera.Instance.gameObject;
                if (goLethalCamera != null)
                    goLethalCamera.SetActive(true);
                if (goUI != null)
                    goUI.SetActive(true);
                LethalCamera.Instance.SetTarget(_vPos);
                MainCamera.Instance.SetLookAt(_vPos);
            }
            else
            {

                if (LethalCamera.Instance != null)
                {
                    GameObject goLethalCamera = LethalCamera.Instance.gameObject;
                    if (goLethalCamera != null)
                        goLethalCamera.SetActive(false);
                }

                if (null != helper)
                    helper.CheckReservationJump();                
            }
            
            
            // The PC order comes from SortedPC, or from the dungeon's Joins in DUNGEON; both yield
            // character ids that are looked up in newctrlList.
            var e = Global.Manager.UI.Data.SortedPC.GetEnumerator();
            if (mode == GAME_MODE.DUNGEON)
                e = Global.Manager.UI.Data.Dungeon.dungeon.Joins.GetEnumerator();
            while (e.MoveNext())
            {
                int key = e.Current;
                NewPC pc = null;
                if ((pc = (NewPC)newctrlList.GetPC(key)) != null)
                {
                    bool bEnb = _bEnable;
                    if (pc.Data.Idx == _idx)
                        bEnb = true;
                    pc.EnableRenderer(bEnb);
                }
            }

            if (this.Helper != null)
            {
                // EnableRenderer is called once per entry of ArrRenderer, each time with the same
                // value.
                for (int i = 0; i < this.Helper.pawn.ArrRenderer.Length; i++)
                {
                    Helper.EnableRenderer(_bEnable);
                }
            }

            for (var i = 0; i < newctrlList.Units.Count; ++i)
            {
                NewGameUnit npc = newctrlList.Units[i];
                if (npc.IsSummon)
                    npc.EnableRenderer(_bEnable);
            }
        }

        /// <summary>
        /// Working fields reused by SetHelperSkill between calls.
        /// </summary>
        private List<int>.Enumerator _SortPC;
        private NewPC _SetHelperSkill_Pc;
        private int _HelperSkillKey;

        /// <summary>
        /// Same camera and PC-visibility switch as SetLethal, used for the helper skill. It has no
        /// jump check when turning off, keeps the helper visible in both cases, and takes its PC
        /// list only for DUNGEON or SCENARIO.
        /// </summary>
        public void SetHelperSkill(Vector3 _vPos, int _idx, bool _bEnable, float _fSpeed)
        {
            this.isLethal = !_bEnable;

            if (!_bEnable)
            {
                GameObject goUI = Global.Manager.UI.Panel.UICamera.gameObject;
                if( goUI != null)
                    goUI.SetActive(false);
                GameObject goLethalCamera = LethalCamera.Instance.gameObject;
                if (goLethalCamera != null)
                    goLethalCamera.SetActive(true);

                if (goUI != null)
                    goUI.SetActive(true);                
                
                LethalCamera.Instance.SetTarget(_vPos);
                MainCamera.Instance.SetLookAt(_vPos);
            }
            else
            {
                GameObject goLethalCamera = LethalCamera.Instance.gameObject;
                if (goLethalCamera != null)
                    goLethalCamera.SetActive(false);
            }

            if (mode == GAME_MODE.DUNGEON)
            {
                _SortPC = Global.Manager.UI.Data.Dungeon.dungeon.Joins.GetEnumerator();
            }
            else if (mode == GAME_MODE.SCENARIO)
            {
                _SortPC = Global.Manager.UI.Data.SortedPC.GetEnumerator();
            }
           

            while (_SortPC.MoveNext())
            {
                _HelperSkillKey = _SortPC.Current;
                _SetHelperSkill_Pc = null;
                if ((_SetHelperSkill_Pc = (NewPC)newctrlList.GetPC(_HelperSkillKey)) != null)
                {
                    bool bEnb = _bEnable;
                    if (_SetHelperSkill_Pc.Data.Idx == _idx)
                        bEnb = true;
                    _SetHelperSkill_Pc.EnableRenderer(bEnb);
                }
            }
            this._SortPC.Dispose();

            for (int i = 0; i < this.Helper.pawn.ArrRenderer.Length; i++)
            {
                Helper.EnableRenderer(true);
            }

            for (var i = 0; i < newctrlList.Units.Count; ++i)
            {
                NewGameUnit npc = newctrlList.Units[i];
                if (npc.IsSummon)
                    npc.EnableRenderer(_bEnable);
            }
        }


        protected float timeScale = 1f;
        protected bool ignoreTimeBuff = false;

        /// <summary>
        /// Stores the new scale and pushes it to every controller in newctrlList; an unchanged
        /// value does nothing. Pause sets the controllers to 0 without touching this field, so
        /// Resume can restore it.
        /// </summary>
        protected void SetTimeScale(float value)
        {
            if (this.timeScale == value)
                return;
            this.timeScale = value;
            for (int i = 0; i < this.newctrlList.Count; i++)
            {
                BaseCtrl ctrl = this.newctrlList[i];
                ctrl.SetTimeScale(this.timeScale);
            }
        }

        public float TimeScale
        {
            get { return this.timeScale; }
            set { SetTimeScale(value); }
        }

        
        /// <summary>
        /// Turning the flag on forces TimeScale 1. Turning it off picks the speed like OnLoad,
        /// except that the two higher tiers are read from SubscriptionBuff and apply when their
        /// value is above 0, tier 3 first.
        /// </summary>
        public bool IgnoreTimeBuff
        {
            get { return ignoreTimeBuff; }
            set
            {
                ignoreTimeBuff = value;

                if (ignoreTimeBuff)
                {
                    TimeScale = 1f;
                }
                else
                {
                    float val1 = (float)Global.Data.User.SubscriptionBuff[SHOP_BUFF.TIME_SCALE_UP_2];
                    float val2 = (float)Global.Data.User.SubscriptionBuff[SHOP_BUFF.TIME_SCALE_UP_3];

                    if (val1 > 0 || val2 > 0 )
                    {
                        if (val2 > 0)
                        {
                            TimeScale = TableConst.Instance.Game_Speed_3;
                        }
                        else if (val1 > 0)
                        {
                            TimeScale = TableConst.Instance.Game_Speed_2;
                        }

                        return;
                    }

                    // Same fallback as OnLoad: the plain shop speed, then a still-running period
                    // purchase when the scale is 1.
                    float prevScale = this.TimeScale;   
                    
                    float curScale = (float)Global.Data.User.ShopBuff[SHOP_BUFF.TIME_SCALE_UP];

                    if (prevScale != curScale)
                        this.TimeScale = curScale;

                    if (this.TimeScale == 1f)
                    {
                        Dictionary<string, Net.IAP>.Enumerator enumerator = Global.Data.User.IAPHistory.GetEnumerator();
                        System.DateTime LocalTime = Global.Utils.ToLocalTime();

                        while (enumerator.MoveNext())
                        {
                            KeyValuePair<string, Net.IAP> pair = enumerator.Current;

                            if (pair.Value.State != Stats.IAP_VALID)
                                continue;

                            if (!Table.Manager.Inst.GenData.PeriodIap.ContainsKey(pair.Value.ProuctId))
                                continue;

                            if (LocalTime < pair.Value.Date)
                            {
                                this.TimeScale = TableConst.Instance.Game_Speed_2;
                                break;
                            }
                        }

                        enumerator.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Pushes the current game-speed setting to every unit in Units and to the helper through
        /// RefreshSpeed.
        /// </summary>
        public void SetSpeedUnit()
        {

            for (int i = 0; i < this.newctrlList.Units.Count; ++i)
            {
                NewGameUnit _npc = (NewGameUnit)this.newctrlList.Units[i];
                _npc.RefreshSpeed(Global.Manager.UI.Data.GameSpeed.GetCurrentSpeed());
                     

            }
            if(this.Helper != null)
            {
                this.Helper.RefreshSpeed(Global.Manager.UI.Data.GameSpeed.GetCurrentSpeed());
            }
        }

        /// <summary>
        /// The helper is held in this field as well as in the controller lists, and the readiness,
        /// clear and target checks look at it separately.
        /// </summary>
        protected App.Unit.Helper helper;        
        public App.Unit.Helper Helper { get { return this.helper; } }

        /// <summary>
        /// Separate controller list used by InitHelper and walked by RemoveAll; the per-frame code
        /// works on newctrlList.
        /// </summary>
        protected CtrlList ctrlList = new CtrlList();
        public NewCtrlList newctrlList = new NewCtrlList();

        /// <summary>
        /// Creates the helper from the pool on first use, adds it to ctrlList, sets it idle and
        /// reports it to OnAddUnit; later calls only Reset it. It does nothing when the user has no
        /// helper data.
        /// </summary>
        protected void InitHelper()
        {
            if (null == Global.Data.User.Helper) return;
            if (null == this.helper)
            {
                this.helper = Global.Pool.Helper.GetObject(null);
                this.helper.Init(Global.Data.User.Helper, this);
                this.ctrlList.Add(this.helper);
                helper.SetAni(UNIT_ANI.IDLE);
                
                Global.Data.User.OnAddUnit(Global.Data.User.Helper.Idx, 0x02);
            }
            else
            {
                this.helper.Reset();
            }           
        }

        /// <summary>
        /// Sets up the helper for the new list. With no helper data, it clears the jump gauge on
        /// the asset panel and returns. The first call takes a helper from the pool and adds it to
        /// newctrlList. Later calls rebuild it when its costume changed, otherwise Reset it.
        /// </summary>
        protected void NewInitHelper()
        {
            if (null == Global.Data.User.Helper)
            {
                if (Global.Manager.UI.Panel.Control.ContainsKey(UI_PANEL.ASSET_PANEL))
                {
                    AssetPanel pnl = (AssetPanel)Global.Manager.UI.Panel.Control[UI_PANEL.ASSET_PANEL];
                    if (pnl != null)
                        pnl.ClearJumpGauge(0);
                }
                return;
            }
            if (null == this.helper)
            {
                this.helper = Global.Pool.Helper.GetObject(null);
                // A changed costume destroys the viewer left on the pooled helper and nulls
                // goViewer before Init runs.
                if (true == helper.IsChangeCostume())
                {
                    MonoBehaviour.Destroy(helper.goViewer);
                    helper.goViewer = null;                    
                }
                this.helper.Init(Global.Data.User.Helper, this);
                this.newctrlList.Add(this.helper);                
                Global.Data.User.OnAddUnit(Global.Data.User.Helper.Idx, 0x02);
            }
            else
            {               
                if( true == helper.IsChangeCostume())
                {
                    // NewRemoveUnit frees the helper, hands it to the pool's release call and
                    // removes it from newctrlList. The same object then gets a new viewer state,
                    // is initialised again and re-added.
                    NewRemoveUnit(helper);
                    MonoBehaviour.Destroy(helper.goViewer);
                    helper.goViewer = null;                    
                    this.helper.Init(Global.Data.User.Helper, this);                    
                    this.newctrlList.Add(this.helper);
                }
                else
                {
                    this.helper.Reset();
                }
            }
        }

        /// <summary>
        /// True only while a helper exists and its FeverTime is set.
        /// </summary>
        public bool IsBonusStage { get { return this.helper != null && helper.FeverTime; } }

        /// <summary>
        /// Returns null when no unit of that group has been registered.
        /// </summary>
        public NewUnitList NewGetUnitList(UNIT_GROUP eGrp)
        {
            if (!newctrlList.Map.ContainsKey(eGrp))
                return null;
            return newctrlList.Map[eGrp];
        }

        /// <summary>
        /// Looks only in the PLAYER group and returns the first unit whose Data.Idx matches, or
        /// null.
        /// </summary>
        public NewGameUnit NewGetUnit(int idx)
        {
            if (!newctrlList.Map.ContainsKey(UNIT_GROUP.PLAYER))
                return null;
            NewUnitList ctrlList = newctrlList.Map[UNIT_GROUP.PLAYER];
            for (int i = 0; i < ctrlList.Count; ++i)
            {
                if (ctrlList[i].Data.Idx == idx)
                {
                    return ctrlList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Frees a controller, returns it to its pool and removes it from newctrlList according to
        /// its generic. In PVP, NPC units are handled as PCs, so they must be NewPC. Generics other
        /// than these four are freed but not removed from newctrlList by this method. Exceptions
        /// are logged.
        /// </summary>
        protected void NewRemoveUnit(BaseCtrl ctrl)
        {
            try
            {
                ctrl.Free();
                UNIT_GENERIC eGenric = ctrl.GENERIC;
                if (mode == GAME_MODE.PVP && eGenric == UNIT_GENERIC.NPC_UNIT)
                    eGenric = UNIT_GENERIC.PC_UNIT;

                switch (eGenric)
                {
                    case UNIT_GENERIC.PC_UNIT:
                        {
                            NewPC pc = (NewPC)ctrl;
                            // Rage mode is released before the PC goes back to the pool.
                            pc.FreeRageMode();
                            Global.Pool.NewReleasePC(pc);
                            newctrlList.DelUnit((NewGameUnit)ctrl);
                            break;
                        }
                    case UNIT_GENERIC.NPC_UNIT:
                        {
                            NewNPC npc = (NewNPC)ctrl;
                            Global.Pool.NewReleaseNPC(npc);
                            newctrlList.DelUnit((NewGameUnit)ctrl);
                            break;
                        }
                    case UNIT_GENERIC.HELP_UNIT:
                        Global.Pool.Helper.ReleaseObject((App.Unit.Helper)ctrl);           
                        newctrlList.Remove(ctrl);
                        break;
                    case UNIT_GENERIC.SUMMON_UNIT:
                        Global.Pool.ReleaseNewSummon((NewSummon)ctrl);
                        newctrlList.DelUnit((NewGameUnit)ctrl);
                        break;
                }                
            }
            catch (System.Exception e)
            {
                AppLogger.OnException(e, false);
            }
        }

        protected void RemoveUnit(BaseCtrl ctrl)
        {
            
        }

        /// <summary>
        /// Removes every controller except active PCs and the helper; standby PCs and a standby
        /// helper are removed too. With bGameEnd false, player-group summons are also kept. Targets
        /// are gathered first and removed afterwards, so newctrlList is not changed while it is
        /// being indexed.
        /// </summary>
        public void ClearWithoutPC( bool bGameEnd = true)
        {            
            List<BaseCtrl> ff = new List<BaseCtrl>();

            for (int i = 0; i < newctrlList.Count; i++)
            {
                BaseCtrl ctrl = newctrlList[i];
                if (ctrl.GENERIC == UNIT_GENERIC.PC_UNIT || ctrl.GENERIC == UNIT_GENERIC.HELP_UNIT)
                {
                    NewGameUnit ngu = (NewGameUnit)ctrl;
                    if (ngu.Data.IsStandBy == false)
                        continue;
                }

                if (false == bGameEnd)
                {
                    if (ctrl.GENERIC == UNIT_GENERIC.SUMMON_UNIT)
                    {
                        NewSummon npc = (NewSummon)ctrl;
                        if (npc.Data.Group == UNIT_GROUP.PLAYER)
                            continue;
                    }
                }

                ff.Add(ctrl);
            }

            while (ff.Count > 0)
            {
                BaseCtrl ctrl = ff[0];
                NewRemoveUnit(ctrl);
                ff.RemoveAt(0);                    
            }
        }

        /// <summary>
        /// Drains newctrlList from the front through NewRemoveUnit and then empties the spawn
        /// queue. The loop ends only because each removal shortens the list.
        /// </summary>
        public void RemoveAll()
        {            
            for (int i = 0; i < ctrlList.Count; i++)
            {
                BaseCtrl ctrl = ctrlList[i];
                RemoveUnit(ctrl);
            }

            while (newctrlList.Count > 0)
            {
                BaseCtrl ctrl = newctrlList[0];
                NewRemoveUnit(ctrl);
            }

            newctrlListNpcPool.Clear();
            
        }

        /// <summary>
        /// Takes a summon from the pool and initialises it at once with its parent and spawn index;
        /// it is not queued or added to newctrlList here.
        /// </summary>
        public NewSummon AddNewSummonTest(NewGameUnit parent, int monId, int spawnIdx =0/*SPAWN IDX*/)
        {   
            NewSummon newNPC = Global.Pool.AllocNewSummon(monId);
            newNPC.Init(parent, monId, this, spawnIdx);
            return newNPC;
        }

        /// <summary>
        /// Queues the summon's data, with the parent's level and group, at the front of the spawn
        /// queue, so it comes before NPCs already waiting. It always returns null; the unit itself
        /// is created later by NPCSpawnCoroutine.
        /// </summary>
        public NewSummon AddNewSummon(NewGameUnit parent, int monId, int spawnIdx =0/*SPAWN IDX*/)
        {
            NPC _data = new NPC(monId, parent.Data.Level, parent.Data.Group);
            _data.Parent = parent;
            newctrlListNpcPool.Insert(0, _data);
            return null;
        }

        /// <summary>
        /// Spawn queue of NPC data, consumed from index 0. CheckClear treats a non-empty queue as
        /// enemies still to come.
        /// </summary>
        public List<App.Data.NPC> newctrlListNpcPool = new List<App.Data.NPC>();
        public List<App.Unit.NewSummon> newctrlListNewSummonNpcPool = new List<App.Unit.NewSummon>();
        /// <summary>
        /// NPCs created by the spawn coroutine; CheckClear holds off the result while any are
        /// listed, and StopNPCSpanwCoroutine frees and clears them.
        /// </summary>
        public List<App.Unit.NewNPC> _ReadyList = new List<NewNPC>();
        /// <summary>
        /// Non-null while a spawn loop is considered running; only _StopNPCSpawnCoroutine sets it
        /// back to null, and a new loop starts only after that.
        /// </summary>
        public Coroutine __NpcSpawnCoroutine = null;

        /// <summary>
        /// Spawn loop: every 0.1 s (times the speed factor) it takes the front of the queue, unless
        /// paused or at the unit cap. The NPC comes from the pool, is initialised and listed in
        /// _ReadyList, and its data leaves the queue; then the loop waits NPC_Spawn_Time. It ends
        /// when the queue is empty.
        /// </summary>
        public IEnumerator NPCSpawnCoroutine()
        {
            this._ReadyList.Clear();
            while (newctrlListNpcPool.Count > 0)
            {
                if (this.IsPause)
                {
                    yield return new WaitForSeconds(0.1f * Global.Manager.UI.Data.GameSpeed.GetReversCurrentSpeed());
                }
                else
                {
                    yield return new WaitForSeconds(0.1f * Global.Manager.UI.Data.GameSpeed.GetReversCurrentSpeed());
                    // The cap counts every controller in newctrlList. With nMaxNPCCount 20 and 20
                    // controllers, the loop keeps waiting until one is removed.
                    if (GlobalInspector.Instance.nMaxNPCCount - newctrlList.Count <= 0)
                        continue;

                    // The queue may have been cleared during the wait, for example by
                    // _StopNPCSpawnCoroutine, so it is checked again before indexing.
                    if (newctrlListNpcPool.Count <= 0)
                        break;
                    Data.NPC _data = newctrlListNpcPool[0];
                   
                    NewNPC _npc = Global.Pool.NewNPC.GetObject(_data.Idx);
                    _npc.Init(_data, this);
                    this._ReadyList.Add(_npc);

                    if (_npc == null)
                        continue;

                    // The data is removed only after its NPC has been created and listed.
                    if (newctrlListNpcPool.Count > 0)
                        newctrlListNpcPool.RemoveAt(0);

                    yield return new WaitForSeconds(GlobalInspector.Instance.NPC_Spawn_Time * Global.Manager.UI.Data.GameSpeed.GetReversCurrentSpeed());
                }
            }
        }

        /// <summary>
        /// Starts spawning through a wrapper that waits for any previous spawn loop to be released
        /// first.
        /// </summary>
        protected virtual void StartNPCSpawn()
        {
            GameManager.Inst.StartCoroutine(_StartNPCSpawnCoroutine());
        }

        /// <summary>
        /// Polls every 0.1 s until the earlier handle is cleared; a start requested while a stop is
        /// pending therefore waits out the stop's 0.5 s delay.
        /// </summary>
        public IEnumerator _StartNPCSpawnCoroutine()
        {
            while (this.__NpcSpawnCoroutine != null)
            {
                yield return new WaitForSeconds(0.1f * Global.Manager.UI.Data.GameSpeed.GetReversCurrentSpeed());
            }
            if (this.__NpcSpawnCoroutine == null)
            {
                this.__NpcSpawnCoroutine = GameManager.Inst.StartCoroutine(NPCSpawnCoroutine());
            }
        }

        /// <summary>
        /// Stops spawning in two parts. The coroutine started here empties the queue and later ends
        /// the loop and kills the NPCs; meanwhile NPCs still being created are stopped and freed at
        /// once. The helper's init is stopped and _ReadyList is cleared.
        /// </summary>
        public virtual void StopNPCSpanwCoroutine()
        {
            GameManager.Inst.StartCoroutine(_StopNPCSpawnCoroutine());

            for (int ii = 0; ii < _ReadyList.Count; ii++)
            {
                _StopNPCSpanwCoroutine = _ReadyList[ii];
                _StopNPCSpanwCoroutine.StopInit();
                _StopNPCSpanwCoroutine.StopSpawnAnimCoroutine();
                _StopNPCSpanwCoroutine.Free();
            }

            if (helper != null)
            {
                helper.StopHelperInit();
            }

            _ReadyList.Clear();
            
        }

        private NewNPC _StopNPCSpanwCoroutine;
        /// <summary>
        /// Runs only while a spawn loop is registered. Emptying the queue first lets the loop
        /// finish on its own; after 0.5 s the loop is stopped, every NPC in Units is killed and the
        /// handle is cleared so a new loop may start. With no loop registered, nothing happens.
        /// </summary>
        public IEnumerator _StopNPCSpawnCoroutine()
        {
            if (this.__NpcSpawnCoroutine != null)
            {
                newctrlListNpcPool.Clear();
                yield return new WaitForSeconds(0.5f * Global.Manager.UI.Data.GameSpeed.GetReversCurrentSpeed());

                if (this.__NpcSpawnCoroutine != null)
                {
                    GameManager.Inst.StopCoroutine(__NpcSpawnCoroutine);
                }
                for (int i = 0; i < this.newctrlList.Units.Count; ++i)
                {
                    ___StopNPCSpawnCoroutine_Unit = this.newctrlList.Units[i];
                    if (___StopNPCSpawnCoroutine_Unit.Data.GENERIC != UNIT_GENERIC.NPC_UNIT)
                        continue;

                    this.ResetGameTTL();
                    ___StopNPCSpawnCoroutine_Unit.HpBar.MoveBar((0 / ___StopNPCSpawnCoroutine_Unit.MaxHP).ToFloat());
                    ___StopNPCSpawnCoroutine_Unit.pawn.SetMaterialFlash(0);

                    if (___StopNPCSpawnCoroutine_Unit.Data.GENERIC != UNIT_GENERIC.HELP_UNIT)
                        ___StopNPCSpawnCoroutine_Unit.pawn.SetColliderState(false);
                    ___StopNPCSpawnCoroutine_Unit.SetState(UNIT_STATE.DEAD);
                    ___StopNPCSpawnCoroutine_Unit.deadTTL = ___StopNPCSpawnCoroutine_Unit._DEADTTL;
                }
                this.__NpcSpawnCoroutine = null;
            }
        }

        private NewGameUnit ___StopNPCSpawnCoroutine_Unit;

        protected int monLv = 0;        
        public int MonLv { get { return this.monLv; } }


        protected int stageNo = 0;
        public int StageNo { get { return this.stageNo; } }


        /// <summary>
        /// Timer callback bound in the constructor; when the subclass's timer fires, OnReady sets
        /// READY and Works then calls WorkReady.
        /// </summary>
        protected WaitTimer.TimeOutDelegate readyEvt;

        protected virtual void OnReady(object sender, WaitTimer.eState st)
        {
            this.State = STAGE_STATE.READY;
        }

        /// <summary>
        /// Removes PLAYER units whose character the user no longer owns. The scan starts over after
        /// each removal because NewRemoveUnit changes the list; it ends after a full pass removes
        /// nothing.
        /// </summary>
        protected void CheckEnablePC()
        {
            NewUnitList unitlist = NewGetUnitList(UNIT_GROUP.PLAYER);
            if (null != unitlist)
            {
                bool removed = false;
                do
                {
                    removed = false;
                    for (int i = 0; i < unitlist.Count; i++)
                    {
                        NewGameUnit ctrl = unitlist[i];
                        if (false == Global.Data.User.PC.ContainsKey(ctrl.Data.Idx))
                        {
                            NewRemoveUnit(ctrl);
                            removed = true;
                            break;
                        }
                    }                    
                } while (removed);
            }
        }


        /// <summary>
        /// Scheduled callbacks for the end sequences and the ready event; Next advances them by
        /// scaled time.
        /// </summary>
        protected TimerList timers = new TimerList();


        protected float cameraTarget;
        public float CameraTarget { get { return this.cameraTarget; } }


        protected Transform camera;
        /// <summary>
        /// Reads the transform passed to SetCamera, so SetCamera must run first.
        /// </summary>
        public Vector3 CameraPos { get { return camera.position; } }        


        protected Camera mainCam;
        public Camera Camera { get { return this.mainCam; } }

        protected bool userSelfMove = false;
        protected float cameraWidth;

        protected MAIN_CAMERA_STATE cameraState;
        

        /// <summary>
        /// Caches the camera and works out its visible width as the orthographic size times width
        /// over height times 2, plus 1. On a 1920x1080 screen with size 5 that is 5 * 1920 / 1080 *
        /// 2 + 1, about 18.78. MaxX is the map length minus that width.
        /// </summary>
        public void SetCamera(Transform camera)
        {
            this.camera = camera;
            this.mainCam = this.camera.GetComponent<Camera>();
            this.cameraWidth = this.mainCam.orthographicSize * Screen.width / Screen.height * 2.0f + 1f;

            this.MinX = -9.3f;                        
            this.MaxX = TableConst.Instance.STAGE_MAP_LENGTH_1 - this.cameraWidth;
        }
        

        public void MoveCamera(float posX, bool bInstance = false)
        {

        }

        /// <summary>
        /// Moves the camera along x by moveSpeed while the user drags. A move that would end at or
        /// beyond the map length minus 1.4 widths, or at or below minus half a width, is refused.
        /// With width 18.78 and length 100, x must stay between about -9.39 and 73.71.
        /// </summary>
        public void DragMoveCamera(float moveSpeed)
        {
            if (camera == null)
            {
                return;
            }

            userSelfMove = true;
            float maxSpaceX = TableConst.Instance.STAGE_MAP_LENGTH_1;
            float value = camera.transform.position.x + moveSpeed;

            // The whole move is dropped rather than clamped, so a step that would cross a limit
            // leaves the camera where it was.
            if (value >= maxSpaceX - (cameraWidth * 1.4) || value <= -(cameraWidth / 2))
                return;

            camera.transform.Translate(moveSpeed, 0, 0);            
            return;
        }

        /// <summary>
        /// Ends the drag by clearing userSelfMove; nothing happens before SetCamera.
        /// </summary>
        public void UnDragMoveCamera()
        {
            if (camera == null)
            {
                return;
            }

            userSelfMove = false;
        }


        /// <summary>
        /// Returns the opponent at the orderCount-th smallest distance, counting from 1, among
        /// units within a quarter of distance (2 for the default 8). Dead, inactive, uninitialised,
        /// helper and crystal units are skipped, and so are NPCs still spawning from the sky or a
        /// wall. For example, with distances 0.5, 1.2 and 1.9, orderCount 2 gives the unit at 1.2,
        /// and orderCount 5 is clamped to the one at 1.9.
        /// </summary>
        public NewGameUnit NewFindUnit(NewGameUnit self, int orderCount, float distance = 8f)
        {
            UNIT_GENERIC eGeneric = UNIT_GENERIC.NONE;
            if (self.GENERIC == UNIT_GENERIC.NPC_UNIT)
                eGeneric = UNIT_GENERIC.PC_UNIT;
            if (self.GENERIC == UNIT_GENERIC.PC_UNIT)
                eGeneric = UNIT_GENERIC.NPC_UNIT;
            if (self.GENERIC == UNIT_GENERIC.HELP_UNIT)
                eGeneric = UNIT_GENERIC.HELP_UNIT;
            if (self.IsSummon)
            {
                switch(self.Data.Group)
                {
                    case UNIT_GROUP.PLAYER:
                        eGeneric = UNIT_GENERIC.NPC_UNIT;
                        break;
                    case UNIT_GROUP.ENEMY:
                        eGeneric = UNIT_GENERIC.PC_UNIT;
                        break;
                }
            }
                
            if (UNIT_GENERIC.NONE == eGeneric)
                return null;

            if (UNIT_GENERIC.NONE == eGeneric)
                return null;

            // 가장 가까운 타겟 찾기
            NewGameUnit targetUnit = null;
            Dictionary<float, NewGameUnit> dict = new Dictionary<float, NewGameUnit>();            
            List<float> m = new List<float>();
            for (int i = 0; i < newctrlList.Units.Count; ++i)
            {
                NewGameUnit tmp = newctrlList.Units[i];
                if (!tmp.bInitObjectData)
                    continue;                
                if (tmp.GENERIC == UNIT_GENERIC.HELP_UNIT)
                    continue;

                if (tmp.State == UNIT_STATE.DEAD)
                    continue;


                if (!tmp.GoUnit.activeInHierarchy)
                    continue;

                if (tmp.GENERIC == UNIT_GENERIC.NPC_UNIT || tmp.GENERIC == UNIT_GENERIC.SUMMON_UNIT)
                {
                    if (tmp.State == UNIT_STATE.SPAWN)
                    {
                        SPAWN_TYPE spawnType = ((NewNPC)tmp).eSpawnType;
                        if( spawnType == SPAWN_TYPE.SKY || spawnType == SPAWN_TYPE.GROUND_WALL || spawnType == SPAWN_TYPE.WALL)
                            continue;
                    }
                }

                // Summons pass this filter whatever their side; other units must be of the
                // opposing generic.
                if (tmp.IsSummon == false && tmp.GENERIC != eGeneric)
                    continue;

                if (tmp.IsCrystal())
                    continue;

                float dist = Vector3.Distance(self.GoUnit.transform.position,
                    tmp.GoUnit.transform.position);
  
                if (dist > distance * 0.25f) continue;
                if (!m.Contains(dist))
                    m.Add(dist);

                // Units at exactly the same distance share a key, so only the first one found can
                // be returned.
                if (!dict.ContainsKey(dist))
                    dict.Add(dist, tmp);
            }

            
            orderCount--;
            if (dict.Count == 0)
                return null;

            if (orderCount >= dict.Count)
                orderCount = dict.Count - 1;

            m.Sort();
            dict.TryGetValue(m[orderCount], out targetUnit);

            return targetUnit;            
        }

        /// <summary>
        /// Picks the default target for self. PC-side attackers measure distance from the helper
        /// when there is one, prefer the nearest target that does not report IsMulitpleTarget and
        /// fall back to the nearest that does. Other attackers take the plain nearest opponent from
        /// their own position. The result is kept in working fields and returned; null means no
        /// target.
        /// </summary>
        public NewGameUnit NewFindUnit(NewGameUnit self)
        {
            UNIT_GENERIC eGeneric = UNIT_GENERIC.NONE;
            if (self.GENERIC == UNIT_GENERIC.NPC_UNIT)
                eGeneric = UNIT_GENERIC.PC_UNIT;
            if (self.GENERIC == UNIT_GENERIC.PC_UNIT)
                eGeneric = UNIT_GENERIC.NPC_UNIT;
            if (self.GENERIC == UNIT_GENERIC.HELP_UNIT)
                eGeneric = UNIT_GENERIC.HELP_UNIT;            
            if (self.IsSummon)
            {
                switch (self.Data.Group)
                {
                    case UNIT_GROUP.PLAYER:
                        eGeneric = UNIT_GENERIC.NPC_UNIT;
                        break;
                    case UNIT_GROUP.ENEMY:
                        eGeneric = UNIT_GENERIC.PC_UNIT;
                        break;
                }
            }
            
            if (UNIT_GENERIC.NONE == eGeneric)
                return null;
            
            // 가장 가까운 타겟 찾기
            this._NewFindUnit_targetUnit = null;
            this._NewFindUnit_subtargetUnit = null;
            this._NewFindUnit_helpertargetUnit = null;
            this._NewFindUnit_minDist = float.MaxValue;
            this._NewFindUnit_subminDist = float.MaxValue;
            this._NewFindUnit_helperminDist = float.MaxValue;    

            for (int i = 0; i < newctrlList.Units.Count; ++i)
            {
                _NewFindUnit_Var = newctrlList.Units[i];
                
                // Self, dead or hidden units, uninitialised ones and NPCs still spawning from the
                // sky or a wall are never targets.
                if (self == _NewFindUnit_Var)
                    continue;

                if (_NewFindUnit_Var.State == UNIT_STATE.DEAD)
                    continue;
                
                if (!_NewFindUnit_Var.GoUnit.activeInHierarchy)
                    continue;

                if (!_NewFindUnit_Var.bInitObjectData)
                    continue;

                if (!_NewFindUnit_Var.goViewer.activeInHierarchy)
                    continue;

                if (_NewFindUnit_Var.GENERIC == UNIT_GENERIC.NPC_UNIT || _NewFindUnit_Var.GENERIC == UNIT_GENERIC.SUMMON_UNIT)
                {
                    if (_NewFindUnit_Var.State == UNIT_STATE.SPAWN)
                    {
                        SPAWN_TYPE spawnType = ((NewNPC)_NewFindUnit_Var).eSpawnType;
                        if (spawnType == SPAWN_TYPE.SKY || spawnType == SPAWN_TYPE.GROUND_WALL || spawnType == SPAWN_TYPE.WALL)
                            continue;
                    }
                }

                if (_NewFindUnit_Var.IsSummon == false && _NewFindUnit_Var.GENERIC != eGeneric)
                    continue;

                // Summons on the attacker's own side are skipped, so only enemy summons can be
                // chosen.
                if ((_NewFindUnit_Var.IsSummon == true && _NewFindUnit_Var.Data.Group == self.Data.Group))
                    continue;

                if (eGeneric == UNIT_GENERIC.NPC_UNIT)
                {
                    this._NewFindUnit_Dist = 0f;
                    
                    if (this.helper != null)
                        this._NewFindUnit_Dist = Vector3.Distance(helper.GoUnit.transform.position, _NewFindUnit_Var.GoUnit.transform.position);
                    else
                        this._NewFindUnit_Dist = Vector3.Distance(self.GoUnit.transform.position, _NewFindUnit_Var.GoUnit.transform.position);


                    // A crystal is eligible only when its z distance from self is under twice
                    // self's nav-mesh stop distance; it then takes part in the distance comparison
                    // below like any other unit.
                    if (_NewFindUnit_Var.IsCrystal())
                    {
                        float zDist = self.GoUnit.transform.position.z - _NewFindUnit_Var.GoUnit.transform.position.z;  //상대와 타겟의 t.z 값
                        
                        if (self.comNavMeshUnit == null)
                            continue;
                        if (Mathf.Abs(zDist) < self.comNavMeshUnit.StopDistance * 2f)
                        {
                            _NewFindUnit_targetUnit = _NewFindUnit_Var;
                        }
                        else
                        {
                            continue;
                        }
                    }                    

                    if (_NewFindUnit_Var.IsMulitpleTarget())
                    {
                        if (_NewFindUnit_subminDist > _NewFindUnit_Dist)
                        {
                            _NewFindUnit_subminDist = _NewFindUnit_Dist;
                            _NewFindUnit_subtargetUnit = _NewFindUnit_Var;
                        }
                    }
                    else
                    {                        
                        if( _NewFindUnit_helperminDist > _NewFindUnit_Dist )
                        {
                            _NewFindUnit_helperminDist = _NewFindUnit_Dist;
                            _NewFindUnit_helpertargetUnit = _NewFindUnit_Var;
                        }
                    }
    
                }
                else
                {
                    this._NewFindUnit_Dist = Vector3.Distance(self.GoUnit.transform.position, _NewFindUnit_Var.GoUnit.transform.position);

                    // In DUNGEON, attackers other than PC-side ones never pick the helper.
                    if (Mode == GAME_MODE.DUNGEON)
                    {
                        if (_NewFindUnit_Var.GENERIC == UNIT_GENERIC.HELP_UNIT)
                            continue;
                    }              
                    
                    if (_NewFindUnit_minDist > _NewFindUnit_Dist)
                    {
                        _NewFindUnit_minDist = _NewFindUnit_Dist;
                        _NewFindUnit_targetUnit = _NewFindUnit_Var;
                    }
                }
            }

            if (eGeneric == UNIT_GENERIC.NPC_UNIT)
            {                
                // The preferred target receives, through SetMulitpleTarget, the damage self would
                // deal to it; the block and dodge flags from GetDamage are discarded.
                if (_NewFindUnit_helpertargetUnit != null)
                {
                    _NewFindUnit_targetUnit = _NewFindUnit_helpertargetUnit;
                    bool _InvokeBlockPass; bool _InvokeDodge;                    
                    _NewFindUnit_targetUnit.SetMulitpleTarget(self.GetDamage(self, _NewFindUnit_targetUnit, out _InvokeBlockPass, out _InvokeDodge, false));
                }
                else
                {
                    _NewFindUnit_targetUnit = _NewFindUnit_subtargetUnit;
                }
            }
            return _NewFindUnit_targetUnit;
        }

        /// <summary>
        /// Returns the first crystal in Units order, or null.
        /// </summary>
        public NewGameUnit NewFindCrystal()
        {
            for (int ii = 0; ii < newctrlList.Units.Count; ii++)
            {
                if (newctrlList.Units[ii].IsCrystal())
                {
                    return newctrlList.Units[ii];
                }
            }

            return null;
        }

        private List<GameObject> gameEffects = new List<GameObject>();

        public void AddEffect(GameObject effect)
        {
            gameEffects.Add(effect);
        }

        public void ClearEffect()
        {
            try
            {
            }
            catch (Exception e)
            {
                AppLogger.OnException(e, false);
            }
        }
        private int _GetLevel_PLevel;
        private int _GetLevel_iLevel1;
        private int _GetLevel_iLevel2;
        private int _GetLevel_iLevel3;

        /// <summary>
        /// Level used for combat stats. It starts from the unit's level, or the helper's level for
        /// a standby unit in SCENARIO, and applies the LEVEL buffs. Player units then add their
        /// LEVEL_UP stat and the CHAR_LVL_UP shop buff; for example, a buffed 12 plus 3 plus 1
        /// gives 16.
        /// </summary>
        protected int GetLevel(App.Data.Unit unit, BuffList buffs)
        {
            _GetLevel_PLevel = unit.Level;
            if (Mode == GAME_MODE.SCENARIO)
            {
                if (unit.IsStandBy)
                    _GetLevel_PLevel = this.Helper.Data.Level;
            }
            _GetLevel_iLevel1 = buffs.ApplyBuff(_GetLevel_PLevel, (int)STATS.LEVEL);
            if (unit.Group != UNIT_GROUP.PLAYER)
                return _GetLevel_iLevel1;
            _GetLevel_iLevel2 = (int)unit.GameStats[STATS.LEVEL_UP];
            _GetLevel_iLevel3 = (int)Global.Data.User.ShopBuff[SHOP_BUFF.CHAR_LVL_UP];
            return _GetLevel_iLevel1 + _GetLevel_iLevel2 + _GetLevel_iLevel3;
        }

        /// <summary>
        /// A level or grade of 0 or less falls back to the unit's own value.
        /// </summary>
        public virtual BigInteger MaxHP(App.Data.Unit unit, int level = 0, int grade = 0)
        {
            level = level > 0 ? level : unit.Level;
            grade = grade > 0 ? grade : unit.Grade;

            return maxHp(unit, level, grade);
        }

        private int __iLevel;
        private BigInteger _MaxHP_Value = new BigInteger();
        /// <summary>
        /// Uses the buffed level from GetLevel, then applies the HP buffs to the result.
        /// </summary>
        public virtual BigInteger MaxHP(App.Data.Unit unit, BuffList buffs)
        {
            __iLevel = GetLevel(unit, buffs);
            _MaxHP_Value = maxHp(unit, __iLevel, unit.Grade);

            return buffs.ApplyBuff(_MaxHP_Value, (int)STATS.HP);
        }

        /// <summary>
        /// HP without buffs or shop levels: the unit's level plus its LEVEL_UP stat.
        /// </summary>
        public virtual BigInteger MaxOffHP(App.Data.Unit unit)
        {
            __iLevel = unit.Level + (int)unit.GameStats[STATS.LEVEL_UP];
            return maxHp(unit, __iLevel, unit.Grade);
        }

        private BigInteger _maxHp_HP = new BigInteger();
        /// <summary>
        /// Base HP is Desc.HP plus the BASE_HP stat. Player units multiply it by their grade factor
        /// and by 1 plus the HP rate stat, and use level 1 in DUNGEON. The level curve is then
        /// applied with HP_inc over level - 1 steps.
        /// </summary>
        protected virtual BigInteger maxHp(App.Data.Unit unit, int level, int grade)
        {
            _maxHp_HP = (BigInteger)(unit.Desc.HP + unit.GameStats[STATS.BASE_HP]);
                        
            if (unit.Group == UNIT_GROUP.PLAYER)
            {
                _maxHp_HP *= ((BigInteger)unit.GetGradeParam(grade));
                _maxHp_HP *= (BigInteger)(1f + unit.GameStats[STATS.HP]);

                if (this.mode == GAME_MODE.DUNGEON)     //던전에서는 모두 LV1로 설정함
                    level = 1;
            }

            return calculateByLevel(_maxHp_HP, unit.Desc.HP_inc, level - 1);
        }

        public virtual BigInteger ATK(App.Data.Unit unit, int level = 0, int grade = 0)
        {
            level = level > 0 ? level : unit.Level;
            grade = grade > 0 ? grade : unit.Grade;
            
            return atk(unit, level, grade);
        }

        private BigInteger _ATK_pValue = new BigInteger();
        /// <summary>
        /// Buffed attack. Player-group units whose generic is NPC also scale it by 1 plus the
        /// active skill's Value_Level times its level; Value_Level 0.1 at level 5 gives a factor of
        /// 1.5, converted to BigInteger before the multiply.
        /// </summary>
        public virtual BigInteger ATK(App.Data.Unit unit, BuffList buffs)
        {
            __iLevel = GetLevel(unit, buffs);
            _ATK_pValue = buffs.ApplyBuff(atk(unit, __iLevel, unit.Grade), (int)STATS.ATT);

            if (unit.Group == UNIT_GROUP.PLAYER)
            {
                if (unit.GENERIC == UNIT_GENERIC.NPC_UNIT)
                {
                    NPC npc = (NPC)unit;
                    float val = npc.ActiveSkill.Desc.Value_Level * npc.ActiveSkill.Level;
                    _ATK_pValue *= (BigInteger)(1f + val);
                }
                
            }

            return _ATK_pValue;
        }

        /// <summary>
        /// Inputs and result of one cached attack value; the result is reused while the inputs stay
        /// the same.
        /// </summary>
        private class UnitAtkItem
        {
            public int _Level = 0;
            public int _Grade = 0;
            public float _BaseAtk = 0;
            public float _AtkRate = 0;
            public BigInteger _Atk = new BigInteger();
        }

        private class UnitAtk : Dictionary<int, UnitAtkItem>
        {
            
        }

        private UnitAtk DictUnitAtk = new UnitAtk();

        /// <summary>
        /// Returns the cached attack for unit.Idx and recomputes it only when the level, grade,
        /// BASE_ATK stat or ATK rate stat differ from the stored ones. Player units in DUNGEON are
        /// fixed to level 1 before the comparison. The cache is keyed only by Idx, so a change in
        /// Desc values alone does not refresh it.
        /// </summary>
        private BigInteger CheckUnitAtk(App.Data.Unit unit, int level, int grade)
        {
            if(mode == GAME_MODE.DUNGEON && unit.Group == UNIT_GROUP.PLAYER)
            {
                level = 1;
            }
            if (!DictUnitAtk.ContainsKey(unit.Idx))
            {
                _CheckUnitAtk_Item = new UnitAtkItem();
                _CheckUnitAtk_Item._Level = level;
                _CheckUnitAtk_Item._Grade = grade;
                _CheckUnitAtk_Item._BaseAtk = unit.GameStats[STATS.BASE_ATK];
                _CheckUnitAtk_Item._AtkRate = unit.GameStats[STATS.ATK];
                _CheckUnitAtk_Item._Atk = _atk(unit, level, grade);

                DictUnitAtk.Add(unit.Idx, _CheckUnitAtk_Item);
                return _CheckUnitAtk_Item._Atk;
            }

            _CheckUnitAtk_UnitAtkItem = DictUnitAtk[unit.Idx];
            if (_CheckUnitAtk_UnitAtkItem._Level != level || _CheckUnitAtk_UnitAtkItem._Grade != grade || _CheckUnitAtk_UnitAtkItem._BaseAtk != unit.GameStats[STATS.BASE_ATK] || _CheckUnitAtk_UnitAtkItem._AtkRate != unit.GameStats[STATS.ATK])
            {
                _CheckUnitAtk_UnitAtkItem._Level = level;
                _CheckUnitAtk_UnitAtkItem._Grade = grade;
                _CheckUnitAtk_UnitAtkItem._BaseAtk = unit.GameStats[STATS.BASE_ATK];
                _CheckUnitAtk_UnitAtkItem._AtkRate = unit.GameStats[STATS.ATK];
                _CheckUnitAtk_UnitAtkItem._Atk = _atk(unit, level, grade);
            }

            return _CheckUnitAtk_UnitAtkItem._Atk;
        }

        private BigInteger __atk = new BigInteger();

        /// <summary>
        /// Every attack value goes through the per-unit cache; _atk does the actual calculation.
        /// </summary>
        protected virtual BigInteger atk(App.Data.Unit unit, int level, int grade)
        {
            return CheckUnitAtk(unit, level, grade);
        }

        /// <summary>
        /// Base attack is Desc.ATK plus the BASE_ATK stat; player units multiply it by their grade
        /// factor and by 1 plus the ATK rate stat before the level curve with ATT_inc.
        /// </summary>
        protected virtual BigInteger _atk(App.Data.Unit unit, int level, int grade)
        {
            __atk = (BigInteger)(unit.Desc.ATK + unit.GameStats[STATS.BASE_ATK]);
            if (unit.Group == UNIT_GROUP.PLAYER)
            {
                __atk *= (BigInteger)unit.GetGradeParam(grade);
                __atk *= (BigInteger)(1f + unit.GameStats[STATS.ATK]);
            }
            return calculateByLevel(__atk, unit.Desc.ATT_inc, level - 1);
        }
        public virtual BigInteger DEF(App.Data.Unit unit, int level = 0, int grade = 0)
        {        
            level = level > 0 ? level : unit.Level;
            grade = grade > 0 ? grade : unit.Grade;

            return def(unit, level, grade);
        }

        private BigInteger _DEF_Value = new BigInteger();
        /// <summary>
        /// Uses the buffed level from GetLevel, then applies the DEF buffs to the cached defence.
        /// </summary>
        public virtual BigInteger DEF(App.Data.Unit unit, BuffList buffs)
        {
            __iLevel = GetLevel(unit, buffs);
            _DEF_Value = def(unit, __iLevel, unit.Grade);

            return buffs.ApplyBuff(_DEF_Value, (int)STATS.DEF);
        }

        private class UnitDefItem
        {
            public int _Level = 0;
            public int _Grade = 0;
            public float _Buff = 0;
            public float _DefRate = 0;
            public BigInteger _Def = new BigInteger();
        }

        private class UnitDef : Dictionary<int, UnitDefItem>
        {

        }

        private UnitDef DictUnitDef = new UnitDef();

        /// <summary>
        /// Same caching as CheckUnitAtk, keyed by unit.Idx; here _Buff holds the BASE_DEF stat used
        /// in the calculation.
        /// </summary>
        private BigInteger CheckUnitDef(App.Data.Unit unit, int level, int grade)
        {
            if (mode == GAME_MODE.DUNGEON && unit.Group == UNIT_GROUP.PLAYER)
            {
                level = 1;
            }
            if (!DictUnitDef.ContainsKey(unit.Idx))
            {
                _CheckUnitDef_Item = new UnitDefItem();
                _CheckUnitDef_Item._Level = level;
                _CheckUnitDef_Item._Grade = grade;
                _CheckUnitDef_Item._Buff = unit.GameStats[STATS.BASE_DEF];
                _CheckUnitDef_Item._DefRate = unit.GameStats[STATS.DEF];
                _CheckUnitDef_Item._Def = _def(unit, level, grade, _CheckUnitDef_Item._Buff);

                DictUnitDef.Add(unit.Idx, _CheckUnitDef_Item);
                return _CheckUnitDef_Item._Def;
            }

            _CheckUnitDef_UnitDefItem = DictUnitDef[unit.Idx];
            if (_CheckUnitDef_UnitDefItem._Level != level || _CheckUnitDef_UnitDefItem._Grade != grade || _CheckUnitDef_UnitDefItem._Buff != unit.GameStats[STATS.BASE_DEF] || _CheckUnitDef_UnitDefItem._DefRate != unit.GameStats[STATS.DEF])
            {
                _CheckUnitDef_UnitDefItem._Level = level;
                _CheckUnitDef_UnitDefItem._Grade = grade;
                _CheckUnitDef_UnitDefItem._Buff = unit.GameStats[STATS.BASE_DEF];
                _CheckUnitDef_UnitDefItem._DefRate = unit.GameStats[STATS.DEF];
                _CheckUnitDef_UnitDefItem._Def = _def(unit, level, grade, _CheckUnitDef_UnitDefItem._Buff);
            }

            return _CheckUnitDef_UnitDefItem._Def;
        }

        private BigInteger __def = new BigInteger();

        protected virtual BigInteger def(App.Data.Unit unit, int level, int grade)
        {
            return CheckUnitDef(unit, level, grade);
        }

        /// <summary>
        /// Buff is the BASE_DEF stat from the cache entry. Player units scale by grade and by 1
        /// plus the DEF rate stat, with level 1 in DUNGEON, before the level curve with DEF_inc.
        /// </summary>
        protected virtual BigInteger _def(App.Data.Unit unit, int level, int grade, float Buff)
        {
            __def = (BigInteger)(unit.Desc.DEF + Buff);
            if (unit.Group == UNIT_GROUP.PLAYER)
            {
                __def *= (BigInteger)unit.GetGradeParam(grade);
                __def *= (BigInteger)(1f + unit.GameStats[STATS.DEF]);

                if (mode == GAME_MODE.DUNGEON)
                    level = 1;
            }
            return calculateByLevel(__def, unit.Desc.DEF_inc, level - 1);
        }

        private BigInteger _CRIT_Value = new BigInteger();
        private BigInteger _CRIT_pCrit = new BigInteger();
        public virtual float CRIT(App.Data.Unit unit, int option = 0)
        {
            return crit(unit, option);
        }
        /// <summary>
        /// Crit chance after buffs, minus the target's crit evasion; the base value is converted to
        /// BigInteger so the buffs can be applied, then back to float.
        /// </summary>
        public virtual float CRIT(App.Data.Unit unit, BuffList buffs, float evd)
        {
            _CRIT_Value = (BigInteger)crit(unit, 0);
            _CRIT_pCrit = (BigInteger)buffs.ApplyBuff(_CRIT_Value, (int)STATS.CRIT).ToFloat();

            return _CRIT_pCrit.ToFloat() - evd;
        }

        private float _Crit_Val = 0f;
        /// <summary>
        /// Desc.CRIT plus the CRIT stat. Outside PVP, an enemy-side unit with a non-zero CRIT stat
        /// logs a warning, but the value is still returned.
        /// </summary>
        protected virtual float crit(App.Data.Unit unit, int option = 0)
        {
            _Crit_Val = unit.Desc.CRIT;
            _Crit_Val += unit.GameStats[STATS.CRIT];
            if (mode != GAME_MODE.PVP)
            {
                if (unit.Group != UNIT_GROUP.PLAYER && unit.Group != UNIT_GROUP.HELPER)
                {
                    if (unit.GameStats[STATS.CRIT] > 0f)
                        DebugX.LogWarning(string.Format("Enemy({0}) CRIT is not zero...", unit.Idx));
                }
            }

            return _Crit_Val;
        }

        private BigInteger _EVD_CRIT_Value = new BigInteger();
        public virtual float EVD_CRIT(App.Data.Unit unit, int option = 0)
        {
            return evd_crit(unit, option);
        }
        /// <summary>
        /// The crit evasion stat with the EVD_CRIT buffs applied, going through BigInteger like
        /// CRIT.
        /// </summary>
        public virtual float EVD_CRIT(App.Data.Unit unit, BuffList buffs)
        {
            _EVD_CRIT_Value = (BigInteger)evd_crit(unit, 0);

            return buffs.ApplyBuff(_EVD_CRIT_Value, (int)STATS.EVD_CRIT).ToFloat();
        }

        protected virtual float evd_crit(App.Data.Unit unit, int option)
        {

            return unit.GameStats[STATS.EVD_CRIT];
        }

        private float _CPOW__Val = 0f;
        /// <summary>
        /// Crit power is the Desc value plus the CPOW stat, with no buffs.
        /// </summary>
        public virtual float CPOW(App.Data.Unit unit, int option = 0)
        {            
            _CPOW__Val = unit.Desc.CPOW;
            _CPOW__Val += unit.GameStats[STATS.CPOW];

            return _CPOW__Val;
        }

        public virtual float CPOW_DEF(App.Data.Unit unit, int option = 0)
        {
            return unit.GameStats[STATS.CPOW_DEF];
        }
        /// <summary>
        /// The CPOW_DEF stat with its buffs applied, converted through BigInteger.
        /// </summary>
        public virtual float CPOW_DEF(App.Data.Unit unit, BuffList buffs)
        {
            float value = unit.GameStats[STATS.CPOW_DEF];
            return buffs.ApplyBuff((BigInteger)value, (int)STATS.CPOW_DEF).ToFloat();
        }

        private float _ATTDELAY_Val = 0f;
        /// <summary>
        /// Player and helper delays are scaled by 1 plus the ATTDELAY stat; a delay of 1.0 with a
        /// stat of -0.2 becomes 0.8. Other units keep their Desc value.
        /// </summary>
        public virtual float ATTDELAY(App.Data.Unit unit, int option = 0)
        {            
            _ATTDELAY_Val = unit.Desc.ATTDELAY;
            if (unit.Group == UNIT_GROUP.PLAYER || unit.Group == UNIT_GROUP.HELPER)
            {
                _ATTDELAY_Val *= (1f + unit.GameStats[STATS.ATTDELAY]);
            }

            return _ATTDELAY_Val;
        }

        float _MOVSPD_Val = 0f;
        /// <summary>
        /// Player and helper speed is WALKORRUN times 1 plus the MOVSPD stat plus the shop speed
        /// buff; 3 with 0.1 and 0.2 gives 3.9. As a side effect, their move animation speed is
        /// updated.
        /// </summary>
        public virtual float MOVSPD(App.Data.Unit unit, int option = 0)
        {
            _MOVSPD_Val = unit.Desc.WALKORRUN;
            
            if (unit.Group == UNIT_GROUP.PLAYER || unit.Group == UNIT_GROUP.HELPER)
            {
                _MOVSPD_Val *= (1f + unit.GameStats[STATS.MOVSPD] + (float)Global.Data.User.ShopBuff[SHOP_BUFF.MOV_SPD_MOVE_UP]);

                MOVSPD_AniSpeed(unit);
            }
                

            return _MOVSPD_Val;
        }

        /// <summary>
        /// Applies the same 1 + stat + shop factor to the move animation of the PC on the field
        /// with that Idx, or to the helper for the HELPER group.
        /// </summary>
        public void MOVSPD_AniSpeed(App.Data.Unit unit)
        {
            if (unit.Group == UNIT_GROUP.PLAYER || unit.Group == UNIT_GROUP.HELPER)
            {
                float moveSpeed = 1f + unit.GameStats[STATS.MOVSPD] + (float)Global.Data.User.ShopBuff[SHOP_BUFF.MOV_SPD_MOVE_UP];

                if (unit.Group == UNIT_GROUP.PLAYER)
                {
                    NewPC pc = null;
                    if ((pc = (NewPC)newctrlList.GetPC(unit.Idx)) != null)
                    {
                        pc.pawn.SetMoveAnimSpeed(moveSpeed);
                    }
                }
                else
                {
                    if (null != this.helper && helper.pawn != null)
                    {
                        this.helper.pawn.SetMoveAnimSpeed(moveSpeed);
                    }
                }
            }
        }

        /// <summary>
        /// Jump values are 0 unless a mode overrides them.
        /// </summary>
        public virtual float JumpRate(App.Data.Unit unit, float _ActiveValue, bool bPanelty = true)
        {
            return 0;
        }

        public virtual int JumpGauage(App.Data.Unit unit, float pVal, float _ActiveParam = 0f, bool bPanelty = true)
        {
            return 0;
        }

        private double _calculateByLevel_X;
        /// <summary>
        /// Multiplies std by val raised to step; the power is converted to BigInteger first. With
        /// val 2 and step 3 the factor is 8, and level 1 (step 0) leaves std unchanged.
        /// </summary>
        protected virtual BigInteger calculateByLevel(BigInteger std, float val, float step)
        {
            _calculateByLevel_X = Math.Pow(val, step);
            return std * (BigInteger)_calculateByLevel_X;
        }
        
        private NewPC _PCLevelUpEvent_unit;
        /// <summary>
        /// Refreshes the helper if the id is the helper's, otherwise the PC on the field with that
        /// id; a character not on the field is ignored.
        /// </summary>
        public virtual void PCLevelUpEvent(int charIdx, int level, int type)
        {
            if (this.helper != null && this.helper.Data.Idx == charIdx)
            {
                this.helper.OnLevelUp();
                this.helper.ResetStats();
            }
            else
            {
                _PCLevelUpEvent_unit = (NewPC)newctrlList.GetPC(charIdx);
                if (null == _PCLevelUpEvent_unit) return;
                _PCLevelUpEvent_unit.OnLevelUp();
                _PCLevelUpEvent_unit.ResetStats();
            }
   
        }

        /// <summary>
        /// Only the helper is refreshed; other characters get no action here.
        /// </summary>
        public void PCGradeUpEvent(int charIdx, object param)
        {
            if (this.helper != null && this.helper.Data.Idx == charIdx)
            {
                this.helper.OnLevelUp();
                this.helper.ResetStats();
            }
            else
            {
          
            }
        }

        /// <summary>
        /// As with grade-ups, only the helper reacts, through OnLevelUp and ResetStats.
        /// </summary>
        public void PCSkillUpEvent(int charIdx, object param)
        {
            if (this.helper != null && this.helper.Data.Idx == charIdx)
            {
                this.helper.OnLevelUp();
                this.helper.ResetStats();
            }
            else
            {
                
            }
        }

        

        /// <summary>
        /// param must be a boxed int holding the weapon to equip; characters not on the field are
        /// ignored.
        /// </summary>
        public void PCWeaponSwapEvent(int charIdx, object param)
        {
            NewPC pc = (NewPC)newctrlList.GetPC(charIdx);
            if (null == pc) return;
            pc.EquipWeapon((int)param);
        }

        public void UserAssetEvnet(ASSET type, BigInteger value)
        {
            
        }

        
        /// <summary>
        /// Reads 0 until the user data has loaded; otherwise the mode's GetRageCount.
        /// </summary>
        public int RageCount
        {
            get
            {
                if (!Global.Data.User.IsLoaded)
                    return 0;
                return GetRageCount();
            }
        }

        protected virtual int GetRageCount()
        {
            return 0;
        }


        /// <summary>
        /// Charges helper skill uses over time and returns the current count. The maximum and the
        /// charge time depend on the mode and on shop buffs. Elapsed time, multiplied by TimeScale,
        /// is added to _Skill.time, and each full charge time adds one use up to the maximum. For
        /// example, with a charge time of 30, 25 stored and 3 elapsed at TimeScale 2, time becomes
        /// 31, one use is added and 1 is kept.
        /// </summary>
        protected virtual int GetHelperSkillCount(GAME_MODE _GameMode, Net.HelperSkillGauge _Skill)
        {
            _GetHelperSkillCount_Now = Global.Utils.Secs();

            // Modes not listed here keep the maximum and charge time from the previous call, which
            // start at -1.
            switch (_GameMode)
            {
                case GAME_MODE.PVP:
                    _GetHelperSkillCount_Max = (int)TableConst.Instance.PvP_Rage_Count;
                    GetHelperSkillCount_coolTime = (int)TableConst.Instance.PvP_Rage_Recover;
                    break;
                case GAME_MODE.RAID:
                    _GetHelperSkillCount_Max = (int)TableConst.Instance.Raid_Rage_Count;
                    GetHelperSkillCount_coolTime = (int)TableConst.Instance.Raid_Rage_Recover;
                    break;
                case GAME_MODE.SCENARIO:
                case GAME_MODE.DUNGEON:
                    { 
                        if (Global.Data.User.CheckShopBuff(SHOP_BUFF.HELER_SKILL_MAX_GAUGE))
                        {
                            _GetHelperSkillCount_Max = (int)TableConst.Instance.HELPER_FULL_GAUGE_COUNT;
                        }
                        else
                        {
                            _GetHelperSkillCount_Max = (int)TableConst.Instance.RAGEMODE_GAUGE_COUNT;
                        }
                        
                        GetHelperSkillCount_coolTime = (int)TableConst.Instance.RAGEMODE_GAUGE_COOLTIME;
                        GetHelperSkillCount_coolTime -= (int)Global.Data.User.ShopBuff[SHOP_BUFF.RAGE_COOL_DOWN];
                    }
                    break;
            }

            switch (_GameMode)
            {
                case GAME_MODE.SCENARIO:
                case GAME_MODE.DUNGEON:
                    // In SCENARIO and DUNGEON, a gap of more than 10 since the last update resets
                    // the count to 1, while the stored time is kept; charging goes on outside
                    // BATTLE in these modes.
                    if (_GetHelperSkillCount_Now - _Skill.last > 10)
                    {
                        _Skill.last = _GetHelperSkillCount_Now;
                        _Skill.count = 1;
                    }
                    break;

                case GAME_MODE.PVP:
                case GAME_MODE.RAID:
                    if (_GetHelperSkillCount_Now - _Skill.last > 10)
                    {
                        _Skill.last = _GetHelperSkillCount_Now;

                        if (_GameMode == GAME_MODE.DUNGEON)
                        {
                            if (_Skill.time < 0)
                                _Skill.time = 0;
                        }
                    }
                    
                    // In PVP and RAID nothing charges while OffPauseTime is set, and outside
                    // BATTLE the clock is moved forward without charging, so paused time is never
                    // counted.
                    if (Global.Info.OffPauseTime > 0)
                        return _Skill.count;

                    if (this.State != STAGE_STATE.BATTLE)
                    {                        
                        _Skill.last = _GetHelperSkillCount_Now;
                        return _Skill.count; // Battle State가 아니라면 증가 안함
                    }
                    break;
            }

            // The maximum is published for other code before the full-rage shortcut, which reports
            // the maximum without storing it.
            GetHelperSkillMaxCount = _GetHelperSkillCount_Max;
            if (Global.Info.FullRageMode)
            {                
                    return _GetHelperSkillCount_Max;
            }



            // No time has passed since the last update, so the count is unchanged.
            if (_GetHelperSkillCount_Now == _Skill.last)
                return _Skill.count;

            // A full gauge does not store time; the clock is simply moved to now.
            if (_Skill.count >= _GetHelperSkillCount_Max)
            {
                _Skill.last = _GetHelperSkillCount_Now;
                return _Skill.count;
            }

            _GetHelperSkillCount_addTime = (_GetHelperSkillCount_Now - (long)_Skill.last) * this.TimeScale;
            // A clock that went backwards only moves the last update forward and adds nothing.
            if (_GetHelperSkillCount_addTime < 0.0)
            {
                _Skill.last = _GetHelperSkillCount_Now;
                return _Skill.count;
            }

            _Skill.time += _GetHelperSkillCount_addTime;
            _Skill.last = _GetHelperSkillCount_Now;

            _GetHelperSkillCount_Value = (float)_Skill.time / ((float)GetHelperSkillCount_coolTime);
            GetHelperSkillCount_addCnt = Mathf.FloorToInt(_GetHelperSkillCount_Value);
            if (GetHelperSkillCount_addCnt < 1)
                return _Skill.count;

            _Skill.count += GetHelperSkillCount_addCnt;
            // Only the time used by the added uses is removed, so the leftover carries to the next
            // charge.
            _Skill.time -= GetHelperSkillCount_addCnt * GetHelperSkillCount_coolTime;
            if (_Skill.time < 0.0)
                _Skill.time = 0.0;

            // At the maximum, the count is capped and any leftover time is dropped.
            if (_Skill.count >= _GetHelperSkillCount_Max)
            {
                _Skill.count = _GetHelperSkillCount_Max;

                _Skill.time = 0.0;
            }

            return _Skill.count;
        }

        public float RageGuage
        {
            get
            {
                if (!Global.Data.User.IsLoaded)
                    return 0f;
                return GetRageGuage();
            }
        }

        /// <summary>
        /// Percentage of the current charge, as stored time over charge time times 100; 15 of 30
        /// gives 50. No stored time gives 0. The charge time is recomputed only for SCENARIO and
        /// DUNGEON, and other modes reuse the last value, which starts at -1.
        /// </summary>
        protected virtual float GetRageGuage(GAME_MODE _GameMode, Net.HelperSkillGauge _Skill)
        {
            if (_Skill.time == 0)
                return 0f;

            switch (_GameMode)
            {
                case GAME_MODE.SCENARIO:
                case GAME_MODE.DUNGEON:
                    GetHelperSkillGuage_coolTime = (int)TableConst.Instance.RAGEMODE_GAUGE_COOLTIME;
                    GetHelperSkillGuage_coolTime -= (int)Global.Data.User.ShopBuff[SHOP_BUFF.RAGE_COOL_DOWN];
                    break;
            }

            return (float)_Skill.time / ((float)GetHelperSkillGuage_coolTime) * 100f;
        }

        /// <summary>
        /// Same percentage for the heal gauge, using the heal charge time and its shop reduction;
        /// it shares the cached charge-time field with the rage gauge.
        /// </summary>
        protected virtual float GetHealGuage(GAME_MODE _GameMode, Net.HelperSkillGauge _Skill)
        {
            if (_Skill.time == 0)
                return 0f;

            switch (_GameMode)
            {
                case GAME_MODE.SCENARIO:
                case GAME_MODE.DUNGEON:
                    GetHelperSkillGuage_coolTime = (int)TableConst.Instance.HEALMODE_GAUGE_COOLTIME;
                    GetHelperSkillGuage_coolTime -= (int)Global.Data.User.ShopBuff[SHOP_BUFF.HEAL_COOL_DOWN];
                    break;
            }

            return (float)_Skill.time / ((float)GetHelperSkillGuage_coolTime) * 100f;
        }

        protected virtual float GetRageGuage()
        {
            return 0f;
        }

        public virtual void UseRageCount(int count = 1)
        {
            
        }

        /// <summary>
        /// Takes count uses only during BATTLE and only when RageCount, as the mode reports it, has
        /// that many.
        /// </summary>
        protected virtual void UseHelperRageSkillCount( Net.HelperSkillGauge _Skill , int count = 1)
        {
            if (RageCount < count || this.State != STAGE_STATE.BATTLE)
                return;

            _Skill.count -= count;
            return;
        }

        /// <summary>
        /// Same rule for heal uses, checked against HealCount.
        /// </summary>
        protected virtual void UseHelperHealSkillCount(Net.HelperSkillGauge _Skill , int count = 1)
        {
            if (HealCount < count || this.State != STAGE_STATE.BATTLE)
                return;

            _Skill.count -= count;
            return;
        }

        /// <summary>
        /// Starts helper rage only in BATTLE, outside the lethal view, with a helper present, not
        /// in its lethal event and with at least one use. The use is taken before the helper
        /// begins.
        /// </summary>
        public virtual void NewBeginRageMode()
        {
            if (RageCount < 1 || this.State != STAGE_STATE.BATTLE || this.IsLethal)
                return;

            if (helper == null)
                return;
            
            if (this.helper != null && this.helper.LethalEvent)
                return;

            UseRageCount(1);
            helper.NewBeginRageMode();
            return;
        }

        public virtual void SetRageCount(int count)
        {
        }

        public int HealCount
        {
            get
            {
                if (!Global.Data.User.IsLoaded)
                    return 0;
                return GetHealCount();
            }
        }

        protected virtual int GetHealCount()
        {
            return 0;
        }

        public float HealGuage
        {
            get
            {
                if (!Global.Data.User.IsLoaded)
                    return 0f;
                return GetHealGuage();
            }
        }

        protected virtual float GetHealGuage()
        {
            return 0f;
        }

        public virtual void UseHealCount(int count = 1)
        {
            
        }

        /// <summary>
        /// Same checks as NewBeginRageMode, using a heal use and the helper's heal mode.
        /// </summary>
        public virtual void NewBeginHealMode()
        {
            if (HealCount < 1 || this.State != STAGE_STATE.BATTLE || this.IsLethal)
                return;

            if (helper == null)
                return;

            if (this.helper != null && this.helper.LethalEvent)
                return;

            UseHealCount(1);
            helper.NewBeginHealMode();
            return;
        }

        public virtual void SetHealCount(int count)
        {
        }

        /// <summary>
        /// After a jump: music goes back to full volume if background music is on. The helper's
        /// viewer is moved under the character pool, set idle and placed at x -20 with its y and z
        /// kept. The user's current stage is recorded and force-loaded. Exceptions are logged.
        /// </summary>
        protected virtual void OnJumpEnd()
        {
            try
            {
                if (Global.Data.User.Option.BackMusic > 0)
                    this.Audio.volume = 1f;

                if (null != helper)
                {
                    this.Helper.Viewer.transform.SetParent(GameManager.Inst.GoCharPool.transform);
                    this.Helper.SetAni(UNIT_ANI.IDLE);
                    Vector3 helperPos = this.Helper.Viewer.transform.position;
                    this.Helper.Viewer.transform.position = new Vector3(-20f, helperPos.y, helperPos.z);
                }

                this.LastStageNo = Global.Data.User.Stage;
                this.LoadForce(Global.Data.User.Stage);
            }
            catch (Exception e)
            {
                AppLogger.OnException(e, false);
            }
        }

        /// <summary>
        /// 유닛 쓰러졌을때 
        /// </summary>
        protected virtual void OnUnitDead(NewGameUnit unit)
        {

        }

        // 전투 종료시 처리
        protected virtual void OnBattleEnd(bool pcWin)
        { 
            // Applies the battle result: a loss sets FAIL; a win raises ClearEvent through OnClear
            // and resets the helper's random dialogue. Either way, active effects are cleared and
            // leftover objects under the local scene root are swept. Exceptions are logged.
            try
            {
                if (!pcWin)
                {
                    State = STAGE_STATE.FAIL;
                }
                else
                {
                    OnClear(this.stageNo);

                    if (isRandomDialogue && helper != null)
                        helper.ResetDialogue();
                }

                EFXAttachment.ClearActiveList();
                
                ArrageGameObject(Global.Manager.Scene.GoLocal);
            }
            catch (Exception e)
            {
                AppLogger.OnException(e, false);
            }
        }


        /// <summary>
        /// Scene에 남겨진 아무 할일이 없는 Object 제거
        /// </summary>        
        protected void ArrageGameObject(GameObject parent)
        {
            try
            {
                // With no parent, nothing is swept.
                if (null == parent)
                    return;

                // Every child without an EFXAttachment is logged and handed to Resource.Release,
                // and destroyed when Release returns false. Each child has its own try, so one
                // failure does not stop the sweep.
                foreach (Transform child in parent.transform)
                {
                    try
                    {
                        var obj = child.gameObject;

                        if (obj.GetComponent<EFXAttachment>() != null)
                            continue;
                        
                        DebugX.LogWarning("ArrageGameObject. ForceRelease. Name:" + obj.name);
                        if (!Global.Manager.Resource.Release(obj))
                            MonoBehaviour.Destroy(obj);
                    }
                    catch (Exception e)
                    {
                        AppLogger.OnException(e, false);
                    }
                }
            }
            catch (Exception e)
            {            
                AppLogger.OnException(e, false);
            }
        }
               
        /// <summary>
        /// Reward row for stage no. A row whose Reborn equals the user's rebirth count wins, and
        /// later matches replace earlier ones; otherwise the first row with Reborn -1 is used, else
        /// null. With rows Reborn [-1, 0, 2], a count of 2 picks the third row and a count of 1
        /// picks the first.
        /// </summary>
        protected Table.Sheet.StageReward.Item GetReward(int no)
        {

            if (!Table.Manager.Inst.GenData.StageReward.ContainsKey(no))
                return null;
            List<Table.Sheet.StageReward.Item> items = Table.Manager.Inst.GenData.StageReward[no];
            int defItem = -1;
            for (int i = 0; i < items.Count; ++i)
            {
                if (items[i].Reborn == -1 && defItem == -1)
                    defItem = i;
                if (items[i].Reborn == Global.Data.User.Reborn.count)
                    defItem = i;
            }                        
            if (defItem < 0)    
                return null;
            return items[defItem];
        }

        protected AudioSource audio;

        public AudioSource Audio { get { return this.audio; } set { this.audio = value; } }
        protected bool bPause = false;
        protected float startTime = 0f;

        public bool IsPause { get { return this.bPause; } }

        /// <summary>
        /// Sets the pause flag and stops every controller by giving it scale 0, while timeScale
        /// keeps its value. Units of the mode that Global.Manager.Battle.Now points at are paused
        /// and the UI sleep mode ends.
        /// </summary>
        public void Pause()
        {
            bPause = true;
         
            for (int i = 0; i < this.newctrlList.Count; i++)
            {
                BaseCtrl ctrl = this.newctrlList[i];
                ctrl.SetTimeScale(0f);
            }
            GameMode gameMode = Global.Manager.Battle.Now;
            for (int i = 0; i < gameMode.newctrlList.Units.Count; ++i)
            {
                NewGameUnit ctrl = gameMode.newctrlList.Units[i];
                ctrl.Pause();
            }
            Global.Manager.UI.Panel.EndSleepMode();
        }

        /// <summary>
        /// Does nothing during a duty-progress tutorial scene. Otherwise it clears the pause flag,
        /// gives every controller the stored timeScale again and resumes the units of the active
        /// mode and the helper.
        /// </summary>
        public void Resume()
        {
            if (Global.Manager.UI.Panel.IsDutyProgressTutorialScene() == true)
            {
                return;
            }

            bPause = false;

            for (int i = 0; i < this.newctrlList.Count; i++) 
            {
                BaseCtrl ctrl = this.newctrlList[i];
                ctrl.SetTimeScale(this.timeScale);
            }
            GameMode gameMode = Global.Manager.Battle.Now;
            for (int i = 0; i < gameMode.newctrlList.Units.Count; ++i)
            {
                NewGameUnit ctrl = gameMode.newctrlList.Units[i];
                ctrl.Resume();
            }
            if(null != helper)
            {
                helper.Resume();
            }
        }

        /// <summary>
        /// Timed dialogue lines and the index of the next one; BeginDialogue reads both.
        /// </summary>
        protected Table.Ganerate.DialogueList pDialogueList = null;
        protected int dialgueIdx = 0;
        protected IEnumerator pDialogue;

        public IEnumerator Dialogue { get { return this.pDialogue; } }

        public bool IsDialoguePlay { get; set; }

        protected bool isRandomDialogue = false;

        /// <summary>
        /// A new stage restarts the dialogue clock and drops any loaded dialogue list.
        /// </summary>
        protected virtual void CheckLoadStage()
        {
            startTime = 0f;
            pDialogueList = null;
            
        }

        /// <summary>
        /// Plays the dialogue list one frame at a time. The clock grows by the last Next deltaTime
        /// times TimeScale, and at most one due line fires per frame; at 0.04 per frame, a line
        /// timed at 1.0 fires after about 25 frames. A line goes to the PC with that id, or to the
        /// helper, and is logged when neither is found.
        /// </summary>
        protected IEnumerator BeginDialogue()
        {
            bool isPause = false;
            while (null != pDialogueList && dialgueIdx < pDialogueList.Count)
            {
                // A random dialogue stops when the battle ends and keeps isRandomDialogue and
                // pDialogue set, because isPause skips the reset below.
                if (bEnd && isRandomDialogue)
                {
                    isPause = true;
                    break;
                }

                startTime += deltaTime * TimeScale;

                yield return null;

                if (null == pDialogueList)
                {
                    break;
                }

                if (startTime < pDialogueList[dialgueIdx].Time)
                    continue;

                Table.Sheet.Dialogue.Item item = pDialogueList[dialgueIdx];

                if (item.CharacterID > 0)
                {
                    NewGameUnit unit = (NewGameUnit)newctrlList.GetPC(item.CharacterID);
                    if (unit == null)
                    {
                        if (helper != null && helper.Data.Idx == item.CharacterID)
                        {
                            unit = helper;
                        }
                    }

                    if (unit != null)
                    {
                        unit.ShowDialogue(item.Dialogue);
                    }
                    else
                    {
                        DebugX.LogWarning(string.Format("Dialogue. Idx:{0}. unit({1}) is null", item.idx, item.CharacterID));
                    }
                }

                dialgueIdx++;

            }

            // Only a list that ran out, or was dropped, clears the random flag and the coroutine
            // reference.
            if (!isPause)
            {
                isRandomDialogue = false;
                pDialogue = null;
            }

            yield break;
        }

        /// <summary>
        /// Returns the next entry of feverPosList. The index wraps to -1 after the last entry, so
        /// the entry after -3 is 2.
        /// </summary>
        public float GetNextFeverPos()
        {
            if (feverPos >= feverPosList.Count - 1)
                feverPos = -1;
            return feverPosList[++feverPos];
        }

        /// <summary>
        /// Passes the request on to the helper; without a helper nothing happens.
        /// </summary>
        public void HelperFeverAddTime()
        {
            if (helper != null)
                helper.FeverAddTime();
        }

        #region Cashe

            /// <summary>
            /// Working fields for the attack and defence caches, reused between calls.
            /// </summary>
            private UnitAtkItem _CheckUnitAtk_Item;
            private UnitAtkItem _CheckUnitAtk_UnitAtkItem;

            private UnitDefItem _CheckUnitDef_Item;
            private UnitDefItem _CheckUnitDef_UnitDefItem;

            //NewFindUnit
            private App.Unit.NewGameUnit _NewFindUnit_Var;
            /// <summary>
            /// Working fields of NewFindUnit; they are reset at the start of every call.
            /// </summary>
            private App.Unit.NewGameUnit _NewFindUnit_targetUnit = null;
            private App.Unit.NewGameUnit _NewFindUnit_subtargetUnit = null;
            private App.Unit.NewGameUnit _NewFindUnit_helpertargetUnit = null;
            private float _NewFindUnit_minDist = float.MaxValue;
            private float _NewFindUnit_subminDist = float.MaxValue;
            private float _NewFindUnit_helperminDist = float.MaxValue;
            private float _NewFindUnit_Dist = 0;

            /// <summary>
            /// Working fields of the skill-count and gauge calculations. The maximum and charge
            /// times keep their last values between calls and start at -1.
            /// </summary>
            private int _GetHelperSkillCount_Max = -1;
            private long _GetHelperSkillCount_Now;
            private int GetHelperSkillCount_coolTime = -1;
            private int GetHelperSkillCount_addCnt;
            private float _GetHelperSkillCount_Value;
            private double _GetHelperSkillCount_addTime;
            /// <summary>
            /// Maximum use count from the last GetHelperSkillCount call that got past the early
            /// returns.
            /// </summary>
            public int GetHelperSkillMaxCount;
            private int GetHelperSkillGuage_coolTime = -1;
            

        #endregion
    }
}
