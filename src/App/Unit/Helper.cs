/*
 * Runs a helper unit in battle: a per-frame coroutine (GetNext) dispatches on the unit's state to
 * pick the nearest living PC unit, follow it, run fever-box touches and play jump sequences, and
 * in scenario mode it also advances a quest timer that pays gold. The jump skill is rolled in
 * CheckJumpProbability, which fills the shared useReq and either sends it or reserves it for
 * CheckReservationJump; OnRecvAck then applies the server's gauge, rewards and stage, and sets the
 * stage state to JUMP, which GetNext reacts to. Fever is rolled and its rewards precomputed in
 * CheckFeverTime. MoveToBonus, OnClickEvent and GainRewards pay out per touch, and the
 * FeverAddTime timer ends fever through ApplyFeverReward. Timers tick through CheckTimer, scaled
 * by the unit's TimeScale.
 */
using App.Data;
using App.Enum;
using App.Game;
using App.Manager;
using App.Net;
using Core.BigInt;
using Core.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using Table;
using Table.Sheet;
using UnityEngine;

namespace App.Unit
{
	/// <summary>
	/// 도우미
	/// </summary>
	public class Helper : NewGameUnit 
	{
		/// <summary>
		/// Set through SwitchQuest; while true, HelperWorking returns at once and the quest timer
		/// does not advance.
		/// </summary>
		protected bool bStopQuest;

		/// <summary>
		/// Gold paid during the current fever. GainRewards adds to it per touch, and CheckFeverTime
		/// resets it; ApplyFeverReward formats it for the reward log.
		/// </summary>
		protected BigInteger gainGolds;
		protected int gainDiamonds;

		/// <summary>
		/// Number of automatic touches GetNext may issue during fever, 0.05 s apart. CheckFeverTime
		/// zeroes it.
		/// </summary>
		protected int autoClick;
		/// <summary>
		/// AudioSource added to the viewer in _InitSecond; MoveToBonus plays the fever music
		/// through it.
		/// </summary>
		protected AudioSource bgAudio;
		/// <summary>
		/// Scratch reference reused by the SetRefreshSpeed loop.
		/// </summary>
		private NewGameUnit __SetLethal__unit;

		/// <summary>
		/// Smallest z seen by FindTarget. It starts at 1000, so the first living PC unit with z
		/// below that becomes the target.
		/// </summary>
		private float LastZ = 1000f;
		public float _SkillTime = 0;
		/// <summary>
		/// Built with 1 and 10000. CheckJumpProbability compares one draw against jumpRate × 10000
		/// and reuses the same draw to pick the jump distance.
		/// </summary>
		public IntRandom random = new IntRandom(1, 10000, 1);

		/// <summary>
		/// Set to Active[6] in CheckJumpProbability. CheckReservationJump and OnRecvAck read its
		/// Parameter[2] gauge threshold, so they rely on that call having run first.
		/// </summary>
		public Data.Unit.CActive pJumpSkill = null;

		/// <summary>
		/// When set, the next CheckJumpProbability call goes straight to CheckReservationJump
		/// instead of rolling again.
		/// </summary>
		private bool bReservationJump = false;	//점프 예약
		private bool _bCheckJump = false;	//오토플레이중 컨티뉴 점프

		protected JumpReward jumpReward = null;

		protected Vector3 runaway;
		protected float nextMove;
		protected int moveStep;
		protected float moveX;

		/// <summary>
		/// Coroutine handle for ContinuanceJump, which runs on GameManager, so StopJumpCoroutine
		/// can stop it there.
		/// </summary>
		private Coroutine jumpCoroutine;

		public Helper()
		{
			eGENERIC = UNIT_GENERIC.HELP_UNIT;
			gainGolds = new BigInteger();
		}

		/// <summary>
		/// The unit must be a Data.PC, because the cast throws otherwise. Manager and unit are
		/// assigned before base.Init so the stats and the fever roll can run first.
		/// </summary>
		public override void Init(Data.Unit unit, GameMode manager)
		{
			this.manager = manager;
			this.unit = unit;
			((Data.PC)unit).ApplyGameStats();

			// The fever box is only rolled in scenario mode.
			if (manager.Mode == GAME_MODE.SCENARIO)
				CheckFeverTime();

			base.Init(unit, manager);
		}

		public override void _InitSecond()
		{
			SetAni(UNIT_ANI.IDLE);
			HelperSpawn();
			LookAt(Vector3.zero);
			if (goViewer != null)
				bgAudio = goViewer.AddComponent<AudioSource>();

			ApplyCostume();
			// Creates the jump gauge record when it is missing, so the jump code below can
			// dereference it.
			if (Global.Data.User.JumpParam == null)
				Global.Data.User.JumpParam = new Data.User.CharacterParam();
			base._InitSecond();
		}

		public override void _InItThird()
		{
			base._InItThird();
			EnableRenderer(true);

			// A unit created while the game is paused is paused immediately.
			if (manager.IsPause)
				Pause();

			bReservationJump = false;
		}

		public override void Free()
		{
			base.Free();
			// Silences and drops any fever music still playing.
			if (bgSoundPlay != null)
			{
				bgSoundPlay.volume = 0;
				bgSoundPlay.Stop();
				bgSoundPlay = null;
			}


		}

