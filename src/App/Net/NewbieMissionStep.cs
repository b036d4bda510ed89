/*
 * Holds one newbie mission's data as plain integer fields: index, day, state and value.
 */
namespace App.Net
{
	//==================================================================================
	// 신규 유저 미션 하나
	//==================================================================================
	public class NewbieMissionStep
	{
		public int index;
		public int day;
		public int state;
		public int value;
	}
}
