/*
 * Holds one attendance-check event's progress as plain integer fields: event ID, step, join date
 * and expiry date.
 */
namespace App.Net
{
	//==================================================================================
	// 출석체크 (이벤트 하나)
	//==================================================================================
	public class Attendance
	{
		public int eventID;
		public int step;
		public int joinDate;
		public int expiredDate;
	}
}
