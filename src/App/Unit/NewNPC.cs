/*
 * Runs a non-player combat unit on top of NewGameUnit. The second init stage picks a spawn style,
 * either from the unit's kind or by drawing random spawn types until the map accepts one. The
 * third stage moves the unit into the game mode's control list, spawns it, and syncs time scale,
 * speed and pause. During play, SkillProcess reacts to projectile and action events by skill id
 * with range hits, thrown projectiles, timed damage, self buffs or summons. Crit values cycle
 * through a list, and a death either schedules a delayed hide in raid mode or plays a sound.
 */
using App.Data;
using App.Enum;
using App.Game;
using App.Manager;
using App.Unit;
using Core.BigInt;
using Core.Utils;
using System.Collections;
using UnityEngine;

namespace App.Unit
{
	public class NewNPC : NewGameUnit
	{
		/// <summary>
		/// Chosen in _InitSecond and read by NPCSpawn during _InItThird, so it has to be settled
		/// before the third stage.
		/// </summary>
		public SPAWN_TYPE eSpawnType;
		/// <summary>
		/// Each draw is cast straight to SPAWN_TYPE, so the bounds given here decide which spawn
		/// types can ever be picked.
		/// </summary>
		public IntRandom random = new IntRandom(1, 8);

		/// <summary>
		/// Held only so _InitSecond can test whether the pawn has an override clip for the spawn
		/// state.
		/// </summary>
		private LDPawn.OverrideClipInfo __InitSecond_overInfo;
		/// <summary>
		/// Read position in critRandom; CritValue advances it and wraps it back to 0.
		/// </summary>
		private int _critRandPos = 0;
		/// <summary>
		/// Holds the id read on the current SummonSkill iteration; it keeps the last id read after
		/// the loop ends.
		/// </summary>
		private int _SummonSkill_summonID = 0;

		public NewNPC() :
			base()
		{
			// _InItThird calls NPCSpawn only when GENERIC equals NPC_UNIT, so subclasses that
			// change this value skip that spawn.
			eGENERIC = UNIT_GENERIC.NPC_UNIT;
		}

		public override void CleanUp()
		{
			try
			{
			}
			catch (System.Exception)
			{
			}

			base.CleanUp();
		}

		public override void Init(Data.Unit unit, GameMode manager)
		{
			base.Init(unit, manager);
		}

		/// <summary>
		/// Priority order is crystal, fever, shaman summon, then a missing pawn, with SKY for the
		/// last two. Otherwise a random spawn type is drawn only when the pawn has a spawn-state
		/// override clip, and SKY is used when it has none.
		/// </summary>
		public override void _InitSecond()
		{
			if (IsCrystal())
			{
				eSpawnType = SPAWN_TYPE.CRYSTAL;
			}
			else if (IsFever())
			{
				eSpawnType = SPAWN_TYPE.FEVER;
			}
			else if (IsShamanSummon())
			{
				eSpawnType = SPAWN_TYPE.SKY;
			}
			else if (pawn == null)
			{
				eSpawnType = SPAWN_TYPE.SKY;
			}
			else
			{
				// The presence of an override clip for State_Spawn is what lets this unit use the
				// random spawn styles.
				__InitSecond_overInfo = pawn.GetOverrideClipInfo(LDControlState.AnimationState.State_Spawn);
				if (__InitSecond_overInfo != null)
				{
					// Redraws until the value is none of GROUND_WALL, CRYSTAL or FEVER and the map
					// reports it spawnable; the break is the loop's only exit.
					while (true)
					{
						eSpawnType = (SPAWN_TYPE)random.Next;
						if (eSpawnType == SPAWN_TYPE.GROUND_WALL)
						{
							continue;
						}
						else if (eSpawnType == SPAWN_TYPE.CRYSTAL)
						{
							continue;
						}
						else if (eSpawnType == SPAWN_TYPE.FEVER)
						{
							continue;
						}
						else if (GameManager.Inst.Map.IsSpawn(eSpawnType))
						{
							break;
						}
					}
				}
				else
				{
					eSpawnType = SPAWN_TYPE.SKY;
				}
			}

			// Fever units have their viewer switched on before the base second stage runs.
			if (IsFever() && goViewer != null)
			{
				goViewer.SetActive(true);
			}

			// Runs after eSpawnType is settled on every branch above.
			base._InitSecond();
		}

