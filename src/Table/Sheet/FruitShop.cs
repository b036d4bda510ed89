using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Table.Sheet
{
    /// <summary>
    /// Shop table keyed by Index. Duplicates overwrite, and an empty line throws when its Key is
    /// parsed.
    /// </summary>
    [Serializable]
    public class FruitShop
    {
        protected readonly Dictionary<Int32, Item> items = new Dictionary<Int32, Item>();

        public FruitShop(String body)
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
                // Expects 19 cells (indexes 0–18), but each is checked only when its property is
                // read.
                _items = row.Split(',');


            }


            /// <summary>
            /// Columns 9–13 and 14–18 are two parallel price groups in the same order: sell type,
            /// base price, increase, maximum and reset period. All of them are Int32, so a price
            /// cell such as "1.5", or one above 2,147,483,647, throws when read. Name and Desc are
            /// Base64 UTF-8 text.
            /// </summary>
            public Int32 Key => Index;
            /// <summary>
			/// Index
			/// </summary>
			public Int32 Index => Convert.ToInt32(_items[0]);
			/// <summary>
			/// 과실의 이름
			/// </summary>
			public String Name => Encoding.UTF8.GetString(Convert.FromBase64String(_items[1]));
			/// <summary>
			/// 과실의 설명
			/// </summary>
			public String Desc => Encoding.UTF8.GetString(Convert.FromBase64String(_items[2]));
			/// <summary>
			/// 과실 이벤트 타입
			/// </summary>
			public Int32 ShopType => Convert.ToInt32(_items[3]);
			/// <summary>
			/// 상자 오픈 순서
			/// </summary>
			public Int32 Sort => Convert.ToInt32(_items[4]);
			/// <summary>
			/// 판매 아이템 타입
			/// </summary>
			public Int32 Type => Convert.ToInt32(_items[5]);
			/// <summary>
			/// Type이 BOX일 때 값
			/// </summary>
			public Int32 TypeOption => Convert.ToInt32(_items[6]);
			/// <summary>
			/// Type이 BOX일 때 지급 보물상자
			/// </summary>
			public Int32 BoxID => Convert.ToInt32(_items[7]);
			/// <summary>
			/// 플레이어가 달성해야 하는 파티 레벨
			/// </summary>
			public Int32 Partylevel => Convert.ToInt32(_items[8]);
			/// <summary>
			/// 가격 타입 1
			/// </summary>
			public Int32 SellType_1 => Convert.ToInt32(_items[9]);
			/// <summary>
			/// 기본 단가 1
			/// </summary>
			public Int32 Price_1 => Convert.ToInt32(_items[10]);
			/// <summary>
			/// 가격 단가 인상 1
			/// </summary>
			public Int32 Price_Inc_1 => Convert.ToInt32(_items[11]);
			/// <summary>
			/// 최대 가격 1
			/// </summary>
			public Int32 Max_Price_1 => Convert.ToInt32(_items[12]);
			/// <summary>
			/// 단가 재설정 주기 1
			/// </summary>
			public Int32 Price_Delay_1 => Convert.ToInt32(_items[13]);
			/// <summary>
			/// 가격 타입 2
			/// </summary>
			public Int32 SellType_2 => Convert.ToInt32(_items[14]);
			/// <summary>
			/// 단가 2
			/// </summary>
			public Int32 Price_2 => Convert.ToInt32(_items[15]);
			/// <summary>
			/// 가격 인상 2
			/// </summary>
			public Int32 Price_Inc_2 => Convert.ToInt32(_items[16]);
			/// <summary>
			/// 최대 가격 2
			/// </summary>
			public Int32 Max_Price_2 => Convert.ToInt32(_items[17]);
			/// <summary>
			/// 단가 재설정 주기 2
			/// </summary>
			public Int32 Price_Delay_2 => Convert.ToInt32(_items[18]);

        }
    }
}
