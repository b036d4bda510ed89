/*
 * Loads ranking group rows keyed by Index from newline-separated, comma-split text. All nine
 * columns are ints parsed with Convert.ToInt32 on every property read.
 */
using System;
using System.Collections.Generic;

namespace Table.Sheet
{
	[Serializable]
	public class Ranking_Group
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
			public int Rank_Type
			{
				get{  return System.Convert.ToInt32(_items[2]); }
			}
			public int Day
			{
				get{  return System.Convert.ToInt32(_items[3]); }
			}
			public int Group_Number
			{
				get{  return System.Convert.ToInt32(_items[4]); }
			}
			/// <summary>
			/// Stage_Min and Stage_Max are independent reads; nothing here orders or compares them.
			/// </summary>
			public int Stage_Min
			{
				get{  return System.Convert.ToInt32(_items[5]); }
			}
			public int Stage_Max
			{
				get{  return System.Convert.ToInt32(_items[6]); }
			}
			public int Reward_Set
			{
				get{  return System.Convert.ToInt32(_items[7]); }
			}
			public int EventReward_Set
			{
				get{  return System.Convert.ToInt32(_items[8]); }
			}
		}
		protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();
		public Ranking_Group(string body)
		{
			var rows = body.Split('\n');

			foreach (var row in rows)
			{
				var item = new Item(row);
				// Reading Key here is the only parse done while loading, so only a bad column 0
				// fails at construction.
				items[item.Key] = item;
			}
		}
		public Dictionary<int, Item> Items { get { return items; } }
	}
}
