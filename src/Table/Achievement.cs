/*
 * Groups achievement sheet rows by their Type, cast to the achievement type enum, keeping rows in
 * sheet enumeration order within each group.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Table.Sheet;

namespace Table
{
	namespace Ganerate
	{
		public class AchievementList : List<Table.Sheet.Achievement.Item>
		{
		}

        public class Achievement : Dictionary<App.Enum.ACHIEVE_TYPE, AchievementList>
		{
			public Achievement(Data data)
			{
				foreach(KeyValuePair<int, Table.Sheet.Achievement.Item> kvp in data.pAchievement.Items)
				{
                    App.Enum.ACHIEVE_TYPE pType = (App.Enum.ACHIEVE_TYPE)kvp.Value.Type;
                    if (!ContainsKey(pType)) this[pType] = new AchievementList();
                    this[pType].Add(kvp.Value);
				}
			}
		}
	}
}
