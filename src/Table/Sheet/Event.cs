using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Table.Sheet
{
    /// <summary>
    /// Table keyed by Index. A later row with the same Index replaces the earlier one, and an empty
    /// line throws when its Key is parsed.
    /// </summary>
    [Serializable]
    public class Event
    {
        protected readonly Dictionary<Int32, Item> items = new Dictionary<Int32, Item>();

        public Event(String body)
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
                // This only splits the row. Columns are decoded on each property read, so a
                // malformed cell fails in the caller rather than at load time.
                _items = row.Split(',');


            }


            /// <summary>
            /// Opt is read with InvariantCulture and narrowed to Single. Columns 1, 6 and 7 are
            /// Base64 UTF-8 text that is decoded again on every read.
            /// </summary>
            public Int32 Key => Index;
            /// <summary>
			/// 인덱
			/// </summary>
			public Int32 Index => Convert.ToInt32(_items[0]);
			/// <summary>
			/// 이벤트명
			/// </summary>
			public String Event_Name => Encoding.UTF8.GetString(Convert.FromBase64String(_items[1]));
			/// <summary>
			/// 이벤트 분류
			/// </summary>
			public Int32 Type_ID => Convert.ToInt32(_items[2]);
			/// <summary>
			/// 이벤트 세부 분류
			/// </summary>
			public Int32 SubType_ID => Convert.ToInt32(_items[3]);
			/// <summary>
			/// 배수 타입
			/// </summary>
			public Int32 Opt_Type => Convert.ToInt32(_items[4]);
			/// <summary>
			/// 이벤트 수치
			/// </summary>
			public Single Opt => (Single)Convert.ToDouble(_items[5], System.Globalization.CultureInfo.InvariantCulture);
			/// <summary>
			/// 이벤트 명(인게임) - 실제 연출 필요없으므로 사용하지 않음
			/// </summary>
			public String Ingame_Notify => Encoding.UTF8.GetString(Convert.FromBase64String(_items[6]));
			/// <summary>
			/// 이벤트 명(상점) - 실제 연출 필요없으므로 사용하지 않음
			/// </summary>
			public String Shop_Message => Encoding.UTF8.GetString(Convert.FromBase64String(_items[7]));

        }
    }
}
