/*
 * Ends a raid boss fight, sending the game key, boss, hp and a string damage map created empty.
 * The response returns points, diamonds, a box ID, a shop buff, killed and bossNum.
 */
namespace App.Net
{
	//==================================================================================
	// 레이드 보스
	//==================================================================================
	public class RaidBossEnd
	{
		public partial class Req : ReqBase
		{
			public string gameKey;
			public int boss;
			public string hp;
			 
			public StringMap<string> damage = new StringMap<string>();

			public Req()
			{
				api = "_raid_boss_end";
			}
		}

		public class Ack : AckBase
		{
			public Asset point;
			public Asset diamond;
			public int boxID;
			public Shop buff;
			public int killed;
			public int bossNum;
		}
	}
}
