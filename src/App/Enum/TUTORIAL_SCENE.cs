/*
 * Two scenes from 1: GRADE_UP is 1 and SKILLSLOT_ADD is 2.
 */
namespace App.Enum
{
	public enum TUTORIAL_SCENE
	{
		GRADE_UP = 1,
		SKILLSLOT_ADD,
	}
}
