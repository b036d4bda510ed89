/*
 * Indexes arms box rows by BoxID then BoxLv and returns the row list for the current box level.
 * The constructor makes two passes over the same sheet. The first adds the non-premium rows and
 * marks event boxes in the caller's InstOpenBox, and the second adds the premium rows, so premium
 * rows come after the others in each list. GetBox reads ArmBoxLv from GenData.AccountLv through
 * the Manager singleton at call time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Table.Sheet;

namespace Table
{
	namespace Ganerate
	{
		public class ArmBox : Dictionary<int, Dictionary<int, List<ArmsBox.Item>>>
		{
			public ArmBox(Data data, InstOpenBox openBox)
			{
				// 최초 Search_ArmsBox
				foreach(KeyValuePair<int, ArmsBox.Item> kvp in data.pArmsBox.Items)
				{
					if (kvp.Value.EventType == (int)App.Enum.ARMSBOX_EVENT_TYPE.PREMIUM_BOX)
						continue;
					
					if (!ContainsKey(kvp.Value.BoxID)) this[kvp.Value.BoxID] = new Dictionary<int, List<ArmsBox.Item>>();

					Dictionary<int, List<ArmsBox.Item>> pBox = this[kvp.Value.BoxID];
					if (!pBox.ContainsKey(kvp.Value.BoxLv)) pBox[kvp.Value.BoxLv] = new List<ArmsBox.Item>();
					List<ArmsBox.Item> pList = pBox[kvp.Value.BoxLv];
					pList.Add(kvp.Value);

					// 날개 상점은 개봉한 날개 상점의 정보를 유지해야 한다.
					if (kvp.Value.BoxType == (int)App.Enum.ARMSBOX_TYPE.EVENT)
						openBox[kvp.Value.BoxID] = true;
				}

				// 새로 등록된 정보 Search_ArmsBox
				foreach(KeyValuePair<int, ArmsBox.Item> kvp in data.pArmsBox.Items)
				{
					// The second pass also creates BoxID and BoxLv entries for premium rows, which
					// the first pass skipped, so a premium-only box still gets a list.
					if (!ContainsKey(kvp.Value.BoxID)) this[kvp.Value.BoxID] = new Dictionary<int, List<ArmsBox.Item>>();
					
					Dictionary<int, List<ArmsBox.Item>> pBox = this[kvp.Value.BoxID];
					if (!pBox.ContainsKey(kvp.Value.BoxLv)) pBox[kvp.Value.BoxLv] = new List<ArmsBox.Item>();
					List<ArmsBox.Item> pList = pBox[kvp.Value.BoxLv];

					if (kvp.Value.EventType == (int)App.Enum.ARMSBOX_EVENT_TYPE.PREMIUM_BOX)
						pList.Add(kvp.Value);
				}
			}

			public List<ArmsBox.Item> GetBox(int key)
			{
				// Unknown box IDs give null rather than an exception.
				if (!ContainsKey(key)) return null;
				Dictionary<int, List<ArmsBox.Item>> box = this[key];

				int Lv = Core.Utils.Singleton<Manager>.Inst.GenData.AccountLv.ArmBoxLv;
				// If there is no data for the lv, use the lv 1.
				if (!box.ContainsKey(Lv))
				{
					Lv = 1;
				}

				return box[Lv];
			}
		}
	}
}
