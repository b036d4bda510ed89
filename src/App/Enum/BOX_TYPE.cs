/*
 * Six box kinds numbered 0 to 5, with NORMAL as the zero default.
 */
namespace App.Enum
{
	public enum BOX_TYPE
	{
		NORMAL = 0,
		MULTIWEAPON,
		INHERIT,
		PACKAGE_WEAPON,
		PACKAGE,
		PACKAGE_TIME,
	}
}
