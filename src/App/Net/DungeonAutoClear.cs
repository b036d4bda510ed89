/*
 * Requests the result reward of an auto dungeon run, sending the game key, the dungeon index and
 * the clear and next values the caller sets; the response returns rewards.
 */
namespace App.Net
{
	//==================================================================================
	// 던전 오토 - 결과 보상
	//==================================================================================
	public class DungeonAutoClear
	{
		public partial class Req : ReqBase
		{
			// req
			public string gameKey;
			public int idx;
			public int clear;
			public int next;

			public Req()
			{
				api = "_dungeon_auto_clear";
			}
		}

		public class Ack : AckBase
		{
			public RewardList rewardList; // 추가 팝업안내
		}
	}
}
