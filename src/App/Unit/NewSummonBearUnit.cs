/*
 * Summon that picks its skill by health. While its HP percentage is above the threshold from
 * active slot 2, it uses slot 1 at normal size with its effect hidden. At or below that threshold,
 * it shows an effect, enlarges its viewer by slot 2's first parameter and uses slot 2.
 */
using App.Data;
using App.Enum;
using App.Game;
using App.Manager;
using System;
using UnityEngine;
using static App.Unit.NewGameUnit;
using Random = System.Random;

namespace App.Unit
{
	public class NewSummonBearUnit : NewSummon
	{
		private float skillCastRate;
		private float rangeModeScale;

		private GameObject EffectObject;

		public NewSummonBearUnit() : base() { }

		protected override void InitSummon()
		{
			// Both the scale and the HP threshold come from active slot 2, which must exist when
			// the summon initialises.
			this.rangeModeScale = unit.Active[2].Desc.Parameter[0];
			this.skillCastRate = unit.Active[2].Desc.SkillCast_HPRate;
		}

		public override Data.Unit.CActive NextSkill()
		{
			float result = (NowHP / MaxHP).ToFloat() * 100F;
			// For example, with a threshold of 50, HP at 60 percent keeps slot 1, and HP at 50
			// percent or less switches to slot 2.
			if (result > skillCastRate)
			{
				goViewer.transform.localScale = Vector3.one;

				if (EffectObject != null)
				{
					EffectObject.SetActive(false);
					EffectObject.transform.localScale = Vector3.one;
				}
				pSkill = unit.Active[1];
			}
			else
			{
				if (EffectObject == null)
				{
					// The effect is created on first use and then reused on later switches.
					EffectObject = ApplyEffect(6026, Vector3.zero);
				}

				EffectObject.SetActive(true);
				EffectObject.transform.localScale = Vector3.one;
				goViewer.transform.localScale = new Vector3(rangeModeScale, rangeModeScale, rangeModeScale);

				pSkill = unit.Active[2];
			}

			return pSkill;
		}

		public override void Free()
		{
			base.Free();

			// The effect object is released only if it was ever created.
			if (EffectObject != null)
				Global.Manager.Resource.Release(EffectObject);
		}
	}
}
