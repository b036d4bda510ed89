/*
 * Parses newline-separated, comma-separated rows into Items keyed by the integer in column 0, with
 * the last row kept when keys repeat. The Item constructor only splits the row, and each property
 * converts its column from the stored string every time it is read.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Table.Sheet
{
    [System.Serializable]
    public class StageHp
    {
        protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();

        public StageHp(string body)
        {
            string[] rows = body.Split('\n');

            foreach(string row in rows){
                Item newItem = new Item (row);
                items[newItem.Key] = newItem;
            }
        }

        public Dictionary<int, Item> Items { get { return items; } }

        [System.Serializable]
        public class Item
        {
            protected string[] _items;
            public System.Object Tag;

            public Item(string row)
            {
                // Only the split happens here, so a row that is too short fails later, when a
                // missing column is read.
                _items = row.Split(',');

            }


            public int Key { get { return this.Idx;  } }
            
            #region field methods
            public int Idx
            { 
                get{ return System.Convert.ToInt32(_items[0]);  }
            }
            
            public string TotalHp
            { 
                // TotalHp comes back as decoded text, not a number, so callers must parse it
                // themselves. Base64 lets the value contain commas without splitting the row.
                get{ return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[1]));  }
            }
            
            public int NpcNum
            { 
                get{ return System.Convert.ToInt32(_items[2]);  }
            }
            #endregion field methods
        }
    }
}
