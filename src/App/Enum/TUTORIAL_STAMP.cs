/*
 * One member, REBORN, fixed at 6, so the lower numbers are unnamed.
 */
namespace App.Enum
{
	public enum TUTORIAL_STAMP
	{
		REBORN = 6,	// TUTORIAL_MAIN_INDEX.Reborn
	}
}
