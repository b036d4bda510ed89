/*
 * Keys transcendence rows by Grade from newline-separated, comma-split text. Columns 1 to 4 are
 * Base64-encoded JSON lists decoded once in the Item constructor, in that order, into Price, Type,
 * Target and Parameter. Only Grade is read lazily. Construction needs at least five columns, and
 * any bad JSON cell makes the whole table constructor throw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Table.Sheet
{
    [System.SerializableAttribute]
    public class ArmsTranscendence
    {
        protected readonly Dictionary<int,Item> items = new Dictionary<int, Item>();
        public ArmsTranscendence(string body)
        {
            // Every line becomes a row, and the dictionary keeps the last row seen for each Grade.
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
            protected readonly CPrice m_Price;
            protected readonly CType m_Type;
            protected readonly CTarget m_Target;
            protected readonly CParameter m_Parameter;
            public Item(string row)
            {
                _items = row.Split(',');
                // Each JSON cell has its NUL characters removed, because Convert.FromBase64String
                // would reject them, and is then decoded to UTF-8 text before deserialization.
                var str1 = _items[1].Replace("\0", string.Empty);
                var byteStr1 = Convert.FromBase64String(str1);
                var decodebase64_1 = System.Text.Encoding.UTF8.GetString(byteStr1);
                m_Price = JsonUtility.FromJson<CPrice>(decodebase64_1);
                var str2 = _items[2].Replace("\0", string.Empty);
                var byteStr2 = Convert.FromBase64String(str2);
                var decodebase64_2 = System.Text.Encoding.UTF8.GetString(byteStr2);
                m_Type = JsonUtility.FromJson<CType>(decodebase64_2);
                var str3 = _items[3].Replace("\0", string.Empty);
                var byteStr3 = Convert.FromBase64String(str3);
                var decodebase64_3 = System.Text.Encoding.UTF8.GetString(byteStr3);
                m_Target = JsonUtility.FromJson<CTarget>(decodebase64_3);
                var str4 = _items[4].Replace("\0", string.Empty);
                var byteStr4 = Convert.FromBase64String(str4);
                var decodebase64_4 = System.Text.Encoding.UTF8.GetString(byteStr4);
                m_Parameter = JsonUtility.FromJson<CParameter>(decodebase64_4);
            }
            public int Key => Grade;
            public int Grade => Convert.ToInt32(_items[0]);
            /// <summary>
            /// Price, Type and Target are int lists and Parameter is a float list. They come from
            /// separate columns, and any pairing of their entries by position is left to the
            /// caller.
            /// </summary>
            public List<int> Price => m_Price.obj;
            public List<int> Type => m_Type.obj;
            public List<int> Target => m_Target.obj;
            public List<float> Parameter => m_Parameter.obj;
            /// <summary>
            /// JsonUtility cannot read a bare array, so each wrapper's obj field holds the list
            /// from JSON such as {"obj":[10,20]}.
            /// </summary>
            public class CPrice
            {
                public List<int> obj;
            }
            public class CType
            {
                public List<int> obj;
            }
            public class CTarget
            {
                public List<int> obj;
            }
            public class CParameter
            {
                public List<float> obj;
            }
        }
    }
}
