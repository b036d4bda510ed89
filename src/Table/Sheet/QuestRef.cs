/*
 * Loads level rows keyed by lvl from newline-separated, comma-split text. Columns 1 to 3 are
 * parsed into BigInteger fields once in the constructor, while coolTime stays as text and is
 * converted to double on each read.
 */
using System;
using System.Collections.Generic;
using Core.BigInt;

namespace Table.Sheet
{
	[Serializable]
	public class QuestRef
	{
		[System.Serializable]
		public class Item
		{
			protected string[] _items;
			public System.Object Tag;
			protected readonly BigInteger m_questCost;
			protected readonly BigInteger m_lvlUpCost;
			protected readonly BigInteger m_questReward;
			public Item(string row)
			{
				this._items = row.Split(new char[] { ',' });
				// All three values are built before the row is stored, so a bad value in any of
				// columns 1 to 3 throws out of the sheet constructor.
				m_questCost = new BigInteger(_items[1], 10);
				m_lvlUpCost = new BigInteger(_items[2], 10);
				m_questReward = new BigInteger(_items[3], 10);
			}
	
            public int Key { get { return lvl; } }
			public int lvl
			{
				get{  return System.Convert.ToInt32(_items[0]); }
			}
			public BigInteger questCost
			{
				get{ return m_questCost; }
			}
			public BigInteger lvlUpCost
			{
				get{ return m_lvlUpCost; }
			}
			public BigInteger questReward
			{
				get{ return m_questReward; }
			}
			public double coolTime
			{
				// Kept as double, unlike the float columns in other sheets, so no narrowing
				// happens here.
				get{  return System.Convert.ToDouble(_items[4], System.Globalization.CultureInfo.InvariantCulture); }
			}
		}
		protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();
		public QuestRef(string body)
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
