/*
 * Runs a player party unit. Init copies the unit's generic type and clears the dungeon join slot.
 * The second stage faces the origin, applies costume and weapon, and picks a standby or normal
 * action routine; the third stage syncs speed, places dungeon joiners and shows the renderer.
 * Reset prepares the unit for another game mode at idle with refilled HP. The spawn helpers put
 * the unit at map-provided points and share one coroutine that idles it and plays an effect.
 * SkillProcess maps skill ids to hits, projectiles, timed damage, knockbacks, buffs, aggro and
 * summons, and AddDamageValue totals dealt damage into DamageMeter.
 */
using System.Collections;
using System.Collections.Generic;
using App.Enum;
using App.Manager;
using Core.BigInt;
using Core.Utils;
using static Global;
using Table.Sheet;
using UnityEngine;
using SceneManager = UnityEngine.SceneManagement.SceneManager;
using App.Game;
using App.Data;
using App.UI;

namespace App.Unit
{
	public class NewPC : NewGameUnit
	{
		/// <summary>
		/// A value of -1 means no dungeon join slot. Init and Reset set it back to -1, and
		/// _InItThird places the unit only in DUNGEON mode when the value differs.
		/// </summary>
		public int nDungeonCnt = -1;

		protected Vector3 spawn;
		protected WeaponAttacher weapon;
		protected Dictionary<string, Sprite> weaponMap;
		protected Sprite weaponSprite;

		/// <summary>
		/// Cleared in both _InitSecond and Reset, so the total covers only the current run.
		/// </summary>
		protected BigInteger damageMeter;

		/// <summary>
		/// Kept so that recasting the tornado skill stops the pulses still running from the
		/// previous cast.
		/// </summary>
		Coroutine co_skillTornado = null;

		///////////

		public NewPC()
		{
			// Hooks this class's stat application into the base unit's applyStatsEvt event.
			applyStatsEvt = ApplyGameStats;
		}

		public override void Init(Data.Unit unit, GameMode manager)
		{
			// The generic type is copied before base.Init, so base initialisation already sees the
			// unit's own value.
			eGENERIC = unit.GENERIC;
			nDungeonCnt = -1;

			base.Init(unit, manager);
		}

		public override void _InitSecond()
		{
			LookAt(UnityEngine.Vector3.zero);
			InitWeapon();
			ApplyCostume();

			damageMeter = 0;
			// The unit data is cast to Data.PC for its weapon index; a value of 0 or less skips
			// equipping.
			int wpnIdx = ((Data.PC)unit).Weapon;
			if (wpnIdx > 0)
				EquipWeapon(wpnIdx);

			// The standby routine is used only in scenario mode; Reset checks IsStandBy without
			// the mode test.
			if (manager.Mode == GAME_MODE.SCENARIO && unit.IsStandBy)
				iNext = StandByNext();
			else
				iNext = GetNext();
			
			if(comNavMeshUnit != null)
			{
				comNavMeshUnit.SetEnable(true);
			}

			base._InitSecond();
		}

		public override void _InItThird()
		{
			base._InItThird();
			RefreshSpeed(Global.Manager.UI.Data.GameSpeed.GetCurrentSpeed());

			if (manager.Mode == GAME_MODE.DUNGEON && nDungeonCnt != -1)
				DungeonJoinSpawn(true, nDungeonCnt);

			EnableRenderer(true);

			if (manager.IsPause)
				Pause();
		}

		public virtual void Reset(GameMode mgr)
		{
			// Reuses this unit for the given mode: navigation is cleared and both the viewer and
			// the unit object return to the origin.
			ClearNav();
			goViewer.transform.position = Vector3.zero;
			GoUnit.transform.position = Vector3.zero;

			manager = mgr;
			maxHp = 0;
			// Current HP is refilled from MaxHP after the cached maxHp field has been zeroed.
			nowHp = MaxHP;

			target = null;

			pFlashRoutine = null;
			targetFailCnt = 0;
			ignoreKeyEvent = false;

			damageMeter = 0;

			SetState(UNIT_STATE.IDLE);
			SetAni(UNIT_ANI.IDLE);

			isClearStage = false;

			// Pending timers are cancelled so that nothing scheduled in the previous run fires in
			// the new one.
			timers.CancelAllTimer();

			if (goHp != null)
				goHp.SetActive(true);

			if (hpBar != null)
				hpBar.Init(this);

			Viewer.SetActive(true);
			nDungeonCnt = -1;
			if (_DebugCharacter != null)
			{
				_DebugCharacter.SetCharInfo(unit);
			}
			
			ResetDialogue();

			ApplyCostume();
			SetCharInfo();

			// For the unit with index 1005, the current and pending skill state is cleared on
			// reset.
			if (unit.Idx.Equals(1005))
			{
				pSkill = null;
				iSkill = null;
			}

			if (unit.IsStandBy)
				iNext = StandByNext();
			else
				iNext = GetNext();
		}

