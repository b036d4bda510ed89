/*
 * Three ranges from 0 to 2, with SINGLE as the zero default.
 */
namespace App.Enum
{
	public enum SKILL_RANGE
	{
		SINGLE = 0,
		RANGE_AT_ONCE,
		RANGE_BY_DIST,
	}
}