		/// <summary>
		/// Picks the living PC unit with the smallest z. When there is none, or the helper is
		/// within 1.2 along z of that z, the helper idles and its nav destination becomes its own
		/// position; otherwise it moves to WAITMOVE. Example: helper at z=5 with PCs at z=3 and z=8
		/// gives target z=3, a gap of 2, so WAITMOVE. While bAnimLock is set, the call returns and
		/// the target is unchanged.
		/// </summary>
		public override void FindTarget(bool bOnly = false)
		{
			if (bAnimLock) return;

			LastZ = 1000;
			target = null;

			for (int i = 0; i < manager.newctrlList.Count; i++)
			{
				BaseCtrl ctrlUnit = manager.newctrlList[i];
				switch (ctrlUnit.GENERIC)
				{
					case UNIT_GENERIC.PC_UNIT:
						{
							NewGameUnit sUpUnit = (NewGameUnit)ctrlUnit;
							if (sUpUnit.NowHP <= 0)
								continue;

							if (LastZ > sUpUnit.GoUnit.transform.position.z)
							{
								target = sUpUnit;
								LastZ = sUpUnit.GoUnit.transform.position.z;
							}
						}
						break;
				}
			}
			// The target is chosen even before object data is ready; only the state change waits
			// for it and for an active viewer.
			if (bInitObjectData == false) return;

			if (goViewer == null || goViewer.activeInHierarchy == false) return;
			if (target == null || Mathf.Abs(GoUnit.transform.position.z - LastZ) < 1.2f)
			{
				bChangeTargetFlag = false;
				SetState(UNIT_STATE.IDLE);
				SetAni(UNIT_ANI.IDLE);
				comNavMeshUnit.SetDestination(goUnit.transform.position);
			}
			else
			{
				bChangeTargetFlag = true;
				SetState(UNIT_STATE.WAITMOVE);
			}
		}

		/// <summary>
		/// 무기 데미지 업
		/// </summary>
		public void NewBeginRageMode()
		{
			// Skill 1: stops navigation, casts with the animation of Active[4], and reports one
			// step of daily-mission id 110.
			if (CheckHelperSkill(SKILL_HELPER.SKILL_1))
			{
				comNavMeshUnit.SetStop(true);

				SetState(UNIT_STATE.ATTACK);
				_SkillTime = SetAni(UNIT_ANI.SKILL_CAST, unit.Active[4].Desc.SeqNo);
				manager.SetHelperSkill(GoUnit.transform.position, Data.Idx,false,0f);

				SetRefreshSpeed(Data.Idx);

				LethalEvent = true;
                Singleton<ApiTrans>.Inst.Push(new DailyMissionProgress.Req(110, 1.ToString()), null);
            }
		}

		public void NewBeginHealMode()
		{
			// Skill 2 mirrors skill 1 with Active[5] and mission id 111. It then plays sound
			// 400000 only when the sound table holds it; the skill is already cast if that check
			// returns early.
			if (CheckHelperSkill(SKILL_HELPER.SKILL_2))
			{
				comNavMeshUnit.SetStop(true);

				SetState(UNIT_STATE.ATTACK);
				_SkillTime = SetAni(UNIT_ANI.SKILL_CAST, unit.Active[5].Desc.SeqNo);
				manager.SetHelperSkill(GoUnit.transform.position,Data.Idx,false,0f);

				SetRefreshSpeed(Data.Idx);

				LethalEvent = true;

                Singleton<ApiTrans>.Inst.Push(new DailyMissionProgress.Req(111, 1.ToString()), null);

                if (!Singleton<Table.Manager>.Inst.Data.pSound.Items.ContainsKey(400000)) return;

				PlaySound(400000);

				// The dialogue box shows only when the reborn count is strictly above the table
				// threshold.
				if (Global.Data.User.Reborn.count > TableConst.Instance.Rand_Dialogue_Need_Reborn)
				{
					Sound.Item soundinfo = Singleton<Table.Manager>.Inst.Data.pSound.Items[400000];
					Global.Manager.Battle.Scenario.CloseDialoguePanel();
					Global.Manager.Battle.Scenario.ShowDialogueBox(soundinfo.Dialogue, true);
				}
			}
		}

		/// <summary>
		/// Units whose Data.Idx equals _idx keep the caster's current time scale. Every other unit
		/// gets GAME_LETHAL_TIME_ instead.
		/// </summary>
		private void SetRefreshSpeed(int _idx)
		{
			for (int i = 0; i < Global.Manager.Battle.Now.newctrlList.Units.Count; i++)
			{
				__SetLethal__unit = Global.Manager.Battle.Now.newctrlList.Units[i];

				if (__SetLethal__unit.Data.Idx == _idx)
				{
					__SetLethal__unit.RefreshSpeed(fCurrentTimeScale);
				}
				else
				{
					__SetLethal__unit.RefreshSpeed(GlobalInspector.Instance.GAME_LETHAL_TIME_);
				}
			}
		}

