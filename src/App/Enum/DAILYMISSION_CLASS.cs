/*
 * Two classes numbered from 1: NORMAL is 1 and SPECIAL is 2.
 */
namespace App.Enum
{
	public enum DAILYMISSION_CLASS
	{
		NORMAL = 1,
		SPECIAL,
	}
}
