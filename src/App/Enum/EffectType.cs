/*
 * Five types from 0 to 4, with None as the zero default.
 */
namespace App.Enum
{
	public enum EffectType
	{
		None = 0,
		AttachToBone,
		AbsolutePosition,
		Buff,
		Lethal,
	}
}
