/*
 * Builds the shop table keyed by Index from text with one row per line. Items hold the raw cells
 * and their properties read cells 0 through 14. Numbers are parsed with Convert.ToInt32 and text
 * is decoded from Base64 to UTF-8, both on every read, so a missing or bad cell fails only when
 * its property is used.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;


namespace Table.Sheet
{
	[System.Serializable]
	public class GuildShop
	{
		protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();

		public GuildShop(string body)
		{
			var bodys = body.Split('\n');

			foreach (var row in bodys)
			{
				var item = new Item(row);
				// Rows that share an Index overwrite one another, so the dictionary holds the last
				// such row.
				items[item.Key] = item;
			}
		}

		public Dictionary<int, Item> Items => items;

	    [System.Serializable]
	    public class Item
	    {

	        protected string[] _items;
	        public object Tag;

	        public Item(string row)
	        {
	            _items = row.Split(',');
	        }

	        public int Key {
				get { return Index; }
			}
	        public int Index => Convert.ToInt32(_items[0]);
	        /// <summary>
	        /// Text columns are Base64, so names and descriptions can contain commas without
	        /// breaking the row split.
	        /// </summary>
	        public string Name => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[1]));
	        public string Desc => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[2]));
	        public int ShopType => Convert.ToInt32(_items[3]);
	        public int Sort => Convert.ToInt32(_items[4]);
	        public int Type => Convert.ToInt32(_items[5]);
	        public int TypeOption => Convert.ToInt32(_items[6]);
	        public int BoxID => Convert.ToInt32(_items[7]);
	        public int SellCount => Convert.ToInt32(_items[8]);
	        public int SellType_1 => Convert.ToInt32(_items[9]);
	        public int Price_1 => Convert.ToInt32(_items[10]);
	        public int Price_Inc_1 => Convert.ToInt32(_items[11]);
	        public int Max_Price_1 => Convert.ToInt32(_items[12]);
	        public int Price_Delay_1 => Convert.ToInt32(_items[13]);
	        /// <summary>
	        /// Probability_Info reads index 14. A row with fewer than fifteen cells throws
	        /// IndexOutOfRangeException here.
	        /// </summary>
	        public string Probability_Info => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[14]));
	    }// Item
	}
}
