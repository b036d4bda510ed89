/*
 * Builds a dictionary of mission rows keyed by column 0 from newline-separated, comma-split text.
 * Column 6 is turned into a BigInteger once in the constructor, so a bad value there fails while
 * loading. The other columns are parsed from their stored text on every read.
 */
using System;
using System.Collections.Generic;
using Core.BigInt;

namespace Table.Sheet
{
	[Serializable]
	public class NewbieDailyMission
	{
		[System.Serializable]
		public class Item
		{
			protected string[] _items;
			public System.Object Tag;
			protected readonly BigInteger m_RewardArmBoxCnt;
			public Item(string row)
			{
				this._items = row.Split(new char[] { ',' });
				// Cached here, so RewardArmBoxCnt returns the same instance on every read instead
				// of reparsing column 6.
				m_RewardArmBoxCnt = new BigInteger(_items[6], 10);
			}
	
            public int Key { get { return Index; } }
			public int Index
			{
				get{  return System.Convert.ToInt32(_items[0]); }
			}
			public int Day
			{
				get{  return System.Convert.ToInt32(_items[1]); }
			}
			public int Step
			{
				get{  return System.Convert.ToInt32(_items[2]); }
			}
			public int MissionType
			{
				get{  return System.Convert.ToInt32(_items[3]); }
			}
			public int TypeValue
			{
				get{  return System.Convert.ToInt32(_items[4]); }
			}
			public int RewardArmBox
			{
				get{  return System.Convert.ToInt32(_items[5]); }
			}
			public BigInteger RewardArmBoxCnt
			{
				get{ return m_RewardArmBoxCnt; }
			}
			public string Name
			{
				// Name and SubName are Base64 in the sheet, so their decoded text may contain
				// commas without breaking the row split.
				get{  return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[7])); }
			}
			public string SubName
			{
				get{  return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[8])); }
			}
		}
		protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();
		public NewbieDailyMission(string body)
		{
			var rows = body.Split('\n');

			foreach (var row in rows)
			{
				var item = new Item(row);
				// A repeated Index overwrites the earlier row.
				items[item.Key] = item;
			}
		}
		public Dictionary<int, Item> Items { get { return items; } }
	}
}
