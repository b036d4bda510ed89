/// <summary>
/// 스킬에 맞은 유닛을 밀어내거나 끌어당긴다.
/// </summary>
public class KnockBackSimulator : MoveSimulator<KnockBackSimulator>
{
}