		/// <summary>
		/// Acts only when _IsInit is true. The index is passed to the map unchanged, while
		/// FeverSpawn and DungeonJoinSpawn add 1, so index 0 maps to summon point 0 but to fever
		/// point 1.
		/// </summary>
		public void SummonSpawn(bool _IsInit, int _index)
		{
			if (_IsInit)
			{
				goUnit.transform.position = GameManager.Inst.Map.GetSummonSpawnPoint(_index);
				// The cached _position is kept in step with the transform after each teleport.
				_position = goUnit.transform.position;
				GameManager.Inst.StartCoroutine(SummonSpawnCoroutine());
			}
		}

		public void FeverSpawn(bool _IsInit, int _index)
		{
			if (_IsInit)
			{
				goUnit.transform.position = GameManager.Inst.Map.GetFeverSpawnPoint(_index + 1);
				_position = goUnit.transform.position;
				GameManager.Inst.StartCoroutine(SummonSpawnCoroutine());
			}
		}

		public void DungeonJoinSpawn(bool _IsInit, int _index)
		{
			if (_IsInit && goUnit != null)
			{
				goUnit.transform.position = GameManager.Inst.Map.GetDungeonJoinSpawnPoint(_index + 1);
				// Dungeon joiners are also turned 180 degrees around Y after being placed.
				goUnit.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
				_position = goUnit.transform.position;
				GameManager.Inst.StartCoroutine(SummonSpawnCoroutine());
			}
		}

		/// <summary>
		/// Shared finishing step for all three spawn helpers: it sets idle, plays effect 2 at the
		/// unit, clears the material flash and shows the viewer, all in the first frame.
		/// </summary>
		protected IEnumerator SummonSpawnCoroutine()
		{
			SetAni(UNIT_ANI.IDLE);
			SetState(UNIT_STATE.IDLE);

			if (GoUnit != null)
			{
				NewApplyEffect(2, GoUnit.transform.position);
			}

			if (pawn != null)
			{
				pawn.SetMaterialFlash(0f);
			}

			// stop character moving player...
			if(comNavMeshUnit != null)
			{
				// Navigation is disabled only when the active scene is named DungeonJoin and
				// enabled in every other scene.
				var isDungeon = SceneManager.GetActiveScene().name == "DungeonJoin" ? false : true;
				comNavMeshUnit.SetEnable(isDungeon);
			}

			if (Viewer != null)
			{
				Viewer.SetActive(true);
			}

			yield return null;
		}

		public override int CritValue()
		{
			// Draws a fresh critRandom value each call, unlike NewNPC, which steps through the
			// list in order.
			return critRandom.Next;
		}

		protected void InitWeapon()
		{
		}

		/// <summary>
		/// Index 0 is ignored. Outside PvP the weapon must be present in the UI weapon data, or a
		/// warning is logged and nothing changes. The weapon row is read from the arms table before
		/// the unit object is checked. Both prefabs are attached through the unit's WeaponAttacher,
		/// and stats are rebuilt afterwards.
		/// </summary>
		public void EquipWeapon(int idx)
		{
			if (idx == 0)
				return;

			if (manager.Mode != GAME_MODE.PVP && Global.Manager.UI.Data.Weapon.ContainsKey(idx) == false)
			{
				DebugX.LogWarning(string.Format("__dont_have_weapon. char:{0}, idx:{1}",
					Data.Idx, idx));
				return;
			}

			Arms.Item weaponInfo = Singleton<Table.Manager>.Inst.Data.pArms.Items[idx];
			if (goUnit == null)
				return;

			weapon = goUnit.GetComponent<WeaponAttacher>();
			if (weapon == null)
				return;

			weapon.AttachWeapon(weaponInfo.Prefab1, weaponInfo.Prefab2);
			// Stats are reset only after a successful attach; every early return leaves them
			// untouched.
			ResetStats();
		}

