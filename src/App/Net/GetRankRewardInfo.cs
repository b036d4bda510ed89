/*
 * Requests ranking reward info. The response maps keys to RankingGroup entries, each with rank
 * type, tier, tier group, ranking, a reward check value and member count.
 */
namespace App.Net
{
	//==================================================================================
	// 랭킹 보상 정보 요청
	//==================================================================================
	public class GetRankRewardInfo
	{
		public partial class Req : ReqBase
		{
			public Req()
			{
				api = "_get_rank_reward_info";
			}
		}
		public class Ack : AckBase
		{
			public class RankingGroup
			{
				public int ranktype;
				public int ranktier;
				public int ranktiergroup;
				public int ranking;
				public int checkreward;		// 보상획득
				public int groupmemcnt;	
			}

			public StringMap<RankingGroup> rankreward;

			/// <summary>
			/// Creates the map empty, so rankreward is not null on a freshly built Ack.
			/// </summary>
			public Ack()
			{
				rankreward = new StringMap<RankingGroup>();
			}
		}
	}
}
