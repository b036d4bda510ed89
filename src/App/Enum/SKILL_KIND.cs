/*
 * Three kinds from 0 to 2, with ACTIVE as the zero default.
 */
namespace App.Enum
{
	public enum SKILL_KIND
	{
		ACTIVE = 0,
		PASSIVE,
		STANDBY,
	}
}
