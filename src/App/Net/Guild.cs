using System;
using System.Collections.Generic;

namespace App.Net
{
	//==================================================================================
	// 길드
	//==================================================================================
	public class Guild
	{
		public long gid;
		public string name;
		public string notice;
		public int joinType;
		public int minLv;
		public Emblem emblem = new Emblem();
		public JoinList joins = new JoinList();

		/// <summary>
		/// 길드 사탕: 사탕 번호 -> 개수.
		/// </summary>
		public StringMap<int> candy = new StringMap<int>();

		/// <summary>
		/// 황금종: 종 번호 -> 울린 길드원 uuid.
		/// </summary>
		public StringMap<string> bell = new StringMap<string>();

		public string guildGold = "0";
		public int points;
		public int mimicJoins;
		public int mimicJoinsSeason;

		/// <summary>
		/// 지난 길드 메시지 번호.
		/// </summary>
		public string lastMid = string.Empty;

		/// <summary>
		/// 길드 상점 구매 기록: 상품 번호 -> 기록.
		/// </summary>
		public StringMap<ShopHistroy> historys = new StringMap<ShopHistroy>();

		/// <summary>
		/// 길드 문장.
		/// </summary>
		public class Emblem
		{
			public int mark;
			public int bg;
			public int color;
		}

		/// <summary>
		/// 길드원.
		/// </summary>
		public class Join
		{
			public string uuid;
			public string nick;

			/// <summary>
			/// 직급 (GUILD_MEM_GRD, 1: 마스터).
			/// </summary>
			public int grade;

			/// <summary>
			/// 목록에서의 순위 (SortByLv 가 매긴다).
			/// </summary>
			public int rank;
			public int partyLv;
			public int maxLv;
			public long weaponPower;
			public long characterPower;

			/// <summary>
			/// 마지막 접속 시각 (초).
			/// </summary>
			public long lastAccess;

			/// <summary>
			/// 이번 시즌 사탕 / 누적 사탕: 사탕 번호 -> 개수.
			/// </summary>
			public StringMap<int> candy = new StringMap<int>();
			public StringMap<int> accum = new StringMap<int>();

			/// <summary>
			/// 레이드 참여 횟수와 마지막 참여 시각 (초).
			/// </summary>
			public int raidNum;
			public long raidDate;

			/// <summary>
			/// 오늘 레이드 참여 횟수.
			/// </summary>
			public int RaidNum
			{
				get
				{
					DateTime now = Global.Utils.ToLocalTime();
					DateTime last = Global.Utils.ToLocalTime(raidDate);
					if (now.Year == last.Year && now.Month == last.Month && now.Date == last.Date)
						return raidNum;
					return 0;
				}
			}
		}

		public class JoinList : List<Join>
		{
			/// <summary>
			/// 파티 레벨이 높은 순으로 늘어놓고 순위를 매긴다.
			/// </summary>
			public void SortByLv(Guild guild)
			{
				Sort((a, b) => b.partyLv.CompareTo(a.partyLv));
				for (int i = 0; i < Count; i++)
				{
					this[i].rank = i + 1;
				}
			}

			/// <summary>
			/// uuid 길드원의 닉네임 (없으면 빈 문자열).
			/// </summary>
			public string getNick(string uuid)
			{
				Join join = Find(x => x.uuid == uuid);
				return join != null ? join.nick : string.Empty;
			}

			/// <summary>
			/// uuid 길드원의 파티 레벨 (없으면 0).
			/// </summary>
			public int getPartyLevel(string uuid)
			{
				Join join = Find(x => x.uuid == uuid);
				return join != null ? join.partyLv : 0;
			}
		}

		/// <summary>
		/// 미믹 시즌 (시각은 초). state 1: 신청, 2: 진행, 3: 보상.
		/// </summary>
		public class Season
		{
			public int idx;
			public int state;
			public long begin;
			public long mimic;
			public long next;
			public long end;
		}

		/// <summary>
		/// 길드 상점 구매 기록.
		/// </summary>
		public class ShopHistroy
		{
			public int GuildShopIdx;
			public int BuyCount;
		}
	}
}
