/*
 * LDPawn adds per-character animation, effect and event handling on top of Pawn. _Awake finds a
 * root bone and caches the collider, renderers and child bones, then applies the first configured
 * override clip for each animation state. Clip swaps go through one AnimatorOverrideController,
 * which is created on the first swap and wraps the animator's current controller.
 * NormalizeAnimation keeps the requested state's bool parameter true and clears every other one on
 * layer 0. A damage flash, bone lookup for effect attachment, and forwarding of animation,
 * particle and trigger events to single assigned callbacks share the caches built in _Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;


using Core.Utils;


public partial class LDPawn : Pawn
{

    public Avatar _Avatar;


    /// <summary>
    /// 오버라이드 클립 (동일한 스테이트에 대한 클립 확장) 리스트
    /// </summary>
    [HideInInspector]
    public List<OverrideClipInfo> ltOverrideClipInfos = new List<OverrideClipInfo>();


    /// <summary>
    /// 카메라 클립 (캐릭터 진입시 연출) 리스트
    /// </summary>
    [HideInInspector]
    public List<CameraClipInfo> ltCameraClipInfos = new List<CameraClipInfo>();

    /// <summary>
    /// 캐싱된 오버라이드 컨트롤러
    /// </summary>
    [HideInInspector]
    public AnimatorOverrideController kOverrideController;

    /// <summary>
    /// 사거리 표시
    /// </summary>
    [NonSerialized]
    [HideInInspector]
    public float fDebug_RenderBound = 0f;

    public AnimatorCullingMode _CullingMode = AnimatorCullingMode.CullUpdateTransforms;

    /// <summary>
    /// Set by _Awake to the first direct child whose name appears in ltBipRootNames; stays null
    /// when none match, and GetRoot then falls back to GetTransform().
    /// </summary>
    private Transform BipRoot;

    /// <summary>
    /// 피격 이펙트용 뮤텍스
    /// </summary>
    [HideInInspector] 
    bool bMutexDamageEffect = false;
    

    /// <summary>
    /// Invoked from OnEnable after base.OnEnable and before the capsule collider is switched back
    /// on.
    /// </summary>
    [HideInInspector]
    public System.Action OnNotify_Enable = null;
    /// <summary>
    /// Invoked last in OnDisable, after any running damage flash has been reset.
    /// </summary>
    [HideInInspector]
    public System.Action OnNotify_Disable = null;
    /// <summary>
    /// Invoked in OnDestroy after the override controller and clip list are released and before the
    /// animator is disabled.
    /// </summary>
    [HideInInspector]
    public System.Action OnNotify_Destroy = null;

    public bool distance;

    /// <summary>
    /// 본 이름 리스트
    /// </summary>
    private List<string> ltBipRootNames = new List<string> { "Bip001", "Bip01", "bip001", "bone_0001", "Dummy01"};

    /// <summary>
    /// Cached in _Awake from this GameObject only, not from children; SetColliderState does nothing
    /// when it is absent.
    /// </summary>
    private CapsuleCollider capsulCollider;
    /// <summary>
    /// Filled by RefreshRendererCache with this object's and its children's renderers; call
    /// RefreshRendererCache again if renderers are added after _Awake, or SetMaterialFlash will not
    /// reach them.
    /// </summary>
    private Renderer[] arrRenderers;
    /// <summary>
    /// Snapshot of active child transforms, this one included, taken once in _Awake;
    /// FindTransformByName searches only this array, so bones activated or added later are not
    /// found until _Awake runs again.
    /// </summary>
    private Transform[] boneArray = null;

    /// <summary>
    /// Returns the cached array itself, so callers see whatever RefreshRendererCache last stored.
    /// </summary>
    public Renderer[] ArrRenderer { get { return arrRenderers; } }


    /// <summary>
    /// Gives the detected root bone, or the pawn's own transform when no listed root name was
    /// found.
    /// </summary>
    public Transform GetRoot()
    {
        if( BipRoot == null )
            return GetTransform();

        return BipRoot;        
    }

    public override void OnPossessed(Controller kPossessedBy)
    {

        base.OnPossessed(kPossessedBy);

    }

    /// <summary>
    /// The animator is assigned before _Awake reruns because ReplaceOverrideClip returns at once
    /// while kAnimator is null; this order lets the configured override clips apply to the new
    /// animator.
    /// </summary>
    public override void SetAnimator(Animator _Animator)
    {
        base.kAnimator = _Animator;
        _Awake();
    }

    /// <summary>
    /// Rebuilds the bone, collider, renderer and bone-array caches and reapplies override clips; it
    /// runs again whenever SetAnimator is called.
    /// </summary>
    public override void _Awake()
    {
        base._Awake();

        // Cleared first so that a rerun through SetAnimator cannot keep a root bone from an
        // earlier hierarchy.
        BipRoot = null;

        //	찾는 루트 본 이름중 하나라도 찾아지면 바로 본 참조.
        foreach (string strLookupBipName in ltBipRootNames.ToArray())
        {
            // Transform.Find with a plain name searches only direct children, so the root bone
            // must sit directly under this object; names are tried in list order, so "Bip001" wins
            // over "Bip01" when both exist.
            Transform Root = GetTransform().Find( strLookupBipName );

            if( Root == null )
                continue;
            
            if (Root != null)
            {
                BipRoot = Root;
                break;
            }
        }
        
        capsulCollider = gameObject.GetComponent<CapsuleCollider>();;
        
        // Runs after the animator is assigned, so the first clip of each configured state replaces
        // the controller's default clip.
        OnInitOverrideAnimations();

        RefreshRendererCache();

        // The false argument leaves out inactive children, so bones that are hidden at this moment
        // cannot be found as attach points later.
        boneArray = gameObject.GetComponentsInChildren<Transform>(false);

        // Places a direct child named "shadow" at a local height of 0.08.
        SetShadowHeight(0.08f);
    }

    /// <summary>
    /// Binds each animation state's name string, as given by ConvAnimStateToString, on layer 0 to
    /// its OnAnimState_ handler; each handler then calls NormalizeAnimation for its own state.
    /// </summary>
    public override void OnInitAnimStateHandlers()
    {

        // Idle
        RegisterAnimationStateHander(0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Idle), OnAnimState_Idle);
        
        // Run
        RegisterAnimationStateHander(0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Run), OnAnimState_Run);
        
        // Damage
        RegisterAnimationStateHander(0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Damage), OnAnimState_Damage);
        
        // Stun
        RegisterAnimationStateHander(0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Stun), OnAnimState_Stun);
        
        // Attack
        RegisterAnimationStateHander(0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Attack), OnAnimState_Attack);

        // Attack2
        RegisterAnimationStateHander(0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Attack2), OnAnimState_Attack2);

        // Attack3
        RegisterAnimationStateHander( 0, LDControlState.ConvAnimStateToString( LDControlState.AnimationState.State_Attack3 ), OnAnimState_Attack3 );
        
        // Skill
        RegisterAnimationStateHander(0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Skill), OnAnimState_Skill);

        // Skill2
        RegisterAnimationStateHander(0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Skill2), OnAnimState_Skill2);

        // Skill3
        RegisterAnimationStateHander( 0, LDControlState.ConvAnimStateToString( LDControlState.AnimationState.State_Skill3 ), OnAnimState_Skill3 );

        // Die
        RegisterAnimationStateHander(0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Die), OnAnimState_Die);

        // Spawn
        RegisterAnimationStateHander(0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Spawn), OnAnimState_Spawn);

        // Jump
        RegisterAnimationStateHander( 0, LDControlState.ConvAnimStateToString( LDControlState.AnimationState.State_Jump ), OnAnimState_Jump );

        // Dash
        RegisterAnimationStateHander( 0, LDControlState.ConvAnimStateToString( LDControlState.AnimationState.State_Dash ), OnAnimState_Dash );

        
    }


    /// <summary>
    /// Walks the enum by integer index and casts each index back to a state, which assumes the
    /// state values run from 0 to count minus 1 without gaps. States with no entry, a null list or
    /// an empty list keep the controller's default clip. When several entries share a state, only
    /// the first one is used.
    /// </summary>
    public void OnInitOverrideAnimations()
    {
        if (ltOverrideClipInfos == null)
        {
            ltOverrideClipInfos = new List<OverrideClipInfo>();
        }

        for ( int iAnimStateIndex = 0; iAnimStateIndex < EnumUtility.GetEnumCount<LDControlState.AnimationState>(); iAnimStateIndex++)
        {
            LDControlState.AnimationState enAnimationState = (LDControlState.AnimationState) iAnimStateIndex;

            OverrideClipInfo kOverrideClipInfo = ltOverrideClipInfos.Find(x => x.enAnimationState == enAnimationState);
            if (kOverrideClipInfo == null || kOverrideClipInfo.ltOverrideClips == null || kOverrideClipInfo.ltOverrideClips.Count == 0)
            {
                continue;
            }

            ReplaceOverrideClip(enAnimationState, kOverrideClipInfo.ltOverrideClips[0]);

            kOverrideClipInfo = null;

        }
    }

    /// <summary>
    /// 캐릭터 애니메이션 오버라이드. clipIndex를 프레임단위로 변경할려면 오버라이드 되는 클립을 따로 추가(여기서 clipIndex는 ltOverrideClips에 해당하는 인덱스!!!)
    /// </summary>
    /// <param name="enAnimationState"></param>
    /// <param name="iClipIndex"></param>
    public void ReplaceOverrideClip(LDControlState.AnimationState enAnimationState, int iClipIndex)
    {
        var kOverrideClipInfo = GetOverrideClipInfo(enAnimationState);
        // Rejects a missing entry or an index at or past the end; with two clips, indices 0 and 1
        // pass and index 2 logs the error and returns.
        if (kOverrideClipInfo == null || ( kOverrideClipInfo != null && kOverrideClipInfo.ltOverrideClips.Count <= iClipIndex))
        {
            DebugX.LogError("ReplaceOverrideClip - clipIndex error!");
            return;
        }

        // Forwards to the clip overload, which performs the actual swap.
        ReplaceOverrideClip(enAnimationState, kOverrideClipInfo.ltOverrideClips[iClipIndex]);
    }

    /// <summary>
    /// 캐릭터 애니메이션 오버라이드
    /// </summary>
    /// <param name="enAnimationState"></param>
    public void ReplaceOverrideClip(LDControlState.AnimationState enAnimationState, AnimationClip kAnimationClip)
    {
        // Without an animator nothing is swapped and no override controller is created.
        if (kAnimator == null)
            return;

        // Created only on the first swap: it wraps the animator's current controller and replaces
        // it, so every later swap lands on this same override controller and earlier swaps stay in
        // effect.
        if (kOverrideController == null)
        {
            kOverrideController = new AnimatorOverrideController();

            kOverrideController.name = "CustomOverrideController";
            kOverrideController.runtimeAnimatorController = kAnimator.runtimeAnimatorController;
            kAnimator.runtimeAnimatorController = kOverrideController;
        }

        // The override is keyed by the clip name that ConvAnimClipNameByAnimState gives for the
        // state, so that name must match a clip in the wrapped controller for the swap to take
        // effect.
        kOverrideController[LDControlState.ConvAnimClipNameByAnimState(enAnimationState)] = kAnimationClip;

        // Update with zero delta applies the new clip in the same frame without advancing
        // animation time; it is skipped while the animator is inactive.
        if (kAnimator.isActiveAndEnabled)
            kAnimator.Update(0f);
    }

    /// <summary>
    /// 애니메이션 델리게이트 디스패처
    /// </summary>
    /// <param name="enNotify"></param>
    public void OnAnimNotify(AnimNotify enNotify)
    {
        // Converts the notify value to its name through EnumUtility and passes that string to
        // OnAnimationEvent, so renaming an AnimNotify member changes the event string listeners
        // receive.
        OnAnimationEvent(EnumUtility.GetEnumNameByType<AnimNotify>(enNotify));
    }

    /// <summary>
    /// 오버라이드 클립 반환
    /// </summary>
    /// <param name="enAnimationState"></param>
    /// <returns></returns>
    public OverrideClipInfo GetOverrideClipInfo(LDControlState.AnimationState enAnimationState)
    {
        // The list is set to null in OnDestroy; this lookup then returns null instead of throwing.
        if (ltOverrideClipInfos == null)
            return null;

        // Returns the first entry for the state, or null when none exists.
        return ltOverrideClipInfos.Find(x => x.enAnimationState == enAnimationState);
    }

    /// <summary>
    /// 오버라이드될 클립의 재생시간 반환
    /// </summary>
    /// <param name="enAnimationState"></param>
    /// <param name="iClipIndex"></param>
    /// <returns></returns>
    public float GetOverrideClipLength(LDControlState.AnimationState enAnimationState, int iClipIndex)
    {
        OverrideClipInfo kOverrideClipInfo = ltOverrideClipInfos.Find(x => x.enAnimationState == enAnimationState);
        // Gives 0 for a missing state or an index at or past the end; with three clips, index 3
        // returns 0f, and index 1 returns the second clip's length in seconds.
        if (kOverrideClipInfo == null || (kOverrideClipInfo != null && kOverrideClipInfo.ltOverrideClips.Count <= iClipIndex))
        {
            return 0f;
        }

        return kOverrideClipInfo.ltOverrideClips[iClipIndex].length;
    }

    /// <summary>
    /// 오버라이드될 클립의 수 반환
    /// </summary>
    /// <param name="enAnimationState"></param>
    /// <returns></returns>
    public int GetOverrideClipCount(LDControlState.AnimationState enAnimationState)
    {
        OverrideClipInfo kOverrideClipInfo = ltOverrideClipInfos.Find(x => x.enAnimationState == enAnimationState);
        // A state with no entry counts as zero clips.
        if (kOverrideClipInfo == null )
        {
            return 0;
        }

        return kOverrideClipInfo.ltOverrideClips.Count;
    }

    /// <summary>
    /// 원거리 발사체 같은경우 이펙트 파티클 attach 위치를 별도로 정의함 (실제 VFX 파일에 떡칠하지 않고 해주는 일종의 땜빵)
    /// </summary>
    /// <param name="kEFXObject"></param>
    public virtual void EFXAttachToLocator(GameObject kEFXObject)
    {

    }

    /// <summary>
    /// 피격 이펙트 적용
    /// </summary>
    public virtual void ApplyDamageEffect(float fBrightness, float fBulletTime)
    {
        // A coroutine cannot be started on an inactive GameObject, so hits on a hidden pawn
        // produce no flash.
        if (!gameObject.activeInHierarchy)
            return;

        // While one flash is running, further hits are ignored rather than restarting or
        // lengthening it.
        if (!bMutexDamageEffect)
        {
            StartCoroutine( Coroutine_DamageEffect(fBrightness, fBulletTime) );
        }
    }

    /// <summary>
    /// 피격 이펙트 코루틴
    /// </summary>
    /// <param name="fAmount"></param>
    /// <param name="fTime"></param>
    /// <returns></returns>
    IEnumerator Coroutine_DamageEffect(float fAmount, float fTime)
    {
        // The flag is set before flashing so that hits arriving during the wait are dropped by
        // ApplyDamageEffect.
        bMutexDamageEffect = true;

        SetMaterialFlash(fAmount);

        // WaitForSeconds uses scaled time, so the flash lasts longer in real time when
        // Time.timeScale is below 1.
        yield return new WaitForSeconds(fTime);

        // Calling without an argument writes the default 0 to _FlashAmount, which ends the flash.
        SetMaterialFlash();

        bMutexDamageEffect = false;
    }

    /// <summary>
    /// 머티리얼 텍스쳐 _FlashAmount값에 대비되는 연출 값만큼 쉐이딩 효과
    /// </summary>
    /// <param name="fAmount"></param>
    public virtual void SetMaterialFlash( float fAmount = 0f )
    {
        // Stays a no-op until RefreshRendererCache has found at least one renderer.
        if (arrRenderers == null || arrRenderers.Length <= 0)
            return;

        foreach (Renderer renderer in arrRenderers)
        {
            if (renderer == null)
                continue;

            for (int i = 0; i < renderer.sharedMaterials.Length; i++) {

                Material kMaterial = renderer.sharedMaterials[i];
                if (kMaterial == null) continue;

                // Only materials using one of these two shaders get _FlashAmount; all other
                // materials are left untouched.
                if (kMaterial.shader.name == "Unlit/UnlitShader_Flash" || kMaterial.shader.name == "MatCap/Vertex/Textured Multiply") {
                    // Reading renderer.materials gives this renderer its own material instances,
                    // so the flash does not spread to other pawns that share the asset; index i
                    // lines up with the sharedMaterials slot checked above.
                    Material mat = renderer.materials[i];
                    if (mat == null) continue;

                    mat.SetFloat("_FlashAmount", fAmount);
                }
            }
        }
    }

    /// <summary>
    /// 원래는 받은 AnimStateInfo로 애니메이션 사각 제어하려고 했는데 AnyState(트리거) 때문에 변경됨
    /// </summary>
    /// <param name="enAnimationState"></param>
    /// <param name="iLayerIndex"></param>
    public virtual void SetAnimationState( LDControlState.AnimationState enAnimationState, int iLayerIndex = 0 )
    {
        // Converts the enum to its state name and forwards on the given layer, 0 by default, with
        // no finish callback.
        SetAnimationState( iLayerIndex, LDControlState.ConvAnimStateToString(enAnimationState) , null );
    }

    /// <summary>
    /// 상태제어 중앙관리 함수
    /// </summary>
    /// <param name="iLayerIndex"></param>
    /// <param name="strAnimStateName"></param>
    /// <param name="kFinishCallback"></param>
    public override void SetAnimationState(int iLayerIndex, string strAnimStateName, System.Action<string> kFinishCallback = null)
    {
        // Adds nothing of its own; all state handling happens in the base Pawn implementation.
        base.SetAnimationState(iLayerIndex, strAnimStateName, kFinishCallback);

    }

    /// <summary>
    /// 대기(idle) 상태 - 초기화의 의미
    /// </summary>
    /// <param name="kCurrentStateInfo"></param>
    public override void OnAnimState_Idle(AnimatorStateInfo kCurrentStateInfo)
    {
        // Idle, Run, Attack, Attack2 and Attack3 pass bBlendAnim as true, so entering the state
        // again while its bool is already set does not call Play.
        NormalizeAnimation(kCurrentStateInfo, LDControlState.AnimationState.State_Idle, true);
    }

    /// <summary>
    /// 이동(run) 상태
    /// </summary>
    /// <param name="kCurrentStateInfo"></param>
    public override void OnAnimState_Run(AnimatorStateInfo kCurrentStateInfo)
    {
        NormalizeAnimation(kCurrentStateInfo, LDControlState.AnimationState.State_Run, true);
    }

    /// <summary>
    /// 데미지(Damage) 상태
    /// </summary>
    /// <param name="kCurrentStateInfo"></param>
    public override void OnAnimState_Damage(AnimatorStateInfo kCurrentStateInfo)
    {
        // bBlendAnim stays false here, so a new hit while the Damage bool is already true makes
        // NormalizeAnimation call Play on the Damage state directly.
        NormalizeAnimation(kCurrentStateInfo, LDControlState.AnimationState.State_Damage );
    }

    /// <summary>
    /// 스턴(Stun) 상태
    /// </summary>
    /// <param name="kCurrentStateInfo"></param>
    public override void OnAnimState_Stun(AnimatorStateInfo kCurrentStateInfo)
    {
        NormalizeAnimation(kCurrentStateInfo, LDControlState.AnimationState.State_Stun );
    }

    /// <summary>
    /// 공격(Attack) 상태
    /// </summary>
    /// <param name="kCurrentStateInfo"></param>
    public override void OnAnimState_Attack(AnimatorStateInfo kCurrentStateInfo)
    {
        NormalizeAnimation(kCurrentStateInfo, LDControlState.AnimationState.State_Attack, true );
    }

    /// <summary>
    /// 공격(Attack2) 상태
    /// </summary>
    /// <param name="kCurrentStateInfo"></param>
    public virtual void OnAnimState_Attack2(AnimatorStateInfo kCurrentStateInfo)
    {
        NormalizeAnimation(kCurrentStateInfo, LDControlState.AnimationState.State_Attack2, true );
    }

    /// <summary>
    /// 공격(Attack3) 상태
    /// </summary>
    /// <param name="kCurrentStateInfo"></param>
    public virtual void OnAnimState_Attack3(AnimatorStateInfo kCurrentStateInfo)
    {
        NormalizeAnimation(kCurrentStateInfo, LDControlState.AnimationState.State_Attack3, true);
    }

    /// <summary>
    /// 스킬(Skill) 상태
    /// </summary>
    /// <param name="kCurrentStateInfo"></param>
    public virtual void OnAnimState_Skill(AnimatorStateInfo kCurrentStateInfo)
    {
        NormalizeAnimation(kCurrentStateInfo, LDControlState.AnimationState.State_Skill );
    }

    /// <summary>
    /// 스킬(Skill2) 상태
    /// </summary>
    /// <param name="kCurrentStateInfo"></param>
    public virtual void OnAnimState_Skill2(AnimatorStateInfo kCurrentStateInfo)
    {
        NormalizeAnimation(kCurrentStateInfo, LDControlState.AnimationState.State_Skill2 );
    }

    /// <summary>
    /// 스킬(Skill3) 상태
    /// </summary>
    /// <param name="kCurrentStateInfo"></param>
    public virtual void OnAnimState_Skill3(AnimatorStateInfo kCurrentStateInfo)
    {
        NormalizeAnimation(kCurrentStateInfo, LDControlState.AnimationState.State_Skill3);
    }

    /// <summary>
    /// 죽음(Die) 상태
    /// </summary>
    /// <param name="kCurrentStateInfo"></param>
    public override void OnAnimState_Die(AnimatorStateInfo kCurrentStateInfo)
    {
        NormalizeAnimation(kCurrentStateInfo, LDControlState.AnimationState.State_Die );
    }

    /// <summary>
    /// 스폰(Spawn) 상태
    /// </summary>
    /// <param name="kCurrentStateInfo"></param>
    public virtual void OnAnimState_Spawn(AnimatorStateInfo kCurrentStateInfo)
    {
        NormalizeAnimation(kCurrentStateInfo, LDControlState.AnimationState.State_Spawn );
    }

    /// <summary>
    /// 점프(Jump) 상태
    /// </summary>
    /// <param name="kCurrentStateInfo"></param>
    public virtual void OnAnimState_Jump(AnimatorStateInfo kCurrentStateInfo)
    {
        NormalizeAnimation(kCurrentStateInfo, LDControlState.AnimationState.State_Jump);
    }

    /// <summary>
    /// 대시(Dash) 상태
    /// </summary>
    /// <param name="kCurrentStateInfo"></param>
    public override void OnAnimState_Dash( AnimatorStateInfo kCurrentStateInfo )
    {
        NormalizeAnimation( kCurrentStateInfo, LDControlState.AnimationState.State_Dash );
    }

    /// <summary>
    /// Plays the named state on layer 0 directly and leaves the state bool parameters unchanged.
    /// </summary>
    public override void SetAnim(string _str)
    {
        kAnimator.Play( _str, 0);
    }

    /// <summary>
    /// 스테이트 정규화 함수, 동시에 서로 다른 클립이 재생되는 상황을 방지
    /// </summary>
    /// <param name="kCurrentStateInfo"></param>
    /// <param name="enRequestState"></param>
    /// <param name="bBlendAnim"></param>
    /// <param name="ArrIgnoreStates"></param>
    public virtual void NormalizeAnimation(AnimatorStateInfo kCurrentStateInfo, LDControlState.AnimationState enRequestState, bool bBlendAnim = false, params LDControlState.AnimationState [] ArrIgnoreStates )
    {
        if (kAnimator == null)
            return;

        for ( int stateIndex = 0; stateIndex < 14; stateIndex++ )
        {
            // 동일한 애니메이션 스테이트 보호
            if ( (int)enRequestState == stateIndex)
            {
                // 블랜딩 어택일경우 항상 책크 Play를 하기 때문에 추가해준다.
                if (!bBlendAnim && kAnimator.GetBool(LDControlState.ConvAnimParamByAnimState(enRequestState)))
                    kAnimator.Play(LDControlState.ConvAnimatorStateNameByAnimState(enRequestState));

                kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState(enRequestState), true);
            }
            else 
            {
                // 다른 애니메이션 스테이트 무효 처리
                kAnimator.SetBool(LDControlState.ConvAnimParamByAnimState((LDControlState.AnimationState)stateIndex), false);
            }
        }

    }

    void PawnLevelUp(System.Object charGrp)
    {

    }


    /// <summary>
    /// Runs the base update only while the component is active and enabled, including when Update
    /// is called from outside Unity's loop.
    /// </summary>
    public override void Update()
    {
        if (isActiveAndEnabled)
        {
            base.Update();
        }
    }


    public override void OnEnable()
    {
        base.OnEnable();

        if (OnNotify_Enable != null)
            OnNotify_Enable.Invoke();

        
        // Enabling the pawn always turns its capsule collider back on, even if
        // SetColliderState(false) was called before it was disabled.
        SetColliderState(true);
    }

    public override void OnDisable()
    {
        base.OnDisable();

        // Deactivating the GameObject stops the flash coroutine before it resets anything, so the
        // material and the flag are restored here; otherwise the flag would stay true and block
        // every later flash.
        if (bMutexDamageEffect)
        {
            SetMaterialFlash();
            bMutexDamageEffect = false;
        }

        if (OnNotify_Disable != null)
            OnNotify_Disable.Invoke();
    }	

    /// <summary>
    /// Disables the Animator first because Destroy takes effect only at the end of the frame. With
    /// kAnimator null, later clip swaps and speed calls return early until SetAnimator attaches a
    /// new one. Dropping the override controller makes the next swap build a fresh one.
    /// </summary>
    public void ClearController()
    {
        if (kAnimator != null)
        {
            kAnimator.runtimeAnimatorController = null;
            kAnimator.enabled = false;
            GameObject.Destroy(kAnimator);
            kAnimator = null;
        }

        if (kOverrideController != null)
        {
            kOverrideController.runtimeAnimatorController = null;
            kOverrideController = null;
        }

    }

    /// <summary>
    /// 해제시 레퍼런스 참조 제거
    /// </summary>
    public override void OnDestroy()
    {
        // Unregisters PawnLevelUp from EventListener so it is not called on a destroyed pawn.
        EventListener.RemoveEvent(PawnLevelUp);
                       
        if (kOverrideController != null)
        {
            // 네이티브에서만 레퍼런스 강제 제거 호환시 폴백시키는 로직
            for (int iIndex = 0; iIndex < kOverrideController.animationClips.Length; iIndex++)
            {
                kOverrideController.animationClips[iIndex] = null;
            }
                       
            // Dropping the reference here keeps later swaps on this object from reusing the
            // released controller.
            kOverrideController = null;
        }

        // 캐싱 클립 리셋
        if (ltOverrideClipInfos != null)
            ltOverrideClipInfos.Clear();

        // After this, GetOverrideClipInfo returns null for every state.
        ltOverrideClipInfos = null;


        if (OnNotify_Destroy != null)
            OnNotify_Destroy.Invoke();

        // The animator is disabled last, after the destroy listener has run.
        if (kAnimator != null)
            kAnimator.enabled = false;
    }

    /// <summary>
    /// The implicit bool test on a UnityEngine.Object is false for both a missing collider and a
    /// destroyed one.
    /// </summary>
    public void SetColliderState( bool state )
    {
        if( capsulCollider )
        {
            capsulCollider.enabled = state;
        }
    }

    /// <summary>
    /// Maps the slot to a fixed bone name in the "Bip001" naming, or to source.customAttachSlot for
    /// Attach_Custom, then returns the first transform in boneArray whose name matches exactly.
    /// Attach_Head, for example, looks for "Bip001 Head"; a rig whose bones start with "Bip01"
    /// finds nothing and logs the warning.
    /// </summary>
    public Transform FindTransformByName(ReserveSource source)
    {
        string boneName = string.Empty;

        switch (source.attachSlot)
        {
            case EFXAttachSlot.Attach_Root:
                boneName = "Bip001";
                break;

            case EFXAttachSlot.Attach_Head:
                boneName = "Bip001 Head";
                break;

            case EFXAttachSlot.Attach_Hand_Left:
                boneName = "Bip001 L Hand";
                break;

            case EFXAttachSlot.Attach_Hand_Right:
                boneName = "Bip001 R Hand";
                break;

            case EFXAttachSlot.Attach_Weapon_Right:
                boneName = "Bip001 Prop1";
                break;

            case EFXAttachSlot.Attach_Weapon_Left:
                boneName = "Bip001 Prop2";
                break;

            case EFXAttachSlot.Attach_Spine:
                boneName = "Bip001 Spine";
                break;

            case EFXAttachSlot.Attach_Pelvis:
                boneName = "Bip001 Pelvis";
                break;

            case EFXAttachSlot.Attach_Custom:
                boneName = source.customAttachSlot;
                break;
        }

        // An unmapped slot, an empty custom name or a missing bone snapshot returns null without a
        // warning.
        if (boneArray == null || boneName == string.Empty)
            return null;

        Transform tfBone = null;

        foreach (Transform bone in boneArray)
        {
            if (bone.name == boneName)
            {
                tfBone = bone;
                break;
            }
        }

        // The warning shows the pawn name and the slot so that a missing bone can be traced to its
        // rig.
        if (tfBone == null)
        {
            DebugX.LogWarning(string.Format("not found matched bone.({0}, {1})", name, source.attachSlot));
        }

        return tfBone;
    }

    /// <summary>
    /// Uses the same slot-to-bone mapping without Attach_Custom; that slot, like any other unmapped
    /// one, leaves the name empty and returns null.
    /// </summary>
    public Transform FindTransformByName(EFXAttachSlot attachSlot)
    {
        string boneName = string.Empty;

        switch (attachSlot)
        {
            case EFXAttachSlot.Attach_Root:
                boneName = "Bip001";
                break;

            case EFXAttachSlot.Attach_Head:
                boneName = "Bip001 Head";
                break;

            case EFXAttachSlot.Attach_Hand_Left:
                boneName = "Bip001 L Hand";
                break;

            case EFXAttachSlot.Attach_Hand_Right:
                boneName = "Bip001 R Hand";
                break;

            case EFXAttachSlot.Attach_Weapon_Right:
                boneName = "Bip001 Prop1";
                break;

            case EFXAttachSlot.Attach_Weapon_Left:
                boneName = "Bip001 Prop2";
                break;

            case EFXAttachSlot.Attach_Spine:
                boneName = "Bip001 Spine";
                break;

            case EFXAttachSlot.Attach_Pelvis:
                boneName = "Bip001 Pelvis";
                break;
        }

        if (boneArray == null || boneName == string.Empty)
            return null;

        Transform tfBone = null;

        foreach (Transform bone in boneArray)
        {
            if (bone.name == boneName)
            {
                tfBone = bone;
                break;
            }
        }

        if (tfBone == null)
        {
            DebugX.LogWarning(string.Format("not found matched bone.({0}, {1})", name, attachSlot));
        }


        return tfBone;
    }

    /// <summary>
    /// Assignment replaces any earlier callback, so only one hit listener exists at a time; the
    /// same holds for every Set...Callback method below.
    /// </summary>
    public void SetHitEventCallback(System.Action<int> callback)
    {
        hitEventCallback = callback;
    }

    /// <summary>
    /// Passes the integer argument on to the hit callback and does nothing when no callback is set.
    /// </summary>
    public void HitEvent(int type)
    {
        if (hitEventCallback != null)
            hitEventCallback(type);
    }

    public void SetShootEventCallback(System.Action<int> callback)
    {
        shootEventCallback = callback;
    }

    public void ShootEvent(int effectIdx)
    {
        if (shootEventCallback != null)
            shootEventCallback(effectIdx);
    }


    public void SetEffectCallback(System.Action<int> callback)
    {
        effectCallback = callback;
    }


    public void EffectEvent(int effectIdx)
    {
        if (effectCallback != null)
        {
            effectCallback(effectIdx);
        }
    }


    public void SetParticleEventCallback(System.Action<GameObject> callback)
    {
        particleEventCallback = callback;
    }

    /// <summary>
    /// Unity sends this message when a particle system with collision messages enabled hits this
    /// object; the other GameObject is passed to the particle callback.
    /// </summary>
    public void OnParticleCollision(GameObject other)
    {
        if (particleEventCallback != null)
        {
            particleEventCallback(other);
        }
    }

    /// <summary>
    /// Trigger contacts go to the same particle callback as particle collisions, so the listener
    /// cannot tell which of the two produced the call.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (particleEventCallback != null)
        {
            particleEventCallback(other.gameObject);
        }
    }


    public void SetSoundEventCallback(System.Action<int> callback)
    {
        soundEventCallback = callback;
    }

    public void OnAnimSound(int index)
    {
        if (soundEventCallback != null)
            soundEventCallback(index);
    }

    public void SetMoveEventCallback(System.Action<int> callback)
    {
        moveEventCallback = callback;
    }

    public void MoveEvent(int index)
    {
        if (moveEventCallback != null)
            moveEventCallback(index);
    }

    public void SetTrailEventCallback(System.Action<int> callback)
    {
        trailEventCallback = callback;
    }

    public void TrailEvent(int flag)
    {
        if (trailEventCallback != null)
            trailEventCallback(flag);
    }


 
	/// <summary>
	/// IsRun checks Run through CheckAnimationStateParameters, while IsIdle uses
	/// CheckAnimationState, so the two queries rely on different base helpers.
	/// </summary>
	public override bool IsRun()
	{
		return CheckAnimationStateParameters(0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Run));
	}

	public override bool IsIdle()
	{
		return CheckAnimationState(0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Idle));
	}

    /// <summary>
    /// GetComponentsInChildren with no argument leaves out inactive children, so renderers that are
    /// hidden at this moment are not flashed.
    /// </summary>
    public void RefreshRendererCache()
    {
        arrRenderers = gameObject.GetComponentsInChildren<Renderer>();
    }

    /// <summary>
    /// Moves only the local height of a direct child named "shadow", keeping its x and z; it does
    /// nothing if there is no such child.
    /// </summary>
    private void SetShadowHeight(float offset)
    {
        Transform tfShadow = transform.Find("shadow");

        if (tfShadow)
            tfShadow.localPosition = new Vector3(tfShadow.localPosition.x, offset, tfShadow.localPosition.z);
    }

    /// <summary>
    /// The value goes to the animator float "MoveSpd" and is dropped while the animator is missing
    /// or inactive.
    /// </summary>
    public void SetMoveAnimSpeed(float value = 1)
    {
        if (kAnimator && kAnimator.isActiveAndEnabled)
            kAnimator.SetFloat("MoveSpd", value);
    }

    /// <summary>
    /// Writes the animator float "AttackSpd"; like SetMoveAnimSpeed, it is skipped while the
    /// animator is missing or inactive.
    /// </summary>
    public void SetAttackAnimSpeed(float value=1)
    {
        if (kAnimator && kAnimator.isActiveAndEnabled)
            kAnimator.SetFloat("AttackSpd", value);
    }

    /// <summary>
    /// Reports 1 while the animator is missing or inactive, so a speed set before the animator
    /// became active is not reflected here.
    /// </summary>
    public float GetMoveAnimSpeed()
    {
        if (kAnimator == null || kAnimator.isActiveAndEnabled == false)
            return 1;

        return kAnimator.GetFloat("MoveSpd");
    }

    public float GetAttackAnimSpeed()
    {
        if (kAnimator == null || kAnimator.isActiveAndEnabled == false)
            return 1;

        return kAnimator.GetFloat("AttackSpd");
    }



    #region Animation Event Callback
    /// <summary>
    /// Single-slot callbacks, each set by its Set...Callback method and invoked by the matching
    /// event method when it is not null.
    /// </summary>
    System.Action<int> hitEventCallback =null;

    System.Action<int> shootEventCallback;
    System.Action<int> effectCallback;
    System.Action<GameObject> particleEventCallback;
    System.Action<int> soundEventCallback;
    System.Action<int> moveEventCallback;
    System.Action<int> trailEventCallback;

    #endregion

    #region Input Event
    public System.Action<GameObject>    OnClick;
    public delegate void _OnDrag(GameObject go, Vector2 deltaMove);
    public _OnDrag                      OnDrag;
    #endregion

    #region Inner Struct Member
    /// <summary>
    /// One entry is expected per state; lookups take the first match. Index 0 of ltOverrideClips is
    /// applied at initialization, and other indices are chosen through ReplaceOverrideClip with a
    /// clip index.
    /// </summary>
    [Serializable]
    public class OverrideClipInfo
    {
        public bool bShowGroup;
        /// <summary>
        /// A newly created entry targets State_Attack until its state is changed.
        /// </summary>
        public LDControlState.AnimationState enAnimationState = LDControlState.AnimationState.State_Attack;

        public List<AnimationClip> ltOverrideClips = new List<AnimationClip>();
    }

    [Serializable]
    public class CameraClipInfo
    {
        public AnimationClip kCameraClip;
        public CameraClipType enClipType;
        public bool bShowGroup;
    }


    /// <summary>
    /// Values start explicitly at 0 and count up by one, giving 0 to 4.
    /// </summary>
    public enum CameraClipType
    {
        Camera_Clip_0 = 0,
        Camera_Clip_1,
        Camera_Clip_2,
        Camera_Clip_3,
        Camera_Clip_4
    }


    /// <summary>
    /// 애니메이션 노티파이 콜백 이벤트
    /// </summary>
    public enum AnimNotify
    {
        Notify_Attack = 0,
        Notify_ContinuousAttack,
        Notify_SkillEffect,
        Notify_SkillTargetEffect
    }

   
    #endregion


}
