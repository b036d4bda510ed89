/*
 * Opens the raid at idx and, like RaidBossCancel, answers with RaidBossInfo.Ack and its
 * RaidOpenNum.
 */
namespace App.Net
{
	//==================================================================================
	// 레이드 오픈
	//==================================================================================
	public class RaidBossOpen
	{
		public partial class Req : ReqBase
		{
			public int idx;
			public Req()
			{
				api = "_raid_boss_open";
			}
		}

		public class Ack : RaidBossInfo.Ack
		{ }
	}
}
