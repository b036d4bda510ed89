/*
 * Holds level-up rows keyed by Grade, read from newline-separated, comma-split text. Column 1 is a
 * float parsed with the invariant culture on each read. Columns 2 to 5 are Base64-encoded JSON
 * lists that the Item constructor decodes once, in that order, into wrappers whose obj field is
 * exposed as Lv_Cap, ADH_Par, ArmsCost and StoneCost. A row with fewer than six columns throws
 * during construction, which aborts the whole table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Table.Sheet
{
    [System.SerializableAttribute]
    public class ArmsLvUp
    {
        protected readonly Dictionary<int,Item> items = new Dictionary<int, Item>();
        public ArmsLvUp(string body)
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
            protected readonly CLv_Cap m_Lv_Cap;
            protected readonly CADH_Par m_ADH_Par;
            protected readonly CArmsCost m_ArmsCost;
            protected readonly CStoneCost m_StoneCost;
            public Item(string row)
            {
                _items = row.Split(',');
                // Stripping NUL characters before decoding keeps Convert.FromBase64String from
                // rejecting the cell.
                var str1 = _items[2].Replace("\0", string.Empty);
                var byteStr1 = Convert.FromBase64String(str1);
                var decodebase64_2 = System.Text.Encoding.UTF8.GetString(byteStr1);
                m_Lv_Cap = JsonUtility.FromJson<CLv_Cap>(decodebase64_2);
                var str2 = _items[3].Replace("\0", string.Empty);
                var byteStr2 = Convert.FromBase64String(str2);
                var decodebase64_3 = System.Text.Encoding.UTF8.GetString(byteStr2);
                m_ADH_Par = JsonUtility.FromJson<CADH_Par>(decodebase64_3);
                var str3 = _items[4].Replace("\0", string.Empty);
                var byteStr3 = Convert.FromBase64String(str3);
                var decodebase64_4 = System.Text.Encoding.UTF8.GetString(byteStr3);
                m_ArmsCost = JsonUtility.FromJson<CArmsCost>(decodebase64_4);
                var str4 = _items[5].Replace("\0", string.Empty);
                var byteStr4 = Convert.FromBase64String(str4);
                var decodebase64_5 = System.Text.Encoding.UTF8.GetString(byteStr4);
                m_StoneCost = JsonUtility.FromJson<CStoneCost>(decodebase64_5);
            }
            public int Key => Grade;
            public int Grade => Convert.ToInt32(_items[0]);
            /// <summary>
            /// Parsed with the invariant culture, so "0.1" yields 0.1f whatever the device's
            /// decimal separator.
            /// </summary>
            public float ValueInc_per_Lv => (float)Convert.ToDouble(_items[1], System.Globalization.CultureInfo.InvariantCulture);
            public List<int> Lv_Cap => m_Lv_Cap.obj;
            /// <summary>
            /// ADH_Par is the only float list in this row, so a JSON number such as 1.5 keeps its
            /// fraction here, while the three int lists expect whole numbers.
            /// </summary>
            public List<float> ADH_Par => m_ADH_Par.obj;
            public List<int> ArmsCost => m_ArmsCost.obj;
            public List<int> StoneCost => m_StoneCost.obj;
            /// <summary>
            /// JsonUtility cannot deserialize a top-level array, so each list column is wrapped in
            /// a type whose obj field holds it.
            /// </summary>
            public class CLv_Cap
            {
                public List<int> obj;
            }
            public class CADH_Par
            {
                public List<float> obj;
            }
            public class CArmsCost
            {
                public List<int> obj;
            }
            public class CStoneCost
            {
                public List<int> obj;
            }
        }
    }
}
