/*
 * Groups dungeon level rows by DungeonLevelSetID and finds a single level within a set.
 */
using System.Collections.Generic;
using UnityEngine;
using Table.Sheet;
using Core.Utils;

namespace Table
{
	namespace Ganerate
	{
		public class DungeonLevelInfoList : List<DungeonLevelInfo.Item>
		{
		}

		public class DungeonLevelMap : Dictionary<int, DungeonLevelInfoList>
		{
			public DungeonLevelMap(Data data)
			{
				foreach (var kvp in data.pDungeonLevelInfo.Items)
				{
					if (!ContainsKey(kvp.Value.DungeonLevelSetID)) this[kvp.Value.DungeonLevelSetID] = new DungeonLevelInfoList();
					this[kvp.Value.DungeonLevelSetID].Add(kvp.Value);
				}
			}

			public DungeonLevelInfo.Item Find(int DungeonLevelSetID, int DungeonLevel)
			{
				// The set ID must exist, because the dictionary indexer throws
				// KeyNotFoundException otherwise. A missing level within an existing set returns
				// null.
				var specificDungeon = this[DungeonLevelSetID];
				for (int i = 0; i < specificDungeon.Count; ++i)
				{
					if (specificDungeon[i].DungeonLevel == DungeonLevel)
					{
						return specificDungeon[i];
					}
				}
				return null;
			}
		}
	}
}
