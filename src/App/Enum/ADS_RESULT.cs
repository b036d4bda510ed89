/*
 * Four results numbered 0 to 3, with SUCCESS as the zero default.
 */
namespace App.Enum
{
	public enum ADS_RESULT
	{
		SUCCESS = 0,
		FINISHED,
		SKIPPED,
		FAILED,
	}
}
