/*
 * Groups buff rows by Index into BuffList buckets. Rows sharing an Index stay in sheet enumeration
 * order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Core.Utils;

namespace Table
{
	namespace Ganerate
	{
		public class BuffList : List<Table.Sheet.Buff.Item>
		{
		}

		public class Buff : Dictionary<int, BuffList>
		{
			public Buff(Data data)
			{
				foreach(KeyValuePair<int, Table.Sheet.Buff.Item> kvp in data.pBuff.Items)
				{
					if (!ContainsKey(kvp.Value.Index)) this[kvp.Value.Index] = new BuffList();
					this[kvp.Value.Index].Add(kvp.Value);
				}
			}
		}
	}
}
