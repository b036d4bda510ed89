/*
 * Loads rows keyed by Idx from newline-separated, comma-split text. Columns 3 to 5 are float
 * coordinates and the rest are ints, all parsed from stored text on each read.
 */
using System;
using System.Collections.Generic;

namespace Table.Sheet
{
	[Serializable]
	public class Spwan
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
	
            public int Key { get { return Idx; } }
			public int Idx
			{
				get{  return System.Convert.ToInt32(_items[0]); }
			}
			public int Group
			{
				get{  return System.Convert.ToInt32(_items[1]); }
			}
			public int Pos
			{
				get{  return System.Convert.ToInt32(_items[2]); }
			}
			public float posX
			{
				// Invariant culture keeps "." as the decimal point, so "-2.5" parses the same
				// everywhere before narrowing to float.
				get{  return (float)System.Convert.ToDouble(_items[3], System.Globalization.CultureInfo.InvariantCulture); }
			}
			public float posY
			{
				get{  return (float)System.Convert.ToDouble(_items[4], System.Globalization.CultureInfo.InvariantCulture); }
			}
			public float posZ
			{
				get{  return (float)System.Convert.ToDouble(_items[5], System.Globalization.CultureInfo.InvariantCulture); }
			}
		}
		protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();
		public Spwan(string body)
		{
			var rows = body.Split('\n');

			foreach (var row in rows)
			{
				var item = new Item(row);
				// A repeated Idx keeps only the final row.
				items[item.Key] = item;
			}
		}
		/// <summary>
		/// Returns the shared dictionary, not a copy.
		/// </summary>
		public Dictionary<int, Item> Items { get { return items; } }
	}
}
