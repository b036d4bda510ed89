/*
 * Holds one golden pig reward entry as integers: index, rewardarmbox, buycount and max.
 */
namespace App.Net
{
	//==================================================================================
	// 황금돼지 이벤트 보상 하나
	//==================================================================================
	public class GoldenPigEventReward
	{
		public int index;
		public int rewardarmbox;
		public int buycount;
		public int max;
	}
}