		/// <summary>
		/// 예약된 점프 처리
		/// </summary>
		public void CheckReservationJump()
		{
			// Does nothing during a lethal event or without a reservation. Otherwise, after a 2.5
			// s timer (scaled by TimeScale via CheckTimer), it refreshes idx, skill and param on
			// useReq, keeping the jump distance already chosen. It sends the request and zeroes a
			// full gauge locally. The flag clears even if the gauge record or skill is missing.
			if (manager.IsLethal) return;
			if (!bReservationJump) return;

			timers.AddTimer(2.5f, delegate(object param,Core.Utils.WaitTimer.eState st)
			{
				if (Global.Data.User.JumpParam != null && pJumpSkill != null)
				{
					useReq.idx = unit.Idx;
					useReq.skill = pJumpSkill.Desc.SeqNo;
					useReq.param = NJson.Encode(Global.Data.User.JumpParam);
					Singleton<ApiTrans>.Inst.Push(useReq, OnRecvAck);

					float requireGauge = pJumpSkill.Desc.Parameter[2];
					if (Global.Data.User.JumpParam._g >= requireGauge)
					{
						Global.Data.User.JumpParam._g = 0;
						Global.Data.User.JumpParam._s = 0;
					}
				}
				bReservationJump = false;
			});
		}
		/// <summary>
		/// 점프 체크 
		/// </summary>
		public void CheckJumpProbability()
		{
			if (bReservationJump)
			{
				CheckReservationJump();
				return;
			}

			if (Global.Data.User.MaxLv <= manager.StageNo) return;	//마지막 스테이지찍은 직후 점프로 넘어가서 수집페이지 사라지는 일 있음
			if (Global.Data.User.NowMax >= manager.StageNo) return;		//이미 수집완료된 스테이지면 넘어가지 않음
			// No jump roll while the reborn count is below the table limit.
			if (TableConst.Instance.JumpLimiteRebornCount > Global.Data.User.Reborn.count) return;

			pJumpSkill = Data.Active[6];

			// Gauge gain per roll grows with skill level. Example: Parameter[0]=5,
			// Value_Level=0.5, Level=4 gives 5 + 2 = 7, which JumpRate turns into a rate.
			float gaugeUp = pJumpSkill.Desc.Parameter[0] + pJumpSkill.Desc.Value_Level * pJumpSkill.Level;
			float jumpRate = manager.JumpRate(unit, gaugeUp, true);
			bool bMiss = false;

			float requireGauge = pJumpSkill.Desc.Parameter[2];

			int randomChnce = random.Next;

			// A standby unit never misses. Otherwise jumpRate 0.3 becomes 3000: a draw of 4521
			// misses, and a draw of 2000 adds gauge.
			if (unit.IsStandBy == false && (jumpRate * 10000) < randomChnce)
				bMiss = true;
			else
			{
				if (Global.Data.User.JumpParam != null && pJumpSkill != null)
					Global.Data.User.JumpParam._g += manager.JumpGauage(unit, jumpRate, pJumpSkill.Desc.Parameter[1], true);

				// Caps the stored gauge at requireGauge once User.JumpGauge exceeds it.
				if (requireGauge < Global.Data.User.JumpGauge)
					Global.Data.User.JumpParam._g = (int)requireGauge;
			}

			if (Global.Data != null && Global.Data.User != null && Global.Data.User.JumpParam != null)
				Global.Data.User.JumpParam._s = Global.Data.User.Stage;

			target = this;
			// With a nonzero threshold, a miss or an unfilled gauge sends jump = 0, so the request
			// only carries gauge progress.
			if (Global.Data.User.JumpParam != null && requireGauge != 0
				&& (Global.Data.User.JumpParam.Gauge < requireGauge || bMiss))
			{
				useReq.jump = 0;
			}
			else
			{
				// Distance is MIN plus draw modulo the spread. Example: MIN 3, MAX 8, draw 4521:
				// 4521 % 5 = 1, so jump = 4. When MAX is not above MIN, the distance is MIN.
				float MIN = pJumpSkill.Desc.Parameter[3] + Mathf.FloorToInt(unit.GameStats[STATS.JUMP_MOVE_MIN]);
				float MAX = pJumpSkill.Desc.Parameter[4] + Mathf.FloorToInt(unit.GameStats[STATS.JUMP_MOVE_MAX]);

				useReq.jump = (int)MIN;
				if (MAX - MIN > 0.0f)
					useReq.jump += (int)((float)randomChnce % (MAX - MIN));

				LookAt(Position);

				// Stage music is muted for the jump when background music is on.
				if (Global.Data.User.Option.BackMusic > 0)
					manager.Audio.volume = 0.0f;

				ApplyEffect(9109, Vector3.zero);

				if (Global.Data.Guild.IsEnableMimic(manager.StageNo))
					Mimic.Inst.Close(false);
			}
			useReq.idx = unit.Idx;
			useReq.skill = pJumpSkill.Desc.SeqNo;
			// The param is encoded here, before the local gauge reset further down, so a sent
			// request still carries the full gauge.
			useReq.param = NJson.Encode(Global.Data.User.JumpParam);

			_bCheckJump = false;

			// A real jump needs a hit, a full gauge and a recorded stage above zero.
			if (!bMiss && Global.Data.User.JumpParam.Gauge >= requireGauge && Global.Data.User.JumpParam._s > 0)
			{
				_bCheckJump = true;
			}

			// A real jump is deferred in four cases: during a lethal event, outside BATTLE, while
			// the grow-up guide panel is open, or while the animation is not RUN or IDLE. Each
			// sets the reservation and returns without sending.
			if (manager.IsLethal && _bCheckJump)
			{
				bReservationJump = true;
				return;
			}
			else if (manager.State != STAGE_STATE.BATTLE && _bCheckJump)
			{
				bReservationJump = true;
				return;
			}
			else if (Global.Manager.UI.Panel.IsActive(UI_PANEL.GROWUP_GUIDE_PANEL) && _bCheckJump)
            {
				bReservationJump = true;
				return;
            }
			else if (aniNow != UNIT_ANI.RUN && aniNow != UNIT_ANI.IDLE && _bCheckJump)
            {
				bReservationJump = true;
				return;
            }
			else
            {
				if (Global.Data.User.JumpParam != null && _bCheckJump)
				{
					Global.Data.User.JumpParam._g = 0;
					Global.Data.User.JumpParam._s = 0;
				}
			}

			// Non-deferred calls always send, including jump = 0 progress updates.
			Singleton<ApiTrans>.Inst.Push(useReq, OnRecvAck);
		}

