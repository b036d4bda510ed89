/*
 * Names three log servers numbered 1 to 3, ending with LIVE.
 */
namespace Welmeza.Tracker {
	public enum DRADEVO_TRACKER_LOG_SERVER
	{
		QA = 1,
		REVIEW = 2,
		LIVE = 3
	}
}
