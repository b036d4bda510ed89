/*
 * Parses newline-separated text into Item objects, one per line, keyed by the integer in the first
 * column. Each Item keeps its comma-split fields and converts a field only when its property is
 * read. Integer columns go through Convert.ToInt32, text columns are Base64-decoded to UTF-8, and
 * float columns are parsed with the invariant culture. Nothing is cached, so every property read
 * parses its column again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Table.Sheet
{
    [System.SerializableAttribute]
    public class Arms
    {
        /// <summary>
        /// Filled once by the constructor. When two rows share a key, the later row replaces the
        /// earlier one.
        /// </summary>
        protected readonly Dictionary<int,Item> items = new Dictionary<int, Item>();
        public Arms(string body)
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
            /// <summary>
            /// Splitting on commas keeps the column count intact because text columns are Base64,
            /// and the Base64 alphabet has no comma, so a name that contains a comma is still one
            /// field.
            /// </summary>
            public Item(string row) => _items = row.Split(',');
            public int Key => ID;
            public int ID => Convert.ToInt32(_items[0]);
            public string Name => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[1]));
            public int Type => Convert.ToInt32(_items[2]);
            public int Grade => Convert.ToInt32(_items[3]);
            public int RealGrade => Convert.ToInt32(_items[4]);
            public int Guild => Convert.ToInt32(_items[5]);
            public string Prefab1 => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[6]));
            public string Prefab2 => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[7]));
            public string Atlas_Name => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[8]));
            public string Arm_Icon => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[9]));
            public int Armsbox => Convert.ToInt32(_items[10]);
            public int Hotdeal => Convert.ToInt32(_items[11]);
            public int Dungeon => Convert.ToInt32(_items[12]);
            public int Mimic => Convert.ToInt32(_items[13]);
            public int Raid => Convert.ToInt32(_items[14]);
            /// <summary>
            /// The invariant culture makes "0.5" parse as 0.5f even on devices whose locale uses a
            /// comma as the decimal separator.
            /// </summary>
            public float Select_Icon_Size => (float)Convert.ToDouble(_items[15], System.Globalization.CultureInfo.InvariantCulture);
            public float Info_Icon_Size => (float)Convert.ToDouble(_items[16], System.Globalization.CultureInfo.InvariantCulture);
            public float Upgrade_Icon_Size => (float)Convert.ToDouble(_items[17], System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
