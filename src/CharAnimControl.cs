/*
 * This component drives the animation and effect playback of the LDPawn on the same object. Start
 * is a coroutine that waits until the pawn is enabled. It then adds an Animator, loads the default
 * controller, fills a UI dropdown with the animation states and registers its handlers as the
 * pawn's hit, shoot, effect, particle and trail callbacks. Most of those handlers end in
 * NewApplyEffect. That method loads an effect prefab described by a ReserveSource and places it
 * relative to this object, Target or a given point. Projectile skills pass the spawned effect to a
 * ThrowSimulator, which receives OnCompleteProjectile as its completion callback.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Core.Utils;
using App.Enum;


public class CharAnimControl : MonoBehaviour
{
    /// <summary>
    /// Set in Start. The dropdown and pawn callbacks are registered only after this field is set
    /// and the pawn is enabled, and they rely on it.
    /// </summary>
    private LDPawn ldPawn = null;
    private Animator animator = null;
    private Dropdown dropDown;

    public GameObject Target;

    public MeleeWeaponTrail[] _trail;

    [System.Serializable]
    public class SoundSource
    {
        public int index;
        public AudioClip clip;
    }
    public SoundSource[] soundSource;

    private AudioSource _audio;

	/// <summary>
	/// Polls ldPawn.enabled every 0.2 seconds. Only once it is true are the avatar, controller and
	/// pawn animator assigned. The dropdown and callbacks are set up after the loop ends, so none
	/// of them exist before the pawn is enabled.
	/// </summary>
	private IEnumerator Start()
    {		
        ldPawn = GetComponent<LDPawn>();
  
        //Animator Setting
        if (animator == null)
            animator = this.gameObject.AddComponent<Animator>();

        bool bWait = true;
        while (bWait)
        {
            if (ldPawn.enabled)
            {
                animator.avatar = ldPawn._Avatar;
                // The "as" cast yields null if the loaded asset is missing or is not a
                // RuntimeAnimatorController.
                animator.runtimeAnimatorController = Resources.Load("NPC/LDDefaultController") as RuntimeAnimatorController;
                ldPawn.SetAnimator(animator);

                bWait = false;
            }
            else
                yield return new WaitForSeconds(0.2f);
        }
     
        // Finds the dropdown by object name, so a dropdown named Dropdown_AnimClip must exist in
        // the scene when the loop finishes.
        dropDown = GameObject.Find("Dropdown_AnimClip").GetComponent<Dropdown>();
        InitDropdownList();
        InitEventCallback();
    }

    /// <summary>
    /// Animation Dropdown 목록 초기화
    /// </summary>
    private void InitDropdownList()
    {
        List<Dropdown.OptionData> ddList = new List<Dropdown.OptionData>();  //드랍다운 목록 만들기
        // Adds one option per AnimationState value, in index order, using the enum's ToString
        // text. DropdownValueChange parses that text back into the enum, so the option text must
        // stay equal to the enum names.
        for (int i = 0; i < EnumUtility.GetEnumCount<LDControlState.AnimationState>(); i++)
        {
            LDControlState.AnimationState type = EnumUtility.GetEnumTypeByIndex<LDControlState.AnimationState>(i);
            ddList.Add(new Dropdown.OptionData(type.ToString()));
        }
        dropDown.options = ddList;

        //Drop Down의 값을 변경했을 때 발생하는 이벤트 등록
        dropDown.onValueChanged.AddListener(delegate { DropdownValueChange(dropDown.value); });
    }

    /// <summary>
    /// 드랍 다운의 항목이 변경되었을때 호출되는 메서드
    /// </summary>
    /// <param name="value"></param>
    public void DropdownValueChange(int value)
    {
        // Maps the selected option's text back to an AnimationState by name and passes it to the
        // pawn.
        string strState = dropDown.options[value].text;
        LDControlState.AnimationState state =
            EnumUtility.GetEnumTypeByName<LDControlState.AnimationState>(strState);

        //Animation Index로 Animation State 설정
        ldPawn.SetAnimationState(state);
    }
    
    /// <summary>
    /// ANIMATION이 정상적으로 끝났을 때 IDLE 으로
    /// </summary>
    /// <param name="str"></param>
    private void OnAnimFinished_SetIdle(string str)
    {
        // Ignores its string argument and always returns the pawn to State_Idle.
        ldPawn.SetAnimationState(LDControlState.AnimationState.State_Idle);
    }
    /// <summary>
    /// 이벤트 콜백 함수들
    /// </summary>
    private void InitEventCallback()
    {
        // The pawn invokes these handlers, so this must run after ldPawn is assigned.
        ldPawn.SetHitEventCallback(HitProcess);
        ldPawn.SetShootEventCallback(ShootProcess);
        ldPawn.SetEffectCallback(SetEffect);        
        ldPawn.SetParticleEventCallback(ParticleCollision);
        ldPawn.SetTrailEventCallback(WeaponTrail);
    }

    private void WeaponTrail(int flag)
    {
        if (_trail.Length > 0)
        {
            for (int i = 0; i < _trail.Length; i++)
            {
                // Any nonzero flag turns emission on and zero turns it off, for every trail in the
                // array. For example, flag 2 turns all trails on.
                _trail[i].Emit = flag != 0 ? true : false;
            }
        }
    }

    /// <summary>
    /// 이팩트 출력. Index -> 이팩트 수치값
    /// </summary>
    /// <param name="idx"></param>
    /// <param name="pos"></param>
    public GameObject NewApplyEffect(int idx, Vector3 pos)
    {
        // Resolves the index to a ReserveSource through EffectInspector and delegates to the other
        // overload. Any exception is swallowed and null is returned.
        try
        {
            ReserveSource source = null;
            EffectInspector.Instance.GetReserveSource(idx, out source);

            if (source == null)
                return null;

            return NewApplyEffect(source, pos);
        }
        catch (System.Exception)
        {
        }

        return null;
    }

    /// <summary>
    /// 지정한 위치에 이펙트 소환
    /// </summary>
    public GameObject NewApplyEffect( ReserveSource source, Vector3 pos, EFXAttachment.OnEFXEnd onEndEvt = null)
    {
        try
        {
            // A source that has neither a target nor an effect type produces nothing.
            if (source.target == EffectTarget.None &&  source.effectType == EffectType.None)
                return null;

            GameObject go = Global.Manager.Resource.LoadResource(source.prefabPath, true);

            if (go == null)
            {
                return null;
            }

            GameObject target = null;
            LDPawn targetLDPawn = null;

            // When the source's target is neither Self nor Target, both target and targetLDPawn
            // stay null. Later branches treat that as "no target".
            if (source.target == EffectTarget.Self)
            {
                target = gameObject;
                targetLDPawn = ldPawn;
            }
            else if (source.target == EffectTarget.Target)
            {
                target = Target;
                targetLDPawn = Target != null ? Target.GetComponent<LDPawn>() : null;
            }

            // AttachToBone parents the effect to the bone found on the target pawn. If that bone
            // is not found, it parents the effect to the target's root transform.
            if (source.effectType == EffectType.AttachToBone)
            {                   
                Transform bone = null;

                if (targetLDPawn != null)
                    bone = targetLDPawn.FindTransformByName(source);

                if (bone != null)
                {
                    go.transform.SetParent(bone);
                }
                else
                {
                    go.transform.SetParent(target.transform);
                }

                //Origin Position
                if (source.attachSlot == EFXAttachSlot.Attach_Custom)
                {
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localRotation = Quaternion.Euler(Vector3.zero);
                }
                else
                {
                    go.transform.position = go.transform.parent.TransformPoint(Vector3.zero);
                }
            }
            else if (source.effectType == EffectType.AbsolutePosition)
            {
                // With a target, Attach_Origin copies the target's position and rotation. Other
                // slots use a bone's position with the target's rotation, and return null when
                // there is no pawn or no bone. Without a target, the effect is placed at pos with
                // this object's rotation.
                if (target != null)
                {
                    if (source.attachSlot == EFXAttachSlot.Attach_Origin)
                    {
                        go.transform.position = target.transform.position;
                        go.transform.rotation = target.transform.rotation;
                    }
                    else
                    {
                        if (targetLDPawn == null)
                            return null;

                        Transform bone = targetLDPawn.FindTransformByName(source);
                        if (bone == null)
                        {
                            return null;
                        }
                        go.transform.position = bone.position;
                        go.transform.rotation = target.transform.rotation;
                    }
                }
                else
                {
                    go.transform.position = new Vector3(pos.x, pos.y, pos.z);
                    go.transform.rotation = transform.rotation;
                }
            }
            else if (source.effectType == EffectType.Buff)
            {
                // Buff looks up the head slot on the target pawn. It parents the effect to the
                // target root at the head position offset by pos. If there is no head transform,
                // the effect stays where it was loaded.
                Transform tranAttach = null;
                
                if (targetLDPawn != null)
                    tranAttach = targetLDPawn.FindTransformByName(EFXAttachSlot.Attach_Head);    //bone으로 지정(임시) 

                if (tranAttach != null)
                {
                    go.transform.SetParent(target.transform);
                    go.transform.position = tranAttach.position + pos;
                }
            }

            //Scale
            if (source.changeScale == true)
                EffectScaleSet(go, target ? target : gameObject);   //attachObj가 없는 경우 자기 자신(Pawn)

            //스킬별 자체 동작
            if (source.skill != AttackCategory.None)
            {
                SkillProcess(source, go);
            }

            //Callback 연결
            EFXAttachment attachInfo = go.GetComponent<EFXAttachment>();
            if (attachInfo != null)
            {
                //Callback 함수 연결 
                if (onEndEvt != null)
                    attachInfo.OnEndEvent = onEndEvt;
            }

            return go;
        }
        catch (System.Exception e)
        {
            AppLogger.OnException(e);
        }

        return null;
    }

    /// <summary>
    /// Copies the attach object's localScale onto every transform under the effect's first child,
    /// including that child itself, except those named ParticleCollider. The scale is copied, not
    /// multiplied: with an attach scale of (2,2,2), each transform gets exactly (2,2,2).
    /// </summary>
    private void EffectScaleSet(GameObject effectObj, GameObject attachObj)
    {
        if (!effectObj || !attachObj)
            Core.Utils.DebugX.LogError("effectObj or attachObj is null.");

        Transform effectTf = effectObj.transform.GetChild(0);
        Transform[] childs = effectTf.GetComponentsInChildren<Transform>();

        foreach (var tf in childs)
        {
            //Exception
            if (tf.name == "ParticleCollider")
                continue;

            tf.localScale = attachObj.transform.localScale;
        }
    }
    /// <summary>
    /// 타겟에게 타격.
    /// </summary>
    private void TargetHit(float hitDist=3.0f)
    {
        if (Target == null)
            return;

        //충격 이펙트 출력
        NewApplyEffect(1, Target.transform.position);
    }

    public void HitProcess(int hitType)
    {
        // Hit types 1, 2 and 3 all trigger the same target hit. Any other value is ignored.
        switch (hitType)
        {
            case 1:
            case 2:
            case 3:
               TargetHit();
               break;
        }
    }

    public void SetEffect(int effectIdx)
    {
        // Passes Vector3.zero as pos. That value only matters for AbsolutePosition without a
        // target, where it places the effect at the world origin, and for Buff, where it means no
        // offset from the head.
        NewApplyEffect(effectIdx, Vector3.zero);
    }

    /// <summary>
    /// Chooses behaviour by the source's effect event. Cast does nothing. Projectile launches the
    /// effect toward Target for three specific skills. Action and Etc both hit Target. Any other
    /// event is logged as an error.
    /// </summary>
    public void SkillProcess(ReserveSource source, GameObject effect)
    {
        if(source.effectEvt == EffectEvent.Cast)
        {
                        
        }
        else if(source.effectEvt == EffectEvent.Projectile)
        {
            switch(source.skill)
            {
                //화염구 효과
                case AttackCategory.clB2st1:
                    // GetComponent followed by AddComponent keeps one ThrowSimulator on this
                    // object, shared by all three skills. Each shot overwrites its Effect index
                    // before calling Shoot.
                    ThrowSimulator throwSim = gameObject.GetComponent<ThrowSimulator>();
                    if (throwSim == null)
                        throwSim = gameObject.AddComponent<ThrowSimulator>();

                    throwSim.Effect = 14;
                    // The effect's transform is flown from its current position toward Target's
                    // current position, with OnCompleteProjectile as the completion callback.
                    throwSim.Shoot(effect.transform, effect.transform.position, Target.transform.position, OnCompleteProjectile);
                    break;
                //earth spike
                case AttackCategory.clB2st4:
                    ThrowSimulator throwEarthSpike = gameObject.GetComponent<ThrowSimulator>();
                    if (throwEarthSpike == null)
                        throwEarthSpike = gameObject.AddComponent<ThrowSimulator>();

                    throwEarthSpike.Effect = 81;
                    throwEarthSpike.Shoot(effect.transform, effect.transform.position, Target.transform.position, OnCompleteProjectile);
                    break;
                //jinroku lv2 -> lv4  열파
                case AttackCategory.clW1Jinroku:
                    ThrowSimulator throwJinroku = gameObject.GetComponent<ThrowSimulator>();
                    if (throwJinroku == null)
                        throwJinroku = gameObject.AddComponent<ThrowSimulator>();

                    throwJinroku.Effect = 123;
                    throwJinroku.Shoot(effect.transform, effect.transform.position, Target.transform.position, OnCompleteProjectile);
                    break;

                default:
                    break;
            }            
        }
        else if(source.effectEvt == EffectEvent.Action)
        {
            TargetHit();
        }
        else if(source.effectEvt == EffectEvent.Etc)
        {
            TargetHit();
        }
        else
        {
            DebugX.LogError(string.Format("SkillProcess - event name error( {0} )", source.effectEvt));
        }
    }

    /// <summary>
    /// Spawns the effect index it receives at the given position through the index-based overload.
    /// </summary>
    private void OnCompleteProjectile(int effect, Vector3 pos)
    {
        NewApplyEffect(effect, pos);
    }

    /// <summary>
    /// Uses shootType directly as the effect index and spawns that effect at this object's
    /// position, but only while a Target is set.
    /// </summary>
    public void ShootProcess(int shootType)
    {
        if (Target == null)
            return;

        NewApplyEffect(shootType, transform.position);
    }

    /// <summary>
    /// Spawns the index 1 effect at Vector3.zero regardless of which object collided.
    /// </summary>
    public void ParticleCollision(GameObject obj)
    {
        //충격 이펙트 출력
        NewApplyEffect(1, Vector3.zero);
    }

    //animation에 지정된 사운드 연동
    public void OnAnimSound(int index)
    {
        //audio component 추가
        if (_audio == null)
            _audio = gameObject.AddComponent<AudioSource>();

        AudioClip clip = null;

        //해당 clip 탐색
        if(soundSource != null && soundSource.Length > 0)
        {
            // Scans every entry. If several entries share the same index, the last one wins.
            for (int i = 0; i < soundSource.Length; i++)
            {
                if (soundSource[i].index == index)
                {
                    clip = soundSource[i].clip;
                }
            }
        }

        if (clip == null)
        {
            // An index with no matching clip is logged and nothing plays.
            DebugX.LogError("not found sound!!");
            return;
        }

        _audio.clip = clip;
        // Looping is turned off and pitch is reset before each play. Play restarts the single
        // source, so it cuts off any clip still playing.
        _audio.loop = false;
        _audio.pitch = 1.0f;

        _audio.Play();
    }
}
