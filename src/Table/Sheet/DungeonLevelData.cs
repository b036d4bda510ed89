using System;
using System.Collections.Generic;
using UnityEngine;

namespace Table.Sheet
{
    /// <summary>
    /// Table of rows keyed by ID. A later row with the same ID replaces the earlier one, and an
    /// empty line, such as one left by a trailing newline, throws FormatException when its Key is
    /// read.
    /// </summary>
    [Serializable]
    public class DungeonLevelData
    {
        protected readonly Dictionary<Int32, Item> items = new Dictionary<Int32, Item>();

        public DungeonLevelData(String body)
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
                // No cell is parsed here, so a row with fewer than 11 cells is accepted and throws
                // only when a missing column's property is read.
                _items = row.Split(',');


            }


            /// <summary>
            /// All eleven columns are integers read with Convert.ToInt32 on every access. A decimal
            /// such as "2.0" throws FormatException.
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
			/// 층
			/// </summary>
			public Int32 Stage => Convert.ToInt32(_items[2]);
			/// <summary>
			/// 루트
			/// </summary>
			public Int32 Route => Convert.ToInt32(_items[3]);
			/// <summary>
			/// 포크
			/// </summary>
			public Int32 Fork => Convert.ToInt32(_items[4]);
			/// <summary>
			/// 보상 보물상자 종류
			/// </summary>
			public Int32 RewardBoxType => Convert.ToInt32(_items[5]);
			/// <summary>
			/// 보상 무기
			/// </summary>
			public Int32 RewardArm => Convert.ToInt32(_items[6]);
			/// <summary>
			/// 스테이지 데이터
			/// </summary>
			public Int32 LevelData => Convert.ToInt32(_items[7]);
			/// <summary>
			/// 맵 ID
			/// </summary>
			public Int32 MapID => Convert.ToInt32(_items[8]);
			/// <summary>
			/// 던전 대화
			/// </summary>
			public Int32 DialogueID => Convert.ToInt32(_items[9]);
			/// <summary>
			/// 단계 던전(대화)
			/// </summary>
			public Int32 Dialogue_DungeonLevel => Convert.ToInt32(_items[10]);

        }
    }
}
