/*
 * Loads sound rows keyed by Idx from newline-separated, comma-split text. Path and Resource are
 * Base64, so their decoded text may contain commas. The other int columns are parsed on each read.
 */
using System;
using System.Collections.Generic;

namespace Table.Sheet
{
	[Serializable]
	public class Sound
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
	
            /// <summary>
            /// Key is read during loading, so Idx is the one column parsed up front.
            /// </summary>
            public int Key { get { return Idx; } }
			public int Idx
			{
				get{  return System.Convert.ToInt32(_items[0]); }
			}
			public int Group
			{
				get{  return System.Convert.ToInt32(_items[1]); }
			}
			public string Path
			{
				// Each read decodes Base64 to bytes and then UTF-8 to a string; no result is
				// cached.
				get{  return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[2])); }
			}
			public string Resource
			{
				get{  return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[3])); }
			}
			public int Nation
			{
				get{  return System.Convert.ToInt32(_items[4]); }
			}
			public int IsSpeed
			{
				get{  return System.Convert.ToInt32(_items[5]); }
			}
			public int Dialogue
			{
				get{  return System.Convert.ToInt32(_items[6]); }
			}
		}
		protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();
		public Sound(string body)
		{
			var rows = body.Split('\n');

			foreach (var row in rows)
			{
				var item = new Item(row);
				// A repeated Idx overwrites the previous row.
				items[item.Key] = item;
			}
		}
		public Dictionary<int, Item> Items { get { return items; } }
	}
}
