/*
 * Parses the monster sheet text into Item objects keyed by column 0, one object per
 * newline-separated row. The constructor splits each row on commas and decodes column 23, a Base64
 * JSON list, into m_SkillSeq right away. Every other column stays as text and is converted on each
 * property read, so a malformed numeric or Base64 cell fails only when its property is accessed.
 * Text columns are Base64 so their content cannot contain the comma separator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Table.Sheet
{
	[Serializable]
	public class Monster
	{
		[System.Serializable]
		public class Item
		{
			protected string[] _items;
			public System.Object Tag;
			/// <summary>
			/// Wrapper for JsonUtility, which reads an object rather than a bare array, so the
			/// decoded text must hold the list under obj; for example {"obj":[3,1,2]} gives
			/// SkillSeq [3,1,2].
			/// </summary>
			public class CSkillSeq
			{
				public List<int> obj;
			}
			protected readonly CSkillSeq m_SkillSeq;
			public Item(string row)
			{
				this._items = row.Split(new char[] { ',' });
				// Null characters are stripped before decoding because Convert.FromBase64String
				// rejects them.
				var temp23 = _items[23].Replace("\0", string.Empty);
				var temp23Data = System.Convert.FromBase64String(temp23);
				var temp23Json = System.Text.Encoding.UTF8.GetString(temp23Data);
				// Runs once per row, so a bad column 23 throws while the sheet is being built
				// rather than later.
				m_SkillSeq = JsonUtility.FromJson<CSkillSeq>(temp23Json);
			}
	
            public int Key { get { return ID; } }
			public int ID
			{
				get{  return System.Convert.ToInt32(_items[0]); }
			}
			public string Name
			{
				get{  return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[1])); }
			}
			public int ATK_Attribute
			{
				get{  return System.Convert.ToInt32(_items[2]); }
			}
			public int Type1
			{
				get{  return System.Convert.ToInt32(_items[3]); }
			}
			public int Type2
			{
				get{  return System.Convert.ToInt32(_items[4]); }
			}
			public string Prefab
			{
				get{  return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[5])); }
			}
			public float Scale
			{
				// InvariantCulture makes "1.5" parse as one and a half whatever the device's
				// decimal separator; the double is then narrowed to float.
				get{  return (float)System.Convert.ToDouble(_items[6], System.Globalization.CultureInfo.InvariantCulture); }
			}
			public float HP
			{
				get{  return (float)System.Convert.ToDouble(_items[7], System.Globalization.CultureInfo.InvariantCulture); }
			}
			public float ATK
			{
				get{  return (float)System.Convert.ToDouble(_items[8], System.Globalization.CultureInfo.InvariantCulture); }
			}
			public float DEF
			{
				get{  return (float)System.Convert.ToDouble(_items[9], System.Globalization.CultureInfo.InvariantCulture); }
			}
			public float CRIT
			{
				get{  return (float)System.Convert.ToDouble(_items[10], System.Globalization.CultureInfo.InvariantCulture); }
			}
			public float CPOW
			{
				get{  return (float)System.Convert.ToDouble(_items[11], System.Globalization.CultureInfo.InvariantCulture); }
			}
			public float HIT
			{
				get{  return (float)System.Convert.ToDouble(_items[12], System.Globalization.CultureInfo.InvariantCulture); }
			}
			public float DOD
			{
				get{  return (float)System.Convert.ToDouble(_items[13], System.Globalization.CultureInfo.InvariantCulture); }
			}
			public float HP_inc
			{
				get{  return (float)System.Convert.ToDouble(_items[14], System.Globalization.CultureInfo.InvariantCulture); }
			}
			public float ATT_inc
			{
				get{  return (float)System.Convert.ToDouble(_items[15], System.Globalization.CultureInfo.InvariantCulture); }
			}
			public float DEF_inc
			{
				get{  return (float)System.Convert.ToDouble(_items[16], System.Globalization.CultureInfo.InvariantCulture); }
			}
			public int HIT_inc_start_Lv
			{
				// Unlike the float columns around it this is read as an int, so a cell like "2.0"
				// would not convert.
				get{  return System.Convert.ToInt32(_items[17]); }
			}
			public float HIT_inc
			{
				get{  return (float)System.Convert.ToDouble(_items[18], System.Globalization.CultureInfo.InvariantCulture); }
			}
			public float DOD_inc
			{
				get{  return (float)System.Convert.ToDouble(_items[19], System.Globalization.CultureInfo.InvariantCulture); }
			}
			public float WalkorRun
			{
				get{  return (float)System.Convert.ToDouble(_items[20], System.Globalization.CultureInfo.InvariantCulture); }
			}
			public float Walk
			{
				get{  return (float)System.Convert.ToDouble(_items[21], System.Globalization.CultureInfo.InvariantCulture); }
			}
			public float Run
			{
				get{  return (float)System.Convert.ToDouble(_items[22], System.Globalization.CultureInfo.InvariantCulture); }
			}
			public List<int> SkillSeq
			{
				// Returns the list held by the wrapper, so every read hands out the same list
				// instance.
				get{ return m_SkillSeq.obj; }
			}
			public string Skin
			{
				// Column 24 follows the JSON column 23, which has no direct text property.
				get{  return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[24])); }
			}
		}
		protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();
		public Monster(string body)
		{
			var rows = body.Split('\n');

			foreach (var row in rows)
			{
				var item = new Item(row);
				// Indexer assignment, so a later row with the same ID replaces the earlier one.
				items[item.Key] = item;
			}
		}
		public Dictionary<int, Item> Items { get { return items; } }
	}
}
