/*
 * None is 0, so the default targets nothing, then Self is 1 and Target is 2.
 */
namespace App.Enum
{
	public enum EffectTarget
	{
		None = 0,
		Self,
		Target,
	}
}
