/*
 * Runs a MonoBehaviour character that owns a set of PawnStates keyed by type name. It switches
 * between them with leave and enter hooks, and updates the current one each frame. Alongside that
 * it tracks requested Animator states per layer. Each frame it calls the registered handler while
 * the Animator is not in the requested state, and fires the request's callback once when the state
 * finishes or is left. It also eases the Animator speed from one value to another after a delay.
 * Start must run before possession logic relies on states, because it registers the default state
 * and the animation handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using EventCallback = System.Action<string>;

public class Pawn : MonoBehaviour
{
	public delegate void AnimationStateHandler(AnimatorStateInfo kAnimatorStateInfo);
	/// <summary>
	/// One pending animation request per layer: the full-path hash to match, the callback to fire,
	/// and whether the Animator has reached that state yet.
	/// </summary>
	public class InitiateAnimState
	{
		public int iHashNum = 0;
		public int iLayerIndex = 0;
		public string strAnimStateName = null;
		/// <summary>
		/// Set once the Animator's current full-path hash first equals iHashNum; from then on,
		/// leaving that state counts as finishing.
		/// </summary>
		public bool bEnteredState = false;
		public EventCallback kEventCallback = null;

		public InitiateAnimState()
		{

		}

		public InitiateAnimState( int _iLayerIndex, float _fEventlength, string _strAnimStateName, EventCallback _kEventCallback )
		{
			// Defaults to the base-layer path, e.g. "Run" hashes "Base Layer.Run";
			// SetInitiateAnimState replaces this for other layers.
			iHashNum = Animator.StringToHash( string.Format( strBaseLayerFormat, _strAnimStateName ) );
			iLayerIndex = _iLayerIndex;
			strAnimStateName = _strAnimStateName;
			kEventCallback = _kEventCallback;
		}
	}

	public Controller						kController	= null;							//	현재 Pawn을 소유하고 있는 Controller를 가리킨다

	public PawnState						kCurrentState = null;						//	현재 Pawn의 동작 상태
	public Dictionary<string, PawnState>	dicPawnStates = new Dictionary<string, PawnState>();	//	해당 Pawn에서 소유한 State

	/// <summary>
	/// Handlers keyed by layer and state name; UpdateAnimationState calls one each frame while its
	/// requested state is not yet (or no longer) playing.
	/// </summary>
	public MultiKeyDictionary				<int, string, AnimationStateHandler> dicAnimStateHandlers = new MultiKeyDictionary<int, string, AnimationStateHandler>();
	/// <summary>
	/// These four private fields are scratch values reused by single methods and carry no meaning
	/// between calls.
	/// </summary>
	private List<KeyValuePair<int, InitiateAnimState>> _SetInitiateAnimState_ltRegisteredAnimStates = null;
	private InitiateAnimState							_UpdateAnimationState_kAnimStateInfo			= null;
	private AnimatorStateInfo							kAnimState_kAnimStateInfo						= new AnimatorStateInfo();
	private AnimationStateHandler						_kAnimStateHandler								= null;
	public List										<KeyValuePair<int, string >> ltCurrentAnimStateKeys = new List<KeyValuePair<int, string>>();
	public List										<KeyValuePair<int, InitiateAnimState>> ltInitiatedAnimState = new List<KeyValuePair<int, InitiateAnimState>>();

	protected string strRequestAnimState = string.Empty;
	protected float fAnimEaseInSpeed = 1.0f;
	protected float fAnimEaseOutSpeed = 1.0f;
	/// <summary>
	/// Starts at 1 with ease-out speed 1, so about one second of updates after the first the
	/// Animator speed is set to 1 unless a SetAnimationSpeed call changes it first.
	/// </summary>
	protected float fAnimEaseRemainTime = 1.0f;

	private List<EventCallback>		ltAllowedCallbacks			= new List<EventCallback>();

	[HideInInspector]
	protected Animator			kAnimator					= null;							//	Pawn의 현재 에니메이션을 조정하는 Comp.
	private Transform			CachedTransform				= null;
	
	/// <summary>
	/// Caches transform on first use and returns the cached reference afterwards; returns null only
	/// if transform is unavailable.
	/// </summary>
	public Transform GetTransform()
	{
		if ( (UnityEngine.Object)CachedTransform == (UnityEngine.Object)null )
		{
			if ( (UnityEngine.Object)transform != (UnityEngine.Object)null )
			{
				CachedTransform	= transform;
			}
		}
		return CachedTransform;
	}
	
	/// <summary>
	/// Only looks up the Animator when called; Start does not call it, so kAnimator stays null
	/// until this or SetAnimator runs.
	/// </summary>
	public virtual void _Awake()
	{
		kAnimator = GetComponent<Animator>();
	}
	
	//	상태패턴 변경 전 자리를 SetAnimator로 고쳐서 애니메이터 세팅
	public virtual void SetAnimator(Animator _Animator)
	{
		kAnimator	= _Animator;
	}
	
	/// <summary>
	/// States come first so a default state is active before any animation handlers exist.
	/// </summary>
	public virtual void Start()
	{
		//	상태패턴 초기화
		OnInitStates();
		
		//	에니메이션 핸들러 초기화
		OnInitAnimStateHandlers();
	}

	// Update is called once per frame
	public virtual void Update()
	{
		OnUpdateState();
	}
	
	public virtual void OnEnable()
	{
	}
	
	public virtual void OnDisable()
	{

	}

	/// <summary>
	/// Each registered state gets OnDestroy before the table is emptied; non-PawnState values are
	/// skipped.
	/// </summary>
	public virtual void OnDestroy()
	{
		IDictionaryEnumerator kDicEnumerator = (IDictionaryEnumerator)dicPawnStates.GetEnumerator();
		while( kDicEnumerator.MoveNext() )
		{
			PawnState pPawnState = kDicEnumerator.Value as PawnState;
			if( null == pPawnState )
				continue;

			pPawnState.OnDestroy();
		}
		dicPawnStates.Clear();
	}

	public virtual void SetAnim( string _str )
	{
	
	}

	public virtual void OnInitStates()
	{
		//	기본 상태를 만든다
		RegisterPawnState<PawnState>();
		
		//	기본 상태를 대기상태로 바꾼다
		OnInitDefaultState();
	}

	public virtual void OnInitDefaultState()
	{
		//	기본 상태를 바꿔준다
		SetPawnState( typeof( PawnState ).ToString() );
	}
	
	public virtual void OnInitAnimStateHandlers()
	{
		RegisterAnimationStateHander( 0, "Idle", new AnimationStateHandler( OnAnimState_Idle ) );
		RegisterAnimationStateHander( 0, "Walk", new AnimationStateHandler( OnAnimState_Walk ) );
		RegisterAnimationStateHander( 0, "Run", new AnimationStateHandler( OnAnimState_Run ) );
		RegisterAnimationStateHander( 0, "Damage", new AnimationStateHandler( OnAnimState_Damage ) );
		RegisterAnimationStateHander( 0, "Stun", new AnimationStateHandler( OnAnimState_Stun ) );
		RegisterAnimationStateHander( 0, "Attack", new AnimationStateHandler( OnAnimState_Attack ) );
		RegisterAnimationStateHander( 0, "Die", new AnimationStateHandler( OnAnimState_Die ) );
		RegisterAnimationStateHander( 0, "Direction", new AnimationStateHandler( OnAnimState_Direction ) );
		RegisterAnimationStateHander( 0, "Dash", new AnimationStateHandler( OnAnimState_Dash ) );
	}
	
	public virtual void RegisterAnimationStateHander( int iLayerIndex, string strAnimState, AnimationStateHandler kAnimStateHandler )
	{
		if( false == dicAnimStateHandlers.ContainsKey( iLayerIndex, strAnimState ) && null != kAnimStateHandler )
		{
			dicAnimStateHandlers.Add( iLayerIndex, strAnimState, kAnimStateHandler );
		}
	}
	
	public virtual AnimationStateHandler GetAnimationStateHandler( int iLayerIndex, string strAnimState )
	{
		AnimationStateHandler kAnimationStateHandler = null;
		if( false == dicAnimStateHandlers.TryGetValue( iLayerIndex, strAnimState, out kAnimationStateHandler ) )
			return null;
		return kAnimationStateHandler;
	}
	
	/// <summary>
	/// The key is typeof(T).ToString(), which SetPawnState must be given; registering the same type
	/// again replaces the old instance without calling its OnDestroy. Returns false if T is not a
	/// PawnState.
	/// </summary>
	public virtual bool RegisterPawnState<T>() where T : new()
	{
		string strPawnStateType = typeof( T ).ToString();
		
		// 이름이 중복되는 것이 발견되면, 그냥 덮어씌운다
		if( dicPawnStates.ContainsKey( typeof( T ).ToString() ) )
			dicPawnStates.Remove( strPawnStateType );

		PawnState pPawnState = new T() as PawnState;
		if( null == pPawnState )
			return false;
		pPawnState.kPawn = this;
		pPawnState.OnInitialize();
		dicPawnStates.Add( strPawnStateType, pPawnState );

		return true;
	}
	
	/// <summary>
	/// Ignores empty names and the name of the current state (compared through its ToString());
	/// unknown names leave the current state unchanged. kCurrentState is assigned only after the
	/// enter hooks run, so during OnEnterState it still points to the previous state.
	/// </summary>
	public virtual void SetPawnState(string strStateName)
	{	
		if ( string.IsNullOrEmpty( strStateName ) || ( null != kCurrentState && kCurrentState.ToString() == strStateName ) )
		{
			return;
		}

		PawnState pPawnState = null;
		if( true == dicPawnStates.TryGetValue(strStateName, out pPawnState) )
		{
			if( null != kCurrentState )
			{
				kCurrentState.OnLeaveState();
				OnLeaveState( kCurrentState );
			}

			pPawnState.OnEnterState();
			OnEnterState( pPawnState );
			kCurrentState = pPawnState;
		}
	}
	
	/// <summary>
	/// Returns null while no state is current, even for a registered name.
	/// </summary>
	public virtual PawnState GetPawnState(string strStateName)
	{
		if ( string.IsNullOrEmpty( strStateName ) || null == kCurrentState )
		{
			return null;
		}

		PawnState pPawnState = null;
		if( false == dicPawnStates.TryGetValue(strStateName, out pPawnState) )
			return null;
		
		return pPawnState;
	}
	
	public virtual PawnState GetCurrentState()
	{
		return kCurrentState;
	}

	/// <summary>
	/// Enters the default state only if none is current yet, so a second possession keeps the
	/// existing state.
	/// </summary>
	public virtual void OnPossessed( Controller kPossessedBy )
	{
		kController = kPossessedBy;
		if( kCurrentState == null  )
		{
			OnInitDefaultState();
		}
	}
	
	////////////////////////////////////////////////////////////////////////////
	//	Animation Event를 현재 상태에 통지해준다
	////////////////////////////////////////////////////////////////////////////
	public virtual void OnAnimationEvent( string strEventName )
	{
		if ( null != kCurrentState )
		{
			kCurrentState.OnAnimationEvent( strEventName );
		}
	}

	public virtual void OnEnterState( PawnState kPawnState )
	{
		
	}
	
	public virtual void OnLeaveState( PawnState kPawnState )
	{
		
	}

	/// <summary>
	/// Runs the state logic first, then the speed ease, then the animation request checks, so a
	/// request made in the state update is checked in the same frame.
	/// </summary>
	public virtual void OnUpdateState()
	{
		if( null != kCurrentState )
			kCurrentState.OnUpdateState();

		UpdateFadeAnimSpeed();
		UpdateAnimationState();
	}

	public virtual void ResetAnimationTrigger( string strTriggerName )
	{
		if ( null != kAnimator && true == kAnimator.isActiveAndEnabled )
			kAnimator.ResetTrigger( strTriggerName );
	}

	public virtual float GetAnimationSpeed()
	{
		if ( null == kAnimator || false == kAnimator.isActiveAndEnabled )
			return 0f;
		return kAnimator.speed;
	}

	/// <summary>
	/// Reports layer 0 only, and 0 when the Animator is missing or disabled.
	/// </summary>
	public virtual float GetCurrentAnimationLength()
	{
		if ( null == kAnimator || false == kAnimator.isActiveAndEnabled )
			return 0f;
		return kAnimator.GetCurrentAnimatorStateInfo( 0 ).length;
	}
	
	public virtual bool CheckAnimationState( int iLayerIndex, string strAnimStateName )
	{
		if ( null == kAnimator )
			return false;
		if ( false == kAnimator.isActiveAndEnabled )
			return false;
		return kAnimator.GetCurrentAnimatorStateInfo( iLayerIndex ).IsName( strAnimStateName );
	}

	/// <summary>
	/// Only "Run" and "Idle" map to Animator bool parameters; every other name returns false.
	/// </summary>
	public virtual bool CheckAnimationStateParameters( int iLayerIndex, string strAnimStateName )
	{
		if ( null == kAnimator )
			return false;
		if ( false == kAnimator.isActiveAndEnabled )
			return false;

		switch ( strAnimStateName )
		{
		case "Run":
			return ( kAnimator.GetBool( "IsPlayRunAnim" ) );
		case "Idle":
			return ( kAnimator.GetBool( "IsPlayIdleAnim" ) );
		default:
			return false;
		}
	}
	
	public virtual void SetAnimationState( int iLayerIndex, string strAnimStateName, EventCallback kFinishCallback = null )
	{
		SetInitiateAnimState( iLayerIndex, strAnimStateName, kFinishCallback );
	}
	
	/// <summary>
	/// Keeps one request per layer: any earlier request on the same layer is dropped without its
	/// callback firing.
	/// </summary>
	protected virtual void SetInitiateAnimState( int iLayerIndex, string strAnimStateName, EventCallback kFinishCallback = null )
	{
		_SetInitiateAnimState_ltRegisteredAnimStates = ltInitiatedAnimState.FindAll( x => x.Key == iLayerIndex );
		foreach ( KeyValuePair<int, InitiateAnimState> _kItem in _SetInitiateAnimState_ltRegisteredAnimStates.ToArray() )
		{
			ltInitiatedAnimState.Remove( _kItem );
		}
		InitiateAnimState kNewAnimState = new InitiateAnimState( iLayerIndex, 0.0f, strAnimStateName, kFinishCallback );
		// For a valid non-base layer the hash uses that layer's name, e.g. layer 1 named "Upper"
		// with "Run" hashes "Upper.Run"; layer 0 or an out-of-range index keeps the "Base Layer"
		// hash.
		if ( 0 != iLayerIndex && null != kAnimator && iLayerIndex < kAnimator.layerCount )
			kNewAnimState.iHashNum = Animator.StringToHash( string.Format( "{0}.{1}", kAnimator.GetLayerName( iLayerIndex ), strAnimStateName ) );
		ltInitiatedAnimState.Add( new KeyValuePair<int, InitiateAnimState>( iLayerIndex, kNewAnimState ) );
	}

	public virtual void ClearInitiateAnimState()
	{
		ltInitiatedAnimState.Clear();
	}
	
	public virtual void SetAnimationSpeed( float fSpeed )
	{
		if ( null != kAnimator && true == kAnimator.isActiveAndEnabled )
		{
			kAnimator.speed = fSpeed;
			// Zeroing the remaining time cancels any pending ease-out from the three-argument
			// overload.
			fAnimEaseRemainTime = 0;
		}
	}

	/// <summary>
	/// Speed becomes fEaseInSpeed now and fEaseOutSpeed after fDelayTime seconds; e.g. (0.2, 1.0,
	/// 0.5) plays at 0.2 for half a second, then at 1.0. Nothing changes while the Animator is
	/// missing or disabled.
	/// </summary>
	public virtual void SetAnimationSpeed( float fEaseInSpeed, float fEaseOutSpeed, float fDelayTime )
	{
		if ( null != kAnimator && true == kAnimator.isActiveAndEnabled )
		{
			kAnimator.speed = fEaseInSpeed;
			fAnimEaseOutSpeed = fEaseOutSpeed;
			fAnimEaseRemainTime = fDelayTime;
		}
	}

	public virtual void UpdateFadeAnimSpeed()
	{
		if ( fAnimEaseRemainTime > 0 )
		{
			// The clamp keeps the timer between 0 and its current value, so it reaches exactly 0
			// and the speed switch below happens once.
			fAnimEaseRemainTime = Mathf.Clamp( ( fAnimEaseRemainTime - Time.deltaTime ), 0, fAnimEaseRemainTime );
			{
				if ( fAnimEaseRemainTime <= 0 )
				{
					if ( null != kAnimator && true == kAnimator.isActiveAndEnabled )
					{
						kAnimator.speed = fAnimEaseOutSpeed;
					}
				}
			}
		}
	}
	
	public virtual InitiateAnimState GetInitiatedAnimState( int iLayerIndex, string strAnimStateName )
	{
		// Matches both layer and name, so a request replaced on its layer is no longer found.
		int iIndex = ltInitiatedAnimState.FindIndex( x => ( x.Key == iLayerIndex && x.Value.strAnimStateName == strAnimStateName ) );
		if ( false == ( iIndex >= 0 ) )
			return null;
		return ltInitiatedAnimState[iIndex].Value;
	}
	
	//Animation Update
	public virtual void UpdateAnimationState()
	{
		// Nothing is checked, fired or removed while the Animator is missing or disabled; requests
		// wait until it is active.
		if ( null != kAnimator && true == kAnimator.isActiveAndEnabled )
		{
			ltAllowedCallbacks.Clear();
			
			for ( int i = 0; i < ltInitiatedAnimState.Count; i++ )
			{
				_UpdateAnimationState_kAnimStateInfo = ltInitiatedAnimState[i].Value;
				if ( null == _UpdateAnimationState_kAnimStateInfo )
					continue;
				kAnimState_kAnimStateInfo = kAnimator.GetCurrentAnimatorStateInfo( _UpdateAnimationState_kAnimStateInfo.iLayerIndex );

				// A mismatch calls the handler every frame, both before the Animator enters the
				// requested state and after it leaves.
				if ( kAnimState_kAnimStateInfo.fullPathHash != _UpdateAnimationState_kAnimStateInfo.iHashNum )
				{
					_kAnimStateHandler = GetAnimationStateHandler( _UpdateAnimationState_kAnimStateInfo.iLayerIndex, _UpdateAnimationState_kAnimStateInfo.strAnimStateName );
					if ( null != _kAnimStateHandler )
					{
						_kAnimStateHandler( kAnimator.GetCurrentAnimatorStateInfo( _UpdateAnimationState_kAnimStateInfo.iLayerIndex ) );
					}
				}

				if ( null != _UpdateAnimationState_kAnimStateInfo.kEventCallback )
				{
					if ( false == _UpdateAnimationState_kAnimStateInfo.bEnteredState && kAnimState_kAnimStateInfo.fullPathHash == _UpdateAnimationState_kAnimStateInfo.iHashNum)
					{
						_UpdateAnimationState_kAnimStateInfo.bEnteredState = true;
					}
					
					// Animation Change Event
					// Normal state
					if ( ( _UpdateAnimationState_kAnimStateInfo.bEnteredState && kAnimState_kAnimStateInfo.fullPathHash != _UpdateAnimationState_kAnimStateInfo.iHashNum )
					// AnimationEnd Event ( Not Loop Animation )
					|| ( kAnimState_kAnimStateInfo.normalizedTime >= 1.0f && kAnimState_kAnimStateInfo.fullPathHash == _UpdateAnimationState_kAnimStateInfo.iHashNum ) )
					{
						// Fires when the state was entered and then left, or when a non-looping
						// run reaches normalizedTime 1 while still in it. Nulling the callback
						// makes it fire only once and marks the entry for removal.
						ltAllowedCallbacks.Add( _UpdateAnimationState_kAnimStateInfo.kEventCallback );
						_UpdateAnimationState_kAnimStateInfo.kEventCallback = null;
					}
				}
			}

			// This also drops requests made without a callback on the first active update, so they
			// never persist.
			ltInitiatedAnimState.RemoveAll( x => x.Value.kEventCallback == null );
			// Callbacks run only after the list is pruned, so a callback that issues a new
			// SetAnimationState changes the list safely; each receives the Event_AnimWasFinished
			// name.
			foreach (EventCallback _kItem in ltAllowedCallbacks.ToArray())
			{
				_kItem( EnumUtility.GetEnumNameByType<Controller.AnimationEvent>( Controller.AnimationEvent.Event_AnimWasFinished ) );
			}
		}
	}

	//Animation Event handler.
	public virtual void OnAnimState_Idle( AnimatorStateInfo kCurrentStateInfo )
	{
	}
	
	public virtual void OnAnimState_Walk( AnimatorStateInfo kCurrentStateInfo )
	{
	}
	
	public virtual void OnAnimState_Run( AnimatorStateInfo kCurrentStateInfo )
	{
	}
	
	public virtual void OnAnimState_Damage( AnimatorStateInfo kCurrentStateInfo )
	{
	}
	
	public virtual void OnAnimState_Stun( AnimatorStateInfo kCurrentStateInfo )
	{
	}
	
	public virtual void OnAnimState_Attack( AnimatorStateInfo kCurrentStateInfo )
	{
	}
	
	public virtual void OnAnimState_Die( AnimatorStateInfo kCurrentStateInfo )
	{
	}
	
	public virtual void OnAnimState_Direction( AnimatorStateInfo kCurrentStateInfo )
	{
	}
	
	public virtual void OnAnimState_Dash( AnimatorStateInfo kCurrentStateInfo )
	{
	}

	/// <summary>
	/// Both checks return false unless a subclass overrides them.
	/// </summary>
	public virtual bool IsRun()
	{
		return false;
	}

	public virtual bool IsIdle()
	{
		return false;
	}

	private static string strBaseLayerFormat = "Base Layer.{0}";
}
