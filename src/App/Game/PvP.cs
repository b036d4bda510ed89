/*
 * Runs a timed PvP match between the user's team and an opponent team loaded from pvpInfo. Load
 * builds both teams, records each unit's starting HP in endReq, and sets up the rage gauges and
 * camera bounds. GetNextTick then drives the state machine each frame. When time or the match ttl
 * runs out, or the battle reaches an end state, GameEnd writes the final HP of every unit into
 * endReq and sends it once. GameEndRecv applies the server's rewards, or shows an error popup.
 * Unit stats are fixed at level 1 and scaled by the league's PvP adjust values.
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
    public class PvP : GameMode
    {
        public bool IsLoaded { set; get; }
        public float RemainTime { get { return remainTime; } }
        public PvPGameEnd.Req Info { get { return endReq; } }

        protected bool isTimeout = false;
        protected float remainTime;
        /// <summary>
        /// Shared result request: InitTeam and OnUnitDead write HP into its player and opponent
        /// maps, and GameEnd sends it.
        /// </summary>
        protected PvPGameEnd.Req endReq;
        protected HelperSkillGauge rage;
        protected HelperSkillGauge rageEnemy;
        protected Deck deck;
        protected AccountLv.Item accountLv;
        /// <summary>
        /// Makes GameEnd send endReq only once, although several ticks or states can call it.
        /// </summary>
        protected bool bSentEndReq = false;

        public PvP() : base(GAME_MODE.PVP)
        {
            this.IsLoaded = false;
        }

        public void Load()
        {
            this.IsLoaded = true;
            this.bSentEndReq = false;
            this.accountLv = null;
            // Keeps the first AccountLv row whose PvPLeague equals the user's league. If no row
            // matches, accountLv stays null, and maxHp, atk and def read it.
            foreach(KeyValuePair<int,AccountLv.Item> ent in Singleton<Table.Manager>.Inst.Data.pAccountLv.Items)
            {
                if (ent.Value.PvPLeague == Global.Data.User.PvP.league)
                {
                    this.accountLv = ent.Value;
                    break;
                }
            }

            this.remainTime = Singleton<TableConst>.Instance.PvP_Time;
            // endReq must exist before InitTeam runs, because InitTeam fills endReq.player and
            // endReq.opponent.
            this.endReq = new PvPGameEnd.Req();
            this.endReq.gameKey = Global.Data.User.pvpInfo.gameKey;

            // 양 팀 캐릭터.-
            this.InitTeam(Global.Data.User.PvP.team, Global.Data.User.CharacterInven, Global.Data.User.GetGameStats(1001), UNIT_GROUP.PLAYER, this.endReq.player);
            this.InitTeam(Global.Data.User.pvpInfo.account.pvp.team, Global.Data.User.pvpInfo.account.characters, Global.Data.User.pvpInfo.stats, UNIT_GROUP.ENEMY, this.endReq.opponent);

            // 액세서리/속성 조정.-
            Global.Data.User.ModifyStats();

            // readyEvt fires 2.9 seconds after loading.
            this.timers.AddTimer(2.9f, this.readyEvt);
            OnLoad(0);

            // 용병 소환이나 궁극기 요기레..
            this.rage = new HelperSkillGauge();
            this.rage.last = Global.Utils.MSecs();
            // The player's gauge starts at the current millisecond time, with the table's initial
            // rage count. The enemy gauge below starts from defaults.
            this.rage.count = (int)Singleton<TableConst>.Instance.PvP_Rage_Init;
            Global.Manager.UI.Panel.StartPanel("PvP");
            this.rageEnemy = new HelperSkillGauge();

            var cam = UnityEngine.Camera.main;
            float vertExtent = 2f * cam.orthographicSize;
            float horzExtent = vertExtent * cam.aspect;
            // Horizontal bounds are the camera's visible width plus a 3-unit margin on each side.
            // For example, orthographicSize 5 and aspect 16/9 give a width of about 17.78. With
            // the camera at x 0, MinX is about -11.89 and MaxX about 11.89.
            MinX = cam.transform.position.x - horzExtent / 2f - 3f;
            MaxX = cam.transform.position.x + horzExtent / 2f + 3f;
        }

        /// <summary>
        /// 팀 캐릭터 초기화 (캐릭터 : HP).
        /// </summary>
        protected void InitTeam(List<int> team, CharacterMap characters, GameStats.Result stats, UNIT_GROUP group, StringMap<string> hpMap)
        {
            // Team ids that are missing from the character map are logged and skipped. They get no
            // unit and no HP entry, so later HP updates ignore them.
            for (int i = 0; i < team.Count; ++i)
            {
                if (!characters.ContainsKey(team[i]))
                {
                    DebugX.LogWarning(string.Format("PvP.InitTeam. idx:{0}. not_existed_pc", team[i]));
                    continue;
                }

                App.Net.Character info = characters[team[i]];
                NewPC unit = Global.Pool.NewAllocPC(info.idx);
                unit.Init(new App.Data.PvP(info, group, stats, info.weapon), this);
                newctrlList.AddUnit(unit);

                // The HP map is keyed by the character idx as a string and starts with the unit's
                // HP right after Init.
                hpMap[info.idx.ToString()] = unit.NowHP.ToNet();
            }
        }

        /// <summary>
        /// 쓰러진 캐릭터는 HP 0.-
        /// </summary>
        protected override void OnUnitDead(NewGameUnit unit)
        {
            // Units whose idx is not in the chosen map were never registered by InitTeam, so they
            // are ignored.
            StringMap<string> hpMap = unit.Data.Group == UNIT_GROUP.ENEMY ? this.endReq.opponent : this.endReq.player;
            if (!hpMap.ContainsKey(unit.Data.Idx))
                return;

            hpMap[unit.Data.Idx] = "0";
            if (unit.GENERIC == UNIT_GENERIC.NPC_UNIT)
                this.OnPcDead(unit.Data.Idx);
        }

        protected override IEnumerator GetNextTick()
        {
            this.isTimeout = false;
            // Seconds to stay in WAIT for the end reply before leaving for the Scenario scene.
            // This countdown uses unscaled deltaTime.
            float waitAck = 10f;
            while (true)
            {
                yield return null;
                switch (this.State)
                {
                    case STAGE_STATE.READY:
                        this.Works();
                        break;
                    case STAGE_STATE.BATTLE:
                        this.remainTime -= Time.deltaTime * this.TimeScale;
                        // The match ends when the local timer first reaches zero (isTimeout blocks
                        // a repeat), or when the server-given ttl in seconds has passed. GameEnd
                        // is told timeout=true only in the ttl case.
                        if ((!this.isTimeout && this.remainTime <= 0f) || Global.Data.User.pvpInfo.ttl < Global.Utils.Secs())
                        {
                            this.remainTime = 0f;
                            this.isTimeout = true;
                            this.GameEnd( Global.Data.User.pvpInfo.ttl < Global.Utils.Secs() );
                            this.State = STAGE_STATE.IDLE;
                        }

                        this.Works();
                        this.CheckEnemeyRage();
                        break;
                    case STAGE_STATE.ENDMOVE:
                    case STAGE_STATE.END:
                    case STAGE_STATE.FAIL:
                        // Any end state sends the result (a no-op if it was already sent) and
                        // moves to WAIT, where the 10-second countdown starts.
                        this.GameEnd(false);
                        this.State = STAGE_STATE.WAIT;
                        break;
                    case STAGE_STATE.WAIT:
                        waitAck -= Time.deltaTime;
                        if( waitAck < 0f )
                        {
                            Global.Data.User.pvpNext = null;
                            Global.Data.User.pvpInfo = null;
                            Global.Manager.UI.Panel.LoadScene("Scenario", false);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// 게임을 끝낸고, 게임 결과를 서버에 통보한다.
        /// </summary>
        protected void GameEnd(bool timeout)
        {
            try
            {
                // The timeout flag is set before the single-send guard.
                this.endReq.timeout = timeout ? 1 : 0;
                if (this.bSentEndReq)
                    return;

                this.bSentEndReq = true;

                // 남은 캐릭터의 HP.-
                for (int i = 0; i < this.newctrlList.Units.Count; ++i)
                {
                    NewGameUnit unit = this.newctrlList.Units[i];
                    StringMap<string> hpMap = unit.Data.Group == UNIT_GROUP.ENEMY ? this.endReq.opponent : this.endReq.player;
                    // Final HP overwrites the starting value only for registered units. A unit in
                    // DEAD state reports "0" whatever its NowHP holds.
                    if (hpMap.ContainsKey(unit.Data.Idx))
                        hpMap[unit.Data.Idx] = unit.State == UNIT_STATE.DEAD ? "0" : unit.NowHP.ToNet();
                }

                // GameEndRecv handles the reply.
                Singleton<ApiTrans>.Inst.PushSync(this.endReq, this.GameEndRecv);
            }
            catch (System.Exception e)
            {
                AppLogger.OnException(e);
            }
        }

        protected void GameEndRecv(string result, string reply, ReqBase reqBase)
        {
            if (result != "success")
            {
                // On failure the PvP data is cleared right away, and the popup's callback returns
                // to the Scenario scene.
                Global.Data.User.pvpNext = null;
                Global.Data.User.pvpInfo = null;
                Global.Manager.UI.Panel.ShowPanel(UI_PANEL.POPUP_PANEL, new object[] { Global.Manager.UI.Util.UIText("UI_ETC_140"), Global.Manager.UI.Util.UIText(result),
                    new System.Action(()=>
                    {
                        Global.Manager.UI.Panel.LoadScene("Scenario", false);
                    }), true});
                return;
            }

            // Setting IDLE takes the tick loop out of WAIT, so the 10-second fallback scene load
            // does not run after a successful reply.
            this.State = STAGE_STATE.IDLE;
            PvPGameEnd.Ack ack = NJson.Decode<PvPGameEnd.Ack>(reply);

            Global.Data.User.PvP.Set(ack.pvp);
            // The diamond change is applied through Calculator with the ack's cost.
            Global.Data.User.Assets[ASSET.DIAMOND].Calculator(ack.diamond.cost);
            Global.Data.User.AddBoxInven(ack.boxID, 1, 0);
            Global.Data.User.Shops[ack.buff.Index] = ack.buff;
            Global.Data.User.ResetShopBuff();
            Global.Data.User.ResetSubscriptionBuff();

            // The result counts as a win only when pvpResult equals 1.
            this.OnEnd(0, ack.pvpResult == 1, this.mode, ack);

            Global.Data.User.pvpNext = null;
            Global.Data.User.pvpInfo = null;
        }

        protected override int GetRageCount()
        {
            return this.GetHelperSkillCount(GAME_MODE.PVP, this.rage);
        }

        protected override float GetRageGuage()
        {
            return this.GetRageGuage(GAME_MODE.PVP, this.rage);
        }

        protected void AddEnemyRage()
        {
            // Gives the enemy one pending summon at a time, at most 3 times per match (last is
            // used as the counter). Each summon gets a random 2 to 5 second timer.
            if (this.rageEnemy.count == 0 && this.rageEnemy.last < 3)
            {
                this.rageEnemy.last++;
                this.rageEnemy.count = 1;
                this.rageEnemy.time = UnityEngine.Random.Range(2f, 5f);
            }
        }

        /// <summary>
        /// 상대방 용병소환.
        /// </summary>
        protected void CheckEnemeyRage()
        {
            try
            {
                if (this.rageEnemy.count == 0)
                    return;

                // Counts the pending enemy summon down in scaled time and clears it when the timer
                // expires.
                this.rageEnemy.time -= Time.deltaTime * this.TimeScale;
                if (this.rageEnemy.time <= 0)
                    this.rageEnemy.count = 0;
            }
            catch (System.Exception e)
            {
                AppLogger.OnException(e);
            }
        }

        protected override BigInteger maxHp(App.Data.Unit unit, int level, int grade)
        {
            BigInteger val = unit.Desc.HP + unit.GameStats[STATS.BASE_HP];
            val *= unit.GetGradeParam(grade);
            // Base HP plus the stat bonus, times the grade factor, times (1 + HP% + PvP HP%).
            val *= (BigInteger)(1f + unit.GameStats[STATS.HP] + unit.GameStats[STATS.PVP_HP]);

            // 레벨은 1(레벨업없음)
            level = 1;
            // Level is forced to 1, so calculateByLevel gets 0 extra levels whatever level is
            // passed in. Units are equalised except for the league adjust multiplier.
            BigInteger getVal = this.calculateByLevel(val, unit.Desc.HP_inc, (level - 1));

            return getVal * (BigInteger)this.accountLv.PvP_HP_adjust;
        }
        protected override BigInteger atk(App.Data.Unit unit, int level, int grade)
        {
            BigInteger val = unit.Desc.ATK + unit.GameStats[STATS.BASE_ATK];
            val *= unit.GetGradeParam(grade);
            val *= (BigInteger)(1f + unit.GameStats[STATS.ATK] + unit.GameStats[STATS.PVP_ATK]);

            // 레벨은 1(레벨업없음)
            level = 1;
            BigInteger getVal = this.calculateByLevel(val, unit.Desc.ATT_inc, (level - 1));

            return getVal * (BigInteger)this.accountLv.PvP_ATK_adjust;
        }
        protected override BigInteger def(App.Data.Unit unit, int level, int grade)
        {
            BigInteger val = unit.Desc.DEF + unit.GameStats[STATS.BASE_DEF];
            val *= unit.GetGradeParam(grade);
            val *= (BigInteger)(1f + unit.GameStats[STATS.DEF] + unit.GameStats[STATS.PVP_DEF]);

            // 레벨은 1(레벨업없음)
            level = 1;
            BigInteger getVal = this.calculateByLevel(val, unit.Desc.DEF_inc, (level - 1));

            return getVal * (BigInteger)this.accountLv.PvP_DEF_adjust;
        }

        public override float HIT(App.Data.Unit unit, BuffList buffs = null)
        {
            float val = unit.Desc.HIT;
            val += unit.GameStats[STATS.HIT];
            // The zero floor applies only to desc plus stats. Buff values are added after it.
            if (val < 0f)
            {
                val = 0f;
            }

            if (buffs != null && buffs.Count > 0)
            {
                val += buffs.GetBuffValue((int)BUFF_TYPE.HIT);
            }

            return val;
        }
        public override float DOD(App.Data.Unit unit)
        {
            float val = unit.Desc.DOD;
            val += unit.GameStats[STATS.DOD];
            return val;
        }

        public override float ATTDELAY(App.Data.Unit unit, int option = 0)
        {
            float val = unit.Desc.ATTDELAY;
            // The attack delay shrinks as the ATTDELAY stat grows, and Max_ATTDELAY acts as its
            // lower bound. For example, delay 1.0 with stat 1.0 gives 0.5, which is raised to 0.6
            // if Max_ATTDELAY is 0.6.
            val /= (1f + unit.GameStats[STATS.ATTDELAY]);
            if( val < unit.Desc.Max_ATTDELAY)
            {
                val = unit.Desc.Max_ATTDELAY;
            }

            return val;
        }

        public override float MOVSPD(App.Data.Unit unit, int option = 0)
        {
            float val = unit.Desc.WALKORRUN;
            // Movement speed is scaled by the unit's stat plus the user's shop movement buff, then
            // capped at Max_MOVSPD.
            val *= (1f + unit.GameStats[STATS.MOVSPD] + (float)Global.Data.User.ShopBuff[SHOP_BUFF.MOV_SPD_MOVE_UP]);
            if( unit.Desc.Max_MOVSPD < val )
            {
                val = unit.Desc.Max_MOVSPD;
            }

            return val;
        }
    }
}
