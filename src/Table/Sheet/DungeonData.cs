/*
 * Loads a comma-separated table, one row per line, into a dictionary of rows keyed by the integer
 * in column 0. Each row keeps its raw split fields. The constructor decodes ten list columns
 * eagerly, each from Base64 to UTF-8 JSON and then through JsonUtility into a small wrapper
 * holding an integer list. Every other property re-parses its field on each read. Text columns are
 * Base64-encoded UTF-8 decoded on every access, and floating-point columns are parsed with the
 * invariant culture, so "1.5" reads as 1.5 whatever the device locale.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Table.Sheet
{
    [Serializable]
    public class DungeonData
    {
        /// <summary>
        /// Row store keyed by Item.Key; readonly fixes only the reference, so the dictionary
        /// contents stay mutable through Items.
        /// </summary>
        protected readonly Dictionary<Int32, Item> items = new Dictionary<Int32, Item>();

        /// <summary>
        /// Every line, including an empty one left by a trailing line feed, is parsed as a data
        /// row. An empty line splits into a single field, so Item's constructor throws
        /// IndexOutOfRangeException when it reaches column 15.
        /// </summary>
        public DungeonData(String body)
        {
            var _body = body.Split('\n');

            foreach (var row in _body)
            {
                var item = new Item(row);
                // Indexer assignment instead of Add means a repeated ID does not throw: the later
                // row replaces the earlier one, e.g. two rows with ID 5 leave only the second in
                // items[5]. Reading Key parses column 0, so a non-numeric ID throws
                // FormatException during load.
                items[item.Key] = item;
            }
        }

        /// <summary>
        /// Returns the live dictionary rather than a copy, so changes made by callers affect every
        /// later lookup.
        /// </summary>
        public Dictionary<Int32, Item> Items => items;

        /// <summary>
        /// One table row. A bad field in a plain column surfaces only when its property is read,
        /// while a bad JSON column already fails in the constructor.
        /// </summary>
        [Serializable]
        public class Item
        {
            /// <summary>
            /// Fields in column order. Text and JSON columns are Base64, whose alphabet has no
            /// comma, so they cannot break this plain split.
            /// </summary>
            protected String[] _items;
            /// <summary>
            /// Untyped slot for callers; nothing in this class reads or sets it, so it starts as
            /// null.
            /// </summary>
            public object Tag;

            public Item(String row)
            {
                _items = row.Split(',');

                // Each JSON column goes through the same steps. NUL characters are stripped
                // because Convert.FromBase64String rejects them. The cell is then decoded from
                // Base64 to bytes, read as UTF-8, and handed to JsonUtility to fill the wrapper. A
                // cell holding the Base64 form of {"obj":[1,2]} makes Openday return the list
                // [1,2].
                var json_0 = _items[15].Replace("\0", string.Empty);
                var byteArr_0 = System.Convert.FromBase64String(json_0);
                var str_0 = System.Text.Encoding.UTF8.GetString(byteArr_0);
                m_Openday = JsonUtility.FromJson<COpenday>(str_0);

                var json_1 = _items[16].Replace("\0", string.Empty);
                var byteArr_1 = System.Convert.FromBase64String(json_1);
                var str_1 = System.Text.Encoding.UTF8.GetString(byteArr_1);
                m_Normal_RewardBoxID = JsonUtility.FromJson<CNormal_RewardBoxID>(str_1);

                var json_2 = _items[17].Replace("\0", string.Empty);
                var byteArr_2 = System.Convert.FromBase64String(json_2);
                var str_2 = System.Text.Encoding.UTF8.GetString(byteArr_2);
                m_Normal_RewardRatio = JsonUtility.FromJson<CNormal_RewardRatio>(str_2);

                var json_3 = _items[18].Replace("\0", string.Empty);
                var byteArr_3 = System.Convert.FromBase64String(json_3);
                var str_3 = System.Text.Encoding.UTF8.GetString(byteArr_3);
                m_Normal_RewardRatio_Inc = JsonUtility.FromJson<CNormal_RewardRatio_Inc>(str_3);

                var json_4 = _items[19].Replace("\0", string.Empty);
                var byteArr_4 = System.Convert.FromBase64String(json_4);
                var str_4 = System.Text.Encoding.UTF8.GetString(byteArr_4);
                m_Final_RewardBoxID = JsonUtility.FromJson<CFinal_RewardBoxID>(str_4);

                var json_5 = _items[20].Replace("\0", string.Empty);
                var byteArr_5 = System.Convert.FromBase64String(json_5);
                var str_5 = System.Text.Encoding.UTF8.GetString(byteArr_5);
                m_Final_RewardRatio = JsonUtility.FromJson<CFinal_RewardRatio>(str_5);

                var json_6 = _items[21].Replace("\0", string.Empty);
                var byteArr_6 = System.Convert.FromBase64String(json_6);
                var str_6 = System.Text.Encoding.UTF8.GetString(byteArr_6);
                m_Final_RewardRatio_Inc = JsonUtility.FromJson<CFinal_RewardRatio_Inc>(str_6);

                // Column 22 is skipped because it holds the plain integer read by RewardArm_Class;
                // the JSON columns resume at 23.
                var json_8 = _items[23].Replace("\0", string.Empty);
                var byteArr_8 = System.Convert.FromBase64String(json_8);
                var str_8 = System.Text.Encoding.UTF8.GetString(byteArr_8);
                m_RewardArm_Ratio = JsonUtility.FromJson<CRewardArm_Ratio>(str_8);

                var json_9 = _items[24].Replace("\0", string.Empty);
                var byteArr_9 = System.Convert.FromBase64String(json_9);
                var str_9 = System.Text.Encoding.UTF8.GetString(byteArr_9);
                m_RewardArm_Ratio_Inc = JsonUtility.FromJson<CRewardArm_Ratio_Inc>(str_9);

                // Columns 25 and 26 are plain numbers read later, so the next JSON column is 27.
                // This is the highest index the constructor touches, so a row with fewer than 28
                // fields throws here, while RewardBoxInfo needs a 29th field.
                var json_12 = _items[27].Replace("\0", string.Empty);
                var byteArr_12 = System.Convert.FromBase64String(json_12);
                var str_12 = System.Text.Encoding.UTF8.GetString(byteArr_12);
                m_RewardArm_Info = JsonUtility.FromJson<CRewardArm_Info>(str_12);
                
            }

            /// <summary>
            /// JsonUtility cannot read a bare JSON array at the top level, so each list column is
            /// an object whose single obj field holds the array. Every wrapper below has this same
            /// shape.
            /// </summary>
            public class COpenday
            {
                public List<Int32> obj;
            };
            /// <summary>
            /// Set once in the constructor. The matching public property hands out this wrapper's
            /// obj list itself, so edits to the returned list persist in the row.
            /// </summary>
            protected readonly COpenday m_Openday;
            public class CNormal_RewardBoxID
            {
                public List<Int32> obj;
            };
            protected readonly CNormal_RewardBoxID m_Normal_RewardBoxID;
            public class CNormal_RewardRatio
            {
                public List<Int32> obj;
            };
            protected readonly CNormal_RewardRatio m_Normal_RewardRatio;
            public class CNormal_RewardRatio_Inc
            {
                public List<Int32> obj;
            };
            protected readonly CNormal_RewardRatio_Inc m_Normal_RewardRatio_Inc;
            public class CFinal_RewardBoxID
            {
                public List<Int32> obj;
            };
            protected readonly CFinal_RewardBoxID m_Final_RewardBoxID;
            public class CFinal_RewardRatio
            {
                public List<Int32> obj;
            };
            protected readonly CFinal_RewardRatio m_Final_RewardRatio;
            public class CFinal_RewardRatio_Inc
            {
                public List<Int32> obj;
            };
            protected readonly CFinal_RewardRatio_Inc m_Final_RewardRatio_Inc;
            public class CRewardArm_Ratio
            {
                public List<Int32> obj;
            };
            protected readonly CRewardArm_Ratio m_RewardArm_Ratio;
            public class CRewardArm_Ratio_Inc
            {
                public List<Int32> obj;
            };
            protected readonly CRewardArm_Ratio_Inc m_RewardArm_Ratio_Inc;
            public class CRewardArm_Info
            {
                public List<Int32> obj;
            };
            protected readonly CRewardArm_Info m_RewardArm_Info;

            /// <summary>
            /// Recomputed from column 0 on each call; the table constructor reads it once to choose
            /// the dictionary slot.
            /// </summary>
            public Int32 Key => ID;
            /// <summary>
			/// ID
			/// </summary>
			public Int32 ID => Convert.ToInt32(_items[0]);
			/// <summary>
			/// 던전 ID
			/// </summary>
			public Int32 DungeonID => Convert.ToInt32(_items[1]);
			/// <summary>
			/// 정렬
			/// </summary>
			public Int32 Sorting => Convert.ToInt32(_items[2]);
			/// <summary>
			/// 던전 이름(주제)
			/// </summary>
			public String DungeonName => Encoding.UTF8.GetString(Convert.FromBase64String(_items[3]));
			/// <summary>
			/// 리워드 박스 줄글
			/// </summary>
			public String DungeonRewardText => Encoding.UTF8.GetString(Convert.FromBase64String(_items[4]));
			/// <summary>
			/// 던전 tip
			/// </summary>
			public String DungeonTip => Encoding.UTF8.GetString(Convert.FromBase64String(_items[5]));
			/// <summary>
			/// 썸네일
			/// </summary>
			public String DungeonThumbnail => Encoding.UTF8.GetString(Convert.FromBase64String(_items[6]));
			/// <summary>
			/// 최대 층
			/// </summary>
			public Int32 MaxDungeonLevel => Convert.ToInt32(_items[7]);
			/// <summary>
			/// 던전레벨셋 ID
			/// </summary>
			public Int32 DungeonLevelSetID => Convert.ToInt32(_items[8]);
			/// <summary>
			/// 적 체력 계수
			/// </summary>
			public Single MonsterHPRatio => (Single)Convert.ToDouble(_items[9], System.Globalization.CultureInfo.InvariantCulture);
			/// <summary>
			/// 시작 레벨
			/// </summary>
			public Single MonsterLevel => (Single)Convert.ToDouble(_items[10], System.Globalization.CultureInfo.InvariantCulture);
			/// <summary>
			/// 레벨 증감치
			/// </summary>
			public Single MonsterLevel_Inc => (Single)Convert.ToDouble(_items[11], System.Globalization.CultureInfo.InvariantCulture);
			/// <summary>
			/// HIT 증가시작 레벨
			/// </summary>
			public Int32 HIT_inc_start_Lv => Convert.ToInt32(_items[12]);
			/// <summary>
			/// HIT증감수치
			/// </summary>
			public Single HIT_inc => (Single)Convert.ToDouble(_items[13], System.Globalization.CultureInfo.InvariantCulture);
			/// <summary>
			/// DOD증감수치
			/// </summary>
			public Single DOD_inc => (Single)Convert.ToDouble(_items[14], System.Globalization.CultureInfo.InvariantCulture);
			/// <summary>
			/// 던전오픈일
			/// </summary>
			public List<Int32> Openday => m_Openday.obj;
			/// <summary>
			/// 일반리워드박스ID
			/// </summary>
			public List<Int32> Normal_RewardBoxID => m_Normal_RewardBoxID.obj;
			/// <summary>
			/// 일별 일반리워드박스 확률
			/// </summary>
			public List<Int32> Normal_RewardRatio => m_Normal_RewardRatio.obj;
			/// <summary>
			/// 확률증감
			/// </summary>
			public List<Int32> Normal_RewardRatio_Inc => m_Normal_RewardRatio_Inc.obj;
			/// <summary>
			/// 특별리워드박스ID
			/// </summary>
			public List<Int32> Final_RewardBoxID => m_Final_RewardBoxID.obj;
			/// <summary>
			/// 일별 일반리워드박스 확률
			/// </summary>
			public List<Int32> Final_RewardRatio => m_Final_RewardRatio.obj;
			/// <summary>
			/// 확률증감
			/// </summary>
			public List<Int32> Final_RewardRatio_Inc => m_Final_RewardRatio_Inc.obj;
			/// <summary>
			/// 무기 등급
			/// </summary>
			public Int32 RewardArm_Class => Convert.ToInt32(_items[22]);
			/// <summary>
			/// 무기 확률
			/// </summary>
			public List<Int32> RewardArm_Ratio => m_RewardArm_Ratio.obj;
			/// <summary>
			/// 확률증감
			/// </summary>
			public List<Int32> RewardArm_Ratio_Inc => m_RewardArm_Ratio_Inc.obj;
			/// <summary>
			/// 무기 개수
			/// </summary>
			public Single RewardArm_Count => (Single)Convert.ToDouble(_items[25], System.Globalization.CultureInfo.InvariantCulture);
			/// <summary>
			/// 무기 증가치
			/// </summary>
			public Single RewardArm_Count_Inc => (Single)Convert.ToDouble(_items[26], System.Globalization.CultureInfo.InvariantCulture);
			/// <summary>
			/// 무기 정보
			/// </summary>
			public List<Int32> RewardArm_Info => m_RewardArm_Info.obj;
			/// <summary>
			/// 보상 보물상자
			/// </summary>
			public Int32 RewardBoxInfo => Convert.ToInt32(_items[28]);

        }
    }
}
