/*
 * Adds an opening routine to the player unit. Once the unit leaves standby, GetNext scans its
 * learned active skills and records the sequence-4 and sequence-5 entries, then queues the latter.
 * NextSkill returns the queued skill before the normal rotation. In scenario mode, a flag makes
 * the first FindTarget that yields a target cast a party buff from active slot 4. Init and Reset
 * clear the recorded skills.
 */
using App.Data;
using App.Enum;
using App.Game;
using Core.BigInt;
using Core.Utils;
using System.Collections;
using System.Collections.Generic;
using Table.Sheet;
using UnityEngine;

using SceneManager = UnityEngine.SceneManagement.SceneManager;

namespace App.Unit
{
	public class NewShaman : NewPC
	{
		private PC.CActive levelUp;
		private PC.CActive summon;

		/// <summary>
		/// Set in scenario mode by GetNext and cleared once the opening buff is attempted or the
		/// unit is reset.
		/// </summary>
		private bool bNeedStartSkill;

		private List<PC.CActive> listPrecedingSkill = new List<PC.CActive>();

		public NewShaman() :
			base()
		{

		}

		public override void Init(Data.Unit unit, GameMode manager)
		{
			base.Init(unit, manager);
			levelUp = null;
			summon = null;
		}

		public override void Reset(GameMode mgr)
		{
			base.Reset(mgr);
			bNeedStartSkill = false;
			levelUp = null;
			summon = null;
		}

		protected override IEnumerator GetNext()
		{
			// Waits frame by frame while the unit is on standby before any scanning happens.
			while (unit.IsStandBy)
				yield return null;

			listPrecedingSkill.Clear();
			var it = unit.Active.GetEnumerator();
			while (it.MoveNext())
			{
				var pair = it.Current;

				// Skills below level 1 are not learned and are never recorded.
				if (pair.Value.Level < 1)
					continue;

				if (pair.Value.Desc.SeqNo == 4)
					levelUp = it.Current.Value;
					
				if (pair.Value.Desc.SeqNo == 5)
					summon = it.Current.Value;
			}
			it.Dispose();
			
			if (manager.Mode == GAME_MODE.SCENARIO)
                    bNeedStartSkill = true;


            if (summon != null)
                listPrecedingSkill.Add(summon);

            // After setup, the routine is replaced with the base one, so this scan runs once per
            // GetNext start.
            iNext = base.GetNext();
		}

		public override PC.CActive NextSkill()
		{
			//warning 페버 스테이지에서는 정령의 춤 무한루프 발생할수있음
			if (manager.isFeverStage == false)
			{
				// The queue is consumed from the front and only outside fever stages; once empty,
				// the base rotation takes over.
				if (listPrecedingSkill.Count > 0)
				{
					pSkill = listPrecedingSkill[0];
					listPrecedingSkill.RemoveAt(0);
					return pSkill;
				}
			}

			return base.NextSkill();
		}

		/// <summary>
		/// Returns -1 only when x has lower ATK; equal values give 1, so this never returns 0.
		/// </summary>
		public int CompareATK(NewGameUnit x, NewGameUnit y)
		{
			var gm = manager;

			var xAtk = gm.ATK(x.Data, 0, 0);
			var yAtk = gm.ATK(y.Data, 0, 0);

			var result = xAtk - yAtk;

			if (result < 0)
				return -1;

			return 1;
		}

		public override void FindTarget(bool bOnly = false)
		{
			base.FindTarget(bOnly);

			if (target != null && bNeedStartSkill)
			{
				// The buff uses active slot 4 directly, and only when a sequence-4 skill was
				// recorded.
				if (levelUp != null)
					BuffSkill(4, BUFF_TARGET.PARTY);

				bNeedStartSkill = false;
			}
		}
	}
}
