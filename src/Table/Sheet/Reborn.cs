/*
 * Loads rows keyed by Grade from newline-separated, comma-split text. Column 1 is turned into a
 * BigInteger once in the constructor, and the int columns 2 and 3 are parsed on each read.
 */
using System;
using System.Collections.Generic;
using Core.BigInt;

namespace Table.Sheet
{
	[Serializable]
	public class Reborn
	{
		[System.Serializable]
		public class Item
		{
			protected string[] _items;
			public System.Object Tag;
			protected readonly BigInteger m_Cost;
			public Item(string row)
			{
				this._items = row.Split(new char[] { ',' });
				// Because this runs in the constructor, a bad column 1 throws while the sheet
				// loads, and Cost never reparses.
				m_Cost = new BigInteger(_items[1], 10);
			}
	
            public int Key { get { return Grade; } }
			public int Grade
			{
				get{  return System.Convert.ToInt32(_items[0]); }
			}
			public BigInteger Cost
			{
				get{ return m_Cost; }
			}
			public int Karma_Init_Price
			{
				get{  return System.Convert.ToInt32(_items[2]); }
			}
			public int Dungeon_NeedTime
			{
				get{  return System.Convert.ToInt32(_items[3]); }
			}
		}
		protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();
		public Reborn(string body)
		{
			var rows = body.Split('\n');

			foreach (var row in rows)
			{
				var item = new Item(row);
				items[item.Key] = item;
			}
		}
		public Dictionary<int, Item> Items { get { return items; } }
	}
}
