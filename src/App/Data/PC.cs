/*
 * Keeps a character record and its live unit state in step: grade-based skill unlocks, skill
 * levels and the equipped weapon, with most changes also reported to the global user data. A
 * temporary weapon overrides the saved one until restored, and only SetWeapon queues a server
 * request. PvP builds a fixed-stat copy from match results, and Quest holds one enumerator that
 * Next advances.
 */
using System;
using App.Enum;
using Core;
using Core.Utils;
using Protocol;
using Table;
using App.Net;
using UnityEngine;
using App.Unit;
using System.Collections.Generic;
using System.Collections;

namespace App.Data {
	public class PC : Unit {
		protected App.Net.Character character;
		/// <summary>
		/// 1 for a character, 2 for a helper; passed to OnLevelUp.
		/// </summary>
		protected int unitType;
		/// <summary>
		/// Temporary weapon override; 0 means none, so Weapon falls back to character.weapon.
		/// </summary>
		protected int pWeapon = 0;
		protected bool bModified = true;

		public PC(Character iBase) : base(iBase) {
			this.character = iBase;
			this.GradeUp(this.character.grade.ToInt());
			this.unitType = 1;
		}

		public PC(App.Net.Helper helper) : base(helper) {
			this.character = helper;
			this.GradeUp(this.character.grade.ToInt());
			this.unitType = 2;
		}

		public string Param {
			get { return this.character.param; }
			set { this.character.param = value; }
		}

		/// <summary>
		/// Does nothing without a character record; otherwise stores the level and reports it with
		/// unitType.
		/// </summary>
		public virtual void LevelUp(int level) {
			if (this.character == null) {
				return;
			}
			this.character.level.SetValue(level);
			Global.Data.User.OnLevelUp(this.Idx, level, this.unitType);
		}

		/// <summary>
		/// Walks every grade from 0 to the target and adds each active, passive and standby skill
		/// of this character whose OpenGrade is at most that grade and is not yet held; OpenGrade 0
		/// starts at level 1, others at 0. Grade 2 thus covers OpenGrade 0 to 2, and reruns skip
		/// stored skills.
		/// </summary>
		public virtual void GradeUp(int grade) {
			for (var i = 0; i <= grade; i++) {
				foreach (var item in Singleton<Table.Manager>.Inst.Data.pActive.Items) {
					if (item.Value.charIdx != Idx || i < item.Value.OpenGrade || active.ContainsKey(item.Value.SeqNo)) {
						continue;
					}
					var skill = new Skill{idx = item.Value.SeqNo, level = item.Value.OpenGrade == 0 ? 1 : 0};
					character.active[skill.idx.ToString()] = skill;
					active[item.Value.SeqNo] = Global.Pool.ActiveSkill.GetObject(null);
					active[item.Value.SeqNo].Init(Idx, new Skill(item.Value.SeqNo, skill.level));
				}
				foreach (var item in Singleton<Table.Manager>.Inst.Data.pPassive.Items) {
					if (item.Value.charIdx != Idx || i < item.Value.OpenGrade || character.passive.ContainsKey(item.Value.ID)) {
						continue;
					}
					var skill = new Skill(item.Value.ID, item.Value.OpenGrade==0 ? 1:0);
					character.passive[item.Value.ID] = skill;
				}
				foreach (var item in Singleton<Table.Manager>.Inst.Data.pStandby.Items) {
					if (item.Value.charIdx != Idx || i < item.Value.OpenGrade || character.standby.ContainsKey(item.Value.Index)) {
						continue;
					}
					var skill = new Skill(item.Value.Index, item.Value.OpenGrade==0 ? 1:0);
					character.standby[item.Value.Index] = skill;
				}
			}
			character.grade.SetValue(grade);
			// Grade multiplier, e.g. a constant of 1.1 with Grade 2 gives 1.21.
			gradeParam = Mathf.Pow(Singleton<TableConst>.Instance.CHAR_GRADEUP_INC_PAR1, (float) Grade);
			Global.Data.User.OnGradeUp(Idx, grade);
		}
		
		/// <summary>
		/// Only the kind named by skillType changes, and only for an index already held; the live
		/// skill is updated, then the record entry is read, set and stored back. Active reports
		/// OnSkillUp, passive refreshes user stats, standby reports nothing.
		/// </summary>
		public void SkillUp(int idx, int lvl, SKILL_KIND skillType) {
			if (skillType == SKILL_KIND.ACTIVE && Active.ContainsKey(idx)) {
				Active[idx].Level = lvl;
				Global.Data.User.OnSkillUp(Idx, idx);
				var active = character.active[idx.ToString()];
				active.level = lvl;
				character.active[idx.ToString()] = active;
			}
			if (skillType == SKILL_KIND.PASSIVE && Passive.ContainsKey(idx)) {
				Passive[idx].level = lvl;
				Global.Data.User.ModifyStats();
				var passive = character.passive[idx.ToString()];
				passive.level = lvl;
				character.passive[idx.ToString()] = passive;
			}
			if (skillType == SKILL_KIND.STANDBY && Standby.ContainsKey(idx)) {
				Standby[idx].level = lvl;
				var standby = character.standby[idx.ToString()];
				standby.level = lvl;
				character.standby[idx.ToString()] = standby;
			}
		}
		
