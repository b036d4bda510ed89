/*
 * Base class for controller-side states. It holds the owning Controller and reaches the Pawn that
 * controller possesses through kPawn. Animation requests are forwarded to that Pawn so their
 * finish events come back to Controller.OnAnimationEvent. The other methods are empty virtual
 * hooks, and OnDestroyState drops the controller reference.
 */
using UnityEngine;

public class ControlState {

	public Controller			kController	= null;

	public Pawn					kPawn		{ get { return kController.GetPossessePawn(); } }
	
	public virtual void OnInitialize()
	{

	}

	//	애니메이션 이벤트를 처리하기 위해
	public virtual void OnAnimationEvent( string strEventName )
	{
	    
	}
	
	public virtual void SetAnimationState( int iLayerIndex, string strStateName )
	{
		if ( null != kPawn )
		{
			System.Action<string> kFinishCallback = null;
			if ( null != kController )
			{
				// The pawn calls this with the finish event name once the requested state ends or
				// is left.
				kFinishCallback = kController.OnAnimationEvent;
			}
			kPawn.SetAnimationState( iLayerIndex, strStateName, kFinishCallback );
		}
	}

	public virtual bool CheckAnimationState( int iLayerIndex, string strStateName )
	{
		if ( null == kPawn )
			return false;
		return kPawn.CheckAnimationState( iLayerIndex, strStateName );
	}
	
	public virtual void OnEnterState()
	{
		
	}
	
	public virtual void OnLeaveState()
	{
		
	}
	
	public virtual void OnUpdateState()
	{
		
	}
	
	public virtual void OnDestroyState()
	{	
		kController		= null;
	}
};
