namespace App.Net
{
	//==================================================================================
	// 던전 오토 - 보상 안내
	//==================================================================================
	public class DungeonAutoRewardNotice
	{
		public partial class Ack : AckBase
		{
			/// <summary>
			/// The reply reuses RewardList, the same type the other auto-dungeon replies carry.
			/// </summary>
			public int iCompletedIdx;	// 클리어한 던전 번호.
			public int AutoDate;			// 오토 진행시간.
			public RewardList rewardList; // 추가 팝업안내
		}
	}
}
