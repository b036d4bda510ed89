/*
 * Ends a main story tutorial step identified by tutorialID, which the caller sets after
 * construction; the response returns the tutorial info.
 */
namespace App.Net
{
	//==================================================================================
	// 메인 스토리 튜토리얼 스탭 종료 요청
	//==================================================================================
	public class TutorialStepEnd
	{
		public partial class Req : ReqBase
		{
			public int tutorialID;

			public Req()
			{
				api = "_tutorial_step_end";
			}
		}

		public class Ack : AckBase
		{
			public TutorialInfo tutorial;
		}
	}
}
