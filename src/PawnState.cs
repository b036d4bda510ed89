/// <summary>
/// Pawn 의 동작 상태. Pawn.RegisterPawnState 로 만들어지고 SetPawnState 로 바뀐다.
/// </summary>
public class PawnState
{
	public Pawn kPawn = null;

	public virtual void OnInitialize()
	{
	}

	// 애니메이션 이벤트 통지
	public virtual void OnAnimationEvent(string strEventName)
	{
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

	public virtual void OnDestroy()
	{
		kPawn = null;
	}
}
