/*
 * Maps integer IDs to rows of four comma-separated cells. The constructor fills the dictionary
 * line by line, and each Item converts a cell only when its property is read.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;


namespace Table.Sheet
{
	[System.Serializable]
	public class GoogleAchv
	{
		protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();

		public GoogleAchv(string body)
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
	        /// GID is stored as Base64, so its text can never contain a delimiter comma. It is
	        /// decoded to a UTF-8 string on each access.
	        /// </summary>
	        public string GID => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[1]));
	        public int Type => Convert.ToInt32(_items[2]);
	        public int Type_2 => Convert.ToInt32(_items[3]);
	    }// Item
	}
}