		/// <summary>
		/// A non-success result is thrown, caught and logged, so nothing is applied. On success,
		/// the server's gauge record replaces the local one, and the asset panel gets the filled
		/// fraction (gauge 30 with threshold 60 gives 0.5).
		/// </summary>
		protected void OnRecvAck(string result, string reply, ReqBase reqBase)
		{
			try
			{
				if (result != "success") throw new System.Exception(result);

				PcSkillUse.Ack ack = NJson.Decode<PcSkillUse.Ack>(reply);

				((Data.PC)unit).Param = ack.param;
				Global.Data.User.JumpParam = NJson.Decode<Data.User.CharacterParam>(ack.param);
				float requireGauge = pJumpSkill.Desc.Parameter[2];
				float gauge = Global.Data.User.JumpParam.Gauge / requireGauge;

				if (Global.Manager.UI.Panel.Control.ContainsKey(UI_PANEL.ASSET_PANEL))
				{
					AssetPanel control = (AssetPanel)Global.Manager.UI.Panel.Control[UI_PANEL.ASSET_PANEL];
					if (control != null)
						control.ClearJumpGauge(gauge);
				}

				// Without rewards there is no jump: the manager is told through OnPcSkill and the
				// method stops.
				if (ack.rewards == null)
				{
					manager.OnPcSkill(this, null);
					return;
				}

				jumpReward = ack.rewards;
				if (jumpReward.box != null)
				{
					foreach (KeyValuePair<string, int> pair in jumpReward.box)
						Global.Data.User.AddBoxInven(Convert.ToInt32(pair.Key), pair.Value, 0);
				}

				if (jumpReward.candy != null)
				{
					foreach (KeyValuePair<string, int> pair in jumpReward.candy)
						Global.Data.User.Assets[(ASSET)Convert.ToInt32(pair.Key)].Calculator(pair.Value, string.Empty);
				}

				manager.StopNPCSpanwCoroutine();

				target = null;
				SetState(UNIT_STATE.ATTACK);
				SetAni(UNIT_ANI.SKILL_CAST, unit.Active[6].Desc.SeqNo);
				MainCamera.Instance.SetCharCameraInfo("3001");

				manager.SetHelperSkill(GoUnit.transform.position,Data.Idx,false,0f);

				SetRefreshSpeed(Data.Idx);

				LethalEvent = true;

				// Setting JUMP makes GetNext drive BeginJump on following frames. The user stage
				// is stored as the acked stage number minus one.
				manager.State = STAGE_STATE.JUMP;
				Singleton<Platform.AppsFlyerPlatform>.Inst.maxStage = Global.Data.User.MaxLv;
				Global.Data.User.Stage = ack.stageNo - 1;
				Global.Data.User.ApplyStageReward(ack.stageReward);
				Global.Data.User.Assets[ASSET.GOLD].Calculator(ack.rewards.golds, string.Empty);

				if (Global.Data.User.Guild != 0 && Global.Data.User.GuildUUID != string.Empty)
				{
					Global.Manager.UI.Panel.UpdateGuildCandyAssetPanel();
				}
			}
			catch (System.Exception e)
			{
				AppLogger.OnException(e);
			}
		}

		/// <summary>
		/// Only the three helper skill kinds count. Each is true when unit.Active holds the enum's
		/// integer value as a key.
		/// </summary>
		public override bool CheckHelperSkill(SKILL_HELPER _SkillType)
		{
			switch (_SkillType)
			{
				case SKILL_HELPER.SKILL_1:
				case SKILL_HELPER.SKILL_2:
				case SKILL_HELPER.SKILL_3:
					if (unit.Active.ContainsKey((int)_SkillType))
						return true;
					break;
			}
			return false;
		}

		/// <summary>
		/// Creates the skill iterator lazily and returns null when none exists. In rage mode (when
		/// not summoned) the unit's RageSkill is used, or null if the unit lacks it. Otherwise the
		/// iterator advances. The previous skill's buff applications are removed before the new id
		/// is recorded.
		/// </summary>
		public override Data.Unit.CActive NextSkill()
		{
			Data.Unit.CActive castAbleJump = unit.Active[2];
			
			if (iSkill == null) iSkill = GetNextSkill();
			if (iSkill == null) return null;

			if (bRageMode && !isSummon)
			{
				if (!unit.Active.ContainsKey(unit.Desc.RageSkill))
					return null;

				pSkill = unit.Active[unit.Desc.RageSkill];
			}
			else
			{
				iSkill.MoveNext();
				pSkill = (Data.Unit.CActive)iSkill.Current;
			}

			buffs.RemoveSkillApply(lastSkillIdx);
			lastSkillIdx = pSkill.Desc.ID;

			return pSkill;
		}

		#region coroutine
		override protected IEnumerator GetNext()
		{
			// Quest gold only runs when the battle started in scenario mode, decided once when the
			// loop begins.
			bool bWorking = Global.Manager.Battle.Now.Mode == GAME_MODE.SCENARIO;
			float nextClick = 0.2f;
			float waitStoneEvent = 0;

			float _TestTime = 0f;
			while (true)
			{
				yield return null;
				// Paused frames skip all work, including dialogue, timers of state and quest time.
				if (manager.IsPause) continue;
				_TestTime += deltaTime;
				if (_TestTime > 1)
					_TestTime = 0f;

				if (pDialogue != null)
				{
					if (pDialogue.MoveNext() == false)
						pDialogue = null;
				}

				// While the stage is in JUMP, a living helper advances BeginJump each frame and
				// skips the rest of the frame until that iterator finishes.
				if (manager.State == STAGE_STATE.JUMP)
				{
					if (State != UNIT_STATE.DEAD)
					{
						if (pJump == null) pJump = BeginJump();
						if (pJump.MoveNext()) continue;
					}

					pJump = null;
				}

				if (manager.State == STAGE_STATE.FEVER)
				{
					SetState(UNIT_STATE.FEVER);
				}

				// In dungeon mode nothing below runs, so there is no state handling and no quest
				// gold.
				if (manager.Mode == GAME_MODE.DUNGEON) continue;

				if (waitStoneEvent > 0)
				{
					waitStoneEvent -= deltaTime * TimeScale;
					if (waitStoneEvent < 0)
					{
						GainStoneEffect();
					}
				}

				switch (State)
				{
					case UNIT_STATE.IDLE:
						if (manager.isFeverStage == false)
							FindTarget();
						break;
					case UNIT_STATE.WAITMOVE:
						WaitMove();
						break;
					case UNIT_STATE.MOVE:
						MoveToTarget();
						FindTarget();
						break;
					case UNIT_STATE.FEVER:
						MoveToBonus();
						// During feverState 1 the first automatic touch comes 0.2 s into fever,
						// then every 0.05 s while autoClick stays positive. This uses unscaled
						// Time.deltaTime.
						if (feverState.Equals(1))
						{
							GainRewards();
							nextClick -= Time.deltaTime;
							if (nextClick < 0f)
							{
								if (autoClick-- > 0)
								{
									OnClickEvent();
									nextClick = 0.05f;
								}
							}
						}
						break;
					case UNIT_STATE.ENDMOVE:
						if (manager.isFeverStage == false)
							EndMove();
						break;
					case UNIT_STATE.ATTACK:
						break;
				}
				if (bWorking)
					HelperWorking();
			}
		}

