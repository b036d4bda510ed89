/*
 * Four helper skills numbered 1 to 4, with BOSS_SKILL_1 last.
 */
namespace App.Enum
{
	public enum SKILL_HELPER
	{
		SKILL_1 = 1,
		SKILL_2,
		SKILL_3,
		BOSS_SKILL_1,
	}
}
