/*
 * Starts a raid boss fight with a boss index and a team. The response returns a practice mode,
 * game key, ttl, battle, boss and hp as a string.
 */
namespace App.Net
{
	//==================================================================================
	// 레이드 보스
	//==================================================================================
	public class RaidBossBegin
	{
		public partial class Req : ReqBase
		{
			public int idx;
			public Account.RaidJoin team;

			public Req()
			{
				api = "_raid_boss_begin";
			}
		}

		public class Ack : AckBase
		{
			public int practice;	// 0:실전, 1:연습, 2:재접속
			public string gameKey;
			public long ttl;
			public RaidBoss.Battle battle;
			public int boss;
			public string hp; 
		}
	}
}
