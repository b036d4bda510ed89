/*
 * Numbering starts at 2: GET_STONE is 2, RANDOM_SKILL 3 and STAGE_SKILL 4.
 */
namespace App.Enum
{
	public enum STANDBY_TYPE
	{
		GET_STONE = 2,
		RANDOM_SKILL,
		STAGE_SKILL,
	}
}
