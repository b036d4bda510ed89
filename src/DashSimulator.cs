/// <summary>
/// 타겟 앞까지 돌진 (MoveSimulator 의 끌려가는 이동).
/// </summary>
public class DashSimulator : MoveSimulator<DashSimulator>
{
}
