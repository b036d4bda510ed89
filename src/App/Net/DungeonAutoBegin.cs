/*
 * Starts an auto dungeon run. The constructor creates the joins list and the buffs map, so callers
 * can add to them right away. AddBuffTime records one buff's timing under its index. The response
 * returns a game key and a ticket.
 */
using System.Collections.Generic;

namespace App.Net
{
	//==================================================================================
	// 던전 오토 - 시작
	//==================================================================================
	public class DungeonAutoBegin
	{
		public partial class Req : ReqBase
		{
			public class BuffTime
			{
				public float time;
				public int ttl;
				public int coolTime;
			}

			// req
			public int idx;
			public int stageno;
			public int level;
			public List<int> joins;						// 캐릭터 5명
			public StringMap<BuffTime> buffs;
			
			public Req()
			{
				buffs = new StringMap<BuffTime>();
				joins = new List<int>();
				api = "_dungeon_auto_begin";
			}

			/// <summary>
			/// Builds a BuffTime from ttl, coolTime and time, and stores it in buffs under the
			/// buff's idx.
			/// </summary>
			public void AddBuffTime(int idx, int ttl, int coolTime, float time)
			{
				var buff = new BuffTime();
				buff.ttl = ttl;
				buff.coolTime = coolTime;
				buff.time = time;
				buffs[idx] = buff;
			}
		}

		public class Ack : AckBase
		{
			// ticket
			public string gameKey;
			public DungeonTicket ticket;
		}
	}
}
