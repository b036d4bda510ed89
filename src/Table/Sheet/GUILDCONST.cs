/*
 * Loads a table from text. The constructor splits the body into rows on '\n', wraps each row in an
 * Item that splits it on commas, and files each Item under its Key. Cells are converted only when
 * a property is read.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;


namespace Table.Sheet
{
	[System.Serializable]
	public class GUILDCONST
	{
		protected readonly Dictionary<string, Item> items = new Dictionary<string, Item>();

		public GUILDCONST(string body)
		{
			var bodys = body.Split('\n');

			foreach (var row in bodys)
			{
				var item = new Item(row);
				// Assigning through the indexer means a later row with the same key replaces an
				// earlier one instead of throwing.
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
				get { return Const; }
			}
	        /// <summary>
	        /// Text cells are stored as Base64, so a comma inside the text cannot split the row.
	        /// The cell is decoded to UTF-8 on every read.
	        /// </summary>
	        public string Const => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[0]));
	        /// <summary>
	        /// InvariantCulture keeps '.' as the decimal mark whatever the device locale, so "0.25"
	        /// reads as 0.25f.
	        /// </summary>
	        public float Value => (float)Convert.ToDouble(_items[1], System.Globalization.CultureInfo.InvariantCulture);
	    }// Item
	}
}
