/*
 * Screens a tutorial step can lead to; GACHA_DETAIL_OPEN takes the implicit value 2.
 */
namespace App
{
	public enum TUTORIAL_NEXT_SCENE
	{
		WEAPON_LEVEL_UP = 1,
		GACHA_DETAIL_OPEN,
	}
}
