/*
 * One member, BOSS, numbered 1, so 0 is unnamed.
 */
namespace App.Enum
{
	public enum MON_SPAWN
	{
		BOSS = 1,
	}
}