		public override void _InItThird()
		{
			base._InItThird();

			if (IsFever() == false)
			{
				// Non-fever units move from the ready list into the control list; fever units stay
				// out of both steps.
				manager.newctrlList.AddUnit(this);
				manager._ReadyList.Remove(this);

				// A unit that finishes init outside the BATTLE state is marked dead immediately
				// after being registered.
				if (manager.State != STAGE_STATE.BATTLE)
				{
					SetState(UNIT_STATE.DEAD);
				}
			}

			if (GENERIC == UNIT_GENERIC.NPC_UNIT)
			{
				NPCSpawn();
			}

			if (manager.IsLethal)
			{
				// The lethal time scale is set before RefreshSpeed below, so the speed refresh
				// runs with it in place.
				fCurrentTimeScale = GlobalInspector.Instance.GAME_LETHAL_TIME_;
			}

			RefreshSpeed(Global.Manager.UI.Data.GameSpeed.GetCurrentSpeed());

			if (manager.IsPause)
			{
				// Pausing comes last so that a unit joining a paused game stays frozen after its
				// speed was applied.
				Pause();
			}
		}

		public void SetHP(string hp)
		{
			// Replaces only the current HP with a value built from the string; max HP is left as
			// it was.
			nowHp = new BigInteger(hp);
		}

		public void SetEquip(string name, string spirte)
		{
		}

		public void NPCSpawn()
		{
			NPCSpawn(eSpawnType);
		}

		/// <summary>
		/// Walks critRandom in order instead of drawing fresh values. For a list of 3 entries, the
		/// positions read are 0, 1, 2, 0, 1 and so on. Checking before the read also resets the
		/// position if the list has shrunk below it.
		/// </summary>
		public override int CritValue()
		{
			if (_critRandPos >= critRandom.Count)
				_critRandPos = 0;

			return critRandom.GetValue(_critRandPos++);
		}

		/// <summary>
		/// In raid mode the hide is delayed through a coroutine run by GameManager.Inst. In other
		/// modes a sound plays, except for units whose Data.Idx is 10002.
		/// </summary>
		public override void OnDeadEvent(float duration)
		{
			if (manager.Mode == GAME_MODE.RAID)
			{
				GameManager.Inst.StartCoroutine(WaitForOnDeadEvent(duration));
			}
			else
			{
				if (Data.Idx != 10002)
				{
					NGUITools.PlaySound(Global.Manager.Resource.LoadAudioClip(10001));
				}
			}
		}

		/// <summary>
		/// Counts duration down in this unit's scaled time each frame. With a duration of 1 and
		/// TimeScale 2, it ends after about 0.5 s of deltaTime. If something else terminates the
		/// unit first, nothing more happens; otherwise it marks the unit terminated, zeroes deadTTL
		/// and hides the viewer.
		/// </summary>
		protected IEnumerator WaitForOnDeadEvent(float duration)
		{
			float pTime = duration;
			while (pTime > 0 && isTerminated == false)
			{
				yield return null;
				pTime -= deltaTime * TimeScale;
			}

			if (isTerminated == false)
			{
				isTerminated = true;
				deadTTL = 0;
				goViewer.SetActive(false);
			}
			yield return null;
		}

		/// <summary>
		/// Faces the unit toward +x for one second of scaled time, and re-applies that facing each
		/// frame the current animation is RUN.
		/// </summary>
		protected override IEnumerator BeginFever()
		{
			float delayTime = 1f;
			LookAt(new Vector3(100f, 0f, 0f));

			while (true)
			{
				yield return null;
				delayTime -= deltaTime * TimeScale;
				if (delayTime < 0)
				{
					break;
				}

				switch (aniNow)
				{
					case UNIT_ANI.RUN:
						LookAt(new Vector3(100f, 0f, 0f));
						break;
				}
			}

			yield return null;
		}

