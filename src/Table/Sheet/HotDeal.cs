/*
 * Holds hot-deal rows keyed by ID, loaded by splitting the body into lines and each line into
 * comma-separated cells. Each property converts its stored string every time it is read, so a bad
 * cell shows up only when it is used.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;


namespace Table.Sheet
{
	[System.Serializable]
	public class HotDeal
	{
		protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();

		public HotDeal(string body)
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
	        public int Ratio => Convert.ToInt32(_items[1]);
	        public int Rarity => Convert.ToInt32(_items[2]);
	        public int RealGrade => Convert.ToInt32(_items[3]);
	        public int BuyingCash => Convert.ToInt32(_items[4]);
	        public int PricePerCount => Convert.ToInt32(_items[5]);
	        /// <summary>
	        /// Min_Count and Max_Count parse with InvariantCulture, so "2.5" means 2.5 in any
	        /// locale. The double is then cast down to float.
	        /// </summary>
	        public float Min_Count => (float)Convert.ToDouble(_items[6], System.Globalization.CultureInfo.InvariantCulture);
	        public float Max_Count => (float)Convert.ToDouble(_items[7], System.Globalization.CultureInfo.InvariantCulture);
	        public int Lifetime => Convert.ToInt32(_items[8]);
	    }// Item
	}
}
