/*
 * Maps passive rows by ID from newline-separated text, one comma-split Item per line. Columns 0 to
 * 5 are integers converted on each read. Columns 6 and 7 are Base64-encoded JSON float lists,
 * decoded once in the constructor and exposed as Base_Value and Upgrade_Value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Table.Sheet
{
    [System.SerializableAttribute]
    public class ArmsPassive
    {
        protected readonly Dictionary<int,Item> items = new Dictionary<int, Item>();
        public ArmsPassive(string body)
        {
            var rows = body.Split('\n');
            foreach(var row in rows)
            {
                var item = new Item(row);
                // A duplicate ID replaces the earlier row. Rows that share an armIdx are kept as
                // separate entries because only ID is the key.
                items[item.Key] = item;
            }
        }
        public Dictionary<int, Item> Items => items;
        [System.SerializableAttribute]
        public class Item
        {
            protected string[] _items;
            public object Tag = null;
            protected readonly CBase_Value m_Base_Value;
            protected readonly CUpgrade_Value m_Upgrade_Value;
            public Item(string row)
            {
                _items = row.Split(',');
                // NUL characters are stripped, then the cell is Base64-decoded, read as UTF-8 and
                // deserialized. Column 7 repeats the same sequence.
                var str1 = _items[6].Replace("\0", string.Empty);
                var byteStr1 = Convert.FromBase64String(str1);
                var decodebase64_6 = System.Text.Encoding.UTF8.GetString(byteStr1);
                m_Base_Value = JsonUtility.FromJson<CBase_Value>(decodebase64_6);
                var str2 = _items[7].Replace("\0", string.Empty);
                var byteStr2 = Convert.FromBase64String(str2);
                var decodebase64_7 = System.Text.Encoding.UTF8.GetString(byteStr2);
                m_Upgrade_Value = JsonUtility.FromJson<CUpgrade_Value>(decodebase64_7);
            }
            public int Key => ID;
            public int ID => Convert.ToInt32(_items[0]);
            public int armIdx => Convert.ToInt32(_items[1]);
            public int OpenLevel => Convert.ToInt32(_items[2]);
            public int Type => Convert.ToInt32(_items[3]);
            public int Target => Convert.ToInt32(_items[4]);
            public int EquipPossess => Convert.ToInt32(_items[5]);
            /// <summary>
            /// Each list is the instance held by the wrapper, so edits made through it show up in
            /// every later read of this Item.
            /// </summary>
            public List<float> Base_Value => m_Base_Value.obj;
            public List<float> Upgrade_Value => m_Upgrade_Value.obj;
            /// <summary>
            /// The wrapper exists because JsonUtility requires an object at the JSON root, so the
            /// list sits under the obj field.
            /// </summary>
            public class CBase_Value
            {
                public List<float> obj;
            }
            public class CUpgrade_Value
            {
                public List<float> obj;
            }
        }
    }
}
