// Stand-in for the game server's offline reward (CheckOffReward, DoubleOffReward): each account's last-seen time and
// what its party gains in the time away.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Apis
	{
		// The time away (seconds) that each account's next _check_off_reward pays.
		protected readonly Dictionary<Account, long> timeAway = new Dictionary<Account, long>();
		// The reward last paid, which _off_double_reward pays once more.
		protected readonly Dictionary<Account, JObject> offRewards = new Dictionary<Account, JObject>();

		protected void AddOfflineHandlers()
		{
			handlers["_check_off_reward"] = CheckOffReward;
			handlers["_off_double_reward"] = DoubleOffReward;
		}

		// A request of the account: a gap in its requests of OFFLINE_REWARD_DELAY seconds or more (the pause after which
		// the client reloads its scenario, Global.Info.OffLimitTime) is time away.
		protected void Seen(Account account)
		{
			if (account.LastAccess > 0 && Now() - account.LastAccess >= tables.Const("OFFLINE_REWARD_DELAY", 600f))
			{
				timeAway[account] = Now() - account.LastAccess;
			}
			account.LastAccess = Now();
		}

		// The party clears a stage each STAGE_PROGRESS_SPEED seconds away (the speed the client sends with _scenario_begin),
		// climbing up to the stage it can reach away (the account's highest stage x STAGE_PROGRESS_PAR2, as the client's
		// Scenario.MaxEnableLv caps it). Each clear pays the stage's gold (STAGE_REWARD_BASE + STAGE_REWARD_PAR1 x stage, as
		// Scenario.StageGainGolds), each stage reached its StageReward box. Doubling costs what the sleep reward's doubling
		// costs (REBORN_REWARD_UNIT, _PRICE, _MAX) and climbs twice as far.
		protected string CheckOffReward(Account account, JObject req, JObject ack)
		{
			long seconds;
			if (!timeAway.TryGetValue(account, out seconds))
			{
				return SUCCESS;
			}
			timeAway.Remove(account);
			int stage = account.Data.Value<int>("stage");
			int top = Math.Max(stage, (int)Math.Round(account.Data.Value<int>("maxLv") * tables.Const("STAGE_PROGRESS_PAR2", 1f)));
			int clears = (int)(seconds / Math.Max(1f, tables.Const("STAGE_PROGRESS_SPEED", 60f)));
			int arrival = Math.Min(top, stage + clears);
			long golds = 0;
			for (int i = 1; i <= clears; i++)
			{
				golds += (long)(tables.Const("STAGE_REWARD_BASE", 0f) + tables.Const("STAGE_REWARD_PAR1", 0f) * Math.Min(top, stage + i));
			}
			JObject boxes = new JObject();
			foreach (string[] row in tables.Rows("StageReward"))
			{
				if (int.Parse(row[2]) > 0 && int.Parse(row[1]) > stage && int.Parse(row[1]) <= arrival)
				{
					boxes[row[2]] = boxes.Value<int?>(row[2]).GetValueOrDefault() + 1;
				}
			}
			long price = (long)Math.Ceiling(golds / tables.Const("REBORN_REWARD_UNIT", 1f)) * (long)tables.Const("REBORN_REWARD_PRICE", 0f);
			JObject rewards = new JObject
			{
				["stage"] = arrival - stage, ["stageNo"] = arrival, ["doubleJump"] = Math.Min(top, stage + 2 * clears),
				["doubleCost"] = Math.Min(price, (long)tables.Const("REBORN_REWARD_MAX", 0f)), ["golds"] = golds.ToString(), ["box"] = boxes, ["candy"] = new JObject(),
			};
			PayOffReward(account, rewards, arrival);
			ack["rewards"] = rewards;
			ack["stageNo"] = arrival;
			return SUCCESS;
		}

		protected void PayOffReward(Account account, JObject rewards, int arrival)
		{
			AddAsset(account, ASSET_GOLD, long.Parse((string)rewards["golds"]));
			foreach (JProperty box in ((JObject)rewards["box"]).Properties())
			{
				GrantBox(account, int.Parse(box.Name), (int)box.Value);
			}
			account.Data["stage"] = arrival;
			offRewards[account] = rewards;
		}

		// The last offline reward once more, for its doubleCost in diamonds: the stage goes on to its doubleJump.
		protected string DoubleOffReward(Account account, JObject req, JObject ack)
		{
			JObject rewards;
			if (!offRewards.TryGetValue(account, out rewards))
			{
				return "__not_existed_reward";
			}
			string remain = Pay(account, null, SELL_DIAMOND, rewards.Value<int>("doubleCost"));
			if (remain == null)
			{
				return NOT_ENOUGH_ASSET;
			}
			PayOffReward(account, rewards, rewards.Value<int>("doubleJump"));
			offRewards.Remove(account);
			ack["rewards"] = rewards.DeepClone();
			ack["stageNo"] = rewards["doubleJump"];
			ack["remain"] = new JObject { ["idx"] = int.Parse(ASSET_DIAMOND), ["value"] = remain };
			return SUCCESS;
		}
	}
}
