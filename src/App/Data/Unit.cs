/*
 * Holds one battle unit's runtime data by pairing a network unit record with its table rows. Each
 * of the three constructors picks a table by unit kind (player character, monster, helper), throws
 * if the row is missing, sets prefab and scale, and takes a UnitDesc and one pooled CActive per
 * skill from the global pools. SetGrade and OnGradeUp keep gradeParam in step with the grade, and
 * OnGradeUp also opens the skills for grades gained since the last call. Pooled objects go back to
 * their pools in Free and in the finalizer.
 */
using Core.Utils;
using UnityEngine;
using static App.Const;
using App.Enum;
using System;
using System.Collections.Generic;
using NET = App.Net;
using TBL = Table;

namespace App.Data
{
    public class Unit
    {
        protected NET.Unit iBase;
        protected NET.Stats gameStats = new NET.Stats();
        /// <summary>
        /// Each instance takes the next value of the shared static counter, so UUIDs start at 1 and
        /// rise in creation order.
        /// </summary>
        protected long uuid = ++_uuid;
        protected UNIT_GENERIC eGeneric;
        /// <summary>
        /// Scratch record for monster skills; the monster constructor replaces it on every pass so
        /// that each CActive gets its own NET.Skill.
        /// </summary>
        private NET.Skill _Unit_skill = new NET.Skill();

        /// <summary>
        /// Builds a player-character unit. iBase must be set before the table check because Idx and
        /// Costume both read it.
        /// </summary>
        public Unit(NET.Character unit)
        {
            eGeneric = UNIT_GENERIC.PC_UNIT;
            iBase = unit;

            var tab = TBL.Manager.Inst.Data.pCharacter;
            if (!tab.Items.ContainsKey(Idx))
            {
                throw new System.Exception(string.Format("idx:{0}. not_existed_pc_data", Idx));
            }

            var tbl = tab.Items[Idx];

            int cos = Costume;
            // A valid costume overrides the character prefab, and its prefab name is placed under
            // the PC/ folder.
            if (cos > 0)
            {
                var ctbl = TBL.Manager.Inst.Data.pCostume.Items[cos];
                AniPrefab = string.Format("PC/{0}", ctbl.Prefab);
            }
            else
            {
                AniPrefab = tbl.Prefab;
            }
            AniScale = tbl.Scale;

            eGrp = UNIT_GROUP.PLAYER;

            desc = Global.Pool.UnitDesc.GetObject(null);
            desc.Init(tbl);

            type = tbl.UnitType;

            active = new Dictionary<int, CActive>();

            // Wraps each owned skill in a pooled CActive keyed by skill idx; a skill with no
            // matching active-table row makes Init throw and aborts construction.
            var enumer = unit.active.GetEnumerator();
            while (enumer.MoveNext())
            {
                var skill = enumer.Current;

                active[skill.Value.idx] = Global.Pool.ActiveSkill.GetObject(null);
                active[skill.Value.idx].Init(Idx, skill.Value);
            }
            enumer.Dispose();

            //액티브 스킬 리스트 구성
            var enumero = TBL.Manager.Inst.Data.pActive.Items.GetEnumerator();
            // Collects this character's table skills that are not owned yet, keyed by SeqNo, the
            // same number CActive.Init matches against a skill idx.
            InActive = new Dictionary<int, TBL.Sheet.Active.Item>();
            while (enumero.MoveNext())
            {
                var skill = enumero.Current;
                if (skill.Value.charIdx != unit.idx)
                    continue;

                if (active.ContainsKey(skill.Value.SeqNo))
                    continue;

                InActive[skill.Value.SeqNo] = skill.Value;
            }
            enumero.Dispose();

            // Baseline for OnGradeUp, so only grades gained after construction open new skills.
            pGrade = unit.grade.ToInt();
        }

        /// <summary>
        /// Builds a monster unit at the given level and group. With no network record, a fresh
        /// NET.Unit is made with grade 1, and pGrade stays 0.
        /// </summary>
        public Unit(int npc, int level, UNIT_GROUP eGrp)
        {
            eGeneric = UNIT_GENERIC.NPC_UNIT;

            var tab = TBL.Manager.Inst.Data.pMonster;
            if (!tab.Items.ContainsKey(npc))
            {
                throw new System.Exception(string.Format("idx:{0}. not_existed_npc_data", npc));
            }

            var tbl = tab.Items[npc];
            _Unit_table = tbl;

            AniPrefab = tbl.Prefab;
            AniScale = tbl.Scale;

            this.eGrp = eGrp;

            iBase = new NET.Unit();
            iBase.idx = npc;
            iBase.level.SetValue(level);
            iBase.grade.SetValue(1);

            desc = Global.Pool.UnitDesc.GetObject(null);
            desc.Init(tbl);

            active = new Dictionary<int, CActive>();

            for (int i = 0; i < desc.SkillSeq.Count; ++i)
            {
                int sidx = desc.SkillSeq[i];

                // SkillSeq is read only up to its first zero, so zeros mark the end of the list; a
                // repeated index replaces the earlier entry.
                if (sidx == 0)
                    break;

                _Unit_skill = new NET.Skill();
                _Unit_skill.idx = sidx;
                _Unit_skill.level = 1;

                active[sidx] = Global.Pool.ActiveSkill.GetObject(null);
                active[sidx].Init(Idx, _Unit_skill);
            }
        }

