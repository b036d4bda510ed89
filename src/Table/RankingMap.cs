/*
 * Groups ranking group rows by Rank_Type and finds the row for one group tier. RankingRewardInfo
 * is a plain list type for reward rows.
 */
using System.Collections.Generic;
using UnityEngine;
using Table.Sheet;
using Core.Utils;
using Core;

namespace Table
{
    namespace Ganerate
    {
        public class RankingGroupInfo : List<Ranking_Group.Item>
        {
        }

        public class RankingGroupInfoList : Dictionary<int, RankingGroupInfo>
        {
            public RankingGroupInfoList(Data data)
            {
                foreach (var kvp in data.pRanking_Group.Items)
                {
                    if (!this.ContainsKey(kvp.Value.Rank_Type)) this[kvp.Value.Rank_Type] = new RankingGroupInfo();
                    this[kvp.Value.Rank_Type].Add(kvp.Value);
                }
            }

            /// <summary>
            /// An unknown RankType returns null instead of throwing. Otherwise the result is the
            /// first row whose Group_Number equals GroupTier, or null.
            /// </summary>
            public Ranking_Group.Item Find(int RankType, int GroupTier)
            {
                if (!this.ContainsKey(RankType)) { return null; }
                var info = this[RankType];
                for (int i = 0; i < info.Count; ++i)
                {
                    if (info[i].Group_Number == GroupTier)
                    {
                        return info[i];
                    }
                }
                return null;
            }
        }

        public class RankingRewardInfo : List<Ranking_Reward.Item>
        {
        }
    }
}
