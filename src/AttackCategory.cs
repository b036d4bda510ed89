/// <summary>
/// 연출 스킬번호(ReserveSource.skill) 중 이름으로 부르는 것들.
/// </summary>
public static class AttackCategory
{
	public const int None = 0;
	public const int clB2st1 = 20201;		// 화염구
	public const int clB2st4 = 20803;		// earth spike
	public const int clW1Jinroku = 233504;	// 진로쿠 열파
}
