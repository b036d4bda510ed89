/*
 * Builds a lookup of rows keyed by the integer in column 0. The body is split into lines and each
 * line into comma-separated cells held by an Item, which is stored under its Key.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;


namespace Table.Sheet
{
	[System.Serializable]
	public class GoldenPigEvent_Info
	{
		protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();

		public GoldenPigEvent_Info(string body)
		{
			var bodys = body.Split('\n');

			foreach (var row in bodys)
			{
				var item = new Item(row);
				// Key parses column 0, so every line, the last one included, must start with an
				// integer or Convert.ToInt32 throws. Duplicate keys overwrite earlier rows.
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
	        /// <summary>
	        /// Each column property parses its cell again on every access instead of caching it.
	        /// </summary>
	        public int Index => Convert.ToInt32(_items[0]);
	        public int Stage => Convert.ToInt32(_items[1]);
	        public int MinStage => Convert.ToInt32(_items[2]);
	        public int MaxStage => Convert.ToInt32(_items[3]);
	        public int Get_Point => Convert.ToInt32(_items[4]);
	    }// Item
	}
}
