namespace Core.Utils
{
	/// <summary>
	/// 정해진 시간을 기다렸다가 이벤트를 부르는 타이머. TimerList 가 시간을 흘려준다.
	/// 시간이 다 되면 END, 취소되면 CANCEL 로 이벤트를 부른다 (첫 인자는 타이머 자신).
	/// </summary>
	public class WaitTimer : PooledObject
	{
		public enum eState
		{
			WAIT,
			END,
			CANCEL,
		}

		public delegate void TimeOutDelegate(object param, eState st);

		protected float remain;
		protected TimeOutDelegate evt;
		protected eState state = eState.END;

		internal void SetWaitTime(float sec, TimeOutDelegate evt)
		{
			this.remain = sec;
			this.evt = evt;
			this.state = eState.WAIT;
		}

		/// <summary>
		/// 시간을 흘린다. 끝났으면(END 또는 CANCEL) true.
		/// </summary>
		internal bool CheckTimeOut(float tick)
		{
			if (state != eState.WAIT)
			{
				return true;
			}
			remain -= tick;
			if (remain > 0)
			{
				return false;
			}
			state = eState.END;
			if (evt != null)
			{
				evt(this, eState.END);
			}
			return true;
		}

		public void CancelWaitTime()
		{
			if (state != eState.WAIT)
			{
				return;
			}
			state = eState.CANCEL;
			if (evt != null)
			{
				evt(this, eState.CANCEL);
			}
		}

		public override void CleanUp()
		{
			remain = 0;
			evt = null;
			state = eState.END;
		}
	}
}
