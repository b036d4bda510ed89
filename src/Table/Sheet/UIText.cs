/*
 * Parses newline-separated rows into Items keyed by the Base64-decoded text of column 0, so this
 * table has a string key. Both columns are decoded from Base64 on each read. The dictionary uses
 * the default string comparer, so lookups are exact and case-sensitive.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Table.Sheet
{
    [System.Serializable]
    public class UIText
    {
        protected readonly Dictionary<string, Item> items = new Dictionary<string, Item>();

        public UIText(string body)
        {
            string[] rows = body.Split('\n');

            foreach(string row in rows){
                Item newItem = new Item (row);
                // An empty row, such as one after a trailing newline, decodes to the key "" and
                // loads, but reading its Text throws IndexOutOfRangeException. A repeated key
                // keeps the last row.
                items[newItem.Key] = newItem;
            }
        }

        public Dictionary<string, Item> Items { get { return items; } }

        [System.Serializable]
        public class Item
        {
            protected string[] _items;
            public System.Object Tag;

            public Item(string row)
            {
                _items = row.Split(',');

            }


            public string Key { get { return this.Idx;  } }
            
            #region field methods
            public string Idx
            { 
                // Decoded during loading because Key reads it, so a bad Base64 key fails the whole
                // load.
                get{ return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[0]));  }
            }
            
            public string Text
            { 
                get{ return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[1]));  }
            }
            #endregion field methods
        }
    }
}
