using System;
using App.Enum;

/// <summary>
/// 이펙트 하나의 연출 정보: 어떤 프리팹을 누구에게 어떻게 붙이고, 어떤 스킬의 어느 시점인지.
/// </summary>
[Serializable]
public class ReserveSource
{
	public string prefabPath = string.Empty;
	public EffectTarget target = EffectTarget.None;
	public EffectType effectType = EffectType.None;
	public EFXAttachSlot attachSlot = EFXAttachSlot.Attach_Origin;
	public string customAttachSlot = string.Empty;		// attachSlot 이 Attach_Custom 일 때 본 이름
	public int skill = 0;								// 연출할 스킬번호, 0 이면 스킬 처리 없음
	public EffectEvent effectEvt = EffectEvent.Cast;
	public bool changeScale = false;					// 붙는 유닛의 크기를 따른다
	public bool goStraight = false;						// 발사체가 타겟을 보지 않고 유닛 방향으로 나간다

	// Effects 테이블 한 줄: 자식 연출이면 유닛 본에 붙이고, 아니면 유닛 위치에 놓는다. 이름이 EffectEvent 이면(Action, Cast_End…) 스킬의 그 시점이다
	public ReserveSource(Table.Sheet.Effects.Item item)
	{
		prefabPath = item.Prefab;
		skill = item.Skill;
		Enum.TryParse(item.Name, out effectEvt);
		target = EffectTarget.Self;
		effectType = item.IsChild != 0 ? EffectType.AttachToBone : EffectType.AbsolutePosition;
	}
}
