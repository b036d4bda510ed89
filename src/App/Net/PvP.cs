/*
 * Holds arena standing: league, points, the win, tie and loss counts, and the defence team list;
 * Set copies every field from another instance.
 */
using System.Collections.Generic;

namespace App.Net
{
	//==================================================================================
	// 결투장 전적
	//==================================================================================
	public class PvP
	{
		public int league;
		public int points;
		public int win;
		public int tie;
		public int lose;

		/// <summary>
		/// 방어 팀 (캐릭터 번호).
		/// </summary>
		public List<int> team = new List<int>();

		public void Set(PvP data)
		{
			league = data.league;
			points = data.points;
			win = data.win;
			tie = data.tie;
			lose = data.lose;
			// The list reference is shared, not copied, so later changes to data.team also show up
			// here.
			team = data.team;
		}
	}
}
