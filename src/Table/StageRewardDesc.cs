/*
 * Expands each stage-range reward row into one entry per stage it covers.
 */
using System.Collections.Generic;
using UnityEngine;
using Table.Sheet;
using Core.Utils;

namespace Table
{
    namespace Ganerate
    {
        public class StageRewardDesc : Dictionary<int, StageReward2.Item>
        {
            public StageRewardDesc(Data data)
            {
                foreach (var kvp in data.pStageReward2.Items)
                {
                    Table.Sheet.StageReward2.Item pItem = kvp.Value;

                    int endSt = pItem.StageMax;
                    // Covers StageMin, then every Every_n_Stage stages up to StageMax. For
                    // example, min 5, max 20 and step 5 give 5, 10, 15 and 20. The step must be
                    // positive for the loop to end.
                    for (int st = pItem.StageMin; st <= endSt; st = st + pItem.Every_n_Stage)
                    {
                        // The first row to claim a stage keeps it.
                        if (!ContainsKey(st))
                        {
                            this.Add(st, pItem);
                        }
                    }
                }
            }
        }
    }
}
