/*
 * Holds one weekly ranking group: season, ranking type, tier and rankitergroup, all integers.
 */
namespace App.Net
{
	//==================================================================================
	// 주간 랭킹 그룹 (랭킹 종류 하나)
	//==================================================================================
	public class RankingGroup
	{
		public int rankSeason;
		public int ranktype;
		public int ranktier;
		public int rankitergroup;
	}
}
