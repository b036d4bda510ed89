/*
 * HIDE is 0, so an unset value hides, then ALWAYS is 1 and LIMIT is 2.
 */
namespace App.Enum
{
	public enum SHOP_VISIBLE_TYPE
	{
		HIDE = 0,
		ALWAYS,
		LIMIT,
	}
}
