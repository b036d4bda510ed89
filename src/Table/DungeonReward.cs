/*
 * Groups dungeon reward rows by EventType and picks the reward row for a given rarity.
 */
using System.Collections.Generic;
using UnityEngine;
using Table.Sheet;
using Core.Utils;

namespace Table
{
	namespace Ganerate
	{
		public class DungeonRewardInfoList : List<DungeonRewardInfo.Item>
		{
		}

		public class DungeonRewardMap : Dictionary<int, DungeonRewardInfoList>
		{
			public DungeonRewardMap(Data data)
			{
				foreach(KeyValuePair<int, DungeonRewardInfo.Item> kvp in data.pDungeonRewardInfo.Items) 
				{
					if (!ContainsKey(kvp.Value.EventType)) this[kvp.Value.EventType] = new DungeonRewardInfoList();
                    this[kvp.Value.EventType].Add(kvp.Value);
				}
			}

			public DungeonRewardInfo.Item Find(int eventtype, int rarity)
			{
				// The event type must be present, because the indexer throws KeyNotFoundException
				// otherwise. The first row with a matching Rarity is returned, or null.
				var specificDungeon = this[eventtype];
				for (int i = 0; i < specificDungeon.Count; ++i)
				{
					if (specificDungeon[i].Rarity == rarity)
					{
						return specificDungeon[i];
					}
				}
				return null;
			}
		}
	}
}
