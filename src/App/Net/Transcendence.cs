using System.Collections.Generic;

namespace App.Net
{
	//==================================================================================
	// 무기 초월 상점: 오늘의 무기 목록과 횟수
	//==================================================================================
	public class Transcendence
	{
		/// <summary>
		/// 목록을 받은 시각 (초).
		/// </summary>
		public long date;

		/// <summary>
		/// 다시 받은 횟수.
		/// </summary>
		public int reset;

		/// <summary>
		/// 새로 고친 횟수.
		/// </summary>
		public int refresh;

		/// <summary>
		/// 무기 번호 목록.
		/// </summary>
		public List<int> items = new List<int>();

		public void Set(Transcendence data)
		{
			date = data.date;
			reset = data.reset;
			refresh = data.refresh;
			items = data.items;
		}
	}
}
