/*
 * Loads passive rows keyed by ID from newline-separated, comma-split text. Column 7 holds Base64
 * JSON that the constructor decodes once into a float list. The other columns are converted from
 * text each time their property is read, with strings Base64-decoded to UTF-8.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Table.Sheet
{
	[Serializable]
	public class Passive
	{
		[System.Serializable]
		public class Item
		{
			protected string[] _items;
			public System.Object Tag;
			/// <summary>
			/// JsonUtility needs an object at the top level, so the list sits in obj; for example
			/// {"obj":[0.5,2]} yields Parameter [0.5, 2].
			/// </summary>
			public class CParameter
			{
				public List<float> obj;
			}
			protected readonly CParameter m_Parameter;
			public Item(string row)
			{
				this._items = row.Split(new char[] { ',' });
				// Strip null characters, which Convert.FromBase64String would reject, before
				// decoding.
				var temp7 = _items[7].Replace("\0", string.Empty);
				var temp7Data = System.Convert.FromBase64String(temp7);
				var temp7Json = System.Text.Encoding.UTF8.GetString(temp7Data);
				m_Parameter = JsonUtility.FromJson<CParameter>(temp7Json);
			}
	
            public int Key { get { return ID; } }
			public int ID
			{
				get{  return System.Convert.ToInt32(_items[0]); }
			}
			public int charIdx
			{
				get{  return System.Convert.ToInt32(_items[1]); }
			}
			public int OpenGrade
			{
				get{  return System.Convert.ToInt32(_items[2]); }
			}
			public string Name
			{
				get{  return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[3])); }
			}
			public string SkillIcon
			{
				get{  return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[4])); }
			}
			public int Type
			{
				get{  return System.Convert.ToInt32(_items[5]); }
			}
			public int Target
			{
				get{  return System.Convert.ToInt32(_items[6]); }
			}
			public List<float> Parameter
			{
				// Returns the list parsed in the constructor; callers get the same list each time.
				get{ return m_Parameter.obj; }
			}
			public string Description
			{
				// Column 8 comes after the JSON column 7, which has no text property.
				get{  return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[8])); }
			}
			public int MaxLevel
			{
				get{  return System.Convert.ToInt32(_items[9]); }
			}
			public int Price_Group
			{
				get{  return System.Convert.ToInt32(_items[10]); }
			}
			public int StartPrice
			{
				get{  return System.Convert.ToInt32(_items[11]); }
			}
			public int StartGrade
			{
				get{  return System.Convert.ToInt32(_items[12]); }
			}
		}
		protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();
		public Passive(string body)
		{
			var rows = body.Split('\n');

			foreach (var row in rows)
			{
				var item = new Item(row);
				// If the same ID appears twice, only the last row is kept.
				items[item.Key] = item;
			}
		}
		public Dictionary<int, Item> Items { get { return items; } }
	}
}
