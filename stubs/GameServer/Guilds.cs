// Stand-in for the game server's guilds: kept in memory and shared by the accounts (create, join, members, chat, shops, season).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Apis
	{
		public const string GUILD_NOT_JOINED = "__guild_not_joined";
		public const string GUILD_NO_ROWS = "__guild_no_rows";
		public const string NOT_ENOUGH_ASSET = "__not_enough_asset";
		public const string INVALID_REQUEST = "__invalid_request";
		public const string OUT_OF_RANGE = "__out_of_range";

		// App.Net.Guild.Join.grade (1: master ... 4: member); 0 removes a member, 5 accepts a join request.
		protected const int GRADE_QUIT = 0;
		protected const int GRADE_MASTER = 1;
		protected const int GRADE_ADMIN = 2;
		protected const int GRADE_ELITE = 3;
		protected const int GRADE_NORMAL = 4;
		protected const int GRADE_APPROVE = 5;
		// App.Enum.GUILD_JOIN_TYPE: 1 anyone joins, 2 by the officers' approval, 3 closed.
		protected const int JOIN_PUBLIC = 1;
		protected const int JOIN_INVITE = 2;
		// App.Enum.GUILD_MSG_TYPE of a chat message (NORMAL: a member joined).
		protected const int MSG_NORMAL = 0;
		protected const int MSG_TEXT = 1;
		protected const int MSG_JOIN_REQ = 2;
		protected const int MSG_QUIT = 3;
		// App.Enum.ItemMallSell: the price's kind in GuildShop / FruitShop.
		protected const int SELL_DIAMOND = 1;
		protected const int SELL_GUILD_GOLD = 3;
		protected const string ASSET_DIAMOND = "2";
		protected const int GUILD_PAGE = 10;
		protected const int CHAT_MAX = 200;

		/// <summary>
		/// The guild season (App.Net.Guild.Season, times in seconds) every account gets with AccountGet and ScenarioBegin, from the
		/// MimicEvent row begun last (else the first) and the clock: seasons of Period days follow each other from its Begin (UTC),
		/// each its mimic event (state 1) for Mimic days, its golden bell (state 2) for GoldenBell days, then its celebration (3).
		/// Computed once a request into the account's State["season"], which the handlers read.
		/// </summary>
		protected JObject Season
		{
			get
			{
				long now = Now();
				List<string[]> rows = tables.Rows("MimicEvent");
				Func<string[], long> beginOf = r => DateTimeOffset.Parse(Text(r[1]), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal).ToUnixTimeSeconds();
				string[] row = rows.LastOrDefault(r => beginOf(r) <= now) ?? rows[0];
				long first = beginOf(row);
				long period = int.Parse(row[2]) * DAY;
				long idx = (long)Math.Floor((now - first) / (double)period);
				long begin = first + idx * period;
				long mimic = begin + int.Parse(row[3]) * DAY;
				long next = mimic + int.Parse(row[4]) * DAY;
				return new JObject { ["idx"] = idx + 1, ["state"] = now < mimic ? 1 : (now < next ? 2 : 3), ["begin"] = begin, ["mimic"] = mimic, ["next"] = next, ["end"] = begin + period };
			}
		}

		// gid -> the guild as App.Net.Guild is sent; its members' nick and levels are read from their accounts when sent.
		protected readonly Dictionary<long, JObject> guilds = new Dictionary<long, JObject>();
		// gid -> its chat (GuildChatList.Item), mid "<gid>.<n>" numbered from 1.
		protected readonly Dictionary<long, JArray> guildChats = new Dictionary<long, JArray>();
		// mid of a join request message -> the uid asking.
		protected readonly Dictionary<string, string> joinRequests = new Dictionary<string, string>();
		// api -> the account its answer is about, when it is not the caller's.
		protected readonly Dictionary<string, Func<JObject, Account>> subjects = new Dictionary<string, Func<JObject, Account>>();
		protected long lastGid;

		protected void AddGuildHandlers()
		{
			handlers["_guild_list"] = GuildList;
			handlers["_guild_summary"] = GuildSummary;
			handlers["_guild_open"] = GuildOpen;
			handlers["_guild_get"] = GuildGet;
			handlers["_guild_join"] = GuildJoin;
			handlers["_guild_out"] = GuildOut;
			handlers["_guild_mem_edit"] = GuildMemEdit;
			handlers["_guild_info_edit"] = GuildInfoEdit;
			handlers["_guild_chat_send"] = GuildChatSend;
			handlers["_guild_chat_list"] = GuildChatList;
			handlers["_guild_mimic_candy"] = GuildMimicCandy;
			handlers["_get_guild_shop_history"] = GuildShopHistory;
			handlers["_buy_guild_master_shop"] = BuyGuildMasterShop;
			handlers["_guild_fruit_shop"] = GuildFruitShop;
			handlers["_user_summary"] = UserSummary;
			subjects["_user_summary"] = req => ByNick((string)req["nick"]);
			handlers["_guild_gold_up"] = GuildGoldUp;
			handlers["_guild_mimic_reward"] = GuildMimicReward;
			handlers["_guild_mimic_joins"] = GuildMimicJoins;
		}

		// The account an api's answer is filled from.
		protected Account Subject(string api, Account caller, JObject req)
		{
			Func<JObject, Account> subject;
			return subjects.TryGetValue(api, out subject) ? subject(req) ?? caller : caller;
		}

		protected static string Uid(Account account)
		{
			return (string)account.Data["uid"];
		}

		protected Account ByUid(string uid)
		{
			foreach (Account account in byKey.Values)
			{
				if (Uid(account) == uid)
				{
					return account;
				}
			}
			return null;
		}

		protected Account ByNick(string nick)
		{
			foreach (Account account in byKey.Values)
			{
				if ((string)account.Data["nick"] == nick)
				{
					return account;
				}
			}
			return null;
		}

		protected static long GidOf(Account account)
		{
			JObject guild = account.Data["guild"] as JObject;
			return guild != null ? guild.Value<long>("gid") : 0;
		}

		protected JObject GuildOf(Account account)
		{
			JObject guild;
			return guilds.TryGetValue(GidOf(account), out guild) ? guild : null;
		}

		protected static JObject MemberOf(JObject guild, string uid)
		{
			foreach (JObject join in (JArray)guild["joins"])
			{
				if ((string)join["uuid"] == uid)
				{
					return join;
				}
			}
			return null;
		}

		// Account.guild: the guild and the one it takes part in the mimic event for.
		protected static void SetGuild(Account account, long gid)
		{
			account.Data["guild"] = new JObject { ["gid"] = gid, ["mimic"] = gid };
		}

		protected void AddMember(JObject guild, Account account, int grade)
		{
			((JArray)guild["joins"]).Add(new JObject
			{
				["uuid"] = Uid(account), ["nick"] = account.Data["nick"], ["grade"] = grade, ["partyLv"] = account.Data["partyLv"], ["maxLv"] = account.Data["maxLv"],
				["weaponPower"] = 0, ["characterPower"] = 0, ["lastAccess"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), ["candy"] = new JObject(), ["accum"] = new JObject(),
				["raidNum"] = 0, ["raidDate"] = 0,
			});
			SetGuild(account, guild.Value<long>("gid"));
			// The chat always has a last message (Guild.GetChatList asks for what is newer than it).
			AddChat(guild, MSG_NORMAL, Uid(account), (string)account.Data["nick"], (string)account.Data["nick"]);
			MailRaid(account, guild);
		}

		protected void RemoveMember(JObject guild, JObject join)
		{
			join.Remove();
			Account account = ByUid((string)join["uuid"]);
			if (account != null)
			{
				SetGuild(account, 0);
			}
			AddChat(guild, MSG_QUIT, (string)join["uuid"], (string)join["nick"], (string)join["nick"]);
			if (((JArray)guild["joins"]).Count == 0)
			{
				long gid = guild.Value<long>("gid");
				guilds.Remove(gid);
				guildChats.Remove(gid);
			}
		}

		// The guild as sent: members' nick and levels from their accounts, points the sum of their highest stages.
		protected JObject Sent(JObject guild)
		{
			long points = 0;
			foreach (JObject join in (JArray)guild["joins"])
			{
				Account member = ByUid((string)join["uuid"]);
				if (member != null)
				{
					join["nick"] = member.Data["nick"];
					join["partyLv"] = member.Data["partyLv"];
					join["maxLv"] = member.Data["maxLv"];
					join["lastAccess"] = member.LastAccess;
					string[] powers;
					if (fightPowers.TryGetValue(member, out powers))
					{
						join["weaponPower"] = (long)double.Parse(powers[1]);
						join["characterPower"] = (long)double.Parse(powers[0]);
					}
				}
				points += join.Value<long>("maxLv");
			}
			guild["points"] = points;
			return (JObject)guild.DeepClone();
		}

		protected string AddChat(JObject guild, int type, string uuid, string nick, string msg)
		{
			JArray chats = guildChats[guild.Value<long>("gid")];
			string mid = guild["gid"] + "." + (chats.Count + 1);
			chats.Add(new JObject
			{
				["mid"] = mid, ["date"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), ["type"] = type, ["uuid"] = uuid, ["nick"] = nick, ["msg"] = msg, ["argv"] = new JArray(nick ?? string.Empty),
			});
			guild["lastMid"] = mid;
			return mid;
		}

		protected static int MidNumber(string mid)
		{
			int dot = string.IsNullOrEmpty(mid) ? -1 : mid.IndexOf('.');
			return dot < 0 ? 0 : int.Parse(mid.Substring(dot + 1));
		}

		protected static BigInteger Diamonds(Account account)
		{
			return BigInteger.Parse((string)account.Data["_assets"][ASSET_DIAMOND] ?? "0");
		}

		// Takes a price of the kind App.Enum.ItemMallSell names; the remaining amount, or null when it is short.
		protected static string Pay(Account account, JObject guild, int sellType, int price)
		{
			if (sellType == SELL_GUILD_GOLD)
			{
				BigInteger gold = BigInteger.Parse((string)guild["guildGold"]);
				if (gold < price)
				{
					return null;
				}
				guild["guildGold"] = (gold - price).ToString();
				return (string)guild["guildGold"];
			}
			BigInteger diamonds = Diamonds(account);
			if (diamonds < price)
			{
				return null;
			}
			account.Data["_assets"][ASSET_DIAMOND] = (diamonds - price).ToString();
			return (string)account.Data["_assets"][ASSET_DIAMOND];
		}

		protected string[] Row(string table, int index)
		{
			foreach (string[] row in tables.Rows(table))
			{
				if (int.Parse(row[0]) == index)
				{
					return row;
				}
			}
			return null;
		}

		// A page of the guilds whose name holds the name searched for.
		protected string GuildList(Account account, JObject req, JObject ack)
		{
			string name = (string)req["name"] ?? string.Empty;
			int skip = (Math.Max(1, req.Value<int>("pageNo")) - 1) * GUILD_PAGE;
			JArray items = new JArray();
			foreach (JObject guild in guilds.Values)
			{
				if (items.Count == GUILD_PAGE || ((string)guild["name"]).IndexOf(name, StringComparison.OrdinalIgnoreCase) < 0 || skip-- > 0)
				{
					continue;
				}
				JObject sent = Sent(guild);
				items.Add(new JObject
				{
					["gid"] = sent["gid"], ["name"] = sent["name"], ["emblem"] = sent["emblem"], ["joinType"] = sent["joinType"], ["minLv"] = sent["minLv"],
					["joinNum"] = ((JArray)sent["joins"]).Count, ["points"] = sent["points"],
				});
			}
			if (items.Count == 0 && name.Length > 0)
			{
				return GUILD_NO_ROWS;
			}
			ack["iList"] = items;
			return SUCCESS;
		}

		protected string GuildSummary(Account account, JObject req, JObject ack)
		{
			JObject guild;
			if (!guilds.TryGetValue(req.Value<long>("gid"), out guild))
			{
				return INVALID_REQUEST;
			}
			ack["guild"] = Sent(guild);
			return SUCCESS;
		}

		// A new guild, its founder the master, for CONST Guild_Settle_Price diamonds.
		protected string GuildOpen(Account account, JObject req, JObject ack)
		{
			if (GuildOf(account) != null)
			{
				return INVALID_REQUEST;
			}
			string remain = Pay(account, null, SELL_DIAMOND, (int)tables.Const("Guild_Settle_Price", 0));
			if (remain == null)
			{
				return NOT_ENOUGH_ASSET;
			}
			JObject guild = new JObject
			{
				["gid"] = ++lastGid, ["name"] = req["name"], ["notice"] = req["notice"], ["joinType"] = req["joinType"], ["minLv"] = req["minLv"],
				["emblem"] = req["emblem"] ?? new JObject(), ["joins"] = new JArray(), ["candy"] = new JObject(), ["bell"] = new JObject(), ["guildGold"] = "0",
				["points"] = 0, ["mimicJoins"] = 0, ["mimicJoinsSeason"] = 0, ["lastMid"] = string.Empty, ["historys"] = new JObject(),
			};
			guilds[lastGid] = guild;
			guildChats[lastGid] = new JArray();
			AddMember(guild, account, GRADE_MASTER);
			ack["remain"] = new JObject { ["idx"] = int.Parse(ASSET_DIAMOND), ["value"] = remain };
			return SUCCESS;
		}

		protected string GuildGet(Account account, JObject req, JObject ack)
		{
			JObject guild = GuildOf(account);
			if (guild == null)
			{
				return GUILD_NOT_JOINED;
			}
			MemberOf(guild, Uid(account))["lastAccess"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			ack["guild"] = Sent(guild);
			ack["uuid"] = Uid(account);
			ack["mimicGid"] = account.Data["guild"]["mimic"];
			// Whether the member took the season's mimic reward (GuildMimicReward).
			ack["bReward"] = MemberOf(guild, Uid(account)).Value<long?>("mimicReward") == account.State["season"].Value<long>("idx") ? 1 : 0;
			return SUCCESS;
		}

		// An open guild takes the member at once (grade 4); one by approval gets a join request in its chat (grade 0).
		protected string GuildJoin(Account account, JObject req, JObject ack)
		{
			JObject guild;
			if (GuildOf(account) != null || !guilds.TryGetValue(req.Value<long>("gid"), out guild) || account.Data.Value<int>("partyLv") < guild.Value<int>("minLv"))
			{
				return INVALID_REQUEST;
			}
			if (((JArray)guild["joins"]).Count >= (int)tables.Const("Guild_Max_Member", 30))
			{
				return OUT_OF_RANGE;
			}
			if (guild.Value<int>("joinType") == JOIN_PUBLIC)
			{
				AddMember(guild, account, GRADE_NORMAL);
				ack["grade"] = GRADE_NORMAL;
			}
			else if (guild.Value<int>("joinType") == JOIN_INVITE)
			{
				string nick = (string)account.Data["nick"];
				joinRequests[AddChat(guild, MSG_JOIN_REQ, Uid(account), nick, nick)] = Uid(account);
				ack["grade"] = GRADE_QUIT;
			}
			else
			{
				return INVALID_REQUEST;
			}
			return SUCCESS;
		}

		protected string GuildOut(Account account, JObject req, JObject ack)
		{
			JObject guild = GuildOf(account);
			if (guild == null)
			{
				return GUILD_NOT_JOINED;
			}
			RemoveMember(guild, MemberOf(guild, Uid(account)));
			return SUCCESS;
		}

		// An officer (grade 1, 2) changes a lower member's grade, removes him (0), hands over the mastership (1),
		// or accepts a join request (5, uuid: the request's mid).
		protected string GuildMemEdit(Account account, JObject req, JObject ack)
		{
			JObject guild = GuildOf(account);
			if (guild == null)
			{
				return GUILD_NOT_JOINED;
			}
			JObject me = MemberOf(guild, Uid(account));
			int grade = req.Value<int>("grade");
			string uuid = (string)req["uuid"];
			if (me.Value<int>("grade") >= GRADE_ELITE)
			{
				return INVALID_REQUEST;
			}
			if (grade == GRADE_APPROVE)
			{
				string uid;
				Account asking = joinRequests.TryGetValue(uuid ?? string.Empty, out uid) ? ByUid(uid) : null;
				if (asking == null || GuildOf(asking) != null)
				{
					return INVALID_REQUEST;
				}
				joinRequests.Remove(uuid);
				AddMember(guild, asking, GRADE_NORMAL);
				Push(asking, "GuildMemNotify", new JObject { ["gid"] = guild["gid"], ["grade"] = GRADE_APPROVE });
				return SUCCESS;
			}
			JObject target = MemberOf(guild, uuid);
			if (target == null || target.Value<int>("grade") <= me.Value<int>("grade") || grade < GRADE_QUIT || grade > GRADE_NORMAL)
			{
				return INVALID_REQUEST;
			}
			if (grade == GRADE_QUIT)
			{
				RemoveMember(guild, target);
				Account removed = ByUid(uuid);
				if (removed != null)
				{
					Push(removed, "GuildMemNotify", new JObject { ["gid"] = guild["gid"], ["grade"] = GRADE_QUIT });
				}
				return SUCCESS;
			}
			target["grade"] = grade;
			if (grade == GRADE_MASTER)
			{
				me["grade"] = GRADE_ADMIN;
			}
			return SUCCESS;
		}

		// The officers change the emblem, notice, join type or level (null / -1: unchanged).
		protected string GuildInfoEdit(Account account, JObject req, JObject ack)
		{
			JObject guild = GuildOf(account);
			if (guild == null)
			{
				return GUILD_NOT_JOINED;
			}
			if (MemberOf(guild, Uid(account)).Value<int>("grade") >= GRADE_ELITE)
			{
				return INVALID_REQUEST;
			}
			if (req["emblem"] is JObject)
			{
				guild["emblem"] = req["emblem"];
			}
			if (req["notice"] != null && req["notice"].Type == JTokenType.String)
			{
				guild["notice"] = req["notice"];
			}
			foreach (string field in new[] { "joinType", "minLv" })
			{
				if (req.Value<int?>(field) >= 0)
				{
					guild[field] = req[field];
				}
			}
			return SUCCESS;
		}

		protected string GuildChatSend(Account account, JObject req, JObject ack)
		{
			JObject guild = GuildOf(account);
			if (guild == null)
			{
				return GUILD_NOT_JOINED;
			}
			ack["mid"] = AddChat(guild, MSG_TEXT, Uid(account), (string)account.Data["nick"], (string)req["msg"] ?? string.Empty);
			foreach (JObject join in (JArray)guild["joins"])
			{
				Account member = ByUid((string)join["uuid"]);
				if (member != null)
				{
					Push(member, "GuildChatNotify", new JObject { ["gid"] = guild["gid"], ["mid"] = ack["mid"] });
				}
			}
			return SUCCESS;
		}

		// dir 1: the messages after mid; otherwise the last ones up to mid.
		protected string GuildChatList(Account account, JObject req, JObject ack)
		{
			JObject guild = GuildOf(account);
			if (guild == null)
			{
				return GUILD_NOT_JOINED;
			}
			int from = MidNumber((string)req["mid"]);
			bool newer = req.Value<int>("dir") == 1;
			JArray chats = new JArray();
			foreach (JObject chat in guildChats[guild.Value<long>("gid")])
			{
				int number = MidNumber((string)chat["mid"]);
				if (newer ? number > from : number <= from)
				{
					chats.Add(chat.DeepClone());
				}
			}
			while (chats.Count > CHAT_MAX)
			{
				chats.RemoveAt(0);
			}
			ack["chats"] = chats;
			return SUCCESS;
		}

		// The guild's candies and the member's (the season comes from the account state); none outside a guild.
		protected string GuildMimicCandy(Account account, JObject req, JObject ack)
		{
			JObject guild = GuildOf(account);
			if (guild != null)
			{
				ack["candy"] = guild["candy"].DeepClone();
				ack["join"] = MemberOf(guild, Uid(account))["candy"].DeepClone();
			}
			return SUCCESS;
		}

		protected string GuildShopHistory(Account account, JObject req, JObject ack)
		{
			JObject guild = GuildOf(account);
			if (guild == null)
			{
				return GUILD_NOT_JOINED;
			}
			JArray history = new JArray();
			foreach (JProperty bought in ((JObject)guild["historys"]).Properties())
			{
				history.Add(bought.Value.DeepClone());
			}
			ack["history"] = history;
			return SUCCESS;
		}

		// The master or an officer buys a GuildShop row (Index, ..., SellCount 8, SellType_1 9, Price_1 10) for the guild.
		protected string BuyGuildMasterShop(Account account, JObject req, JObject ack)
		{
			JObject guild = GuildOf(account);
			if (guild == null)
			{
				return GUILD_NOT_JOINED;
			}
			int index = req.Value<int>("Index");
			string[] row = Row("GuildShop", index);
			if (row == null || MemberOf(guild, Uid(account)).Value<int>("grade") > GRADE_ADMIN)
			{
				return INVALID_REQUEST;
			}
			JObject history = guild["historys"][index.ToString()] as JObject ?? new JObject { ["GuildShopIdx"] = index, ["BuyCount"] = 0 };
			if (history.Value<int>("BuyCount") >= int.Parse(row[8]))
			{
				return OUT_OF_RANGE;
			}
			int sellType = int.Parse(row[9]);
			string remain = Pay(account, guild, sellType, int.Parse(row[10]));
			if (remain == null)
			{
				return NOT_ENOUGH_ASSET;
			}
			history["BuyCount"] = history.Value<int>("BuyCount") + 1;
			guild["historys"][index.ToString()] = history;
			ack["sellType"] = sellType;
			ack["value"] = remain;
			ack["history"] = history.DeepClone();
			return SUCCESS;
		}

		// The golden bell: a member rings one FruitShop row (Index, ..., SellType_1 9, Price_1 10) of the season, one bell a member.
		protected string GuildFruitShop(Account account, JObject req, JObject ack)
		{
			JObject guild = GuildOf(account);
			if (guild == null)
			{
				return GUILD_NOT_JOINED;
			}
			int index = req.Value<int>("Index");
			string[] row = Row("FruitShop", index);
			JObject bell = (JObject)guild["bell"];
			if (row == null || account.State["season"].Value<int>("state") != 2 || bell[index.ToString()] != null || bell.PropertyValues().Any(uid => (string)uid == Uid(account)))
			{
				return INVALID_REQUEST;
			}
			string remain = Pay(account, guild, int.Parse(row[9]), int.Parse(row[10]));
			if (remain == null)
			{
				return NOT_ENOUGH_ASSET;
			}
			bell[index.ToString()] = Uid(account);
			ack["uuid"] = Uid(account);
			ack["remain"] = new JObject { ["idx"] = int.Parse(ASSET_DIAMOND), ["value"] = remain };
			return SUCCESS;
		}

		// Another player's summary (UserSummary.Ack), filled from the account of that nick (see subjects): when it last called,
		// its rebirths, assets and the party's stats of its last stage begun.
		protected string UserSummary(Account account, JObject req, JObject ack)
		{
			Account other = ByNick((string)req["nick"]);
			if (other == null)
			{
				return INVALID_REQUEST;
			}
			JObject begun;
			ack["lastAccess"] = other.LastAccess;
			ack["reborn"] = other.Data["reborn"]?.Value<int>("count") ?? 0;
			ack["assets"] = other.Data["_assets"].DeepClone();
			ack["stats"] = stageBegins.TryGetValue(other, out begun) && begun["stats"] is JObject ? begun["stats"].DeepClone() : new JObject();
			return SUCCESS;
		}

		// The candy a guild member's new stage holds, 0 for none: in the season's mimic event, for the guild it takes part in (as
		// the client's Guild.IsEnableMimic), a GuildCandyReward row (StageMin 1, StageMax 2, Every_n_Stage 3) takes the stage, one
		// of its CandyID (4) drawn by RewardRatio (5).
		protected int StageCandy(Account account, int stage)
		{
			if (GuildOf(account) == null || stage <= account.Data.Value<int>("nowMax") || account.State["season"].Value<int>("state") != 1 || account.Data["guild"].Value<long>("mimic") != GidOf(account))
			{
				return 0;
			}
			foreach (string[] row in tables.Rows("GuildCandyReward"))
			{
				int min = int.Parse(row[1]);
				if (stage < min || stage > int.Parse(row[2]) || (stage - min) % Math.Max(1, int.Parse(row[3])) != 0)
				{
					continue;
				}
				JArray ids = (JArray)JObject.Parse(Text(row[4]))["obj"];
				JArray ratios = (JArray)JObject.Parse(Text(row[5]))["obj"];
				int roll = random.Next(Math.Max(1, ratios.Sum(ratio => (int)ratio)));
				for (int i = 0; i < ids.Count && i < ratios.Count; i++)
				{
					roll -= (int)ratios[i];
					if (roll < 0)
					{
						return (int)ids[i];
					}
				}
			}
			return 0;
		}

		// A candy gathered: the member's and the guild's (GuildMimicCandy) and the account's asset of the candy's id; each is
		// also one guild gold, which the guild shop takes.
		protected JObject GiveCandy(Account account, int candy)
		{
			JObject guild = GuildOf(account);
			string id = candy.ToString();
			JObject member = MemberOf(guild, Uid(account));
			member["candy"][id] = member["candy"].Value<int>(id) + 1;
			guild["candy"][id] = guild["candy"].Value<int>(id) + 1;
			guild["guildGold"] = (BigInteger.Parse((string)guild["guildGold"]) + 1).ToString();
			return AddAsset(account, id, 1);
		}

		protected string GuildGoldUp(Account account, JObject req, JObject ack)
		{
			JObject guild = GuildOf(account);
			if (guild == null)
			{
				return GUILD_NOT_JOINED;
			}
			ack["guildGold"] = guild["guildGold"];
			return SUCCESS;
		}

		// The guilds in the season's mimic event (each guild takes part in its own, SetGuild).
		protected string GuildMimicJoins(Account account, JObject req, JObject ack)
		{
			ack["count"] = guilds.Count;
			return SUCCESS;
		}

		// The season's reward, once a member in its celebration (state 3), as weapons: for each candy the member gathered, the
		// CandyReward Index its count reached (Epic 1, Legendry 2, Artifact 3 columns for the GuildCandy rows in order) of the
		// first Arm_ID of the candy's Candy_Sum_Reward rows, and for each row whose Candy_Sum the guild's candy reached, its
		// Arm_ID x Arm_Reward.
		protected string GuildMimicReward(Account account, JObject req, JObject ack)
		{
			JObject guild = GuildOf(account);
			if (guild == null)
			{
				return GUILD_NOT_JOINED;
			}
			JObject member = MemberOf(guild, Uid(account));
			JToken season = account.State["season"];
			if (season.Value<int>("state") != 3 || member.Value<long?>("mimicReward") == season.Value<long>("idx"))
			{
				return "__guild_not_reward_period";
			}
			JObject gains = new JObject();
			List<string[]> candies = tables.Rows("GuildCandy");
			List<string[]> sums = tables.Rows("Candy_Sum_Reward");
			for (int i = 0; i < candies.Count; i++)
			{
				string id = candies[i][0];
				int gathered = member["candy"].Value<int>(id);
				int count = 0;
				foreach (string[] row in tables.Rows("CandyReward"))
				{
					if (i + 1 < row.Length && gathered > 0 && gathered >= int.Parse(row[i + 1]))
					{
						count = int.Parse(row[0]);
					}
				}
				string[] sum = sums.Find(row => row[1] == id);
				if (count > 0 && sum != null)
				{
					string arm = ((JArray)JObject.Parse(Text(sum[3]))["obj"])[0].ToString();
					gains[arm] = gains.Value<int>(arm) + count;
				}
			}
			foreach (string[] sum in sums)
			{
				if (guild["candy"].Value<int>(sum[1]) < int.Parse(sum[2]))
				{
					continue;
				}
				JArray arms = (JArray)JObject.Parse(Text(sum[3]))["obj"];
				JArray counts = (JArray)JObject.Parse(Text(sum[4]))["obj"];
				for (int i = 0; i < arms.Count && i < counts.Count; i++)
				{
					gains[arms[i].ToString()] = gains.Value<int>(arms[i].ToString()) + (int)counts[i];
				}
			}
			foreach (JProperty gain in gains.Properties())
			{
				Grant(account, new JObject { ["type"] = REWARD_ARMS, ["value"] = gain.Name, ["count"] = gain.Value });
			}
			member["mimicReward"] = season["idx"];
			ack["gains"] = gains;
			ack["guildGold"] = guild["guildGold"];
			return SUCCESS;
		}
	}
}
