/*
 * Two members with explicit numbers, 9 and 19, and every other number unnamed.
 */
namespace App.Enum
{
	public enum TUTORIAL_NEW_INFO
	{
		DUNGEON_CHAPTER_MOVE_BTN = 9,	// TUTORIAL_MAIN_INDEX.Dungeon_Normalplay
		RAID = 19,
	}
}
