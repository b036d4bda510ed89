/*
 * Loads a table whose rows are separated by newlines and whose columns are separated by commas,
 * and builds one Item per row, keyed by the integer in column 0. Each Item keeps the raw column
 * strings and converts most columns only when their property is read. Columns 4 and 5 are
 * different: the constructor decodes them from Base64 and parses them as JSON once, so a bad list
 * column makes the whole load fail.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Table.Sheet
{
    [System.Serializable]
    public class StageBG
    {
        protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();

        public StageBG(string body)
        {
            // Every element becomes an Item, including the empty one that a trailing newline
            // leaves. An empty row has no column 4, so the Item constructor throws
            // IndexOutOfRangeException for it.
            string[] rows = body.Split('\n');

            foreach(string row in rows){
                Item newItem = new Item (row);
                // Assigning through the indexer instead of calling Add means a repeated MapID
                // replaces the earlier row without throwing, so the last row with a given key is
                // the one kept.
                items[newItem.Key] = newItem;
            }
        }

        /// <summary>
        /// Returns the live dictionary. The readonly modifier fixes only the reference, so callers
        /// can still add or remove entries.
        /// </summary>
        public Dictionary<int, Item> Items { get { return items; } }

        [System.Serializable]
        public class Item
        {
            protected string[] _items;
            /// <summary>
            /// Nothing in this class reads or writes this field.
            /// </summary>
            public System.Object Tag;

            protected readonly CKeyName m_KeyName;
            protected readonly CKeyTime m_KeyTime;

            public Item(string row)
            {
                _items = row.Split(',');

                // KeyName
                {
                       // FromBase64String rejects null characters, so they are stripped first. The
                       // decoded UTF-8 text must be an object with an obj array, for example
                       // {"obj":["a","b"]}, for JsonUtility to fill CKeyName.
                       var item = _items[4].Replace ("\0", string.Empty);
                       byte[] todecode_byte = System.Convert.FromBase64String(item);     
                       string data = System.Text.Encoding.UTF8.GetString(todecode_byte);
                       m_KeyName = JsonUtility.FromJson<CKeyName>(data);    
                }

                // KeyTime
                {
                       var item = _items[5].Replace ("\0", string.Empty);
                       byte[] todecode_byte = System.Convert.FromBase64String(item);     
                       string data = System.Text.Encoding.UTF8.GetString(todecode_byte);
                       m_KeyTime = JsonUtility.FromJson<CKeyTime>(data);    
                }
            }


            public int Key { get { return this.MapID;  } }
            
            #region field methods
            public int MapID
            { 
                // Parsed again on every read with the current culture. A non-numeric value throws
                // FormatException here, though Key already forces one read of it during loading.
                get{ return System.Convert.ToInt32(_items[0]);  }
            }
            
            public string MapPrefab
            { 
                // Columns 1 to 3 hold Base64 text, and Base64 output contains no commas, so the
                // text survives the row split. Each read decodes again and allocates a new string;
                // for example, SGVsbG8= gives Hello.
                get{ return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[1]));  }
            }
            
            public string MapEffect
            { 
                get{ return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[2]));  }
            }
            
            public string MapDirect
            { 
                get{ return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(_items[3]));  }
            }

            public List<string> KeyName
            { 
                // Returns the stored list itself, so changes a caller makes persist on this Item.
                get{ return m_KeyName.obj;  }
            }
            
            public List<int> KeyTime
            { 
                get{ return m_KeyTime.obj;  }
            }

            #endregion field methods

            public class CKeyName{
                public List<string> obj;
            }

            public class CKeyTime{
                public List<int> obj;
            }
        }
    }
}
