/*
 * Groups stage reward rows by Stage, so every reward for one stage comes from a single lookup in
 * sheet enumeration order.
 */
using System.Collections.Generic;
using UnityEngine;
using Table.Sheet;

namespace Table
{
	namespace Ganerate
	{
		public class StageReward : Dictionary<int, List<Table.Sheet.StageReward.Item>>
		{
			public StageReward(Data data)
			{
				foreach(KeyValuePair<int, Table.Sheet.StageReward.Item> kvp in data.pStageReward.Items)
				{
					if (!ContainsKey(kvp.Value.Stage)) this[kvp.Value.Stage] = new List<Table.Sheet.StageReward.Item>();
					this[kvp.Value.Stage].Add(kvp.Value);
				}
			}
		}
	}
}
