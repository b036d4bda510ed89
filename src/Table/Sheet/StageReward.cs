/*
 * Builds Items keyed by the integer in column 0 from newline-separated rows of comma-separated
 * columns, with a repeated ID replacing the earlier row. The key is the only column converted
 * while loading. Stage, BoxID and the other integer columns are each parsed from their stored
 * string whenever read.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Table.Sheet
{
    [System.Serializable]
    public class StageReward
    {
        protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();

        public StageReward(string body)
        {
            // An empty row, such as one left by a trailing newline, fails the key conversion with
            // FormatException and stops the load.
            string[] rows = body.Split('\n');

            foreach(string row in rows){
                Item newItem = new Item (row);
                // Indexer assignment lets a later row with the same ID silently replace the
                // earlier one.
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


            public int Key { get { return this.ID;  } }
            
            #region field methods
            public int ID
            { 
                get{ return System.Convert.ToInt32(_items[0]);  }
            }
            
            /// <summary>
            /// Stage is an ordinary column, not the key, so several rows may share one stage value.
            /// Finding rows by stage means scanning Items.Values.
            /// </summary>
            public int Stage
            { 
                get{ return System.Convert.ToInt32(_items[1]);  }
            }
            
            public int BoxID
            { 
                get{ return System.Convert.ToInt32(_items[2]);  }
            }
            
            public int Reborn
            { 
                get{ return System.Convert.ToInt32(_items[3]);  }
            }
            
            public int ImageID
            { 
                get{ return System.Convert.ToInt32(_items[4]);  }
            }
            
            public int DialogueID
            { 
                get{ return System.Convert.ToInt32(_items[5]);  }
            }
            #endregion field methods
        }
    }
}