		public int Weapon {
			get {
				return pWeapon == 0 ? character.weapon : pWeapon;	
			}
		}

		/// <summary>
		/// Throws unless the user owns the weapon and its arms Type matches this character's Type,
		/// then moves the equip flag from the old saved weapon to the new one.
		/// </summary>
		public void SetWeapon(int idx) {
			if (!Global.Data.User.WeaponInven.ContainsKey(idx)) {
				throw new Exception(string.Format("__not_has_weapon. idx:{0}", idx));
			}
			if (Singleton<Table.Manager>.Inst.Data.pArms.Items[idx].Type != Type) {
				throw new Exception(string.Format("__not_match_type. idx:{0}, pc:{1}", idx, Idx));
			}
			if (character.weapon > 0) {
				Global.Data.User.WeaponInven[character.weapon].SetEquip(false);
			}
			character.weapon = idx;
			Global.Data.User.WeaponInven[character.weapon].SetEquip(true);
			Global.Data.User.OnWeaponSwap(Idx, idx);
			ModifyStats();
			ApplyGameStats();
			Global.Data.User.ModifyStats();
			
			// Queued with no callback, after local state has already changed.
			Singleton<ApiTrans>.Inst.AddWaitQueue(new PcEquipWeapon.Req(Idx, idx), null);
		}

		/// <summary>
		/// Unlike SetWeapon, checks neither ownership nor type and leaves character.weapon and the
		/// server untouched.
		/// </summary>
		public void SetTempWeapon(int idx)
		{
			this.pWeapon = idx;
			if (character.weapon > 0) {
				Global.Data.User.WeaponInven[character.weapon].SetEquip(false);
			}
			Global.Data.User.WeaponInven[pWeapon].SetEquip(true);
			ModifyStats();
			ApplyGameStats();
			Global.Data.User.ModifyStats();
		}

		/// <summary>
		/// Expects a prior SetTempWeapon, since it indexes the inventory with pWeapon before
		/// clearing it to 0.
		/// </summary>
		public void RestoreTempWeapon() {
			Global.Data.User.WeaponInven[pWeapon].SetEquip(false);
			if (character.weapon > 0) {
				Global.Data.User.WeaponInven[character.weapon].SetEquip(true);
			}
			pWeapon = 0;
			
			ModifyStats();
			ApplyGameStats();
			Global.Data.User.ModifyStats();
		}

		public void ModifyStats() {
			Global.Data.User.ModifyStats();
		}

		public void ApplyGameStats() {
			Global.Data.User.ModifyStats();
		}

		public App.Net.SkillMap Passive {
			get { return character.passive; }
		}

		public App.Net.SkillMap Standby {
			get { return character.standby; }
		}
	} // class PC

	public class PvP : PC {
		/// <summary>
		/// Stats come from the match result entry for this character's Idx, so that entry must
		/// exist.
		/// </summary>
		public PvP(Character iBase, UNIT_GROUP group, Game.GameStats.Result stats, int weapon) : base(iBase) {
			if (group == UNIT_GROUP.ENEMY) {
				this.eGeneric = UNIT_GENERIC.NPC_UNIT;
				this.eGrp = UNIT_GROUP.ENEMY;
			}else {
				this.eGeneric = UNIT_GENERIC.PC_UNIT;
				this.eGrp = UNIT_GROUP.PLAYER;
			}
			this.pWeapon = weapon;
			this.gameStats = stats.chars[this.Idx].stats;
		}

		/// <summary>
		/// Level and grade stay fixed; the base constructor's GradeUp call also lands on this empty
		/// override, so no skills are unlocked.
		/// </summary>
		public override void LevelUp(int level) {

		}

		public override void GradeUp(int grade) {

		}

		protected override App.Net.Stats GetStats() {
			return this.gameStats;
		}

		protected override int getCostume() {
			// An enemy's costume is used only when positive and valid in the user's PvP costume
			// map, else 0.
			if (this.eGrp == UNIT_GROUP.ENEMY) {
				if (this.iBase.costume > 0) {
					if (Global.Data.User.pvpInfo.account.costumeMap.IsValiate(this.iBase.costume)) {
						return this.iBase.costume;
					}
				}
				return 0;
			}
			return base.getCostume();
		}

	}
	public class Quest : Singleton<Quest> {
		protected IEnumerator itar;
		public Quest() {
			itar = GetEnumerator();
		}

		/// <summary>
		/// Steps the enumerator once; after the singleton is terminated MoveNext returns false and
		/// nothing more happens.
		/// </summary>
		public void Next() {
			if (itar.MoveNext()) {
				return;
			}
		}

		protected IEnumerator GetEnumerator() {
			while (!Singleton<Quest>.IsTerminated) {
				yield return null;
			}
		}
	}
}
