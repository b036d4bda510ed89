// Stand-in for the game server's missions, events, sleep mode, mail and account calls: kept in the account, rewards from the tables.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Apis
	{
		public const string DAILY_MISSION_NOT_COMPLETE = "__daily_mission_not_complete";
		public const string ACHIEVE_MAX = "__achieve_max";
		public const string ACHIEVE_VALUE = "__achieve_value";
		public const string OVER_LIMIT_REWARD = "__over_limit_reward";
		public const string NO_COUPON = "__no_coupon";
		public const string COUPON_USED = "__coupon_used";

		// App.Enum.REWARD_TYPE.ARMS_BOX; App.Enum.ASSET keys of _assets.
		protected const int REWARD_ARMS_BOX = 11;
		protected const int REWARD_DIAMOND = 2;
		protected const string ASSET_KARMA = "3";
		protected const string ASSET_KARMA_ACCUM = "4";
		// App.Buff.BUFF_TYPE.SLEEP and App.Enum.SHOP_PANEL_CATE.SLEEP_RESET: the Shop rows of the sleep and of its reset.
		protected const int SHOP_SLEEP = 34;
		protected const int SHOP_SLEEP_RESET = 1;
		protected const long DAY = 24 * 60 * 60;

		protected void AddMissionHandlers()
		{
			handlers["_sleep_begin"] = SleepBegin;
			handlers["_sleep_get"] = SleepGet;
			handlers["_sleep_end"] = SleepEnd;
			handlers["_get_daily_mission_list"] = DailyMissionList;
			handlers["_set_daily_mission_progress"] = DailyMissionProgress;
			handlers["_get_daily_mission_reward"] = DailyMissionReward;
			handlers["_reflesh_daily_mission"] = DailyMissionRefresh;
			handlers["_get_newbie_mission_list"] = NewbieMissionList;
			handlers["_get_newbie_mission_reward"] = NewbieMissionReward;
			handlers["_achieve_reward"] = AchieveReward;
			handlers["_get_attendance_reward"] = AttendanceReward;
			handlers["_get_goldenpig_event"] = GoldenPigEvent;
			handlers["_get_goldenpig_event_info"] = GoldenPigEventInfo;
			handlers["_get_goldenpig_event_reward"] = GoldenPigEventReward;
			handlers["_get_rps_ticket"] = RPSTicket;
			handlers["_rps_event_reward"] = RPSEventReward;
			handlers["_helper_dance_reward"] = HelperDanceReward;
			handlers["_coupon_use"] = CouponUse;
			handlers["_inbox_list"] = InBoxList;
			handlers["_inbox_accept"] = InBoxAccept;
			handlers["_option_set"] = OptionSet;
			handlers["_with_draw"] = Withdraw;
			// A tutorial step's reward (Tutorial_New column 13 Reward_ArmBox) comes with it.
			Handler tutorialReward = handlers["_tutorial_step_reward"];
			handlers["_tutorial_step_reward"] = (account, req, ack) =>
			{
				string result = tutorialReward(account, req, ack);
				string[] row = Row("Tutorial_New", req.Value<int>("tutorialID"));
				if (result == SUCCESS && row != null)
				{
					ack["rewardList"] = new JArray(GrantBox(account, int.Parse(row[13]), 1));
				}
				return result;
			};
			// A stage begun or cleared moves the stage achievement on (the client reads it with the next AccountGet).
			foreach (string api in new[] { "_scenario_begin", "_scenario_end" })
			{
				Handler stage = handlers[api];
				handlers[api] = (account, req, ack) =>
				{
					string result = stage(account, req, ack);
					Achievement(account, 1);
					return result;
				};
			}
		}

		// What a new account starts with here: the newbie check-in (Attendance EventID 1), the first newbie mission day, the
		// golden pig period (PeriodEvent type 1, two weeks), full rock-paper-scissors tickets, today's helper dance count and
		// no Facebook share yet.
		protected void NewEvents(JObject account)
		{
			long now = Now();
			account["fbPost"] = new JObject { ["_d"] = string.Empty, ["_c"] = 0 };
			account["danceReward"] = new JObject { ["_d"] = Today(), ["_c"] = 0 };
			account["rpsTicket"] = new JObject { ["_c"] = int.Parse(Row("ContentPrice", 8)[1]), ["_g"] = now, ["_b"] = 0, ["_d2"] = 0 };
			account["attendance"] = new JObject { ["1"] = new JObject { ["eventID"] = 1, ["step"] = 0, ["joinDate"] = 0, ["expiredDate"] = now + 30 * DAY } };
			account["newbiMission"] = new JObject { ["day"] = 1 };
			account["periodEvent"] = new JObject { ["1"] = new JObject { ["type"] = 1, ["start_date"] = now - DAY, ["end_date"] = now + 13 * DAY } };
		}

		#region helpers

		protected static JObject Child(JObject parent, string name)
		{
			JObject child = parent[name] as JObject;
			if (child == null)
			{
				parent[name] = child = new JObject();
			}
			return child;
		}

		// The day of a daily count (`_d`), as the client parses it (DanceReward.Count: year-month-day).
		protected static string Today()
		{
			return DateTime.UtcNow.ToString("yyyy-M-d", CultureInfo.InvariantCulture);
		}

		protected static long Asset(Account account, string asset)
		{
			return long.Parse((string)account.Data["_assets"][asset] ?? "0", CultureInfo.InvariantCulture);
		}

		protected static JObject AddAsset(Account account, string asset, long count)
		{
			account.Data["_assets"][asset] = (Asset(account, asset) + count).ToString();
			return new JObject { ["idx"] = int.Parse(asset), ["value"] = account.Data["_assets"][asset], ["cost"] = count.ToString() };
		}

		// An arms box into the box inventory (BoxMap: box id -> count), as a RewardList item.
		protected static JObject GrantBox(Account account, int box, int count)
		{
			JObject boxes = Child(account.Data, "boxInven");
			boxes[box.ToString()] = boxes.Value<int?>(box.ToString()).GetValueOrDefault() + count;
			return new JObject { ["type"] = REWARD_ARMS_BOX, ["value"] = box, ["count"] = count };
		}

		protected string[] ShopRow(int type)
		{
			return tables.Rows("Shop").Find(row => int.Parse(row[3]) == type);
		}

		protected static int[] Ints(string base64)
		{
			return ((JArray)JObject.Parse(Text(base64))["obj"]).ToObject<int[]>();
		}

		#endregion

		#region sleep (Goodnight)

		// bImmediate 1 (MeasureType.SLEEP_PAY) pays diamonds for the wait left, as GoodnightShopPanel.ImmidatePrice counts them.
		protected string SleepBegin(Account account, JObject req, JObject ack)
		{
			JObject sleep = Child(account.Data, "sleep");
			if (req.Value<int>("bImmediate") == 1)
			{
				long remain = int.Parse(ShopRow(SHOP_SLEEP_RESET)[9]) - (Now() - sleep.Value<long>("begin"));
				string[] price = Row("ContentPrice", 5);
				int cost = remain <= 0 ? 0 : Math.Min(((int)Math.Ceiling(remain / double.Parse(price[2])) - 1) * int.Parse(price[5]), int.Parse(price[6]));
				if (Pay(account, null, SELL_DIAMOND, cost) == null)
				{
					return NOT_ENOUGH_ASSET;
				}
				ack["remain"] = AddAsset(account, ASSET_DIAMOND, 0);
			}
			sleep["state"] = 1;
			sleep["begin"] = Now();
			return SUCCESS;
		}

		// Two rounds of the stages (the client's preview may reach a reborn): stage number -> its StageReward box.
		protected string SleepGet(Account account, JObject req, JObject ack)
		{
			JObject rewards = new JObject();
			foreach (string[] row in tables.Rows("StageReward"))
			{
				if (int.Parse(row[2]) > 0)
				{
					rewards[row[1]] = new JObject { ["b"] = int.Parse(row[2]), ["c"] = 0 };
				}
			}
			ack["rewards"] = new JArray(rewards, rewards.DeepClone());
			return SUCCESS;
		}

		// The karma and boxes of the minutes slept (up to the sleep row's Lifetime), doubled for diamonds (bDouble).
		protected string SleepEnd(Account account, JObject req, JObject ack)
		{
			JObject sleep = Child(account.Data, "sleep");
			JObject reborn = Child(account.Data, "reborn");
			long minutes = Math.Min(Now() - sleep.Value<long>("begin"), int.Parse(ShopRow(SHOP_SLEEP)[10])) / 60;
			long karma = (long)(reborn.Value<float>("karmaPerMin") * minutes * tables.Const("SleepMode_Reborn_Rate", 1f));
			if (req.Value<int>("bDouble") == 1)
			{
				long price = (long)Math.Ceiling(karma / tables.Const("REBORN_REWARD_UNIT", 1f)) * (long)tables.Const("REBORN_REWARD_PRICE", 0f);
				if (Pay(account, null, SELL_DIAMOND, (int)Math.Min(price, (long)tables.Const("REBORN_REWARD_MAX", 0f))) == null)
				{
					return NOT_ENOUGH_ASSET;
				}
				karma *= 2;
			}
			int stages = Math.Min(account.Data.Value<int>("maxLv"), (int)(reborn.Value<float>("stagePerMin") * minutes));
			JObject boxes = new JObject();
			foreach (string[] row in tables.Rows("StageReward"))
			{
				if (int.Parse(row[2]) > 0 && int.Parse(row[1]) <= stages)
				{
					GrantBox(account, int.Parse(row[2]), 1);
					boxes[row[2]] = boxes.Value<int?>(row[2]).GetValueOrDefault() + 1;
				}
			}
			sleep["state"] = 0;
			AddAsset(account, ASSET_KARMA_ACCUM, karma);
			ack["karma"] = AddAsset(account, ASSET_KARMA, karma);
			ack["box"] = boxes;
			ack["remain"] = AddAsset(account, ASSET_DIAMOND, 0);
			ack["stageNo"] = account.Data["stage"];
			ack["ticket"] = account.Data["pvpTicket"] ?? new JObject();
			return SUCCESS;
		}

		#endregion

		#region daily and newbie missions

		// DailyMission: Index, MissionClass, MissionGroup, MissionType, TargetValue, TypeValue, Rate, RewardArmBox, RewardArmBoxCnt, Name, MissionSwitch.
		// The day's missions are every switched-on row; normal ones renew at the next day, special ones in a week.
		// Mission type 1 (stages cleared) counts the account's cleared stages.
		protected JObject DailyMissions(Account account)
		{
			JObject daily = account.State["dailyMission"] as JObject;
			long now = Now();
			if (daily == null || daily["info"].Value<long>("normal_update_date") <= now)
			{
				JObject contents = new JObject();
				foreach (string[] row in tables.Rows("DailyMission"))
				{
					if (row.Length > 10 && row[10] != "0")
					{
						contents[row[0]] = new JObject { ["index"] = int.Parse(row[0]), ["mission_class"] = int.Parse(row[1]), ["state"] = 0, ["value"] = "0" };
					}
				}
				JObject info = new JObject { ["normal_recount"] = 0, ["special_recount"] = 0, ["normal_update_date"] = now - now % DAY + DAY, ["special_update_date"] = now - now % DAY + 7 * DAY };
				account.State["dailyMission"] = daily = new JObject { ["info"] = info, ["contents"] = contents };
			}
			foreach (JProperty content in ((JObject)daily["contents"]).Properties())
			{
				string[] row = Row("DailyMission", int.Parse(content.Name));
				if (row[3] == "1")
				{
					content.Value["value"] = Math.Max(long.Parse((string)content.Value["value"]), account.Data.Value<long>("nowMax")).ToString();
				}
				if (content.Value.Value<int>("state") == 0 && long.Parse((string)content.Value["value"]) >= long.Parse(row[5]))
				{
					content.Value["state"] = 1;
				}
			}
			return daily;
		}

		protected string DailyMissionList(Account account, JObject req, JObject ack)
		{
			JObject daily = DailyMissions(account);
			ack["daily_mission"] = daily["info"].DeepClone();
			ack["daily_mission_contents"] = daily["contents"].DeepClone();
			return SUCCESS;
		}

		protected string DailyMissionProgress(Account account, JObject req, JObject ack)
		{
			foreach (JProperty content in ((JObject)DailyMissions(account)["contents"]).Properties())
			{
				if (Row("DailyMission", int.Parse(content.Name))[3] == req.Value<int>("mission_type").ToString())
				{
					content.Value["value"] = (long.Parse((string)content.Value["value"]) + long.Parse((string)req["addvalue"] ?? "0")).ToString();
				}
			}
			DailyMissions(account);
			return SUCCESS;
		}

		protected string DailyMissionReward(Account account, JObject req, JObject ack)
		{
			JObject content = DailyMissions(account)["contents"][req.Value<int>("index").ToString()] as JObject;
			if (content == null || content.Value<int>("state") != 1)
			{
				return DAILY_MISSION_NOT_COMPLETE;
			}
			string[] row = Row("DailyMission", req.Value<int>("index"));
			content["state"] = 2;
			GrantBox(account, int.Parse(row[7]), int.Parse(row[8]));
			ack["daily_mission_content"] = content.DeepClone();
			return SUCCESS;
		}

		// A mission of the day swapped for another of its class (or started over when there is none), for the CONST price.
		protected string DailyMissionRefresh(Account account, JObject req, JObject ack)
		{
			JObject daily = DailyMissions(account);
			JObject contents = (JObject)daily["contents"];
			string index = req.Value<int>("index").ToString();
			if (contents[index] == null)
			{
				return INVALID_REQUEST;
			}
			string missionClass = Row("DailyMission", int.Parse(index))[1];
			string kind = missionClass == "1" ? "NORMAL" : "SPECIAL";
			string recount = kind.ToLowerInvariant() + "_recount";
			if (daily["info"].Value<int>(recount) >= tables.Const(kind + "_MISSION_RESET_COUNT", 0f))
			{
				return OUT_OF_RANGE;
			}
			if (Pay(account, null, SELL_DIAMOND, (int)tables.Const(kind + "_MISSION_RESET_COST", 0f)) == null)
			{
				return NOT_ENOUGH_ASSET;
			}
			string[] other = tables.Rows("DailyMission").Find(row => row[1] == missionClass && contents[row[0]] == null && row.Length > 10 && row[10] != "0");
			string next = other != null ? other[0] : index;
			contents.Remove(index);
			contents[next] = new JObject { ["index"] = int.Parse(next), ["mission_class"] = int.Parse(missionClass), ["state"] = 0, ["value"] = "0" };
			daily["info"][recount] = daily["info"].Value<int>(recount) + 1;
			ack["asset_remain"] = AddAsset(account, ASSET_DIAMOND, 0);
			DailyMissionList(account, req, ack);
			return SUCCESS;
		}

		// NewbieDailyMission: Index, Day, Step, MissionType, TypeValue, RewardArmBox, RewardArmBoxCnt, Name, SubName. The missions of the
		// days reached (newbiMission.day; the stand-in doesn't move days); state 1 going, 2 done, 3 rewarded; type 1 counts cleared stages.
		protected JObject NewbieSteps(Account account)
		{
			int day = Math.Max(1, Child(account.Data, "newbiMission").Value<int>("day"));
			account.Data["newbiMission"]["day"] = day;
			JObject steps = Child(account.Data, "newbiMissionStep");
			foreach (string[] row in tables.Rows("NewbieDailyMission"))
			{
				if (int.Parse(row[1]) > day)
				{
					continue;
				}
				JObject step = steps[row[0]] as JObject;
				if (step == null)
				{
					steps[row[0]] = step = new JObject { ["index"] = int.Parse(row[0]), ["day"] = int.Parse(row[1]), ["state"] = 1, ["value"] = 0 };
				}
				if (row[3] == "1")
				{
					step["value"] = Math.Max(step.Value<int>("value"), account.Data.Value<int>("nowMax"));
				}
				if (step.Value<int>("state") == 1 && step.Value<int>("value") >= int.Parse(row[4]))
				{
					step["state"] = 2;
				}
			}
			return steps;
		}

		protected string NewbieMissionList(Account account, JObject req, JObject ack)
		{
			NewbieSteps(account);
			return SUCCESS;
		}

		protected string NewbieMissionReward(Account account, JObject req, JObject ack)
		{
			JObject step = NewbieSteps(account)[req.Value<int>("index").ToString()] as JObject;
			if (step == null || step.Value<int>("state") != 2)
			{
				return DAILY_MISSION_NOT_COMPLETE;
			}
			string[] row = Row("NewbieDailyMission", req.Value<int>("index"));
			step["state"] = 3;
			GrantBox(account, int.Parse(row[5]), int.Parse(row[6]));
			ack["newbie_mission_step"] = step.DeepClone();
			return SUCCESS;
		}

		#endregion

		#region achievements, attendance

		// Achievement: ID, Type, Name, Icon, MaxLevel, Ach_Level[], Reward[] (diamonds). Type 1 counts the cleared stages.
		protected JObject Achievement(Account account, int idx)
		{
			string[] row = Row("Achievement", idx);
			JObject achieves = Child(account.Data, "achieves");
			JObject achieve = achieves[idx.ToString()] as JObject;
			if (achieve == null)
			{
				achieves[idx.ToString()] = achieve = new JObject { ["idx"] = idx, ["value"] = 0, ["level"] = 0 };
			}
			if (row != null && row[1] == "1")
			{
				achieve["value"] = Math.Max(achieve.Value<int>("value"), account.Data.Value<int>("nowMax"));
			}
			return achieve;
		}

		protected string AchieveReward(Account account, JObject req, JObject ack)
		{
			string[] row = Row("Achievement", req.Value<int>("idx"));
			if (row == null)
			{
				return INVALID_REQUEST;
			}
			JObject achieve = Achievement(account, req.Value<int>("idx"));
			int level = achieve.Value<int>("level");
			if (level >= int.Parse(row[4]))
			{
				return ACHIEVE_MAX;
			}
			if (achieve.Value<int>("value") < Ints(row[5])[level])
			{
				return ACHIEVE_VALUE;
			}
			achieve["level"] = level + 1;
			ack["gain"] = AddAsset(account, ASSET_DIAMOND, Ints(row[6])[level]);
			ack["achieve"] = achieve.DeepClone();
			return SUCCESS;
		}

		// Attendance: ID, EventID, Type (7 newbie, 28 normal), Step, HighReward, Armbox. One step a day; the newbie board done,
		// the 28-day board (EventID 3) follows.
		protected string AttendanceReward(Account account, JObject req, JObject ack)
		{
			JObject attendance = Child(account.Data, "attendance");
			JProperty current = null;
			foreach (JProperty entry in attendance.Properties())
			{
				current = entry;
			}
			if (current == null || current.Value.Value<long>("joinDate") / DAY == Now() / DAY)
			{
				return OUT_OF_RANGE;
			}
			JObject board = (JObject)current.Value;
			int eventID = board.Value<int>("eventID");
			int step = board.Value<int>("step") + 1;
			string[] row = tables.Rows("Attendance").Find(r => int.Parse(r[1]) == eventID && int.Parse(r[3]) == step);
			if (row == null)
			{
				return OUT_OF_RANGE;
			}
			board["step"] = step;
			board["joinDate"] = Now();
			ack["a_result"] = true;
			ack["attendance"] = new JObject { [current.Name] = board.DeepClone() };
			ack["rewardList"] = new JArray(GrantBox(account, int.Parse(row[5]), 1));
			if (step >= int.Parse(row[2]) && eventID == 1)
			{
				attendance.RemoveAll();
				attendance["3"] = new JObject { ["eventID"] = 3, ["step"] = 0, ["joinDate"] = Now(), ["expiredDate"] = Now() + 30 * DAY };
				ack["nextAttendance"] = attendance.DeepClone();
			}
			return SUCCESS;
		}

		#endregion

		#region golden pig, rock-paper-scissors, the helper's fever

		// GoldenPigEvent_Info: Index, Stage, MinStage, MaxStage, Get_Point. The party's cell is the one of its stage; each cell reached
		// gives its points once. GoldenPigEvent_Reward: Index, Sorting, RewardArmBox, RewardArmBoxCnt, Purchase_Limit, Need_Point.
		protected JObject GoldenPig(Account account)
		{
			JObject pig = Child(account.State, "goldenPig");
			int index = pig.Value<int>("index");
			foreach (string[] row in tables.Rows("GoldenPigEvent_Info"))
			{
				int cell = int.Parse(row[0]);
				if (cell > index && int.Parse(row[2]) <= account.Data.Value<int>("stage"))
				{
					pig["points"] = pig.Value<int>("points") + int.Parse(row[4]);
					pig["index"] = Math.Max(pig.Value<int>("index"), cell);
				}
			}
			return pig;
		}

		protected static JObject PigInfo(JObject pig)
		{
			return new JObject { ["joinstate"] = 1, ["index"] = pig.Value<int>("index"), ["remain"] = new JObject { ["idx"] = 0, ["value"] = pig.Value<int>("points").ToString(), ["cost"] = "0" } };
		}

		protected string GoldenPigEvent(Account account, JObject req, JObject ack)
		{
			JObject pig = GoldenPig(account);
			JObject rewards = new JObject();
			foreach (string[] row in tables.Rows("GoldenPigEvent_Reward"))
			{
				rewards[row[0]] = new JObject { ["index"] = int.Parse(row[0]), ["rewardarmbox"] = int.Parse(row[2]), ["buycount"] = Child(pig, "bought").Value<int>(row[0]), ["max"] = int.Parse(row[4]) };
			}
			ack["goldenpig_event_info"] = PigInfo(pig);
			ack["goldenpig_event_rewardinfo"] = rewards;
			return SUCCESS;
		}

		protected string GoldenPigEventInfo(Account account, JObject req, JObject ack)
		{
			foreach (JProperty field in PigInfo(GoldenPig(account)).Properties())
			{
				ack[field.Name] = field.Value;
			}
			return SUCCESS;
		}

		protected string GoldenPigEventReward(Account account, JObject req, JObject ack)
		{
			JObject pig = GoldenPig(account);
			string[] row = Row("GoldenPigEvent_Reward", req.Value<int>("index"));
			if (row == null)
			{
				return INVALID_REQUEST;
			}
			JObject bought = Child(pig, "bought");
			if (bought.Value<int>(row[0]) >= int.Parse(row[4]))
			{
				return OVER_LIMIT_REWARD;
			}
			if (pig.Value<int>("points") < int.Parse(row[5]))
			{
				return NOT_ENOUGH_ASSET;
			}
			pig["points"] = pig.Value<int>("points") - int.Parse(row[5]);
			bought[row[0]] = bought.Value<int>(row[0]) + 1;
			GrantBox(account, int.Parse(row[2]), int.Parse(row[3]));
			ack["index"] = int.Parse(row[0]);
			ack["buycount"] = bought[row[0]];
			ack["rewardarmbox"] = int.Parse(row[2]);
			ack["remain"] = PigInfo(pig)["remain"];
			return SUCCESS;
		}

		// The rock-paper-scissors tickets (NewEvents, ContentPrice row 8, come back as Ticket counts them); a game takes one, a win
		// (result 1) gives the GameEvent row 1 box.
		protected string RPSTicket(Account account, JObject req, JObject ack)
		{
			ack["ticket"] = Ticket(account, "rpsTicket", 8).DeepClone();
			return SUCCESS;
		}

		protected string RPSEventReward(Account account, JObject req, JObject ack)
		{
			JObject ticket = Ticket(account, "rpsTicket", 8);
			if (ticket.Value<int>("_c") <= 0)
			{
				return NOT_ENOUGH_ASSET;
			}
			ticket["_c"] = ticket.Value<int>("_c") - 1;
			if (req.Value<int>("result") == 1)
			{
				GrantBox(account, int.Parse(Row("GameEvent", 1)[2]), 1);
			}
			ack["ticket"] = ticket.DeepClone();
			return SUCCESS;
		}

		// The helper's fever bonus (Helper.ApplyFeverReward): the diamonds its box gave, counted for the day (NewEvents) up to
		// CONST STAGE_BOX_CASH_LIMIT (User.DanceMaxReward); the client adds the gold itself.
		protected string HelperDanceReward(Account account, JObject req, JObject ack)
		{
			string today = Today();
			JObject dance = Child(account.Data, "danceReward");
			int count = (string)dance["_d"] == today ? dance.Value<int>("_c") : 0;
			int diamonds = req.Value<int>("diamonds");
			if (diamonds < 0 || count + diamonds > tables.Const("STAGE_BOX_CASH_LIMIT", 0))
			{
				return OVER_LIMIT_REWARD;
			}
			dance["_d"] = today;
			dance["_c"] = count + diamonds;
			ack["daily"] = dance.DeepClone();
			ack["remain"] = AddAsset(account, ASSET_DIAMOND, diamonds);
			return SUCCESS;
		}

		#endregion

		#region mail, coupon, options, withdraw

		// A coupon code (any, once an account; none for an empty code) sends a mail holding 100 diamonds.
		protected string CouponUse(Account account, JObject req, JObject ack)
		{
			string code = ((string)req["code"] ?? string.Empty).Trim();
			if (code.Length == 0)
			{
				return NO_COUPON;
			}
			JObject used = Child(account.State, "coupons");
			if (used[code] != null)
			{
				return COUPON_USED;
			}
			used[code] = Now();
			JArray inbox = account.State["inbox"] as JArray ?? new JArray();
			account.State["inbox"] = inbox;
			JArray items = new JArray(new JObject { ["type"] = REWARD_DIAMOND, ["value"] = 0, ["count"] = 100 });
			inbox.Add(new JObject { ["gid"] = inbox.Count + 1, ["category"] = 0, ["name"] = string.Empty, ["title"] = "Coupon", ["body"] = code, ["date"] = Now(), ["state"] = 1, ["items"] = items });
			return SUCCESS;
		}

		protected string InBoxList(Account account, JObject req, JObject ack)
		{
			ack["iList"] = (account.State["inbox"] ?? new JArray()).DeepClone();
			return SUCCESS;
		}

		// A mail read (state 2); its items are granted once.
		protected string InBoxAccept(Account account, JObject req, JObject ack)
		{
			JArray inbox = account.State["inbox"] as JArray ?? new JArray();
			JObject mail = (JObject)inbox.FirstOrDefault(m => m.Value<long>("gid") == req.Value<long>("gid"));
			if (mail == null)
			{
				return INVALID_REQUEST;
			}
			JArray items = mail["items"] as JArray;
			if (mail.Value<int>("state") == 1 && items != null)
			{
				foreach (JObject item in items)
				{
					Grant(account, item);
				}
				ack["rewardList"] = items.DeepClone();
			}
			mail["state"] = 2;
			return SUCCESS;
		}

		protected string OptionSet(Account account, JObject req, JObject ack)
		{
			if (req["option"] is JObject)
			{
				account.Data["option"] = req["option"].DeepClone();
			}
			return SUCCESS;
		}

		// The account is gone: its key answers __invalid_user_key, its device gets a new account at the next login.
		protected string Withdraw(Account account, JObject req, JObject ack)
		{
			byDevice.Remove(account.DeviceId);
			byKey.Remove(account.Key);
			return SUCCESS;
		}

		#endregion
	}
}
