/*
 * This is a state machine that holds ControlState instances keyed by their type name and drives a
 * possessed Pawn. OnInitialize registers the states. OnPossess stores the pawn and then forces the
 * default state, so possession must follow initialization. OnUpdate ticks the current state, and
 * animation events are forwarded only to the current state. State changes go through
 * SetControlState, which runs leave and enter hooks on both the states and the controller.
 */
using System.Collections.Generic;
using UnityEngine;

public class Controller
{
	public enum AnimationEvent
	{
		Event_AnimWasFinished
	}

	protected ControlState  						kCurrentState 		= null;			// 현재 상태
	protected Pawn 									kPossesedPawn 		= null;			// 폰
	protected Dictionary<string, ControlState>  	dicControlStates 	= new Dictionary<string, ControlState>();	// 컨트롤러 상태

	public virtual void OnInitialize()
	{
		OnInitStates();
	}

	public virtual void OnInitStates()
	{
		RegisterControlState<ControlState>();
	}

	public virtual void OnInitDefaultState()
	{
		// The key is the full type name of ControlState. Forcing makes it enter even if that state
		// is already current.
		SetControlState(typeof(ControlState).ToString(), true);
	}

	public virtual bool RegisterControlState<T>() where T : new()
	{
		// Registered states are looked up by this full type name. Registering the same type again
		// replaces the old instance with a freshly initialized one.
		string	 			strClassName	= typeof(T).ToString();

		if ( dicControlStates.ContainsKey(typeof(T).ToString()) )
		{
			dicControlStates.Remove(strClassName);
		}

		ControlState		kNewState 		= new T() as ControlState;
		if ( kNewState == null )
			return false;
		
		// The controller is assigned before OnInitialize, so a state can reach its controller
		// during its own initialization.
		kNewState.kController = this;
		kNewState.OnInitialize();

		dicControlStates.Add(strClassName, kNewState);

		return true;
	}

	public virtual void OnPossess(Pawn kPossessPawn)
	{
		if (kPossessPawn == null)
			return;

		// The pawn is stored and notified before the default state is entered, so that state's
		// OnEnterState already sees the pawn.
		kPossesedPawn = kPossessPawn;
		kPossesedPawn.OnPossessed(this);

		OnInitDefaultState();
	}

	// 트리거 이벤트 처리..
	public virtual void OnAnimationEvent( string strEventName)
	{
		if (kCurrentState != null)
			kCurrentState.OnAnimationEvent(strEventName);
	}

	public virtual void OnUpdate()
	{
		UpdateState();
	}
	
	public virtual void OnDestroy()
	{
		if ( kCurrentState != null ) 
			kCurrentState.OnDestroyState();

		// Only the current state gets OnDestroyState. Other registered states remain in the
		// dictionary.
		kCurrentState = null;

		if ( kPossesedPawn != null) 
			kPossesedPawn = null;
	}

	public virtual bool ValidateSetStateCondition( string strStateName, bool bForceState )
	{
		return true;
	}

	public virtual void SetControlState(string strStateName, bool bForceState=false)
	{
		// A change is rejected when validation fails, the name is empty or unregistered, or the
		// named state is already current and bForceState is false. The current state is identified
		// by comparing its ToString() with the name.
		if (ValidateSetStateCondition(strStateName, bForceState) == false 
		 || string.IsNullOrEmpty(strStateName)
		 || dicControlStates.ContainsKey(strStateName) == false 
		 || (kCurrentState != null && kCurrentState.ToString() == strStateName && !bForceState) ) 
		{	
			return;
		}

		ControlState 	kNewState 		= null;
		if ( dicControlStates.TryGetValue(strStateName, out kNewState) )
		{
			if (kCurrentState != null)
			{
				// The order is: old state leaves, the controller's leave hook runs, the pawn
				// clears its initiate animation state, then the new state enters and the
				// controller's enter hook runs. Forcing the current state runs leave and then
				// enter on the same instance.
				kCurrentState.OnLeaveState();
				OnLeaveState(kCurrentState);

				if (kPossesedPawn != null) 
				{
					kPossesedPawn.ClearInitiateAnimState();
				}
			}

			// 새로운 상태로 전환
			kCurrentState = kNewState;
			kCurrentState.OnEnterState();
			OnEnterState(kCurrentState);

			return;
		}

		return;
	}	
	
	public virtual void UpdateState()
	{
		if ( kCurrentState != null )
			kCurrentState.OnUpdateState();
	}

	public virtual ControlState GetControlState( string strStateName)
	{
		ControlState kTargetState = null;
		if ( dicControlStates.TryGetValue( strStateName, out kTargetState) == false )
			return null;

		return kTargetState;
	}

	public virtual ControlState GetCurrentState()
	{
		return kCurrentState;
	}

	public virtual Pawn GetPossessePawn()
	{
		return kPossesedPawn;
	}

	public virtual void SetPawnState(string strStateName)
	{
		if (kPossesedPawn == null)
			return;

		kPossesedPawn.SetPawnState(strStateName);
	}

	public virtual PawnState GetPawnState(string strStateName)
	{
		if (kPossesedPawn == null)
			return null;

		return kPossesedPawn.GetPawnState(strStateName);
	}

	public virtual PawnState GetCurrentPawnState()
	{
		if (kPossesedPawn == null || kPossesedPawn.GetCurrentState() == null)
			return null;

		return kPossesedPawn.GetCurrentState();
	}

	public virtual void OnEnterState(ControlState kControlState) {}
	public virtual void OnLeaveState(ControlState kControlState) {}
	public virtual void OnUpdateState(ControlState kControlState) {}
}
