/*
 * Builds a lookup of Items keyed by the integer in column 0 from a newline-separated,
 * comma-separated table, with a later duplicate key replacing the earlier row. Each Item's
 * constructor decodes column 8 from Base64 and parses it once as a JSON float list. All other
 * columns are converted from their strings on each read, including the Base64 text columns 3 to 5.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Table.Sheet
{
    [System.Serializable]
    public class Standby
    {
        protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();

        public Standby(string body)
        {
            // If the body ends with a newline, the empty last row has no column 8, and the Item
            // constructor throws IndexOutOfRangeException.
            string[] rows = body.Split('\n');

            foreach(string row in rows){
                Item newItem = new Item (row);
                // Indexer assignment means a repeated Index keeps only the last row.
                items[newItem.Key] = newItem;
            }
        }

        public Dictionary<int, Item> Items { get { return items; } }

        [System.Serializable]
        public class Item
        {
            protected string[] _items;
            public System.Object Tag;

            protected readonly CParameter m_Parameter;

            public Item(string row)
            {
                _items = row.Split(',');

                // Parameter
                {
                       // Column 8 is the only eagerly parsed column. Null characters are stripped,
                       // and the UTF-8 text must then look like {"obj":[0.5,1.0]} for JsonUtility
                       // to fill CParameter.obj.
                       var item = _items[8].Replace ("\0", string.Empty);
                       byte[] todecode_byte = System.Convert.FromBase64String(item);     
                       string data = System.Text.Encoding.UTF8.GetString(todecode_byte);
                       m_Parameter = JsonUtility.FromJson<CParameter>(data);    
                }
            }


            public int Key { get { return this.Index;  } }
            
            #region field methods
            public int Index
            { 
                get{ return System.Convert.ToInt32(_items[0]);  }
            }
            
            public int charIdx
            { 
                get{ return System.Convert.ToInt32(_items[1]);  }
            }
            
            public int OpenGrade
            { 
                get{ return System.Convert.ToInt32(_items[2]);  }
            }
            
            public string Name
            { 
                // Base64 keeps commas in names and descriptions from breaking the row split. Each
                // read decodes again and allocates a new string.
                get{ return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[3]));  }
            }
            
            public string Description
            { 
                get{ return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[4]));  }
            }
            
            public string SkillIcon
            { 
                get{ return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[5]));  }
            }
            
            public int Type
            { 
                get{ return System.Convert.ToInt32(_items[6]);  }
            }
            
            public int SkillID
            { 
                get{ return System.Convert.ToInt32(_items[7]);  }
            }

            public List<float> Parameter
            { 
                // The same list instance is returned on every call, so a caller's edits change
                // this Item's data.
                get{ return m_Parameter.obj;  }
            }
            
            public int MaxLevel
            { 
                // Columns 9 to 12 follow the JSON column. Their indexes hold because Base64
                // contains no commas, so column 8 always occupies exactly one slot.
                get{ return System.Convert.ToInt32(_items[9]);  }
            }
            
            public int Price_Group
            { 
                get{ return System.Convert.ToInt32(_items[10]);  }
            }
            
            public int StartPrice
            { 
                get{ return System.Convert.ToInt32(_items[11]);  }
            }
            
            public int StartGrade
            { 
                get{ return System.Convert.ToInt32(_items[12]);  }
            }

            #endregion field methods

            public class CParameter{
                public List<float> obj;
            }
        }
    }
}
