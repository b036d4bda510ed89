/*
 * Builds a table of candy rows keyed by CandyID from text with one row per line and
 * comma-separated cells. Each Item keeps the raw cells and converts one when its property is read.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;


namespace Table.Sheet
{
	[System.Serializable]
	public class GuildCandy
	{
		protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();

		public GuildCandy(string body)
		{
			var bodys = body.Split('\n');

			foreach (var row in bodys)
			{
				var item = new Item(row);
				// A repeated CandyID replaces the earlier row. A line whose first cell is not an
				// integer makes Convert.ToInt32 throw and stops the load.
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
				get { return CandyID; }
			}
	        public int CandyID => Convert.ToInt32(_items[0]);
	        public int Effect_Idle => Convert.ToInt32(_items[1]);
	        public int Effect_Eat => Convert.ToInt32(_items[2]);
	    }// Item
	}
}
