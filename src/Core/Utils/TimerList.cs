using System.Collections.Generic;

namespace Core.Utils
{
	/// <summary>
	/// 한 객체(유닛, 게임 모드)의 타이머 묶음. CheckTimeOut 으로 매 틱 시간을 흘린다.
	/// </summary>
	public class TimerList
	{
		protected List<WaitTimer> timers = new List<WaitTimer>();
		protected List<WaitTimer> work = new List<WaitTimer>();

		public WaitTimer AddTimer(float sec, WaitTimer.TimeOutDelegate evt)
		{
			WaitTimer timer = new WaitTimer();
			timer.SetWaitTime(sec, evt);
			timers.Add(timer);
			return timer;
		}

		public void CheckTimeOut(float tick)
		{
			// 이벤트 안에서 타이머가 더해지거나 취소될 수 있어 사본으로 돈다.
			work.Clear();
			work.AddRange(timers);
			for (int i = 0; i < work.Count; i++)
			{
				if (work[i].CheckTimeOut(tick))
				{
					timers.Remove(work[i]);
				}
			}
			work.Clear();
		}

		/// <summary>
		/// 모든 타이머를 멈춘다. cancel 이면 각 이벤트를 CANCEL 로, 아니면 시간이 다 된 것처럼 END 로 지금 부른다.
		/// </summary>
		public void CancelAllTimer(bool cancel = true)
		{
			List<WaitTimer> stop = new List<WaitTimer>(timers);
			timers.Clear();
			for (int i = 0; i < stop.Count; i++)
			{
				if (cancel)
				{
					stop[i].CancelWaitTime();
				}
				else
				{
					stop[i].CheckTimeOut(float.MaxValue);
				}
			}
		}
	}
}