		public override Sprite GetWeaponSprite()
		{
			return weaponSprite;
		}

		public override void OnDeadEvent(float duration)
		{
		}

		protected override IEnumerator BeginFever()
		{
			yield return null;
		}

		public BigInteger DamageMeter
		{
			get { return damageMeter; }
		}

		public override void AddDamageValue(BigInteger damage)
		{
			// Accumulates every reported hit; the total is cleared only in _InitSecond and Reset.
			damageMeter += damage;
		}

		/// <summary>
		/// Sets the stand-by idle state once and yields a single frame.
		/// </summary>
		protected virtual IEnumerator StandByNext()
		{
			SetState(UNIT_STATE.STAND_BY_IDLE);
			yield return null;
		}

		protected void MoveForward()
		{
		}

		protected void MoveBackward()
		{
		}

		public override void SkillProcess(ReserveSource source, GameObject effect)
		{
			base.SkillProcess(source, effect);

			if (source.effectEvt == EffectEvent.Cast)
			{
				switch (source.skill)
				{
					case 20902:
						{
							// Only in scenario mode while the crystal check flag is unset, the
							// pawn turns toward the crystal if one is found.
							if (manager.Mode == GAME_MODE.SCENARIO && !manager.bCheckCrystal)
							{
								if(manager.NewFindCrystal() != null)
                                {
									Vector3 diff = manager.NewFindCrystal().GoUnit.transform.position - pawn.transform.position;
									// Dropping the height difference keeps the turn to yaw only.
									diff.y = 0;
									// A zero vector is skipped because Quaternion.LookRotation
									// cannot build a rotation from it.
									if (diff.sqrMagnitude != 0)
									{
										// With a lerp factor of 1 the pawn snaps straight to the
										// look rotation.
										pawn.transform.rotation = Quaternion.Lerp(pawn.transform.rotation, Quaternion.LookRotation(diff), 1);
									}
								} 
							}
						}
						break;
				}
			}
			else if (source.effectEvt == EffectEvent.Projectile)
			{
				switch (source.skill)
				{
					case 20201:
						{
							ThrowSimulator comThrowSimulator = GoUnit.GetComponent<ThrowSimulator>();
							if (comThrowSimulator == null)
							{
								comThrowSimulator = GoUnit.AddComponent<ThrowSimulator>();
							}

							// Unlike the NPC version, the effect number is set only when there is
							// a live target to shoot at.
							if (Target != null && Target.goUnit != null)
							{
								comThrowSimulator.Effect = 14;
								comThrowSimulator.Shoot(effect.transform, effect.transform.position, Target.GoUnit.transform.position, OnCompleteProjectile);
							}
						}
						break;
					case 20803:
						{
							// This projectile event ends lethal mode before throwing; the same
							// id's action event starts the tornado.
							EndLethal();

							ThrowSimulator comThrowSimulator = GoUnit.GetComponent<ThrowSimulator>();
							if (comThrowSimulator == null)
							{
								comThrowSimulator = GoUnit.AddComponent<ThrowSimulator>();
							}

							if (Target != null && Target.goUnit != null)
							{
								comThrowSimulator.Effect = 81;
								comThrowSimulator.Shoot(effect.transform, effect.transform.position, Target.GoUnit.transform.position, OnCompleteProjectile);
							}
						}
						break;
					default:
						break;
				}
			}
			else if (source.effectEvt == EffectEvent.Action)
			{
				switch (source.skill)
				{
					case 20101:
						{
							ForwardRangeHit(4f, 180f, true);
							PlaySound(301215);
						}
						break;
					case 20102:
						{
							FullRangeHit(4f, useSkill: true);
							PlaySound(301215);
						}
						break;
					case 20103:
						{
							FullRangeHit(6f, useSkill: true);
							PlaySound(301215);
						}
						break;
					case 20201:
						{
							FullRangeHit(4f, effect.transform, useSkill: true);
							PlaySound(302214);
							PlaySound(302215);
						}
						break;
					case 20203:
						{
							// All timed-damage skills share co_ContinuanceDamage, so a new cast
							// stops the running one first.
							if (co_ContinuanceDamage != null)
							{
								GameManager.Inst.StopCoroutine(co_ContinuanceDamage);
							}

							co_ContinuanceDamage = GameManager.Inst.StartCoroutine(ContinuanceDamage(3, 0.4f, useSkill: true, type: 2, 
																										dist: 20f, degree: 50f,
																										target: effect.transform));
							PlaySound(302234);
							PlaySound(302234);
						}
						break;
					case 20301:
						{
							FullRangeHit(3f, effect.transform, useSkill: true);
							PlaySound(303214);
							PlaySound(303215);
						}
						break;
					case 20302:
						{
							FullRangeHit(7f, useSkill: true);
							PlaySound(303215);
						}
						break;
					case 20303:
						{
							if (co_ContinuanceDamage != null)
							{
								GameManager.Inst.StopCoroutine(co_ContinuanceDamage);
							}

							co_ContinuanceDamage = GameManager.Inst.StartCoroutine(ContinuanceDamage(2, 1f, false, 3, 
																										5f, 0f, effect.transform, true));
							PlaySound(303215);
						}
						break;
					case 20401:
						{
							if (co_ContinuanceDamage != null)
							{
								GameManager.Inst.StopCoroutine(co_ContinuanceDamage);
							}

							co_ContinuanceDamage = GameManager.Inst.StartCoroutine(ContinuanceDamage(8, 1f, false, 3, 
																										4f, 0f, effect.transform, true));
						}
						break;
					case 20403:
						{
							if (co_ContinuanceDamage != null)
							{
								GameManager.Inst.StopCoroutine(co_ContinuanceDamage);
							}

							co_ContinuanceDamage = GameManager.Inst.StartCoroutine(ContinuanceDamage(3, 0.5f, true, 3, 
																										5f, 0f, effect.transform, true));
						}
						break;
					case 20501:
						{
							ForwardRangeHit(5f, 60f, true);
						}
						break;
					case 20502:
						{
							FullRangeHit(2f, useSkill: true);
						}
						break;
					case 20503:
						{
							if (co_ContinuanceDamage != null)
							{
								GameManager.Inst.StopCoroutine(co_ContinuanceDamage);
							}
							co_ContinuanceDamage = GameManager.Inst.StartCoroutine(ContinuanceDamage(4, 0.2f, type: 3, 
																										dist: 10f, degree: 0f,
																										target: effect.transform));
						}
						break;
					case 20601:
						{

						}
						break;
					case 20602:
						{
							// The summon comes from active slot 5; see SummonSkill below for how
							// its skill is passed on.
							SummonSkill(5);
						}
						break;
					case 20603:
						{
							// Buffs the whole party from active slot 6, and 20703 does the same.
							BuffSkill(6, BUFF_TARGET.PARTY);
						}
						break;
					case 20701:
						{
							ForwardRangeHit(4f, 120f, true);
						}
						break;
					case 20702:
						{
							// Without a current skill, the break leaves the switch and no aggro is
							// applied.
							if (pSkill == null)
							{
								break;
							}

							// The ratio is the base parameter plus per-level growth scaled by 100.
							// With Parameter[0] = 50, Value_Level = 0.01 and Level = 3, it is 50 +
							// 0.01 × 3 × 100 = 53.
							var aggroRatio = pSkill.Desc.Parameter[0] + (pSkill.Desc.Value_Level * pSkill.Level * 100F);
							AggroSkill(aggroRatio);
						}
						break;
					case 20703:
						{
							BuffSkill(6, BUFF_TARGET.PARTY);
						}
						break;
					case 20801:
						{
							if (co_ContinuanceDamage != null)
							{
								GameManager.Inst.StopCoroutine(co_ContinuanceDamage);
							}

							co_ContinuanceDamage = GameManager.Inst.StartCoroutine(ContinuanceDamage(1, 0.6f, useSkill: true, type: 2, 
																										dist: 10f, degree: 50f, target: effect.transform));
						}
						break;
					case 20802:
						{
							// The knockback duration comes from the global inspector rather than
							// from a value fixed in this call.
							KnockBackSkill(GlobalInspector.Instance.knockBackTime, 30f, 8f, 14f, true, 15f);
						}
						break;
					case 20803:
						{
							if (co_skillTornado != null)
							{
								GameManager.Inst.StopCoroutine(co_skillTornado);
							}
							// Three knockback pulses spread 360 degrees around the effect, each
							// lasting 0.8, with a 0.4 s wait between pulses.
							co_skillTornado = GameManager.Inst.StartCoroutine(SkillTornado(loopCount: 3, unitTime: 0.8f, degree: 360f, skillDist: 8f,
																							knockBackLimitDist:1f, fromTrans: effect.transform));
							PlaySound(308234);
						}
						break;
					case 20901:
						{
							ForwardRangeHit(6f, 120f, true);
							PlaySound(301215);
						}
						break;
					case 20903:
						{
							if (co_ContinuanceDamage != null)
							{
								GameManager.Inst.StopCoroutine(co_ContinuanceDamage);
							}

							co_ContinuanceDamage = GameManager.Inst.StartCoroutine(ContinuanceDamage(4, 0.2f, type: 3, 
																										dist: 10f, degree: 0f,
																										target: effect.transform));
						}
						break;
					case 20902:
						{
						}
						break;
				}
			}
			else if (source.effectEvt == EffectEvent.Etc)
			{
				switch (source.skill)
				{
					case 10201:
						{
							// Skills on the Etc event use the navigation stop distance as their
							// reach, so they hit at whatever range the unit stops at.
							ForwardRangeHit(comNavMeshUnit.StopDistance, 90f, true);
							PlaySound(302115);
						}
						break;
					case 10302:
						{
							TargetHit(comNavMeshUnit.StopDistance, false);
							PlaySound(303215);
						}
						break;
					case 10303:
						{
							if (co_ContinuanceDamage != null)
							{
								GameManager.Inst.StopCoroutine(co_ContinuanceDamage);
							}

							co_ContinuanceDamage = GameManager.Inst.StartCoroutine(ContinuanceDamage(2, 0.25f, useSkill: true, type: 2, 
																										dist: comNavMeshUnit.StopDistance, degree: 25f));
						}
						break;
				}
			}
		}

