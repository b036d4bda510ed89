/*
 * Five panel states in order from 0 to 4, with NONE as the zero default.
 */
namespace App.Enum
{
	public enum PANEL_STATE
	{
		NONE = 0,
		READY,
		SHOW,
		OPENED,
		HIDE,
	}
}
