using App.Enum;
using Core.Utils;

namespace App.Net
{
	//==================================================================================
	// 진행 중인 이벤트: 이벤트 번호 -> EventItem
	//==================================================================================
	public class EventMap : StringMap<EventItem>
	{
		/// <summary>
		/// 지금 열린, 그 종류(Type_ID) / 대상(SubType_ID)의 이벤트.
		/// </summary>
		protected EventItem Find(SHOP_EVENT type, int subType, out Table.Sheet.Event.Item row)
		{
			row = null;
			long now = Global.Utils.Secs();
			var rows = Singleton<Table.Manager>.Inst.Data.pEvent.Items;
			foreach (var pair in this)
			{
				EventItem item = pair.Value;
				if (item.begin > now || now > item.end || !rows.ContainsKey(item.idx))
				{
					continue;
				}
				if (rows[item.idx].Type_ID == (int)type && rows[item.idx].SubType_ID == subType)
				{
					row = rows[item.idx];
					return item;
				}
			}
			return null;
		}

		/// <summary>
		/// 지금 열린 이벤트의 테이블 행 (없으면 null).
		/// </summary>
		public Table.Sheet.Event.Item GetEvent(SHOP_EVENT type, int subType)
		{
			Table.Sheet.Event.Item row;
			Find(type, subType, out row);
			return row;
		}

		/// <summary>
		/// 지금 열린 이벤트가 끝나는 시각 (초, 없으면 0).
		/// </summary>
		public long GetEventEndTime(SHOP_EVENT type, int subType)
		{
			Table.Sheet.Event.Item row;
			EventItem item = Find(type, subType, out row);
			return item != null ? item.end : 0;
		}

		/// <summary>
		/// 이벤트 가격: 가격에 이벤트 배수(Opt)를 곱한 값 (이벤트가 없으면 0).
		/// </summary>
		public int GetPrice(SHOP_EVENT type, int subType, int price)
		{
			Table.Sheet.Event.Item row;
			Find(type, subType, out row);
			return row != null ? (int)(price * row.Opt) : 0;
		}
	}
}
