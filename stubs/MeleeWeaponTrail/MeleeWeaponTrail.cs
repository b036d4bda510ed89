// Stand-in for the MeleeWeaponTrail asset's MeleeWeaponTrail (a weapon's swing trail; nothing draws here, see README).
using UnityEngine;

public class MeleeWeaponTrail : MonoBehaviour
{
	public bool Emit;
}
