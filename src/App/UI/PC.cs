/*
 * Binds a character table row to the user's owned character data and applies level, grade, skill,
 * weapon and party changes to it through the Unit base class. iBase is filled only when the
 * character's ID is in CharacterInven, so Base stays null otherwise, and the overrides that
 * dereference it need an owned character. Party changes add or remove this character by Idx.
 * Level-up cost is the table cost scaled down by the HERO_PRICE stat.
 */
using Core.Utils;
using UnityEngine;
using Core.BigInt;

namespace App.UI
{
    public class PC : Unit
    {
        public PC(Table.Sheet.Character.Item item)
        {
            isHelper = false;
            if (Global.Data.User.CharacterInven.ContainsKey(item.ID))
            {
                iBase = Global.Data.User.CharacterInven[item.ID].Tag;
                isHave = true;
            }

            tag = item;
            desc = new Description(item);
        }

        public override void Check()
        {
            var data = (Table.Sheet.Character.Item)tag;
            if (Global.Data.User.CharacterInven.ContainsKey(data.ID))
            {
                iBase = Global.Data.User.CharacterInven[data.ID].Tag;
                isHave = true;
            }
        }

        public override void ResetBase()
        {
            var data = (Table.Sheet.Character.Item)tag;
            // Assumes the character is in CharacterInven; there is no guard here as there is in
            // Check.
            iBase = Global.Data.User.CharacterInven[data.ID].Tag;
        }

        protected override void SetLevel(Item item)
        {
            iBase.LevelUp(item.level);
        }

        public override void SetGrade(int grade)
        {
            iBase.GradeUp(grade);
        }

        public override void SkillUp(int skillIdx, int level, App.Enum.SKILL_KIND skillType)
        {
            iBase.SkillUp(skillIdx, level, skillType);
        }

        public override void EquipWeapon(int weaponIdx)
        {
            iBase.SetWeapon(weaponIdx);
        }

        public override void SetInPatry()
        {
            base.SetInPatry();
            // Joining and leaving update the party by this character's Idx, so iBase must be set.
            Global.Data.User.AddPartyUnit(iBase.Idx);
        }

        public override void SetOutPatry()
        {
            base.SetOutPatry();
            Global.Data.User.DelPartyUnit(iBase.Idx);
        }

        private BigInteger _GetLevelUpCost_val1 = new BigInteger();
        private int _GetLevelUpCost_VAL2;
        private BigInteger _GetLevelUpCost_cost = new BigInteger();

        private string _GetLevelUpCost_ZERO = "0";
        public override BigInteger GetLevelUpCost()
        {
            return GetLevelUpCost(Base.Level);
        }


        public override BigInteger GetLevelUpCost(int level)
        {
            // Cost is table cost × 100 / round((1 + HERO_PRICE) × 100) in integer division: a
            // table cost of 600 with HERO_PRICE 0.5 gives 60000 / 150 = 400.
            _GetLevelUpCost_val1 = Table.Manager.Inst.GetNeedCharLvlUpCost(level) * 100;
            _GetLevelUpCost_VAL2 = Mathf.RoundToInt((1f + Base.GameStats[App.Enum.STATS.HERO_PRICE]) * 100f);
            _GetLevelUpCost_cost = _GetLevelUpCost_val1 / _GetLevelUpCost_VAL2;
            // A quotient that truncates to zero is raised to 1, so no level costs nothing.
            if (_GetLevelUpCost_cost == _GetLevelUpCost_ZERO)
            {
                _GetLevelUpCost_cost = 1;
            }
            return _GetLevelUpCost_cost;
        }
    }
}
