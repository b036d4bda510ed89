/*
 * Four ranking groups numbered 1 to 4 in the order they are declared.
 */
namespace App.Enum
{
	public enum RANK_TYPE
	{
		GROUP_STAGE = 1,
		GROUP_WEAPON,
		GROUP_CHARACTER,
		GROUP_KARMA,
	}
}
