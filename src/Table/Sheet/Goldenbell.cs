/*
 * Loads an item table into a dictionary keyed by the item ID in column 0, a repeated ID keeping
 * the last row. Each row's constructor decodes the four list columns 3, 4, 6 and 7 once. Each is
 * stripped of NUL characters, Base64-decoded, read as UTF-8 JSON and loaded into a wrapper through
 * JsonUtility. The name, price and icon columns are decoded or parsed on every read instead. A
 * malformed list column therefore fails while the table loads, but a bad price or name fails only
 * when read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Core.BigInt;

namespace Table.Sheet
{
    [Serializable]
    public class Goldenbell
    {
        protected readonly Dictionary<Int32, Item> items = new Dictionary<Int32, Item>();

        public Goldenbell(String body)
        {
            var _body = body.Split('\n');

            foreach (var row in _body)
            {
                var item = new Item(row);
                items[item.Key] = item;
            }
        }

        public Dictionary<Int32, Item> Items => items;

        [Serializable]
        public class Item
        {
            protected String[] _items;
            public object Tag;

            public Item(String row)
            {
                _items = row.Split(',');

                // Column 5 lies between the list columns but is plain Base64 text read by Icon, so
                // it is skipped here.
                var json_3 = _items[3].Replace("\0", string.Empty);
                var byteArr_3 = System.Convert.FromBase64String(json_3);
                var str_3 = System.Text.Encoding.UTF8.GetString(byteArr_3);
                m_CandyID = JsonUtility.FromJson<CCandyID>(str_3);

                var json_4 = _items[4].Replace("\0", string.Empty);
                var byteArr_4 = System.Convert.FromBase64String(json_4);
                var str_4 = System.Text.Encoding.UTF8.GetString(byteArr_4);
                m_CandyCount = JsonUtility.FromJson<CCandyCount>(str_4);

                var json_6 = _items[6].Replace("\0", string.Empty);
                var byteArr_6 = System.Convert.FromBase64String(json_6);
                var str_6 = System.Text.Encoding.UTF8.GetString(byteArr_6);
                m_Arm_ID = JsonUtility.FromJson<CArm_ID>(str_6);

                var json_7 = _items[7].Replace("\0", string.Empty);
                var byteArr_7 = System.Convert.FromBase64String(json_7);
                var str_7 = System.Text.Encoding.UTF8.GetString(byteArr_7);
                m_Arm_Reward = JsonUtility.FromJson<CArm_Reward>(str_7);
                
            }

            /// <summary>
            /// The four wrappers are filled independently, so nothing here ties the length of
            /// CandyID to CandyCount or of Arm_ID to Arm_Reward.
            /// </summary>
            public class CCandyID
            {
                public List<Int32> obj;
            };
            protected readonly CCandyID m_CandyID;
            public class CCandyCount
            {
                public List<Int32> obj;
            };
            protected readonly CCandyCount m_CandyCount;
            public class CArm_ID
            {
                public List<Int32> obj;
            };
            protected readonly CArm_ID m_Arm_ID;
            public class CArm_Reward
            {
                public List<Int32> obj;
            };
            protected readonly CArm_Reward m_Arm_Reward;

            /// <summary>
            /// Parsed from column 0 on each call; the table constructor reads it once to choose the
            /// dictionary slot.
            /// </summary>
            public Int32 Key => ItemID;
            /// <summary>
			/// 아이템 ID
			/// </summary>
			public Int32 ItemID => Convert.ToInt32(_items[0]);
			/// <summary>
			/// 아이템 이름
			/// </summary>
			public String ItemName => Encoding.UTF8.GetString(Convert.FromBase64String(_items[1]));
			/// <summary>
			/// 아이템 가격
			/// </summary>
			public Int32 Price => Convert.ToInt32(_items[2]);
			/// <summary>
			/// 캔디ID
			/// </summary>
			public List<Int32> CandyID => m_CandyID.obj;
			/// <summary>
			/// 캔디 비용
			/// </summary>
			public List<Int32> CandyCount => m_CandyCount.obj;
			/// <summary>
			/// 아이콘 이미지
			/// </summary>
			public String Icon => Encoding.UTF8.GetString(Convert.FromBase64String(_items[5]));
			/// <summary>
			/// 보상 무기
			/// </summary>
			public List<Int32> Arm_ID => m_Arm_ID.obj;
			/// <summary>
			/// 최소-최대 확률
			/// </summary>
			public List<Int32> Arm_Reward => m_Arm_Reward.obj;

        }
    }
}
