using System.Collections.Generic;

namespace App.Net
{
	//==================================================================================
	// 길드 레이드 보스
	//==================================================================================
	public class RaidBoss
	{
		/// <summary>
		/// 레이드 등급 (GuildRaid 테이블).
		/// </summary>
		public int grade;

		/// <summary>
		/// 1: 열림, 3: 끝남.
		/// </summary>
		public int state;

		/// <summary>
		/// 연 시각 (초).
		/// </summary>
		public long openDate;

		/// <summary>
		/// 보스 번호 -> 남은 HP (숫자 문자열).
		/// </summary>
		public StringMap<string> boss = new StringMap<string>();

		/// <summary>
		/// 들어간 길드원.
		/// </summary>
		public List<Join> joins = new List<Join>();

		/// <summary>
		/// 지금 싸우는 길드원.
		/// </summary>
		public class Battle
		{
			public string nick;

			/// <summary>
			/// 싸움을 시작한 시각 (초).
			/// </summary>
			public long ttl;
		}

		/// <summary>
		/// 레이드에 들어간 길드원.
		/// </summary>
		public class Join
		{
			public string uuid;
			public int boss;

			/// <summary>
			/// 준 피해 (숫자 문자열).
			/// </summary>
			public string damage;

			/// <summary>
			/// 출전 / 대기 캐릭터: 캐릭터 번호 -> 등급.
			/// </summary>
			public StringMap<int> joins = new StringMap<int>();
			public StringMap<int> standBy = new StringMap<int>();
		}
	}
}
