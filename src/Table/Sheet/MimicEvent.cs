/*
 * Loads a comma-separated sheet, one row per newline, into a dictionary keyed by each row's first
 * column. Every column is kept as raw text and converted only when its property is read.
 */
using System;
using System.Collections.Generic;

namespace Table.Sheet
{
	[Serializable]
	public class MimicEvent
	{
		[System.Serializable]
		public class Item
		{
			protected string[] _items;
			public System.Object Tag;
			public Item(string row)
			{
				// Splitting on commas is sound for Begin because it is stored as Base64, whose
				// alphabet has no comma.
				this._items = row.Split(new char[] { ',' });
			}
	
            public int Key { get { return EventID; } }
			public int EventID
			{
				get{  return System.Convert.ToInt32(_items[0]); }
			}
			public string Begin
			{
				get{  return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[1])); }
			}
			public int Period
			{
				get{  return System.Convert.ToInt32(_items[2]); }
			}
			public int Mimic
			{
				get{  return System.Convert.ToInt32(_items[3]); }
			}
			public int GoldenBell
			{
				get{  return System.Convert.ToInt32(_items[4]); }
			}
		}
		protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();
		public MimicEvent(string body)
		{
			var rows = body.Split('\n');

			foreach (var row in rows)
			{
				var item = new Item(row);
				// A later row with the same EventID replaces the earlier one instead of throwing.
				items[item.Key] = item;
			}
		}
		public Dictionary<int, Item> Items { get { return items; } }
	}
}