		/// <summary>
		/// Scaling by TimeScale makes the reservation delay and the fever duration follow the
		/// unit's own speed.
		/// </summary>
		protected override void CheckTimer(float tick)
		{
			timers.CheckTimeOut(tick * TimeScale);
		}
		
		/// <summary>
		/// Adds frame time to the shared quest timer. When it passes the cooldown, the quest reward
		/// is paid once and only the cooldown is subtracted, keeping the remainder. Example:
		/// cooldown 5, timer 5.3: pay, then 0.3 carries over. With bEffect false, the effect and
		/// progress bar are skipped but gold still pays.
		/// </summary>
		public void HelperWorking(bool bEffect = true)
		{
			if (bStopQuest) return;
			if (Global.Data.User.IsLoaded == false) return;

			double CoolTIme = GetQuestCoolTime();
			bool bQuestComp = false;
			Data.Helper _help = (Data.Helper)this.unit;

			Global.Data.User.HelperLevelUpNowTime += deltaTime;
			_help.Progress = (int)Global.Data.User.HelperLevelUpNowTime;

			if (Global.Data.User.HelperLevelUpNowTime > CoolTIme)
			{
				BigInteger Rewards = GetQuestReward();

				Global.Data.User.HelperLevelUpNowTime -= (float)CoolTIme;

				Global.Data.User.Assets[ASSET.GOLD].Calculator(Rewards, string.Empty);
				AssetApplyGold.Inst.Add(2, Data.Level, Rewards.ToNet());

				if (bEffect)
				{
					Effects.Item effItem = Singleton<Table.Manager>.Inst.Data.pEffects.Items[8001];
					ApplyEffect(effItem, Vector3.zero);
				}

				bQuestComp = true;
			}

			if (bEffect)
				Global.Manager.UI.Panel.UpdateProcessBar(Global.Data.User.HelperLevelUpNowTime, (float)CoolTIme, bQuestComp);
		}

		public double GetQuestCoolTime()
		{
			double CoolTIme = Global.Manager.Battle.Scenario.QuestCoolTime;
			// The cooldown is floored to 1 s; example: 0.4 becomes 1, so a very small cooldown
			// cannot pay out every frame.
			return (CoolTIme < 1 ? 1 : CoolTIme);
		}

		public BigInteger GetQuestReward()
		{
			return Global.Manager.Battle.Scenario.QuestReward;
		}

		protected void MoveToTarget()
		{
			try
			{
				// Follows the target only in BATTLE, scenario mode, with a valid target and no
				// crystal. Any exception drops the target and returns to IDLE.
				if (manager.State != STAGE_STATE.BATTLE) return;
				if (IsCrystal()) return;
				if (!CheckTarget()) return;
				if (manager.Mode != GAME_MODE.SCENARIO) return;
				comNavMeshUnit.SetDestination(target.goUnit.gameObject.transform.position);
				CheckAttack();
			}
			catch (System.Exception e)
			{
				SetState(UNIT_STATE.IDLE);
				target = null;
				AppLogger.OnException(e);
			}
		}

		/// <summary>
		/// A dead or missing target ends in IDLE. Otherwise the unit idles until nextMove runs out,
		/// then runs toward moveX at a random 0–1 fraction of walk speed each frame. Within 1 of
		/// moveX it sets moveStep to 1 and waits another second.
		/// </summary>
		protected void MoveToBack()
		{
			if (target == null || target.State == UNIT_STATE.DEAD)
			{
				SetState(UNIT_STATE.IDLE);
				return;
			}

			nextMove -= deltaTime;
			if (nextMove >= 0)
			{
				SetAni(UNIT_ANI.IDLE);
				return;
			}

			SetAni(UNIT_ANI.RUN);

			float abs = Mathf.Abs(Position.x - moveX);
			if (abs < 1.0f)
			{
				moveStep = 1;
				nextMove = 1;
			}
			else
			{
				float speed = (unit.Desc.WALKORRUN
					* manager.DeltaTime
					* TimeScale) * UnityEngine.Random.Range(0f, 1f);

				float dir = Position.x < moveX ? 1 : -1;

				if (goViewer != null)
					goViewer.transform.Translate(speed * dir, 0, 0);
			}
		}
		
		/// <summary>
		/// After the nextMove wait, faces runaway and moves at twice walk speed along negative
		/// local x.
		/// </summary>
		protected void RunAway()
		{
			nextMove -= deltaTime;
			if (nextMove >= 0)
				return;

			SetAni(UNIT_ANI.RUNAWAY);

			float speed = (unit.Desc.WALKORRUN
				* manager.DeltaTime
				* TimeScale) * 2;

			LookAt(runaway);
			goViewer.transform.Translate(speed * -1, 0, 0);
		}

		protected bool bFeverTime;

		protected BigInteger goldRewards;

		protected float feverX = -100f;
		protected bool bJacpotGain = false;
		protected bool bPeriodIap = false;
		protected int diaRewards;

		protected int touchCount;
		protected int nowCount;
		protected int maxCount;
		/// <summary>
		/// 0 waits for the stage to enter FEVER, 1 accepts touches, 2 fades the music out.
		/// MoveToBonus and the FeverAddTime timer set it.
		/// </summary>
		protected int feverState;

		protected float volume = 0f;
		protected float feverToIdle;
        
		protected AudioSource bgSoundPlay;

		/// <summary>
		/// One request object is shared by CheckJumpProbability and CheckReservationJump, so a
		/// deferred send reuses the distance chosen earlier.
		/// </summary>
		protected PcSkillUse.Req useReq = new PcSkillUse.Req();

		/// <summary>
		/// Re-runs spawn, costume and nav setup, re-rolls fever and drops any stored jump reward,
		/// returning the helper to IDLE.
		/// </summary>
		public void Reset()
		{
			maxHp = 0;
			nowHp = MaxHP;

			target = null;

			_ChangeAnimClip();

			SetState(UNIT_STATE.IDLE);
			SetAni(UNIT_ANI.IDLE);

			SetCharInfo();
			CheckFeverTime();

			HelperSpawn();

			ApplyCostume();
			LookAt(Vector3.zero);

			ClearNav();
			SetHP();

			jumpReward = null;
		}

