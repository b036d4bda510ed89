/*
 * Loads newline-separated, comma-separated rows into Items keyed by the integer in column 0, with
 * a repeated key keeping the last row. The constructor decodes columns 4 and 5 from Base64 and
 * parses each as a JSON integer list, so one malformed list column aborts the whole load. The
 * other columns are converted from their strings each time they are read.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Table.Sheet
{
    [System.Serializable]
    public class StageReward2
    {
        protected readonly Dictionary<int, Item> items = new Dictionary<int, Item>();

        public StageReward2(string body)
        {
            string[] rows = body.Split('\n');

            foreach(string row in rows){
                Item newItem = new Item (row);
                // A later row with the same ID overwrites the earlier one instead of throwing.
                items[newItem.Key] = newItem;
            }
        }

        public Dictionary<int, Item> Items { get { return items; } }

        [System.Serializable]
        public class Item
        {
            protected string[] _items;
            public System.Object Tag;

            protected readonly CRewardBoxID m_RewardBoxID;
            protected readonly CRewardRatio m_RewardRatio;

            public Item(string row)
            {
                _items = row.Split(',');

                // RewardBoxID
                {
                       // Null characters are stripped because FromBase64String would reject them.
                       // The decoded text must look like {"obj":[101,102]} so that JsonUtility can
                       // fill the obj field.
                       var item = _items[4].Replace ("\0", string.Empty);
                       byte[] todecode_byte = System.Convert.FromBase64String(item);     
                       string data = System.Text.Encoding.UTF8.GetString(todecode_byte);
                       m_RewardBoxID = JsonUtility.FromJson<CRewardBoxID>(data);    
                }

                // RewardRatio
                {
                       var item = _items[5].Replace ("\0", string.Empty);
                       byte[] todecode_byte = System.Convert.FromBase64String(item);     
                       string data = System.Text.Encoding.UTF8.GetString(todecode_byte);
                       m_RewardRatio = JsonUtility.FromJson<CRewardRatio>(data);    
                }
            }


            public int Key { get { return this.ID;  } }
            
            #region field methods
            public int ID
            { 
                get{ return System.Convert.ToInt32(_items[0]);  }
            }
            
            /// <summary>
            /// StageMin, StageMax and Every_n_Stage are read separately, and no range or ordering
            /// check is applied.
            /// </summary>
            public int StageMin
            { 
                get{ return System.Convert.ToInt32(_items[1]);  }
            }
            
            public int StageMax
            { 
                get{ return System.Convert.ToInt32(_items[2]);  }
            }
            
            public int Every_n_Stage
            { 
                get{ return System.Convert.ToInt32(_items[3]);  }
            }

            /// <summary>
            /// Returns the stored list itself, so a caller's changes persist on this Item.
            /// </summary>
            public List<int> RewardBoxID
            { 
                get{ return m_RewardBoxID.obj;  }
            }
            
            /// <summary>
            /// Nothing here checks that RewardRatio has the same count as RewardBoxID.
            /// </summary>
            public List<int> RewardRatio
            { 
                get{ return m_RewardRatio.obj;  }
            }
            
            public int DayRebornLimit
            { 
                // Column 6 comes after the two JSON columns, so the column order in the data must
                // match these indexes exactly.
                get{ return System.Convert.ToInt32(_items[6]);  }
            }

            #endregion field methods

            public class CRewardBoxID{
                public List<int> obj;
            }

            public class CRewardRatio{
                public List<int> obj;
            }
        }
    }
}
