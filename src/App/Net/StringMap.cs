using System.Collections.Generic;

namespace App.Net
{
	//==================================================================================
	// JSON 객체(문자열 키)로 오가는 맵. 숫자 키로도 찾는다.
	//==================================================================================
	public class StringMap<T> : Dictionary<string, T>
	{
		/// <summary>
		/// Each long overload turns the key into a string and calls the string-keyed member, so 5
		/// and "5" refer to the same entry.
		/// </summary>
		public T this[long key]
		{
			// A missing key still throws KeyNotFoundException, just as the string indexer does.
			get { return this[key.ToString()]; }
			set { this[key.ToString()] = value; }
		}

		public bool ContainsKey(long key)
		{
			return ContainsKey(key.ToString());
		}

		public void Add(long key, T value)
		{
			// Adding a key that is already present throws, as Dictionary.Add does.
			Add(key.ToString(), value);
		}

		public bool Remove(long key)
		{
			return Remove(key.ToString());
		}
	}
}
