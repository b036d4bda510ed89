/*
 * Runs a timed guild raid against one boss, using the user's stored RaidInfo, RaidBegin and
 * RaidJoins data. Load finds the Guild_Raid row for the boss and spawns the joined party. It
 * queues the standby characters and spawns the boss with the HP the server reported, then enters
 * BATTLE directly. Each frame, GetNextTick counts down the raid time, brings in one standby
 * character per entry interval, and on timeout freezes the fight and removes enemy leftovers.
 * After END or FAIL and a short delay, GameEndReq reports boss HP and per-character damage, or
 * fakes the reply in practice mode. The result panel then shows the outcome. Player stats scale by
 * grade and raid stats, while the boss scales by the raid row's rates.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using App.Enum;
using App.Net;
using App.Data;
using App.Unit;

using Core.Utils;
using Core.BigInt;
using UnityEngine;

using static Global;

using Table;
using Table.Sheet;

namespace App.Game
{
    public class Raid : GameMode
    {
        public bool IsLoaded { set; get; }
        public float RemainTime { get { return this.remainTime; } }

        /// <summary>
        /// Seconds left in the raid, counted down in scaled time during BATTLE.
        /// </summary>
        protected float remainTime;
        protected HelperSkillGauge rage;
        protected Guild_Raid.Item raidDesc;

        protected RaidBossEnd.Req endReq;
        /// <summary>
        /// Seconds between entering END or FAIL and sending the end request. Load sets it to 3.
        /// </summary>
        protected float waitForEndTime;

        protected bool bKillBoss = false;
        /// <summary>
        /// Countdown in seconds until the next standby character enters. It is reset to
        /// Raid_Char_Enter_Time after each entry.
        /// </summary>
        protected float lastJoinStandy;
        /// <summary>
        /// Character ids waiting to enter, taken from the front one at a time.
        /// </summary>
        protected List<int> standBy;
        protected NewNPC boss;

        public Raid() : base(GAME_MODE.RAID)
        {
            this.IsLoaded = false;
            this.destX = 3f;
        }

        public void Load()
        {
            try
            {
                RaidBossInfo.Ack ack = Global.Data.User.RaidInfo;
                RaidBossBegin.Ack begin = Global.Data.User.RaidBegin;
                // Any failure inside Load goes to the catch below, which leaves IsLoaded false and
                // returns to the Scenario scene.
                if (ack == null || begin == null)
                    throw new System.Exception("RAID INFO or BEGIN IS NULL..");

                // 레이드 보스 참조.
                this.raidDesc = null;
                // Uses the first raid row whose Boss_ID matches the boss in the begin reply.
                foreach (KeyValuePair<int, Guild_Raid.Item> ent in Singleton<Table.Manager>.Inst.Data.pGuild_Raid.Items)
                {
                    if (ent.Value.Boss_ID == begin.boss)
                    {
                        this.raidDesc = ent.Value;
                        break;
                    }
                }

                if (this.raidDesc == null)
                    throw new System.Exception("RAID DESC IS NULL..");

                // 게임시간.
                this.remainTime = Singleton<TableConst>.Instance.Raid_Time;

                this.bKillBoss = false;
                this.waitForEndTime = 3f;

                // 레이드 맵.-
                GameManager.Inst.Map.SetNextStage(0, this.Mode);

                // 필요한 캐릭을 공급한다...
                Account.RaidJoin join = Global.Data.User.RaidJoins[this.raidDesc.Index];
                this.InitJoinParty(join.join);
                this.InitStandBy(join.standBy);

                // 레이드 보스.-
                this.boss = Global.Pool.NewNPC.GetObject(begin.boss);
                this.boss.Init(new NPC(begin.boss, 1, UNIT_GROUP.ENEMY), this);
                // The boss starts from the HP in the begin reply, so damage can carry over between
                // raids.
                this.boss.SetHP(begin.hp);
                this._ReadyList.Add(this.boss);

                // 레이드 종료 리퀘스트.
                this.endReq = new RaidBossEnd.Req();
                this.endReq.gameKey = begin.gameKey;
                this.endReq.boss = begin.boss;

                this.rage = new HelperSkillGauge();
                this.rage.last = Global.Utils.MSecs();
                this.rage.count = (int)Singleton<TableConst>.Instance.Raid_Rage_Init;
                Global.Manager.UI.Panel.StartPanel("Raid");

                // 최대/최소 X 셋팅
                var cam = UnityEngine.Camera.main;
                float vertExtent = 2f * cam.orthographicSize;
                float horzExtent = vertExtent * cam.aspect;
                MinX = cam.transform.position.x - horzExtent / 2f - 3f;
                MaxX = cam.transform.position.x + horzExtent / 2f + 3f;

                // IsLoaded is set only after every step succeeds. The raid skips the ready phase
                // and starts in BATTLE.
                this.IsLoaded = true;
                this.State = STAGE_STATE.BATTLE;
            }
            catch (System.Exception e)
            {
                DebugX.LogWarning(e);
                this.IsLoaded = false;
                Global.Manager.UI.Panel.LoadScene("Scenario", false);
            }
        }

        protected override IEnumerator GetNextTick()
        {
            this.lastJoinStandy = Singleton<TableConst>.Instance.Raid_Char_Enter_Time;
            float waitForTime = 0;
            while (true)
            {
                yield return null;
                switch (this.State)
                {
                    case STAGE_STATE.BATTLE:
                        // Unlike the WAIT case, the battle timers use the mode's DeltaTime scaled
                        // by TimeScale.
                        this.remainTime -= this.DeltaTime * this.TimeScale;
                        if (this.remainTime < 0)
                        {
                            DebugX.LogFormat("Raid.GetNextTick. Timeout..");
                            // On the frame time runs out, no standby entry or Works call happens.
                            // The TIMEOUT case runs on the next frame.
                            this.State = STAGE_STATE.TIMEOUT;
                        }
                        else
                        {
                            this.lastJoinStandy -= this.DeltaTime * this.TimeScale;
                            // Only one character enters per interval. For example, with an
                            // interval of 5 and standBy [7, 9], character 7 enters at about 5
                            // seconds and 9 at about 10 seconds.
                            if (this.lastJoinStandy < 0f && this.standBy.Count > 0)
                            {
                                this.lastJoinStandy = Singleton<TableConst>.Instance.Raid_Char_Enter_Time;
                                this.JoinPC(this.standBy[0]);
                                this.OnPcBattleEnter(this.standBy[0]);
                                // The front id is used for both calls before it is removed.
                                this.standBy.RemoveAt(0);
                            }
                            this.Works();
                        }
                        break;
                    case STAGE_STATE.END:
                    case STAGE_STATE.FAIL:
                        this.waitForEndTime -= this.DeltaTime * this.TimeScale;
                        if (this.waitForEndTime < 0f)
                        {
                            this.State = STAGE_STATE.WAIT;
                            waitForTime = 5f;
                            // State goes to WAIT before the request, so if no reply sets IDLE
                            // within 5 seconds, WAIT loads the Scenario scene.
                            this.GameEndReq();
                        }
                        break;

                    case STAGE_STATE.TIMEOUT:
                        List<BaseCtrl> removeList = new List<BaseCtrl>();
                        for (int i = 0; i < this.newctrlList.Count; ++i)
                        {
                            BaseCtrl ctrl = this.newctrlList[i];
                            // PC and NPC units, the boss among them, stay on the field but are set
                            // to IDLE. Player summons are kept. Every other controller goes into
                            // the remove list.
                            if (ctrl.GENERIC == UNIT_GENERIC.PC_UNIT || ctrl.GENERIC == UNIT_GENERIC.NPC_UNIT)
                            {
                                ((NewGameUnit)ctrl).SetState(UNIT_STATE.IDLE);
                            }
                            else
                            {
                                if (ctrl.GENERIC == UNIT_GENERIC.SUMMON_UNIT)
                                {
                                    NewSummon summon = (NewSummon)ctrl;
                                    if (summon.Data.Group == UNIT_GROUP.PLAYER)
                                    {
                                        continue;
                                    }
                                }
                                removeList.Add(ctrl);
                            }
                        }

                        // Removal happens after the scan so that NewRemoveUnit does not change
                        // newctrlList while it is being indexed.
                        while (removeList.Count > 0)
                        {
                            BaseCtrl ctrl = removeList[0];
                            this.NewRemoveUnit(ctrl);
                            removeList.RemoveAt(0);
                        }

                        // After TIMEOUT the raid goes through END, so the usual 3-second delay and
                        // end request still follow. bKillBoss stays false.
                        this.State = STAGE_STATE.END;
                        break;

                    case STAGE_STATE.WAIT:
                        waitForTime -= UnityEngine.Time.deltaTime;
                        if (waitForTime < 0f)
                        {
                            Global.Manager.UI.Panel.LoadScene("Scenario", false);
                        }
                        break;
                }
            }
        }

        #region	UnitManager
        /// <summary>
        /// 초기 파티분(무조건 앞으로..)
        /// </summary>
        protected void InitJoinParty(List<int> pList)
        {
            const float startX = -10f;
            for (int i = 0; i < pList.Count; ++i)
            {
                int idx = pList[i];
                if (!Global.Data.User.CharacterInven.ContainsKey(idx))
                {
                    DebugX.LogWarning( $"Raid.InitJoinParty. idx:{idx}. not_existed_pc");
                    continue;
                }
                this.JoinPC(idx);
            }

            // All initial party members are placed before the camera moves to x = -10.
            this.MoveCamera(startX, true);
        }

        /// <summary>
        /// 캐릭터 참전.-
        /// </summary>
        protected void JoinPC(int idx)
        {
            // idx must be a key in CharacterInven. InitJoinParty checks this, and InitStandBy
            // filters the standby ids for it. The inventory entry's Tag is used as the unit's
            // data.
            App.Data.PC pc = Global.Data.User.CharacterInven[idx].Tag;
            pc.IsStandBy = false;

            NewPC unit = Global.Pool.NewAllocPC(idx);
            unit.Init(pc, this);
            newctrlList.AddUnit(unit);
        }
        #endregion

        protected void InitStandBy(List<int> pList)
        {
            // Drops standby ids that are not in the inventory, so later JoinPC calls from the
            // queue find their character.
            this.standBy = pList.FindAll(idx => Global.Data.User.CharacterInven.ContainsKey(idx));
        }

        /// <summary>
        /// 보스 격파; 쓰러진 캐릭터의 데미지.-
        /// </summary>
        protected override void OnUnitDead(NewGameUnit unit)
        {
            if (unit == this.boss)
                this.bKillBoss = true;
            else if (unit.GENERIC == UNIT_GENERIC.PC_UNIT)
                this.endReq.damage[unit.Data.Idx] = ((NewPC)unit).DamageMeter.ToNet();
        }

        /// <summary>
        /// 레이드가 격파됨..
        /// </summary>
        protected override void OnBattleEnd(bool pcWin)
        {
            try
            {
                if (!pcWin)
                {
                    // A loss switches to FAIL after 0.3 seconds.
                    this.timers.AddTimer(0.3f, new WaitTimer.TimeOutDelegate((object param, WaitTimer.eState st) => { this.State = STAGE_STATE.FAIL; }));
                }
                else
                {
                    // On a win, everything but the PCs is cleared, and after 0.2 seconds the state
                    // goes to END and OnClear runs for the stage.
                    this.ClearWithoutPC(true);
                    this.timers.AddTimer(0.2f, new WaitTimer.TimeOutDelegate( 
                        (object param, WaitTimer.eState st) => 
                        { 
                            this.State = STAGE_STATE.END; 
                            this.OnClear(this.stageNo); 
                        }));
                }

                EFXAttachment.ClearActiveList();
                this.ArrageGameObject(Global.Manager.Scene.GoLocal);
            }
            catch (System.Exception e)
            {
                AppLogger.OnException(e);
            }
        }

        /// <summary>
        /// 끝났으니 가셈..
        /// </summary>
        protected void GameEndReq()
        {
            try
            {
                // 보스에게 입힌 데미지.-
                this.endReq.hp = this.GetBossHp().ToNet();
                for (int i = 0; i < this.newctrlList.Units.Count; ++i)
                {
                    NewGameUnit unit = this.newctrlList.Units[i];
                    if (unit.GENERIC == UNIT_GENERIC.PC_UNIT)
                        this.endReq.damage[unit.Data.Idx] = ((NewPC)unit).DamageMeter.ToNet();
                }
                // Practice raids build a local reply and never contact the server.
                if( Global.Data.User.RaidBegin.practice == 1)
                {
                    this.OnGameEndAck();
                }
                else
                {
                    Singleton<ApiTrans>.Inst.Push(this.endReq, this.OnGameEndAck);
                }
            }
            catch (System.Exception e)
            {
                DebugX.LogWarning(e);
                Global.Manager.UI.Panel.LoadScene("Scenario", false);
            }
        }

        /// <summary>
        /// 레이드 끝남; 컨텐츠 결과 조회.-
        /// </summary>
        protected void OnGameEndAck(string result, string reply, ReqBase reqBase)
        {
            try
            {
                // IDLE is set first, so the WAIT fallback countdown stops whether the reply
                // succeeds or fails.
                this.State = STAGE_STATE.IDLE;

                if (result != "success")
                    throw new System.Exception(result);

                RaidBossEnd.Ack ack = NJson.Decode<RaidBossEnd.Ack>(reply);
                // Raid points and diamonds are set to the ack's absolute values rather than
                // changed by a delta.
                Global.Data.User.Assets[ASSET.RAID_POINT].SetCost(ack.point.value);
                Global.Data.User.Assets[ASSET.DIAMOND].SetCost(ack.diamond.value);

                Global.Data.User.AddBoxInven(ack.boxID, 1);
                Global.Data.User.Shops[ack.buff.Index] = ack.buff;

                Global.Manager.UI.Panel.ShowPanel(UI_PANEL.RAID_RESULT_PANEL, new object[] { ack });
            }
            catch (System.Exception e)
            {
                DebugX.LogWarning(e);
                Global.Manager.UI.Panel.LoadScene("Scenario", false);
            }
        }

        /// <summary>
        /// 연습모드엔 서버통신이 없다.-
        /// </summary>
        protected void OnGameEndAck()
        {
            this.State = STAGE_STATE.IDLE;
            RaidBossEnd.Ack ack = new RaidBossEnd.Ack();
            // The local ack holds only the kill flag. Its buff and asset fields are new empty
            // objects rather than null.
            ack.buff = new Net.Shop();
            ack.killed = this.bKillBoss ? 1 : 0;
            ack.diamond = new Net.Asset();
            ack.point = new Net.Asset();

            Global.Manager.UI.Panel.ShowPanel(UI_PANEL.RAID_RESULT_PANEL, new object[] { ack });
        }

        public StringMap<string> GetDamage()
        {
            // Returns the same map that is sent in the end request, including damage recorded at
            // each PC's death.
            return this.endReq.damage;
        }

        public BigInteger GetBossHp()
        {
            if (this.bKillBoss)
                return BigInteger.Zero;
            else
                return this.boss.NowHP;
        }

        protected override BigInteger maxHp(App.Data.Unit unit, int level, int grade)
        {
            BigInteger val = unit.Desc.HP + unit.GameStats[STATS.BASE_HP];
            // Players get the grade factor and (1 + HP% + raid HP%). Any other unit, such as the
            // boss, is multiplied only by the raid row's HP_Rate. The level parameter is not used.
            if (unit.Group == UNIT_GROUP.PLAYER)
            {
                val *= unit.GetGradeParam(grade);

                val *= (BigInteger)(1f + unit.GameStats[STATS.HP] + unit.GameStats[STATS.RAID_HP]);
            }
            else
            {
                val *= (BigInteger)this.raidDesc.HP_Rate;

                DebugX.LogFormat("Boss. Idx:{0}, MaxHP:{1}", unit.Idx, val.ToNet());
            }

            return val;
        }
        protected override BigInteger atk(App.Data.Unit unit, int level, int grade)
        {
            BigInteger val = unit.Desc.ATK + unit.GameStats[STATS.BASE_ATK];
            if (unit.Group == UNIT_GROUP.PLAYER)
            {
                val *= unit.GetGradeParam(grade);
                val *= (BigInteger)(1f + unit.GameStats[STATS.ATK] + unit.GameStats[STATS.RAID_ATK]);
            }
            else
            {
                // Non-player units are scaled only by the raid row's ATK_Rate, with no grade or
                // percent stats.
                val *= (BigInteger)this.raidDesc.ATK_Rate;
            }

            return val;
        }
        protected override BigInteger def(App.Data.Unit unit, int level, int grade)
        {
            BigInteger val = unit.Desc.DEF + unit.GameStats[STATS.BASE_DEF];
            if (unit.Group == UNIT_GROUP.PLAYER)
            {
                val *= unit.GetGradeParam(grade);
                val *= (BigInteger)(1f + unit.GameStats[STATS.DEF] + unit.GameStats[STATS.RAID_DEF]);
            }
            else
            {
                // Non-player units are scaled only by the raid row's DEF_Rate.
                val *= (BigInteger)this.raidDesc.DEF_Rate;
            }

            return val;
        }
        public override float HIT(App.Data.Unit unit, BuffList buffs=null)
        {
            float val = unit.Desc.HIT;
            // Only player units add their HIT stat. The boss uses its desc value. The zero floor
            // applies before buffs are added.
            if (unit.Group == UNIT_GROUP.PLAYER)
            {
                val += unit.GameStats[STATS.HIT];
            }
            if (val < 0f)
            {
                val = 0f;
            }

            if( buffs != null && buffs.Count > 0)
            {
                val += buffs.GetBuffValue((int)BUFF_TYPE.HIT);
            }

            return val;
        }
        public override float DOD(App.Data.Unit unit)
        {
            float val = unit.Desc.DOD;
            // Only player units add their DOD stat to the desc value.
            if (unit.Group == UNIT_GROUP.PLAYER)
            {
                val += unit.GameStats[STATS.DOD];
            }
            return val;
        }

        protected override int GetRageCount()
        {
            return this.GetHelperSkillCount(GAME_MODE.RAID, this.rage);
        }

        protected override float GetRageGuage()
        {
            return this.GetRageGuage(GAME_MODE.RAID, this.rage);
        }
    }
}
