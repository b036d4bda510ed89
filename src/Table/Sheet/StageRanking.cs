/*
 * Turns newline-separated, comma-separated rows into Items keyed by the integer in column 0. A
 * duplicate Index overwrites the earlier row. Columns stay as strings and are converted on each
 * property read, so format errors appear at that read. The one exception is the key, which is
 * converted while loading.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Table.Sheet
{
    [System.Serializable]
    public class StageRanking
    {
        protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();

        public StageRanking(string body)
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
                _items = row.Split(',');

            }


            public int Key { get { return this.Index;  } }
            
            #region field methods
            public int Index
            { 
                get{ return System.Convert.ToInt32(_items[0]);  }
            }
            
            /// <summary>
            /// Rank_Min and Rank_Max are read independently. Nothing here checks that the minimum
            /// does not exceed the maximum, or that the ranges of different rows do not overlap.
            /// </summary>
            public int Rank_Min
            { 
                get{ return System.Convert.ToInt32(_items[1]);  }
            }
            
            public int Rank_Max
            { 
                get{ return System.Convert.ToInt32(_items[2]);  }
            }
            
            public string Rank_Icon
            { 
                // Decoded from Base64 on every read, so each call returns a new string. An invalid
                // Base64 value throws FormatException here, not at load.
                get{ return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[3]));  }
            }
            #endregion field methods
        }
    }
}
