/*
 * Groups dungeon basic rows by DungeonID and attaches to each row the level rows that share its
 * DungeonLevelSetID.
 */
using System.Collections.Generic;
using UnityEngine;
using Table.Sheet;
using Core.Utils;

namespace Table
{
	namespace Ganerate
	{
		public class DungeonList : List<DungeonBasicData.Item>
		{
		}

		public class DungeonLevels : List<DungeonLevelInfo.Item>
		{
		}

		public class Dungeon : Dictionary<int, DungeonList>
		{
			public Dungeon(Data data)
			{
				foreach(var kvp in data.pDungeonBasicData.Items) 
				{
					if (!ContainsKey(kvp.Value.DungeonID)) this[kvp.Value.DungeonID] = new DungeonList();
					// Every basic row scans the whole level sheet, so build time grows with the
					// product of both sheet sizes.
					DungeonLevels pLevels = new DungeonLevels();
					
					foreach (var kvp2 in data.pDungeonLevelInfo.Items)
					{
						if (kvp2.Value.DungeonLevelSetID == kvp.Value.DungeonLevelSetID)
						{
							pLevels.Add(kvp2.Value);
						}
					}

					// The list is stored on the sheet row's own Tag, so the shared row object is
					// changed.
					kvp.Value.Tag = pLevels;

					this[kvp.Value.DungeonID].Add(kvp.Value);
				}
			}
			
			public DungeonBasicData.Item Get(int dgIdx, int level = 0)
			{
				if (!ContainsKey(dgIdx)) return null;
				
				var specificDungeon = this[dgIdx];
				
				// Returns the first row stored for the dungeon.
				return specificDungeon[0];
			}
		}
	}
}
