/*
 * A single member, STOP, at 0, which is the default of any unset value.
 */
namespace App.Enum
{
	public enum MAIN_CAMERA_STATE
	{
		STOP = 0,
	}
}
