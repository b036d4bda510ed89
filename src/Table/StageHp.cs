/*
 * Precomputes, for each stage, the total monster HP and the monster count from the stage's level
 * design row.
 */
using System.Collections.Generic;
using UnityEngine;
using Core.BigInt;
using Table.Sheet;

namespace Table
{
	namespace Ganerate
	{
		public class StageHp : Dictionary<int, StageHpItem>
		{
			public StageHp(Data data)
			{
				foreach(KeyValuePair<int, StageData.Item> kvpStage in data.pStageData.Items)
				{
					Table.Sheet.LevelDesign.Item pLevel = data.pLevelDesign.Items[kvpStage.Value.LevelID];
					StageHpItem pItem = new StageHpItem();
					foreach(int idx in pLevel.ID)
					{
						// A zero ID ends the monster list.
						if (idx == 0) break;
						Monster.Item pMonster = data.pMonster.Items[idx];
						// Each monster adds its HP times HP_inc raised to the stage key. For
						// example, HP_inc 1.1 at stage 2 gives about 1.21, formatted as
						// fixed-point text before becoming a BigInteger.
						pItem.TotalHp += pMonster.HP * new BigInteger(string.Format("{0:F}", (double)Mathf.Pow(pMonster.HP_inc, kvpStage.Key)));
						++pItem.NpcNum;
					}
					this[kvpStage.Key] = pItem;
				}
			}
		}

		public class StageHpItem
		{
			public BigInteger TotalHp;
			public int NpcNum;

			public StageHpItem()
			{
				TotalHp = 0;
				NpcNum = 0;
			}
		}
	}
}
