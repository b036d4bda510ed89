/*
 * Presents one skill of a unit, built from an active, passive or standby table row. Only the field
 * for that kind is set, and skillType picks which one each property reads. Owned state comes from
 * the Unit registered under the row's charIdx in the UI data. level, openGrade and cost read that
 * unit's Base dictionaries keyed by seqNo, so they follow the unit's progress. SkillUp spends
 * karma, reports the upgrade and then hands the new level to the unit.
 */
using Core.Utils;
using Core.BigInt;

namespace App.UI
{
    public class Skill
    {
        public Unit unit;
        public Table.Sheet.Active.Item _active;
        public Table.Sheet.Passive.Item _passive;
        public Table.Sheet.Standby.Item _standby;
        public int charIdx;
        public int idx;
        public int seqNo;
        public string name;
        public string skillIcon;
        public string desc;
        public App.Enum.SKILL_KIND skillType;

        public Skill(Table.Sheet.Active.Item item)
        {
            this._active = item;

            this.charIdx = item.charIdx;
            // The unit must already be registered in the UI data under this charIdx when the skill
            // is built.
            this.unit = Global.Manager.UI.Data.Unit[this.charIdx];
            this.idx = item.ID;
            this.seqNo = item.SeqNo;
            this.name = item.Name;
            this.desc = item.Description;
            this.skillIcon = item.SkillIcon;
            this.skillType = App.Enum.SKILL_KIND.ACTIVE;
        }

        public Skill(Table.Sheet.Passive.Item item)
        {
            this._passive = item;

            this.charIdx = item.charIdx;
            this.unit = Global.Manager.UI.Data.Unit[this.charIdx];
            this.idx = item.ID;
            // Passive skills key the unit's Passive dictionary by their ID, so seqNo repeats idx
            // here; standby skills do the same with Index.
            this.seqNo = item.ID;
            this.name = item.Name;
            this.desc = item.Description;
            this.skillIcon = item.SkillIcon;
            this.skillType = App.Enum.SKILL_KIND.PASSIVE;
        }

        public Skill(Table.Sheet.Standby.Item item)
        {
            _standby = item;

            this.charIdx = item.charIdx;
            this.unit = Global.Manager.UI.Data.Unit[this.charIdx];
            this.idx = item.Index;
            this.seqNo = item.Index;
            this.name = item.Name;
            this.desc = item.Description;
            this.skillIcon = item.SkillIcon;
            this.skillType = App.Enum.SKILL_KIND.STANDBY;
        }

        /// <summary>
        /// Current level of the skill on the unit. It is -1 when the unit is not owned, when the
        /// skill has no entry for seqNo, or when the kind matches no case.
        /// </summary>
        public int level
        {
            get
            {
                switch(this.skillType)
                {
                    case App.Enum.SKILL_KIND.ACTIVE:
                        if (!unit.isHave)
                            return -1;

                        if (!unit.Base.Active.ContainsKey(this.seqNo))
                            return -1;

                        return unit.Base.Active[this.seqNo].Level;
                    case App.Enum.SKILL_KIND.PASSIVE:
                        if (!unit.isHave)
                            return -1;

                        if (!unit.Base.Passive.ContainsKey(this.seqNo))
                            return -1;

                        return unit.Base.Passive[this.seqNo].level;
                    case App.Enum.SKILL_KIND.STANDBY:
                        if (!unit.isHave)
                            return -1;

                        if (!unit.Base.Standby.ContainsKey(this.seqNo))
                            return -1;

                        return unit.Base.Standby[this.seqNo].level;
                }

                return -1;
            }
        }

        public int maxLevel
        {
            get
            {
                switch (this.skillType)
                {
                    case App.Enum.SKILL_KIND.ACTIVE:
                        return this._active.MaxLevel;
                    case App.Enum.SKILL_KIND.PASSIVE:
                        return this._passive.MaxLevel;
                    case App.Enum.SKILL_KIND.STANDBY:
                        return this._standby.MaxLevel;
                }

                return 0;
            }
        }

        public int startGrade
        {
            get
            {
                switch (this.skillType)
                {
                    case App.Enum.SKILL_KIND.ACTIVE:
                        if (this._active.StartGrade == 0)
                            return 0;

                        return this._active.StartGrade;
                    case App.Enum.SKILL_KIND.PASSIVE:
                        // For passives, both 0 and -1 map to 0; any other table value is returned
                        // as it is.
                        if (this._passive.StartGrade == 0)
                            return 0;
                        
                        if (this._passive.StartGrade == -1)
                            return 0;

                        return this._passive.StartGrade;
                    case App.Enum.SKILL_KIND.STANDBY:
                        if (this._standby.StartGrade == 0)
                            return 0;

                        return this._standby.StartGrade;
                }

                return 0;
            }
        }

