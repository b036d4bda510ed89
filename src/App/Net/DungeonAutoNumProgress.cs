/*
 * Sends clear-count progress for an auto dungeon, using the same setup as DungeonAutoBegin. The
 * constructor creates the joins list and the buff map, and AddBuffTime stores one buff's timing
 * under its index. The response returns iP_StagePerMin and iCompletedSecond.
 */
using System.Collections.Generic;

namespace App.Net
{
	//==================================================================================
	// 던전 오토 - 클리어횟수 진행도(1분 스테이지)
	//==================================================================================
	public class DungeonAutoNumProgress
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
			public int iIdx;
			public int istageNo;
			public List<int> joins;						// 캐릭터 5명
			public StringMap<BuffTime> buffs;

			public Req()
			{
				api = "_dungeon_auto_num_progress";
				buffs = new StringMap<BuffTime>();
				joins = new List<int>();
			}

			/// <summary>
			/// Builds a BuffTime from the three timing values and stores it in buffs under idx.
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
			public int iP_StagePerMin;
			public int iCompletedSecond;
		}
	}
}
