/*
 * Cancels an opened raid; the response reuses RaidBossInfo.Ack unchanged, so it carries the full
 * raid info, including RaidOpenNum.
 */
namespace App.Net
{
	//==================================================================================
	// 레이드 오픈취소
	//==================================================================================
	public class RaidBossCancel
	{
		public partial class Req : ReqBase
		{
			public Req()
			{
				api = "_raid_boss_cancel";
			}
		}

		public class Ack : RaidBossInfo.Ack
		{ }
	}
}
