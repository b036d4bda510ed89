using UnityEngine;

/// <summary>
/// 캐릭터 손에 무기 프리팹을 붙이고, 휘두를 때 무기 궤적(MeleeWeaponTrail)을 켜고 끈다.
/// </summary>
public class WeaponAttacher : MonoBehaviour
{
	protected GameObject goWeaponRight;
	protected GameObject goWeaponLeft;

	// prefab1 은 오른손, prefab2 는 왼손 무기. 이름이 비면 그 손은 빈다
	public void AttachWeapon(string prefab1, string prefab2)
	{
		LDPawn pawn = GetComponent<LDPawn>();
		goWeaponRight = Attach(goWeaponRight, prefab1, pawn != null ? pawn.FindTransformByName(EFXAttachSlot.Attach_Weapon_Right) : null);
		goWeaponLeft = Attach(goWeaponLeft, prefab2, pawn != null ? pawn.FindTransformByName(EFXAttachSlot.Attach_Weapon_Left) : null);
	}

	public void SetWeaponTrail(bool bEmit)
	{
		foreach (MeleeWeaponTrail trail in GetComponentsInChildren<MeleeWeaponTrail>(true))
		{
			trail.Emit = bEmit;
		}
	}

	// 본이 없으면 캐릭터에 붙인다
	private GameObject Attach(GameObject goOld, string prefab, Transform bone)
	{
		if (goOld != null)
		{
			Global.Manager.Resource.Release(goOld);
		}

		if (string.IsNullOrEmpty(prefab))
		{
			return null;
		}

		GameObject goWeapon = Global.Manager.Resource.LoadResource(prefab, true);
		goWeapon.transform.SetParent(bone != null ? bone : transform);
		goWeapon.transform.localPosition = Vector3.zero;
		goWeapon.transform.localRotation = Quaternion.identity;
		return goWeapon;
	}
}
