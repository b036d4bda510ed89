/*
 * Fetches dungeon progress. The request sends only its api name, and the response holds a list of
 * dungeon_subinfo entries, each with an index, a state value and remaining seconds.
 */
using System.Collections.Generic;

namespace App.Net
{
	//==================================================================================
	// 던전 진행 정보 획득
	//==================================================================================
	public class dungeon_subinfo
	{
		public int idx;
		public int iistate;
		public int iremainsecond;
	}

	public class DungeonInfo
	{
		public partial class Req : ReqBase
		{
			public Req()
			{
				api = "_dungeon_info";
			}
		}
		public class Ack : AckBase
		{
			public List<dungeon_subinfo> listsubinfo;
		}
	}
}
