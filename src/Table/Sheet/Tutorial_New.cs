/*
 * Loads newline-separated, comma-separated rows into Items keyed by the integer ID in column 0,
 * with a later duplicate ID replacing the earlier row. The Item constructor only splits the row.
 * Every other column is converted on each property read: integers through Convert.ToInt32, and the
 * text columns 6 and 9 to 12 by Base64 decoding into UTF-8. Only the key column is validated when
 * the table is built.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Table.Sheet
{
    [System.Serializable]
    public class Tutorial_New
    {
        protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();

        public Tutorial_New(string body)
        {
            // An empty row from a trailing newline fails the key conversion with FormatException
            // and stops the load.
            string[] rows = body.Split('\n');

            foreach(string row in rows){
                Item newItem = new Item (row);
                // Indexer assignment keeps the last row for a repeated ID.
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
            
            public int Iconview
            { 
                get{ return System.Convert.ToInt32(_items[1]);  }
            }
            
            /// <summary>
            /// The four Need_ columns are returned as plain integers, and nothing in this class
            /// evaluates them.
            /// </summary>
            public int Need_Stage
            { 
                get{ return System.Convert.ToInt32(_items[2]);  }
            }
            
            public int Need_Rebone
            { 
                get{ return System.Convert.ToInt32(_items[3]);  }
            }
            
            public int Need_Quest
            { 
                get{ return System.Convert.ToInt32(_items[4]);  }
            }
            
            public int Need_Etc
            { 
                get{ return System.Convert.ToInt32(_items[5]);  }
            }
            
            /// <summary>
            /// Type is Base64-encoded text decoded on each read, so SGVsbG8= reads as Hello. The
            /// Type_Target column beside it is an integer.
            /// </summary>
            public string Type
            { 
                get{ return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[6]));  }
            }
            
            public int Type_Target
            { 
                get{ return System.Convert.ToInt32(_items[7]);  }
            }
            
            public int Count
            { 
                get{ return System.Convert.ToInt32(_items[8]);  }
            }
            
            public string Name
            { 
                // Columns 9 to 12 are Base64 text, so display strings may contain commas without
                // shifting later columns such as Reward_ArmBox at index 13.
                get{ return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[9]));  }
            }
            
            public string Minititle_dec
            { 
                get{ return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[10]));  }
            }
            
            public string Clearinfo_dec
            { 
                get{ return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[11]));  }
            }
            
            public string Info_dec
            { 
                get{ return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[12]));  }
            }
            
            public int Reward_ArmBox
            { 
                get{ return System.Convert.ToInt32(_items[13]);  }
            }
            
            public int Duty
            { 
                // Duty is the last column read. A row with fewer than 15 columns loads, but
                // reading this property throws IndexOutOfRangeException.
                get{ return System.Convert.ToInt32(_items[14]);  }
            }
            #endregion field methods
        }
    }
}
