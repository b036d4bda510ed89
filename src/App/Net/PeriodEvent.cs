/*
 * Holds one period event's type and its start and end times as plain fields.
 */
namespace App.Net
{
	//==================================================================================
	// 기간 한정 이벤트 (시각은 초)
	//==================================================================================
	public class PeriodEvent
	{
		public int type;
		public long start_date;
		public long end_date;
	}
}
