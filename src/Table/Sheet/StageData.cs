/*
 * Parses a table of newline-separated rows and comma-separated columns into Items keyed by the
 * integer in column 0. A later row with the same key overwrites the earlier one. The Item
 * constructor only splits the row, so column 0 is the only column converted during loading. Every
 * other column is converted from its string each time its property is read, so a malformed or
 * missing column throws only at that read.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Table.Sheet
{
    [System.Serializable]
    public class StageData
    {
        protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();

        public StageData(string body)
        {
            // A trailing newline yields an empty row. Converting that row's key from an empty
            // string throws FormatException, so the body must not end with a newline or contain
            // blank lines.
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


            /// <summary>
            /// The outer constructor reads Key, which is what validates column 0 at load time.
            /// </summary>
            public int Key { get { return this.Stage;  } }
            
            #region field methods
            public int Stage
            { 
                get{ return System.Convert.ToInt32(_items[0]);  }
            }
            
            public int LevelID
            { 
                get{ return System.Convert.ToInt32(_items[1]);  }
            }
            
            public int LevelPlus
            { 
                get{ return System.Convert.ToInt32(_items[2]);  }
            }
            
            public int Target
            { 
                get{ return System.Convert.ToInt32(_items[3]);  }
            }
            
            public int MapID
            { 
                get{ return System.Convert.ToInt32(_items[4]);  }
            }
            
            public float dec_CRIT
            { 
                // Parses with the invariant culture, so "0.25" gives 0.25 whatever the device
                // locale is. The double is then narrowed to float, which keeps about seven
                // significant digits.
                get{ return (float)System.Convert.ToDouble(_items[5], System.Globalization.CultureInfo.InvariantCulture);  }
            }
            
            public float dec_CPOW
            { 
                get{ return (float)System.Convert.ToDouble(_items[6], System.Globalization.CultureInfo.InvariantCulture);  }
            }
            
            public float dec_ATTDELAY
            { 
                get{ return (float)System.Convert.ToDouble(_items[7], System.Globalization.CultureInfo.InvariantCulture);  }
            }
            
            public float dec_MOVSPD
            { 
                get{ return (float)System.Convert.ToDouble(_items[8], System.Globalization.CultureInfo.InvariantCulture);  }
            }
            
            public float GRASSRatePenalty
            { 
                get{ return (float)System.Convert.ToDouble(_items[9], System.Globalization.CultureInfo.InvariantCulture);  }
            }
            
            public int GRASSPenalty
            { 
                // Integer columns use Convert.ToInt32 with no culture argument. A value above
                // 2147483647 throws OverflowException when read.
                get{ return System.Convert.ToInt32(_items[10]);  }
            }
            
            public int REPEAT
            { 
                get{ return System.Convert.ToInt32(_items[11]);  }
            }
            #endregion field methods
        }
    }
}
