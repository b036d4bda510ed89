/*
 * Raid boss info reply: the raid, a maxLv, and now and max battles.
 */
using Net;

namespace App.Net
{
	public partial class RaidBossInfo
	{
		public class Ack
		{
			public App.Net.Account.Raid raid;

			public long maxLv;
			public App.Net.Account.RaidBattle now;
			public App.Net.Account.RaidBattle max;
		}
	}
}
