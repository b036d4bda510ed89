/*
 * Fetches raid boss info: the raid, the last open time and count, the max level and the current
 * battle.
 */
using System;

namespace App.Net
{
	//==================================================================================
	// 레이드 보스 - 정보
	//==================================================================================
	public partial class RaidBossInfo
	{
		public partial class Req : ReqBase
		{
			public Req()
			{
				api = "_raid_boss_info";
			}
		}

		public class Ack : AckBase
		{
			public RaidBoss raid;
			public long openDate;
			public int openNum;
			public int maxLv;
			public RaidBoss.Battle now;

			/// <summary>
			/// Returns openNum only when openDate falls on today's local date, otherwise 0; for
			/// example, a count of 2 stored with yesterday's openDate reads as 0.
			/// </summary>
			public int RaidOpenNum
			{
				get
				{
					DateTime now = Global.Utils.ToLocalTime();
					DateTime last = Global.Utils.ToLocalTime(openDate);
					if (now.Year == last.Year && now.Month == last.Month && now.Date == last.Date)
						return openNum;
					return 0;
				}
			}
		}
	}
}
