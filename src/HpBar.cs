using App.Unit;
using UnityEngine;

/// <summary>
/// 유닛 머리 위의 체력 게이지와 걸린 버프 아이콘.
/// </summary>
public class HpBar : MonoBehaviour
{
	public UISprite sprGauge;			// 체력 게이지 (fillAmount)
	public UISprite[] sprBuffIcons;		// 버프 아이콘 칸

	protected NewGameUnit unit;

	// 유닛의 체력이 가득 찬 때 (생성, 리셋) 불린다
	public void Init(NewGameUnit unit)
	{
		this.unit = unit;
		gameObject.SetActive(true);
		MoveBar(1f);
		ApplyBuffIcon();
	}

	public void DisableHpBar()
	{
		gameObject.SetActive(false);
	}

	// 남은 체력 비율 (0 ~ 1)
	public void MoveBar(float rate)
	{
		sprGauge.fillAmount = Mathf.Clamp01(rate);
	}

	// 아이콘이 있는 버프를 앞 칸부터 보이고 남는 칸은 숨긴다
	public void ApplyBuffIcon()
	{
		int slot = 0;
		for (int i = 0; i < unit.Buffs.Count && slot < sprBuffIcons.Length; ++i)
		{
			if (string.IsNullOrEmpty(unit.Buffs[i].Icon))
			{
				continue;
			}
			sprBuffIcons[slot].spriteName = unit.Buffs[i].Icon;
			sprBuffIcons[slot].gameObject.SetActive(true);
			++slot;
		}

		for (; slot < sprBuffIcons.Length; ++slot)
		{
			sprBuffIcons[slot].gameObject.SetActive(false);
		}
	}
}
