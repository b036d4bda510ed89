/*
 * Four panel kinds numbered 0 to 3, with CHAR as the zero default.
 */
namespace App.Enum
{
	public enum CHAR_INFO_PANEL_TYPE
	{
		CHAR = 0,
		WEAPON,
		COSTUME,
		SHOP,
	}
}
