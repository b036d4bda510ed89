/*
 * Builds a lookup of rows keyed by the decoded CountryCode string in column 0, splitting the body
 * into lines and each line into comma-separated cells. Every column is Base64-encoded UTF-8 text,
 * decoded on each property access, so text containing commas cannot break the split.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;


namespace Table.Sheet
{
	[System.Serializable]
	public class Language
	{
		protected readonly Dictionary<string, Item> items = new Dictionary<string, Item>();

		public Language(string body)
		{
			var bodys = body.Split('\n');

			foreach (var row in bodys)
			{
				var item = new Item(row);
				// Key decodes column 0 here. Rows whose codes decode to the same text overwrite
				// each other, and the last one is kept. A cell that is not valid Base64 throws
				// FormatException.
				items[item.Key] = item;
			}
		}

		public Dictionary<string, Item> Items => items;

	    [System.Serializable]
	    public class Item
	    {

	        protected string[] _items;
	        public object Tag;

	        public Item(string row)
	        {
	            _items = row.Split(',');
	        }

	        public string Key {
				get { return CountryCode; }
			}
	        public string CountryCode => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[0]));
	        public string CountryName => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[1]));
	        public string Font => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[2]));
	        public string MoneyMark => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[3]));
	        public string Community => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[4]));
	        public string Trems1 => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[5]));
	        public string Trems2 => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[6]));
	    }// Item
	}
}
