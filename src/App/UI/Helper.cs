/*
 * Binds a helper table row to the user's owned helper data and applies level, grade, skill and
 * party changes to it through the Unit base class. The constructor and Check fill iBase only when
 * the helper's ID is in HelperInven, so an unowned helper keeps a null Base, and the overrides
 * that dereference iBase need an owned helper. Level-up cost is the table cost scaled down by the
 * QUEST_PRICE stat.
 */
using Core.BigInt;
using Core.Utils;
using UnityEngine;

namespace App.UI
{
    public class Helper : Unit
    {
        public Helper(Table.Sheet.Helper.Item item)
        {
            this.isHelper = true;
            if (Global.Data.User.HelperInven.ContainsKey(item.ID))
            {
                this.iBase = Global.Data.User.HelperInven[item.ID].Tag;
                this.isHave = true;
            }

            this.tag = item;
            this.desc = new Description(item);
        }

        public override void Check()
        {
            var data = (Table.Sheet.Helper.Item)this.tag;
            if (Global.Data.User.HelperInven.ContainsKey(data.ID))
            {
                this.iBase = Global.Data.User.HelperInven[data.ID].Tag;
                this.isHave = true;
            }
        }

        public override void ResetBase()
        {
            var data = (Table.Sheet.Helper.Item)this.tag;
            // Unlike Check, this has no ContainsKey guard, so the helper must already be in
            // HelperInven.
            this.iBase = Global.Data.User.HelperInven[data.ID].Tag;
        }

        protected override void SetLevel(Item item)
        {
            this.iBase.LevelUp(item.level);
        }

        public override void SetGrade(int grade)
        {
            this.iBase.GradeUp(grade);
        }

        public override void SkillUp(int skillIdx, int level, App.Enum.SKILL_KIND skillType)
        {
            this.iBase.SkillUp(skillIdx, level, skillType);
        }
 
        public override void SetInPatry()
        {
            base.SetInPatry();
            // The helper party entry takes a single Idx: joining stores this helper's Idx, and
            // leaving stores 0.
            Global.Data.User.SetPartyHelper(this.iBase.Idx);
        }

        public override void SetOutPatry()
        {
            base.SetOutPatry();
            Global.Data.User.SetPartyHelper(0);
        }

        BigInteger _GetLevelUpCost_val1;
        int _GetLevelUpCost_val2;
        BigInteger _GetLevelUpCost_cost;
        private string _GetLevelUpCost_ZERO = "0";
        public override BigInteger GetLevelUpCost()
        {
            return GetLevelUpCost(Base.Level);
        }


        public override BigInteger GetLevelUpCost(int level)
        {
            // Cost is table cost × 100 / round((1 + QUEST_PRICE) × 100) in integer division: a
            // table cost of 1000 with QUEST_PRICE 0.25 gives 100000 / 125 = 800.
            _GetLevelUpCost_val1 = Table.Manager.Inst.GetNeedHelperLvlUpCost(level) * 100;
            _GetLevelUpCost_val2 = Mathf.RoundToInt((1f + Base.GameStats[App.Enum.STATS.QUEST_PRICE]) * 100f);
            _GetLevelUpCost_cost = _GetLevelUpCost_val1 / _GetLevelUpCost_val2;
            // Small costs can truncate to zero, for example 5 × 100 / 1000 = 0 when the stat is 9;
            // the floor of 1 keeps a level-up from being free.
            if (_GetLevelUpCost_cost == _GetLevelUpCost_ZERO)
            {
                _GetLevelUpCost_cost = 1;
            }
            return _GetLevelUpCost_cost;
        }
    }
}
