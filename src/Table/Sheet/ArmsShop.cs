/*
 * Indexes shop rows by the Index column from newline-separated, comma-split text. Items keep only
 * the split strings and convert on each property read: integers through Convert.ToInt32, and the
 * three text columns through Base64 and UTF-8. A malformed column therefore throws only when its
 * property is accessed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Table.Sheet
{
    [System.SerializableAttribute]
    public class ArmsShop
    {
        protected readonly Dictionary<int,Item> items = new Dictionary<int, Item>();
        public ArmsShop(string body)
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
            /// Nothing is parsed here, so construction succeeds for any row. The first column must
            /// still be numeric, because Key reads it when the table inserts the row.
            /// </summary>
            public Item(string row) => _items = row.Split(',');
            public int Key => Index;
            public int Index => Convert.ToInt32(_items[0]);
            public string Name => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[1]));
            public string Desc => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[2]));
            public string Desc_Icon => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_items[3]));
            public int ShopType => Convert.ToInt32(_items[4]);
            public int Sort => Convert.ToInt32(_items[5]);
            public int Type => Convert.ToInt32(_items[6]);
            public int TypeOption => Convert.ToInt32(_items[7]);
            public int BoxID => Convert.ToInt32(_items[8]);
            public int SellType => Convert.ToInt32(_items[9]);
            /// <summary>
            /// Price, Price_Inc, Max_Price and Price_Delay are returned exactly as stored; this
            /// class computes no price progression from them.
            /// </summary>
            public int Price => Convert.ToInt32(_items[10]);
            public int Price_Inc => Convert.ToInt32(_items[11]);
            public int Max_Price => Convert.ToInt32(_items[12]);
            public int Price_Delay => Convert.ToInt32(_items[13]);
            public int Char_Condition => Convert.ToInt32(_items[14]);
        }
    }
}
