/*
 * List that reorders itself in place with a Fisher–Yates shuffle over one shared Random.
 */
using System.Collections.Generic;

namespace Core.Utils
{
	/// <summary>
	/// 순서를 섞을 수 있는 목록.
	/// </summary>
	public class ShuffleList<T> : List<T>
	{
		private static readonly System.Random random = new System.Random();

		public void Shuffle()
		{
			for (int i = Count - 1; i > 0; i--)
			{
				// j ranges over 0..i inclusive, so an item may keep its place.
				int j = random.Next(i + 1);
				T tmp = this[i];
				this[i] = this[j];
				this[j] = tmp;
			}
		}
	}
}
