/*
 * Base controller for one battle unit: it builds or reuses the unit's scene objects, runs a
 * per-frame state machine that finds, chases and attacks targets, and resolves hits, buffs, stuns,
 * rage and lethal sequences. Init builds the objects and starts _InitCorutine, which wires the
 * Animator, LDPawn, NavMeshUnit and HP bar over several frames and sets bInitObjectData last.
 * Until then GetNext, FindTarget and the hit routines skip the unit. GetNext moves _state through
 * IDLE, WAITMOVE, MOVE, ATTACK or DASH, and DEAD, while SetAni and bAnimLock decide which
 * animation changes are accepted. Pawn animation events reach HitProcess, ShootProcess and
 * ParticleCollision, which price damage in GetDamage and apply it through SetDamage; Free parks
 * the objects in pools for reuse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.BigInt;
using App.Data;
using App.Game;
using App.Net;
using Core.Utils;
using Core.Vfx;
using Table.Ganerate;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace App.Unit
{
    /// <summary>
    /// Sorting by CompareTo orders units by world X through Position. Each subclass supplies
    /// CritValue, the crit roll that both damage paths compare against the crit chance.
    /// </summary>
    public abstract class NewGameUnit : BaseCtrl, IComparable<NewGameUnit>
    {
        protected bool ignoreCamFocus;
        /// <summary>
        /// Readiness gate. Init sets it false and _InItThird sets it true at the end of the init
        /// coroutine. GetNext, FindTarget, the range hits and ParticleCollision ignore the unit
        /// while it is false, and Free clears it again.
        /// </summary>
        public bool bInitObjectData = false;
        private static int __idx = 0;
        private int __ID;
        /// <summary>
        /// Handle of the init coroutine that Init starts on GameManager.Inst, so StopInit can stop
        /// that coroutine if the unit is freed before setup finishes.
        /// </summary>
        public Coroutine ___InitCorutine;
        public DebugCharacter _DebugCharacter;
        public DebugCharacter _DebugGoUnitCharacter;
        /// <summary>
        /// Controllers loaded in Init from the two paths below. _InitCorutine assigns one of them
        /// only when the Animator has no controller yet: the Fever one when IsFever, otherwise the
        /// default.
        /// </summary>
        private UnityEngine.RuntimeAnimatorController ___InitCorutine_Fever;
        private UnityEngine.RuntimeAnimatorController ___InitCorutine_LdDefault;

        string _InitCorutine_Fever = "NewNPC/Fever Controller";
        string _InitCorutine_LdDefault = "NewNPC/LDDefaultController";

        /// <summary>
        /// Game mode that owns this unit. It supplies stage state, target search, unit lists and
        /// all stat formulas (HIT, ATK, DEF, CRIT, MaxHP and so on).
        /// </summary>
        protected GameMode manager;

        //SUMMON
        protected bool isSummon = false;
        protected App.Data.Unit unit;
        protected HpBar hpBar;

        /// <summary>
        /// Raw unit state written by SetState. Read it through State, which reports DEAD whenever
        /// goUnit is null.
        /// </summary>
        protected App.Enum.UNIT_STATE _state;
        protected bool isClearStage = false;


        /// 
        /// 타겟팅
        /// 
        protected NewGameUnit target;

        // 전체공격 주먹 효과 체크
        private bool bMulitpleTarget = false;
        /// <summary>
        /// Damage queued against this unit through SetMulitpleTarget. It is compared with NowHP to
        /// set bMulitpleTarget, and ResetMultipleTarget clears it.
        /// </summary>
        private BigInteger fMulitpleTargetDamage = 0f;

        protected int targetFailCnt = 0;
        /// <summary>
        /// Set by CheckAttack when it moves the unit into ATTACK. AttackToTarget then returns early
        /// while a SKILL or SKILL_CAST animation plays, so a running attack is not restarted every
        /// tick.
        /// </summary>
        protected bool bCheckAttackFlag = false;
        private bool _AttackToTarget_isLethal = false;
        /// <summary>
        /// Set by FindTarget when a target is acquired and by AggroSkill. WaitMove consumes it:
        /// once the pawn is actually running it releases the nav agent, clears the flag and
        /// switches to MOVE.
        /// </summary>
        public bool bChangeTargetFlag = false;
        float _CheckAttackdist = 0f;

        protected float lastFindTime = -1f;

        // id 값은 바뀔수있음.
        private int _nCrystal = 10001;
        /// <summary>
        /// These indices are compared with Data.Idx by IsCrystal, IsFever and IsShamanSummon, which
        /// makes the checks depend on the unit's table index rather than its group.
        /// </summary>
        private int _nFever = 10002;
        private int _nShaman = 10061;

        /// <summary>
        /// Ratio of the nav agent's actual velocity to its nominal speed, computed each
        /// MoveToTarget tick and used to scale the run animation.
        /// </summary>
        private float _MoveToTarget_Speed = 0f;

        // DASH
        private bool bCheckDashFlag = false;
        float _CheckDashdist = 0f;

        /// <summary>
        /// Last known position. Position refreshes it from goViewer and falls back to it when
        /// goViewer is gone. The spawn methods also write it directly.
        /// </summary>
        protected Vector3 _position;
        /// <summary>
        /// Returns the viewer's live world position and caches it in _position. If goViewer is null
        /// it logs a warning and returns the cached value. Any exception is logged and the cached
        /// value is returned too, so callers such as CompareTo and ApplySkillDamage always get a
        /// vector.
        /// </summary>
        public Vector3 Position
        {
            get
            {
                try
                {
                    if (goViewer == null)
                    {
                        DebugX.LogWarning(string.Format("__null_object. idx:{0}, uuid:{1}", unit.Idx, unit.UUID));
                        return _position;
                    }

                    _position = goViewer.transform.position;
                    return goViewer.transform.position;
                }
                catch (Exception ex)
                {
                    AppLogger.OnException(ex);
                }
                return _position;
            }
        }

        public bool IgnoreCamFocus { get { return ignoreCamFocus; } }
        public bool IsCamFocus { get; set; }

        public bool IsSummon { get { return isSummon; } }
        public App.Data.Unit Data { get { return unit; } }
        public HpBar HpBar { get { return hpBar; } } 
        /// <summary>
        /// Root object created by _InitGameObject. goUnit is the instantiated character prefab
        /// parented under it. Hiding or pooling the viewer hides or pools the whole unit.
        /// </summary>
        public GameObject goViewer;
    
        public GameObject goUnit;

        protected GameObject goHp;

        // Hit 연출

        protected MeshRenderer meshRenderer;
        protected MaterialPropertyBlock mpBlock;

        protected IEnumerator pFlashRoutine;

        // Nav Mesh
        public NavMeshUnit comNavMeshUnit = null;

        // Animation
        public LDPawn pawn;
         
        Transform _Newtrn;
        GameObject _NewOrg;
        /// <summary>
        /// Speed multiplier for this unit's animation. _ClearData initialises it from the current
        /// game speed, RefreshSpeed overwrites it, and states such as IDLE and ATTACK re-apply it
        /// to the pawn each tick.
        /// </summary>
        public float fCurrentTimeScale = 1.0f;
        public Animator ComAnimator = null;

        protected int costumeIdx = 0;
        protected Dictionary<string, float> aniPlayTime = new Dictionary<string, float>();
        /// <summary>
        /// Last animation accepted by SetAni. It stays unchanged when SetAni returns early because
        /// of bAnimLock, a missing pawn or a Fever unit, so it can differ from what was requested.
        /// </summary>
        public App.Enum.UNIT_ANI aniNow = App.Enum.UNIT_ANI.IDLE;
        protected string aniName;
        protected bool ignoreKeyEvent;
        /// <summary>
        /// True while this unit owns a lethal sequence. StartLethal sets it. EndLethal, the
        /// no-skill branch of AttackToTarget and ContinuanceEndLethal clear it, and while it is
        /// true StartLethal refuses to begin another sequence.
        /// </summary>
        public bool LethalEvent = false;

        protected bool LastLookAt = false;
     
         
        public Coroutine __HelperSpawnCoroutine;
        public Coroutine __SpawnAnimCorutineCoroutine;

        protected App.Manager.IntRandom critRandom;
        /// <summary>
        /// ID of the skill chosen last time. NextSkill removes that skill's applied buffs before
        /// recording the new one, so skill-bound buffs last only until the next skill starts.
        /// </summary>
        protected int lastSkillIdx = 0;

        /// <summary>
        /// Enumerator from GetNextSkill that cycles through the unit's usable skills. pSkill holds
        /// the value it yielded last, or the rage or fever skill when those paths override it.
        /// </summary>
        protected IEnumerator iSkill = null;
        protected App.Data.Unit.CActive pSkill = null;
         
        /// <summary>
        /// Timer callbacks built once in the constructor, so the same delegate objects can be
        /// handed to timers.AddTimer, for example applyDeadEvt in Dead.
        /// </summary>
        protected WaitTimer.TimeOutDelegate applySkillEvt;
        protected WaitTimer.TimeOutDelegate applyDelayEvt;
        protected WaitTimer.TimeOutDelegate applyDeadEvt;
        protected WaitTimer.TimeOutDelegate applyDamagedEvt;

        protected bool bResetStats = false;

        // Damaged
        protected float damagedTime = 0.0f;
        public int CostumeIdx { get { return costumeIdx; } }

        // Dialogue
        protected IEnumerator pDialogue = null;
        protected float dialogueTime;
        protected GameObject dialogue = null;

        // Fever 연출
        protected IEnumerator pFever = null;

        // Jump 연출
        protected IEnumerator pJump = null;

        // others
        protected bool deadBySkill = false;

        // Dash
        Vector3 _CheckDashTargetPos = Vector3.zero;
        Vector3 _CheckDashMyPos = Vector3.zero;
        Vector3 _CheckAttackTargetPos = Vector3.zero;
        Vector3 _CheckAttackMyPos = Vector3.zero;
        /// <summary>
        /// Character data cached by MaxHP for helper units, read once from the user's inventory and
        /// reused on later recomputations.
        /// </summary>
        App.Data.Unit __Helperunit = null;

        protected WaitTimer.TimeOutDelegate applyStatsEvt;
        protected WaitTimer waitEvt;

        public Renderer[] LethalRenderers = new Renderer[0];
        protected App.Net.Stats stats = new App.Net.Stats();
        public BigInteger _TestDamage = 0;

        /// <summary>
        /// Returns a roll that both damage paths divide by 100 and compare with the crit chance.
        /// For example, 35 becomes 0.35 and crits when the chance is 0.35 or more.
        /// </summary>
        public abstract int CritValue();

        /// <summary>
        /// Enters rage mode. The duration is the table's RAGEMODE_DURATION plus the shop
        /// RAGE_TIME_UP buff, and a helper skill, if given, buffs the party for that long.
        /// bRageMode is set before all timers are cancelled and NextSkill runs, so NextSkill picks
        /// the unit's RageSkill for non-summons. OnDamaged ignores hits while rage is on. The
        /// method always returns true.
        /// </summary>
        public bool BeginRageMode(Data.Unit.CActive _HelperSkill)
        {
            rageTime = Core.Utils.Singleton<TableConst>.Instance.RAGEMODE_DURATION;
            rageTime += (float)Global.Data.User.ShopBuff[Enum.SHOP_BUFF.RAGE_TIME_UP];
            if (_HelperSkill != null)
            {
                SetHelperSkill(_HelperSkill, rageTime);
            }

            bRageMode = true;
            NGUITools.PlaySound(Global.Manager.Resource.LoadAudioClip(20018));

            this.timers.CancelAllTimer(false);

            NextSkill();

            return true;
        }

        /// <summary>
        /// Called every GetNext tick. It lowers rageTime by deltaTime times TimeScale. For example,
        /// 0.3 left at deltaTime 0.1 and scale 2 leaves 0.1, and the next tick ends rage. On
        /// expiry, helper skills whose SeqNo is BOSS_SKILL_1 are first collected and then removed,
        /// because removing from a list inside its own foreach throws.
        /// </summary>
        protected void CheckEndRageMode()
        {
            if (bRageMode == false)
            {
                return;
            }

            rageTime -= deltaTime * TimeScale;
            if (rageTime > 0)
            {
                return;
            }

            rageTime = 0;
            bRageMode = false;

            List<App.Data.Unit.CActive> lst = new List<Data.Unit.CActive>();
            foreach (var helperSkill in _listHelperSkill)
            {
                if (helperSkill.Desc.SeqNo == (int)Enum.SKILL_HELPER.BOSS_SKILL_1)
                {
                    lst.Add(helperSkill);
                }
            }

            foreach (var item in lst)
            {
                _listHelperSkill.Remove(item);
            }
            lst.Clear();
        }

        /// <summary>
        /// Ends rage at once, without waiting for rageTime to run out, and strips the same
        /// BOSS_SKILL_1 helper skills as CheckEndRageMode. Does nothing when rage is not active.
        /// </summary>
        public void FreeRageMode()
        {
            if (bRageMode == false)
            {
                return;
            }

            rageTime = 0;
            bRageMode = false;
            List<App.Data.Unit.CActive> lst = new List<Data.Unit.CActive>();
            foreach (var helperSkill in _listHelperSkill)
            {
                if (helperSkill.Desc.SeqNo == (int)Enum.SKILL_HELPER.BOSS_SKILL_1)
                {
                    lst.Add(helperSkill);
                }
            }

            foreach (var item in lst)
            {
                _listHelperSkill.Remove(item);
            }
            lst.Clear();
        }
         
        /// <summary>
        /// Animation lock. While it is true, SetAni ignores every request except DIE, RUN, SPAWN,
        /// DAMAGED and STUN, which clear it first, and FindTarget does not run. DAMAGED, SKILL,
        /// SKILL_CAST, STUN and SPAWN set it, and OnAnimFinished_SetDefault releases it.
        /// </summary>
        public bool bAnimLock = false;
        /// <summary>
        /// Override clip indices picked by ChangeAnimationClip. The idle and die indices are passed
        /// to GetOverrideClipLength so returned durations match the clip that will actually play.
        /// </summary>
        private int idleAnimClipIndex = 0;
        private int attackAnimClipIndex = 0;
        private int dieAnimClipIndex = 0;
        private int runAnimClipIndex = 0;
        /// <summary>
        /// Target captured when a player attack starts. OnAnimFinished_PlayerAttack continues the
        /// combo only while Target is still this same unit.
        /// </summary>
        private NewGameUnit prevTarget = null;
        /// <summary>
        /// Player combo step: 0 is the first attack, 1 is Attack2, 2 is Attack3, and then it wraps
        /// back to 0.
        /// </summary>
        private int atkState = 0;

        /// <summary>
        /// Marks the unit as a GAME_UNIT and builds the four timer delegates.
        /// </summary>
        public NewGameUnit(): base()
        {
            eGENERIC = App.Enum.UNIT_GENERIC.GAME_UNIT;
            applySkillEvt = new WaitTimer.TimeOutDelegate(ApplySkillEvent);
            applyDelayEvt = new WaitTimer.TimeOutDelegate(ApplyDelayEvent);
            applyDeadEvt = new WaitTimer.TimeOutDelegate(ApplyDeadEvent);
            applyDamagedEvt = new WaitTimer.TimeOutDelegate(ApplyDamagedEvent);
            isSummon = false;
        }
        ////////////////////////////////////////////////////////////////
        protected override void OnTimeScale()
        {
        }

        public override void CleanUp()
        {
            RemoveBuff();    
        }

        // 무기 아이콘
        public virtual Sprite GetWeaponSprite()
        {
            return null;
        }

        // 유닛 정렬 처리
        public int CompareTo(NewGameUnit obj)
        {
            float selfPosX = this.Position.x;
            float otherPosX = obj.Position.x;

            if (selfPosX > otherPosX)
            {
                return 1;
            }
            else if (selfPosX < otherPosX)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Prepares a pooled or new unit for a fresh life. It resets flags, loads the two animator
        /// controllers and sets HP to MaxHP. Free leaves maxHp at 0, so MaxHP is recomputed here.
        /// _InitGameObject runs before the coroutine starts because every coroutine step reads
        /// goUnit.
        /// </summary>
        public virtual void Init(App.Data.Unit unit, GameMode manager)
        {
            this.manager = manager;
            this.unit = unit;
            target = null;
            bInitObjectData = false;
            ignoreCamFocus = false;
            IsCamFocus = false;
            bCheckAttackFlag = false;
            isTerminated = false; 
            deadTTL = _DEADTTL;
            _state = App.Enum.UNIT_STATE.IDLE;
            aniNow = App.Enum.UNIT_ANI.IDLE;
            bRageMode = false;
            bAnimLock = false;

            ___InitCorutine_Fever = Resources.Load(_InitCorutine_Fever) as RuntimeAnimatorController;
            ___InitCorutine_LdDefault = Resources.Load(_InitCorutine_LdDefault) as RuntimeAnimatorController;

            nowHp = this.MaxHP;
            
            //
            // 보스몬스터
            //
            if (unit.isBoss == true && Global.Data.User.Stage % 500 == 0)
            {
                Global.GLog_BossHP(Global.Data.User.Stage, nowHp,
                    unit.Desc.HP, unit.Desc.HP_inc);
            }
            
            _InitGameObject();
            ___InitCorutine = GameManager.Inst.StartCoroutine(_InitCorutine());
        }

        public void StopInit()
        {
            if (___InitCorutine != null)
                GameManager.Inst.StopCoroutine(___InitCorutine);
            ___InitCorutine = null;
        }

        /// <summary>
        /// Spreads setup over several frames. It finds or adds the Animator, chooses a controller,
        /// binds the pawn, finds or adds the NavMeshUnit, configures it, sets scale, character data
        /// and HP bar, then rolls animation clips and finishes with _InitSecond and _InItThird.
        /// Every step checks for null because goUnit or components may be missing, and only
        /// _InItThird marks the unit ready.
        /// </summary>
        public IEnumerator _InitCorutine()
        {
            yield return null;
            // An existing Animator on the prefab is reused. One is added only when the prefab has
            // none.
            if (ComAnimator == null && goUnit != null)
            {
                ComAnimator = goUnit.GetComponent<Animator>();
                if (ComAnimator == null)
                {
                    ComAnimator = goUnit.AddComponent<Animator>();
                }
            }

            yield return null;
            if (ComAnimator != null)
            {
                // An empty Animator gets the Fever or default controller. A controller that is
                // already set is only rebound, which resets the Animator state on a reused object.
                if (ComAnimator.runtimeAnimatorController == null)
                {

                    if (IsFever() == true)
                    {
                        ComAnimator.runtimeAnimatorController = ___InitCorutine_Fever;
                    }
                    else
                    {
                        ComAnimator.runtimeAnimatorController = ___InitCorutine_LdDefault;
                    }
                }
                else
                {
                    ComAnimator.Rebind();
                }
            }


            // _SetPawn needs ComAnimator from the steps above, because it hands that Animator and
            // its avatar to the pawn.
            _SetPawn();
            yield return null;
            yield return null;
            // The NavMeshUnit is first looked up and only added a frame later if still missing, so
            // a component already on the prefab is reused.
            if (goUnit != null && comNavMeshUnit == null)
            {
                comNavMeshUnit = goUnit.GetComponent<NavMeshUnit>();
            }

            yield return null;
            if (goUnit != null && comNavMeshUnit == null)
            {
                comNavMeshUnit = goUnit.AddComponent<NavMeshUnit>();
            }
            yield return null;
            if (comNavMeshUnit != null && comNavMeshUnit.navMeshAgent)
            {
                comNavMeshUnit.enabled = true;
            }

            yield return null;
            if (comNavMeshUnit != null && comNavMeshUnit.navMeshAgent)
            {
                comNavMeshUnit.navMeshAgent.baseOffset = -0.08F;
            }

            yield return null;
            if (comNavMeshUnit != null)
            {
                comNavMeshUnit.SetPath();
            }

            yield return null;
            // PC units keep their prefab scale. Every other unit is scaled by AniScale and moved
            // to the local origin.
            if (this.Data.GENERIC != Enum.UNIT_GENERIC.PC_UNIT)
            {
                _SetObjectScale();
            }

            // SetCharInfo runs only after the NavMeshUnit exists, because it pushes its computed
            // values into comNavMeshUnit.
            SetCharInfo();

            // Outside the DungeonJoin scene, nav data is applied. The agent and the viewer are
            // then kept off until _InItThird, so the unit is not simulated or visible half-built.
            if (goViewer != null)
            {
                string activeSceneName=SceneManager.GetActiveScene().name;
                if (activeSceneName != "DungeonJoin")
                {
                    comNavMeshUnit.ApplyNavData();
                }

                comNavMeshUnit.SetEnable(false);
                goViewer.SetActive(false);
            }

            SetHP();

            yield return null;

            // Crit randomiser for this unit's index. _ClearData fetches it again, so both paths
            // end with the same source.
            critRandom = Global.Manager.Random.GetCritical(unit.Idx);

            // Clip selection, per-life reset and the subclass hook run in this order, and
            // _InItThird comes last because it is what sets bInitObjectData.
            _ChangeAnimClip(); yield return null;
            _ClearData();
            _InitSecond();
            yield return null;
            _InItThird();
        }

        /// <summary>
        /// Tears a unit down for pooling: it ends any lethal sequence, drops buffs, cancels timers,
        /// clears dialogue and parks the game object. maxHp is zeroed so the next Init recomputes
        /// it. Failures are logged rather than thrown.
        /// </summary>
        public override void Free()
        {
            try
            {
                EndLethal();
                RemoveBuff();

                targetFailCnt = 0;

                if (timers != null)
                {
                    timers.CancelAllTimer(false);
                }

                ResetDialogue();

                FreeGameObject();

                bInitObjectData = false;
                maxHp = 0;
            }
            catch (Exception e)
            {
                AppLogger.OnException(e);
            }
        }

        /// <summary>
        /// Ends every active effect that carries an EFXAttachment. Each effect is handled in its
        /// own try, so one failure does not stop the rest. The effect list is cleared even if
        /// something throws.
        /// </summary>
        public virtual void OnGameEnd()
        {
            try
            {
                for (int i = 0; i < effects.Count; ++i)
                {
                    try
                    {
                        var effect = effects[i];
                        if (effect == null || !effect.gameObject.activeSelf)
                        {
                            continue;
                        }

                        var attach = effect.GetComponent<EFXAttachment>();
                        if (attach == null)
                        {
                            continue;
                        }

                        attach.OnDestroyObject();
                    }
                    catch (Exception e)
                    {
                        DebugX.LogException(e);
                    }
                }
                RemoveBuff();
            }
            catch (Exception e)
            {
                DebugX.LogException(e);
            }
            effects.Clear();
        }

        /// <summary>
        /// A unit whose goUnit is gone reports DEAD, so targeting and hit code treat removed units
        /// as dead without extra checks.
        /// </summary>
        public App.Enum.UNIT_STATE State
        {
            get
            {
                if (this.goUnit == null)
                {
                    return App.Enum.UNIT_STATE.DEAD;
                }
                return _state;
            }
        }

        public void SetState(App.Enum.UNIT_STATE value)
        {
            _state = value;
        }

        /// <summary>
        /// Per-frame driver of the unit. It skips work while paused, not ready or hidden, advances
        /// rage, dialogue, fever and buff timers, and stops short while stunned or in a damage
        /// reaction. Only then does it dispatch on _state. Exceptions from a tick are rethrown,
        /// which ends the enumerator.
        /// </summary>
        protected override IEnumerator GetNext()
        {
            while (true)
            {
                yield return null;

                if (manager.IsPause)
                {
                    continue;
                }

                // While moving, each tick adds a short wait scaled by GetReversCurrentSpeed, so
                // moving units re-evaluate less often than others.
                if (_state == App.Enum.UNIT_STATE.MOVE)
                {
                    yield return new WaitForSeconds(0.1f * Global.Manager.UI.Data.GameSpeed.GetReversCurrentSpeed());
                }

                // A stage in JUMP forces every unit into JUMP on each tick, overriding whatever
                // state it had.
                if (manager.State == Enum.STAGE_STATE.JUMP)
                {
                    SetState(App.Enum.UNIT_STATE.JUMP);
                }

                if (bInitObjectData == false)
                {
                    continue;
                }

                if (goViewer.activeInHierarchy == false)
                {
                    continue;
                }

                try
                {
                    CheckEndRageMode();

                    //대화 상태
                    if (pDialogue != null)
                    {
                        if (pDialogue.MoveNext() == false)
                        {
                            pDialogue = null;
                        }
                    }

                    //
                    //피버타임 연출
                    //
                    if (manager.State == Enum.STAGE_STATE.FEVER)
                    {
                        if (State != App.Enum.UNIT_STATE.DEAD)
                        {
                            if (pFever == null)
                            {
                                pFever = BeginFever();
                            }

                            if (pFever.MoveNext())
                            {
                                continue;
                            }
                        }
                        pFever = null;
                    }
                    else
                    {
                        if (pFever != null)
                        {
                            if (pFever.MoveNext() == false)
                            {
                                pFever = null;
                            }
                        }
                    }

                    CheckAppliedBuff();

                    // Stun and damage reactions freeze the state machine. SetStun and
                    // DamagedMotion count these timers down and restore the state themselves.
                    if (stunTime > 0.0f || damagedTime > 0.0f)
                    {
                        continue;
                    }
                    // A negative NowHP forces DEAD. The damage paths also clamp HP and set DEAD,
                    // so this catches HP changed by other means.
                    if (NowHP < 0)
                    {
                        if (_state != App.Enum.UNIT_STATE.DEAD)
                        {
                            SetState(App.Enum.UNIT_STATE.DEAD);
                        }
                    }

                    switch (_state)
                    {
                        case App.Enum.UNIT_STATE.IDLE:
                            {
                                pawn.SetAnimationSpeed(fCurrentTimeScale);
                              
                                // An NPC whose unit object still sits at the world origin does not
                                // search for targets on this tick.
                                if (this.Data.GENERIC == App.Enum.UNIT_GENERIC.NPC_UNIT)
                                {
                                    if (GoUnit.transform.position == Vector3.zero)
                                    {
                                        break;
                                    }
                                }
                                
                                FindTarget();
                                
                            }
                            break;
                        case App.Enum.UNIT_STATE.WAITMOVE:
                            {
                                WaitMove();
                            }
                            break;
                        case App.Enum.UNIT_STATE.MOVE:
                            {
                                MoveToTarget();
                            }
                            break;
                        // After AttackToTarget, if the unit is back in RUN or IDLE animation and
                        // CheckAttack finds the target out of range, it returns to IDLE so
                        // FindTarget can chase again.
                        case App.Enum.UNIT_STATE.ATTACK:
                            {
                                pawn.SetAnimationSpeed(fCurrentTimeScale);
                                AttackToTarget();
                                if (aniNow == App.Enum.UNIT_ANI.RUN || aniNow == App.Enum.UNIT_ANI.IDLE)
                                {
                                    if (false == CheckAttack())
                                    {
                                        SetState(App.Enum.UNIT_STATE.IDLE);
                                    }
                                }
                                break;
                            }
                        case App.Enum.UNIT_STATE.ENDMOVE:
                            {
                                EndMove();
                            }
                            break;
                        case App.Enum.UNIT_STATE.DEAD:
                            {
                                Dead();
                            }
                            break;

                        case App.Enum.UNIT_STATE.RUN_AWAY:
                            {
                                if (aniNow != App.Enum.UNIT_ANI.RUNAWAY)
                                {
                                    SetAni(App.Enum.UNIT_ANI.RUNAWAY);
                                    LookAt(new Vector3(-100, 0, 0));
                                }
                            }
                            break;

                        case App.Enum.UNIT_STATE.STUN:
                            break;

                        // For PC units not already idle or jumping, this drops the lock and
                        // target, stops the agent by setting its destination to its own position,
                        // and plays IDLE. NPC units stop the same way and play DIE on every tick
                        // while the stage jumps.
                        case App.Enum.UNIT_STATE.JUMP:
                            {
                                if (GENERIC == Enum.UNIT_GENERIC.PC_UNIT)
                                {
                                    if (aniNow != App.Enum.UNIT_ANI.IDLE || pawn.IsIdle() == false)
                                    {
                                        if (aniNow != App.Enum.UNIT_ANI.JUMP)
                                        {
                                            bAnimLock = false;
                                            target = null;

                                            if (comNavMeshUnit != null && GoUnit != null)
                                            {
                                                comNavMeshUnit.SetDestination(GoUnit.transform.position);
                                            }
                                            SetAni(App.Enum.UNIT_ANI.IDLE);
                                        }
                                    }
                                    
                                }
                                if (GENERIC == Enum.UNIT_GENERIC.NPC_UNIT)
                                {
                                    target = null;

                                    if (comNavMeshUnit != null && GoUnit != null)
                                    {
                                        comNavMeshUnit.SetDestination(GoUnit.transform.position);
                                    }

                                    bAnimLock = false;
                                    SetAni(App.Enum.UNIT_ANI.DIE);
                                }
                            }
                            break;

                        // The DASH animation is re-requested each tick. A PC returns to IDLE once
                        // its DashSimulator has been disabled, which OnDashEnd does when the dash
                        // finishes.
                        case App.Enum.UNIT_STATE.DASH:
                            {
                                SetAni(App.Enum.UNIT_ANI.DASH);

                                if (GENERIC == Enum.UNIT_GENERIC.PC_UNIT)
                                {
                                    DashSimulator dash = GoUnit.GetComponent<DashSimulator>();
                                    if (!dash.enabled)
                                    {
                                        bCheckDashFlag = false;
                                        SetState(App.Enum.UNIT_STATE.IDLE);
                                    }
                                }
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Sleep mode always forces the renderers off, whatever was requested. Null entries in the
        /// pawn's renderer array are skipped.
        /// </summary>
        public void EnableRenderer(bool _bEnable)
        {
            bool enable = false;
            if (GameManager.Inst.IsSleepMode() == true)
            {
                enable = false;
            }
            else
            {
                enable = _bEnable;
            }

            if (null == pawn)
            {
                return;
            }

            for (int i = 0; i < pawn.ArrRenderer.Length; ++i)
            {
                if (pawn.ArrRenderer[i] == null)
                {
                    continue;
                }
                pawn.ArrRenderer[i].enabled = enable;
            }
        }

        public NewGameUnit Target
        {
            get { return target; }
        }


        /// <summary>
        /// Adds incoming damage to the queued total and flags the unit once the total exceeds
        /// current HP. For example, with HP 100, adding 60 leaves the flag false and adding 50 more
        /// (110) sets it.
        /// </summary>
        public void SetMulitpleTarget(BigInteger _fValue)
        {
            fMulitpleTargetDamage += _fValue;
            if (NowHP < fMulitpleTargetDamage)
            {
                bMulitpleTarget = true;
            }
            else
            {
                bMulitpleTarget = false;
            }
        }

        public bool IsMulitpleTarget()
        {
            return bMulitpleTarget ? true : false;
        }

        public void ResetMultipleTarget()
        {
            fMulitpleTargetDamage = 0f;
            bMulitpleTarget = false;
        }

        public bool IsCrystal()
        {
            return Data.Idx == _nCrystal ? true : false;
        }

        public bool IsFever()
        {
            return Data.Idx == _nFever ? true : false;
        }

        public bool IsShamanSummon()
        {
            return (Data.Idx == _nShaman) ? true : false;
        }

        /// <summary>
        /// Keeps the current target while it is visible, alive and not DEAD; otherwise it asks
        /// manager.NewFindUnit for one. With no target the unit goes IDLE. With a target it tries
        /// CheckAttack and then CheckDash, each of which changes state itself on success, and only
        /// if neither fires does it enter WAITMOVE to start running. Errors are logged and clear
        /// pSkill.
        /// </summary>
        public virtual void FindTarget(bool bOnly = false)
        {
            try
            {
                if (manager.IsEnd)
                {
                    return;
                }

                if (bInitObjectData == false)
                {
                    return;
                }

                if (goViewer.activeInHierarchy == false)
                {
                    return;
                }

                // Units whose index matches _nCrystal never pick targets.
                if (this.IsCrystal() == true)
                {
                    return;
                }

                if (bAnimLock)
                {
                    return;
                }

                if (target == null ||
                    Target.goViewer.activeInHierarchy == false ||
                    target.NowHP < 0 ||
                    target.State == Enum.UNIT_STATE.DEAD)
                {
                    target = manager.NewFindUnit(this);
                }

                if (target == null)
                {
                    bChangeTargetFlag = false;

                    if (manager.newctrlListNpcPool.Count == 0 && manager.State == Enum.STAGE_STATE.BATTLE)
                    {
                        SetState(Enum.UNIT_STATE.ENDMOVE);
                    }

                    SetState(App.Enum.UNIT_STATE.IDLE);
                    SetAni(App.Enum.UNIT_ANI.IDLE);
                    return;

                }
               
                bChangeTargetFlag = true;

                if (CheckAttack() == false && CheckDash() == false  )
                {
                    SetState(App.Enum.UNIT_STATE.WAITMOVE);
                }
              

            }
            catch (Exception e)
            {
                DebugX.LogWarning(e);

                pSkill = null;
            }
        }

        /// <summary>
        /// //// 상대 유닛 그룹 가져오기
        /// </summary>
        public Enum.UNIT_GROUP AttackGroup
        {
            get
            {
                if (unit.Group == Enum.UNIT_GROUP.PLAYER)
                {
                    return Enum.UNIT_GROUP.ENEMY;
                }
                else if (unit.Group == Enum.UNIT_GROUP.ENEMY)
                {
                    return Enum.UNIT_GROUP.PLAYER;
                }
                return Enum.UNIT_GROUP.NONE;
            }
        }

        Vector3 _AttackToTarget_Pos = Vector3.zero;
        /// <summary>
        /// Turns the pawn toward the target on the ground plane. Lerp runs at 10 times deltaTime
        /// times the move animation speed, for example 0.16 per frame at 60 fps and speed 1. It
        /// then picks the next skill or a lethal move, plays its animation, applies self buffs, and
        /// for BUFF skills buffs the target. Without a pawn, target or target object it does
        /// nothing.
        /// </summary>
        public void AttackToTarget()
        {
            if (null == pawn)
            {
                return;
            }

            if (null == Target)
            {
                return;
            }

            if (null == Target.GoUnit)
            {
                return;
            }

            _AttackToTarget_Pos = Target.GoUnit.transform.position - pawn.transform.position;
            _AttackToTarget_Pos.y = 0.0f;
            if (_AttackToTarget_Pos.sqrMagnitude != 0f)
            {

                //
                //리엔 천지참 의 경우는 돌진공격을 하므로 LookAt 하지 않게한다. 
                //
                if (pSkill == null || pSkill.ApplySkill.ID != 100905)
                {
                    pawn.transform.rotation = Quaternion.Lerp(pawn.transform.rotation, Quaternion.LookRotation(_AttackToTarget_Pos), 10.0f * Time.deltaTime * pawn.GetMoveAnimSpeed());
                }
            }

            // Once an attack has started, a skill animation already playing is left alone instead
            // of being restarted.
            if (true == bCheckAttackFlag)
            {
                if (aniNow == App.Enum.UNIT_ANI.SKILL || aniNow == App.Enum.UNIT_ANI.SKILL_CAST)
                {
                    return;
                }
            }

            // With no current skill, NextSkill starts the rotation. Otherwise a lethal move is
            // tried first, and only if that does not start does NextSkill advance to the following
            // skill.
            _AttackToTarget_isLethal = false;

            if (pSkill == null)
            {
                NextSkill();
            }
            else if (StartLethal() == true)
            {
                _AttackToTarget_isLethal = true;
            }
            else
            {
                NextSkill();
            }

            if (pSkill == null)
            {
                return;
            }

            // The lethal path casts active slot 6 when it is learned at level 1 or more. Otherwise
            // it drops the lethal flag and tells the manager to clear the sequence. Either way the
            // normal attack below is skipped.
            if (_AttackToTarget_isLethal == true)
            {
                if (unit.Active.ContainsKey(6) && unit.Active[6].Level >= 1)
                {
                    SetAni(App.Enum.UNIT_ANI.SKILL_CAST);
                    pSkill = unit.Active[6];
                }
                else
                {
                    LethalEvent = false;
                    manager.ClearLethal();
                }
                return;
            }
            else if (pSkill.Desc.IsSkill == 0)
            {
                SetAni(App.Enum.UNIT_ANI.SKILL);
            }
            else
            {
                SetAni(App.Enum.UNIT_ANI.SKILL_CAST, pSkill.Desc.SeqNo);
            }

            //타겟 대상을 공격하기전 버프등록.
            ApplySkillBuff(Enum.BUFF_TARGET.MYSELF, pSkill);

            switch ((Enum.SKILL_TYPE)pSkill.Desc.Type)
            {
                case Enum.SKILL_TYPE.SUMMON:
                    break;

                case Enum.SKILL_TYPE.BUFF:
                    GameObject pEffect = target.ApplyEffect(pSkill.ApplySkill.BuffList[0].Effect, Vector3.zero);
                    target.ApplySkillBuff(Enum.BUFF_TARGET.TARGET, pSkill, pEffect);
                    break;

            }
        }

        /// <summary>
        /// Starts the run animation: helpers need both an IDLE animation and an idle pawn, others
        /// need either. Once the pawn is really running after a target change, the agent is
        /// released and the unit enters MOVE. A DASH animation left over after a failed dash check
        /// sends the unit back to IDLE.
        /// </summary>
        protected void WaitMove()
        {
            if (this.IsFever() == true)
            {
                return;
            }

            if (this.Data.GENERIC == Enum.UNIT_GENERIC.HELP_UNIT)
            {
                if (aniNow == Enum.UNIT_ANI.IDLE && pawn.IsIdle())
                {
                    SetAni(App.Enum.UNIT_ANI.RUN);
                }
            }
            else
            { 
                if (aniNow == Enum.UNIT_ANI.IDLE || pawn.IsIdle())
                {
                    SetAni(App.Enum.UNIT_ANI.RUN);
                }
            } 

            if (true == bChangeTargetFlag)
            {
                if (true == pawn.IsRun())
                {
                    if (this.Data.GENERIC == Enum.UNIT_GENERIC.HELP_UNIT)
                    {
                        comNavMeshUnit.SetStop(false);
                    }

                    if (comNavMeshUnit.IsStop())
                    {
                        comNavMeshUnit.SetStop(false);
                    }
                    bChangeTargetFlag = false;

                    SetState(App.Enum.UNIT_STATE.MOVE);
                }
            }

            CheckDash();

            if (bCheckDashFlag == false && aniNow == Enum.UNIT_ANI.DASH)
            {
                SetState(App.Enum.UNIT_STATE.IDLE);
                SetAni(App.Enum.UNIT_ANI.IDLE);
            }
        }

        /// <summary>
        /// While running, it releases the agent if stopped and heads for the current map's end
        /// point.
        /// </summary>
        protected void EndMove()
        {
            if (pawn.IsRun())
            {
                if (comNavMeshUnit.IsStop())
                {
                    comNavMeshUnit.SetStop(false);
                }

                comNavMeshUnit.SetDestination(GameManager.Inst.Map.GetCurMapInfo().ObjEndPoint.transform.position);
            }
        }

        float _Dead_duration = 1.5f;
        /// <summary>
        /// The first tick in DEAD plays the death animation. A Fever NPC uses a fixed clip lasting
        /// 1.5 times its time scale; others get the DIE clip length from SetAni. A timer for that
        /// length fires ApplyDeadEvent, which sets isTerminated. deadTTL also counts down with game
        /// speed as a second route to isTerminated, and whichever finishes first ends the unit.
        /// </summary>
        protected void Dead()
        {
            if (aniNow != Enum.UNIT_ANI.DIE)
            {
                _Dead_duration = 1.5f;
                if (this.Data.GENERIC == Enum.UNIT_GENERIC.NPC_UNIT && IsFever() == true)
                {
                    pawn.SetAnimationSpeed(fCurrentTimeScale);
                    pawn.SetAnim("Fevertime_Slime_End");
                    _Dead_duration = fCurrentTimeScale * 1.5f;
                }
                else
                {
                    pawn.SetAnimationSpeed(Global.Manager.UI.Data.GameSpeed.GetCurrentSpeed());
                    _Dead_duration = SetAni(App.Enum.UNIT_ANI.DIE);
                }
             
                comNavMeshUnit.SetEnable(false);

                timers.AddTimer(_Dead_duration, applyDeadEvt);

                OnDeadEvent(_Dead_duration);
                hpBar.DisableHpBar();
            }

            deadTTL -= deltaTime * Global.Manager.UI.Data.GameSpeed.GetCurrentSpeed();
            if (deadTTL < 0)
            {
                deadTTL = 0.0f;
                isTerminated = true;
            }
        }

        /// <summary>
        /// Starts an attack only when the agent has stopped and the flat squared distance, less
        /// 0.01, is under StopDistance squared. For example, with StopDistance 2 the limit is 4,
        /// and a gap of 1.9 gives 3.61 − 0.01 = 3.60, which attacks. Success stops the agent,
        /// enters ATTACK and sets bCheckAttackFlag. Helpers never attack this way.
        /// </summary>
        public bool CheckAttack()
        {
            if (this.Data.GENERIC == Enum.UNIT_GENERIC.HELP_UNIT)
            {
                return false;
            }

            if (Target != null)
            {
                if (comNavMeshUnit.IsStop())
                {
                    if (pawn == null)
                    {
                        return false;
                    }

                    _CheckAttackTargetPos = Target.GoUnit.transform.position;
                    _CheckAttackMyPos = pawn.transform.position;

                    _CheckAttackTargetPos.y = 0;
                    _CheckAttackMyPos.y = 0;
                    _CheckAttackdist =
                        (_CheckAttackMyPos - _CheckAttackTargetPos).sqrMagnitude;
                    _CheckAttackdist -= 0.01f;

                    if (_CheckAttackdist < comNavMeshUnit.StopDistance * comNavMeshUnit.StopDistance)
                    {
                        comNavMeshUnit.SetStop(true);
                     
                        SetState(App.Enum.UNIT_STATE.ATTACK);
                        bCheckAttackFlag = true;

                        return true;
                    }
                }
            }

            return false;

        }

        /// <summary>
        /// Only meaningful while moving. An invalid target triggers FindTarget and a false result,
        /// so MoveToTarget waits for the next tick.
        /// </summary>
        public virtual bool CheckTarget()
        {
            if (State != Enum.UNIT_STATE.MOVE)
            {
                return false;
            }

            if (Target == null ||
                Target.goViewer.activeInHierarchy == false ||
                Target.State == Enum.UNIT_STATE.DEAD)
            {
                FindTarget();

                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs only in BATTLE or FEVER stages. It re-aims the agent at the target each tick, then
        /// scales the run animation by actual over nominal speed. For example, velocity 1.5 over
        /// Speed 3 gives 0.5, and a stopped agent is floored to 0.5. It then checks for a dash or
        /// an attack. Any exception drops the target and returns to IDLE.
        /// </summary>
        public void MoveToTarget()
        {
            try
            {
                if (manager.State != Enum.STAGE_STATE.BATTLE && manager.State != Enum.STAGE_STATE.FEVER)
                {
                    return;
                }

                if (IsCrystal() == true)
                {
                    return;
                }

                if (CheckTarget() == false)
                {
                    return;
                }

                //경로 설정
                comNavMeshUnit.SetDestination(target.goUnit.gameObject.transform.position);

                if (comNavMeshUnit == null)
                {
                    return;
                }

                _MoveToTarget_Speed = comNavMeshUnit.navMeshAgent.velocity.magnitude / comNavMeshUnit.Speed;

                if (_MoveToTarget_Speed <= 0)
                {
                    _MoveToTarget_Speed = 0.5f;
                }

                pawn.SetAnimationSpeed(fCurrentTimeScale * _MoveToTarget_Speed);

                CheckDash();
                CheckAttack();
            }
            catch (Exception ex)
            {
                SetState(App.Enum.UNIT_STATE.IDLE);
                target = null;
                AppLogger.OnException(ex);
            }
        }

        /// <summary>
        /// Starts a dash when the flat squared distance, less 0.01, is inside the DASH stat
        /// squared. For example, DASH 5 gives a limit of 25, so a squared gap of 16 dashes. The
        /// pawn snaps to face the target, since Lerp with t 1 returns the end rotation. Duration is
        /// distance ÷ (TAYCAN_DASH_SPEED × game speed × 1.5), so 4 ÷ (8 × 1 × 1.5) ≈ 0.33 s.
        /// Helpers, fever stages and dungeons never dash.
        /// </summary>
        public bool CheckDash()
        {
            if (this.Data.GENERIC == Enum.UNIT_GENERIC.HELP_UNIT)
            {
                return false;
            }

            if (manager.isFeverStage)
            {
                return false;
            }

            
            if (manager.Mode == Enum.GAME_MODE.DUNGEON)
            {
                return false;
            }
            
            
            if (Target != null)
            {
                if (_state == Enum.UNIT_STATE.MOVE || _state == Enum.UNIT_STATE.IDLE)
                {
                    if (pawn == null)
                    {
                        return false;
                    }

                    _CheckDashTargetPos = Target.GoUnit.transform.position;
                    _CheckDashMyPos = pawn.transform.position;

                    _CheckDashTargetPos.y = 0;
                    _CheckDashMyPos.y = 0;
                    _CheckDashdist =
                        (_CheckDashMyPos - _CheckDashTargetPos).sqrMagnitude;
                    _CheckDashdist -= 0.01f;

                    if (this.Data.GameStats[Enum.STATS.DASH] > 0 &&
                        _CheckDashdist < this.Data.GameStats[Enum.STATS.DASH] * this.Data.GameStats[Enum.STATS.DASH])
                    {
                        // LookAt
                        Vector3 vecDir = _CheckDashTargetPos - _CheckDashMyPos;
                        Quaternion lookAt = Quaternion.LookRotation(vecDir);
                        pawn.transform.rotation = Quaternion.Lerp(pawn.transform.rotation, lookAt, 1.0f);
                        // LookAt

                        DashSimulator dash = GoUnit.GetComponent<DashSimulator>();
                        if (null == dash)
                        {
                            dash = GoUnit.AddComponent<DashSimulator>();
                        }

                        float time = 0.0f;
                        float distDashToTarget = Vector3.Distance(target.GoUnit.transform.position, GoUnit.transform.position);

                        time = distDashToTarget / (Core.Utils.Singleton<Table.Manager>.Inst.Data.pCONST.Items["TAYCAN_DASH_SPEED"].Value * Global.Manager.UI.Data.GameSpeed.GetCurrentSpeed() * 1.5f);

                        dash.enabled = true;
                        dash.SetSimulate(time, 0, target.GoUnit, GoUnit, 1.5f, OnDashEnd, true);

                        comNavMeshUnit.SetStop(true);
                        SetState(App.Enum.UNIT_STATE.DASH);
                        bCheckDashFlag = true;

                        return true;
                    }
                }
            }
            return false;
        }

        public GameObject Viewer
        {
            get { return goViewer; }
        }
        public GameObject GoUnit
        {
            get { return goUnit; }
        }
        /// <summary>
        /// A unit without a NavMeshUnit counts as stopped.
        /// </summary>
        public bool IsStop()
        {
            if (comNavMeshUnit == null)
            {
                return true;
            }
            return comNavMeshUnit.IsStop();
        }
        public void ClearNav()
        {
            if (comNavMeshUnit != null)
            {
                comNavMeshUnit.SetEnable(false);
            }
        }
          
        //gameobject 초기화 함수
        string _InitGameObject_GlobalID = string.Empty;
        string _InitGameObject_Name = string.Empty;
        string _InItGameObjec_Character = "_Character";
        /// <summary>
        /// Builds the viewer and character only when goViewer is null; a pooled unit keeps its
        /// objects. The prefab template is looked up by name under GoOrgPool. The first time, it is
        /// loaded, cloned, then parked there inactive so later units clone it directly. The viewer
        /// is detached and moved into the active scene (MoveGameObjectToScene accepts only root
        /// objects), flattened to y = 0 and kept hidden until _InItThird.
        /// </summary>
        private void _InitGameObject()
        {
            _InitGameObject_GlobalID = System.Convert.ToString(unit.Desc.ID) + _InItGameObjec_Character;
            if (goViewer == null)
            {
                goViewer = new GameObject(_InitGameObject_GlobalID);
                goUnit = null;
                goHp = null;

                _InitGameObject_Name = Global.Utils.GetPrefabName(unit.AniPrefab + _InItGameObjec_Character);
             
                _Newtrn = GameManager.Inst.GoOrgPool.transform.Find(_InitGameObject_Name);
                if (_Newtrn == null)
                {
                    
                    _NewOrg = Global.Manager.Resource.LoadResourceOrg(unit.AniPrefab + _InItGameObjec_Character, true);
                
                    goUnit = GameObject.Instantiate(_NewOrg) as GameObject;

                    _NewOrg.transform.SetParent(GameManager.Inst.GoOrgPool.transform);
                    _NewOrg.SetActive(false);

                    goUnit.name = _InitGameObject_Name;
                   
                }
                else
                {
                    goUnit = GameObject.Instantiate(_Newtrn.gameObject) as GameObject;
                    goUnit.SetActive(true);
                    goUnit.name = _InitGameObject_Name;
                }  

                goUnit.transform.SetParent(goViewer.transform);

                goUnit.name = _InitGameObject_Name;

            }
            goUnit.SetActive(true);

            goViewer.transform.SetParent(null);
            SceneManager.MoveGameObjectToScene(goViewer, SceneManager.GetActiveScene());

            goUnit.transform.position = new Vector3(goUnit.transform.position.x, 0f, goUnit.transform.position.z);

            goViewer.SetActive(false);

            // On fever stages the FEVERTIME unit registers itself with the manager as
            // smileBoxUnit.
            if (manager.isFeverStage && unit.Group == Enum.UNIT_GROUP.FEVERTIME)
            {
                manager.smileBoxUnit = this;
            }
               
        }
          
        /// <summary>
        /// Computes nav parameters by group and passes them, in order, to comNavMeshUnit.SetData.
        /// det comes from the first active skill's Detect or table defaults, and det2 is the move
        /// speed from MOVSPD or a fixed value. Enemies add a random 0 or 1 before scaling by
        /// AniScale. For example, Detect 2 plus 1 at AniScale 1.2 gives 3.6. The nav agent also
        /// gets the current game speed.
        /// </summary>
        public void SetCharInfo()
        {
            float det = 0f;
            float det2 = 0f;
            float det3 = 0f;
            float det4 = 0f;
            float det5 = 0f;


            if (unit.Group == Enum.UNIT_GROUP.PLAYER)
            {
                if (manager.isFeverStage)
                {
                    det = Core.Utils.Singleton<TableConst>.Instance.STAGE_FEVER_STOP_DISTANCE;
                }
                else if (this.Data.Active[1] != null)
                {
                    det = this.Data.Active[1].Desc.Detect;
                }
                else
                {
                    det = Core.Utils.Singleton<TableConst>.Instance.STAGE_FEVER_STOP_DISTANCE * 0.5f;
                }

                det2 = manager.MOVSPD(unit, 1);
               
                // Attack delay sets the pawn's attack animation speed here; det3 is then
                // overwritten with 1000 before being passed to SetData.
                det3 = manager.ATTDELAY(unit, 1);

                if (pawn != null)
                {
                    pawn.SetAttackAnimSpeed(det3);
                }

                det4 = 0.4f;

                det3 = 1000;
                det5 = 360;
            }
            else if (unit.Group == Enum.UNIT_GROUP.HELPER)
            {
                if (false == manager.isFeverStage)
                {
                    det = 0.2f; 
                }

                det2 = manager.MOVSPD(unit, 1);

                det4 = 0.4f;

                det3 = 1000;
                det5 = 360;
            }
            else if (unit.Group == Enum.UNIT_GROUP.ENEMY)
            {
                det2 = 2f;

                int randomNavMesuh = UnityEngine.Random.Range(0, 2);

                if (this.Data.Active[1] != null)
                {
                    det = (this.Data.Active[1].Desc.Detect + randomNavMesuh) * unit.AniScale;
                }
                else if (pawn.distance == true)
                {
                    det = (6 + randomNavMesuh) * unit.AniScale;
                }
                else
                {
                    det = (1.5f + randomNavMesuh) * unit.AniScale; 
                }

                det4 = 0.2f * unit.AniScale;

                det3 = 1000;
                det5 = 360;
            }
            else
            {
                det2 = 4 * unit.AniScale; 
                det = 0.2f;  

                det4 = 0.2f;

                det3 = 10;
                det5 = 360; 
            }

            if (comNavMeshUnit != null)
            {
                comNavMeshUnit.SetData(det2, det, det4, det3, det5);
                comNavMeshUnit.SetTimeScale(Global.Manager.UI.Data.GameSpeed.GetCurrentSpeed());
            }
            
        }

        /// <summary>
        /// Freezes the unit: zero time scale for timers, agent and animation, with the agent's
        /// destination set to its own position so it halts. The target is dropped so the unit
        /// searches again after Resume.
        /// </summary>
        public void Pause()
        {
            SetTimeScale(0.0f);


            if (comNavMeshUnit != null)
            {
                comNavMeshUnit.SetTimeScale(0f);
                comNavMeshUnit.SetDestination(GoUnit.transform.position);
            }

            if (pawn != null)
            {
                pawn.SetAnimationSpeed(0f);
            }

            target = null;
        }

        /// <summary>
        /// Restores the stored speed to pawn, timers and agent. The target is dropped so a fresh
        /// one is found.
        /// </summary>
        public void Resume()
        {
            RefreshSpeed(fCurrentTimeScale);

            target = null;
        }


        // 캐릭터 애니메이션 바꾸기
        protected void _ChangeAnimClip()
        { 
            if (unit.Group == Enum.UNIT_GROUP.HELPER)
            {
                if (SceneManager.GetActiveScene().name == "Dungeon")
                {
                    ChangeAnimationClip(LDControlState.AnimationState.State_Idle, 1);
                }
                else if (SceneManager.GetActiveScene().name == "Scenario")
                {
                    if (manager.isFeverStage)
                    {
                        ChangeAnimationClip(LDControlState.AnimationState.State_Idle, 2);
                    }
                    else
                    {
                        ChangeAnimationClip(LDControlState.AnimationState.State_Idle, 0);
                    }
                }
            }

            if (unit.Group == Enum.UNIT_GROUP.ENEMY)
            {
                ChangeAnimationClip(LDControlState.AnimationState.State_Run);
                ChangeAnimationClip(LDControlState.AnimationState.State_Die);
            }
        }
        public virtual void _InitSecond()
        {
          
        }
         
        /// <summary>
        /// Final init step. Dungeon helpers keep the agent off and take the summon spawn point as
        /// _position. Everyone else enables the agent except in DungeonJoin. The viewer is shown
        /// and the unit is marked ready, but renderers stay off until _SpawnAnimCoroutine turns
        /// them on.
        /// </summary>
        public virtual void _InItThird()
        {
            if (comNavMeshUnit != null)
            {
                string activeSceneName = SceneManager.GetActiveScene().name;
                if (manager.Mode == Enum.GAME_MODE.DUNGEON && this.GENERIC == Enum.UNIT_GENERIC.HELP_UNIT)
                {
                    comNavMeshUnit.SetEnable(false);

                    if (GameManager.Inst != null && GameManager.Inst.Map != null)
                    {
                        _position = GameManager.Inst.Map.GetSummonSpawnPoint(3001);
                    }
                }
                else
                {
                    bool active = true;
                    if (activeSceneName == "DungeonJoin")
                    {
                        active = false;
                    }
                    comNavMeshUnit.SetEnable(active);
                }
            }

            if (goViewer != null)
            {
                goViewer.SetActive(true);
            }

            bInitObjectData = true;
            EnableRenderer(false);
        }

        /// <summary>
        /// Resets per-life combat state: IDLE state and animation, no skills, helper skills, stun,
        /// damage reaction, target or queued damage. Speed starts from the current game speed and
        /// the manager's time scale.
        /// </summary>
        private void _ClearData()
        { 
            critRandom = Global.Manager.Random.GetCritical(unit.Idx);
            SetState(App.Enum.UNIT_STATE.IDLE);
            SetAni(App.Enum.UNIT_ANI.IDLE);
            
            _listHelperSkill.Clear();
            
            pSkill = null;
            iSkill = null;
            isClearStage = false;
            isTerminated = false;
            deadBySkill = false;
            pFlashRoutine = null;
            stunTime = 0f;
            damagedTime = 0.0f;

            target = null;
            bAnimLock = false;

            ResetMultipleTarget();

            fCurrentTimeScale = Global.Manager.UI.Data.GameSpeed.GetCurrentSpeed();
            SetTimeScale(manager.TimeScale);
        }

         
        /// <summary>
        /// Applies the table's uniform AniScale and moves the character to its parent's origin.
        /// </summary>
        void _SetObjectScale()
        {
            if (goUnit == null)
            {
                return;
            }

            goUnit.transform.localScale = new Vector3(unit.AniScale, unit.AniScale, unit.AniScale);
            goUnit.transform.position = Vector3.zero;
            goUnit.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Binds the pawn once: it copies the pawn's avatar into an Animator that has none (except
        /// for crystal units), hands over the Animator, registers animation event callbacks and
        /// sets the starting speed.
        /// </summary>
        private void _SetPawn()
        {
            if (goUnit == null)
            {
                return;
            }

            if (pawn == null)
            {
                pawn = goUnit.GetComponent<LDPawn>();

                if (this.ComAnimator.avatar == null && IsCrystal() != true && pawn != null && pawn._Avatar != null)
                {
                    this.ComAnimator.avatar = pawn._Avatar;
                }

                if (pawn != null && this.ComAnimator != null)
                {
                    pawn.SetAnimator(this.ComAnimator);
                }
                 

                SetAnimationEventCallback();

                if (pawn != null)
                {
                    pawn.SetAnimationSpeed(TimeScale);
                }
            }
        }

        /// <summary>
        /// Pushes one speed to the pawn, this unit's timers and its agent. The lethal code uses it
        /// to slow or freeze other units and restore them later.
        /// </summary>
        public void RefreshSpeed(float _fTimeScale)
        {
            fCurrentTimeScale = _fTimeScale;

            if (pawn != null)
            {
                pawn.SetAnimationSpeed(fCurrentTimeScale);
            }

            SetTimeScale(fCurrentTimeScale);

            if (comNavMeshUnit != null)
            {
                comNavMeshUnit.SetTimeScale(fCurrentTimeScale);
            }
        }

        /// <summary>
        /// Loads and attaches the HP bar once, reactivates it on later calls, and re-initialises it
        /// for this unit every time.
        /// </summary>
        public void SetHP()
        {
            if (goHp == null)
            {
                goHp = Global.Manager.Resource.LoadResource("UI/Character/HpBar", true);

                goHp.name = "HpBar";
                if (GoUnit != null)
                {
                    goHp.transform.SetParent(GoUnit.transform);
                }
            }
            else
            {
                goHp.SetActive(true);
            }

            if (hpBar == null)
            {
                hpBar = goHp.GetComponent<HpBar>();
            }
            hpBar.Init(this);
        }

        /// <summary>
        /// Hides the viewer and parks it under GoCharPool for reuse. If that throws, for example
        /// because comNavMeshUnit is null, the viewer is destroyed and cleared, so the next Init
        /// builds a fresh one.
        /// </summary>
        public void FreeGameObject()
        {
            try
            {
                comNavMeshUnit.enabled = false;
                if (goViewer != null)
                {
                    goViewer.SetActive(false);
                    goViewer.transform.SetParent(GameManager.Inst.GoCharPool.transform);
                }
            }
            catch (Exception)
            {
                GameObject.Destroy(goViewer);
                goViewer = null;
            }
        }


        IEnumerator FlashRoutine(float alpha, Color color)
        {
            yield return null;
        }

        protected void SetPvPFlash()
        {
        }

        /// <summary>
        /// Nothing happens when the unit's costume equals the applied one. Otherwise the costume
        /// row is looked up (a failing lookup is only logged) and the index is recorded.
        /// </summary>
        public virtual void ApplyCostume()
        {
            try
            {
                int costumeIdx = unit.Costume;

                if (this.costumeIdx == costumeIdx)
                {
                    return;
                }

                if (costumeIdx != 0)
                {
                    Table.Sheet.Costume.Item item = Core.Utils.Singleton<Table.Manager>.Inst.Data.pCostume.Items[costumeIdx];
                }

                this.costumeIdx = costumeIdx;
            }
            catch (System.Exception ex)
            {
                AppLogger.OnException(ex);
            }
        }

        /// <summary>
        /// A missing unit counts as costume 0.
        /// </summary>
        public bool IsChangeCostume()
        {
            int costumeIdx = (unit != null) ? unit.Costume : 0;

            return !(this.costumeIdx == costumeIdx);
        }

        /// <summary>
        /// Plays an animation and returns its clip length, which callers use as a duration (death
        /// timer, damagedTime). DIE, RUN, SPAWN, DAMAGED and STUN clear the lock first. Locked,
        /// pawn-less or Fever units get 0 and no change. DAMAGED, SKILL, SKILL_CAST, STUN and SPAWN
        /// lock until their finish callback, and cases with no clip still update aniNow with length
        /// 0. Errors are logged and return 0.
        /// </summary>
        public virtual float SetAni(App.Enum.UNIT_ANI ani, int idx = 0)
        {
            try
            {
                if (ani == Enum.UNIT_ANI.DIE || 
                    ani == Enum.UNIT_ANI.RUN || 
                    ani == Enum.UNIT_ANI.SPAWN ||
                    ani == Enum.UNIT_ANI.DAMAGED ||
                    ani == Enum.UNIT_ANI.STUN)
                {
                    bAnimLock = false;
                }

                if (bAnimLock || pawn == null)
                {
                    return 0;
                }

                if (IsFever() == true)
                {
                    return 0;
                }

                float clipLength = 0;

                switch (ani)
                {
                    case App.Enum.UNIT_ANI.IDLE:
                        {
                            clipLength = pawn.GetOverrideClipLength(LDControlState.AnimationState.State_Idle, idleAnimClipIndex);
                            pawn.SetAnimationState(LDControlState.AnimationState.State_Idle, 0);
                        }
                        break;

                    case App.Enum.UNIT_ANI.RUN:
                        {
                            clipLength = pawn.GetOverrideClipLength(LDControlState.AnimationState.State_Run, 0);
                            pawn.SetAnimationState(LDControlState.AnimationState.State_Run, 0);
                        }
                        break;

                    case App.Enum.UNIT_ANI.DAMAGED:
                        {
                            clipLength = pawn.GetOverrideClipLength(LDControlState.AnimationState.State_Damage, 0);
                            pawn.SetAnimationState(LDControlState.AnimationState.State_Damage, 0);
                            bAnimLock = true;
                        }
                        break;

                    case App.Enum.UNIT_ANI.DIE:
                        {
                            clipLength = pawn.GetOverrideClipLength(LDControlState.AnimationState.State_Die, dieAnimClipIndex);

                            pawn.SetAnimationState(LDControlState.AnimationState.State_Die, 0);
                        }
                        break;

                    case App.Enum.UNIT_ANI.RUNAWAY:
                        break;

                    case App.Enum.UNIT_ANI.SKILL:
                        if (unit.Group == App.Enum.UNIT_GROUP.PLAYER)
                        {
                            clipLength = pawn.GetOverrideClipLength(LDControlState.AnimationState.State_Attack, 0);
                            // The player attack starts the combo at step 0 and records the target,
                            // so OnAnimFinished_PlayerAttack can chain Attack2 and Attack3 against
                            // the same unit.
                            pawn.SetAnimationState(0,
                                LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Attack),
                                OnAnimFinished_PlayerAttack);
                            atkState = 0;
                            prevTarget = Target;
                        }
                        else if (unit.Group == App.Enum.UNIT_GROUP.ENEMY)
                        {
                            clipLength = pawn.GetOverrideClipLength(LDControlState.AnimationState.State_Attack, attackAnimClipIndex);
                            pawn.SetAnimationState(0,
                               LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Attack),
                               OnAnimFinished_Attack);
                        }

                        bAnimLock = true;
                        break;
                    case App.Enum.UNIT_ANI.SKILL_CAST:
                        // Clip choice for SKILL_CAST: idx 4 plays State_Skill, idx 5 plays
                        // State_Skill2, and any other idx falls back to State_Skill3.
                        LDControlState.AnimationState overrideClipState = LDControlState.AnimationState.State_Skill3;

                        if (idx == 4)
                        {
                            overrideClipState = LDControlState.AnimationState.State_Skill;
                        }
                        else if (idx == 5)
                        {
                            overrideClipState = LDControlState.AnimationState.State_Skill2;
                        }

                        clipLength = pawn.GetOverrideClipLength(overrideClipState, 0);
                        pawn.SetAnimationState(0,
                            LDControlState.ConvAnimStateToString(overrideClipState),
                            OnAnimFinished_SetDefault);

                        bAnimLock = true;
                        break;
                    case App.Enum.UNIT_ANI.SKILL_LOOP:
                        break;
                    case App.Enum.UNIT_ANI.FEVER:
                        break;
                    case App.Enum.UNIT_ANI.KNOCK_BACK:
                        break;
                    case App.Enum.UNIT_ANI.SHEEP_NIGHT_JUMP:
                        break;

                    case App.Enum.UNIT_ANI.STUN:
                        {
                            clipLength = pawn.GetOverrideClipLength(LDControlState.AnimationState.State_Stun, 0);
                            pawn.SetAnimationState(LDControlState.AnimationState.State_Stun, 0);
                            bAnimLock = true;
                        }
                        break;
                    case App.Enum.UNIT_ANI.SPAWN:
                        {
                            clipLength = pawn.GetOverrideClipLength(LDControlState.AnimationState.State_Spawn, 0);
                            pawn.SetAnimationState(0,
                                LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Spawn),
                                OnAnimFinished_Spawn);
                            bAnimLock = true;
                        }
                        break;

                    case App.Enum.UNIT_ANI.JUMP:
                        {
                            clipLength = pawn.GetOverrideClipLength(LDControlState.AnimationState.State_Jump, 0);
                            pawn.SetAnimationState(LDControlState.AnimationState.State_Jump, 0);
                        }
                        break;

                    case App.Enum.UNIT_ANI.DASH:
                        {
                            clipLength = pawn.GetOverrideClipLength(LDControlState.AnimationState.State_Dash, 0);
                            pawn.SetAnimationState(LDControlState.AnimationState.State_Dash, 0);
                        }
                        break;
                }

                aniNow = ani;

                return clipLength;
            }
            catch(Exception e)
            {
                DebugX.LogWarning(string.Format("idx:{0}, ani:{1}, pos:{2}, ex:{3}", unit.Desc.ID, ani, idx, e.Message));
                return 0;
            }
        }

        protected void AniPlaySound(string name)
        {
        }

        public void AniDamageEffect(ApplySkill apply, NewGameUnit sender)
        {
        }

        public GameObject ApplyEffect(int idx, Vector3 pos)
        {
            return null;
        }

        public GameObject ApplyEffect(Table.Sheet.Effects.Item desc, Vector3 pos, EFXAttachment.OnEFXEnd onEndEvt = null)
        {
            return null;
        }
        /// <summary>
        /// Resolves the effect index to a ReserveSource through EffectInspector. An unknown index
        /// returns null; exceptions are logged and return null.
        /// </summary>
        public GameObject NewApplyEffect(int idx, Vector3 pos, NewGameUnit gameUnit = null,bool onlyEffect = false)
        {
            try
            {
                ReserveSource source = null;
                EffectInspector.Instance.GetReserveSource(idx, out source);

                if (source == null)
                {
                    return null;
                }

                return NewApplyEffect(source, pos, gameUnit, onlyEffect);
            }
            catch (Exception ex)
            {
                AppLogger.OnException(ex);
            }
            return null;
        }

        /// <summary>
        /// Effects that carry an EFXAttachment, kept so OnGameEnd can end them.
        /// </summary>
        protected List<GameObject> effects = new List<GameObject>();
        /// <summary>
        /// Scratch fields for NewApplyEffect, reused across calls instead of locals.
        /// </summary>
        Vector3 _NewApplyEffect_vecDir = new Vector3() ;
        Quaternion _NewApplyEffect_lookAt = new Quaternion();
        GameObject _NewApplyEffect_effect; 
        ParticleSystem _NewApplyEffect_psEffect;
        ParticleSystem.MainModule _NewApplyEffect_MainModule;
        bool _NewApplyEffect_bShootEffect;
        GameObject _NewApplyEffect_go;
        LDPawn _NewApplyEffect__pawn;

        Transform _NewApplyEffect_bone = null ;
        Transform _NewApplyEffect_targetBone = null;
        ParticleTrigger _NewApplyEffect_particleTrigger;
        EFXAttachment _NewApplyEffect_attach = null;
        Renderer[] arrEffRenderers;
        /// <summary>
        /// Spawns and places one effect. It matches particle speed to game speed, links a
        /// ParticleTrigger to the shooter, anchors to this unit or its target, positions by
        /// effectType (bone attach, absolute position or buff over the head), and optionally copies
        /// scale. For skill or lethal sources it runs SkillProcess. Tracked effects go into
        /// effects, and renderers follow sleep mode. Sources with target and effectType both 0,
        /// failed loads or a missing needed target or bone return null.
        /// </summary>
        public UnityEngine.GameObject NewApplyEffect(ReserveSource source, Vector3 pos, NewGameUnit gameUnit, bool onlyEffect = false,  EFXAttachment.OnEFXEnd onEndEvt = null)
        {
            try
            {
                if (source.target == 0 &&
                    source.effectType == 0)
                {
                    return null;
                }

             
                _NewApplyEffect_effect = Global.Manager.Resource.LoadResource(source.prefabPath, true);
                if (_NewApplyEffect_effect == null)
                {
                    return null;
                }


                _NewApplyEffect_psEffect = _NewApplyEffect_effect.GetComponentInChildren<ParticleSystem>();
                if (_NewApplyEffect_psEffect)
                {
                    _NewApplyEffect_MainModule = _NewApplyEffect_psEffect.main;
                    _NewApplyEffect_MainModule.simulationSpeed = Global.Manager.UI.Data.GameSpeed.GetCurrentSpeed();
                }

                _NewApplyEffect_bShootEffect = false;
                if (gameUnit != null)
                {
                    _NewApplyEffect_particleTrigger = _NewApplyEffect_effect.GetComponentInChildren<ParticleTrigger>();
                    if (_NewApplyEffect_particleTrigger)
                    {
                        _NewApplyEffect_particleTrigger.SetGameUnit(gameUnit);
                        _NewApplyEffect_bShootEffect = true;
                    }
                }

                _NewApplyEffect_go = null;
                _NewApplyEffect__pawn = null;
                if (source.target == App.Enum.EffectTarget.Self)
                {
                    _NewApplyEffect_go = GoUnit;
                    _NewApplyEffect__pawn = pawn;
                }
                else if (source.target == App.Enum.EffectTarget.Target)
                {
                    if (Target == null)
                    { 
                        return null;
                    }
                    _NewApplyEffect_go = Target.GoUnit;
                    _NewApplyEffect__pawn = Target.pawn;
                }

                if (source.effectType == App.Enum.EffectType.AttachToBone)
                {  _NewApplyEffect_bone = null;
                    if (_NewApplyEffect__pawn != null)
                    {
                        _NewApplyEffect_bone =
                            _NewApplyEffect__pawn.FindTransformByName(source);
                    }

                    if (_NewApplyEffect_bone != null)
                    {
                        _NewApplyEffect_effect.transform.SetParent(_NewApplyEffect_bone);
                    }
                    else
                    {
                        _NewApplyEffect_effect.transform.SetParent(_NewApplyEffect_go.transform);
                    }

                    // Custom slots sit exactly on the bone. Other slots are moved to the parent's
                    // origin in world space.
                    if (source.attachSlot == EFXAttachSlot.Attach_Custom)
                    {
                        _NewApplyEffect_effect.transform.localPosition = Vector3.zero;
                        _NewApplyEffect_effect.transform.localRotation = Quaternion.Euler(Vector3.zero);
                    }
                    else
                    {
                        
                        _NewApplyEffect_effect.transform.position =
                            _NewApplyEffect_effect.transform.parent.TransformPoint(Vector3.zero);
                    }
                }
                else if (source.effectType == App.Enum.EffectType.AbsolutePosition)
                {
                    if (_NewApplyEffect_go != null)
                    {
                        if (source.attachSlot == 0)
                        {
                            _NewApplyEffect_effect.transform.position = _NewApplyEffect_go.transform.position;
                            _NewApplyEffect_effect.transform.rotation = _NewApplyEffect_go.transform.rotation;
                        }
                        else
                        {
                            if (_NewApplyEffect__pawn == null)
                            {
                                return null;
                            }
                            
                            _NewApplyEffect_bone =
                                _NewApplyEffect__pawn.FindTransformByName(source);

                            if (_NewApplyEffect_bone == null)
                            {
                                return null;
                            }

                            _NewApplyEffect_effect.transform.position = _NewApplyEffect_bone.position;
                            
                            // A shot that should not fly straight is aimed at the target's spine
                            // bone. Otherwise the effect copies the anchor's rotation.
                            if (_NewApplyEffect_bShootEffect == true && source.goStraight == false)
                            {
                                if (Target != null && Target.pawn != null)
                                {
                                    _NewApplyEffect_targetBone = Target.pawn.FindTransformByName(EFXAttachSlot.Attach_Spine);
                                    if (_NewApplyEffect_targetBone)
                                    {
                                        _NewApplyEffect_vecDir = _NewApplyEffect_targetBone.position - _NewApplyEffect_effect.transform.position;
                                        _NewApplyEffect_lookAt = Quaternion.LookRotation(_NewApplyEffect_vecDir);
                                        _NewApplyEffect_effect.transform.rotation = _NewApplyEffect_lookAt;
                                    }
                                }
                            }
                            else
                            {
                                _NewApplyEffect_effect.transform.rotation = _NewApplyEffect_go.transform.rotation;
                            }
                        }
                    }
                    else
                    {
                        _NewApplyEffect_effect.transform.position = new Vector3(pos.x, pos.y, pos.z);
                        _NewApplyEffect_effect.transform.rotation = GoUnit.transform.rotation;
                    }
                }
                else if (source.effectType == App.Enum.EffectType.Buff)
                {
                    _NewApplyEffect_bone = null;
                    if (_NewApplyEffect__pawn != null)
                    {
                        _NewApplyEffect_bone = _NewApplyEffect__pawn.FindTransformByName(EFXAttachSlot.Attach_Head);
                    }

                    if (_NewApplyEffect_bone != null)
                    {
                        _NewApplyEffect_effect.transform.SetParent(_NewApplyEffect_go.transform);
                        _NewApplyEffect_effect.transform.position = _NewApplyEffect_bone.position + pos;
                    }
                }

                if (source.changeScale)
                {
                    EffectScaleSet(_NewApplyEffect_effect, (!_NewApplyEffect_go) ? GoUnit : _NewApplyEffect_go);
                }

                if ((source.skill != 0 && !onlyEffect) || source.effectType == App.Enum.EffectType.Lethal)
                {
                    SkillProcess(source, _NewApplyEffect_effect);
                }

                _NewApplyEffect_attach = _NewApplyEffect_effect.GetComponent<EFXAttachment>();
                if (null != _NewApplyEffect_attach)
                {
                    if (null != onEndEvt)
                    {
                        _NewApplyEffect_attach.OnEndEvent = onEndEvt;
                    }
                    effects.Add(_NewApplyEffect_effect);
                }

                // Renderers are set to match sleep mode, and the loop stops at the first renderer
                // that already has the wanted state.
                arrEffRenderers = _NewApplyEffect_effect.gameObject.GetComponentsInChildren<Renderer>();
                for(int j=0; j < arrEffRenderers.Length; j++)
                {
                    if(arrEffRenderers[j] == null)
                    {
                        continue;
                    }

                    if(arrEffRenderers[j].enabled == !GameManager.Inst.IsSleepMode())
                    {
                        break;
                    }
                    arrEffRenderers[j].enabled = !GameManager.Inst.IsSleepMode();
                }

                return _NewApplyEffect_effect;
            }
            catch (Exception ex)
            {
                AppLogger.OnException(ex);
            }
            return null;
        }

        Transform _EffectScaleSet_baseTrans;
        Transform[] _EffectScaleSet_trnEffect;
        /// <summary>
        /// Copies the anchor's localScale to every transform under the effect's first child, except
        /// those named ParticleCollider. A null argument is logged but not returned on.
        /// </summary>
        void EffectScaleSet(GameObject effectObj, GameObject attachObj)
        {
            if (!effectObj || !attachObj)
            {
                DebugX.LogError("effectObj or attachObj is null.");
            }

            _EffectScaleSet_baseTrans = effectObj.transform.GetChild(0);
            _EffectScaleSet_trnEffect = _EffectScaleSet_baseTrans.GetComponentsInChildren<Transform>();
            foreach (Transform trn in _EffectScaleSet_trnEffect)
            {
                if (trn.name != "ParticleCollider")
                {
                    trn.localScale = attachObj.transform.localScale;
                }
            }
        }

        public void StopHelperInit()
        {
            if (__HelperSpawnCoroutine != null)
                GameManager.Inst.StopCoroutine(__HelperSpawnCoroutine);
            __HelperSpawnCoroutine = null;
        }

        /// <summary>
        /// Helpers are placed at a fever, DungeonJoin or summon spawn point depending on the mode,
        /// and HelperSpawnCoroutine then finishes setup. Units whose table Pos is -1 and units
        /// without goUnit are left where they are.
        /// </summary>
        public virtual void HelperSpawn()
        {
            if (unit.Desc.Pos == -1)
            {
                return;
            }

            if (comNavMeshUnit != null)
            {
                comNavMeshUnit.SetEnable(false);
            }

            if (goUnit == null)
            {
                return;
            }

            if (manager.isFeverStage)
            {
                if (this.Data.GENERIC == Enum.UNIT_GENERIC.HELP_UNIT)
                {
                    goUnit.transform.position = GameManager.Inst.Map.GetFeverSpawnPoint(5);
                    _position = goUnit.transform.position;

                    // The handle is kept so StopHelperInit can cancel this coroutine.
                    __HelperSpawnCoroutine = GameManager.Inst.StartCoroutine(HelperSpawnCoroutine());
                }
            }
            else if(SceneManager.GetActiveScene().name == "DungeonJoin")
            {
                if (this.Data.GENERIC == Enum.UNIT_GENERIC.HELP_UNIT)
                {
                    goUnit.transform.position = GameManager.Inst.Map.GetDungeonJoinSpawnPoint(6);
                    goUnit.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
                    _position = goUnit.transform.position;

                    __HelperSpawnCoroutine = GameManager.Inst.StartCoroutine(HelperSpawnCoroutine());
                }
            }
            else
            {
                if (this.Data.GENERIC == Enum.UNIT_GENERIC.HELP_UNIT)
                {
                    goUnit.transform.position = GameManager.Inst.Map.GetSummonSpawnPoint(3001);
                    _position = GameManager.Inst.Map.GetSpawnPoint();

                    __HelperSpawnCoroutine = GameManager.Inst.StartCoroutine(HelperSpawnCoroutine());
                }
            }
        }

        /// <summary>
        /// After a short scaled wait it applies the same agent enable rules as _InItThird. After a
        /// second wait it sends the helper to the fever or summon spawn point, if a current map
        /// exists.
        /// </summary>
        protected IEnumerator HelperSpawnCoroutine()
        {
            yield return new WaitForSeconds(0.1f * Global.Manager.UI.Data.GameSpeed.GetReversCurrentSpeed());
            if (comNavMeshUnit != null)
            {
                string activeSceneName = SceneManager.GetActiveScene().name;

                if (manager.Mode == Enum.GAME_MODE.DUNGEON && this.GENERIC == Enum.UNIT_GENERIC.HELP_UNIT)
                {
                    comNavMeshUnit.SetEnable(false);

                    if (GameManager.Inst != null && GameManager.Inst.Map != null)
                    {
                        _position = GameManager.Inst.Map.GetSummonSpawnPoint(3001);
                    }
                }
                else
                {
                    bool active = true;
                    if (activeSceneName == "DungeonJoin")
                    {
                        active = false;
                    }
                    comNavMeshUnit.SetEnable(active);
                }
            }

            yield return new WaitForSeconds(0.1f * Global.Manager.UI.Data.GameSpeed.GetReversCurrentSpeed());
            if (comNavMeshUnit != null && GameManager.Inst.Map.GetCurMapInfo())
            {
                if (manager.isFeverStage)
                {
                    comNavMeshUnit.SetDestination(GameManager.Inst.Map.GetFeverSpawnPoint(5));
                }
                else
                {
                    comNavMeshUnit.SetDestination(GameManager.Inst.Map.GetSummonSpawnPoint(3001));
                }
            }

            yield return null;
        }

        public void Collection()
        {
            Viewer.SetActive(false);
        }
         
        /// <summary>
        /// Places the NPC at one spawn transform for the given type; if none is found, _position
        /// becomes the origin. Ground and wall types pick spawn clip 0, 1 or 2 and play SPAWN, and
        /// OnAnimFinished_Spawn later turns the agent on. Other types show effect 20 and enable the
        /// agent at once. Renderers come on after a short scaled delay.
        /// </summary>
        public virtual void NPCSpawn(App.Enum.SPAWN_TYPE _eSpawnType)
        {
            CreateMapInfo info = GameManager.Inst.Map.GetCurMapInfo();
            if (info != null)
            { 
                while (true)
                {
                    Transform pos = GameManager.Inst.Map.GetSpawn(info, _eSpawnType);

                    if (null == pos)
                    {
                        _position = Vector3.zero;
                        break;
                    }


                    if (goUnit != null)
                    {
                        goUnit.transform.position = pos.position;
                        goUnit.transform.rotation = pos.rotation;
                    }

                    _position = pos.position;
                    break;
                }
            }
             
            if (_eSpawnType == Enum.SPAWN_TYPE.GROUND || _eSpawnType == Enum.SPAWN_TYPE.GROUND_WALL || _eSpawnType == Enum.SPAWN_TYPE.WALL)
            { 
                if (pawn != null)
                {
                    LDControlState.AnimationState overrideClipState = LDControlState.AnimationState.State_Spawn;
                    LDPawn.OverrideClipInfo item = pawn.GetOverrideClipInfo(overrideClipState);
                    if (item != null)
                    {
                        switch (_eSpawnType)
                        {
                            case Enum.SPAWN_TYPE.GROUND:
                                pawn.ReplaceOverrideClip(overrideClipState, 0);
                                NewApplyEffect(21, goUnit.transform.position);
                                break;
                            case Enum.SPAWN_TYPE.GROUND_WALL:
                                pawn.ReplaceOverrideClip(overrideClipState, 1);
                                break;
                            case Enum.SPAWN_TYPE.WALL:
                                pawn.ReplaceOverrideClip(overrideClipState, 2);
                                break;
                        }
                        item = null;

                        SetState(App.Enum.UNIT_STATE.SPAWN);
                        SetAni(App.Enum.UNIT_ANI.SPAWN);
                    }
                }
            }
            else
            {
                if (goUnit != null)
                { 
                    NewApplyEffect(20, goUnit.transform.position);
                }

                if (comNavMeshUnit != null)
                {
                    comNavMeshUnit.SetEnable(true);
                }
            }

            if (pawn != null)
            {
                pawn.SetMaterialFlash(0.0f);
            }
             
            __SpawnAnimCorutineCoroutine = GameManager.Inst.StartCoroutine(_SpawnAnimCoroutine());
        }

        public void StopSpawnAnimCoroutine()
        {
            if (__SpawnAnimCorutineCoroutine != null)
                GameManager.Inst.StopCoroutine(__SpawnAnimCorutineCoroutine);
            __SpawnAnimCorutineCoroutine = null;
        }

        protected IEnumerator _SpawnAnimCoroutine()
        {
            yield return new WaitForSeconds(0.1f * Global.Manager.UI.Data.GameSpeed.GetReversCurrentSpeed());
            EnableRenderer(true);
        }

        public void LookAt(Vector3 target)
        {
        }

        public App.Data.Unit.CActive NowSkill { get { return pSkill; } }

        /// <summary>
        /// Holds helper skills for buffing and rage clean-up. SetHelperSkill empties it again as
        /// soon as the buff is applied.
        /// </summary>
        List<App.Data.Unit.CActive> _listHelperSkill = new List<App.Data.Unit.CActive>();
        /// <summary>
        /// Adds the skill, applies its PARTY buffs for the given time, then clears the list, so the
        /// skill is held only for the length of this call.
        /// </summary>
        public void SetHelperSkill(App.Data.Unit.CActive _Active, float _BuffTIme = 0.0f)
        {
            _listHelperSkill.Add(_Active);
            ApplyHelperSkillBuff(Enum.BUFF_TARGET.PARTY, _BuffTIme);
            _listHelperSkill.Clear();
        }

        UnitDesc.CSeqNo _GetNextSkill_item;
        /// <summary>
        /// Endless generator over the unit's skill sequence. Each pass yields, in order, every
        /// entry whose grade the unit has reached and whose active skill exists at level 1 or more.
        /// For example, entries of grade 1 and 3 on a grade 2 unit yield only the first, again and
        /// again. A pass that finds nothing logs a warning and ends the enumerator.
        /// </summary>
        protected IEnumerator GetNextSkill()
        {
            while (true)
            {
                bool bFind = false;
                

                for (int i = 0; i < unit.Desc.SkillSeq2.Count; ++i)
                {
                    _GetNextSkill_item = unit.Desc.SkillSeq2[i];
                    if (unit.Grade < _GetNextSkill_item.grade)
                    {
                        continue;
                    }

                    if (unit.Active.ContainsKey(_GetNextSkill_item.idx) == false)
                    {
                        continue;
                    }

                    if (unit.Active[_GetNextSkill_item.idx].Level < 1)
                    {
                        continue;
                    }
                    bFind = true;
                    yield return unit.Active[_GetNextSkill_item.idx];
                }

                if (bFind == false)
                {
                    DebugX.LogWarning(string.Format("selected skill. idx:{0}, grade:{1}. __not_found_enable_skill"
                        , unit.Desc.ID, unit.Grade));
                    break;
                }
            }
        }

        //일부 유닛의 경우 자동 스킬 시전
        public virtual bool CheckHelperSkill(App.Enum.SKILL_HELPER _SkillType)
        {
            return false;
        }

        /// <summary>
        /// Fever stages always use active slot 1. Rage mode, for non-summons, uses the table's
        /// RageSkill and returns null if the unit lacks it. Otherwise the enumerator advances and,
        /// for PC units, the agent's stop distance becomes the skill's Detect range. Buffs from the
        /// previous skill are removed before the new ID is recorded.
        /// </summary>
        public virtual App.Data.Unit.CActive NextSkill()
        {
            if (manager.isFeverStage)
            { 
                pSkill = unit.Active[1];

                if (comNavMeshUnit == null)
                {
                    return null;
                }

                if (pSkill == null)
                {
                    return null;
                }
                return pSkill;
            }

            if (iSkill == null)
            {
                iSkill = GetNextSkill();
            }

            if (iSkill == null)
            {
                return null;
            }


            if (bRageMode == true && isSummon == false)
            {
                if (unit.Active.ContainsKey(unit.Desc.RageSkill) == false)
                {
                    return null;
                }

                pSkill = unit.Active[unit.Desc.RageSkill];
                
            }
            else
            {
                iSkill.MoveNext();
                pSkill = ((App.Data.Unit.CActive)iSkill.Current);

                if (GENERIC == Enum.UNIT_GENERIC.PC_UNIT)
                {
                    comNavMeshUnit.SetStopDistance(pSkill.Desc.Detect);
                }
            }

            buffs.RemoveSkillApply(lastSkillIdx);
            lastSkillIdx = pSkill.Desc.ID;

            return pSkill;
        }

        /// <summary>
        /// Returns false for a dead unit, no skill, a range-type-1 skill whose target is missing or
        /// dead, or no target. With a target it returns true only when the unit is on stand-by;
        /// every other path returns false.
        /// </summary>
        protected bool CheckUseSkill()
        {
            if (State == Enum.UNIT_STATE.DEAD)
            {
                return false;
            }

            if (pSkill == null)
            {
                return false;
            }

            if (pSkill.Desc.RangeType == 1)
            {
                if(target == null || target.State == Enum.UNIT_STATE.DEAD)
                {
                    return false;
                }
              
            }

            try
            {
                if (target == null)
                {
                    return false;
                }

                if (unit.IsStandBy)
                {
                    return true;
                }

                Vector3 delta = target.goUnit.transform.position - goUnit.transform.position;
                float dist = delta.magnitude;
            }
            catch (Exception e)
            {
                DebugX.LogWarning(e.Message);
                return false;
            }
            return false;
        }

        /// <summary>
        /// apply        [in] 스킬 처리 정보
        /// atkRate      [in] 데미지 배율
        /// pTarget      [in] 적용받을 대상
        /// iLevel       [in] 스킬 레벨
        /// </summary>
        NewGameUnit _ApplySkillDamage_targe;
        /// <summary>
        /// Damages the given or current target by range type. The X window depends on facing. For
        /// example, target at x = 10 with RangeValue [0, 3] gives [10, 13] facing right and [7, 10]
        /// facing left. The rate grows by (level − 1) × Value_Level, so 1.0 at level 3 with 0.1
        /// becomes 1.2. RANGE_AT_ONCE hits the target and then others in the window at rate ×
        /// Parameter[0], while RANGE_BY_DIST hits every living unit in the window.
        /// </summary>
        public void ApplySkillDamage(ApplySkill apply, float atkRate, NewGameUnit pTarget = null, int iLevel = 0)
        {
            _ApplySkillDamage_targe = (pTarget == null) ? target : pTarget;
            if (_ApplySkillDamage_targe == null)
            {
                return;
            }

            float minX = 0f;
            float maxX = 0f;
            bool lookingRight = Position.x < _ApplySkillDamage_targe.Position.x;

            if (apply.RangeType != Enum.SKILL_RANGE.SINGLE)
            {
                // 유닛의 방향에 따라 끝나는 지점을 계산
                if (lookingRight == true)
                {
                    minX = apply.RangeValue[0] + _ApplySkillDamage_targe.Position.x;
                    maxX = apply.RangeValue[1] + _ApplySkillDamage_targe.Position.x;
                }
                else
                {
                    maxX = _ApplySkillDamage_targe.Position.x - apply.RangeValue[0];
                    minX = _ApplySkillDamage_targe.Position.x - apply.RangeValue[1];
                }
            }

            if (iLevel == 0)
            {
                iLevel = apply.Parent.Level;
            }

            atkRate *= 1 + ((iLevel - 1) * apply.Value_Level);

            switch (apply.RangeType)
            {
                case Enum.SKILL_RANGE.SINGLE:
                    {
                        _ApplySkillDamage_targe.OnDamaged(this, apply, atkRate);
                    }
                    break;
                case Enum.SKILL_RANGE.RANGE_AT_ONCE:
                    _ApplySkillDamage_targe.OnDamaged(this, apply, atkRate);
                    Game.NewUnitList _ApplySkillDamage_newList = manager.NewGetUnitList(AttackGroup);
                    for (int i = 0; i < _ApplySkillDamage_newList.Count; ++i)
                    {
                        NewGameUnit other = _ApplySkillDamage_newList[i];

                        if (other.NowHP <= 0)
                        {
                            continue;
                        }

                        // The main target was hit above, so it is matched by UUID and skipped
                        // here.
                        if (other.Data.UUID == _ApplySkillDamage_targe.Data.UUID)
                        {
                            continue;
                        }
                        else
                        {
                            if (minX <= other.Position.x && other.Position.x <= maxX)
                            {
                                other.OnDamaged(this, apply, atkRate * apply.Parameter[0], false);
                            }
                        }
                    }
                    break;
                case Enum.SKILL_RANGE.RANGE_BY_DIST:
                    Game.NewUnitList _ApplySkillDamage_newList2 = manager.NewGetUnitList(AttackGroup);
                    for (int i = 0; i < _ApplySkillDamage_newList2.Count; ++i)
                    {
                        NewGameUnit other = _ApplySkillDamage_newList2[i];

                        if (other.NowHP <= 0)
                        {
                            continue;
                        }

                        if (minX <= other.Position.x && other.Position.x <= maxX)
                        {
                            other.OnDamaged(this, apply, atkRate);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Timer callback for a skill hit. Dead units, missing skills and cancelled timers do
        /// nothing. If the skill is unusable, it is checked again together with the SeqNo; a
        /// mismatch or a repeat failure cancels the skill's timer. Damage types deal damage and
        /// BUFF buffs the target. A timer that ended normally then runs the delay handler.
        /// </summary>
        protected void ApplySkillEvent(object param, WaitTimer.eState st)
        {
            try
            {
                // 타임아웃 때 할 작업
                if (State == Enum.UNIT_STATE.DEAD)
                {
                    return;
                }

                if (pSkill == null)
                {
                    return;
                }

                // 스킬캔슬하면 생기는 문제 해결을 위해 캔슬이 되면 리턴
                if (st == WaitTimer.eState.CANCEL)
                {
                    return;
                }

                if (CheckUseSkill() == false)
                {
                    int seq = pSkill.Desc.SeqNo;
                    WaitTimer tmr = (WaitTimer)this.pSkill.Tag;

                    if (CheckUseSkill() == false || seq != pSkill.Desc.SeqNo)
                    {
                        if (tmr != null)
                        {
                            tmr.CancelWaitTime();
                        }
                        return;
                    }
                }

                switch ((Enum.SKILL_TYPE)pSkill.Desc.Type)
                {
                    case Enum.SKILL_TYPE.NEAR:
                    case Enum.SKILL_TYPE.PROJECTILE:
                    case Enum.SKILL_TYPE.MOVE_ATTACK:
                        {
                            ApplySkillDamage(pSkill.ApplySkill, pSkill.Desc.Parameter[0]);
                        }
                        break;

                    case Enum.SKILL_TYPE.SUMMON:
                        break;

                    case Enum.SKILL_TYPE.BUFF:
                        {
                            GameObject pEffect = target.ApplyEffect(pSkill.ApplySkill.BuffList[0].Effect, Vector3.zero);
                            target.ApplySkillBuff(Enum.BUFF_TARGET.TARGET, pSkill, pEffect);
                        }
                        break;
                }

                if (st == WaitTimer.eState.END)
                {
                    ApplyDelayEvent(param, st);
                }
            }
            catch (Exception ex)
            {
                AppLogger.OnException(ex);
            }
        }

        /// <summary>
        /// After a skill delay, a missing or dead target sends the unit back to IDLE. A cancel that
        /// arrives while the unit is DAMAGED is ignored.
        /// </summary>
        protected void ApplyDelayEvent(object param, WaitTimer.eState st)
        {
            if (State == Enum.UNIT_STATE.DEAD)
            {
                return;
            }

            if (st == WaitTimer.eState.CANCEL)
            {
                if (State == Enum.UNIT_STATE.DAMAGED)
                {
                    return;
                }
            }

            if (target == null || target.State == Enum.UNIT_STATE.DEAD)
            {
                SetState(Enum.UNIT_STATE.IDLE);
                return;
            }
        }

        public void SetHP(BigInteger _HP)
        {
            nowHp = _HP;
        }

        protected BigInteger maxHp = 0;
        protected BigInteger nowHp = 0;
        protected FloatingValueList txtList = new FloatingValueList();
        protected BuffList buffs = new BuffList();
        protected BuffList debuffs = new BuffList();

        /// <summary>
        /// 최대 체력
        /// </summary>
        public BigInteger MaxHP
        {
            // Computed lazily: 0 means not yet computed, so Free and Init force a fresh value.
            // Helpers take their base from the cached inventory character with this unit's level
            // and grade; other units use their own data with current buffs.
            get
            {
                if (maxHp == 0)
                {
                    if (eGENERIC == Enum.UNIT_GENERIC.HELP_UNIT)
                    {
                        if (__Helperunit == null)
                        {
                            __Helperunit = Global.Data.User.CharacterInven[1001L].Tag;
                        }

                        if (__Helperunit != null)
                        {
                            maxHp = manager.MaxHP(__Helperunit, unit.Level, unit.Grade);
                        }
                    }
                    else
                    {
                        maxHp = manager.MaxHP(unit, buffs);
                    }
                }

                return maxHp;
            }
        }

        /// <summary>
        /// 현재 체력
        /// </summary>
        public BigInteger NowHP
        {
            get { return nowHp; }
        }

        /// <summary>
        /// Shows a floating number over the unit. Callers pass damage negated, so a negative value
        /// is shown as its magnitude and zero or positive shows "Miss"; a missed GetDamage returns
        /// 0, which displays Miss. Player units show smaller text (size 15), other units start at
        /// 20 and grow 1.6 times on a crit, from 20 to 32. Fever units show nothing.
        /// </summary>
        public void DisplayDamage(bool _apply, BigInteger value, bool bCritical)
        {
            try
            {
                if (IsFever() == true)
                {
                    return;
                }

                GameObject msg = Global.Manager.Resource.LoadResource("Effect/eff_floating_value", true);
                msg.transform.SetParent(goUnit.transform);
                msg.transform.position = msg.transform.parent.TransformPoint(0f, 2f, 0f);
                msg.transform.localScale = new Vector3(0.3f, 0.3f, 1f);

                Color color = Color.white;
                int fontSize = 20;

                if (unit.Group == Enum.UNIT_GROUP.PLAYER)
                {
                    fontSize = 15;
                    color = Color.red;
                    if (_apply)
                    {
                        color = Color.red;
                    }

                    if (bCritical)
                    {
                        fontSize = Mathf.RoundToInt(fontSize * 1.5f);
                    }
                }
                else
                {
                    if (_apply)
                    {
                        color = Color.yellow;
                    }

                    if (bCritical)
                    {
                        color = Color.yellow;
                        fontSize = Mathf.RoundToInt(fontSize * 1.6f);
                    }
                }

                string text = string.Empty;

                if (value < 0)
                {
                    value *= -1;

                    text = value.ToDisplay();
                }
                else
                {
                    text = "Miss";
                }

                msg.GetComponent<FloatingValue>().DisplayValue(text, color, fontSize, 1f, txtList);
                txtList.Add(msg);
            }
            catch (Exception e)
            {
                DebugX.LogWarning(string.Format("DisplayDamage. idx:{0}, ex:{1}", unit.Idx, e.Message));
            }
        }

        /// <summary>
        /// Counts damagedTime down by game speed each frame. GetNext skips the state machine
        /// meanwhile, and at zero it restores IDLE through OnAnimFinished_SetDefault.
        /// </summary>
        protected IEnumerator DamagedMotion(float time)
        {
            while (damagedTime > 0.0f)
            {
                damagedTime -= Time.deltaTime * Global.Manager.UI.Data.GameSpeed.GetCurrentSpeed();
                yield return null;
            }
            damagedTime = 0.0f;
            OnAnimFinished_SetDefault();
        }

        public virtual void AddDamageValue(BigInteger damage)
        {

        }

        /// <summary>
        /// Scratch fields for OnDamaged, reused across calls.
        /// </summary>
        BigInteger _OnDamaged_damage = new BigInteger();
        float _OnDamaged_hit;
        float _OnDamaged_rate;
        float _OnDamaged_criVal;
        bool _OnDamaged_bCritical;
        float _OnDamaged_evd;
        float _OnDamaged_crit;
        float _OnDamaged_cpow;
         
        Coroutine co_DamagedMotion;
        /// <summary>
        /// Skill-based hit from sender. Dead or raging units take nothing. Hit chance is HIT − DOD,
        /// floored at 0.01. For example, 0.8 with a roll of 0.9 misses and only plays the effect.
        /// Damage is ATK × rate, multiplied on a crit by crit power less crit defence, then reduced
        /// by DEF and floored at 1. A short stun under 2 seconds is broken by setting it to -1,
        /// which ends the SetStun loop.
        /// </summary>
        public void OnDamaged(NewGameUnit sender, ApplySkill apply, float atkRate, bool bApplyEffect = true)
        {
            if (State == Enum.UNIT_STATE.DEAD)
            {
                return;
            }

            if (RageMode == true)
            {
                return;
            }

            manager.ResetGameTTL();
            
            _OnDamaged_hit =
                manager.HIT(sender.Data, sender.Buffs) - manager.DOD(unit);

            if (_OnDamaged_hit < 0.01f)
            {
                _OnDamaged_hit = 0.01f;
            }

            _OnDamaged_rate = UnityEngine.Random.Range(0f, 1f);
            if (_OnDamaged_hit < _OnDamaged_rate)
            {
                if (bApplyEffect == true)
                {
                    AniDamageEffect(apply, sender);
                }
                return;
            }

            _OnDamaged_damage = manager.ATK(sender.Data, sender.Buffs) * (BigInteger)atkRate;
            _OnDamaged_criVal = sender.CritValue() / 100f;

            _OnDamaged_evd = manager.EVD_CRIT(this.Data, buffs);
            _OnDamaged_crit = manager.CRIT(sender.Data, buffs, _OnDamaged_evd);
            _OnDamaged_cpow = 0;

            _OnDamaged_crit = CalcTriggerBuff(_OnDamaged_crit , (int)Enum.STATS.CRI, apply.BuffList);
            if (_OnDamaged_bCritical = (_OnDamaged_criVal <= _OnDamaged_crit))
            {
                _OnDamaged_cpow = manager.CPOW(sender.Data, 0);
                _OnDamaged_cpow = CalcTriggerBuff(_OnDamaged_cpow, (int)Enum.STATS.CPOW, apply.BuffList);
                _OnDamaged_cpow -= manager.CPOW_DEF(this.Data, buffs);
                _OnDamaged_damage *= (BigInteger)_OnDamaged_cpow;
            }

            // 최소값 1
            _OnDamaged_damage -= manager.DEF(unit, buffs);
            if (_OnDamaged_damage < 1)
            {
                _OnDamaged_damage = 1;
            }

            sender.AddDamageValue(_OnDamaged_damage);
            OnDamaged(apply, _OnDamaged_damage, _OnDamaged_bCritical, sender, bApplyEffect);

            if (stunTime > 0 && stunTime < 2f)
            {
                stunTime = -1f;
            }
        }

        protected IEnumerator KnockBackMotion(float dest)
        {

            yield return null;
        }

        /// <summary>
        /// 데미지 처리
        /// sender          [in] 시전자
        /// apply           [in] 스킬 정보
        /// damage          [in] 데미지
        /// bCritical       [in] 크리티컬 체크
        /// bApplyEffect    [in] 이펙트가 설정되어있고 false가 들어오면 출력하지 않음.
        /// </summary>
        protected void OnDamaged(ApplySkill apply, BigInteger damage, bool bCritical, NewGameUnit sender, bool bApplyEffect = false)
        {
            if (bApplyEffect)
            {
                AniDamageEffect(apply, sender);
            }

            if (pFlashRoutine == null)
            {
                pFlashRoutine = FlashRoutine(apply.FillAlpha, apply.FillColor);
            }

            if (damage < 1)
            {
                damage = 1;
            }

            nowHp -= damage;
            
            if (nowHp <= 0)
            {
                nowHp = 0;

                deadTTL = _DEADTTL;
                deadBySkill = apply.IsSkill;

                SetState(App.Enum.UNIT_STATE.DEAD);
                timers.CancelAllTimer(false);
            }

            hpBar.MoveBar((NowHP / MaxHP).ToFloat());
        }

        /// <summary>
        /// Death timer callback: it marks the unit terminated and clears queued damage and deadTTL.
        /// </summary>
        protected void ApplyDeadEvent(object param, WaitTimer.eState st)
        {
            try
            {
                isTerminated = true;

                ResetMultipleTarget();
                deadTTL = 0.0f;
            }
            catch (Exception e)
            {
                DebugX.LogWarning(string.Format("TBL:{0}, ex:{1}", Core.Utils.Singleton<Table.Manager>.Inst.State, e.Message));
            }
        }

        /// <summary>
        /// Returns to the IDLE animation and, after the unit's attack delay, to the IDLE state,
        /// unless the unit died first.
        /// </summary>
        protected void ApplyDamagedEvent(object param, WaitTimer.eState st)
        {
            if (State == Enum.UNIT_STATE.DEAD)
            {
                return;
            }

            SetAni(App.Enum.UNIT_ANI.IDLE);

            timers.AddTimer(manager.ATTDELAY(unit, 0), delegate (object param1, WaitTimer.eState st1)
            {
                SetState(App.Enum.UNIT_STATE.IDLE);
            });
        }

        public bool IsCollision(Vector3 pos, bool expand = false)
        {
            return false;
        }

        /// <summary>
        /// Kills without the damage path: zero HP, IDLE animation, fresh deadTTL and DEAD, so Dead
        /// plays the death on the next tick.
        /// </summary>
        public void ForceDie()
        {
            nowHp = 0;
            SetAni(App.Enum.UNIT_ANI.IDLE);

            deadTTL = _DEADTTL;
            SetState(App.Enum.UNIT_STATE.DEAD);
        }

        //------------------------------------------------------

        public BuffList Buffs
        {
            get { return buffs; }
        }

        /// <summary>
        /// Adds one pooled Buff with the given duration for each BUFF-type entry aimed at eTarget
        /// in every held helper skill.
        /// </summary>
        public void ApplyHelperSkillBuff(Enum.BUFF_TARGET eTarget, float _BuffTIme)
        {
            foreach (var helperSkill in _listHelperSkill)
            {
                if (helperSkill.ApplySkill.BuffList != null)
                {
                    Table.Ganerate.BuffList listBuff = helperSkill.ApplySkill.BuffList;

                    for (int i = 0; i < listBuff.Count; ++i)
                    {
                        Table.Sheet.Buff.Item buff = listBuff[i];

                        if (buff.Type != (int)Enum.SKILL_TYPE.BUFF || buff.Target != (int)eTarget)
                        {
                            continue;
                        }

                        Buff newBuff = Global.Pool.Buff.GetObject(null);

                        newBuff.Init(buff, helperSkill.Desc.ID, helperSkill, _BuffTIme);
                        buffs.Add(newBuff);
                    }
                }
            }
        }

        Table.Sheet.Buff.Item _ApplySkillBuff_Desc;
        Buff _ApplySkillBuff_Buff;
        /// <summary>
        /// Adds one pooled Buff for each BUFF-type entry of the skill aimed at eTarget, linking the
        /// optional effect object, and builds the HP bar if missing to refresh icons. If any buff
        /// touches MAXHP or VIT, max HP is recomputed and current HP shifts by the difference. For
        /// example, 60/100 becoming max 120 gives 80/120. Errors are logged.
        /// </summary>
        public void ApplySkillBuff(Enum.BUFF_TARGET eTarget, App.Data.Unit.CActive skill, GameObject effGo = null)
        {
            
            try
            {
                bool bHpChange = false;

                if (skill.ApplySkill.BuffList != null)
                {
                    Table.Ganerate.BuffList listBuff = skill.ApplySkill.BuffList;

                    for (int i = 0; i < listBuff.Count; ++i)
                    {
                        _ApplySkillBuff_Desc = listBuff[i];

                        if (_ApplySkillBuff_Desc.Type != (int)Enum.SKILL_TYPE.BUFF || _ApplySkillBuff_Desc.Target != (int)eTarget)
                        {
                            continue;
                        }


                        _ApplySkillBuff_Buff = Global.Pool.Buff.GetObject(null);
                        _ApplySkillBuff_Buff.Init(_ApplySkillBuff_Desc, skill.Desc.ID, skill);
                        _ApplySkillBuff_Buff.Effect = effGo;

                        buffs.Add(_ApplySkillBuff_Buff);

                        if (bHpChange == false)
                        {
                            if (_ApplySkillBuff_Desc.Stat_Type == (int)Enum.STATS.MAXHP ||
                                _ApplySkillBuff_Desc.Stat_Type == (int)Enum.STATS.VIT)
                            {
                                bHpChange = true;
                            }
                        }
                    }
                }

                if (hpBar == null)
                    SetHP();
                hpBar.ApplyBuffIcon();

                if (bHpChange == true)
                {
                    BigInteger newMaxHp = manager.MaxHP(unit, buffs);
                    nowHp += newMaxHp - maxHp;
                    maxHp = newMaxHp;
                }
            }
            catch (Exception e)
            {
                DebugX.LogException(e);
            }
        }

        protected void ApplySkillDeBuff(ApplySkill applySkill, BigInteger value)
        {
        }

        protected void CheckAppliedBuff()
        {

            if (State == Enum.UNIT_STATE.DEAD)
            {
                return;
            }

            CheckAppliedBuff(buffs, true);
        }



        Buff _CheckAppliedBuff_Item;
        /// <summary>
        /// Ticks down buffs with a positive Apply_Time; buffs without one are left untouched here.
        /// At most one expired buff is removed per call, since the loop breaks after RemoveAt,
        /// which also keeps indices valid. Expiry releases the buff's effect, and HP buffs clamp
        /// current HP to the new max: 110/120 becoming max 100 gives 100/100.
        /// </summary>
        protected void CheckAppliedBuff(BuffList buffList, bool isBuff)
        {
            for (int i = 0; i < buffList.Count; ++i)
            {
                _CheckAppliedBuff_Item = buffList[i];

                // 지속 시간
                if (_CheckAppliedBuff_Item.Desc.Apply_Time > 0)
                {
                    _CheckAppliedBuff_Item.Remain -= deltaTime * TimeScale;

                    bool bHpChange = false;
                    if (_CheckAppliedBuff_Item.Remain <= 0)
                    {
                        if (buffList[i].Desc.Stat_Type == (int)Enum.STATS.MAXHP ||
                            buffList[i].Desc.Stat_Type == (int)Enum.STATS.VIT)
                        {
                            bHpChange = true;
                        }

                        if (_CheckAppliedBuff_Item.Effect != null)
                        {
                            Global.Manager.Resource.Release(_CheckAppliedBuff_Item.Effect, false);
                        }

                        buffList.RemoveAt(i);

                        if (bHpChange == true)
                        {
                            BigInteger newMaxHp = manager.MaxHP(unit, buffs);
                            if (newMaxHp < nowHp)
                            {
                                nowHp = newMaxHp;
                            }
                            maxHp = newMaxHp;
                        }
                       
                        hpBar.ApplyBuffIcon();
                        break;
                    }
                }
            }

        }


        /// <summary>
        /// Adjusts a stat by the skill's buffs for that stat whose DEBUFF trigger group is present
        /// in this unit's debuffs. Percent types multiply and normal types add. For example, 0.2
        /// with a percent value of 1.5 becomes 0.3, and a null list returns the value unchanged.
        /// </summary>
        protected float CalcTriggerBuff(float value, int stats, Table.Ganerate.BuffList buffList)
        {
            if (buffList == null)
            {
                return value;
            }

            for (int i = 0; i < buffList.Count; ++i)
            {
                Table.Sheet.Buff.Item buff = buffList[i];
                if (buff.Stat_Type != stats)
                {
                    continue;
                }

                bool bFind = false;

                switch (buff.Trigger)
                {
                    case (int)Enum.BUFF_TRIGGER.DEBUFF:
                        if (debuffs.FindBuffGroup(buff.Trigger_Value) >= 0)
                        {
                            bFind = true;
                        }
                        break;
                }

                if (bFind == false)
                {
                    continue;
                }

                switch (buff.Apply_Calc)
                {
                    case (int)Enum.SKILL_CALC.PERCENT:
                    case (int)Enum.SKILL_CALC.ADD_SUB_PERCENT:
                        value *= buff.Apply_Value;
                        break;
                    case (int)Enum.SKILL_CALC.NORMAL:
                    case (int)Enum.SKILL_CALC.ADD_SUB:
                        value += buff.Apply_Value;
                        break;
                }
            }

            return value;
        }

        /// <summary>
        /// Rage state: BeginRageMode sets it, CheckEndRageMode and FreeRageMode clear it, and
        /// rageTime holds the seconds left.
        /// </summary>
        protected bool bRageMode = false;
        protected float rageTime = 0f;
        protected GameObject rageEffect;

        public bool RageMode { get { return bRageMode; } }
        public float RageTime { get { return rageTime; } }

        GameObject lvlUpEffect = null;

        public virtual void OnDeadEvent(float duration)
        {
        }

        public virtual void OnAttackEndEvent()
        {
        }

        public void OnLevelUp()
        {
        }

        protected IEnumerator BeginDialogue()
        {
            yield return null;
        }

        public virtual void ShowDialogue(string text)
        {
        }

        public void ResetDialogue()
        {
        }

        protected virtual IEnumerator BeginFever()
        {
            yield return null;
        }

         
        protected virtual IEnumerator PCFever()
        {
            yield return null;
        }

        

        protected virtual IEnumerator BeginJump()
        {
            while (true)
            {
                yield return null;
            }
        }

        public void ResetStats()
        {
        }

        public void ApplyGameStats(object param, WaitTimer.eState st)
        {
        }

        // 스턴 상태
        protected float stunTime = 0f;

        protected GameObject stunEffect;

        /// <summary>
        /// Holds STUN while stunTime counts down by TimeScale once per second of WaitForSeconds.
        /// For example, 3 at scale 1 takes three waits. The unit then returns to default unless
        /// dead. The stun effect is ended through its EFXAttachment or destroyed, and failures
        /// there, such as a null effect, are swallowed.
        /// </summary>
        protected virtual IEnumerator SetStun()
        {
            SetState(App.Enum.UNIT_STATE.STUN);
            SetAni(App.Enum.UNIT_ANI.STUN);

            yield return null;

            while (stunTime > 0f)
            {
                float deltaT = 1f * TimeScale;
                stunTime -= deltaT;
                yield return new WaitForSeconds(1f);
            }

            if (State != Enum.UNIT_STATE.DEAD)
            {
                OnAnimFinished_SetDefault();
            }

            try
            {
                EFXAttachment _EFXAttachment = stunEffect.GetComponent<EFXAttachment>();
                
                if (_EFXAttachment != null)
                {
                    _EFXAttachment.End();
                }
                else
                {
                    GameObject.Destroy(stunEffect);
                }
            }
            catch (Exception)
            {

            }
            yield return null;
        }

        /// <summary>
        /// Halts the agent in place, takes the duration from the skill's first buff parameter,
        /// shows effect 87 and runs SetStun on GameManager.Inst.
        /// </summary>
        protected virtual void ApplyStun(ApplySkill apply)
        {
            comNavMeshUnit.SetDestination(GoUnit.transform.position);
            comNavMeshUnit.SetStop(true);

            stunTime = apply.Buff_Par[0];

            stunEffect = NewApplyEffect(87, Vector3.zero);

            GameManager.Inst.StartCoroutine(SetStun());
        }

        /// <summary>
        /// Releases each buff and debuff effect and empties both lists.
        /// </summary>
        protected void RemoveBuff()
        {
            if (buffs != null)
            {
                for (int i = 0; i < buffs.Count; ++i)
                {
                    if (buffs[i].Effect != null)
                    {
                        Global.Manager.Resource.Release(buffs[i].Effect, false);
                    }
                }
                buffs.Clear();
            }

            if (debuffs != null)
            {
                for (int i = 0; i < debuffs.Count; ++i)
                {
                    if (debuffs[i].Effect != null)
                    {
                        Global.Manager.Resource.Release(debuffs[i].Effect, false);
                    }
                }

                debuffs.Clear();
            }
        }

        #region 외부 함수--------------------------------------
        
        /// <summary>
        /// Uses the given clip index when it is within range, otherwise a random one (Random.Range
        /// excludes the count). The choice is stored per state. A run clip also sets the agent's
        /// speed scale: 0 uses WALKORRUN, 1 WALK and 2 RUN.
        /// </summary>
        private void ChangeAnimationClip
            (LDControlState.AnimationState animState, int changeClipIndex = -1)
        {
            if (null == pawn)
            {
                return;
            }
            int randomIndex = 0;
            LDPawn.OverrideClipInfo tempOverrideClipData = pawn.GetOverrideClipInfo(animState);
            if(null==tempOverrideClipData)
            {
                return;
            }
            if (-1 != changeClipIndex 
                && 0 <= changeClipIndex 
                && tempOverrideClipData.ltOverrideClips.Count > changeClipIndex)
            {
                randomIndex = changeClipIndex;
            }
            else
            {
                randomIndex 
                    = UnityEngine.Random.Range
                    (0, tempOverrideClipData.ltOverrideClips.Count);
            }
            
            pawn.ReplaceOverrideClip(animState, randomIndex);

            tempOverrideClipData = null;
            switch (animState)
            {
                case LDControlState.AnimationState.State_Idle:
                    idleAnimClipIndex = randomIndex;
                    break;
                case LDControlState.AnimationState.State_Attack:
                    attackAnimClipIndex = randomIndex;
                    break;
                case LDControlState.AnimationState.State_Die:
                    dieAnimClipIndex = randomIndex;
                    break;
                case LDControlState.AnimationState.State_Run:
                    runAnimClipIndex = randomIndex;
                    if (0 == runAnimClipIndex)
                    {
                        comNavMeshUnit.SetSpeedScale(this.Data.Desc.WALKORRUN, TimeScale);
                    }
                    else if (1 ==  runAnimClipIndex)
                    {
                        comNavMeshUnit.SetSpeedScale(this.Data.Desc.WALK, TimeScale);
                    }
                    else if (2 == runAnimClipIndex)
                    {
                        comNavMeshUnit.SetSpeedScale(this.Data.Desc.RUN, TimeScale);
                    }
                    break;
            }
        }

        /// <summary>
        /// End of a locked animation: it switches off the weapon trail and releases the lock before
        /// requesting IDLE, since SetAni would ignore IDLE while locked.
        /// </summary>
        public void OnAnimFinished_SetDefault(string str = "")
        {
            if(weaponAttacher)
            {
                weaponAttacher.SetWeaponTrail(false);
            }

            bAnimLock = false;
            SetState(Enum.UNIT_STATE.IDLE);
            SetAni(Enum.UNIT_ANI.IDLE);
        }

        /// <summary>
        /// Enemy attack finished: it plays idle, which returns to default when done, and rolls a
        /// new random attack clip for the next attack.
        /// </summary>
        private void OnAnimFinished_Attack(string str)
        {
            pawn.SetAnimationState(0,
                LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Idle),
                OnAnimFinished_SetDefault);
            ChangeAnimationClip(LDControlState.AnimationState.State_Attack);
        }

        /// <summary>
        /// Spawn finished: the unit returns to default and its agent is switched on.
        /// </summary>
        private void OnAnimFinished_Spawn(string str)
        {
            OnAnimFinished_SetDefault();
            comNavMeshUnit.SetEnable(true);
        }

        /// <summary>
        /// pc 공격 시 콤보처리
        /// </summary>
        /// <param name="str"></param>
        private void OnAnimFinished_PlayerAttack(string str)
        {
            if (Target != null && Target == prevTarget && Target.State != Enum.UNIT_STATE.DEAD
                && manager.IsEnd == false)
            {
                if (0 <= atkState && atkState < 2)
                {
                    atkState++;
                }
                else
                {
                    atkState = 0;
                }

                switch (atkState)
                {
                    case 1:
                        pawn.SetAnimationState(0,
                            LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Attack2),
                            OnAnimFinished_PlayerAttack);
                        break;
                    case 2:
                        pawn.SetAnimationState(0,
                            LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Attack3),
                            OnAnimFinished_PlayerAttack);
                        break;
                    default:
                        OnAnimFinished_SetDefault();
                        break;
                }
            }
            else
            {
                OnAnimFinished_SetDefault();
            }
        }
        #endregion
        
        #region 애니메이션 이벤트 콜백 함수-------------------

        /// <summary>
        /// 애니메이션 이벤트 콜백
        /// </summary>
        private void SetAnimationEventCallback()
        {
            if (null != pawn)
            {
                pawn.SetHitEventCallback(HitProcess);
                pawn.SetShootEventCallback(ShootProcess);
                pawn.SetEffectCallback(SetEffect);
                pawn.SetParticleEventCallback(ParticleCollision);
               
                pawn.SetSoundEventCallback(PlaySound);
                pawn.SetMoveEventCallback(PositionMove);
                pawn.SetTrailEventCallback(WeaponTrail);
            }
        }
        #endregion

        #region 스킬 콜백 호출 함수---------------------

        SoulCollect _sc;
        /// <summary>
        /// Applies priced damage. Helpers are never damaged. ENEMY_CRYSTAL units die on any hit and
        /// stop NPC spawning, and FEVERTIME units stay at 1 HP. On death it turns off colliders
        /// (except helpers), enters DEAD and stops the agent; enemies also launch a soul toward the
        /// helper's spine. Otherwise skill hits start a damage reaction, and short stuns are
        /// broken.
        /// </summary>
        private void SetDamage(BigInteger _value, bool useSkill = false)
        {
            if (GENERIC == Enum.UNIT_GENERIC.HELP_UNIT)
            {
                return;
            }

            nowHp -= _value;

            if (this.Data.Group == Enum.UNIT_GROUP.ENEMY_CRYSTAL)
            {
                nowHp = 0;
                manager.StopNPCSpanwCoroutine();
                NewApplyEffect(42, GoUnit.transform.position);
            }

            if (this.Data.Group == Enum.UNIT_GROUP.FEVERTIME)
            {
                nowHp = 1;
                pawn.SetAnim("Fevertime_Slime_Damaged 1");
            }

            manager.ResetGameTTL();
            hpBar.MoveBar((NowHP / MaxHP).ToFloat());

            if (nowHp <= 0)
            {
                pawn.SetMaterialFlash(0.0f);
                if (this.Data.GENERIC != Enum.UNIT_GENERIC.HELP_UNIT)
                {
                    pawn.SetColliderState(false);
                }

                SetState(App.Enum.UNIT_STATE.DEAD);
                comNavMeshUnit.SetStop(true);
                deadTTL = _DEADTTL;
                stunTime = 0f;
                damagedTime = 0.0f;

                if (manager.Helper != null && manager.Helper.pawn != null && this.Data.Group == Enum.UNIT_GROUP.ENEMY)
                {
                    if (_sc == null)
                    {
                        _sc = goUnit.GetComponent<SoulCollect>();
                    }

                    if (_sc == null)
                    {
                        _sc = goUnit.AddComponent<SoulCollect>();
                    }

                    _sc.Init(GoUnit.transform.position,
                        manager.Helper.pawn.FindTransformByName(EFXAttachSlot.Attach_Spine),
                        this.Data.Idx, manager.GetMonsterDeadGold());
                }
            }
            else
            {
                if (unit.Group == Enum.UNIT_GROUP.ENEMY || unit.Group == Enum.UNIT_GROUP.PLAYER)
                {
                    // A reaction starts only for skill hits on a unit that is not stunned, not
                    // already reacting and not casting. The reaction lasts the DAMAGED clip
                    // length, and a running DamagedMotion is replaced.
                    if (useSkill && State != Enum.UNIT_STATE.STUN && damagedTime == 0.0f && aniNow != Enum.UNIT_ANI.SKILL_CAST)
                    {
                        comNavMeshUnit.SetDestination(goUnit.gameObject.transform.position);
                        target = null;
                        SetState(App.Enum.UNIT_STATE.DAMAGED);
                        damagedTime = SetAni(App.Enum.UNIT_ANI.DAMAGED);

                        if (co_DamagedMotion != null)
                        {
                            GameManager.Inst.StopCoroutine(co_DamagedMotion);
                        }
                        co_DamagedMotion = GameManager.Inst.StartCoroutine(DamagedMotion(damagedTime));
                    }
                }

                if (stunTime > 0 && stunTime < 2f)
                {
                    stunTime = -1f;
                }
            }
        }

        /// <summary>
        /// Scratch fields for GetDamage, reused across calls.
        /// </summary>
        float _GetDamage_Hit;
        float _GetDamage_Rate;
        float _GetDamage_fAtkRate;
        float _GetDamage_criVal;
        float _GetDamage_evd;
        float _GetDamage_crit;
        float _GetDamage_cpow;
        bool _GetDamage_bCheckPC;
        BigInteger _GetDamage_damage = new BigInteger();
        float _GetDamage_Debuff = 1f;
        /// <summary>
        /// Prices one hit of sender's current skill on target and returns 0 on any guard or a miss.
        /// For NEAR, PROJECTILE and MOVE_ATTACK, rate = (1 + (level − 1) × Value_Level) ×
        /// Parameter[0], so level 3, 0.1 and 1.5 give 1.8. Crits multiply by crit power less crit
        /// defence, DEF is subtracted with a floor of 1, and PC or shaman-summon senders scale by
        /// the attack-attribute table against the target's attribute.
        /// </summary>
        public BigInteger GetDamage(NewGameUnit sender, NewGameUnit target, out bool bCritical, out bool bDebuff, bool _isParticle = false)
        {
            bCritical = false;
            bDebuff = false;

            if (sender == null || target == null)
            {
                return 0;
            }

            if (sender.Target == null)
            {
                return 0;
            }

            if (sender.pSkill == null)
            {
                return 0;
            }

            if (target.State == Enum.UNIT_STATE.DEAD)
            {
                return 0;
            }

            if (target.GENERIC == Enum.UNIT_GENERIC.HELP_UNIT)
            {
                return 0;
            }

            _GetDamage_Hit = manager.HIT(sender.Data, sender.Buffs) - manager.DOD(target.unit);
            if (_GetDamage_Hit < 0.01f)
            {
                _GetDamage_Hit = 0.01f;
            }

            _GetDamage_Rate = UnityEngine.Random.Range(0f, 1f);
            if (_GetDamage_Hit < _GetDamage_Rate)
            {
                return 0;
            }

            _GetDamage_fAtkRate = Mathf.Max(1f, _GetDamage_fAtkRate);

            switch ((Enum.SKILL_TYPE)sender.pSkill.Desc.Type)
            {
                case Enum.SKILL_TYPE.NEAR:
                case Enum.SKILL_TYPE.PROJECTILE:
                case Enum.SKILL_TYPE.MOVE_ATTACK:
                    _GetDamage_fAtkRate = 1f + ((sender.pSkill.ApplySkill.Parent.Level - 1) * sender.pSkill.ApplySkill.Value_Level);
                    _GetDamage_fAtkRate *= sender.pSkill.ApplySkill.Parameter[0];
                    break;
                case Enum.SKILL_TYPE.BUFF:
                    break;
            }

            _GetDamage_damage = manager.ATK(sender.Data, sender.Buffs) * (BigInteger)_GetDamage_fAtkRate;
            _GetDamage_cpow = 0;
            _GetDamage_criVal = sender.CritValue() / 100f;

            _GetDamage_evd = manager.EVD_CRIT(target.Data, target.Buffs);
            _GetDamage_crit = manager.CRIT(sender.Data, sender.Buffs, _GetDamage_evd);

            if (sender.pSkill != null)
            {
                _GetDamage_crit = sender.CalcTriggerBuff(_GetDamage_crit, (int)Enum.STATS.CRI, sender.pSkill.ApplySkill.BuffList);
                if (bCritical = (_GetDamage_criVal <= _GetDamage_crit))
                {
                    _GetDamage_cpow = manager.CPOW(sender.Data, 0);
                    _GetDamage_cpow = sender.CalcTriggerBuff(_GetDamage_cpow, (int)Enum.STATS.CPOW, sender.pSkill.ApplySkill.BuffList);
                    _GetDamage_cpow -= manager.CPOW_DEF(target.Data, target.Buffs);
                    _GetDamage_damage *= (BigInteger)_GetDamage_cpow;
                }
            }

            // 최소값 1
            _GetDamage_damage -= manager.DEF(target.unit, target.Buffs);
            if (_GetDamage_damage < 1)
            {
                _GetDamage_damage = 1;
            }

            sender.AddDamageValue(_GetDamage_damage);

            bDebuff = false;
            _GetDamage_bCheckPC = false;
            _GetDamage_Debuff = 1f;

            if (sender.Data.GENERIC == Enum.UNIT_GENERIC.PC_UNIT)
            {
                _GetDamage_bCheckPC = true;
            }

            if (_GetDamage_bCheckPC == false && sender.IsShamanSummon())
            {
                _GetDamage_bCheckPC = true;
            }

            // bDebuff marks matchups that take a non-default table multiplier, plus BOTH against
            // PHYSICAL. SetTargetHitEffect then skips the normal hit effect for those.
            if (_GetDamage_bCheckPC)
            {
                TableConst tableConst = Core.Utils.Singleton<TableConst>.Instance;
                Enum.UNIT_TYPE_AIRGROUND targetAttribute = target.Data.Desc.ATK_Attribute;

                switch (sender.Data.Desc.ATK_Attribute)
                {
                    case Enum.UNIT_TYPE_AIRGROUND.PHYSICAL:
                        if (targetAttribute == Enum.UNIT_TYPE_AIRGROUND.MAGIC)
                        {
                            _GetDamage_Debuff = tableConst.ATTACK_DEBUFF_P_M;
                            bDebuff = true;
                        }
                        else if (targetAttribute == Enum.UNIT_TYPE_AIRGROUND.PHYSICAL || targetAttribute == Enum.UNIT_TYPE_AIRGROUND.BOTH)
                        {
                            _GetDamage_Debuff = tableConst.ATTACK_DEBUFF_Default;
                        }
                        break;
                    case Enum.UNIT_TYPE_AIRGROUND.MAGIC:
                        if (targetAttribute == Enum.UNIT_TYPE_AIRGROUND.PHYSICAL)
                        {
                            _GetDamage_Debuff = tableConst.ATTACK_DEBIFF_M_P;
                            bDebuff = true;
                        }
                        else if (targetAttribute == Enum.UNIT_TYPE_AIRGROUND.MAGIC || targetAttribute == Enum.UNIT_TYPE_AIRGROUND.BOTH)
                        {
                            _GetDamage_Debuff = tableConst.ATTACK_DEBUFF_Default;
                        }
                        break;
                    case Enum.UNIT_TYPE_AIRGROUND.BOTH:
                        if (targetAttribute == Enum.UNIT_TYPE_AIRGROUND.PHYSICAL)
                        {
                            _GetDamage_Debuff = tableConst.ATTACK_DEBUFF_Default;
                            bDebuff = true;
                        }
                        else if (targetAttribute == Enum.UNIT_TYPE_AIRGROUND.MAGIC)
                        {
                            _GetDamage_Debuff = tableConst.ATTACK_DEBUFF_B_M;
                            bDebuff = true;
                        }
                        else if (targetAttribute == Enum.UNIT_TYPE_AIRGROUND.BOTH)
                        {
                            _GetDamage_Debuff = tableConst.ATTACK_DEBUFF_Default;
                        }
                        break;
                }
            }

            _GetDamage_damage *= (BigInteger)_GetDamage_Debuff;
            return _GetDamage_damage;
        }

        /// <summary>
        /// The standard hit effect plays only when no attribute penalty applied.
        /// </summary>
        private void SetTargetHitEffect(bool _bDebuff, NewGameUnit _Target)
        {
            if (_bDebuff == false)
            {
                _Target.NewApplyEffect(1, _Target.goUnit.transform.position);
            }
        }

        /// <summary>
        /// Hits the current target if it is ready, not dead or spawning, and its squared distance
        /// less 0.01 is within hitDist squared. Fever stages use the stop distance instead. The
        /// target gets the number, damage, hit effect and flash, may retarget this unit, and is
        /// stunned if requested and still alive.
        /// </summary>
        protected void TargetHit(float hitDist = 3f, bool useSkill = false, bool isStun = false)
        {
            if (Target == null || Target.State == Enum.UNIT_STATE.DEAD || Target.State == Enum.UNIT_STATE.SPAWN)
            {
                return;
            }

            if (Target.bInitObjectData == false)
            {
                return;
            }

            if (manager.isFeverStage)
            {
                hitDist = comNavMeshUnit.StopDistance;
            }

            float dist = (GoUnit.transform.position - Target.GoUnit.transform.position).sqrMagnitude;
            if (dist - 0.01f <= hitDist * hitDist)
            {
                bool bCritical;
                bool bDebuff = false;
                BigInteger damage = GetDamage(this, Target, out bCritical, out bDebuff);

                Target.DisplayDamage(false, -damage, bCritical);
                Target.SetDamage(damage, useSkill);
                SetTargetHitEffect(bDebuff, Target);

                if (Target.pawn != null)
                {
                    Target.pawn.ApplyDamageEffect(0.75f, 0.1f);
                }

                ChangeTarget(Target);

                if (isStun && Target.State != Enum.UNIT_STATE.DEAD)
                {
                    Target.ApplyStun(pSkill.ApplySkill);
                }
            }
        }

        /// <summary>
        /// If the hit unit was targeting a helper, it switches to this unit, which pulls aggro away
        /// from helpers.
        /// </summary>
        private void ChangeTarget(NewGameUnit _unit)
        {
            if (_unit.target != null && _unit.target.Data.GENERIC == Enum.UNIT_GENERIC.HELP_UNIT)
            {
                _unit.target = this;
            }
        }

        /// <summary>
        /// Cone hit over all managed units. NPCs also test the helper, which is held by the manager
        /// separately.
        /// </summary>
        protected void ForwardRangeHit(float hitDist = 3f, float hitRange = 120f, bool useSkill = false, bool isStun = false)
        {
            foreach (NewGameUnit newUnit in manager.newctrlList.Units)
            {
                __ForwardRangeHit(newUnit, hitDist, hitRange, useSkill, isStun);
            }

            if (GENERIC == Enum.UNIT_GENERIC.NPC_UNIT && manager.Helper != null)
            {
                __ForwardRangeHit(manager.Helper, hitDist, hitRange, useSkill, isStun);
            }
        }

        float __ForwardRangeHit_dist;
        float __ForwardRangeHit_dot;
        bool __ForwardRangeHit_bCritical;
        bool __ForwardRangeHit_bDebuff;
        BigInteger __ForwardRangeHit_damagevalue = new BigInteger();
        Vector3 __ForwardRangeHit_relativePoint = new Vector3();
        /// <summary>
        /// Skips units of the same GENERIC, same-group summons, and units not ready, dead or
        /// spawning. The victim must be in front (positive local z), within hitDist, and inside the
        /// cone. For example, hitRange 120 gives a half-angle of 60°, so a dot of cos 60° = 0.5 or
        /// more hits.
        /// </summary>
        private void __ForwardRangeHit(NewGameUnit newUnit, float hitDist = 3f, float hitRange = 120f, bool useSkill = false, bool isStun = false)
        {
            if (newUnit == null)
            {
                return;
            }

            if (newUnit.GENERIC == GENERIC)
            {
                return;
            }

            if (newUnit.GENERIC == Enum.UNIT_GENERIC.SUMMON_UNIT || GENERIC == Enum.UNIT_GENERIC.SUMMON_UNIT)
            {
                if (this.Data.Group == newUnit.Data.Group)
                {
                    return;
                }
            }

            if (newUnit.bInitObjectData == false)
            {
                return;
            }

            if (newUnit.State == Enum.UNIT_STATE.DEAD || newUnit.State == Enum.UNIT_STATE.SPAWN)
            {
                return;
            }

            if (manager.isFeverStage)
            {
                hitDist = comNavMeshUnit.StopDistance;
            }

            __ForwardRangeHit_relativePoint = GoUnit.transform.InverseTransformPoint(newUnit.GoUnit.transform.position);
            if (__ForwardRangeHit_relativePoint.z <= 0f)
            {
                return;
            }

            __ForwardRangeHit_dist = (GoUnit.transform.position - newUnit.GoUnit.transform.position).sqrMagnitude;
            if (__ForwardRangeHit_dist - 0.01f > hitDist * hitDist)
            {
                return;
            }

            __ForwardRangeHit_dot = Vector3.Dot(GoUnit.transform.forward, (newUnit.GoUnit.transform.position - GoUnit.transform.position).normalized);
            if (Mathf.Cos(Mathf.Deg2Rad * (hitRange * 0.5f)) <= __ForwardRangeHit_dot)
            {
                __ForwardRangeHit_bDebuff = false;
                __ForwardRangeHit_damagevalue = GetDamage(this, newUnit, out __ForwardRangeHit_bCritical, out __ForwardRangeHit_bDebuff);

                newUnit.DisplayDamage(false, -__ForwardRangeHit_damagevalue, __ForwardRangeHit_bCritical);
                newUnit.SetDamage(__ForwardRangeHit_damagevalue, useSkill);
                SetTargetHitEffect(__ForwardRangeHit_bDebuff, newUnit);

                if (newUnit.pawn != null)
                {
                    newUnit.pawn.ApplyDamageEffect(0.75f, 0.1f);
                }

                ChangeTarget(newUnit);

                if (isStun && newUnit.State != Enum.UNIT_STATE.DEAD)
                {
                    newUnit.ApplyStun(pSkill.ApplySkill);
                }
            }
        }

        /// <summary>
        /// Circle hit around the given transform, or around this unit when none is given.
        /// </summary>
        protected void FullRangeHit(float hitDist = 3f, Transform target = null, bool useSkill = false, bool isStun = false)
        {
            foreach (NewGameUnit newUnit in manager.newctrlList.Units)
            {
                __FullRangeHit(newUnit, hitDist, target, useSkill, isStun);
            }
        }

        BigInteger _damagevalue = new BigInteger();
        private void __FullRangeHit(NewGameUnit newUnit, float hitDist = 3f, Transform target = null, bool useSkill = false, bool isStun = false)
        {
            if (newUnit.GENERIC == GENERIC)
            {
                return;
            }

            if (newUnit.GENERIC == Enum.UNIT_GENERIC.SUMMON_UNIT || GENERIC == Enum.UNIT_GENERIC.SUMMON_UNIT)
            {
                if (this.Data.Group == newUnit.Data.Group)
                {
                    return;
                }
            }

            if (newUnit.bInitObjectData == false)
            {
                return;
            }

            if (newUnit.State == Enum.UNIT_STATE.DEAD || newUnit.State == Enum.UNIT_STATE.SPAWN)
            {
                return;
            }

            if (manager.isFeverStage)
            {
                hitDist = comNavMeshUnit.StopDistance;
            }

            // The center is the passed transform when given, else this unit; the radius check
            // matches TargetHit's.
            Vector3 center = (target != null) ? target.position : GoUnit.transform.position;
            float dist = (center - newUnit.GoUnit.transform.position).sqrMagnitude;
            if (dist - 0.01f <= hitDist * hitDist)
            {
                bool bCritical;
                bool bDebuff = false;
                _damagevalue = GetDamage(this, newUnit, out bCritical, out bDebuff);

                newUnit.DisplayDamage(false, -_damagevalue, bCritical);
                newUnit.SetDamage(_damagevalue, useSkill);
                SetTargetHitEffect(bDebuff, newUnit);
                newUnit.pawn.ApplyDamageEffect(0.75f, 0.1f);
                ChangeTarget(newUnit);

                if (isStun && newUnit.State != Enum.UNIT_STATE.DEAD)
                {
                    newUnit.ApplyStun(pSkill.ApplySkill);
                }
            }
        }

        protected Coroutine co_ContinuanceDamage;
        protected int demageCount;
        /// <summary>
        /// Repeats one hit type count times with scaled delays: 1 target, 2 cone, 3 circle. The
        /// first delay is optional. The counter is a field, so running two of these at once shares
        /// it, and it is reset to 0 whenever the loop ends, including on game end.
        /// </summary>
        protected IEnumerator ContinuanceDamage(int count = 0, float delayTime = 0f, bool firstDelay = false, int type = 1, float dist = 0f, float degree = 0f, Transform target = null, bool useSkill = false)
        {
            if (firstDelay)
            {
                yield return new WaitForSeconds(delayTime * Global.Manager.UI.Data.GameSpeed.GetReversCurrentSpeed());
            }

            while (demageCount < count)
            {
                if (manager.IsEnd)
                {
                    break;
                }

                switch (type)
                {
                    case 1:
                        TargetHit(dist, useSkill);
                        break;
                    case 2:
                        ForwardRangeHit(dist, degree, useSkill);
                        break;
                    case 3:
                        FullRangeHit(dist, target, useSkill);
                        break;
                }

                demageCount++;
                yield return new WaitForSeconds(delayTime * Global.Manager.UI.Data.GameSpeed.GetReversCurrentSpeed());
            }

            demageCount = 0;
        }

        /// <summary>
        /// Knocks back valid opponents, skipping crystals. With needSync, the start delay is dist ÷
        /// effectSpeed, because syncRate reduces to 1 ÷ effectSpeed. At effectSpeed 2 a unit 4 away
        /// starts after 2. Angles up to 180 use a front cone within skillDist. Exactly 360 with
        /// fromTrans uses a circle around it. Any other angle pushes nobody.
        /// </summary>
        protected void KnockBackSkill(float time, float degree, float skillDist, float knockBackLimitDist, bool needSync = false, float effectSpeed = 1f, Transform fromTrans = null, bool damage = false)
        {
            float syncRate = 0f;
            if (needSync)
            {
                syncRate = skillDist / effectSpeed / skillDist;
            }

            Vector3 relativePoint = Vector3.zero;
            float dot;

            foreach (NewGameUnit newUnit in manager.newctrlList.Units)
            {
                if (newUnit.GENERIC == GENERIC)
                {
                    continue;
                }

                if (newUnit.GENERIC == Enum.UNIT_GENERIC.SUMMON_UNIT && this.Data.Group == newUnit.Data.Group)
                {
                    continue;
                }

                if (newUnit.bInitObjectData == false)
                {
                    continue;
                }

                if (newUnit.State == Enum.UNIT_STATE.DEAD || newUnit.State == Enum.UNIT_STATE.SPAWN)
                {
                    continue;
                }

                if (newUnit.Data.Group == Enum.UNIT_GROUP.ENEMY_CRYSTAL)
                {
                    continue;
                }

                if (degree <= 180f)
                {
                    relativePoint = GoUnit.transform.InverseTransformPoint(newUnit.GoUnit.transform.position);
                    if (relativePoint.z <= 0f)
                    {
                        continue;
                    }

                    float dist = Vector3.Distance(GoUnit.transform.position, newUnit.GoUnit.transform.position);
                    if (dist > skillDist)
                    {
                        continue;
                    }

                    dot = Vector3.Dot(GoUnit.transform.forward, (newUnit.GoUnit.transform.position - GoUnit.transform.position).normalized);
                    if (Mathf.Cos(Mathf.Deg2Rad * (degree * 0.5f)) <= dot)
                    {
                        KnockBackSimulator knockBack = newUnit.GoUnit.GetComponent<KnockBackSimulator>();
                        if (null == knockBack)
                        {
                            knockBack = newUnit.GoUnit.AddComponent<KnockBackSimulator>();
                        }

                        knockBack.enabled = true;
                        knockBack.SetSimulate(time, syncRate * dist, GoUnit, newUnit.GoUnit, knockBackLimitDist, OnKnockBackEnd, false);

                        if (damage)
                        {
                            KnockBackDamage(newUnit);
                        }
                    }
                }
                else if (degree == 360f && fromTrans != null)
                {
                    float dist = Vector3.Distance(fromTrans.position, newUnit.GoUnit.transform.position);
                    if (dist <= skillDist)
                    {
                        KnockBackSimulator knockBack = newUnit.GoUnit.GetComponent<KnockBackSimulator>();
                        if (null == knockBack)
                        {
                            knockBack = newUnit.GoUnit.AddComponent<KnockBackSimulator>();
                        }

                        knockBack.enabled = true;
                        knockBack.SetSimulate(time, syncRate * dist, fromTrans.gameObject, newUnit.GoUnit, knockBackLimitDist, OnKnockBackEnd, true);

                        if (damage)
                        {
                            KnockBackDamage(newUnit);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Knock-back damage always counts as a skill hit, so it can trigger a damage reaction.
        /// </summary>
        private void KnockBackDamage(NewGameUnit newUnit)
        {
            bool bCritical;
            bool bDebuff = false;
            _damagevalue = GetDamage(this, newUnit, out bCritical, out bDebuff);

            newUnit.DisplayDamage(false, -_damagevalue, bCritical);
            newUnit.SetDamage(_damagevalue, true);
            SetTargetHitEffect(bDebuff, newUnit);
            newUnit.pawn.ApplyDamageEffect(0.75f, 0.1f);
            ChangeTarget(newUnit);
        }

        /// <summary>
        /// Called when a knock-back simulation ends, to switch the simulator off.
        /// </summary>
        private void OnKnockBackEnd(KnockBackSimulator simulator)
        {
            if (simulator)
            {
                simulator.enabled = false;
            }
        }

        /// <summary>
        /// Called when a dash ends. Disabling the simulator is what tells GetNext's DASH case to
        /// return to IDLE.
        /// </summary>
        private void OnDashEnd(DashSimulator simulator)
        {
            if (simulator)
            {
                simulator.enabled = false;
            }
        }

        /// <summary>
        /// Every valid opponent within aggroDist, by squared distance, retargets to this unit and
        /// shows effect 88 slightly above itself.
        /// </summary>
        protected void AggroSkill(float aggroDist)
        {
            foreach (NewGameUnit newUnit in manager.newctrlList.Units)
            {
                if (newUnit.GENERIC == GENERIC)
                {
                    continue;
                }

                if (newUnit.GENERIC == Enum.UNIT_GENERIC.SUMMON_UNIT && this.Data.Group == newUnit.Data.Group)
                {
                    continue;
                }

                if (newUnit.bInitObjectData == false)
                {
                    continue;
                }

                if (newUnit.State == Enum.UNIT_STATE.DEAD || newUnit.State == Enum.UNIT_STATE.SPAWN)
                {
                    continue;
                }

                if (newUnit.Data.Group == Enum.UNIT_GROUP.ENEMY_CRYSTAL)
                {
                    continue;
                }

                float dist = (GoUnit.transform.position - newUnit.GoUnit.transform.position).sqrMagnitude;
                if (dist <= aggroDist * aggroDist)
                {
                    newUnit.target = this;
                    bChangeTargetFlag = true;
                    newUnit.NewApplyEffect(88, new Vector3(0f, 0.5f, 0f));
                }
            }
        }

        /// <summary>
        /// Hit event from the attack animation: 1 hits the target, 2 a 120° cone, 3 a circle. Each
        /// uses the agent's stop distance as its range.
        /// </summary>
        public void HitProcess(int hitType)
        {
            switch (hitType)
            {
                case 1:
                    TargetHit(comNavMeshUnit.StopDistance);
                    break;
                case 2:
                    ForwardRangeHit(comNavMeshUnit.StopDistance, 120f);
                    break;
                case 3:
                    FullRangeHit(comNavMeshUnit.StopDistance);
                    break;
            }
        }

        protected void OnCompleteProjectile(int effect, Vector3 pos)
        {
            NewApplyEffect(effect, pos);
        }

        /// <summary>
        /// 애니메이션의 이펙트 처리
        /// </summary>
        /// <param name="effectIdx"></param>
        public void SetEffect(int effectIdx)
        {
            NewApplyEffect(effectIdx, Vector3.zero);
        }

        /// <summary>
        /// Sets the layer on the object and every descendant; null objects and children are
        /// skipped.
        /// </summary>
        private void SetLayerRecursively(GameObject obj, int newLayer)
        {
            if (null == obj)
            {
                return;
            }

            obj.layer = newLayer;

            foreach (Transform child in obj.transform)
            {
                if (null == child)
                {
                    continue;
                }
                SetLayerRecursively(child.gameObject, newLayer);
            }
        }

        /// <summary>
        /// A lethal move can start only for a PC unit when no info panel is open, the stage is
        /// neither fever nor jumping, no lethal is already running, and the manager reports this
        /// PC's index with a full charge. It then sets LethalEvent.
        /// </summary>
        private bool StartLethal()
        {
            if (Global.Manager.UI.Panel.IsActive(App.Enum.UI_PANEL.GAME_INFO_PANEL) == true)
            {
                return false;
            }

            if (manager.isFeverStage)
            {
                return false;
            }

            if (manager.State == App.Enum.STAGE_STATE.JUMP)
            {
                return false;
            }

            if (LethalEvent == true)
            {
                return false;
            }

            if(eGENERIC != App.Enum.UNIT_GENERIC.PC_UNIT)
            {
                return false;
            }

            if (manager.GetLethalPCIndex() == this.Data.Idx && manager.ISChargeLethal())
            {
                LethalEvent = true;
                return true;
            }

            return false;
        }
        List<GameObject> listLethalEventEffect = new List<GameObject>();
        /// <summary>
        /// 초필살처리
        /// </summary>
        public void SetLethal(GameObject effect)
        {
            if (this.Data.GENERIC == Enum.UNIT_GENERIC.HELP_UNIT)
            {
                effect.layer = LayerMask.NameToLayer("PC");
                foreach (Transform child in effect.transform)
                {
                    SetLayerRecursively(child.gameObject, LayerMask.NameToLayer("PC"));
                }

                for (int i = 0; i < Global.Manager.Battle.Now.newctrlList.Units.Count; ++i)
                {
                    NewGameUnit newGameUnit =
                        Global.Manager.Battle.Now.newctrlList.Units[i];

                    if (newGameUnit.Data.Idx == this.Data.Idx)
                    {
                        newGameUnit.RefreshSpeed(fCurrentTimeScale);
                    }
                    else
                    {
                        newGameUnit.RefreshSpeed(0);
                    }
                }

                listLethalEventEffect.Add(effect);
                
            }
            else if (LethalEvent == true)
            {
                if (manager.IsLethal == false)
                {
                    manager.SetLethal(GoUnit.transform.position, this.Data.Idx, false, 0.7f);
                }
                effect.layer = LayerMask.NameToLayer("PC");
                foreach (Transform child in effect.transform)
                {
                    SetLayerRecursively(child.gameObject, LayerMask.NameToLayer("PC"));
                }

                for (int i = 0; i < Global.Manager.Battle.Now.newctrlList.Units.Count; ++i)
                {
                    NewGameUnit newGameUnit =
                        Global.Manager.Battle.Now.newctrlList.Units[i];

                    if (newGameUnit.Data.Idx == this.Data.Idx)
                    {
                        newGameUnit.RefreshSpeed(fCurrentTimeScale);
                    }
                    else
                    {
                        newGameUnit.RefreshSpeed(GlobalInspector.Instance.GAME_LETHAL_TIME_);
                    }
                }

                
                listLethalEventEffect.Add(effect);
            }
        }

        /// <summary>
        /// Runs the teardown only once per sequence, because the flag is cleared first.
        /// </summary>
        public void EndLethal()
        {
            if (LethalEvent == false)
            {
                return;
            }
            LethalEvent = false;
            _EndLethal();

        }

        /// <summary>
        /// Tells the manager the lethal ended at this unit's position (origin if the object is
        /// gone), moves recorded effects back to layer 0, and gives every unit this unit's speed.
        /// </summary>
        void _EndLethal()
        {
            
            manager.ClearLethal();

            if (GoUnit == null) manager.SetLethal(Vector3.zero, this.Data.Idx, true, 1f);
            else manager.SetLethal(GoUnit.transform.position, this.Data.Idx, true, 1f);

            if (listLethalEventEffect.Count > 0)
            {
                foreach (GameObject obj in listLethalEventEffect)
                {
                    SetLayerRecursively(obj, 0);
                }
                listLethalEventEffect.Clear();
            }
          

            for (int i = 0; i < Global.Manager.Battle.Now.newctrlList.Units.Count; ++i)
            {
                NewGameUnit newGameUnit = Global.Manager.Battle.Now.newctrlList.Units[i];
                newGameUnit.RefreshSpeed(fCurrentTimeScale);
            }
        }

        /// <summary>
        /// 스킬 처리
        /// </summary>
        /// <param name="source"></param>
        /// <param name="effect"></param>
        public virtual void SkillProcess(ReserveSource source,GameObject effect)
        { 
            if (source.effectType == App.Enum.EffectType.Lethal)
            {
                source.effectEvt = App.Enum.EffectEvent.Cast_End;
            }
            if (LethalEvent == true)
            {
                SetLethal(effect);
            }
            
            if (source.effectEvt == App.Enum.EffectEvent.Cast_Start)
            {   
               int cachedSkillIdx = source.skill;
                if (GameManager.Inst.GetVoiceSound(ref cachedSkillIdx))
                {
                    PlaySound(cachedSkillIdx);
                }
            }
            else if (source.effectEvt == App.Enum.EffectEvent.Cast_End)
            {
                if (GENERIC == Enum.UNIT_GENERIC.PC_UNIT)
                {
                    EndLethal();
                }
                else if (GENERIC == Enum.UNIT_GENERIC.HELP_UNIT)
                {
                    GameManager.Inst.StartCoroutine(ContinuanceEndLethal());
                }
            }
            
        }

        /// <summary>
        /// After a short scaled wait it ends the lethal, then keeps LethalEvent set for the
        /// helper's skill time plus one second (scaled) plus 0.5, so StartLethal refuses a new
        /// lethal during that window.
        /// </summary>
        IEnumerator ContinuanceEndLethal()
        {
            if (LethalEvent == true)
            {
                yield return new WaitForSeconds(0.2f * Global.Manager.UI.Data.GameSpeed.GetReversCurrentSpeed());
                _EndLethal();

                yield return new WaitForSeconds( (manager.Helper._SkillTime + 1.0f) * Global.Manager.UI.Data.GameSpeed.GetReversCurrentSpeed() + 0.5f);
                LethalEvent = false;
            }
        }
    
        /// <summary>
        /// Spawns the projectile only while the target is within stop distance squared, passing
        /// this unit so the effect's ParticleTrigger knows its shooter.
        /// </summary>
        public void ShootProcess(int effectIdx)
        {
            if (Target == null)
            {
                return;
            }

            float dist = (goUnit.transform.position - Target.goUnit.transform.position).sqrMagnitude;
            if (dist <= comNavMeshUnit.StopDistance * comNavMeshUnit.StopDistance)
            {
                NewApplyEffect(effectIdx, this.GoUnit.transform.position, this);
            }
        }

        ColliderInfo colliderInfo;
        BigInteger __damagevalue;
        /// <summary>
        /// Projectile hit on this unit. It applies only when the shot's target group matches this
        /// unit, a combined group covers it, or the unit is FEVERTIME, and the unit is ready and
        /// not dead or spawning. The shooter prices the damage; piercing shots count as skill hits,
        /// while shots that die on impact do not and are stopped. The shooter retargets this unit
        /// if it was chasing a helper.
        /// </summary>
        public void ParticleCollision(GameObject obj)
        {
            colliderInfo = obj.GetComponent<ColliderInfo>();

            if (colliderInfo == null)
            {
                return;
                
            }

            // In PvP heroes shoot from both sides: a shot hits the side opposite its shooter.
            Enum.UNIT_GROUP targetGroup = colliderInfo.TargetGroup;
            if (manager.Mode == Enum.GAME_MODE.PVP && colliderInfo.GameUnit != null)
            {
                targetGroup = colliderInfo.GameUnit.AttackGroup;
            }

            if(targetGroup == unit.Group ||
               (targetGroup == Enum.UNIT_GROUP.PLAYER_N_HELPER 
               && (unit.Group == Enum.UNIT_GROUP.PLAYER || unit.Group == Enum.UNIT_GROUP.HELPER)) ||
                (targetGroup == Enum.UNIT_GROUP.ENEMY_N_CRYSTAL
               && (unit.Group == Enum.UNIT_GROUP.ENEMY || unit.Group == Enum.UNIT_GROUP.ENEMY_CRYSTAL)) ||
                unit.Group == Enum.UNIT_GROUP.FEVERTIME
               )
            {
                if (bInitObjectData == false)
                {
                    return;
                }

                if (State == Enum.UNIT_STATE.DEAD || State == Enum.UNIT_STATE.SPAWN)
                {
                    return;
                }    
                    
                if (colliderInfo == null || colliderInfo.GameUnit == null)
                {
                    return;
                }

                bool bCritical; bool bDebuff = false;
                __damagevalue = colliderInfo.GameUnit.GetDamage(colliderInfo.GameUnit, this, out bCritical, out bDebuff, true);

                this.DisplayDamage(false, -__damagevalue, bCritical);
                this.SetDamage(__damagevalue, !colliderInfo.CollisionWithDestroy);
                this.SetTargetHitEffect(bDebuff, this);
                pawn.ApplyDamageEffect(0.75f, 0.1f);

                if (colliderInfo.SoundIndex != 0)
                {
                    this.PlaySound(colliderInfo.SoundIndex);
                }

                this.ChangeTarget(colliderInfo.GameUnit);

                if (colliderInfo.CollisionWithDestroy == true)
                {
                    colliderInfo.ParticleStopDelegate();
                }
            }
        }

        /// <summary>
        /// Plays only indices present in the sound table. IsSpeed 0 plays at speed 1, anything else
        /// follows the current game speed.
        /// </summary>
        protected virtual void PlaySound(int index)
        {
            if (Core.Utils.Singleton<Table.Manager>.Inst.Data.pSound.Items.ContainsKey(index))
            {
                Table.Sheet.Sound.Item item = Core.Utils.Singleton<Table.Manager>.Inst.Data.pSound.Items[index];
                float fSpeed = (item.IsSpeed == 0) ? 1f : Global.Manager.UI.Data.GameSpeed.GetCurrentSpeed();
                NGUITools.PlaySound(Global.Manager.Resource.LoadAudioClip(index), 1F, fSpeed);
            }
        }

        /// <summary>
        /// Move event 20502 picks a target through NewFindUnit within the skill's distance, then
        /// places the pawn one unit past the target along z and turns it toward where the target
        /// was. Other indices do nothing.
        /// </summary>
        public void PositionMove(int index)
        {
            if (index == 20502)
            {
                NewGameUnit target = manager.NewFindUnit(this, 2, pSkill.Desc.Distance);
                if (target != null)
                {
                    this.target = target;
                }

                if (Target != null && Target.GoUnit != null)
                {
                    Vector3 dest = Target.GoUnit.transform.position;
                    Vector3 source = pawn.transform.position;
                    Vector3 dir = dest - source; dir.y = 0.0f;
                    float f = 1.0f;
                    pawn.transform.position = new Vector3(dest.x, dest.y, dest.z + f);
                    Quaternion lookAt = Quaternion.LookRotation(dir);
                    pawn.transform.rotation = Quaternion.Lerp(pawn.transform.rotation, lookAt, 10.0f * Time.deltaTime);
                }
            }
        }
        
        WeaponAttacher weaponAttacher;
        /// <summary>
        /// Finds the WeaponAttacher lazily and turns the trail on for any nonzero flag. Without an
        /// attacher the event is ignored.
        /// </summary>
        private void WeaponTrail(int flag)
        {
            if (weaponAttacher == null)
            {
                if ((weaponAttacher = GoUnit.GetComponent<WeaponAttacher>()) == null)
                {
                    return;
                }
            }

            weaponAttacher.SetWeaponTrail(flag != 0 ? true : false);
        }
        #endregion
    }
}
