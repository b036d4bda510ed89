/*
 * Parses the achievement sheet. The body is split into rows on newlines and each row on commas,
 * and rows are indexed by their first column, with a later duplicate ID replacing the earlier one.
 * Columns 5 and 6 are Base64 JSON decoded once in the constructor; the other columns are converted
 * on every property read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Table.Sheet
{
	[Serializable]
	public class Achievement
	{
		[System.Serializable]
		public class Item
		{
			protected string[] _items;
			public System.Object Tag;
			public class CAch_Level
			{
				public List<int> obj;
			}
			public class CReward
			{
				public List<int> obj;
			}
			protected readonly CAch_Level m_Ach_Level;
			protected readonly CReward m_Reward;
			public Item(string row)
			{
				this._items = row.Split(new char[] { ',' });
				// Nul characters are stripped before Base64 decoding; the decoded JSON must be an
				// object whose obj array holds the integers.
				var temp5 = _items[5].Replace("\0", string.Empty);
				var temp5Data = System.Convert.FromBase64String(temp5);
				var temp5Json = System.Text.Encoding.UTF8.GetString(temp5Data);
				m_Ach_Level = JsonUtility.FromJson<CAch_Level>(temp5Json);
				var temp6 = _items[6].Replace("\0", string.Empty);
				var temp6Data = System.Convert.FromBase64String(temp6);
				var temp6Json = System.Text.Encoding.UTF8.GetString(temp6Data);
				m_Reward = JsonUtility.FromJson<CReward>(temp6Json);
			}

			/// <summary>
			/// Key is the ID the sheet's dictionary is indexed by.
			/// </summary>
			public int Key { get { return ID; } }
			public int ID
			{
				get{  return System.Convert.ToInt32(_items[0]); }
			}
			public int Type
			{
				get{  return System.Convert.ToInt32(_items[1]); }
			}
			public string Name
			{
				// Name and Icon are Base64 UTF-8 text, decoded again on each read.
				get{  return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[2])); }
			}
			public string Icon
			{
				get{  return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[3])); }
			}
			public int MaxLevel
			{
				get{  return System.Convert.ToInt32(_items[4]); }
			}
			public List<int> Ach_Level
			{
				get{ return m_Ach_Level.obj; }
			}
			public List<int> Reward
			{
				get{ return m_Reward.obj; }
			}
		}
		protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();
		public Achievement(string body)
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
