/*
 * Keeps icon rows keyed by the integer ID in column 0, built by splitting the body into lines and
 * each line into cells. The three text columns are Base64, so any commas in them survive the
 * split.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;


namespace Table.Sheet
{
	[System.Serializable]
	public class GuildIcon
	{
		protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();

		public GuildIcon(string body)
		{
			var bodys = body.Split('\n');

			foreach (var row in bodys)
			{
				var item = new Item(row);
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
	        /// <summary>
	        /// Each string property decodes Base64 to UTF-8 on every access. A malformed cell
	        /// throws FormatException only when that property is read.
	        /// </summary>
	        public string Icon => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[1]));
	        public string BG_Color => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[2]));
	        public string Icon_Color => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[3]));
	    }// Item
	}
}
