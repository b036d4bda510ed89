namespace App.Net
{
	//==================================================================================
	// 던전 오토 - 보상 변경 적용
	//==================================================================================
	public class DungeonAutoReset
	{
		public partial class Req : ReqBase
		{
			// req
			public int idx;
			public RewardList ChangeRewardList;	// 변경이 된 보상 리스트.

			/// <summary>
			/// ChangeRewardList starts as an empty RewardList, so entries can be added without a
			/// null check.
			/// </summary>
			public Req()
			{
				api = "_dungeon_auto_reset";
				ChangeRewardList = new RewardList ();
			}
		}

		public class Ack : AckBase
		{
			public Asset remain;	// 재화 반환
			public RewardList rewardList; // 추가 팝업안내
		}
	}
}
