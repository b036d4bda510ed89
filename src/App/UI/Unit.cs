/*
 * Base class for the characters and helpers shown in the UI. It holds the owned data (iBase),
 * display and sale fields copied from the table row, and a pending level-up batch. LevelUpCheck
 * can be called repeatedly to extend the batch while the gold for all of it is affordable. LevelUp
 * then applies the batch through the subclass's SetLevel, deducts the summed gold, reports it and
 * clears the batch. Subclasses override the no-op virtual hooks to act on iBase and to supply
 * level-up costs.
 */
using Core.BigInt;
using Core.Utils;
using UnityEngine;

namespace App.UI
{
    public class Unit
    {
        /// <summary>
        /// Display and sale fields copied once from either a character row or a helper row; both
        /// constructors copy the same set of fields.
        /// </summary>
        public class Description
        {
            public string CharacterIcon;
            public string CharacterIcon_Close;
            public string Name;
            public string UI_Dialogue2;
            public string UI_Dialogue3;
            public string UI_SaleCondition;
            public int SaleCondition_Reborn;
            public int SaleCondition_Stage;
            public int Prices_Cash;
            public int Price_Soul;
            public int isSale;

            public Description(Table.Sheet.Character.Item item)
            {
                CharacterIcon = item.CharacterIcon;
                CharacterIcon_Close = item.CharacterIcon_Close;
                Name = item.Name;
                UI_Dialogue2 = item.UI_Dialogue2;
                UI_Dialogue3 = item.UI_Dialogue3;
                UI_SaleCondition = item.UI_SaleCondition;
                SaleCondition_Reborn = item.SaleCondition_Reborn;
                SaleCondition_Stage = item.SaleCondition_Stage;
                Prices_Cash = item.Price_Cash;
                Price_Soul = item.Price_Soul;
                isSale = item.isSale;
            }

            public Description(Table.Sheet.Helper.Item item)
            {
                CharacterIcon = item.CharacterIcon;
                CharacterIcon_Close = item.CharacterIcon_Close;
                Name = item.Name;
                UI_Dialogue2 = item.UI_Dialogue2;
                UI_Dialogue3 = item.UI_Dialogue3;
                UI_SaleCondition = item.UI_SaleCondition;
                SaleCondition_Reborn = item.SaleCondition_Reborn;
                SaleCondition_Stage = item.SaleCondition_Stage;
                Prices_Cash = item.Price_Cash;
                Price_Soul = item.Price_Soul;
                isSale = item.isSale;
            }
        }

        /// <summary>
        /// A pending level-up batch: the unit index, the level to reach, and the gold summed over
        /// all queued steps.
        /// </summary>
        protected class Item
        {
            public int idx;
            public int level;
            public BigInteger cost;

            public Item(int idx, int level, BigInteger cost)
            {
                this.idx = idx;
                this.level = level;
                this.cost = cost;
            }
        }

        public bool isHelper;
        public bool isHave;
        protected Item item;
        protected App.Data.PC iBase;
        protected Description desc;
        public object tag;

        public App.Data.PC Base { get { return iBase; } }
        public Description Desc { get { return desc; } }

        public int Grade
        {
            get { return Base == null ? 0 : Base.Grade; }
        }

        /// <summary>
        /// Does nothing unless LevelUpCheck has queued a batch.
        /// </summary>
        public virtual void LevelUp()
        {
            if (item == null)
                return;

            SetLevel(item);

            var addCost = item.cost * -1;
            Global.Data.User.Assets[App.Enum.ASSET.GOLD].Calculator(addCost);

            // The negative amount is passed to the gold report in net form, together with the unit
            // index and the target level.
            App.Net.AssetApplyGold.Inst.Add(4, item.idx, addCost.ToNet(), item.level);
            // Clearing the batch lets the next LevelUpCheck start a new one for any unit.
            item = null;

            GameManager.Inst.OnPcLevelUp();
        }

        private BigInteger _LevelUpCheck_addCost = new BigInteger();
        private BigInteger _LevelUpCheck_iCost = new BigInteger();
        public virtual bool LevelUpCheck(int charIdx, int level)
        {
            // A batch belongs to one unit; a check for a different charIdx fails until LevelUp
            // clears it.
            if (item != null && item.idx != charIdx)
                return false;

            // The cap is CHAR_MAX_LEVEL plus the MAX_CHAR_LV stat: with 100 and 20, a unit at
            // level 119 may go to 120, and one at 120 is refused.
            if ((int)TableConst.Instance.CHAR_MAX_LEVEL + Global.Data.User.GetPlayerReadStats()[App.Enum.STATS.MAX_CHAR_LV] <= level)
            {
                return false;
            }

            _LevelUpCheck_addCost = GetLevelUpCost(level);
            _LevelUpCheck_iCost = (item == null ? 0 : item.cost);
            // Gold must cover the queued cost plus this step. With 300 queued and a step cost of
            // 200, at least 500 gold is needed, and on success the batch targets level + 1 with
            // cost 500.
            bool pass = Global.Data.User.Assets[App.Enum.ASSET.GOLD].CheckCost((_LevelUpCheck_iCost + _LevelUpCheck_addCost));

            if (!pass)
                return false;

            if (item == null)
                item = new Item(charIdx, level + 1, _LevelUpCheck_addCost);
            else
            {
                item.level = level + 1;
                item.cost += _LevelUpCheck_addCost;
            }

            return true;
        }

        protected virtual void SetLevel(Item item)
        {
        }

        /// <summary>
        /// Only checks that the grade has a cost (a table cost of -1 means none) and that karma
        /// covers it; it neither spends karma nor changes the grade.
        /// </summary>
        public bool GradeUp(int charIdx, int grade)
        {
            var cost = Table.Manager.Inst.GetGradeCost(grade);
            if (cost == (BigInteger)(-1))
                return false;

            bool pass = Global.Data.User.Assets[App.Enum.ASSET.KARMA].CheckCost(cost);
            if (!pass)
                return false;

            return true;
        }

        public virtual void Check()
        {
            ;
        }

        public virtual void ResetBase()
        {
            ;
        }

        public virtual void SetGrade(int grade)
        {
            ;
        }

        public virtual void SkillUp(int skillIdx, int level, App.Enum.SKILL_KIND skillType)
        {
        }

        public virtual void EquipWeapon(int weaponIdx)
        {
            ;
        }

        public virtual void SetInPatry()
        {
        }

        public virtual void SetOutPatry()
        {
        }

        /// <summary>
        /// Both default costs are 0 until a subclass overrides them.
        /// </summary>
        public virtual BigInteger GetLevelUpCost()
        {
            return 0;
        }

        public virtual BigInteger GetLevelUpCost(int level)
        {
            return 0;
        }
    }
}
