/*
 * NONE is 0, so a zero default reads as no event box.
 */
namespace App.Enum
{
	public enum ARMSBOX_EVENT_TYPE
	{
		NONE = 0,
		PREMIUM_BOX,
	}
}
