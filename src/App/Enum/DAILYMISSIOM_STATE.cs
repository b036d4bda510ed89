/*
 * Three states from 0 to 2, with INCOMPLETE as the zero default.
 */
namespace App.Enum
{
	public enum DAILYMISSIOM_STATE
	{
		INCOMPLETE = 0,
		INCOMPLETE_REWARD,
		COMPLETE,
	}
}
