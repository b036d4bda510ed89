/*
 * Loads shop rows keyed by ID from newline-separated, comma-split text. The constructor decodes
 * column 8, Base64 JSON holding a float list, into m_Reward_par once. Every other column stays as
 * text and is converted on each read: ints via Convert.ToInt32, floats via invariant-culture
 * doubles narrowed to float, and strings by Base64 then UTF-8 decoding.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Table.Sheet
{
	[Serializable]
	public class Shop
	{
		[System.Serializable]
		public class Item
		{
			protected string[] _items;
			public System.Object Tag;
			/// <summary>
			/// Object wrapper required by JsonUtility, which cannot read a bare array; decoded text
			/// such as {"obj":[1.5,2]} yields Reward_par [1.5, 2].
			/// </summary>
			public class CReward_par
			{
				public List<float> obj;
			}
			protected readonly CReward_par m_Reward_par;
			public Item(string row)
			{
				this._items = row.Split(new char[] { ',' });
				// Null characters are removed first because FromBase64String rejects them.
				var temp8 = _items[8].Replace("\0", string.Empty);
				var temp8Data = System.Convert.FromBase64String(temp8);
				var temp8Json = System.Text.Encoding.UTF8.GetString(temp8Data);
				m_Reward_par = JsonUtility.FromJson<CReward_par>(temp8Json);
			}
	
            public int Key { get { return ID; } }
			public int ID
			{
				get{  return System.Convert.ToInt32(_items[0]); }
			}
			public string Name
			{
				// Base64 keeps any commas in the name from splitting the row.
				get{  return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[1])); }
			}
			public int Visible
			{
				get{  return System.Convert.ToInt32(_items[2]); }
			}
			public int Type
			{
				get{  return System.Convert.ToInt32(_items[3]); }
			}
			public int Sorting
			{
				get{  return System.Convert.ToInt32(_items[4]); }
			}
			public int Max_Level
			{
				get{  return System.Convert.ToInt32(_items[5]); }
			}
			public float Reward_Init
			{
				// Invariant culture makes "0.5" parse the same on every locale.
				get{  return (float)System.Convert.ToDouble(_items[6], System.Globalization.CultureInfo.InvariantCulture); }
			}
			public float Reward_Inc
			{
				get{  return (float)System.Convert.ToDouble(_items[7], System.Globalization.CultureInfo.InvariantCulture); }
			}
			public List<float> Reward_par
			{
				// Returns the list parsed at load, shared across reads.
				get{ return m_Reward_par.obj; }
			}
			/// <summary>
			/// Column 9 follows the JSON column 8, which is exposed only through the parsed
			/// Reward_par property.
			/// </summary>
			public int Cooltime
			{
				get{  return System.Convert.ToInt32(_items[9]); }
			}
			public int Lifetime
			{
				get{  return System.Convert.ToInt32(_items[10]); }
			}
			public float Shop_Par
			{
				get{  return (float)System.Convert.ToDouble(_items[11], System.Globalization.CultureInfo.InvariantCulture); }
			}
			public int BuyingCash
			{
				get{  return System.Convert.ToInt32(_items[12]); }
			}
			public int Price_Init
			{
				get{  return System.Convert.ToInt32(_items[13]); }
			}
			public int Price_Inc
			{
				get{  return System.Convert.ToInt32(_items[14]); }
			}
			public int Max_Price
			{
				get{  return System.Convert.ToInt32(_items[15]); }
			}
			public string Description
			{
				get{  return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[16])); }
			}
			public string Description_Popup
			{
				get{  return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[17])); }
			}
			public string Icon_Name
			{
				get{  return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[18])); }
			}
			public string Icon_arrow_color
			{
				get{  return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[19])); }
			}
			public int Icon_arrow_direction
			{
				get{  return System.Convert.ToInt32(_items[20]); }
			}
		}
		protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();
		public Shop(string body)
		{
			var rows = body.Split('\n');

			foreach (var row in rows)
			{
				var item = new Item(row);
				// A repeated ID replaces the earlier row rather than throwing.
				items[item.Key] = item;
			}
		}
		/// <summary>
		/// Exposes the dictionary itself, not a copy.
		/// </summary>
		public Dictionary<int, Item> Items { get { return items; } }
	}
}
