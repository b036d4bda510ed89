using System.Collections.Generic;

namespace Core.Utils
{
	/// <summary>
	/// 객체 풀. 반납된 객체를 같은 키로 꺼낼 때 다시 쓰고, 없으면 새로 만든다.
	/// 풀의 목록은 잠가서 다룬다: 소멸자(~Unit 등)가 GC 의 스레드에서 반납한다.
	/// </summary>
	public class Pool<T> where T : PooledObject, new()
	{
		protected List<T> free = new List<T>();

		public T GetObject(object key = null)
		{
			lock (free)
			{
				for (int i = free.Count - 1; i >= 0; i--)
				{
					T item = free[i];
					if (Equals(item.poolKey, key))
					{
						free.RemoveAt(i);
						return item;
					}
				}
			}
			T obj = new T();
			obj.poolKey = key;
			return obj;
		}

		public void ReleaseObject(T obj)
		{
			if (obj == null)
			{
				return;
			}
			obj.CleanUp();
			lock (free)
			{
				free.Add(obj);
			}
		}

		public void Clear()
		{
			lock (free)
			{
				free.Clear();
			}
		}
	}
}
