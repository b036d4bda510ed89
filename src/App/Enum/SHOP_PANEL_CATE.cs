/*
 * One category, SLEEP_RESET, numbered 1, so 0 names no value.
 */
namespace App.Enum
{
	public enum SHOP_PANEL_CATE
	{
		SLEEP_RESET = 1,
	}
}
