/*
 * Loads reward rows keyed by column 0, splitting the body by line and each line by comma. The
 * plain integer columns are parsed on every read. Column 3 is different: it is turned into a
 * BigInteger once, when the Item is built, and kept in a field.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;

using Core.BigInt;
namespace Table.Sheet
{
	[System.Serializable]
	public class GoldenPigEvent_Reward
	{
		protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();

		public GoldenPigEvent_Reward(string body)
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

			protected readonly BigInteger m_RewardArmBoxCnt;

			public Item(string row)
	        {
	            _items = row.Split(',');

			    // Every row must have a cell at index 3, or the constructor throws
			    // IndexOutOfRangeException before the row is stored.
			    m_RewardArmBoxCnt = new BigInteger(_items[3], 10);
			}



	        public int Key {
				get { return Index; }
			}
	        public int Index => Convert.ToInt32(_items[0]);
	        public int Sorting => Convert.ToInt32(_items[1]);
	        public int RewardArmBox => Convert.ToInt32(_items[2]);
	        public BigInteger RewardArmBoxCnt => m_RewardArmBoxCnt;
	        public int Purchase_Limit => Convert.ToInt32(_items[4]);
	        public int Need_Point => Convert.ToInt32(_items[5]);
	    }// Item
	}
}
