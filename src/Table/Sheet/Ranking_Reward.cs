/*
 * Loads ranking reward rows keyed by Index from newline-separated, comma-split text. All ten
 * columns are ints kept as text and parsed on each read, so a malformed cell other than column 0
 * surfaces only when its property is used.
 */
using System;
using System.Collections.Generic;

namespace Table.Sheet
{
	[Serializable]
	public class Ranking_Reward
	{
		[System.Serializable]
		public class Item
		{
			protected string[] _items;
			public System.Object Tag;
			public Item(string row)
			{
				this._items = row.Split(new char[] { ',' });
			}
	
            public int Key { get { return Index; } }
			public int Index
			{
				get{  return System.Convert.ToInt32(_items[0]); }
			}
			public int Reward_Type
			{
				get{  return System.Convert.ToInt32(_items[1]); }
			}
			public int Reward_Set
			{
				get{  return System.Convert.ToInt32(_items[2]); }
			}
			public int Rank_Min
			{
				get{  return System.Convert.ToInt32(_items[3]); }
			}
			public int Rank_Max
			{
				get{  return System.Convert.ToInt32(_items[4]); }
			}
			/// <summary>
			/// The main and sub boxes each have an id column followed by a count column: columns 5
			/// and 6, then 7 and 8.
			/// </summary>
			public int ArmBox_Main
			{
				get{  return System.Convert.ToInt32(_items[5]); }
			}
			public int ArmBox_Main_Count
			{
				get{  return System.Convert.ToInt32(_items[6]); }
			}
			public int ArmBox_Sub
			{
				get{  return System.Convert.ToInt32(_items[7]); }
			}
			public int ArmBox_Sub_Count
			{
				get{  return System.Convert.ToInt32(_items[8]); }
			}
			public int Reward_Value
			{
				get{  return System.Convert.ToInt32(_items[9]); }
			}
		}
		protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();
		public Ranking_Reward(string body)
		{
			var rows = body.Split('\n');

			foreach (var row in rows)
			{
				var item = new Item(row);
				// Duplicate Index values overwrite, leaving the last row.
				items[item.Key] = item;
			}
		}
		/// <summary>
		/// Returns the live dictionary, so changes made by callers are visible to every other
		/// holder.
		/// </summary>
		public Dictionary<int, Item> Items { get { return items; } }
	}
}
