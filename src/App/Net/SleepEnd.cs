/*
 * Collects the sleep reward. The request carries a bDouble int the caller sets, and the response
 * returns sleep state, reborn and stage numbers, assets, a PvP ticket and an IAP list.
 */
using System.Collections.Generic;

namespace App.Net
{
	//==================================================================================
	// 수면 보상 획득
	//==================================================================================
	public class SleepEnd
	{
		public partial class Req : ReqBase
		{
			public int bDouble;
			public Req()
			{
				api = "_sleep_end";
			}
		}

		public partial class Ack : AckBase
		{
			public Sleep sleep;
			public int reborn;
			public int stageNo;
			public Asset remain;
			public PvPTicket ticket;
			public List<IAP> iaps;
			/// <summary>
			/// karma, box and candy start as empty objects, so they are not null on a freshly built
			/// Ack.
			/// </summary>
			public Asset karma = new Asset();
			public StringMap<int> box = new StringMap<int>();
			public StringMap<int> candy = new StringMap<int>();
		}
	}
}
