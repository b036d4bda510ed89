/*
 * Holds one daily mission's data; its value travels as a string, while the index, class and state
 * are integers.
 */
namespace App.Net
{
	//==================================================================================
	// 데일리 미션 하나
	//==================================================================================
	public class DailyMission
	{
		public int index;
		public int mission_class;
		public int state;
		public string value;
	}
}
