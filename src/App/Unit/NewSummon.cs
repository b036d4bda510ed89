using App.Data;
using App.Enum;
using App.Game;

namespace App.Unit
{
	/// <summary>
	/// 유닛이 스킬로 불러낸 소환수. 소환한 유닛(parent)의 레벨과 편으로 싸운다.
	/// </summary>
	public class NewSummon : NewGameUnit
	{
		public NewSummon()
			: base()
		{
			eGENERIC = UNIT_GENERIC.SUMMON_UNIT;
			isSummon = true;
		}

		// spawnIdx: 소환 위치 번호 (부르는 곳은 모두 0: 소환한 유닛 자리)
		public void Init(NewGameUnit parent, int monId, GameMode manager, int spawnIdx)
		{
			NPC data = new NPC(monId, parent.Data.Level, parent.Data.Group);
			data.Parent = parent;

			base.Init(data, manager);
			InitSummon();
		}

		// 소환수별 스킬 값 준비
		protected virtual void InitSummon()
		{
		}

		public override void _InItThird()
		{
			base._InItThird();

			manager.newctrlList.AddUnit(this);

			// 소환한 유닛 자리에 나온다
			NewGameUnit parent = ((NPC)unit).Parent;
			if (goUnit != null && parent.GoUnit != null)
			{
				goUnit.transform.position = parent.GoUnit.transform.position;
				goUnit.transform.rotation = parent.GoUnit.transform.rotation;
				_position = goUnit.transform.position;
				NewApplyEffect(20, _position);
			}

			EnableRenderer(true);
			RefreshSpeed(Global.Manager.UI.Data.GameSpeed.GetCurrentSpeed());

			if (manager.IsPause)
			{
				Pause();
			}
		}

		public override int CritValue()
		{
			return critRandom.Next;
		}
	}
}
