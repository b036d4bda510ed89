/*
 * Runs a regular dungeon as a GameMode. Load builds the player units, helpers and enemy list from
 * the dungeon's table rows and schedules readyEvt. OnReady sends the begin request and starts the
 * time limit. The begin reply stores a game key in the reused clear request. GetNextTick is a
 * per-frame coroutine driving the STAGE_STATE machine: during BATTLE it counts down the time limit
 * and the auto-mode timer, and on END or FAIL it either reloads the same dungeon in auto mode or
 * ends the run. The stat overrides scale enemy HP, hit and dodge by level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Core.Utils;
using App.Net;
using App.Enum;
using App.Unit;
using App.Data;
using Table;
using Table.Sheet;
using Core.BigInt;


namespace App.Game
{
	/// <summary>
	/// 일반 던젼 데이터
	/// </summary>
	public class Dungeon : GameMode
	{
		/// <summary>
		/// Both requests are kept and reused across runs. OnReady clears and refills the begin
		/// request's joins and buffs, and OnBeginRecv writes gameKey into the clear request before
		/// EndProcess sends it.
		/// </summary>
		private DungeonBegin.Req dungeonBegin = new DungeonBegin.Req();
		private DungeonClear.Req dungeonClear = new DungeonClear.Req();

		/// <summary>
		/// Looked up in Load from the dungeon index and MaxLevel. pLevel supplies the map, enemy
		/// level data, repeat count, HP ratio and the hit/dodge scaling used below.
		/// </summary>
		private Table.Sheet.DungeonBasicData.Item desc = null;
		private App.Net.Dungeon dungeon;
		private Table.Sheet.DungeonLevelInfo.Item pLevel;

		/// <summary>
		/// Set in OnReady when bEnd is already true, so that EndProcess reports the end locally
		/// instead of sending another clear request.
		/// </summary>
		private bool bAlreadyEnd = false;

		/// <summary>
		/// Auto-mode countdown in seconds. Load seeds it only while it is exactly 0, so a running
		/// countdown carries over when auto mode reloads the dungeon.
		/// </summary>
		private float fDungeonAutoTime = 0;

		public Dungeon() : base(GAME_MODE.DUNGEON)
		{
			destX = 0.1f;
		}

		public DungeonClear.Req ClearReq { get { return dungeonClear; } }

		private float remainTime = 0;
		/// <summary>
		/// The countdown can drop below zero within a frame before GetNextTick pins it, so readers
		/// get 0 instead of a negative value.
		/// </summary>
		public float RemainTime
		{
			get { return remainTime < 0 ? 0f : remainTime; }
		}

		public float DungeonAutoTime
		{
			get { return fDungeonAutoTime < 0 ? 0f : fDungeonAutoTime; }
		}

		/// <summary>
		/// Lets GameTimeOut fire only once. It is reset each time the coroutine starts.
		/// </summary>
		bool isTimeout = false;
		/// <summary>
		/// Yields one frame, then acts on State. lethalTime only decreases while not paused, but
		/// remainTime below is reduced by Time.deltaTime times TimeScale whether or not the game is
		/// paused.
		/// </summary>
		protected override IEnumerator GetNextTick()
		{					
			isTimeout = false;
			while(true)
			{
				yield return null;

				if(false == IsPause)
				{
					lethalTime -= deltaTime;					
				}
				
				switch(State)
				{
				case STAGE_STATE.READY:
					Works();
					break;

				case STAGE_STATE.BATTLE:	
					// Advances the dialogue enumerator one step per frame and drops it once it
					// reports no more steps.
					if(pDialogue != null && pDialogue.MoveNext() == false)
					{
						pDialogue = null;
					}

					remainTime -= Time.deltaTime * TimeScale;
				
					// The auto countdown uses Time.deltaTime without TimeScale, so game speed does
					// not shorten it. When it passes zero, the scenario-end request is pushed and
					// the countdown restarts from AutoDungeonTickTime.
					if(Global.Manager.UI.Data.Dungeon.IsAuto && !Global.Manager.UI.Data.Dungeon.IsAutoComplete)
					{									
						fDungeonAutoTime -= Time.deltaTime;
						
						if(fDungeonAutoTime < 0)
						{
							DungeonAutoScenarioEndOnce.Req req = new DungeonAutoScenarioEndOnce.Req();
							req.iIdx = dungeon.Index;
							Singleton<ApiTrans>.Inst.Push(req, AckDungeonAutoScenarioEndOnce);							
							
							Global.Manager.UI.Data.Dungeon.EndAutoStage();

							fDungeonAutoTime = Global.Manager.UI.Data.Dungeon.AutoDungeonTickTime;							
							Global.Manager.UI.Data.Dungeon.SetCompleteAutoDungeonTime(0);
						}
					}

					// Example: with a Dungeon_TimeLimit of 90 and a TimeScale of 2, the limit is
					// reached after about 45 seconds. remainTime is then pinned to 0 and every
					// player unit is forced to die.
					if(false == isTimeout && remainTime <= 0)
					{
						remainTime = 0;
						GameTimeOut();
						isTimeout = true;
					}
						
					Works();
					break;
					
				case STAGE_STATE.END:
					// In auto mode, a cleared run waits half a second and then reloads the same
					// dungeon. The coroutine is suspended during the wait, so no other state is
					// handled until it finishes.
					if(Global.Manager.UI.Data.Dungeon.IsAuto)
					{
						yield return new WaitForSeconds(0.5f);
						
						Load(dungeon);
						State = STAGE_STATE.IDLE;
						
					}
					else
					{
						EndProcess();
					}
					break;
				case STAGE_STATE.ENDMOVE:
					Works();
					break;
				case STAGE_STATE.FAIL:
					// In auto mode, a failed run goes to IDLE before the wait so it is not handled
					// again, then stops NPC spawning and reloads. In manual mode, a failed end is
					// reported with no ack.
					if(Global.Manager.UI.Data.Dungeon.IsAuto)
					{
						State = STAGE_STATE.IDLE;
						CheckEnablePC();
						StopNPCSpanwCoroutine();
						yield return new WaitForSeconds(0.5f);
						Load(dungeon);
					}
					else
					{
						OnEnd(pLevel.ID, false, mode, null);
						State = STAGE_STATE.IDLE;
					}
					break;
				default:
					break;
				}
			}
		}


		/// <summary>
		/// Reached after Load. If bEnd is still set, the run was already cleared, so it goes
		/// straight to END for settlement. Otherwise it fills the begin request from the dungeon
		/// (index, last stage, max level, joins, and the shop time buffs when user data is loaded),
		/// pushes it, and starts remainTime from the table time limit.
		/// </summary>
		protected override void OnReady(object sender, WaitTimer.eState st)
		{
			if(bEnd == true)
			{
				// 이미 던젼 클리어를 해서 결산을 다시 받아야 한다.
				bAlreadyEnd = true;
				State = STAGE_STATE.END;
				OnClear(stageNo);
				return;
			}

			bAlreadyEnd = false;
			dungeonBegin.idx = dungeon.Index;
			dungeonBegin.stageNo = dungeon.LastStage;
			dungeonBegin.level = dungeon.MaxLevel;

			dungeonBegin.joins.Clear();
			for(int i = 0; i < dungeon.Joins.Count; ++i)
			{
				dungeonBegin.joins.Add(dungeon.Joins[i]);
			}

			dungeonBegin.buffs.Clear();
			if( Global.Data.User.IsLoaded )
			{
				List<Net.Shop> timeBuffs = Global.Data.User.ShopTimeBuff;
				for( int i=0; i<timeBuffs.Count; ++i )
				{
					Net.Shop buff = timeBuffs[i];
					dungeonBegin.AddBuffTime( buff.Index, (int)buff.TTL, (int)buff.CoolTime, buff.time );
				}
			}

			if(dungeonBegin != null && Singleton<ApiTrans>.Inst != null)
				Singleton<ApiTrans>.Inst.Push(dungeonBegin, OnBeginRecv);

			remainTime = Singleton<TableConst>.Instance.Dungeon_TimeLimit ; 
				
			base.OnReady(sender, st);					
		}


		/// <summary>
		/// On any result other than "success", pauses the game and shows a popup whose action loads
		/// the "Scenario" scene. On success, it copies gameKey into the clear request and updates
		/// the dungeon ticket. Exceptions are only logged.
		/// </summary>
		protected void OnBeginRecv(string result, string reply, ReqBase reqBase)
		{
			try
			{
				if (result != "success") {
					Pause ();

					Action tempAction = () => 
					{
						Global.Manager.UI.Panel.LoadScene("Scenario", false);
					};

					Global.Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL, new object[]{
						Global.Manager.UI.Util.UIText("UI_ETC_140"),
						Global.Manager.UI.Util.UIText(result),
						tempAction
					});

					return;
				}

				DungeonBegin.Ack ack = NJson.Decode<DungeonBegin.Ack>(reply);
				ClearReq.gameKey = ack.gameKey;
				Global.Data.User.DungeonTicket.Set(ack.ticket);
			}
			catch(Exception e)
			{
				AppLogger.OnException(e);
			}
		}

		public void LoadSceneStart(App.Net.Dungeon data)
		{
			// Keeps the coroutine handle in ___InitCorutine. _LoadCorutine removes everything,
			// waits 0.3 seconds, then calls Load.
			___InitCorutine = GameManager.Inst.StartCoroutine( _LoadCorutine(data) );
		}

		private IEnumerator _LoadCorutine(App.Net.Dungeon data)
		{
			RemoveAll();
			yield return new WaitForSeconds(0.3f);
			Load(data);
		}

		/// <summary>
		/// Resets shop and subscription buffs, builds units for the run, and schedules readyEvt. st
		/// collects three phase timestamps that are logged as seconds since s_sec.
		/// </summary>
		public void Load(App.Net.Dungeon data)
		{
			Global.Data.User.ResetShopBuff();
			Global.Data.User.ResetSubscriptionBuff();

			List<float> st = new List<float>();
			float s_sec = Time.realtimeSinceStartup;

			this.dungeon = data;

			desc = Singleton<Table.Manager>.Inst.GenData.Dungeon.Get(data.Index, data.MaxLevel);
			pLevel = Singleton<Table.Manager>.Inst.GenData.DungeonLevelMapInfo.Find(desc.DungeonLevelSetID, data.MaxLevel);
			stageNo = pLevel.ID;
			stageNo = 1;
			
			StopPC();
			
			GameManager.Inst.Map.SetNextStage( stageNo, Mode, pLevel.MapID );
			
			GameManager.Inst.PlayBGM( 10005 );
				
			NewInitPC(data.Joins);			
			NewInitHelper();
			st.Add(Time.realtimeSinceStartup);

			// bEnd is cleared here so that the next OnReady starts a new run instead of
			// re-requesting settlement.
			bEnd = false;
			NewInitDungeonNPC();

			// Seeds the auto countdown from CompleteAutoDungeon, falling back to
			// AutoDungeonTickTime when that value is 0.
			if (Global.Manager.UI.Data.Dungeon.IsAuto && fDungeonAutoTime == 0f) {
				fDungeonAutoTime = Global.Manager.UI.Data.Dungeon.CompleteAutoDungeon;
				if (fDungeonAutoTime == 0f) {
					fDungeonAutoTime = Global.Manager.UI.Data.Dungeon.AutoDungeonTickTime;
				}
			}

			st.Add(Time.realtimeSinceStartup);
			timers.AddTimer(0.2f, readyEvt);

			CheckLoadStage();
			OnLoad(pLevel.ID);
			st.Add(Time.realtimeSinceStartup);


			foreach( float ts in st )
			{
				AppLogger.Debug("Dungeon.Load. ts:{0:F}", ts-s_sec);
			}

			Global.Manager.Battle.Now.SetSpeedUnit();
		}


		#region Init

		/// <summary>
		/// 주인공 유닛 초기화
		/// </summary>
		protected void NewInitPC(List<int> joins)
		{
			// For each joined index found in CharacterInven, reuses the existing unit via Reset or
			// allocates one from the pool and inits it with the character's PC data, marked not
			// standby. The sum of MaxOffHP over those units is stored as the user's TotalHP.
			// Indices missing from the inventory are logged and skipped.
			float maxX = -10;
			BigInteger totalHP = (BigInteger)0f;
			for(int i=0; i<joins.Count; ++i)
			{
				int joinIdx = joins[i];
				if( false == Global.Data.User.CharacterInven.ContainsKey(joinIdx) )
				{
					DebugX.LogWarning(string.Format("InitPC. idx:{0}. not_existed_pc", joinIdx));
					continue;
				}	


				NewPC unit = null;
				if( (unit=(NewPC) newctrlList.GetPC(joinIdx)) != null )
				{
					unit.Reset(this);
					totalHP += MaxOffHP(unit.Data);
				}
				else
				{
					App.Net.Character info = Global.Data.User.CharacterInven[joinIdx];

					unit = (NewPC)Global.Pool.NewAllocPC(joinIdx);
					App.Data.PC pc = info.Tag;
					pc.IsStandBy = false;

					unit.Init(pc, this);
					newctrlList.AddUnit(unit);

					if(maxX < unit.Position.x)
						maxX = unit.Position.x;

					totalHP += MaxOffHP( pc);

				}
			}
			
			Global.Data.User.TotalHP = totalHP;
		}
		
		/// <summary>
		/// 던전 몬스터 초기화
		/// </summary>
		protected void NewInitDungeonNPC()
		{
			// Auto mode picks an AutoLevelData entry by AutoCurStageCnt modulo the number of
			// entries that exist in pLevelDesign. For example, with 3 such entries and
			// AutoCurStageCnt 4, it picks entry 1. Auto mode uses AutoMonsterLevel; manual mode
			// uses LevelData and MonsterLevel.
			int nLevelData = 0;
			
			bool bIsAuto = Global.Manager.UI.Data.Dungeon.IsAuto;
			if( bIsAuto == true )
			{
				int iCnt = 0;
				for(int i = 0; i < pLevel.AutoLevelData.Count; i++)
				{
					if(false == Singleton<Table.Manager>.Inst.Data.pLevelDesign.Items.ContainsKey(pLevel.AutoLevelData[i]))
					{
						continue;
					}
				
					iCnt++;			
				}		
			
				int CurStageCnt = Global.Manager.UI.Data.Dungeon.AutoCurStageCnt;
				
				int iStage = CurStageCnt % iCnt;
				if(iStage < 0 || iStage > iCnt)
				{
					iStage = 0;
				}
				
				int pos = iStage;
				nLevelData = pLevel.AutoLevelData[pos];
				monLv = (int)pLevel.AutoMonsterLevel;
			}
			else
			{
				nLevelData = pLevel.LevelData;
				monLv = (int)pLevel.MonsterLevel;

				if(false == Singleton<Table.Manager>.Inst.Data.pLevelDesign.Items.ContainsKey(nLevelData))
				{
					DebugX.LogWarning(string.Format("InitNPC. level:{0} is not existed..", nLevelData));
					return;
				}
			}

			// Monster level is kept at 1 or above.
			if(monLv <= 0)
				monLv = 1;
			
			if(false == Singleton<Table.Manager>.Inst.Data.pLevelDesign.Items.ContainsKey(nLevelData))
			{
				DebugX.LogWarning(string.Format("InitNPC. level:{0} is not existed..", nLevelData));
				return;
			}
				
			LevelDesign.Item table = Singleton<Table.Manager>.Inst.Data.pLevelDesign.Items[nLevelData];
			// Adds one enemy NPC for each nonzero ID in the level-design row, repeated
			// pLevel.Repeat times. For example, IDs [101, 0, 102] with Repeat 2 give four NPCs in
			// newctrlListNpcPool.
			for(int re=0; re < pLevel.Repeat; ++re)
			{
				for(int i=0; i < table.ID.Count; ++i)
				{
					if(table.ID[i] == 0) continue;																										
					App.Data.NPC unit = new App.Data.NPC(table.ID[i], monLv, UNIT_GROUP.ENEMY);
					newctrlListNpcPool.Add(unit);
				}
			}
		}

		/// <summary>
		/// Scans the inventory, skipping characters whose idx is in User.PC, and checks each
		/// standby skill of level 1 or more that has a table row. Type 3 always qualifies, except
		/// charIdx 1007 once Stage reaches MaxEnableLv. Other types roll against rate = (P0 +
		/// P1*(level-1))*10000; for example, 0.1, 0.05 and level 3 give 2000, which passes when the
		/// random value is at most 2000. On a pass, type 2 qualifies and type 1 does not.
		/// </summary>
		protected void InitStandBy()
		{
			Dictionary<string, App.Net.Character>.Enumerator it = Global.Data.User.CharacterInven.GetEnumerator();
			List<string> standby = new List<string>();
			while(it.MoveNext()) {
			   	KeyValuePair<string, App.Net.Character> current = it.Current;
				if(Global.Data.User.PC.ContainsKey(current.Value.idx) == true) continue;

			   	Dictionary<string, Skill>.Enumerator sit = current.Value.standby.GetEnumerator();
				while(sit.MoveNext()) {
					Skill standbydata = sit.Current.Value;
					if(standbydata.level < 1) continue;
					if(false == Singleton<Table.Manager>.Inst.Data.pStandby.Items.ContainsKey(standbydata.idx)) continue;
					Standby.Item standbytable = Singleton<Table.Manager>.Inst.Data.pStandby.Items[standbydata.idx];

					if(standbytable.Type == 3)
					{
						if(standbytable.charIdx == 1007 && Global.Data.User.Stage >= Global.Info.MaxEnableLv) continue;
						standby.Add(current.Key);
						continue;
					}

					int rate = (int)((standbytable.Parameter[0] + standbytable.Parameter[1] * (standbydata.level-1)) * 10000f);

					int rand = UnityEngine.Random.Range(1, 10000);
					if(rate < rand) continue;


					switch(standbytable.Type)
					{
						case 1 :  continue;
						case 2 :  standby.Add(current.Key); break;
					}
				}

				sit.Dispose();
			}

			it.Dispose();



			// Each qualifying character gets a PC tag if it lacks one and is marked standby. Its
			// unit is then reused or allocated as in NewInitPC.
			for(int i = 0; i < standby.Count; ++i)
			{
				string standbyidx = standby[i];
				App.Net.Character info = Global.Data.User.CharacterInven[standbyidx];
				
				if(info.Tag == null) info.SetTag(new App.Data.PC(info));
				App.Data.PC pc = info.Tag;
				pc.IsStandBy = true;

				NewPC unit = null;
				if( (unit=(NewPC) newctrlList.GetPC(pc.Idx)) != null )
				{
					unit.Reset(this);
				}
				else
				{
					unit = (NewPC)Global.Pool.NewAllocPC(pc.Idx);
					unit.Init (pc, this);
					newctrlList.AddUnit(unit);
				}

			}
		}





		#endregion


		#region Action



		public override void RunAway()
		{
			// After a one-second timer, the state becomes FAIL, which GetNextTick then handles.
			timers.AddTimer(1, (object param, WaitTimer.eState st)=>
			{
				State = STAGE_STATE.FAIL;
			});
		}
		#endregion




		protected RewardList rewards;
		public RewardList Rewards { get { return rewards; } }
		/// <summary>
		/// If settlement was already done, success is reported locally. Otherwise the clear request
		/// is filled with index, clear flag and current level. State becomes IDLE before the push
		/// so the END branch does not run again on the next frame.
		/// </summary>
		protected void EndProcess()
		{
			if(bAlreadyEnd)
			{
				OnEnd(pLevel.ID, true, mode);
				State = STAGE_STATE.IDLE;
			}
			else
			{
				dungeonClear.idx = dungeon.Index;
				dungeonClear.clear = 1;
				dungeonClear.next = 1;
				dungeonClear.SetNowLv(dungeon.NowLevel);

				State = STAGE_STATE.IDLE;
				dungeonClear.next = 2;

				Singleton<ApiTrans>.Inst.Push(dungeonClear, OnDungeonClear);
			}
		}





		/// <summary>
		/// Any non-success result is thrown so the catch logs it and reports a failed end. On
		/// success, it replaces the user's dungeon entry, adds one box when boxID is positive, adds
		/// ack.count weapons when arm is positive, and reports success with the ack.
		/// </summary>
		protected void OnDungeonClear(string result, string reply, ReqBase reqBase)
		{
			try
			{
				if(result != "success") 
				{
					throw new Exception(result);
				}

				DungeonClear.Ack ack = NJson.Decode<DungeonClear.Ack>(reply);

				Global.Data.User.Dungeons[ack.item.Index] = ack.item;
				if(ack.boxID > 0)
				{
					Global.Data.User.AddBoxInven(ack.boxID, 1);
					Global.Data.User.OnAddBox(ack.boxID, 1);
				}
				if(ack.arm > 0)
				{
					Global.Data.User.AddWeaponInven(ack.arm, ack.count);
				}
				
				OnEnd(pLevel.ID, true, mode, ack);
			}
			catch(Exception e)
			{
				AppLogger.OnException(e);
				OnEnd(pLevel.ID, false, mode, null);
			}
		}



		#region Skill

		protected override int GetHealCount()
		{
			// Called for its effect on the heal gauge before the count is read from it.
			GetHelperSkillCount(GAME_MODE.DUNGEON, Global.Data.User.HealGauge);

			return Global.Data.User.HealGauge.count;
		}

		protected override float GetHealGuage()
		{
			return GetHealGuage(GAME_MODE.DUNGEON, Global.Data.User.HealGauge);
		}

		protected override int GetRageCount()
		{
			// Called for its effect on the rage gauge before the count is read from it.
			GetHelperSkillCount(GAME_MODE.DUNGEON, Global.Data.User.RageGauge);

			return Global.Data.User.RageGauge.count;
		}

		protected override float GetRageGuage()
		{
			return GetRageGuage(GAME_MODE.DUNGEON, Global.Data.User.RageGauge);
		}
		
		public override void UseRageCount(int count = 1)
		{
			UseHelperRageSkillCount(Global.Data.User.RageGauge, count);
		}

		public override void UseHealCount(int count = 1)
		{
			UseHelperHealSkillCount(Global.Data.User.HealGauge, count);
		}

		/// <summary>
		/// Load calls this, so for dungeons that step does nothing.
		/// </summary>
		protected override void CheckLoadStage()
		{
		}
		#endregion

		protected void GameTimeOut()
		{
			// Exceptions while forcing deaths are logged as warnings so they do not escape into
			// the tick coroutine.
			try {
				NewUnitList players = NewGetUnitList(UNIT_GROUP.PLAYER);
				for(int i = 0; i < players.Count; ++i)
				{
					NewGameUnit unit = players[i];					
					unit.ForceDie();
			   	}
			} catch (Exception e) {
				DebugX.LogWarning(e);
			}
		}

		/// <summary>
		/// PC units are always computed at level 1 and other units at their own Level, whatever
		/// level is passed. A grade argument is used only when positive. NPC HP is then multiplied
		/// by pLevel.MonsterHPRatio converted to BigInteger.
		/// </summary>
		public override Core.BigInt.BigInteger MaxHP(App.Data.Unit unit, int level = 0, int grade = 0)
		{
			if(unit.GENERIC == App.Enum.UNIT_GENERIC.PC_UNIT)
			{
				level = 1;
			}
			else
			{
				level = unit.Level;
			}

			grade =  grade > 0 ? grade : unit.Grade;
			BigInteger hp = base.MaxHP(unit, level, grade);

			if(unit.GENERIC == App.Enum.UNIT_GENERIC.NPC_UNIT)
			{
				hp = hp * (BigInteger)pLevel.MonsterHPRatio;
			}
			return hp;
		}

		public override float HIT(App.Data.Unit unit, BuffList buffs = null)
		{
			// Players add their HIT game stat. Enemies gain HIT_inc per level from
			// HIT_inc_start_Lv; for example, NowLevel 12, start level 10 and HIT_inc 1.5 add 3.
			// The clamp to 0 is applied before buffs are added.
			float hit = unit.Desc.HIT;
			if(unit.Group == UNIT_GROUP.PLAYER)
			{
				hit = hit + unit.GameStats[STATS.HIT];
			}
			else
			{
				if(dungeon.NowLevel >= pLevel.HIT_inc_start_Lv)
				{
					hit = hit + (dungeon.NowLevel-pLevel.HIT_inc_start_Lv)*pLevel.HIT_inc;
				}
			}

			if(hit < 0) hit = 0;
			if(buffs != null && buffs.Count > 0)
			{
				hit = hit + buffs.GetBuffValue(Global.ENUM_BUFF.HIT, 0f);
			}

			return hit;
		}

		public override float DOD(App.Data.Unit unit)
		{
			// Enemies use the same start level as HIT but DOD_inc. Unlike HIT, there is no clamp
			// and no buffs.
			float dod = unit.Desc.DOD;
			if(unit.Group == UNIT_GROUP.PLAYER)
			{
				dod = dod + unit.GameStats[STATS.DOD];
			}
			else
			{
				if(dungeon.NowLevel >= pLevel.HIT_inc_start_Lv)
				{
					dod = dod + (dungeon.NowLevel-pLevel.HIT_inc_start_Lv)*pLevel.DOD_inc;
				}
			}
			return dod;
		}

		public void SetDungeonAutoReward(DungeonAutoRewardNotice.Ack notify)
		{
			// An AutoDate of -1 marks a completed auto stage. Rewards are stored, the stage count
			// advances by one while below MaxAutoStageCnt, and the countdown restarts. Any other
			// AutoDate becomes the countdown directly.
			if(notify.AutoDate == -1)
			{
				Global.Manager.UI.Data.Dungeon.SetAutoDungeonReward(notify.iCompletedIdx, notify.rewardList);
				
				// 이곳에서 마지막 Scenario를 완료 후 시나리오 종료를 했다.
				Global.Manager.UI.Data.Dungeon.EndAutoStage();
				
				if(Global.Manager.UI.Data.Dungeon.AutoCurStageCnt < Global.Manager.UI.Data.Dungeon.MaxAutoStageCnt)
				{
					int CurStageCnt = Global.Manager.UI.Data.Dungeon.AutoCurStageCnt;
					int MaxStageCnt = Global.Manager.UI.Data.Dungeon.MaxAutoStageCnt;
					Global.Manager.UI.Data.Dungeon.SetAutoDungeon(CurStageCnt + 1, MaxStageCnt);
				}									
				
				fDungeonAutoTime = Global.Manager.UI.Data.Dungeon.AutoDungeonTickTime;
								
				Global.Manager.UI.Data.Dungeon.SetCompleteAutoDungeonTime(0);
			}
			else
			{
				fDungeonAutoTime = notify.AutoDate;
			}
		}

		public void AckDungeonAutoScenarioEndOnce(string result, string reply, ReqBase reqBase)
		{
			try
			{
				// A non-success result is only logged. The auto countdown has already been reset
				// when the request was pushed.
				Singleton<ApiTrans>.Inst.IfErrorThrowException(result);
			}
			catch(Exception e)
			{
				AppLogger.OnException(e);
			}
		}
	}

}
