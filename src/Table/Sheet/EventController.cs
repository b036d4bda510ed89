/*
 * Loads an event schedule table into a dictionary keyed by the integer in column 0, a repeated key
 * keeping the last row. Besides the ID and event index, each row holds four Base64-encoded text
 * columns that are decoded to UTF-8 strings on every read. They are returned as text and are not
 * parsed into dates or times here.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Table.Sheet
{
    [Serializable]
    public class EventController
    {
        protected readonly Dictionary<Int32, Item> items = new Dictionary<Int32, Item>();

        public EventController(String body)
        {
            var _body = body.Split('\n');

            foreach (var row in _body)
            {
                var item = new Item(row);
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
                // No field is checked at construction, so a short or malformed row fails only when
                // the affected property is read.
                _items = row.Split(',');


            }


            public Int32 Key => ID;
            /// <summary>
			/// ID
			/// </summary>
			public Int32 ID => Convert.ToInt32(_items[0]);
			/// <summary>
			/// 이벤트인덱스
			/// </summary>
			public Int32 EventID => Convert.ToInt32(_items[1]);
			/// <summary>
			/// 시작 일자
			/// </summary>
			public String StartDay => Encoding.UTF8.GetString(Convert.FromBase64String(_items[2]));
			/// <summary>
			/// 종료 일자
			/// </summary>
			public String EndDay => Encoding.UTF8.GetString(Convert.FromBase64String(_items[3]));
			/// <summary>
			/// 시작 시간
			/// </summary>
			public String StartTime => Encoding.UTF8.GetString(Convert.FromBase64String(_items[4]));
			/// <summary>
			/// 종료 시간
			/// </summary>
			public String EndTime => Encoding.UTF8.GetString(Convert.FromBase64String(_items[5]));

        }
    }
}
