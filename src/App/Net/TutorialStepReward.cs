/*
 * Claims the reward for a main story tutorial step by tutorialID; the response returns the
 * tutorial info and the rewards in a RewardList.
 */
namespace App.Net
{
	//==================================================================================
	// 메인 스토리 튜토리얼 스탭 보상 요청
	//==================================================================================
	public class TutorialStepReward
	{
		public partial class Req : ReqBase
		{
			public int tutorialID;

			public Req()
			{
				api = "_tutorial_step_reward";
			}
		}

		public class Ack : AckBase
		{
			public TutorialInfo tutorial;
			public RewardList rewardList;
		}
	}
}
