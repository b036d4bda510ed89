/*
 * Loads a table of four integer columns into a dictionary keyed by column 0, later rows
 * overwriting earlier ones with the same key. Each property parses its field on every read, so
 * nothing but the split runs at load time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Table.Sheet
{
    [Serializable]
    public class FacebookShare
    {
        protected readonly Dictionary<Int32, Item> items = new Dictionary<Int32, Item>();

        public FacebookShare(String body)
        {
            var _body = body.Split('\n');

            foreach (var row in _body)
            {
                var item = new Item(row);
                // A trailing line feed leaves an empty last row, whose Key throws FormatException.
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
			/// 인덱
			/// </summary>
			public Int32 Index => Convert.ToInt32(_items[0]);
			/// <summary>
			/// 컨텐츠 타입
			/// </summary>
			public Int32 Type => Convert.ToInt32(_items[1]);
			/// <summary>
			/// 세부 내용
			/// </summary>
			public Int32 Option => Convert.ToInt32(_items[2]);
			/// <summary>
			/// 페이스북 보상
			/// </summary>
			public Int32 RewardGem => Convert.ToInt32(_items[3]);

        }
    }
}
