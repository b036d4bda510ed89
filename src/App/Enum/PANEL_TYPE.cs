/*
 * PAGE is 0 and the default, and SUB_PAGE is 1.
 */
namespace App.Enum
{
	public enum PANEL_TYPE
	{
		PAGE = 0,
		SUB_PAGE,
	}
}
