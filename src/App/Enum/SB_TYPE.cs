/*
 * Three kinds numbered 1 to 3: CHARACTER, STONE, HERO.
 */
namespace App.Enum
{
	public enum SB_TYPE
	{
		CHARACTER = 1,
		STONE,
		HERO,
	}
}
