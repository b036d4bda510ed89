/*
 * Parses newline-separated rows of comma-separated columns into Items keyed by the integer idx in
 * column 0, keeping the last row when keys repeat. Only the key is converted while loading. The
 * integer and Base64 text columns are converted from the stored strings on every property read.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Table.Sheet
{
    [System.Serializable]
    public class StillImage
    {
        protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();

        public StillImage(string body)
        {
            string[] rows = body.Split('\n');

            foreach(string row in rows){
                Item newItem = new Item (row);
                // Indexer assignment overwrites an earlier row with the same idx instead of
                // throwing.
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


            public int Key { get { return this.idx;  } }
            
            #region field methods
            public int idx
            { 
                get{ return System.Convert.ToInt32(_items[0]);  }
            }
            
            /// <summary>
            /// ImageID is a separate column from the key, so several rows can share one ImageID.
            /// </summary>
            public int ImageID
            { 
                get{ return System.Convert.ToInt32(_items[1]);  }
            }
            
            public string ResourceName
            { 
                // ResourceName and PrefabPath are Base64 text decoded on every read. An invalid
                // value throws FormatException at that read, not during loading.
                get{ return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[2]));  }
            }
            
            public string PrefabPath
            { 
                get{ return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[3]));  }
            }
            
            public int Sustain
            { 
                get{ return System.Convert.ToInt32(_items[4]);  }
            }
            
            public int Clickable
            { 
                // Clickable is returned as a raw integer, and nothing here maps it to a bool.
                get{ return System.Convert.ToInt32(_items[5]);  }
            }
            #endregion field methods
        }
    }
}
