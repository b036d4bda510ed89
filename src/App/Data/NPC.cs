/*
 * A unit that, once given a Parent, reports the parent's game stats instead of its own.
 */
using App.Enum;
using App.Game;
using App.Net;
using App.Unit;
using Core;
using Core.Utils;
using Table;
using UnityEngine;

namespace App.Data {
	public class NPC : Unit {
		public NPC(int npc, int level, UNIT_GROUP eGrp) : base(npc, level, eGrp) {
		}

		// 상속에 상속을....
		public NewGameUnit Parent { get; set; }
		public CActive ActiveSkill { get; set; }

		protected override App.Net.Stats GetStats() {
			// Without a parent it falls back to the base unit's stats.
			if (this.Parent == null) {
				return base.GetStats();
			}
			return this.Parent.Data.GameStats;
		}
	} // class NPC
}
