/*
 * Parses newline-separated, comma-separated rows into Items keyed by the integer idx in column 0,
 * with a repeated idx keeping the last row. Every column is an integer converted with
 * Convert.ToInt32 on each read. Only the key is converted during loading.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Table.Sheet
{
    [System.Serializable]
    public class Tutorial_Scene
    {
        protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();

        public Tutorial_Scene(string body)
        {
            string[] rows = body.Split('\n');

            foreach(string row in rows){
                Item newItem = new Item (row);
                // Indexer assignment lets a later row with the same idx replace an earlier one.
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
            
            public int QuestID
            { 
                get{ return System.Convert.ToInt32(_items[1]);  }
            }
            
            /// <summary>
            /// Name is converted with Convert.ToInt32 like every other column here. No column in
            /// this table is Base64 text.
            /// </summary>
            public int Name
            { 
                get{ return System.Convert.ToInt32(_items[2]);  }
            }
            
            public int Dialogue
            { 
                get{ return System.Convert.ToInt32(_items[3]);  }
            }
            
            public int Pause
            { 
                // A row with fewer than five columns loads, but reading Pause throws
                // IndexOutOfRangeException.
                get{ return System.Convert.ToInt32(_items[4]);  }
            }
            #endregion field methods
        }
    }
}
