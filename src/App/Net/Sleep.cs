namespace App.Net
{
	//==================================================================================
	// 수면 모드
	//==================================================================================
	public class Sleep
	{
		/// <summary>
		/// 1: 수면 중.
		/// </summary>
		public int state;

		/// <summary>
		/// 시작 시각 (초).
		/// </summary>
		public long begin;

		public void Set(Sleep data)
		{
			state = data.state;
			begin = data.begin;
		}

		/// <summary>
		/// 스테이지 하나의 보상: 상자 번호, 사탕 번호 (없으면 0).
		/// </summary>
		public class Reward
		{
			public int b;
			public int c;
		}

		/// <summary>
		/// 스테이지 번호 -> 보상.
		/// </summary>
		public class Rewards : StringMap<Reward>
		{
		}
	}
}
