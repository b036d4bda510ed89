/*
 * Parses newline-separated, comma-separated rows into Items keyed by the integer in column 0, with
 * a repeated Index keeping the last row. The Item constructor only splits the row. Each property
 * converts its column from the stored string when read, so only the key column is validated during
 * loading, and a short or malformed row fails later, at the property that touches it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Table.Sheet
{
    [System.Serializable]
    public class SuddenEvent
    {
        protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();

        public SuddenEvent(string body)
        {
            // A trailing newline leaves an empty row. Its key conversion throws FormatException
            // and aborts construction.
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
            /// Sale_Enable is a raw integer column and is not converted to a bool.
            /// </summary>
            public int Sale_Enable
            { 
                get{ return System.Convert.ToInt32(_items[1]);  }
            }
            
            public int Sale_Type
            { 
                get{ return System.Convert.ToInt32(_items[2]);  }
            }
            
            public int Sale_Category
            { 
                get{ return System.Convert.ToInt32(_items[3]);  }
            }
            
            /// <summary>
            /// StartDay and EndDay are returned as decoded text. Nothing here parses them as dates
            /// or compares them, so their format is whatever the data holds.
            /// </summary>
            public string StartDay
            { 
                get{ return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[4]));  }
            }
            
            public string EndDay
            { 
                get{ return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[5]));  }
            }
            
            public int Shop_Index
            { 
                get{ return System.Convert.ToInt32(_items[6]);  }
            }
            
            public int Item_Grade
            { 
                get{ return System.Convert.ToInt32(_items[7]);  }
            }
            
            public int Trans_Grade
            { 
                get{ return System.Convert.ToInt32(_items[8]);  }
            }
            
            public int Price_Type
            { 
                get{ return System.Convert.ToInt32(_items[9]);  }
            }
            
            public int Org_Price
            { 
                // Org_Price, Sale_Ratio and Sale_Price are three independent columns. Sale_Price
                // is not computed from the other two, and nothing here checks that they agree.
                get{ return System.Convert.ToInt32(_items[10]);  }
            }
            
            public int Sale_Ratio
            { 
                get{ return System.Convert.ToInt32(_items[11]);  }
            }
            
            public int Sale_Price
            { 
                // Column 12 is the last one read. A row with fewer than 13 columns loads, but
                // reading this property throws IndexOutOfRangeException.
                get{ return System.Convert.ToInt32(_items[12]);  }
            }
            #endregion field methods
        }
    }
}
