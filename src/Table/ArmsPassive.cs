/*
 * Groups passive rows by armIdx into ArmsPassiveList buckets, so all passives for one arm come
 * from a single lookup.
 */
using System.Collections.Generic;
using UnityEngine;
using Table.Sheet;

namespace Table
{
	namespace Ganerate
	{
		public class ArmsPassiveList : List<Table.Sheet.ArmsPassive.Item>
		{
		}

		public class ArmsPassive : Dictionary<int, ArmsPassiveList>
		{
			public ArmsPassive(Data data)
			{
				foreach(KeyValuePair<int, Table.Sheet.ArmsPassive.Item> kvp in data.pArmsPassive.Items)
				{
					if (!ContainsKey(kvp.Value.armIdx)) this[kvp.Value.armIdx] = new ArmsPassiveList();
					this[kvp.Value.armIdx].Add(kvp.Value);
				}
			}
		}
	}
}
