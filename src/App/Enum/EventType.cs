/*
 * One member, ATTENDANCE, set to 1, so 0 names no value.
 */
namespace App.Enum
{
	public enum EventType
	{
		ATTENDANCE = 1,
	}
}
