/*
 * Requests the raid battle in progress; the request sends only its api name, and the response
 * holds that battle in now.
 */
namespace App.Net
{
	//==================================================================================
	// 레이드 보스 - 진행중인
	//==================================================================================
	public class RaidBossNow
	{
		public partial class Req : ReqBase
		{
			public Req()
			{
				api = "_raid_boss_now";
			}
		}

		public class Ack : AckBase
		{
			public RaidBoss.Battle now;
		}
	}
}
