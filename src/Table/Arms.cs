/*
 * Groups the arms sheet rows into ArmsList buckets keyed by Grade, keeping sheet enumeration order
 * within each grade.
 */
using System.Collections.Generic;
using UnityEngine;
using Table.Sheet;

namespace Table
{
	namespace Ganerate
	{
		public class ArmsList : List<Table.Sheet.Arms.Item>
		{
		}

		public class Arms : Dictionary<int, ArmsList>
		{
			public Arms(Data data)
			{
				foreach(KeyValuePair<int, Table.Sheet.Arms.Item> kvp in data.pArms.Items)
				{
					if (!ContainsKey(kvp.Value.Grade)) this[kvp.Value.Grade] = new ArmsList();
                    this[kvp.Value.Grade].Add(kvp.Value);
				}
			}
		}
	}
}
