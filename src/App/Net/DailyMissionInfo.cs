/*
 * Holds daily mission refresh data, with separate recount and update-date fields for normal and
 * special missions, the dates as long values.
 */
namespace App.Net
{
	//==================================================================================
	// 데일리 미션 갱신 정보
	//==================================================================================
	public class DailyMissionInfo
	{
		public int normal_recount;
		public int special_recount;
		public long normal_update_date;
		public long special_update_date;
	}
}
