namespace App.Net
{
	//==================================================================================
	// 1주 데이터 한번에 요청
	// - 요청
	//	api : _rank_data_get
	// - 응답
	//  ranking		:	나의 순위
	// 	league 		:	선택한 리그(pvp)
	// 	group		:	선택한 그룹(pvp)
	//
	// 	candy		: 1~3 캔디 시즌 
	//==================================================================================
	public class RankDataGet
	{
		public partial class Req : ReqBase
		{
			public int rankType;

			public Req(int param = 0)
			{
				api = "_rank_data_get";
				rankType = param;
			}
		}

		/// <summary>
		/// ranking is shared by both replies. PvPAck adds league and group, and CandyAck adds the
		/// candy map.
		/// </summary>
		public class BaseAck : AckBase
		{
			public int ranking;
		}

		public class PvPAck : BaseAck
		{
			public int league;
			public int group;
		}

		public class CandyAck : BaseAck
		{
			public StringMap<int> candy;
		}
	}
}
