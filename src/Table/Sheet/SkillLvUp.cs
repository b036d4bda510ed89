/*
 * Loads rows keyed by Level from newline-separated, comma-split text. Column 1 is decoded once in
 * the constructor from Base64 JSON into a list of longs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Table.Sheet
{
	[Serializable]
	public class SkillLvUp
	{
		[System.Serializable]
		public class Item
		{
			protected string[] _items;
			public System.Object Tag;
			/// <summary>
			/// JsonUtility needs an object root, so the text must look like {"obj":[100,250]},
			/// giving Cost [100, 250].
			/// </summary>
			public class CCost
			{
				public List<long> obj;
			}
			protected readonly CCost m_Cost;
			public Item(string row)
			{
				this._items = row.Split(new char[] { ',' });
				// Nulls are stripped so the Base64 decode accepts the cell.
				var temp1 = _items[1].Replace("\0", string.Empty);
				var temp1Data = System.Convert.FromBase64String(temp1);
				var temp1Json = System.Text.Encoding.UTF8.GetString(temp1Data);
				m_Cost = JsonUtility.FromJson<CCost>(temp1Json);
			}
	
            public int Key { get { return Level; } }
			public int Level
			{
				get{  return System.Convert.ToInt32(_items[0]); }
			}
			public List<long> Cost
			{
				get{ return m_Cost.obj; }
			}
		}
		protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();
		public SkillLvUp(string body)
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
