/*
 * Requests ranking groups. The response maps keys to RankingGroup entries holding rank type, tier
 * and a field spelled rankitergroup, and its constructor starts that map empty.
 */
namespace App.Net
{
	//==================================================================================
	// 랭킹 그룹 요청
	//==================================================================================
	public class GetRankTier
	{
		public partial class Req : ReqBase
		{
			public Req()
			{
				api = "_get_rank_tier";
			}
		}
		public class Ack : AckBase
		{
			public class RankingGroup
			{
				public int ranktype;
				public int ranktier;
				public int rankitergroup;
			}

			public StringMap<RankingGroup> rank;

			public Ack()
			{
				rank = new StringMap<RankingGroup>(); 
			}
		}
	}
}
