/*
 * BUTTON is 1 and BACKGROUND is 2, so 0 names no value.
 */
namespace App.Enum
{
	public enum UI_EVENT_SHOW_STYLE
	{
		BUTTON = 1,
		BACKGROUND,
	}
}
