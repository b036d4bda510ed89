/*
 * Loads quest rows keyed by ID from newline-separated, comma-split text. Column 3 is parsed into a
 * BigInteger once in the constructor. Columns 0 and 1 are ints and the rest are floats, each
 * converted from its text on every read.
 */
using System;
using System.Collections.Generic;
using Core.BigInt;

namespace Table.Sheet
{
	[Serializable]
	public class Quest
	{
		[System.Serializable]
		public class Item
		{
			protected string[] _items;
			public System.Object Tag;
			protected readonly BigInteger m_CurrentLevelCost;
			public Item(string row)
			{
				this._items = row.Split(new char[] { ',' });
				// Cached here, so a malformed column 3 fails during loading and CurrentLevelCost
				// returns the same instance on every read.
				m_CurrentLevelCost = new BigInteger(_items[3], 10);
			}
	
            public int Key { get { return ID; } }
			public int ID
			{
				get{  return System.Convert.ToInt32(_items[0]); }
			}
			public int JumpLvl
			{
				get{  return System.Convert.ToInt32(_items[1]); }
			}
			public float JumpCost
			{
				// Invariant culture keeps "." as the decimal point on any locale. The result is
				// narrowed from double to float, so large or very precise values lose digits.
				get{  return (float)System.Convert.ToDouble(_items[2], System.Globalization.CultureInfo.InvariantCulture); }
			}
			public BigInteger CurrentLevelCost
			{
				get{ return m_CurrentLevelCost; }
			}
			public float Par1
			{
				get{  return (float)System.Convert.ToDouble(_items[4], System.Globalization.CultureInfo.InvariantCulture); }
			}
			public float Par2
			{
				get{  return (float)System.Convert.ToDouble(_items[5], System.Globalization.CultureInfo.InvariantCulture); }
			}
			public float Reward
			{
				get{  return (float)System.Convert.ToDouble(_items[6], System.Globalization.CultureInfo.InvariantCulture); }
			}
			public float QuestCooltime
			{
				get{  return (float)System.Convert.ToDouble(_items[7], System.Globalization.CultureInfo.InvariantCulture); }
			}
			public float CharCostRatio
			{
				get{  return (float)System.Convert.ToDouble(_items[8], System.Globalization.CultureInfo.InvariantCulture); }
			}
		}
		protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();
		public Quest(string body)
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
