/*
 * Fetches sleep data; the request sends only its api name, and the response holds a max level and
 * a list of Sleep.Rewards.
 */
using System.Collections.Generic;

namespace App.Net
{
	//==================================================================================
	// 수면 획득
	//==================================================================================
	public class SleepGet
	{
		public partial class Req : ReqBase
		{
			public Req()
			{
				api = "_sleep_get";
			}
		}

		public class Ack : AckBase
		{
			public int maxLv;
			public List<Sleep.Rewards> rewards;
		}
	}
}
