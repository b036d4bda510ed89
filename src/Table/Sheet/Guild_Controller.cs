/*
 * Maps an integer ID to an integer Controller value. The body is split into lines, each line into
 * comma-separated cells, and each Item is stored under column 0.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;


namespace Table.Sheet
{
	[System.Serializable]
	public class Guild_Controller
	{
		protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();

		public Guild_Controller(string body)
		{
			var bodys = body.Split('\n');

			foreach (var row in bodys)
			{
				var item = new Item(row);
				// Key parses column 0, so each line must begin with an integer. When an ID
				// repeats, the last row is kept.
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
				get { return ID; }
			}
	        public int ID => Convert.ToInt32(_items[0]);
	        public int Controller => Convert.ToInt32(_items[1]);
	    }// Item
	}
}
