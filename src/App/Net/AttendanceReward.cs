/*
 * Request and response for the daily attendance reward: the request sends only its api name, and
 * the response returns a result flag, current and next attendance maps, and rewards.
 */
namespace App.Net
{
	//==================================================================================
	// 일일 출석 보상
	//==================================================================================
	public class AttendanceReward
	{
		public partial class Req : ReqBase
		{
			public Req()
			{
				api = "_get_attendance_reward";
			}
		}

		public class Ack : AckBase
		{
			public bool a_result;
			public StringMap<Attendance> attendance;
			public StringMap<Attendance> nextAttendance;
			public RewardList rewardList;
		}
	}
}
