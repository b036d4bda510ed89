/// <summary>
/// 캐릭터 애니메이션 상태와 애니메이터 이름 사이의 변환.
/// 상태 X 는 애니메이터 스테이트 "X", 파라미터 "IsPlayXAnim", 오버라이드 클립 "AnimClip_X" 에 대응한다.
/// </summary>
public class LDControlState : ControlState
{
	// 순서는 애니메이터 파라미터 순서 (LDPawn.NormalizeAnimation 이 14개를 돈다)
	public enum AnimationState
	{
		State_Idle = 0,
		State_Run,
		State_Damage,
		State_Stun,
		State_Attack,
		State_Attack2,
		State_Attack3,
		State_Skill,
		State_Skill2,
		State_Skill3,
		State_Die,
		State_Spawn,
		State_Jump,
		State_Dash,
	}

	private const string strStatePrefix = "State_";

	// State_Run -> "Run"
	public static string ConvAnimStateToString(AnimationState enAnimationState)
	{
		return enAnimationState.ToString().Substring(strStatePrefix.Length);
	}

	// 애니메이터 스테이트 이름
	public static string ConvAnimatorStateNameByAnimState(AnimationState enAnimationState)
	{
		return ConvAnimStateToString(enAnimationState);
	}

	// 스테이트로 들어가게 하는 bool 파라미터
	public static string ConvAnimParamByAnimState(AnimationState enAnimationState)
	{
		return "IsPlay" + ConvAnimStateToString(enAnimationState) + "Anim";
	}

	// 기본 컨트롤러에서 오버라이드되는 클립 이름
	public static string ConvAnimClipNameByAnimState(AnimationState enAnimationState)
	{
		return "AnimClip_" + ConvAnimStateToString(enAnimationState);
	}
}
