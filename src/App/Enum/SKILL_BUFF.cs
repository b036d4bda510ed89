/*
 * A single member, NONE, at 0, which is the default of any unset value.
 */
namespace App.Enum
{
	public enum SKILL_BUFF
	{
		NONE = 0,
	}
}
