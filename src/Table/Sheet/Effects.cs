/*
 * Loads the effect table into a dictionary keyed by the integer in column 0, with a duplicate key
 * keeping the last row. Each row parses on demand. The three position columns are read as doubles
 * with the invariant culture and narrowed to Single, so "0.5" means one half on any locale. Name
 * and prefab columns are decoded from Base64 to UTF-8 text each time they are read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Core.BigInt;

namespace Table.Sheet
{
    [Serializable]
    public class Effects
    {
        protected readonly Dictionary<Int32, Item> items = new Dictionary<Int32, Item>();

        public Effects(String body)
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
                // Only the split runs at construction. A row with too few fields therefore loads
                // and throws IndexOutOfRangeException only when a missing column's property is
                // read.
                _items = row.Split(',');


            }


            public Int32 Key => Idx;
            /// <summary>
			/// 이펙트 인덱스
			/// </summary>
			public Int32 Idx => Convert.ToInt32(_items[0]);
			/// <summary>
			/// 연출할 스킬번호
			/// </summary>
			public Int32 Skill => Convert.ToInt32(_items[1]);
			/// <summary>
			/// 이펙트 명
			/// </summary>
			public String Name => Encoding.UTF8.GetString(Convert.FromBase64String(_items[2]));
			/// <summary>
			/// 프리팹 명
			/// </summary>
			public String Prefab => Encoding.UTF8.GetString(Convert.FromBase64String(_items[3]));
			/// <summary>
			/// 자식 연출 여부
			/// </summary>
			public Int32 IsChild => Convert.ToInt32(_items[4]);
			/// <summary>
			/// 이펙트 x좌표
			/// </summary>
			public Single posX => (Single)Convert.ToDouble(_items[5], System.Globalization.CultureInfo.InvariantCulture);
			/// <summary>
			/// 이펙트 y좌표
			/// </summary>
			public Single posY => (Single)Convert.ToDouble(_items[6], System.Globalization.CultureInfo.InvariantCulture);
			/// <summary>
			/// 이펙트 z좌표
			/// </summary>
			public Single posZ => (Single)Convert.ToDouble(_items[7], System.Globalization.CultureInfo.InvariantCulture);
			/// <summary>
			/// Y축 회전값
			/// </summary>
			public Int32 RotationY => Convert.ToInt32(_items[8]);

        }
    }
}
