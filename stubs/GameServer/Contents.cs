// Stand-in for the game server's dungeon, raid, PvP and ranking calls (the screens of those modes): kept in the account or in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Apis
	{
		// REWARD_TYPE of the client.
		protected const int REWARD_WEAPON = 9;
		protected const int REWARD_ARMS = 10;

		// An auto dungeon run (DungeonAutoBegin): what it is, when it began and how long a stage takes.
		protected class AutoRun
		{
			public int Idx;
			public int Level;
			public int Stages;
			public int StageSeconds;
			public long Begin;
			public string GameKey;
			public JArray Joins;
		}

		protected readonly Dictionary<Account, AutoRun> autoRuns = new Dictionary<Account, AutoRun>();
		// The key of each account's dungeon run (DungeonBegin), awaited by its DungeonClear.
		protected readonly Dictionary<Account, string> dungeonKeys = new Dictionary<Account, string>();
		// Each guild's raid, as RaidBossInfo.Ack writes it, by guild id (0: no guild).
		protected readonly Dictionary<long, JObject> raids = new Dictionary<long, JObject>();
		// The fight power each account last sent (FightPowerSet): [character, weapon].
		protected readonly Dictionary<Account, string[]> fightPowers = new Dictionary<Account, string[]>();
		protected readonly Random random = new Random();
		// Fills no Ack member from an account (see Subject).
		protected readonly Account noAccount = new Account { State = new JObject { ["account"] = new JObject() } };

		protected void AddContentHandlers()
		{
			handlers["_dungeon_info"] = DungeonInfo;
			handlers["_dungeon_buy_ticket"] = DungeonTicketBuy;
			handlers["_dungeon_begin"] = DungeonBegin;
			handlers["_dungeon_clear"] = DungeonClear;
			handlers["_dungeon_auto_num_progress"] = DungeonAutoNumProgress;
			handlers["_dungeon_auto_begin"] = DungeonAutoBegin;
			handlers["_dungeon_auto_ongoing_entry"] = DungeonAutoOngoingEntry;
			handlers["_dungeon_auto_end"] = DungeonAutoEnd;
			handlers["_raid_boss_info"] = RaidBossInfo;
			handlers["_raid_boss_open"] = RaidBossOpen;
			handlers["_raid_boss_team"] = RaidBossTeam;
			handlers["_raid_boss_begin"] = RaidBossBegin;
			handlers["_raid_boss_now"] = RaidBossNow;
			handlers["_raid_boss_cancel"] = RaidBossCancel;
			handlers["_pvp_buy_ticket"] = PvPTicketBuy;
			handlers["_pvp_team_set"] = PvPTeamSet;
			handlers["_rank_data_get"] = RankDataGet;
			handlers["_rank_top_list"] = RankTopList;
			handlers["_fight_power_set"] = FightPowerSet;
			handlers["_get_rank"] = GetRank;
			handlers["_get_rank_tier"] = GetRankTier;
			handlers["_get_rank_reward_info"] = GetRankRewardInfo;
			handlers["_get_rank_reward"] = GetRankReward;
			// The raid calls answer the raid, not the account's fields of the same names (maxLv).
			foreach (string api in new[] { "_raid_boss_info", "_raid_boss_open", "_raid_boss_cancel" })
			{
				subjects[api] = req => noAccount;
			}
		}

		protected static long Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		protected static string Text(string base64)
		{
			return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
		}

		// A ticket of the account (dungeonTicket: ContentPrice row 1, pvpTicket: row 2, rpsTicket: row 8), full when never used.
		// One comes back each Recover_Time seconds since its last refill _g up to Max, as the client's TicketBase counts them.
		protected JObject Ticket(Account account, string field, int priceRow)
		{
			string[] price = Row("ContentPrice", priceRow);
			int max = int.Parse(price[1]);
			long recover = long.Parse(price[2]);
			JObject ticket = account.Data[field] as JObject;
			if (ticket == null || ticket["_c"] == null)
			{
				ticket = new JObject { ["_c"] = max, ["_g"] = Now(), ["_b"] = 0, ["_d2"] = 0 };
				account.Data[field] = ticket;
			}
			long back = recover > 0 ? (Now() - ticket.Value<long>("_g")) / recover : 0;
			if (ticket.Value<int>("_c") + back >= max)
			{
				ticket["_c"] = Math.Max(max, ticket.Value<int>("_c"));
				ticket["_g"] = Now();
			}
			else if (back > 0)
			{
				ticket["_c"] = ticket.Value<int>("_c") + back;
				ticket["_g"] = ticket.Value<long>("_g") + back * recover;
			}
			return ticket;
		}

		// A ticket bought with diamonds at ContentPrice's price (Price + Price_Inc a purchase, up to Price_Max).
		protected string BuyTicket(Account account, JObject ack, string field, int priceRow)
		{
			string[] price = Row("ContentPrice", priceRow);
			JObject ticket = Ticket(account, field, priceRow);
			int cost = Math.Min(int.Parse(price[4]) + int.Parse(price[5]) * ticket.Value<int>("_b"), int.Parse(price[6]));
			JObject remain = Spend(account, ASSET_DIAMOND, cost);
			if (remain == null)
			{
				return NotEnough(ASSET_DIAMOND);
			}
			ticket["_c"] = ticket.Value<int>("_c") + 1;
			ticket["_b"] = ticket.Value<int>("_b") + 1;
			ack["ticket"] = ticket.DeepClone();
			ack["remain"] = remain;
			return SUCCESS;
		}

		#region dungeon

		// Each dungeon of DungeonBasicData and its auto run: 0 none, 1 running (seconds left), 2 done.
		protected string DungeonInfo(Account account, JObject req, JObject ack)
		{
			AutoRun run;
			autoRuns.TryGetValue(account, out run);
			JArray list = new JArray();
			foreach (string[] row in tables.Rows("DungeonBasicData"))
			{
				int idx = int.Parse(row[0]);
				int state = 0;
				long remain = -1;
				if (run != null && run.Idx == idx)
				{
					remain = run.Begin + (long)run.Stages * run.StageSeconds - Now();
					state = remain > 0 ? 1 : 2;
				}
				list.Add(new JObject { ["idx"] = idx, ["iistate"] = state, ["iremainsecond"] = Math.Max(remain, -1) });
			}
			ack["listsubinfo"] = list;
			return SUCCESS;
		}

		protected string DungeonTicketBuy(Account account, JObject req, JObject ack)
		{
			return BuyTicket(account, ack, "dungeonTicket", 1);
		}

		// The account's dungeon as App.Net.Dungeon writes it (level _l reached, _l2 chosen, party _j), level 1 at first.
		protected JObject Dungeon(Account account, int idx)
		{
			if (!(account.Data["dungeons"] is JObject))
			{
				account.Data["dungeons"] = new JObject();
			}
			JObject dungeon = account.Data["dungeons"][idx.ToString()] as JObject;
			if (dungeon == null)
			{
				dungeon = new JObject { ["_i"] = idx, ["_t"] = 0, ["_l"] = 1, ["_l2"] = 1, ["_j"] = new JArray(), ["_c"] = new JArray(), ["_r"] = 0, ["_rr"] = new JObject(), ["_cr"] = new JArray(), ["_s"] = 0 };
				account.Data["dungeons"][idx.ToString()] = dungeon;
			}
			return dungeon;
		}

		// A run takes a key (and a ticket, unless the auto run that shows it paid); the party is kept and the clear is awaited.
		protected string DungeonBegin(Account account, JObject req, JObject ack)
		{
			JObject ticket = Ticket(account, "dungeonTicket", 1);
			AutoRun run;
			if (!autoRuns.TryGetValue(account, out run) || run.Idx != req.Value<int>("idx"))
			{
				if (ticket.Value<int>("_c") < 1)
				{
					return "__not_enough_ticket";
				}
				ticket["_c"] = ticket.Value<int>("_c") - 1;
			}
			JObject dungeon = Dungeon(account, req.Value<int>("idx"));
			dungeon["_j"] = (req["joins"] ?? new JArray()).DeepClone();
			dungeonKeys[account] = Guid.NewGuid().ToString("N");
			ack["gameKey"] = dungeonKeys[account];
			ack["ticket"] = ticket.DeepClone();
			return SUCCESS;
		}

		// A cleared run: the chosen level, when it is the highest reached, opens the next (up to MaxDungeonLevel), and the
		// reward is one of DungeonData's RewardArm_Info weapons, RewardArm_Count + RewardArm_Count_Inc x level of them.
		protected string DungeonClear(Account account, JObject req, JObject ack)
		{
			int idx = req.Value<int>("idx");
			JObject dungeon = Dungeon(account, idx);
			string key;
			if (!dungeonKeys.TryGetValue(account, out key) || key != (string)req["gameKey"])
			{
				return "__invalid_game_key";
			}
			dungeonKeys.Remove(account);
			int level = dungeon.Value<int>("_l2");
			if (req.Value<int>("clear") != 0 && level == dungeon.Value<int>("_l") && level < int.Parse(Row("DungeonBasicData", idx)[7]))
			{
				dungeon["_l"] = dungeon["_l2"] = level + 1;
			}
			string[] data = Row("DungeonData", idx);
			JArray arms = (JArray)JObject.Parse(Text(data[27]))["obj"];
			JObject reward = new JObject { ["type"] = REWARD_ARMS, ["value"] = arms[random.Next(arms.Count)], ["count"] = (int)Math.Floor(double.Parse(data[25]) + double.Parse(data[26]) * level) };
			Grant(account, reward);
			ack["item"] = dungeon.DeepClone();
			ack["arm"] = reward["value"];
			ack["count"] = reward["count"];
			ack["boxID"] = 0;
			return SUCCESS;
		}

		// The level's DungeonLevelInfo row (DungeonBasicData's DungeonLevelSetID and DungeonLevel).
		protected string[] DungeonLevel(int idx, int level)
		{
			string set = Row("DungeonBasicData", idx)[8];
			return tables.Rows("DungeonLevelInfo").Find(row => row[1] == set && int.Parse(row[2]) == Math.Max(level, 1));
		}

		// An auto stage takes the level's NeedTime_Min minutes.
		protected int StageSeconds(int idx, int level)
		{
			return Math.Max(1, int.Parse(DungeonLevel(idx, level)[18])) * 60;
		}

		protected string DungeonAutoNumProgress(Account account, JObject req, JObject ack)
		{
			int seconds = StageSeconds(req.Value<int>("iIdx"), req.Value<int>("istageNo"));
			ack["iCompletedSecond"] = seconds;
			ack["iP_StagePerMin"] = Math.Max(1, 60 / seconds);
			return SUCCESS;
		}

		protected string DungeonAutoBegin(Account account, JObject req, JObject ack)
		{
			JObject ticket = Ticket(account, "dungeonTicket", 1);
			int stages = req.Value<int>("stageno");
			if (stages < 1 || ticket.Value<int>("_c") < stages)
			{
				return "__not_enough_ticket";
			}
			ticket["_c"] = ticket.Value<int>("_c") - stages;
			AutoRun run = new AutoRun();
			run.Idx = req.Value<int>("idx");
			run.Level = req.Value<int>("level");
			run.Stages = stages;
			run.StageSeconds = StageSeconds(run.Idx, run.Level);
			run.Begin = Now();
			run.GameKey = Guid.NewGuid().ToString("N");
			run.Joins = (JArray)(req["joins"] ?? new JArray()).DeepClone();
			autoRuns[account] = run;
			ack["gameKey"] = run.GameKey;
			ack["ticket"] = ticket.DeepClone();
			return SUCCESS;
		}

		protected int ClearedStages(AutoRun run)
		{
			return (int)Math.Min(run.Stages, (Now() - run.Begin) / run.StageSeconds);
		}

		protected string DungeonAutoOngoingEntry(Account account, JObject req, JObject ack)
		{
			AutoRun run;
			if (!autoRuns.TryGetValue(account, out run) || run.Idx != req.Value<int>("iIdx"))
			{
				return "__not_found_dungeon";
			}
			ack["iclearsecond"] = run.StageSeconds;
			ack["iremainsecond"] = Math.Max(0, run.Begin + (long)run.Stages * run.StageSeconds - Now());
			ack["itotalstage"] = run.Stages;
			ack["iremainstage"] = run.Stages - ClearedStages(run);
			ack["joins"] = run.Joins.DeepClone();
			ack["gameKey"] = run.GameKey;
			ack["rewardList"] = new JArray();
			return SUCCESS;
		}

		// The run ends: each cleared stage draws once from the level's ArmBox; weapons join the inventory, the rest the assets.
		protected string DungeonAutoEnd(Account account, JObject req, JObject ack)
		{
			AutoRun run;
			if (!autoRuns.TryGetValue(account, out run) || run.GameKey != (string)req["gameKey"])
			{
				return "__invalid_game_key";
			}
			autoRuns.Remove(account);
			JArray rewards = new JArray();
			int box = int.Parse(DungeonLevel(run.Idx, run.Level)[12]);
			for (int i = ClearedStages(run); i > 0; i--)
			{
				JObject reward = DrawBox(box);
				if (reward != null)
				{
					Grant(account, reward);
					rewards.Add(reward);
				}
			}
			ack["rewardList"] = rewards;
			return SUCCESS;
		}

		// One draw of an ArmsBox (BoxID column 1): an entry by Ratio, one of its reward ids, a count from Min to Max.
		protected JObject DrawBox(int box)
		{
			List<string[]> entries = tables.Rows("ArmsBox").FindAll(row => int.Parse(row[1]) == box);
			int roll = random.Next(Math.Max(1, entries.Sum(row => int.Parse(row[7]))));
			foreach (string[] entry in entries)
			{
				roll -= int.Parse(entry[7]);
				if (roll >= 0)
				{
					continue;
				}
				JArray ids = (JArray)JObject.Parse(Text(entry[9]))["obj"];
				int count = random.Next(int.Parse(entry[10]), int.Parse(entry[11]) + 1);
				return new JObject { ["type"] = int.Parse(entry[6]), ["value"] = ids[random.Next(ids.Count)], ["count"] = count };
			}
			return null;
		}

		// As the client's ArmBox.ApplyReward keeps it: assets by REWARD_TYPE (gold 1, diamond 2, stone 3, karma 4), weapons.
		protected void Grant(Account account, JObject reward)
		{
			int type = reward.Value<int>("type");
			int count = reward.Value<int>("count");
			string asset = type == 1 ? ASSET_GOLD : type == REWARD_DIAMOND ? ASSET_DIAMOND : type == 3 ? ASSET_STONE : type == 4 ? ASSET_KARMA : null;
			if (asset != null)
			{
				JObject assets = (JObject)account.Data["_assets"];
				assets[asset] = (long.Parse((string)assets[asset] ?? "0") + count).ToString();
			}
			else if (type == REWARD_ARMS || type == REWARD_WEAPON)
			{
				string idx = (string)reward["value"];
				JObject weapon = account.Data["weaponInven"][idx] as JObject;
				if (weapon == null)
				{
					account.Data["weaponInven"][idx] = new JObject { ["_i"] = int.Parse(idx), ["_c"] = count, ["_l"] = 1, ["_e"] = 0, ["_g"] = 0 };
				}
				else
				{
					weapon["_c"] = weapon.Value<int>("_c") + count;
				}
			}
		}

		#endregion

		#region raid

		// The guild's raid (RaidBossInfo.Ack): none open yet at first.
		protected JObject Raid(Account account)
		{
			long gid = GidOf(account);
			JObject raid;
			if (!raids.TryGetValue(gid, out raid))
			{
				raid = new JObject { ["raid"] = null, ["openDate"] = 0, ["openNum"] = 0, ["maxLv"] = 0, ["now"] = null };
				raids[gid] = raid;
			}
			return raid;
		}

		// The Guild_Raid rows of a grade (Raid_Grade column 1).
		protected List<string[]> RaidRows(int grade)
		{
			return tables.Rows("Guild_Raid").FindAll(row => int.Parse(row[1]) == grade);
		}

		protected string RaidBossInfo(Account account, JObject req, JObject ack)
		{
			ack.Merge(Raid(account).DeepClone());
			return SUCCESS;
		}

		// A raid of the grade opens: each of its bosses (Boss_ID column 5) at Monster HP (column 7) times HP_Rate (column 11).
		protected string RaidBossOpen(Account account, JObject req, JObject ack)
		{
			JObject info = Raid(account);
			int grade = req.Value<int>("idx");
			List<string[]> rows = RaidRows(grade);
			if (rows.Count == 0)
			{
				return "__invalid_raid";
			}
			if (info.Value<int>("openNum") >= tables.Const("Raid_Open_Count", 2))
			{
				return "__raid_open_count_over";
			}
			JObject bosses = new JObject();
			foreach (string[] row in rows)
			{
				double hp = double.Parse(Row("Monster", int.Parse(row[5]))[7]) * double.Parse(row[11]);
				bosses[row[5]] = ((long)hp).ToString();
			}
			info["raid"] = new JObject { ["grade"] = grade, ["state"] = 1, ["openDate"] = Now(), ["boss"] = bosses, ["joins"] = new JArray(), ["opener"] = account.Data["nick"] };
			info["openDate"] = Now();
			info["openNum"] = info.Value<int>("openNum") + 1;
			info["now"] = null;
			JObject guild = GuildOf(account);
			foreach (JToken join in guild != null ? (JArray)guild["joins"] : new JArray())
			{
				Account member = ByUid((string)join["uuid"]);
				if (member != null)
				{
					MailRaid(member, guild);
				}
			}
			ack.Merge(info.DeepClone());
			return SUCCESS;
		}

		// A guild's raid can be fought by a member: he is mailed it (category 8, no items: the mail's button goes to the raid,
		// PostItem.ClickGoRaid) when a raid opens and when he opens or joins the guild. The body names the open raid's grade and
		// opener, or, none open, the grade that opens next.
		protected void MailRaid(Account member, JObject guild)
		{
			JObject info = Raid(member);
			JObject raid = info["raid"] as JObject;
			JObject body = new JObject { ["grade"] = (info.Value<int>("maxLv") + 1).ToString() };
			if (raid != null && raid.Value<int>("state") == 1)
			{
				body = new JObject { ["opener"] = raid["opener"], ["grade"] = raid["grade"].ToString() };
			}
			JArray inbox = member.State["inbox"] as JArray ?? new JArray();
			member.State["inbox"] = inbox;
			inbox.Add(new JObject { ["gid"] = inbox.Count + 1, ["category"] = 8, ["name"] = guild["name"], ["title"] = string.Empty, ["body"] = body.ToString(Newtonsoft.Json.Formatting.None), ["date"] = Now(), ["state"] = 1, ["items"] = null });
		}

		// The team for a boss, kept as the account's raids[Guild_Raid Index].
		protected string RaidBossTeam(Account account, JObject req, JObject ack)
		{
			string[] row = RaidRows(req.Value<int>("idx")).Find(r => r[5] == (string)req["boss"]);
			if (row == null)
			{
				return "__invalid_raid";
			}
			if (!(account.Data["raids"] is JObject))
			{
				account.Data["raids"] = new JObject();
			}
			account.Data["raids"][row[0]] = req["team"].DeepClone();
			return SUCCESS;
		}

		// A battle begins on the first boss still alive; the guild sees who fights until the raid's time passes.
		protected string RaidBossBegin(Account account, JObject req, JObject ack)
		{
			JObject info = Raid(account);
			JObject raid = info["raid"] as JObject;
			if (raid == null || raid.Value<int>("state") != 1)
			{
				return "__raid_closed";
			}
			JObject now = info["now"] as JObject;
			if (now != null && (string)now["nick"] != (string)account.Data["nick"] && Now() - now.Value<long>("ttl") < tables.Const("Raid_Time", 60))
			{
				ack["battle"] = now.DeepClone();
				return SUCCESS;
			}
			JProperty boss = ((JObject)raid["boss"]).Properties().FirstOrDefault(p => long.Parse((string)p.Value) > 0);
			if (boss == null)
			{
				return "__raid_closed";
			}
			info["now"] = new JObject { ["nick"] = account.Data["nick"], ["ttl"] = Now() };
			// The team sent (RaidPartyPanel) is kept for the boss as RaidBossTeam keeps it; without one the kept team fights.
			if (req["team"] is JObject)
			{
				RaidBossTeam(account, new JObject { ["idx"] = raid["grade"], ["boss"] = boss.Name, ["team"] = req["team"] }, ack);
			}
			JObject member = GuildOf(account) != null ? MemberOf(GuildOf(account), Uid(account)) : null;
			if (member != null)
			{
				member["raidNum"] = member.Value<int>("raidNum") + 1;
			}
			ack["practice"] = 0;
			ack["gameKey"] = Guid.NewGuid().ToString("N");
			ack["ttl"] = Now();
			ack["boss"] = int.Parse(boss.Name);
			ack["hp"] = boss.Value;
			return SUCCESS;
		}

		protected string RaidBossNow(Account account, JObject req, JObject ack)
		{
			JObject now = Raid(account)["now"] as JObject;
			ack["now"] = now != null && Now() - now.Value<long>("ttl") < tables.Const("Raid_Time", 60) ? now.DeepClone() : null;
			return SUCCESS;
		}

		// The raid is given up (state 3).
		protected string RaidBossCancel(Account account, JObject req, JObject ack)
		{
			JObject info = Raid(account);
			if (info["raid"] is JObject)
			{
				info["raid"]["state"] = 3;
			}
			info["now"] = null;
			ack.Merge(info.DeepClone());
			return SUCCESS;
		}

		#endregion

		#region PvP and ranking

		protected string PvPTicketBuy(Account account, JObject req, JObject ack)
		{
			return BuyTicket(account, ack, "pvpTicket", 2);
		}

		// A new player's record: the first league (AccountLv's PvPLeague, column 9), no games, no defence team.
		protected JObject NewPvP()
		{
			return new JObject { ["league"] = int.Parse(tables.Rows("AccountLv")[0][9]), ["points"] = 0, ["win"] = 0, ["tie"] = 0, ["lose"] = 0, ["team"] = new JArray() };
		}

		protected JObject PvP(Account account)
		{
			JObject pvp = account.Data["pvp"] as JObject;
			if (pvp == null)
			{
				pvp = NewPvP();
				account.Data["pvp"] = pvp;
			}
			return pvp;
		}

		protected string PvPTeamSet(Account account, JObject req, JObject ack)
		{
			PvP(account)["team"] = req["team"]?.DeepClone() ?? new JArray();
			return SUCCESS;
		}

		// The players of the account's league by PvP points.
		protected List<Account> PvPRanking(Account account)
		{
			int league = PvP(account).Value<int>("league");
			return byKey.Values.Where(a => PvP(a).Value<int>("league") == league).OrderByDescending(a => PvP(a).Value<int>("points")).ToList();
		}

		protected string RankDataGet(Account account, JObject req, JObject ack)
		{
			ack["ranking"] = PvPRanking(account).IndexOf(account) + 1;
			ack["league"] = PvP(account)["league"];
			ack["group"] = 0;
			return SUCCESS;
		}

		protected string RankTopList(Account account, JObject req, JObject ack)
		{
			JArray ranker = new JArray();
			foreach (Account other in PvPRanking(account))
			{
				JObject pvp = PvP(other);
				JObject summary = Summary(other, ranker.Count + 1);
				summary["guildName"] = string.Empty;
				summary["points"] = pvp["points"];
				summary["win"] = pvp["win"];
				summary["tie"] = pvp["tie"];
				summary["lose"] = pvp["lose"];
				ranker.Add(summary);
			}
			ack["mine"] = PvPRanking(account).IndexOf(account) + 1;
			ack["ranker"] = ranker;
			return SUCCESS;
		}

		// The rank service's daily PvP file of a league, /{branch}/rank/pvp/pvp.rank.{yyMMdd}.{league}.{group} (Ranking.GetPvPTop):
		// RankTopList.PvPAck as Zlib text.
		public string PvPRankFile(string path)
		{
			lock (sync)
			{
				string[] parts = path.Split('.');
				Account any = byKey.Values.FirstOrDefault(a => PvP(a).Value<int>("league").ToString() == parts[parts.Length - 2]);
				JObject file = new JObject { ["ttl"] = 0, ["mine"] = 0, ["ranker"] = new JArray() };
				if (any != null)
				{
					RankTopList(any, new JObject(), file);
					file["mine"] = 0;
				}
				return Core.Utils.Zlib.Zip(file.ToString(Newtonsoft.Json.Formatting.None));
			}
		}

		protected string FightPowerSet(Account account, JObject req, JObject ack)
		{
			fightPowers[account] = new[] { (string)req["characterPower"] ?? "0", (string)req["weaponPower"] ?? "0" };
			return SUCCESS;
		}

		// A ranker as the rank lists write one: its guild's name and emblem ("0": none) and its tier in the group rank of the
		// type (a world rank 1-3: of its group rank 6-8).
		protected JObject Summary(Account account, int ranking, int type = 0)
		{
			JObject guild = GuildOf(account);
			string[] tier = RankTier(account.Data, type > 0 && type < RANK_USER_CANDY ? type + RANK_GROUP_STAGE - 1 : type);
			return new JObject
			{
				["idx"] = ranking - 1, ["ranking"] = ranking, ["UID"] = long.Parse(Uid(account)), ["nick"] = account.Data["nick"], ["level"] = account.Data["partyLv"],
				["guildName"] = guild != null ? guild["name"] : "0", ["guildEmblem"] = guild?["emblem"].DeepClone(),
				["RANK_TIER"] = tier != null ? int.Parse(tier[4]) : 0, ["RANK_TIER_GROUP"] = tier != null ? 1 : 0,
			};
		}

		// GetRank.Req.e_Type: the world ranks 1 stage, 2 weapon, 3 character, 4 user candy, 5 guild candy; the group ranks 6
		// stage, 7 weapon, 8 character, 9 karma (RankInfoPanel's types of the same numbers).
		protected const int RANK_USER_CANDY = 4;
		protected const int RANK_GUILD_CANDY = 5;
		protected const int RANK_GROUP_STAGE = 6;

		// An account's score in a rank: the highest stage, the powers it last sent (FightPowerSet), its candies of the season
		// (the GuildCandy rows in order, the last the rarest, first), its karma gathered.
		protected double RankScore(Account account, int type)
		{
			string[] powers;
			fightPowers.TryGetValue(account, out powers);
			switch (type)
			{
				case 1:
				case RANK_GROUP_STAGE:
					return account.Data.Value<int>("maxLv");
				case 2:
				case 7:
					return powers != null ? double.Parse(powers[1]) : 0;
				case 3:
				case 8:
					return powers != null ? double.Parse(powers[0]) : 0;
				case RANK_USER_CANDY:
					return CandyScore((JObject)account.Data["_assets"]);
				default:
					return Asset(account, ASSET_KARMA_ACCUM);
			}
		}

		protected double CandyScore(JObject candies)
		{
			double score = 0;
			foreach (string[] candy in tables.Rows("GuildCandy"))
			{
				score = score * 1e6 + candies.Value<double>(candy[0]);
			}
			return score;
		}

		// Candy1..3: the counts of the GuildCandy rows' ids.
		protected void SetCandies(JObject summary, JObject candies)
		{
			List<string[]> rows = tables.Rows("GuildCandy");
			for (int i = 0; i < rows.Count; i++)
			{
				summary["Candy" + (i + 1)] = candies.Value<int>(rows[i][0]);
			}
		}

		// The Ranking_Group row (Index, Reward_Type, Rank_Type 2, Day 3, Group_Number 4, Stage_Min 5, ...) of an account's tier
		// in a group rank: the highest Stage_Min its highest stage reached, else the first; null for no group rank of the type.
		protected string[] RankTier(JObject data, int type)
		{
			List<string[]> rows = tables.Rows("Ranking_Group").FindAll(row => int.Parse(row[2]) == type);
			string[] tier = rows.FirstOrDefault();
			foreach (string[] row in rows)
			{
				if (int.Parse(row[5]) <= data.Value<int>("maxLv") && int.Parse(row[5]) >= int.Parse(tier[5]))
				{
					tier = row;
				}
			}
			return tier;
		}

		// The group rank types (Ranking_Group's Rank_Type), in order.
		protected List<int> GroupRankTypes()
		{
			return tables.Rows("Ranking_Group").Select(row => int.Parse(row[2])).Distinct().OrderBy(type => type).ToList();
		}

		// The accounts of a rank by score: every account (in the user candy rank, a guild member's), or in a group rank those
		// of the account's tier.
		protected List<Account> Ranked(Account account, int type)
		{
			string[] tier = RankTier(account.Data, type);
			return byKey.Values.Where(other => type < RANK_GROUP_STAGE ? type != RANK_USER_CANDY || GuildOf(other) != null : RankTier(other.Data, type)?[4] == tier?[4]).OrderByDescending(other => RankScore(other, type)).ToList();
		}

		// The weekly rank season: weeks since the epoch, turning on Ranking_Group's Day (1: Monday).
		protected int RankSeason()
		{
			string[] row = tables.Rows("Ranking_Group").FirstOrDefault();
			return (int)((Now() / DAY + 3 - (row != null ? int.Parse(row[3]) - 1 : 0)) / 7);
		}

		// Each account's standing in the group ranks at the end of the last season this server saw end (rank type -> the
		// GetRankRewardInfo row): taken at the first rank call of the next season; the stand-in keeps no other season.
		protected readonly Dictionary<Account, JObject> rankRecords = new Dictionary<Account, JObject>();
		protected int rankSeasonSeen;

		protected void TurnRankSeason()
		{
			int season = RankSeason();
			if (rankSeasonSeen != 0 && rankSeasonSeen != season)
			{
				foreach (Account account in byKey.Values)
				{
					JObject record = new JObject();
					foreach (int type in GroupRankTypes())
					{
						List<Account> group = Ranked(account, type);
						record[type.ToString()] = new JObject
						{
							["ranktype"] = type, ["ranktier"] = int.Parse(RankTier(account.Data, type)[4]), ["ranktiergroup"] = 1, ["ranking"] = group.IndexOf(account) + 1,
							["checkreward"] = 1, ["groupmemcnt"] = group.Count,
						};
					}
					rankRecords[account] = record;
				}
			}
			rankSeasonSeen = season;
		}

		// Account.rank (each group rank's tier, keyed 0, 1, ...), rankSeason and rankSeasonRewardCount (the records unclaimed).
		protected void SetRankState(Account account)
		{
			TurnRankSeason();
			JObject rank = new JObject();
			foreach (int type in GroupRankTypes())
			{
				rank[rank.Count.ToString()] = new JObject { ["rankSeason"] = rankSeasonSeen, ["ranktype"] = type, ["ranktier"] = int.Parse(RankTier(account.Data, type)[4]), ["rankitergroup"] = 1 };
			}
			JObject record;
			rankRecords.TryGetValue(account, out record);
			account.Data["rank"] = rank;
			account.Data["rankSeason"] = rankSeasonSeen;
			account.Data["rankSeasonRewardCount"] = record?.PropertyValues().Count(row => row.Value<int>("checkreward") == 1) ?? 0;
		}

		// The world ranks list every account (the user candy rank the guilds' members, the guild candy rank every guild), a group
		// rank the accounts of the caller's tier.
		protected string GetRank(Account account, JObject req, JObject ack)
		{
			int type = req.Value<int>("type");
			JToken season = account.State["season"];
			JArray ranker = new JArray();
			if (type == RANK_GUILD_CANDY)
			{
				foreach (JObject guild in guilds.Values.OrderByDescending(g => CandyScore((JObject)g["candy"])))
				{
					JObject summary = new JObject
					{
						["idx"] = ranker.Count, ["ranking"] = ranker.Count + 1, ["GID"] = guild["gid"], ["guildName"] = guild["name"], ["guildEmblem"] = guild["emblem"].DeepClone(),
						["Season"] = season["idx"], ["Count"] = ((JArray)guild["joins"]).Count,
					};
					SetCandies(summary, (JObject)guild["candy"]);
					ranker.Add(summary);
				}
			}
			else if (type >= 1 && type <= 9)
			{
				foreach (Account other in Ranked(account, type))
				{
					JObject summary = Summary(other, ranker.Count + 1, type);
					summary["MaxStage"] = other.Data["maxLv"];
					summary["SumStage"] = other.Data["nowMax"];
					summary["WeaponPower"] = (int)RankScore(other, 2);
					summary["CharacterPower"] = (int)RankScore(other, 3);
					summary["KarmaAccum"] = Asset(other, ASSET_KARMA_ACCUM).ToString();
					summary["Season"] = season["idx"];
					SetCandies(summary, (JObject)other.Data["_assets"]);
					ranker.Add(summary);
				}
			}
			ack["type"] = type;
			ack["ranker"] = ranker;
			return SUCCESS;
		}

		// The tiers of the account's group ranks (as Account.rank, keyed alike).
		protected string GetRankTier(Account account, JObject req, JObject ack)
		{
			SetRankState(account);
			ack["rank"] = account.Data["rank"].DeepClone();
			return SUCCESS;
		}

		// "My record": each group rank's row of the season that ended (ranking 0: none kept).
		protected string GetRankRewardInfo(Account account, JObject req, JObject ack)
		{
			SetRankState(account);
			JObject record;
			rankRecords.TryGetValue(account, out record);
			JObject rows = new JObject();
			foreach (JObject tier in ((JObject)account.Data["rank"]).PropertyValues())
			{
				string type = (string)tier["ranktype"];
				rows[rows.Count.ToString()] = record?[type]?.DeepClone() ?? new JObject
				{
					["ranktype"] = tier["ranktype"], ["ranktier"] = tier["ranktier"], ["ranktiergroup"] = 1, ["ranking"] = 0, ["checkreward"] = 0, ["groupmemcnt"] = 0,
				};
			}
			ack["rankreward"] = rows;
			return SUCCESS;
		}

		// A record's reward, once: the Ranking_Reward row (Reward_Type 1, Reward_Set 2, Rank_Min 3, Rank_Max 4, ArmBox_Main 5,
		// its count 6, ArmBox_Sub 7, its count 8) of its tier's Ranking_Group row (Reward_Type 1, Reward_Set 7) and its ranking;
		// the sub box when the group had more than CONST GROUP_RANK_ADD_REWARD_CNT members.
		protected string GetRankReward(Account account, JObject req, JObject ack)
		{
			JObject record;
			rankRecords.TryGetValue(account, out record);
			JObject row = record?[req.Value<int>("type").ToString()] as JObject;
			if (row == null || row.Value<int>("checkreward") != 1)
			{
				return "__no_rank_reward";
			}
			string[] tier = tables.Rows("Ranking_Group").Find(r => r[2] == (string)row["ranktype"] && r[4] == (string)row["ranktier"]);
			int ranking = row.Value<int>("ranking");
			string[] reward = tables.Rows("Ranking_Reward").Find(r => r[1] == tier[1] && r[2] == tier[7] && int.Parse(r[3]) <= ranking && ranking <= int.Parse(r[4]));
			if (reward != null)
			{
				GrantBox(account, int.Parse(reward[5]), int.Parse(reward[6]));
				if (int.Parse(reward[7]) != 0 && row.Value<int>("groupmemcnt") > tables.Const("GROUP_RANK_ADD_REWARD_CNT", 0))
				{
					GrantBox(account, int.Parse(reward[7]), int.Parse(reward[8]));
				}
			}
			row["checkreward"] = 0;
			SetRankState(account);
			return SUCCESS;
		}

		#endregion
	}
}