		public override int CritValue()
		{
			return critRandom.Next;
		}

		public bool FeverTime { get { return bFeverTime; } }
		protected void CheckFeverTime()
		{
			bFeverTime = false;
			// Fever needs both the reborn and stage thresholds. Any fever music is stopped even
			// when the roll below is skipped.
			if (TableConst.Instance.FeverLimiteRebornCount > Global.Data.User.Reborn.count) return;
			if (TableConst.Instance.FeverLimiteStage > Global.Data.User.Stage) return;

			if (bgSoundPlay != null)
			{
				bgSoundPlay.volume = 0;
				bgSoundPlay.Stop();
				bgSoundPlay = null;
			}

			// Cooldown countdown. With a delay of 3, the next three calls decrement to 2, 1 and 0
			// and skip; the fourth reaches -1 and rolls.
			if (--Global.Info.IgnoreFever >= 0) return;

			// Chance is the table ratio plus the fever-rate shop buff × 10000, compared against a
			// draw.
			float random = (int)TableConst.Instance.STAGE_BOX_SPAWN_RATIO;
			float buff = Global.Data.User.ShopBuff[SHOP_BUFF.FEVER_RATE_UP] * 10000;

			random += buff;

			bool bGain = Global.Manager.Random.Helper.Open.Next <= random;

			if (!bGain) return;

			Global.Info.IgnoreFever = (int)TableConst.Instance.STAGE_BOX_SPAWN_DELAY;

			maxCount = (int)TableConst.Instance.STAGE_BOX_TOUCH_MAX;
			gainGolds = 0;
			gainDiamonds = 0;
			feverState = 0;
			touchCount = 0;
			nowCount = 0;
			diaRewards = 0;

			bFeverTime = true;
			bJacpotGain = false;
			bPeriodIap = false;

			goldRewards = Global.Manager.Battle.Scenario.StageGainGolds();
			// Total fever gold is the stage gold times the table multiplier cast to long.
			goldRewards *= (long)TableConst.Instance.STAGE_BOX_REWARD_PAR1;

			autoClick = 0;

			feverX = -100f;

			// With the auto-fever buff, nowCount starts at maxCount. That skips per-touch gold,
			// and ApplyFeverReward pays the whole amount instead.
			if (Global.Data.User.CheckShopBuff(SHOP_BUFF.AUTO_FEVER))
			{
				bPeriodIap = true;
				nowCount = maxCount;
			}

			int diaLimit = Global.Data.User.DanceMaxReward;
			//금일 획득 다이아 보상 최대치에 도달
			if (diaLimit <= Global.Data.User.DanceReward.Count) return;

			random = (int)TableConst.Instance.STAGE_BOX_CASH_RATIO;

			bool bDiaGainRate = Global.Manager.Random.Helper.Diamond.Next <= random;

			int vMax = (int)TableConst.Instance.STAGE_BOX_CASH_VALUE_MAX;
			int vMin = (int)TableConst.Instance.STAGE_BOX_CASH_VALUE_MIN;

			// Diamonds are vMin plus a draw modulo the range; the jackpot multiplies them by the
			// lucky amount.
			diaRewards = vMin + Global.Manager.Random.Helper.Diamond.Next % (vMax - vMin);

			if (bDiaGainRate)
			{
				bJacpotGain = true;
				diaRewards *= (int)TableConst.Instance.STAGE_BOX_CASH_Lucky_Amount;
			}


			// Capped to what is left of the daily limit. Example: limit 50, 45 already gained, 8
			// rolled: 5 paid.
			if (diaLimit < (Global.Data.User.DanceReward.Count + diaRewards))
			{
				diaRewards = diaLimit - Global.Data.User.DanceReward.Count;
			}
		}

		protected void MoveToBonus()
		{
			// While tutorial 16 is in progress on scene 1 and not waiting on its reward, fever
			// handling waits.
			if(!Global.Manager.UI.Panel.IsDoneTutorial(16)
				&& !Global.Manager.UI.Panel.IsTutorialCheckRewardWait(16)
				&& Global.Manager.UI.Panel.GetProgressTutorialIndex() == 16
				&& Global.Manager.UI.Panel.GetSceneIndex() == 1)
			{
				return;
			}

			// Starts looping fever music when background music is enabled, and stops it if the
			// option is turned off mid-fever.
			if (bgSoundPlay == null && Global.Data.User.Option.BackMusic > 0)
			{
				manager.Audio.volume = 0.0f;
				bgSoundPlay = bgAudio;
				int music = 10002;
				bgSoundPlay.clip = Global.Manager.Resource.LoadAudioClip(music);
				bgSoundPlay.loop = true; volume = 1f;
				bgSoundPlay.volume = volume;
				bgSoundPlay.Play();
			}
			else if (bgSoundPlay != null && Global.Data.User.Option.BackMusic == 0)
			{
				bgSoundPlay.volume = 0;
				bgSoundPlay.Stop();
				bgSoundPlay = null;
			}

			switch (feverState)
			{
				case 0:
					if (feverX == -100f)
						feverX = manager.CameraTarget + 12f;

					if (manager.State == STAGE_STATE.FEVER)
					{
						feverState = 1;
						manager.State = STAGE_STATE.FEVER;

						// For a first-life player on stage 7, the touch timer is not started here.
						if (Global.Data.User.Reborn.count == 0 && Global.Data.User.Stage == 7)
							return;
						
						FeverAddTime();						
					}
					break;
				case 1:
					break;
				case 2:
					{
						if (bgSoundPlay != null)
						{
							// Fades 0.01 per frame while raising stage music to 1 − volume; from 1
							// that takes about 100 frames.
							volume -= 0.01f;
							manager.Audio.volume = 1 - volume;
							bgSoundPlay.volume = volume;
							if (volume == 0f)
							{
								bgSoundPlay.volume = 0;
								bgSoundPlay.Stop();
								bgSoundPlay = null;
							}
						}

						if(target == null)
                        {
							SetState(UNIT_STATE.IDLE);
							return;
                        }
                        else
                        {
							feverToIdle -= Time.deltaTime;
						}
							

					}
					break;
			}
		}

