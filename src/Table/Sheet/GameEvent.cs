/*
 * Loads a table into a dictionary keyed by the integer in column 0, a duplicate key keeping the
 * last row. Column 3 is decoded once per row at construction: from Base64 to UTF-8 JSON, then by
 * JsonUtility into a wrapper holding a string list. The other columns are parsed as integers on
 * each read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Table.Sheet
{
    [Serializable]
    public class GameEvent
    {
        protected readonly Dictionary<Int32, Item> items = new Dictionary<Int32, Item>();

        public GameEvent(String body)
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
                _items = row.Split(',');

                var json_3 = _items[3].Replace("\0", string.Empty);
                var byteArr_3 = System.Convert.FromBase64String(json_3);
                var str_3 = System.Text.Encoding.UTF8.GetString(byteArr_3);
                m_StringValue = JsonUtility.FromJson<CStringValue>(str_3);
                
            }

            /// <summary>
            /// JsonUtility needs an object at the top level, so the cell must decode to a form like
            /// {"obj":["a","b"]}, which makes StringValue return ["a","b"].
            /// </summary>
            public class CStringValue
            {
                public List<String> obj;
            };
            protected readonly CStringValue m_StringValue;

            public Int32 Key => ID;
            /// <summary>
			/// ID
			/// </summary>
			public Int32 ID => Convert.ToInt32(_items[0]);
			/// <summary>
			/// 이벤트 인덱스
			/// </summary>
			public Int32 EventID => Convert.ToInt32(_items[1]);
			/// <summary>
			/// 보상 보물상자 종류
			/// </summary>
			public Int32 RewardArmbox => Convert.ToInt32(_items[2]);
			/// <summary>
			/// 특별 문자
			/// </summary>
			public List<String> StringValue => m_StringValue.obj;

        }
    }
}
