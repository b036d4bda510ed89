/*
 * One member, IN_DUNGEON_PARTY_BTN_TOUCH, numbered 1, so 0 names no value.
 */
namespace App.Enum
{
	public enum TUTORIAL_NEW_DUNGEON_CHAPTER
	{
		IN_DUNGEON_PARTY_BTN_TOUCH = 1,
	}
}