		/// <summary>
		/// Auto fever lasts as long as the fever animation; otherwise it uses the table touch time,
		/// halved when no diamonds are due. Example: 10 s becomes 5 s.
		/// </summary>
		public void FeverAddTime()
		{
			float sec = SetAni(UNIT_ANI.FEVER);
			if (!bPeriodIap)
			{
				sec = Singleton<Table.Manager>.Inst.Data.pCONST.Items["STAGE_BOX_TOUCH_TIME"].Value;
				if (diaRewards == 0)
					sec /= 2;
			}

			timers.AddTimer(sec, delegate(object param,Core.Utils.WaitTimer.eState st)
			{
				try
				{
					manager.State = STAGE_STATE.BATTLE;
					feverToIdle = 2f;
					feverState = 2;
				}
				catch (System.Exception e)
				{
					AppLogger.OnException(e);
				}
				finally
				{
					SetAni(UNIT_ANI.IDLE);
					ApplyFeverReward();
				}
			});
		}

		//클릭 이벤트 전송
		protected void GainRewards()
		{
			if (!feverState.Equals(1))
				return;

			// When all touches are used and no diamonds remain, the unit's timers are cancelled
			// unless auto fever is active.
			if (maxCount.Equals(nowCount) && diaRewards.Equals(0))
			{
				if (!bPeriodIap) timers.CancelAllTimer(false);
				return;
			}

			if (nowCount < maxCount)
			{
				int click = touchCount - nowCount;
				nowCount = touchCount;

				// The last touch is kept for diamonds when any are due. Example: goldRewards 1000,
				// maxCount 10 with diamonds gives maxNow 9; two new touches pay 1000 / 9 × 2,
				// about 222.
				int maxNow = (diaRewards > 0 ? maxCount - 1 : maxCount);

				BigInteger gainGold = (goldRewards / maxNow * click).Round();
				if (gainGold > 0)
				{
					Global.Data.User.Assets[ASSET.GOLD].Calculator(gainGold, string.Empty);
					gainGolds += gainGold;

					AssetApplyGold.Inst.Add(3, Data.Level, gainGold.ToNet());
				}
			}
			else if (diaRewards >= 0)
			{
				// Diamonds pay once when touches reach maxCount; zeroing diaRewards sends the next
				// frame to the branch above. Auto fever pays them on the first frame without the
				// effect.
				gainDiamonds = diaRewards;
				diaRewards = 0;

				Global.Data.User.Assets[ASSET.DIAMOND].Calculator(gainDiamonds, string.Empty);

				if (bPeriodIap) return;

				GainDiamondEffect();
				manager.smileBoxUnit = null;
			}
		}

		protected void ApplyFeverReward()
		{
			// Auto fever pays the entire fever gold here instead of per touch.
			if (Global.Data.User.CheckShopBuff(SHOP_BUFF.AUTO_FEVER))
			{
				gainGolds = goldRewards.Round();
				Global.Data.User.Assets[ASSET.GOLD].Calculator(gainGolds, string.Empty);

				AssetApplyGold.Inst.Add(3, Data.Level, gainGolds.ToNet());
			}

			rewardGold = gainGolds.ToDisplay(false);

			HelperDanceReward.Req req = new HelperDanceReward.Req();
			// Only diamonds are sent; gold was already credited locally. The daily count rises
			// before the reply, and the reply replaces it.
			req.golds = "0";
			req.diamonds = gainDiamonds;

			Global.Data.User.DanceReward.Inc(gainDiamonds);

            Singleton<ApiTrans>.Inst.AddWaitQueue(req, OnRewardResp);

			bPeriodIap = false;
		}

		private string rewardGold = string.Empty;

		protected void OnRewardResp(string result, string reply, ReqBase reqBase)
		{
			// An error result throws before the daily count and diamond balance are synced from
			// the server.
			Singleton<ApiTrans>.Inst.IfErrorThrowException(result);
			HelperDanceReward.Ack ack = NJson.Decode<HelperDanceReward.Ack>(reply);

			Global.Data.User.DanceReward.Set(ack.daily);

			if (ack.remain != null)
				Global.Data.User.Assets[ASSET.DIAMOND].SetCost(ack.remain.value);

			HelperDanceReward.Req req = (HelperDanceReward.Req)reqBase;
			Global.GLog_FeverReward(Global.Data.User.Stage, rewardGold, req.diamonds);
		}

		/// <summary>
		/// 클릭 이벤트 발생. 카운트 증가 및 이베트 처리 
		/// </summary>
		public void OnClickEvent()
		{
			// Touches count only in feverState 1 and are capped at maxCount; the gold effect plays
			// on every accepted call.
			if (feverState != 1) return;
			if (touchCount < maxCount) touchCount++;

			GainGoldEffect();
		}

		/// <summary>
		/// 클릭 이벤트 발생. 카운트 증가 및 이베트 처리 과 이펙트 생성	
		/// </summary>
		public void OnClickTouchEffect(Vector3 _vPos)
		{
			OnClickEvent();
			if (feverState != 1) return;
			NewApplyEffect(97, _vPos);
		}

		protected void GainGoldEffect()
		{
			if (manager.smileBoxUnit != null && manager.smileBoxUnit.pawn != null)
			{
				manager.smileBoxUnit.NewApplyEffect(127, Vector3.zero);
			}

			NGUITools.PlaySound(Global.Manager.Resource.LoadAudioClip(10004));
		}

		protected void GainStoneEffect()
		{
			try
			{
				NGUITools.PlaySound(Global.Manager.Resource.LoadAudioClip(10004));
			}
			catch(Exception ex)
			{
				DebugX.LogWarning(string.Format("GainStoneEffect. idx:{0}, ex:{1}", unit.Idx, ex.Message));
			}
		}

		public void SwitchQuest(bool bSwitch)
		{
			bStopQuest = bSwitch;
		}

