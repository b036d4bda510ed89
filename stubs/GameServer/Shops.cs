// Stand-in for the game server's character, weapon and shop calls (grade and skill up, rebirth, costumes, weapon level up,
// weapon sets, transcend, boxes, hot deal, buff shop): kept in the account, prices and rewards from the tables.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Apis
	{
		// ASSET of the client (the account's _assets keys).
		protected const string ASSET_GOLD = "1";
		protected const string ASSET_STONE = "5";
		// REWARD_TYPE of the client.
		protected const int REWARD_CHARACTER = 12;
		protected const int REWARD_COSTUME = 14;
		// SUDDEN_EVENT_SALE_CATEGORY.ARMS_SHOP of the client: a weapon shop box on sale.
		protected const int SALE_ARMS_SHOP = 1;
		// SHOP_BUFF.GOLD_BUY of the client: the gold bag.
		protected const string SHOP_GOLD_BUY = "26";

		protected void AddShopHandlers()
		{
			handlers["_pc_grade_up"] = PcGradeUp;
			handlers["_pc_skill_level_up"] = PcSkillLevelUp;
			handlers["_karma_init"] = KarmaInit;
			handlers["_game_reborn"] = GameReborn;
			handlers["_pc_shop_buy"] = PcShopBuy;
			handlers["_costume_buy"] = CostumeBuy;
			handlers["_costume_set"] = CostumeSet;
			handlers["_pc_equip_weapon"] = PcEquipWeapon;
			handlers["_deck_save"] = DeckSave;
			handlers["_weapon_level_up"] = WeaponLevelUp;
			handlers["_get_trans_data"] = TransData;
			handlers["_weapon_trans_get"] = WeaponTransGet;
			handlers["_weapon_trans_refresh"] = WeaponTransRefresh;
			handlers["_weapon_trans_buy"] = WeaponTransBuy;
			handlers["_shop_buy_box"] = ShopBuyBox;
			handlers["_hot_deal_get"] = HotDealGet;
			handlers["_hot_deal_buy"] = HotDealBuy;
			handlers["_shop_buy_goods"] = ShopBuyGoods;
			handlers["_sudden_event_get"] = SuddenEventGet;
		}

		// What a new account has here besides (App.Net.Account makes the rest): no transcend list yet, the day's hot deal.
		protected void NewShops(JObject account)
		{
			account["transcendence"] = new JObject { ["date"] = 0, ["reset"] = 0, ["refresh"] = 0, ["items"] = new JArray() };
			HotDeal(account);
		}

		// Pays an asset: its Asset (idx, value left, cost), or null when there is not enough.
		protected static JObject Spend(Account account, string asset, long cost)
		{
			return Asset(account, asset) < cost ? null : AddAsset(account, asset, -cost);
		}

		protected static string NotEnough(string asset)
		{
			return asset == ASSET_DIAMOND ? "__not_enough_diamond" : asset == ASSET_KARMA ? "__not_enough_karma" : "__not_enough_asset";
		}

		// The account's character (or helper), or null.
		protected static JObject Unit(Account account, int idx, bool helper = false)
		{
			return account.Data[helper ? "helpers" : "characters"]?[idx.ToString()] as JObject;
		}

		protected static long Long(string text)
		{
			return (long)double.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
		}

		#region characters

		// Reborn row by grade: Cost (column 1) karma, Karma_Init_Price (column 2) diamonds.
		protected long GradeCost(int grade)
		{
			string[] row = tables.Rows("Reborn").Find(r => int.Parse(r[0]) == grade);
			return row == null ? -1 : Long(row[1]);
		}

		protected string PcGradeUp(Account account, JObject req, JObject ack)
		{
			JObject unit = Unit(account, req.Value<int>("idx"), req.Value<int>("isHelper") != 0);
			int grade = req.Value<int>("grade");
			long cost = GradeCost(grade);
			if (unit == null || cost < 0 || grade != unit.Value<int>("grade") + 1)
			{
				return "__invalid_grade";
			}
			JObject remain = Spend(account, ASSET_KARMA, cost);
			if (remain == null)
			{
				return NotEnough(ASSET_KARMA);
			}
			unit["grade"] = grade;
			ack["grade"] = grade;
			ack["remain"] = remain;
			return SUCCESS;
		}

		// The karma of a skill level (Active/Passive/Standby: StartPrice and Price_Group into SkillLvUp's Cost).
		protected long SkillCost(string table, int id, int level)
		{
			string[] skill = tables.Rows(table).Find(r => int.Parse(r[0]) == id);
			if (skill == null)
			{
				return 0;
			}
			// Active: Price_Group 10, StartPrice 11; Passive and Standby: Price_Group 10, StartPrice 11 too (after Description/MaxLevel).
			int group = int.Parse(skill[10]);
			int start = int.Parse(skill[11]);
			string[] price = tables.Rows("SkillLvUp").Find(r => int.Parse(r[0]) == Math.Max(1, start + level));
			return price == null ? 0 : Ints(price[1])[group - 1];
		}

		// kind 0 active (keyed by SeqNo, the table ID charIdx * 100 + SeqNo), 1 passive, 2 standby (keyed by ID).
		protected string PcSkillLevelUp(Account account, JObject req, JObject ack)
		{
			int idx = req.Value<int>("idx");
			int skill = req.Value<int>("skill");
			int kind = req.Value<int>("kind");
			JObject unit = Unit(account, idx) ?? Unit(account, idx, true);
			if (unit == null)
			{
				return "__not_existed_pc";
			}
			string table = kind == 0 ? "Active" : kind == 1 ? "Passive" : "Standby";
			int id = kind == 0 ? idx * 100 + skill : skill;
			long cost = 0;
			for (int level = req.Value<int>("before"); level < req.Value<int>("after"); level++)
			{
				cost += SkillCost(table, id, level);
			}
			JObject remain = Spend(account, ASSET_KARMA, cost);
			if (remain == null)
			{
				return NotEnough(ASSET_KARMA);
			}
			Child(Child(unit, kind == 0 ? "active" : kind == 1 ? "passive" : "standby"), skill.ToString())["level"] = req.Value<int>("after");
			Child(unit, kind == 0 ? "active" : kind == 1 ? "passive" : "standby")[skill.ToString()]["idx"] = skill;
			ack["remain"] = remain;
			ack["level"] = req.Value<int>("after");
			return SUCCESS;
		}

		// Gives back the karma of the character's grades and skill levels (as ReturnKarmaPanel counts it) for Reborn's
		// Karma_Init_Price diamonds: grade 0, actives back to their open level, passives to 0.
		protected string KarmaInit(Account account, JObject req, JObject ack)
		{
			int idx = req.Value<int>("idx");
			bool helper = Unit(account, idx) == null;
			JObject unit = Unit(account, idx, helper);
			if (unit == null)
			{
				return "__not_existed_pc";
			}
			int grade = unit.Value<int>("grade");
			string[] row = tables.Rows("Reborn").Find(r => int.Parse(r[0]) == grade);
			JObject remain = Spend(account, ASSET_DIAMOND, row == null ? 0 : int.Parse(row[2]));
			if (remain == null)
			{
				return NotEnough(ASSET_DIAMOND);
			}
			long karma = 0;
			for (int i = 1; i <= grade; i++)
			{
				karma += Math.Max(0, GradeCost(i));
			}
			foreach (JProperty active in (Child(unit, "active")).Properties())
			{
				string[] skill = tables.Rows("Active").Find(r => int.Parse(r[1]) == idx && r[2] == active.Name);
				if (skill == null || skill[6] == "0")
				{
					continue;
				}
				int open = skill[8] == "0" ? 1 : 0;
				for (int i = open; i < active.Value.Value<int>("level"); i++)
				{
					karma += Math.Max(0, SkillCost("Active", int.Parse(skill[0]), i));
				}
				active.Value["level"] = Math.Min(open, active.Value.Value<int>("level"));
			}
			foreach (JProperty passive in (Child(unit, "passive")).Properties())
			{
				for (int i = passive.Value.Value<int>("level"); i > 0; i--)
				{
					karma += Math.Max(0, SkillCost("Passive", int.Parse(passive.Name), i - 1));
				}
				passive.Value["level"] = 0;
			}
			unit["grade"] = 0;
			ack["karma"] = AddAsset(account, ASSET_KARMA, karma);
			ack["remain"] = remain;
			ack[helper ? "helper" : "character"] = unit.DeepClone();
			return SUCCESS;
		}

		// Rebirth: back to stage 1 (or the buff's stage) with the karma the client counted (reward), twice for diamonds.
		protected string GameReborn(Account account, JObject req, JObject ack)
		{
			JObject data = account.Data;
			long reward = Long((string)req["reward"] ?? "0");
			if (req.Value<int>("bDouble") != 0 && req.Value<int>("bViewAd") == 0)
			{
				JObject remain = Spend(account, ASSET_DIAMOND, Long((string)req["price"] ?? "0"));
				if (remain == null)
				{
					return NotEnough(ASSET_DIAMOND);
				}
				ack["remain"] = remain;
			}
			else
			{
				ack["remain"] = AddAsset(account, ASSET_DIAMOND, 0);
			}
			ack["karma"] = AddAsset(account, ASSET_KARMA, reward);
			ack["accum"] = AddAsset(account, ASSET_KARMA_ACCUM, reward);
			data["_assets"][ASSET_GOLD] = "0";
			JObject reborn = Child(data, "reborn");
			// The karma and stages a minute of the run that ends, which sleep mode earns at (BuffShopList, SleepEnd).
			long minutes = Math.Max(1, (Now() - reborn.Value<long>("last")) / 60);
			reborn["karmaPerMin"] = (float)reward / minutes;
			reborn["stagePerMin"] = data.Value<float>("nowMax") / minutes;
			reborn["count"] = reborn.Value<int>("count") + 1;
			reborn["last"] = Now();
			data["stage"] = 1;
			data["nowMax"] = 0;
			ack["stageNo"] = 1;
			// The PvP record (its guard deck follows, RetrunPanel): the account's, or a new one.
			ack["pvp"] = data["pvp"] ?? new JObject();
			return SUCCESS;
		}

		// A character bought (asset 1: Price_Cash diamonds, 2: Price_Soul karma), made as App.Data.User.AddPC makes one.
		protected string PcShopBuy(Account account, JObject req, JObject ack)
		{
			int idx = req.Value<int>("idx");
			string[] row = tables.Rows("Character").Find(r => int.Parse(r[0]) == idx);
			if (row == null || Unit(account, idx) != null)
			{
				return "__invalid_pc";
			}
			string asset = req.Value<int>("asset") == 2 ? ASSET_KARMA : ASSET_DIAMOND;
			JObject remain = Spend(account, asset, int.Parse(row[asset == ASSET_DIAMOND ? 34 : 35]));
			if (remain == null)
			{
				return NotEnough(asset);
			}
			ack["remain"] = remain;
			ack["pc"] = AddCharacter(account, idx).DeepClone();
			return SUCCESS;
		}

		// A new character of the account: level 1, its open skills, its default weapon.
		protected JObject AddCharacter(Account account, int idx)
		{
			string[] row = tables.Rows("Character").Find(r => int.Parse(r[0]) == idx);
			JObject active = new JObject();
			foreach (string[] skill in tables.Rows("Active").Where(s => int.Parse(s[1]) == idx && int.Parse(s[8]) <= 0))
			{
				active[skill[2]] = new JObject { ["idx"] = int.Parse(skill[2]), ["level"] = int.Parse(skill[8]) == 0 ? 1 : 0 };
			}
			int weapon = int.Parse(row[29]);
			JObject pc = new JObject { ["idx"] = idx, ["level"] = 1, ["grade"] = 0, ["costume"] = 0, ["param"] = "{}", ["weapon"] = weapon,
				["active"] = active, ["passive"] = new JObject(), ["standby"] = new JObject() };
			Child(account.Data, "characters")[idx.ToString()] = pc;
			if (weapon > 0 && account.Data["weaponInven"][weapon.ToString()] == null)
			{
				account.Data["weaponInven"][weapon.ToString()] = new JObject { ["_i"] = weapon, ["_c"] = 1, ["_l"] = 1, ["_e"] = 1, ["_g"] = 0 };
			}
			return pc;
		}

		#endregion

		#region costumes

		// A costume as the client keeps it (Costume: idx, ttl): Use_period_Type 1 lasts Use_period_Opt days, else no end.
		protected JObject NewCostume(string[] row)
		{
			long ttl = row[22] == "1" ? Now() + int.Parse(Text(row[23])) * DAY : long.MaxValue / 2;
			return new JObject { ["idx"] = int.Parse(row[0]), ["ttl"] = ttl };
		}

		protected string CostumeBuy(Account account, JObject req, JObject ack)
		{
			string[] row = tables.Rows("Costume").Find(r => int.Parse(r[0]) == req.Value<int>("idx"));
			if (row == null || row[24] != "0")
			{
				// Billing_ID set: bought through the store only.
				return "__invalid_costume";
			}
			string asset = row[7] == "6" ? null : row[7];
			JObject remain = asset == null ? null : Spend(account, asset, int.Parse(row[8]));
			if (asset != null && remain == null)
			{
				return NotEnough(asset);
			}
			JObject costume = NewCostume(row);
			Child(account.Data, "costumeMap")[row[0]] = costume;
			ack["costume"] = costume.DeepClone();
			ack["remain"] = remain ?? AddAsset(account, ASSET_DIAMOND, 0);
			return SUCCESS;
		}

		protected string CostumeSet(Account account, JObject req, JObject ack)
		{
			int charIdx = req.Value<int>("charIdx");
			JObject unit = Unit(account, charIdx) ?? Unit(account, charIdx, true);
			int idx = req.Value<int>("idx");
			if (unit == null || (idx != 0 && account.Data["costumeMap"]?[idx.ToString()] == null))
			{
				return "__invalid_costume";
			}
			unit["costume"] = idx;
			return SUCCESS;
		}

		#endregion

		#region weapons

		protected string PcEquipWeapon(Account account, JObject req, JObject ack)
		{
			JObject unit = Unit(account, req.Value<int>("idx"));
			string weapon = req.Value<int>("weapon").ToString();
			if (unit == null || account.Data["weaponInven"][weapon] == null)
			{
				return "__invalid_weapon";
			}
			unit["weapon"] = req.Value<int>("weapon");
			return SUCCESS;
		}

		// A weapon set (Deck: name, items character -> weapon) kept by its slot.
		protected string DeckSave(Account account, JObject req, JObject ack)
		{
			Child(account.Data, "decks")[req.Value<int>("idx").ToString()] = new JObject { ["name"] = req["name"] ?? string.Empty, ["items"] = req["items"] ?? new JObject() };
			return SUCCESS;
		}

		// ArmsLvUp of the weapon's grade: ArmsCost (column 4) copies and StoneCost (column 5) stones by level.
		protected string WeaponLevelUp(Account account, JObject req, JObject ack)
		{
			string idx = req.Value<int>("idx").ToString();
			JObject weapon = account.Data["weaponInven"][idx] as JObject;
			string[] arms = tables.Rows("Arms").Find(r => r[0] == idx);
			string[] levels = arms == null ? null : tables.Rows("ArmsLvUp").Find(r => r[0] == arms[3]);
			int level = weapon == null ? 0 : weapon.Value<int>("_l");
			if (levels == null || level != req.Value<int>("level") || level > Ints(levels[4]).Length)
			{
				return "__invalid_weapon";
			}
			int count = Ints(levels[4])[level - 1];
			if (weapon.Value<int>("_c") < count)
			{
				return "__not_enough_weapon";
			}
			JObject stone = Spend(account, ASSET_STONE, Ints(levels[5])[level - 1]);
			if (stone == null)
			{
				return NotEnough(ASSET_STONE);
			}
			weapon["_c"] = weapon.Value<int>("_c") - count;
			weapon["_l"] = level + 1;
			ack["weapon"] = weapon.DeepClone();
			ack["stone"] = stone;
			return SUCCESS;
		}

		// Transcend: up to three of the account's weapons a day that can still go up a grade (ArmsTranscendence Price by grade).
		protected JObject Trans(Account account)
		{
			JObject trans = account.Data["transcendence"] as JObject;
			if (trans == null)
			{
				NewShops(account.Data);
				trans = (JObject)account.Data["transcendence"];
			}
			return trans;
		}

		protected int[] TransPrices(string weaponIdx)
		{
			string[] arms = tables.Rows("Arms").Find(r => r[0] == weaponIdx);
			string[] row = arms == null ? null : tables.Rows("ArmsTranscendence").Find(r => r[0] == arms[3]);
			return row == null ? new int[0] : Ints(row[1]);
		}

		protected string DrawTrans(Account account, JObject ack)
		{
			List<JToken> weapons = ((JObject)account.Data["weaponInven"]).Properties()
				.Where(p => p.Value.Value<int>("_g") < TransPrices(p.Name).Length).Select(p => (JToken)int.Parse(p.Name)).ToList();
			if (weapons.Count == 0)
			{
				return "__trans_weapon_empty";
			}
			JObject trans = Trans(account);
			trans["items"] = new JArray(weapons.OrderBy(w => random.Next()).Take(3));
			trans["date"] = Now();
			ack["trans"] = trans.DeepClone();
			return SUCCESS;
		}

		protected string TransData(Account account, JObject req, JObject ack)
		{
			ack["trans"] = Trans(account).DeepClone();
			return SUCCESS;
		}

		// The day's list is free; a new one the same day (reset 1) costs ContentPrice row 7.
		protected string WeaponTransGet(Account account, JObject req, JObject ack)
		{
			JObject trans = Trans(account);
			if (req.Value<int>("reset") != 0)
			{
				string[] price = Row("ContentPrice", 7);
				JObject remain = Spend(account, ASSET_DIAMOND, int.Parse(price[4]));
				if (remain == null)
				{
					return NotEnough(ASSET_DIAMOND);
				}
				ack["remain"] = remain;
			}
			string result = DrawTrans(account, ack);
			trans["reset"] = 1;
			trans["refresh"] = 0;
			if (ack["trans"] is JObject)
			{
				ack["trans"] = trans.DeepClone();
			}
			return result;
		}

		// Another list: ContentPrice row 4, Price + Price_Inc a refresh, up to Price_Max.
		protected string WeaponTransRefresh(Account account, JObject req, JObject ack)
		{
			JObject trans = Trans(account);
			string[] price = Row("ContentPrice", 4);
			int cost = Math.Min(int.Parse(price[4]) + int.Parse(price[5]) * trans.Value<int>("refresh"), int.Parse(price[6]));
			JObject remain = Spend(account, ASSET_DIAMOND, cost);
			if (remain == null)
			{
				return NotEnough(ASSET_DIAMOND);
			}
			string result = DrawTrans(account, ack);
			if (result != SUCCESS)
			{
				AddAsset(account, ASSET_DIAMOND, cost);
				return result;
			}
			trans["refresh"] = trans.Value<int>("refresh") + 1;
			ack["trans"] = trans.DeepClone();
			ack["remain"] = remain;
			return SUCCESS;
		}

		protected string WeaponTransBuy(Account account, JObject req, JObject ack)
		{
			string idx = req.Value<int>("idx").ToString();
			JObject weapon = account.Data["weaponInven"][idx] as JObject;
			int[] prices = TransPrices(idx);
			if (weapon == null || weapon.Value<int>("_g") >= prices.Length || !Trans(account)["items"].Any(i => i.ToString() == idx))
			{
				return "__invalid_weapon";
			}
			JObject remain = Spend(account, ASSET_DIAMOND, prices[weapon.Value<int>("_g")]);
			if (remain == null)
			{
				return NotEnough(ASSET_DIAMOND);
			}
			weapon["_g"] = weapon.Value<int>("_g") + 1;
			ack["trans"] = Trans(account).DeepClone();
			ack["weapon"] = weapon.DeepClone();
			ack["remain"] = remain;
			return SUCCESS;
		}

		#endregion

		#region shops

		// A box of the weapon shop (ArmsShop: BoxID 8, SellType 9, Price 10, Price_Inc 11, Max_Price 12): its price rises with
		// each purchase (ShopBoxMap), its rewards are drawn from ArmsBox and kept.
		protected string ShopBuyBox(Account account, JObject req, JObject ack)
		{
			string[] item = Row("ArmsShop", req.Value<int>("idx"));
			if (item == null)
			{
				return "__invalid_shop";
			}
			JObject box = Child(Child(account.Data, "shopBoxMap"), item[0]);
			int cost = int.Parse(item[10]) + box.Value<int>("cnt") * int.Parse(item[11]);
			if (int.Parse(item[12]) > 0)
			{
				cost = Math.Min(cost, int.Parse(item[12]));
			}
			JObject sale = SuddenEvents().Values().Cast<JObject>().FirstOrDefault(e => e.Value<int>("category") == SALE_ARMS_SHOP
				&& e.Value<string>("price_type") == item[9] && e.Value<string>("shop_idx") == item[0]);
			if (sale != null)
			{
				cost = cost * (100 - sale.Value<int>("sale_ratio")) / 100;
			}
			JObject remain = Spend(account, item[9], cost);
			if (remain == null)
			{
				return NotEnough(item[9]);
			}
			box["idx"] = int.Parse(item[0]);
			box["cnt"] = box.Value<int>("cnt") + 1;
			box["date"] = Now();
			ack["asset"] = remain;
			ack["shopBox"] = box.DeepClone();
			ack["rewardList"] = OpenBox(account, int.Parse(item[8]));
			return SUCCESS;
		}

		// One draw of the box (DrawBox), granted; a character or a costume too.
		protected JArray OpenBox(Account account, int boxIdx)
		{
			JArray rewards = new JArray();
			JObject reward = DrawBox(boxIdx);
			if (reward == null)
			{
				return rewards;
			}
			int type = reward.Value<int>("type");
			if (type == REWARD_CHARACTER)
			{
				if (Unit(account, reward.Value<int>("value")) == null)
				{
					AddCharacter(account, reward.Value<int>("value"));
				}
			}
			else if (type == REWARD_COSTUME)
			{
				string[] row = Row("Costume", reward.Value<int>("value"));
				JObject costume = NewCostume(row);
				Child(account.Data, "costumeMap")[row[0]] = costume;
				reward["_result"] = costume.ToString(Newtonsoft.Json.Formatting.None);
			}
			else
			{
				Grant(account, reward);
			}
			rewards.Add(reward);
			return rewards;
		}

		// The hot deal of the day: a weapon that the Arms table offers (Hotdeal column 11), its count from the HotDeal row of
		// its RealGrade (Min_Count 6, Max_Count 7, Lifetime 8).
		protected JObject HotDeal(JObject account)
		{
			JObject deal = Child(account, "hotDeal");
			if (deal.Value<long>("_t") <= Now())
			{
				List<string[]> weapons = tables.Rows("Arms").Where(r => r[11] == "1").ToList();
				string[] weapon = weapons[random.Next(weapons.Count)];
				string[] row = tables.Rows("HotDeal").Find(r => r[3] == weapon[4]) ?? tables.Rows("HotDeal")[0];
				deal["_i"] = int.Parse(row[0]);
				deal["_w"] = int.Parse(weapon[0]);
				deal["_c"] = random.Next((int)double.Parse(row[6]), (int)double.Parse(row[7]) + 1);
				deal["_b"] = 0;
				deal["_t"] = Now() + int.Parse(row[8]);
			}
			return deal;
		}

		protected string HotDealGet(Account account, JObject req, JObject ack)
		{
			ack["hotDeal"] = HotDeal(account.Data).DeepClone();
			return SUCCESS;
		}

		// One copy of the deal's weapon for the HotDeal row's PricePerCount (column 5) diamonds.
		protected string HotDealBuy(Account account, JObject req, JObject ack)
		{
			JObject deal = HotDeal(account.Data);
			if (deal.Value<int>("_w") != req.Value<int>("weapon") || deal.Value<int>("_b") >= deal.Value<int>("_c"))
			{
				return "__hot_deal_sold_out";
			}
			JObject remain = Spend(account, ASSET_DIAMOND, int.Parse(Row("HotDeal", deal.Value<int>("_i"))[5]));
			if (remain == null)
			{
				return NotEnough(ASSET_DIAMOND);
			}
			deal["_b"] = deal.Value<int>("_b") + 1;
			Grant(account, new JObject { ["type"] = REWARD_ARMS, ["value"] = deal["_w"], ["count"] = 1 });
			ack["remain"] = remain;
			ack["weapon"] = account.Data["weaponInven"][deal.Value<int>("_w").ToString()].DeepClone();
			ack["hotDeal"] = deal.DeepClone();
			return SUCCESS;
		}

		// A buff of the buff shop (Shop: Max_Level 5, Cooltime 9, Lifetime 10, Type 3, BuyingCash 12, Price_Init 13,
		// Price_Inc 14, Max_Price 15): one level more, running Lifetime seconds, then Cooltime seconds before the next;
		// the gold bag gives the stage gold sent.
		protected string ShopBuyGoods(Account account, JObject req, JObject ack)
		{
			string[] row = Row("Shop", req.Value<int>("idx"));
			if (row == null)
			{
				return "__invalid_shop";
			}
			JObject shop = Child(Child(account.Data, "shops"), row[0]);
			int level = shop.Value<int>("_l");
			if (int.Parse(row[5]) != 0 && level >= int.Parse(row[5]))
			{
				return "__max_level";
			}
			JObject remain;
			// Paid as its BuyingCash says: diamonds, or nothing for a buff had for an ad (BuffShopItem's GOADBuyBtnGrp) or free.
			if (row[12] == ASSET_DIAMOND)
			{
				remain = Spend(account, ASSET_DIAMOND, Math.Min(int.Parse(row[13]) + level * int.Parse(row[14]), int.Parse(row[15])));
				if (remain == null)
				{
					return NotEnough(ASSET_DIAMOND);
				}
			}
			else
			{
				remain = AddAsset(account, ASSET_DIAMOND, 0);
			}
			shop["_i"] = int.Parse(row[0]);
			shop["_l"] = level + 1;
			shop["_t"] = int.Parse(row[10]);
			shop["_c"] = row[3] == SHOP_GOLD_BUY ? Now() + int.Parse(row[9]) : int.Parse(row[9]);
			ack["shop"] = shop.DeepClone();
			if (row[3] == SHOP_GOLD_BUY)
			{
				ack["shop"]["golds"] = AddAsset(account, ASSET_GOLD, Long((string)req["golds"] ?? "0"));
			}
			ack["remain"] = remain;
			return SUCCESS;
		}

		#endregion

		#region sudden sale

		// The sales of the SuddenEvent table that are on now (Sale_Enable 1, StartDay..EndDay), as App.Net.SuddenEvent by Index.
		protected JObject SuddenEvents()
		{
			JObject events = new JObject();
			long now = Now();
			foreach (string[] row in tables.Rows("SuddenEvent"))
			{
				long start = new DateTimeOffset(DateTime.Parse(Text(row[4]), System.Globalization.CultureInfo.InvariantCulture), TimeSpan.Zero).ToUnixTimeSeconds();
				long end = new DateTimeOffset(DateTime.Parse(Text(row[5]), System.Globalization.CultureInfo.InvariantCulture), TimeSpan.Zero).ToUnixTimeSeconds();
				if (row[1] == "1" && start <= now && now <= end)
				{
					events[row[0]] = new JObject { ["category"] = int.Parse(row[2]), ["price_type"] = int.Parse(row[9]), ["shop_idx"] = int.Parse(row[6]),
						["sale_ratio"] = int.Parse(row[11]), ["start_date"] = start, ["end_date"] = end };
				}
			}
			return events;
		}

		protected string SuddenEventGet(Account account, JObject req, JObject ack)
		{
			ack["sudden_events"] = SuddenEvents();
			return SUCCESS;
		}

		#endregion
	}
}