        /// <summary>
        /// Upgrade cost comes from the table for the current level. A level of -1 (not owned or not
        /// learned) is treated as level 0, so an unlearned skill is priced like one at level 0.
        /// </summary>
        public BigInteger cost
        {
            get
            {
                switch (this.skillType)
                {
                    case App.Enum.SKILL_KIND.ACTIVE:
                        return Table.Manager.Inst.GetActiveUpCost(this.idx, this.level < 0 ? 0 : this.level);
                    case App.Enum.SKILL_KIND.PASSIVE:
                        return Table.Manager.Inst.GetPassiveUpCost(this.idx, this.level < 0 ? 0 : this.level);
                    case App.Enum.SKILL_KIND.STANDBY:
                        return Table.Manager.Inst.GetStandbyUpCost(this.idx, this.level < 0 ? 0 : this.level);
                }

                return -1;
            }
        }

        /// <summary>
        /// Grade the unit needs before the next upgrade. For a learned skill at level 2 with
        /// startGrade 1 and unit grade 3, 2 + 1 &gt;= 3, so the result is 4; below that threshold
        /// the table OpenGrade is returned.
        /// </summary>
        public int openGrade
        {
            get
            {
                switch (this.skillType)
                {
                    case App.Enum.SKILL_KIND.ACTIVE:
                        // Without Base, or without a learned entry, the table value is used.
                        if (unit.Base == null)
                            return this._active.OpenGrade;

                        if (!unit.Base.Active.ContainsKey(this.seqNo))
                            return this._active.OpenGrade;

                        if (unit.Base.Active[this.seqNo].Level + this.startGrade >= unit.Base.Grade)
                            return (unit.Base.Active[this.seqNo].Level + this.startGrade) + 1;
                        return this._active.OpenGrade;
                    case App.Enum.SKILL_KIND.PASSIVE:
                        if (unit.Base == null)
                            return this._passive.OpenGrade;

                        if (!unit.Base.Passive.ContainsKey(this.seqNo))
                            return this._passive.OpenGrade;

                        // A passive whose table StartGrade is -1 has no grade requirement once
                        // learned.
                        if (this._passive.StartGrade == -1)
                            return 0;

                        if (unit.Base.Passive[this.seqNo].level + this.startGrade >= unit.Base.Grade)
                            return (unit.Base.Passive[this.seqNo].level + this.startGrade) + 1;
                        return this._passive.OpenGrade;
                    case App.Enum.SKILL_KIND.STANDBY:
                        if (unit.Base == null)
                            return this._standby.OpenGrade;

                        if (!unit.Base.Standby.ContainsKey(this.seqNo))
                            return this._standby.OpenGrade;

                        if (unit.Base.Standby[this.seqNo].level + this.startGrade >= unit.Base.Grade)
                            return (unit.Base.Standby[this.seqNo].level + this.startGrade) + 1;
                        return this._standby.OpenGrade;
                }

                return 0;
            }
        }

        /// <summary>
        /// Raw table OpenGrade, with no adjustment for the unit's progress.
        /// </summary>
        public int TableOpenGrade
        {
            get
            {
                switch (this.skillType)
                {
                    case App.Enum.SKILL_KIND.ACTIVE:
                        return this._active.OpenGrade;
                    case App.Enum.SKILL_KIND.PASSIVE:
                        return this._passive.OpenGrade;
                    case App.Enum.SKILL_KIND.STANDBY:
                        return this._standby.OpenGrade;
                }

                return 0;
            }
        }

        // 스킬업
        public bool SkillUp()
        {
            // cost is recomputed from the current level on each read, so the check, the deduction
            // and the report all price the same level.
            var pass = Global.Data.User.Assets[App.Enum.ASSET.KARMA].CheckCost(this.cost);
            if (!pass)
                return false;

            Global.Data.User.Assets[App.Enum.ASSET.KARMA].Calculator(this.cost * -1);
            // The report passes level + 1 as the new level and the cost in display form.
            GameManager.Inst.OnSkillLvUp(this.charIdx, this.seqNo, this.skillType, this.level + 1, this.cost.ToDisplay(false));

            // The unit's SkillUp comes last, after all reads of level and cost, which are computed
            // from unit.Base on each access.
            Global.Manager.UI.Data.Unit[this.charIdx].SkillUp(this.seqNo, this.level + 1, this.skillType);
            return true;
        }
    }
}
