/*
 * Maps row indexes in column 0 to dialogue IDs in column 1, built from newline-separated,
 * comma-split text. Both values are parsed from text each time they are read.
 */
using System;
using System.Collections.Generic;

namespace Table.Sheet
{
	[Serializable]
	public class RandDialogue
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
	
            public int Key { get { return idx; } }
			public int idx
			{
				get{  return System.Convert.ToInt32(_items[0]); }
			}
			public int DialogueID
			{
				get{  return System.Convert.ToInt32(_items[1]); }
			}
		}
		protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();
		public RandDialogue(string body)
		{
			var rows = body.Split('\n');

			foreach (var row in rows)
			{
				var item = new Item(row);
				// If two rows share idx, only the last one is kept.
				items[item.Key] = item;
			}
		}
		public Dictionary<int, Item> Items { get { return items; } }
	}
}
