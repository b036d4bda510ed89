/*
 * NORMAL is 0 and the default, and EVENT follows as 1.
 */
namespace App.Enum
{
	public enum ARMSBOX_TYPE
	{
		NORMAL = 0,
		EVENT,
	}
}
