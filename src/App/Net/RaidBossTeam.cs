/*
 * Changes the host's team for a raid idx and boss. team starts as a new Account.RaidJoin so it can
 * be filled in place, and the response is empty.
 */
namespace App.Net
{
	//==================================================================================
	// 레이드 방장 팀변경
	//==================================================================================
	public class RaidBossTeam
	{
		public partial class Req : ReqBase
		{
			public int idx;
			public int boss;
			public Account.RaidJoin team = new Account.RaidJoin();

			public Req()
			{
				api = "_raid_boss_team";
			}
		}

		public class Ack : AckBase
		{
		}
	}
}