		protected void GainDiamondEffect()
		{
			try
			{
				// A jackpot uses a different effect id on the smile box.
				int CEvt = bJacpotGain ? 126 : 125;

				if (manager.smileBoxUnit != null && manager.smileBoxUnit.pawn != null)
				{
					manager.smileBoxUnit.NewApplyEffect(CEvt, Vector3.zero);
				}
			}
			catch(Exception ex)
			{
				DebugX.LogWarning(string.Format("GainDiamondEffect. idx:{0}, ex:{1}", unit.Idx, ex.Message));
			}
		}
		#endregion

		#region SkillHelper

		public override void SkillProcess(ReserveSource source, GameObject effect)
		{
			base.SkillProcess(source, effect);
			// Only the Action event does work: it logs the skill by game mode, then applies the
			// skill by id.
			if (source.effectEvt == EffectEvent.Cast)
			{
			}
			else if (source.effectEvt == EffectEvent.Projectile)
			{
			}
			else if (source.effectEvt == EffectEvent.Action)
			{
				if (Global.Manager.Battle.Now.Mode == GAME_MODE.SCENARIO)
				{
					Global.GLog_UseSkillScenario(Global.Data.User.Stage, source.skill);
				}
				else if (Global.Manager.Battle.Now.Mode == GAME_MODE.DUNGEON)
				{
					Global.GLog_UseSkill(source.skill);
				}
				switch (source.skill)
				{
					case 20001:
						// Gives every PC unit rage mode from this helper's Active[4].
						for (int j = 0; j < manager.newctrlList.Units.Count; j++)
						{
							NewGameUnit helpUnit = manager.newctrlList.Units[j];
							if (helpUnit.GENERIC == UNIT_GENERIC.PC_UNIT)
							{
								helpUnit.BeginRageMode(this.Data.Active[4]);
								helpUnit.NewApplyEffect(91, Vector3.zero);
							}
						}
						break;
					case 20002:
                        {
							// Scans Active[5]'s buffs for type 1, target 2, stat 1 or 16; the last
							// match wins. Example: Apply_Value 10, Apply_Level 2, level 3 gives
							// (10 + 4) × 0.01 = 0.14.
							bool bHpHeal = false;
							float fValue = 0.0f;
							BigInteger healValue = 0;
							Data.Unit.CActive healer = this.Data.Active[5];
							if (healer.ApplySkill.BuffList != null)
                            {
								Table.Ganerate.BuffList buffList = healer.ApplySkill.BuffList;
								for(int i=0; i<buffList.Count; i++)
                                {
									Table.Sheet.Buff.Item item = buffList[i];
									if(item.Type == 1)
                                    {
										if(item.Target == 2)
                                        {
											if (item.Stat_Type == 1 || item.Stat_Type == 16)
											{
												bHpHeal = true;
												fValue = (item.Apply_Value + (item.Apply_Level * (healer.Level - 1))) * 0.01f;
											}
                                        }
                                    }
                                }
                            }

							for (int j = 0; j < manager.newctrlList.Units.Count; j++)
							{
								NewGameUnit helpUnit = manager.newctrlList.Units[j];

								if (bHpHeal)
								{
									// Heals living player and helper units by MaxHP times the
									// converted fraction, capped at MaxHP, and updates their HP
									// bar.
									if (helpUnit.Data.Group == UNIT_GROUP.PLAYER || helpUnit.Data.Group == UNIT_GROUP.HELPER)
									{
										if (helpUnit.State == UNIT_STATE.DEAD) continue;
										helpUnit.NewApplyEffect(94, Vector3.zero);
										healValue = helpUnit.NowHP + (helpUnit.MaxHP * (BigInteger)fValue);
										if (healValue > helpUnit.MaxHP)
											healValue = helpUnit.MaxHP;
										if (helpUnit.MaxHP >= healValue)
										{
											helpUnit.SetHP(healValue);
											helpUnit.HpBar.MoveBar((helpUnit.NowHP / helpUnit.MaxHP).ToFloat());
										}
									}
								}
							}
						}
						break;
					case 20003:
						NewApplyEffect(96, Vector3.zero);

						// Runs on GameManager, so StopJumpCoroutine must stop it there.
						jumpCoroutine = GameManager.Inst.StartCoroutine(ContinuanceJump());
						break;
				}
			}
		}

		public void StopJumpCoroutine()
		{
			if (jumpCoroutine != null)
			{
				GameManager.Inst.StopCoroutine(jumpCoroutine);
				jumpCoroutine = null;
			}
		}

		/// <summary>
		/// After a delay scaled by the game-speed factor, puts this helper and every player unit
		/// into the jump animation and state. About 0.4 s later (scaled) it starts the scene
		/// change, reloads the scenario at the user's current stage and switches the camera.
		/// </summary>
		IEnumerator ContinuanceJump()
		{
			yield return new WaitForSeconds(GlobalInspector.Instance.TestJumpTime * Global.Manager.UI.Data.GameSpeed.GetReversCurrentSpeed());
			SetAni(UNIT_ANI.JUMP);
			SetState(UNIT_STATE.JUMP);
			if (GoUnit != null) NewApplyEffect(2, GoUnit.transform.position);
			NewUnitList pList = manager.NewGetUnitList(UNIT_GROUP.PLAYER);
			pList.ForEach(delegate (NewGameUnit _unit)
			{
				if (_unit == null) return;
				_unit.SetAni(UNIT_ANI.JUMP);
				_unit.SetState(UNIT_STATE.JUMP);
				_unit.NewApplyEffect(2, _unit.GoUnit.transform.position);
			});
			yield return new WaitForSeconds(0.4f * Global.Manager.UI.Data.GameSpeed.GetReversCurrentSpeed());
			Global.Manager.UI.Panel.StartSceneChange();
			if (Global.Manager.Battle.Scenario != null)
			{
				Global.Manager.Battle.Scenario.LastStageNo = Global.Data.User.Stage;
				Global.Manager.Battle.Scenario.LoadForce(Global.Data.User.Stage, false);
			}
			MainCamera.Instance.ChangeCamera();
		}
#endregion
	}
}