		/// <summary>
		/// Runs loopCount knockback pulses with a 0.4 s WaitForSeconds after each. For 3 pulses
		/// these start at 0, 0.4 and 0.8 s. With the default loopCount of 0, no pulse runs.
		/// </summary>
		private IEnumerator SkillTornado(int loopCount = 0, float unitTime = 0, float degree = 0, float skillDist = 0, float knockBackLimitDist = 0, Transform fromTrans = null) 
		{
			int nCount = 0;
			while (nCount < loopCount)
			{
				KnockBackSkill(unitTime, degree, skillDist, knockBackLimitDist, false, 1f, fromTrans);

				++nCount;
				yield return new WaitForSeconds(0.4f);
			}
		}

		/// <summary>
		/// Every unit in this unit's group receives the buff, including this one. The visual effect
		/// from the first buff entry is skipped for any unit whose Data.Idx matches this unit's.
		/// Nothing happens if the slot is empty.
		/// </summary>
		protected void BuffSkill(int activeIndex, BUFF_TARGET buffTarget)
		{
			var skill = unit.Active[activeIndex];
			if (skill != null)
			{
				var unitList = manager.NewGetUnitList(unit.Group);
				for (int i = 0; i < unitList.Count; ++i)
				{
					var target = unitList[i];
					target.ApplySkillBuff(buffTarget, skill);

					if (this.Data.Idx == target.Data.Idx) 
                    {
						continue; 
                    }

					target.NewApplyEffect(skill.ApplySkill.BuffList[0].Effect, Vector3.zero);
				}
			}
		}

		/// <summary>
		/// Only the first parameter is used as the summon id. The new summon's NPC data gets the
		/// summoning skill as its ActiveSkill, unlike NewNPC, which summons once per nonzero
		/// parameter.
		/// </summary>
		void SummonSkill(int activeIndex)
		{
			var skill = unit.Active[activeIndex];
			if (skill != null)
			{
				var summon = manager.AddNewSummonTest(this, (int)skill.Desc.Parameter[0]);
				((NPC)summon.Data).ActiveSkill = skill;
			}
		}
	}
}
