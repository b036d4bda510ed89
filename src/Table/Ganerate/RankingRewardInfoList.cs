/*
 * Buckets the ranking reward rows by Reward_Type, then finds the row for a given type and reward
 * set whose rank range contains a rank. The constructor and Find both key on the same type value,
 * and any miss returns null.
 */
using Table.Sheet;
using System;
using System.Collections.Generic;

namespace Table.Ganerate
{
    public class RankingRewardInfoList : Dictionary<int, RankingRewardInfo>
    {   // key : Type
        public RankingRewardInfoList(Table.Data data)
        {
            foreach (var item in data.pRanking_Reward.Items)
            {
                if (!base.ContainsKey(item.Value.Reward_Type))
                {
                    base[item.Value.Reward_Type] = new RankingRewardInfo();
                }

                base[item.Value.Reward_Type].Add(item.Value);
            }
        }

        public Ranking_Reward.Item Find(int RewardType, int Reward_Set, int Ranking)
        {
            if (!base.ContainsKey(RewardType))
            {
                return null;
            }

            var rankingRewardInfo = base[RewardType];

            for (int i = 0; i < rankingRewardInfo.Count; ++i)
            {
                if (rankingRewardInfo[i].Reward_Set == Reward_Set)
                {
                    int min = rankingRewardInfo[i].Rank_Min;
                    int max = rankingRewardInfo[i].Rank_Max;

                    // Both bounds are inclusive: with Rank_Min 4 and Rank_Max 10, ranks 4 and 10
                    // match but 11 does not. When ranges overlap, the first matching row in bucket
                    // order wins.
                    if (Ranking >= min && Ranking <= max)
                    {
                        return rankingRewardInfo[i];
                    }
                }
            }

            return null;
        }
    }
}
