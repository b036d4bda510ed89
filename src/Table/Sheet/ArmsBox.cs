/*
 * Builds a lookup of box event rows, keyed by EventID, from newline-separated, comma-split text.
 * Column 9 holds a Base64-encoded JSON object that the Item constructor decodes once into
 * CClass_Type. Every other column is parsed again on each property read. A malformed column 9
 * therefore fails while the table is built, while a bad numeric column fails only when its
 * property is read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Table.Sheet
{
    [System.SerializableAttribute]
    public class ArmsBox
    {
        protected readonly Dictionary<int,Item> items = new Dictionary<int, Item>();
        public ArmsBox(string body)
        {
            var rows = body.Split('\n');
            foreach(var row in rows)
            {
                var item = new Item(row);
                items[item.Key] = item;
            }
        }
        public Dictionary<int, Item> Items => items;
        [System.SerializableAttribute]
        public class Item
        {
            protected string[] _items;
            public object Tag = null;
            protected readonly CClass_Type m_Class_Type;
            public Item(string row)
            {
                _items = row.Split(',');
                // NUL characters are removed before decoding because Convert.FromBase64String
                // rejects characters outside the Base64 alphabet and whitespace.
                var str1 = _items[9].Replace("\0", string.Empty);
                var byteStr1 = Convert.FromBase64String(str1);
                var decodebase64_9 = System.Text.Encoding.UTF8.GetString(byteStr1);
                // JsonUtility cannot read a bare JSON array, so the list arrives wrapped in an
                // object whose obj field holds it. For example, {"obj":[1,3]} yields Class_Type
                // [1, 3].
                m_Class_Type = JsonUtility.FromJson<CClass_Type>(decodebase64_9);
            }
            public int Key => EventID;
            public int EventID => Convert.ToInt32(_items[0]);
            public int BoxID => Convert.ToInt32(_items[1]);
            public int BoxLv => Convert.ToInt32(_items[2]);
            public int BoxType => Convert.ToInt32(_items[3]);
            public int EventSequence => Convert.ToInt32(_items[4]);
            public int OpenSequence => Convert.ToInt32(_items[5]);
            public int EventType => Convert.ToInt32(_items[6]);
            public int Ratio => Convert.ToInt32(_items[7]);
            public int Rarity => Convert.ToInt32(_items[8]);
            /// <summary>
            /// Returns the deserialized list itself, so changes made through it stay in this Item
            /// for every later read.
            /// </summary>
            public List<int> Class_Type => m_Class_Type.obj;
            public int RewardCount_Min => Convert.ToInt32(_items[10]);
            public int RewardCount_Max => Convert.ToInt32(_items[11]);
            public int RewardCount_Total => Convert.ToInt32(_items[12]);
            public int RewardCount_Unit => Convert.ToInt32(_items[13]);
            public class CClass_Type
            {
                public List<int> obj;
            }
        }
    }
}
