using System;

namespace Core.Utils
{
	/// <summary>
	/// 하나만 만들어 쓰는 객체. 처음 Inst 에 접근할 때 만든다.
	/// </summary>
	public class Singleton<T> where T : class, new()
	{
		private static T instance;
		private static readonly object sync = new object();
		private static bool terminated;

		static Singleton()
		{
			// 프로세스가 끝나면 종료 상태.
			AppDomain.CurrentDomain.ProcessExit += delegate { terminated = true; };
		}

		public static T Inst
		{
			get
			{
				if (instance == null)
				{
					lock (sync)
					{
						if (instance == null)
						{
							instance = new T();
						}
					}
				}
				return instance;
			}
		}

		public static T Instance
		{
			get { return Inst; }
		}

		public static bool IsTerminated
		{
			get { return terminated; }
		}
	}
}
