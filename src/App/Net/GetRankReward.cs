/*
 * Claims a ranking reward for the given type, which defaults to 0 when no argument is passed; the
 * response has no fields.
 */
namespace App.Net
{
	//==================================================================================
	// 랭킹 보상 획득 요청
	//==================================================================================
	public class GetRankReward
	{
		public partial class Req : ReqBase
		{
			public int type;

			public Req(int param = 0)
			{
				api = "_get_rank_reward";
				type = param;
			}
		}

		public class Ack : AckBase
		{
		}
	}
}
