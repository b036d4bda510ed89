/*
 * Ends an auto dungeon run, sending the dungeon index and game key the caller sets after
 * construction; the response returns a reward list.
 */
namespace App.Net
{
	//==================================================================================
	// 던전 오토 - 종료
	//==================================================================================
	public class DungeonAutoEnd
	{
		public partial class Req : ReqBase
		{
			// req
			public int idx;
			public string gameKey;

			public Req()
			{
				api = "_dungeon_auto_end";
			}
		}

		public class Ack : AckBase
		{
			public RewardList rewardList; // 추가 팝업안내
		}
	}
}
