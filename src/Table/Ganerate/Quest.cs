/*
 * Precomputes cost, level-up cost, reward and cooldown for levels 1 to 3000 from the Quest sheet.
 * The constructor walks the levels in order and keeps one sheet entry active, moving to the next
 * entry when the level reaches that entry's JumpLvl. SetItem builds each level from the previous
 * level's stored cost and from the running pureCost it returns, which the loop feeds back in.
 */
namespace Table.Ganerate
{
    using Core.BigInt;
    using System.Collections.Generic;

    public class Quest
    {
        public class Item
        {
            public int lvl { get; set; }
            public BigInteger questCost { get; set; }
            public BigInteger lvlUpCost { get; set; }
            public BigInteger questReward { get; set; }
            public double coolTime { get; set; }
        }

        protected readonly Dictionary<int, Quest.Item> items = new Dictionary<int, Quest.Item>();
        public Dictionary<int, Item> Items { get { return items; } }

        public Quest(Data data)
        {
            var l = data.pQuest.Items; 
            Sheet.Quest.Item jumpQuest = null;
            int nextJumpLvl = 1;

            BigInteger prevPlusCost = 1;
            for(int level = 1; level <= 3000; level++)
            {
                bool bIsJump = false;
                // Level 1 always takes entry 1. After that, && binds tighter than ||, so a switch
                // needs the next entry to exist and its JumpLvl to equal the current level.
                if(jumpQuest == null || l.ContainsKey(nextJumpLvl) && level == l[nextJumpLvl].JumpLvl)
                {
                    jumpQuest = l[nextJumpLvl];
                    nextJumpLvl += 1;
                    bIsJump = true;
                }

                prevPlusCost = SetItem(prevPlusCost, level, jumpQuest, bIsJump);
            }
        }

        public BigInteger SetItem(BigInteger prevPlusCost, int lvl, Sheet.Quest.Item quest, bool isJump)
        {
            Item item = new Item();

            BigInteger pureCost = 0;    // 건물 Lv.1의 기본 가격
            BigInteger cost = 0;        // 이전 건물 (Lv.1 가격 + 누적 가격)
            BigInteger costLevelUp = 0;
            BigInteger reward = 0;      // 이전 캔디 수익 (Lv.1 수입 구해서 Lv에 따라 누적)

            if (items.ContainsKey(lvl-1) && isJump == false)
            {
                BigInteger prevCost = items[lvl - 1].questCost; // 이전 가격

                cost = prevCost;
            }

            // A jump restarts from the entry's CurrentLevelCost. For example, 100 with Par1 2 and
            // Par2 0.1 gives pureCost 220; the next level adds 220 × 0.1 = 22, giving pureCost 242
            // and cost 100 + 242 = 342.
            if (isJump)
            {
                cost = new BigInteger(quest.CurrentLevelCost);
                pureCost = cost * quest.Par1 * (1 + quest.Par2);
            }
            else
            {
                BigInteger plus = prevPlusCost * quest.Par2;
                pureCost = prevPlusCost + plus;

                var newCost = pureCost.Round();
                cost += newCost;
            }

            costLevelUp = cost;
                
            item.lvl = lvl;
            item.questCost = cost;
            item.lvlUpCost = (cost * quest.CharCostRatio).Round();

            {
                item.questReward = (pureCost * quest.Reward).Round();
            }

            item.coolTime = quest.QuestCooltime;
            items.Add(lvl, item);

            // Shifts each level's cost and level-up cost onto the level before it, leaving level 1
            // untouched. This level has already read the previous level's original cost above, so
            // the cost chain itself is unaffected.
            if (items.ContainsKey(lvl-1) && lvl != 2)
            {
                items[lvl - 1].questCost = costLevelUp;
                items[lvl - 1].lvlUpCost = item.lvlUpCost;
            }

            return pureCost;
        }
    }
}