		protected override IEnumerator BeginJump()
		{
			// Jumping reuses the fever routine unchanged.
			return BeginFever();
		}

		public IEnumerator RunAway()
		{
			yield return null;
		}


		/// <summary>
		/// The base handling always runs first; the switches below only add per-skill behaviour for
		/// projectile and action events.
		/// </summary>
		public override void SkillProcess(ReserveSource source, GameObject effect)
		{
			base.SkillProcess(source, effect);

			if (source.effectEvt == EffectEvent.Cast)
			{
			}
			else if (source.effectEvt == EffectEvent.Projectile)
			{
				switch (source.skill)
				{
					case 233504: 
						{
							// Reuses a ThrowSimulator already on the unit or adds one, so repeated
							// casts do not stack components.
							var comThrowSimulator = GoUnit.GetComponent<ThrowSimulator>();
							if (comThrowSimulator == null)
							{
								comThrowSimulator = GoUnit.AddComponent<ThrowSimulator>();
							}
							
							comThrowSimulator.Effect = 123; 
							{
								if (Target != null && Target.GoUnit != null)
								{
									// Fires only when a target with a live object exists;
									// OnCompleteProjectile is invoked by the simulator once the
									// throw completes.
									comThrowSimulator.Shoot(effect.transform, effect.transform.position, Target.GoUnit.transform.position, OnCompleteProjectile);
								}
							}
						}
						break;
				}
			}
			else if (source.effectEvt == EffectEvent.Action)
			{
				switch (source.skill)
				{
					case 210504:
						{
							ForwardRangeHit(5f, 50f, true);
						}
						break;
					case 211504:
						{
							ForwardRangeHit(6f, 20f, true);
						}
						break;
					case 213504:
						{
							if (co_ContinuanceDamage != null)
							{
								// co_ContinuanceDamage is shared by every timed-damage skill, so
								// the running one is stopped before a new one starts.
								GameManager.Inst.StopCoroutine(co_ContinuanceDamage);
							}

							co_ContinuanceDamage = GameManager.Inst.StartCoroutine(ContinuanceDamage(2, 2f, 
																										type: 2, dist: 10f, degree: 35f,
																										target: effect.transform));
						}
						break;
					case 219106:
					case 229106:
					case 239106:
						// These three skill ids share the same summon, taken from active slot 6.
						SummonSkill(6);
						break;
					case 220504:
						{
							ForwardRangeHit(5f, 120f, true);
						}
						break;
					case 222504:
						{
							if (co_ContinuanceDamage != null)
							{
								GameManager.Inst.StopCoroutine(co_ContinuanceDamage);
							}

							co_ContinuanceDamage = GameManager.Inst.StartCoroutine(ContinuanceDamage(1, 1.2f, useSkill: true, 
																										type: 3, dist: 4f, degree: 0f,
																										target: effect.transform));
						}
						break;
					case 223504:
						{
							// The buff comes from active slot 4 and is applied only when that slot
							// holds a skill.
							var skill = unit.Active[4];
							if (skill != null)
							{
								ApplySkillBuff(BUFF_TARGET.MYSELF, skill);
							}
						}
						break;
					case 230504:
						{
							ForwardRangeHit(5f, 30f, true);
						}
						break;
					case 233504:
						{
							// The same id also has a projectile case above; on the action event,
							// it hits all around the effect's position.
							FullRangeHit(3f, effect.transform, useSkill: true);
						}
						break;
				}
			}
		}

		/// <summary>
		/// Every nonzero entry in the skill's parameter list is cast to int and requested as a
		/// separate summon. For example, parameters [5001, 0, 5002] give two summons. Nothing
		/// happens when the slot is empty.
		/// </summary>
		void SummonSkill(int activeIndex)
		{
			var skill = unit.Active[activeIndex];
			if (skill != null)
			{
				for (int i = 0; i < skill.Desc.Parameter.Count; ++i)
				{
					_SummonSkill_summonID = (int)skill.Desc.Parameter[i];
					if(_SummonSkill_summonID != 0)
					{
						manager.AddNewSummonTest(this, _SummonSkill_summonID);
					}
				}
			}
		}
	}
}
