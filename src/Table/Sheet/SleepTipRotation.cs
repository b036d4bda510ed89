/*
 * Loads rows keyed by Index from newline-separated, comma-split text. Time_Min and Time_Max are
 * ints and Rank_Icon is Base64 UTF-8 text, each decoded on every read.
 */
using System;
using System.Collections.Generic;

namespace Table.Sheet
{
	[Serializable]
	public class SleepTipRotation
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
			public int Time_Min
			{
				get{  return System.Convert.ToInt32(_items[1]); }
			}
			public int Time_Max
			{
				get{  return System.Convert.ToInt32(_items[2]); }
			}
			public string Rank_Icon
			{
				// Each access reruns both the Base64 and the UTF-8 decoding; the result is not
				// cached.
				get{  return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[3])); }
			}
		}
		protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();
		public SleepTipRotation(string body)
		{
			var rows = body.Split('\n');

			foreach (var row in rows)
			{
				var item = new Item(row);
				// The last row wins on a repeated Index.
				items[item.Key] = item;
			}
		}
		public Dictionary<int, Item> Items { get { return items; } }
	}
}
