/*
 * Numbers run from 201 to 204, then jump to 208 and 209.
 */
namespace App.Enum
{
	public enum DAILYMISSIONTYPE
	{
		TryDungeon = 201,
		LevelupCharacter,
		GradeUpCharacter,
		DungeonKill,
		ObtainCostume = 208,	// 208, 209 show big numbers (DailyMissionPanel)
		ObtainCostumeAtk = 209,
	}
}
