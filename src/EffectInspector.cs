using Core.Utils;

/// <summary>
/// 이펙트 번호로 연출 정보(ReserveSource)를 찾는다. 정보는 Effects 테이블에서 만든다.
/// </summary>
public class EffectInspector
{
	private static EffectInspector instance;
	public static EffectInspector Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new EffectInspector();
			}
			return instance;
		}
	}

	// 테이블에 없는 번호면 null
	public void GetReserveSource(int idx, out ReserveSource source)
	{
		source = null;

		Table.Sheet.Effects.Item item;
		if (Singleton<Table.Manager>.Inst.Data.pEffects.Items.TryGetValue(idx, out item))
		{
			source = new ReserveSource(item);
		}
	}
}
