// Stand-in for the game server's battle ends of the raid and PvP modes and the PvP match (their screens' calls are in Contents.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Apis
	{
		// ASSET.RAID_POINT of the client (the account's _assets key).
		protected const string RAID_POINT = "7";
		// PvPGameEnd.Ack pvpResult: 1 won, 2 lost, 3 drawn; the PvP points each gives.
		protected static readonly int[] pvpPoints = { 0, 10, -10, 0 };

		// Each account's matched PvP opponent (PvPNextGet) and the key of its PvP battle (PvPGameStart).
		protected readonly Dictionary<Account, Account> pvpOpponents = new Dictionary<Account, Account>();
		protected readonly Dictionary<Account, string> pvpKeys = new Dictionary<Account, string>();

		protected void AddBattleHandlers()
		{
			handlers["_raid_boss_end"] = RaidBattleEnd;
			handlers["_pvp_next_get"] = PvPMatchNext;
			handlers["_pvp_game_start"] = PvPBattleStart;
			handlers["_pvp_game_end"] = PvPBattleEnd;
			// The PvP start answers the opponent's account (PvPBattleStart), not the caller's: its subject holds no account,
			// as noAccount's empty one would be written over the opponent's.
			subjects["_pvp_game_start"] = req => new Account { State = new JObject() };
		}

		// A raid battle ends: the boss loses the damage the client reports (character -> damage), the fight is over for
		// the guild, and the Guild_Raid row pays its raid points (Battle_Reward_RP) and diamonds (Battle_Reward_Gem).
		protected string RaidBattleEnd(Account account, JObject req, JObject ack)
		{
			JObject info = Raid(account);
			JObject raid = info["raid"] as JObject;
			string boss = (string)req["boss"];
			if (raid == null || raid["boss"]?[boss] == null)
			{
				return "__raid_closed";
			}
			long damage = (req["damage"] as JObject)?.Properties().Sum(p => long.Parse((string)p.Value)) ?? 0;
			long hp = Math.Max(0, long.Parse((string)raid["boss"][boss]) - damage);
			raid["boss"][boss] = hp.ToString();
			info["now"] = null;
			string[] row = RaidRows(raid.Value<int>("grade")).Find(r => r[5] == boss);
			// Who fought the boss (RaidBoss.Join, listed by the raid's damage rank): his damage to it, added up over his
			// battles, and the team he fought with (raids[Guild_Raid Index]) as character -> grade.
			JArray joins = (JArray)raid["joins"];
			JObject record = joins.OfType<JObject>().FirstOrDefault(j => (string)j["uuid"] == Uid(account) && (string)j["boss"] == boss);
			if (record == null)
			{
				record = new JObject { ["uuid"] = Uid(account), ["boss"] = int.Parse(boss), ["damage"] = "0" };
				joins.Add(record);
			}
			record["damage"] = (long.Parse((string)record["damage"]) + damage).ToString();
			JToken team = account.Data["raids"]?[row[0]];
			record["joins"] = Grades(account, team?["join"]);
			record["standBy"] = Grades(account, team?["standBy"]);
			ack["point"] = AddAsset(account, RAID_POINT, int.Parse(row[13]));
			ack["diamond"] = AddAsset(account, ASSET_DIAMOND, int.Parse(row[14]));
			int box = int.Parse(row[16]);
			if (box > 0)
			{
				GrantBox(account, box, 1);
			}
			ack["boxID"] = box;
			ack["buff"] = new JObject { ["_i"] = 0 };
			ack["killed"] = hp <= 0 ? 1 : 0;
			ack["bossNum"] = ((JObject)raid["boss"]).Properties().Count(p => long.Parse((string)p.Value) <= 0);
			return SUCCESS;
		}

		// The account's characters of a team (character numbers) -> their grades.
		protected static JObject Grades(Account account, JToken team)
		{
			JObject grades = new JObject();
			foreach (JToken idx in team ?? new JArray())
			{
				grades[(string)idx] = account.Data["characters"][(string)idx]?["grade"] ?? 0;
			}
			return grades;
		}

		// The next PvP opponent: another player of the account's league with a team saved, or, with none, the account's own.
		protected string PvPMatchNext(Account account, JObject req, JObject ack)
		{
			Account opponent = PvPRanking(account).FirstOrDefault(other => other != account && PvP(other)["team"].HasValues) ?? account;
			pvpOpponents[account] = opponent;
			ack["uid"] = long.Parse(Uid(opponent));
			ack["nick"] = opponent.Data["nick"];
			ack["level"] = opponent.Data["partyLv"];
			ack["points"] = PvP(opponent)["points"];
			return SUCCESS;
		}

		// The PvP battle begins against the matched opponent: a PvP ticket (ContentPrice row 2) is spent.
		protected string PvPBattleStart(Account account, JObject req, JObject ack)
		{
			Account opponent;
			if (!pvpOpponents.TryGetValue(account, out opponent))
			{
				return "__pvp_no_opponent";
			}
			JObject ticket = Ticket(account, "pvpTicket", 2);
			if (ticket.Value<int>("_c") <= 0)
			{
				return "__not_enough_ticket";
			}
			ticket["_c"] = ticket.Value<int>("_c") - 1;
			pvpKeys[account] = Guid.NewGuid().ToString("N");
			ack["gameKey"] = pvpKeys[account];
			ack["ttl"] = Now() + (long)tables.Const("PvP_Time", 180) + 60;
			ack["account"] = opponent.Data.DeepClone();
			ack["ticket"] = ticket.DeepClone();
			ack["ranking"] = PvPRanking(account).IndexOf(account) + 1;
			return SUCCESS;
		}

		// The PvP battle ends: the side with more characters standing (HP not "0") wins; the points change by the result
		// and the league's arena box (PvPReward's RewardBox, League column 1) is given.
		protected string PvPBattleEnd(Account account, JObject req, JObject ack)
		{
			string key;
			if (!pvpKeys.TryGetValue(account, out key) || (string)req["gameKey"] != key)
			{
				return "__invalid_game_key";
			}
			int standing = Standing(req["player"] as JObject);
			int opponentStanding = Standing(req["opponent"] as JObject);
			int result = standing > opponentStanding ? 1 : (standing < opponentStanding ? 2 : 3);
			JObject pvp = PvP(account);
			pvp["points"] = Math.Max(0, pvp.Value<int>("points") + pvpPoints[result]);
			pvp[result == 1 ? "win" : (result == 2 ? "lose" : "tie")] = pvp.Value<int>(result == 1 ? "win" : (result == 2 ? "lose" : "tie")) + 1;
			pvpKeys.Remove(account);
			pvpOpponents.Remove(account);
			ack["pvpResult"] = result;
			ack["point"] = pvpPoints[result];
			ack["pvp"] = pvp.DeepClone();
			ack["diamond"] = AddAsset(account, ASSET_DIAMOND, 0);
			string[] reward = tables.Rows("PvPReward").Find(row => int.Parse(row[1]) == pvp.Value<int>("league"));
			int box = reward != null ? Ints(reward[6])[0] : 0;
			if (box > 0)
			{
				GrantBox(account, box, 1);
			}
			ack["boxID"] = box;
			ack["buff"] = new JObject { ["_i"] = 0 };
			ack["ranking"] = PvPRanking(account).IndexOf(account) + 1;
			return SUCCESS;
		}

		protected static int Standing(JObject side)
		{
			return side == null ? 0 : side.Properties().Count(p => (string)p.Value != "0");
		}
	}
}
