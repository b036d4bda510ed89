using System.Collections.Generic;

namespace App.Net
{
	//==================================================================================
	// 던전 진행 중 재진입
	//==================================================================================
	public class DungeonAutoOngoingEntry
	{
		public partial class Req : ReqBase
		{
			// req
			public int iIdx;
			public Req()
			{
				api = "_dungeon_auto_ongoing_entry";
			}
		}

		/// <summary>
		/// joins is not created here and is null on a freshly built Ack. All the timing fields are
		/// counts in seconds.
		/// </summary>
		public class Ack : AckBase
		{
			public int iclearsecond;			// 진행시간(0오토)
			public int iremainsecond;			// 남은 완료대기시간.
			public int itotalstage;				// 총 스테이지 진행수
			public int iremainstage;			// 남은 스테이지 진행수
			// 캐릭터 5명
			public List<int> joins;

			// ticket
			public string gameKey;
			// 추가 팝업안내
			public RewardList rewardList;
		}
	}
}
