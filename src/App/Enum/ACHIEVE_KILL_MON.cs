/*
 * One member only, AIR, numbered 1, so 0 names no value.
 */
namespace App.Enum
{
	public enum ACHIEVE_KILL_MON
	{
		AIR = 1,
	}
}