        /// <summary>
        /// Builds a helper unit like a player character, but from the helper table and in the
        /// HELPER group, and without building InActive.
        /// </summary>
        public Unit(NET.Helper helper)
        {
            eGeneric = UNIT_GENERIC.HELP_UNIT;
            iBase = helper;

            var tab = TBL.Manager.Inst.Data.pHelper;
            if (!tab.Items.ContainsKey(Idx))
            {
                throw new System.Exception(string.Format("idx:{0}. not_existed_pc_data", Idx));
            }

            var tbl = tab.Items[Idx];

            int cos = Costume;
            if (cos > 0)
            {
                var ctbl = TBL.Manager.Inst.Data.pCostume.Items[cos];
                AniPrefab = string.Format("PC/{0}", ctbl.Prefab);
            }
            else
            {
                AniPrefab = tbl.Prefab;
            }
            AniScale = tbl.Scale;

            eGrp = UNIT_GROUP.HELPER;
            desc = Global.Pool.UnitDesc.GetObject(null);
            desc.Init(tbl);

            active = new Dictionary<int, CActive>();

            var enumer = helper.active.GetEnumerator();
            while (enumer.MoveNext())
            {
                var skill = enumer.Current;

                active[skill.Value.idx] = Global.Pool.ActiveSkill.GetObject(null);
                active[skill.Value.idx].Init(Idx, skill.Value);
            }
            enumer.Dispose();

            pGrade = helper.grade.ToInt();
        }

        public int Idx { get { return iBase.idx; } }
        public int Grade { get { return iBase.grade.ToInt(); } }
        public int Level { get { return iBase.level.ToInt(); } }

        public Dictionary<int, CActive> Active { get { return active; } }

        public UNIT_GENERIC GENERIC { get { return eGeneric; } }

        public void SetGrade(int value)
        {
            iBase.grade.SetValue( value);
            // Refreshes the cached multiplier, the constant raised to the new grade, that
            // GetGradeParam returns for the current grade. Unlike OnGradeUp, this opens no skills
            // and leaves pGrade unchanged.
            gradeParam = Mathf.Pow(Singleton<TableConst>.Instance.CHAR_GRADEUP_INC_PAR1, Grade);
        }

        public NET.Stats GameStats { get { return GetStats(); } }

        /// <summary>
        /// Looks up the user's saved stats for this character; when none exist, a new empty Stats
        /// is returned on each call, so changes to it are not kept.
        /// </summary>
        virtual protected NET.Stats GetStats()
        {
            if (Global.Data.User.GameStats.chars.ContainsKey(Idx))
                return Global.Data.User.GameStats.chars[Idx].stats;

            return new NET.Stats();
        }

        /// <summary>
        /// Returns every pooled skill and the description to their pools; after Free, active is
        /// null, so only the description is released here.
        /// </summary>
        ~Unit()
        {
            if (active != null)
            {
                var enumer = active.GetEnumerator();
                while (enumer.MoveNext())
                {
                    var skill = enumer.Current;
                    Global.Pool.ActiveSkill.ReleaseObject(skill.Value);
                }
                enumer.Dispose();
            }

            Global.Pool.UnitDesc.ReleaseObject(desc);
        }

        public int Type { get { return type; } }
        public long UUID { get { return uuid; } }
        protected Table.Sheet.Monster.Item _Unit_table;
        static protected long _uuid = 0;

        public string AniPrefab = string.Empty;

        public bool isBoss;

        /// <summary>
        /// Releases the description early and drops the skill map; this call does not return the
        /// CActive objects to their pool.
        /// </summary>
        public void Free()
        {
            Global.Pool.UnitDesc.ReleaseObject(desc);
            active = null;
        }

        protected UNIT_GROUP eGrp;
        public UNIT_GROUP Group { get { return eGrp; } }

        public UnitDesc Desc { get { return desc; } }

        public bool IsStandBy;
        /// <summary>
        /// Table skills of the character that the unit does not own yet; only the player-character
        /// constructor sets it, so it is null for the other kinds.
        /// </summary>
        public readonly Dictionary<int, TBL.Sheet.Active.Item> InActive;

