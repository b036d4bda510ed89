using System;
using System.Collections.Generic;
using UnityEngine;
using Core.BigInt;

namespace Table.Sheet
{
    /// <summary>
    /// Table keyed by ID, where duplicate IDs overwrite. Because the constructor parses columns
    /// 14–17 eagerly, a short or empty row throws during loading.
    /// </summary>
    [Serializable]
    public class DungeonLevelInfo
    {
        protected readonly Dictionary<Int32, Item> items = new Dictionary<Int32, Item>();

        public DungeonLevelInfo(String body)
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
                // Needs at least 20 cells (indexes 0–19). Columns 14–17 are read here, and 18–19
                // only when accessed.
                _items = row.Split(',');

                // NUL characters are stripped because Base64 decoding rejects them. The JSON must
                // be an object such as {"obj":[...]}, because JsonUtility cannot read a top-level
                // array.
                var json_14 = _items[14].Replace("\0", string.Empty);
                var byteArr_14 = System.Convert.FromBase64String(json_14);
                var str_14 = System.Text.Encoding.UTF8.GetString(byteArr_14);
                m_AutoLevelData = JsonUtility.FromJson<CAutoLevelData>(str_14);

                // The three recommended stats are parsed once here in base 10 and kept as
                // BigInteger. Unlike the Int32 columns, they are not capped at 2,147,483,647.
                m_Recommend_HP = new BigInteger(_items[15], 10);
                m_Recommend_ATK = new BigInteger(_items[16], 10);
                m_Recommend_DEF = new BigInteger(_items[17], 10);
                
            }

            public class CAutoLevelData
            {
                public List<Int32> obj;
            };
            protected readonly CAutoLevelData m_AutoLevelData;
            protected readonly BigInteger m_Recommend_HP;
            protected readonly BigInteger m_Recommend_ATK;
            protected readonly BigInteger m_Recommend_DEF;

            /// <summary>
            /// Columns 5, 6, 8, 9 and 13 are decimals read with InvariantCulture and narrowed to
            /// Single. The rest of 0–13, plus 18–19, are Int32 values re-parsed on each read.
            /// </summary>
            public Int32 Key => ID;
            /// <summary>
			/// ID
			/// </summary>
			public Int32 ID => Convert.ToInt32(_items[0]);
			/// <summary>
			/// 던전레벨셋 ID
			/// </summary>
			public Int32 DungeonLevelSetID => Convert.ToInt32(_items[1]);
			/// <summary>
			/// 단계 던전 레벨
			/// </summary>
			public Int32 DungeonLevel => Convert.ToInt32(_items[2]);
			/// <summary>
			/// 층별 데이터
			/// </summary>
			public Int32 LevelData => Convert.ToInt32(_items[3]);
			/// <summary>
			/// 맵 ID
			/// </summary>
			public Int32 MapID => Convert.ToInt32(_items[4]);
			/// <summary>
			/// 적 체력 계수
			/// </summary>
			public Single MonsterHPRatio => (Single)Convert.ToDouble(_items[5], System.Globalization.CultureInfo.InvariantCulture);
			/// <summary>
			/// 시작 레벨
			/// </summary>
			public Single MonsterLevel => (Single)Convert.ToDouble(_items[6], System.Globalization.CultureInfo.InvariantCulture);
			/// <summary>
			/// HIT 증가시작 레벨
			/// </summary>
			public Int32 HIT_inc_start_Lv => Convert.ToInt32(_items[7]);
			/// <summary>
			/// HIT증감수치
			/// </summary>
			public Single HIT_inc => (Single)Convert.ToDouble(_items[8], System.Globalization.CultureInfo.InvariantCulture);
			/// <summary>
			/// DOD증가수치
			/// </summary>
			public Single DOD_inc => (Single)Convert.ToDouble(_items[9], System.Globalization.CultureInfo.InvariantCulture);
			/// <summary>
			/// 자동 진행 가능 횟수
			/// </summary>
			public Int32 Repeat => Convert.ToInt32(_items[10]);
			/// <summary>
			/// 던전대화ID
			/// </summary>
			public Int32 DialogueID => Convert.ToInt32(_items[11]);
			/// <summary>
			/// 이벤트 보상박스 준정
			/// </summary>
			public Int32 ArmBox => Convert.ToInt32(_items[12]);
			/// <summary>
			/// 오토셋 몬스터 레벨
			/// </summary>
			public Single AutoMonsterLevel => (Single)Convert.ToDouble(_items[13], System.Globalization.CultureInfo.InvariantCulture);	/// <summary>
			/// 오토셋 데이터
			/// </summary>
			public List<Int32> AutoLevelData => m_AutoLevelData.obj;
			/// <summary>
			/// 추천 전투력
			/// </summary>
			public BigInteger Recommend_HP => m_Recommend_HP;
			/// <summary>
			/// 추천 전투력
			/// </summary>
			public BigInteger Recommend_ATK => m_Recommend_ATK;
			/// <summary>
			/// 추천 전투력
			/// </summary>
			public BigInteger Recommend_DEF => m_Recommend_DEF;
			/// <summary>
			/// 클리어 시간(최소)
			/// </summary>
			public Int32 NeedTime_Min => Convert.ToInt32(_items[18]);
			/// <summary>
			/// 클리어 시간(최대)
			/// </summary>
			public Int32 NeedTime_Max => Convert.ToInt32(_items[19]);

        }
    }
}
