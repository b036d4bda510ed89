/*
 * Four calculation kinds from 0 to 3, with NORMAL as the zero default.
 */
namespace App.Enum
{
	public enum SKILL_CALC
	{
		NORMAL = 0,
		PERCENT,
		ADD_SUB,
		ADD_SUB_PERCENT,
	}
}
