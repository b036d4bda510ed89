using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;


namespace Table.Sheet
{
	[System.Serializable]
	public class Helper
	{
		protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();

		public Helper(string body)
		{
			var bodys = body.Split('\n');

			foreach (var row in bodys)
			{
				var item = new Item(row);
				// A repeated ID replaces the earlier entry. Any line whose first cell does not
				// parse as an integer throws and aborts the whole load.
				items[item.Key] = item;
			}
		}

		public Dictionary<int, Item> Items => items;

	    [System.Serializable]
	    public class Item
	    {

	        protected string[] _items;
	        /// <summary>
	        /// Not read or written by this class; callers can attach any object to a row.
	        /// </summary>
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
	        /// Text is stored as Base64 so that commas inside names or dialogue do not break the
	        /// comma split.
	        /// </summary>
	        public string Name => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[1]));
	        public int UnitType => Convert.ToInt32(_items[2]);
	        public string CharacterIcon => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[3]));
	        public string CharacterIcon_Close => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[4]));
	        public string Prefab => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[5]));
	        /// <summary>
	        /// InvariantCulture fixes '.' as the decimal separator, so "1.5" gives 1.5f even where
	        /// the device locale uses a comma. The double is then narrowed to float.
	        /// </summary>
	        public float Scale => (float)Convert.ToDouble(_items[6], System.Globalization.CultureInfo.InvariantCulture);
	        public int Pos => Convert.ToInt32(_items[7]);
	        public float MOVSPD => (float)Convert.ToDouble(_items[8], System.Globalization.CultureInfo.InvariantCulture);
	        public int isSale => Convert.ToInt32(_items[9]);
	        public string Sale_Img => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[10]));
	        public int SaleCondition_Stage => Convert.ToInt32(_items[11]);
	        public int SaleCondition_Reborn => Convert.ToInt32(_items[12]);
	        public int Price_Cash => Convert.ToInt32(_items[13]);
	        public int Price_Soul => Convert.ToInt32(_items[14]);
	        public string UI_Dialogue1 => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[15]));
	        public string UI_Dialogue2 => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[16]));
	        public string UI_Dialogue3 => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[17]));
	        public string UI_SaleCondition => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[18]));
	        public string Char_Story => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[19]));
	        public string Char_Concept => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[20]));
	        /// <summary>
	        /// Skin reads index 21, the last cell, so each row needs 22 cells for every property to
	        /// be readable.
	        /// </summary>
	        public string Skin => System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[21]));
	    }// Item
	}
}
