/*
 * Two states from 1, COMPLETED and RECV_COMPLETE, so 0 is unnamed.
 */
namespace App.Enum
{
	public enum IAP_STATE
	{
		COMPLETED = 1,
		RECV_COMPLETE,
	}
}
