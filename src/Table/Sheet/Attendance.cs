/*
 * Reads attendance rows keyed by ID from newline-separated, comma-split text. Every column is an
 * integer, converted by Convert.ToInt32 on each property read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Table.Sheet
{
    [System.SerializableAttribute]
    public class Attendance
    {
        protected readonly Dictionary<int,Item> items = new Dictionary<int, Item>();
        public Attendance(string body)
        {
            var rows = body.Split('\n');
            foreach(var row in rows)
            {
                var item = new Item(row);
                // EventID is not the key, so several rows of one event can coexist; only a
                // repeated ID overwrites an earlier row.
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
            /// The constructor only splits the row. Each column is parsed when read, so a
            /// non-numeric field throws at that point rather than here.
            /// </summary>
            public Item(string row) => _items = row.Split(',');
            public int Key => ID;
            public int ID => Convert.ToInt32(_items[0]);
            public int EventID => Convert.ToInt32(_items[1]);
            public int Type => Convert.ToInt32(_items[2]);
            public int Step => Convert.ToInt32(_items[3]);
            public int HighReward => Convert.ToInt32(_items[4]);
            public int Armbox => Convert.ToInt32(_items[5]);
        }
    }
}