        protected readonly UnitDesc desc;

        protected Dictionary<int, CActive> active;
        protected int type;

        public float AniScale;

        #region 동료 등급 업 정보
        int pGrade = 0;
        protected float gradeParam = 1;

        /// <summary>
        /// Opens one skill per grade from pGrade+1 up to Grade, taking SkillOpen[grade-1]; for
        /// example, pGrade 2 and Grade 4 read SkillOpen[2] and SkillOpen[3]. A zero entry stops the
        /// loop. Each new skill is stored in the network record under its idx as a string and in
        /// the active map. pGrade then catches up, so a repeated call adds nothing.
        /// </summary>
        protected void OnGradeUp()
        {
            for (int i = pGrade + 1; i <= Grade; ++i)
            {
                int sidx = Desc.SkillOpen[i - 1];
                if (sidx == 0)
                    break;

                var skilBase = new NET.Skill();
                skilBase.idx = sidx;
                skilBase.level = 1;
                iBase.active[sidx.ToString()] = skilBase;

                active[sidx] = Global.Pool.ActiveSkill.GetObject(null);
                active[sidx].Init(Idx, skilBase);
            }
            pGrade = Grade;

            //parameter reset
            gradeParam = Mathf.Pow(Singleton<TableConst>.Instance.CHAR_GRADEUP_INC_PAR1, Grade);
        }
        #endregion

        public int Costume
        {
            get {return getCostume(); }
            // Stores the raw value; the getter still checks it against the costume map.
            set { iBase.costume = value; }

        }
        virtual protected int getCostume()
        {
            // A costume counts only if it is positive and accepted by the user's costume map;
            // otherwise 0 is returned and the default prefab is used.
            if (iBase.costume > 0 && Global.Data.User.CostumeMap.IsValiate(iBase.costume))
                return iBase.costume;

            return 0;
        }

#region CActive
        /// <summary>
        /// Pooled wrapper for one skill: its network record, its active-table row, and a pooled
        /// ApplySkill that is built in Init and returned in CleanUp.
        /// </summary>
        public class CActive : PooledObject
        {
            protected NET.Skill iBase;
            public TBL.Sheet.Active.Item Desc;
            public int ParamIdx = 0;
            public int LoopCnt = 0;
            public object Tag;

            protected ApplySkill apply;

            public CActive() { }

            override public void CleanUp()
            {
                Global.Pool.ApplySkill.ReleaseObject(apply);
            }

            public int Idx { get { return iBase.idx; } }
            public int Level
            {
                get { return iBase.level; }
                set { iBase.level = value; }
            }

            public ApplySkill ApplySkill { get { return apply; } }

            /// <summary>
            /// iBase is stored first because Idx reads it. The whole active table is scanned for
            /// the row whose charIdx and SeqNo match; if no row matches, the enumerator is disposed
            /// and an exception is thrown.
            /// </summary>
            public void Init(int charIdx, NET.Skill iBase)
            {
                this.iBase = iBase;

                var enumer = TBL.Manager.Inst.Data.pActive.Items.GetEnumerator();

                while (enumer.MoveNext())
                {
                    var skill = enumer.Current;

                    if (skill.Value.charIdx != charIdx || skill.Value.SeqNo != Idx)
                        continue;

                    Desc = skill.Value;
                    ParamIdx = 0;

                    apply = Global.Pool.ApplySkill.GetObject(null);
                    apply.Init(skill.Value, this);

                    enumer.Dispose();
                    return;
                }
                enumer.Dispose();
                throw new System.Exception(string.Format("idx:{0}, skill:{1}. ex:__not_existed_skill", charIdx, Idx));
            }
        }
#endregion

#region Extension
        /// <summary>
        /// Uses the cached value for the current grade and computes the constant to the power of
        /// grade otherwise; for example, a constant of 1.1 at grade 2 gives 1.21.
        /// </summary>
        public float GetGradeParam(int grade)
        {
            if (grade == Grade)
                return gradeParam;
            return Mathf.Pow(Singleton<TableConst>.Instance.CHAR_GRADEUP_INC_PAR1, grade);
        }
#endregion

#region LevelUpCost
        protected Core.BigInt.BigInteger iLvCost = new Core.BigInt.BigInteger();

        /// <summary>
        /// Adds to a running total that GetLevelUpCost later reads and clears.
        /// </summary>
        public void AddLevelUpCost(Core.BigInt.BigInteger val)
        {
            iLvCost += val;
        }

        /// <summary>
        /// Returns the total in its network string form and resets it to zero, so a second call
        /// with no new costs returns the form of zero.
        /// </summary>
        public string GetLevelUpCost()
        {
            var nret = iLvCost.ToNet();
            iLvCost = 0;
            return nret;
        }
#endregion
    }
}
