/*
 * Loads PvP reward rows keyed by column 0 from newline-separated, comma-split text. Columns 6 and
 * 7 are Base64 JSON integer lists decoded in the constructor, so RewardBox and RewardBoxCount need
 * no reparsing. The remaining columns are parsed from text on each read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Table.Sheet
{
	[Serializable]
	public class PvPReward
	{
		[System.Serializable]
		public class Item
		{
			protected string[] _items;
			public System.Object Tag;
			/// <summary>
			/// Each wrapper gives JsonUtility the object root it requires; the decoded text must
			/// look like {"obj":[...]}.
			/// </summary>
			public class CRewardBox
			{
				public List<int> obj;
			}
			protected readonly CRewardBox m_RewardBox;
			public class CRewardBoxCount
			{
				public List<int> obj;
			}
			protected readonly CRewardBoxCount m_RewardBoxCount;
			public Item(string row)
			{
				this._items = row.Split(new char[] { ',' });
				// Null characters are removed so FromBase64String does not reject the cell.
				var temp6 = _items[6].Replace("\0", string.Empty);
				var temp6Data = System.Convert.FromBase64String(temp6);
				var temp6Json = System.Text.Encoding.UTF8.GetString(temp6Data);
				m_RewardBox = JsonUtility.FromJson<CRewardBox>(temp6Json);
				var temp7 = _items[7].Replace("\0", string.Empty);
				var temp7Data = System.Convert.FromBase64String(temp7);
				var temp7Json = System.Text.Encoding.UTF8.GetString(temp7Data);
				m_RewardBoxCount = JsonUtility.FromJson<CRewardBoxCount>(temp7Json);
			}
	
            public int Key { get { return Index; } }
			public int Index
			{
				get{  return System.Convert.ToInt32(_items[0]); }
			}
			public int League
			{
				get{  return System.Convert.ToInt32(_items[1]); }
			}
			/// <summary>
			/// Rank_Min and Rank_Max are read separately, and nothing in this class compares them.
			/// </summary>
			public int Rank_Min
			{
				get{  return System.Convert.ToInt32(_items[2]); }
			}
			public int Rank_Max
			{
				get{  return System.Convert.ToInt32(_items[3]); }
			}
			public int RewardGem
			{
				get{  return System.Convert.ToInt32(_items[4]); }
			}
			public int RewardPvPCoin
			{
				get{  return System.Convert.ToInt32(_items[5]); }
			}
			public List<int> RewardBox
			{
				get{ return m_RewardBox.obj; }
			}
			public List<int> RewardBoxCount
			{
				get{ return m_RewardBoxCount.obj; }
			}
		}
		protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();
		public PvPReward(string body)
		{
			var rows = body.Split('\n');

			foreach (var row in rows)
			{
				var item = new Item(row);
				// Later rows with a repeated Index replace earlier ones.
				items[item.Key] = item;
			}
		}
		public Dictionary<int, Item> Items { get { return items; } }
	}
}
