/*
 * Loads a comma-separated table into a dictionary of rows keyed by the integer in column 0, later
 * rows replacing earlier ones with the same key. Rows keep only their split fields. Integer
 * columns are parsed and Base64 text columns decoded to UTF-8 on every property read, so a
 * malformed field throws only when its property is used.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Table.Sheet
{
    [Serializable]
    public class DungeonRewardInfo
    {
        protected readonly Dictionary<Int32, Item> items = new Dictionary<Int32, Item>();

        public DungeonRewardInfo(String body)
        {
            var _body = body.Split('\n');

            foreach (var row in _body)
            {
                var item = new Item(row);
                // A blank line, such as one left by a trailing line feed, splits to a single empty
                // field and throws FormatException when Key parses it.
                items[item.Key] = item;
            }
        }

        public Dictionary<Int32, Item> Items => items;

        [Serializable]
        public class Item
        {
            protected String[] _items;
            public object Tag;

            public Item(String row)
            {
                _items = row.Split(',');


            }


            public Int32 Key => Index;
            /// <summary>
			/// BLE
			/// </summary>
			public Int32 Index => Convert.ToInt32(_items[0]);
			/// <summary>
			/// 유물(1)
			/// </summary>
			public Int32 EventType => Convert.ToInt32(_items[1]);
			/// <summary>
			/// 희귀도
			/// </summary>
			public Int32 Rarity => Convert.ToInt32(_items[2]);
			/// <summary>
			/// 아이템정로(아틀라스)
			/// </summary>
			public String ItemAtlas => Encoding.UTF8.GetString(Convert.FromBase64String(_items[3]));
			/// <summary>
			/// 아이콘 이미지
			/// </summary>
			public String Icon => Encoding.UTF8.GetString(Convert.FromBase64String(_items[4]));
			/// <summary>
			/// 이름
			/// </summary>
			public String Name => Encoding.UTF8.GetString(Convert.FromBase64String(_items[5]));

        }
    }
}
