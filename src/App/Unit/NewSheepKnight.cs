/*
 * Player unit whose constructor and overrides of Init, Reset, Free and SetAni each only call the
 * NewPC version, so it behaves the same as its base.
 */
using App.Data;
using App.Enum;
using App.Game;
using UnityEngine;

namespace App.Unit
{
	public class NewSheepKnight : NewPC
	{
		public NewSheepKnight()
			: base()
		{
		}

		public override void Init(Data.Unit unit, GameMode manager)
		{
			base.Init(unit, manager);
		}

		public override void Reset(GameMode mgr)
		{
			base.Reset(mgr);
		}

		public override void Free()
		{
			base.Free();
		}

		public override float SetAni(UNIT_ANI ani, int idx = 0)
		{
			return base.SetAni(ani, idx);
		}
	}
}
