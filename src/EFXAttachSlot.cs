// Where an effect is attached on a unit (LDPawn.FindTransformByName maps each to a bone)
public enum EFXAttachSlot
{
	Attach_Origin = 0,
	Attach_Root,
	Attach_Head,
	Attach_Hand_Left,
	Attach_Hand_Right,
	Attach_Weapon_Right,
	Attach_Weapon_Left,
	Attach_Spine,
	Attach_Pelvis,
	Attach_Custom,
}
