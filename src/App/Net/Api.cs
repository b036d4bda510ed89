/*
 * Declares the request and reply message types for each server call the game makes, with one outer
 * class per call. Each outer class nests a Req, derived from ReqBase, whose constructor stores the
 * call's name string in the inherited api field along with any arguments. It also nests an Ack,
 * derived from AckBase, whose fields hold what the reply carries. A few calls reuse another call's
 * types by inheritance, such as dungeon level-up over dungeon open. AssetApplyGold keeps one
 * shared, lazily created request that gathers gold actions until Clone moves them into a fresh
 * request, which the scenario-end request can carry as goldSync.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using App.Game;

namespace App.Net {
    /// <summary>
    /// Request and reply pair for the platform auth-out call; the request carries an int authType
    /// and the reply declares no fields of its own.
    /// </summary>
    public class PlatformAuthOut
    {
        public PlatformAuthOut() {}

        public class Req : ReqBase
        {
            public int authType;
            public Req() {
                // Every Req constructor in this file sets api in this way; for requests with no
                // other fields, such as Withdraw below, this name is the only data the constructor
                // sets.
                api = "_platform_auth_out";
            }
        }

        public class Ack : AckBase {}
    }

    public class Withdraw
    {
        public Withdraw() {}

        public class Req : ReqBase
        {
            public Req() {
                api = "_with_draw";
            }
        }

        public class Ack : AckBase {}
    }

    public class PushKeySet
    {
        public PushKeySet() {}

        public class Req : ReqBase
        {
            public string key;
            /// <summary>
            /// The key comes in as a constructor argument, and because a constructor with
            /// parameters is declared, C# gives this request no parameterless constructor.
            /// </summary>
            public Req(string key) {
                api = "_push_key_set";
                this.key = key;
            }
        }

        public class Ack : AckBase {}
    }

    public class AccountGet
    {
        public AccountGet() {}

        public class Req : ReqBase
        {
            public Req() {
                api = "_account_get";
            }
        }

        /// <summary>
        /// The account fetch reply returns the account and the guild season together in one
        /// message.
        /// </summary>
        public class Ack : AckBase
        {
            public Account account;
            public Guild.Season season;
        }
    }

    public class OptionSet
    {
        public OptionSet() {}

        public class Req : ReqBase
        {
            /// <summary>
            /// option is left null by the constructor and stays null until the caller assigns it.
            /// </summary>
            public Option option;
            public Req() {
                api = "_option_set";
            }
        }

        public class Ack : AckBase {}
    }

    public class EventGet
    {
        public EventGet() {}

        public class Req : ReqBase
        {
            public Req() {
                api = "_event_get";
            }
        }

        /// <summary>
        /// version comes back alongside the event map; the sudden-event call below has the same
        /// shape with its own map type.
        /// </summary>
        public class Ack : AckBase
        {
            public int version;
            public EventMap events;
        }
    }

    public class SuddenEventGet
    {
        public SuddenEventGet() {}

        public class Req : ReqBase
        {
            public Req() {
                api = "_sudden_event_get";
            }
        }

        public class Ack : AckBase
        {
            public int version;
            public SuddenEventMap sudden_events;
        }
    }

    public class NickUpdate
    {
        public NickUpdate() {}

        public class Req : ReqBase
        {
            public string nick;
            public Req(string nick) {
                api = "_nick_update";
                this.nick = nick;
            }
        }

        /// <summary>
        /// The nick change reply returns the remaining assets and a reward list.
        /// </summary>
        public class Ack : AckBase
        {
            public Asset remain;
            public RewardList rewardList;
        }
    }

    public class CheckOffReward
    {
        public CheckOffReward() {}

        public class Req : ReqBase
        {
            public Req() {
                api = "_check_off_reward";
            }
        }

        /// <summary>
        /// Reply for the offline reward check: a reward summary, the stage number, per-stage
        /// rewards in a StringMap and a list of candy assets. DoubleOffReward's reply inherits all
        /// of these fields.
        /// </summary>
        public class Ack : AckBase
        {
            public OffRewards rewards;
            public int stageNo;
            public StringMap<StageReward> stageReward;
            public List<Asset> candyList;
        }
    }

    public class DoubleOffReward
    {
        public DoubleOffReward() {}

        public class Req : ReqBase
        {
            public Req() {
                api = "_off_double_reward";
            }
        }

        /// <summary>
        /// Inherits every CheckOffReward reply field and adds remain, so code written against
        /// CheckOffReward.Ack can also read this reply.
        /// </summary>
        public class Ack : CheckOffReward.Ack
        {
            public Asset remain;
        }
    }

    public class ScenarioBegin
    {
        public ScenarioBegin() {}

        /// <summary>
        /// Snapshot of run state sent when a scenario starts; totalHp, golds and quest are strings,
        /// while coolTime and speed are floats.
        /// </summary>
        public class Req : ReqBase
        {
            public int reborn;
            public int stageNo;
            public string totalHp;
            public string golds;
            public string quest;
            public float coolTime;
            public float speed;
            /// <summary>
            /// Unlike stats and buffs, slots is not created by the constructor, so it stays null
            /// until assigned.
            /// </summary>
            public List<int> slots;
            public int maxLv;
            public StringMap<float> stats;
            public StringMap<BuffTime> buffs;
            public int gainStone;

            /// <summary>
            /// Timing entry for one buff, with ttl and coolTime as ints and time as a float, stored
            /// in buffs by index.
            /// </summary>
            public class BuffTime {
                public int ttl;
                public int coolTime;
                public float time;
            }

            public Req() {
                api = "_scenario_begin";
                // Both maps are created here, so AddBuffTime and stat writes work directly after
                // construction.
                buffs = new StringMap<BuffTime>();
                stats = new StringMap<float>();
            }

            /// <summary>
            /// Builds one BuffTime from the three values and assigns it at idx in buffs. Example:
            /// AddBuffTime(2, 30, 10, 4.5f) puts an entry with ttl 30, coolTime 10 and time 4.5 at
            /// index 2.
            /// </summary>
            public void AddBuffTime(int idx, int ttl, int coolTime, float time) {
                BuffTime buffTIme = new BuffTime();
                buffTIme.ttl = ttl;
                buffTIme.coolTime = coolTime;
                buffTIme.time = time;
                buffs[idx] = buffTIme;
            }
        }

        public class Ack : AckBase
        {
            public StringMap<StageReward> stageReward;
            public Asset stone;
            public Guild.Season season;
        }
    }

    public class ScenarioEnd
    {
        public ScenarioEnd() {}

        /// <summary>
        /// Static, so one counter is shared by every use of ScenarioEnd in the process; it starts
        /// at 0, and no code in this class changes it.
        /// </summary>
        public static int count = 0;

        public class Req : ReqBase
        {
            public int reborn;
            public int stageNo;
            /// <summary>
            /// bClear and bDance are ints rather than bools, like the other flag fields in this
            /// file.
            /// </summary>
            public int bClear;
            public int bDance;
            /// <summary>
            /// The field type is AssetApplyGold.Req, so a request built by that class's Clone can
            /// be attached here to send pending gold actions with the scenario end.
            /// </summary>
            public AssetApplyGold.Req goldSync;
            public Req() {
                api = "_scenario_end";
            }
        }

        public class Ack : AckBase
        {
            public int boxID;
            public int isOpen;
            public Asset candy;
            public RewardList rewardList;
        }
    }
    
    public class HelperDanceReward
    {
        public HelperDanceReward() { }

        public class Req : ReqBase
        {
            public string golds;
            public int diamonds;
            /// <summary>
            /// Both rewards default to zero, with golds as the string "0", so a caller that sets
            /// only one of them sends zero for the other.
            /// </summary>
            public Req()
            {
                api = "_helper_dance_reward";
                golds = "0";
                diamonds = 0;
            }
        }

        public class Ack : AckBase
        {
            public DanceReward daily;
            public Asset remain;
        }
    }

    public class PcShopBuy
    {
        public PcShopBuy() {}

        public class Req : ReqBase
        {
            public int idx;
            public int asset;
            /// <summary>
            /// Both idx and asset are required constructor arguments.
            /// </summary>
            public Req(int idx, int asset) {
                api = "_pc_shop_buy";
                this.idx = idx;
                this.asset = asset;
            }
        }

        public class Ack : AckBase
        {
            public Asset remain;
            public Character pc;
        }
    }

    public class PcLevelUp
    {
        public PcLevelUp() {}

        public class Req : ReqBase
        {
            public int idx;
            public int level;
            public int isHelper;
            public string cost;
            public Helper helper;
            /// <summary>
            /// The bool argument is stored as an int: true is sent as 1 and false as 0. cost is
            /// passed in as a string, while helper is not set here and stays null until assigned.
            /// </summary>
            public Req(int idx, int level, bool isHelper, string cost) {
                api = "_pc_level_up";
                this.idx = idx;
                this.level = level;
                this.isHelper = (isHelper ? 1 : 0);
                this.cost = cost;
            }

            /// <summary>
            /// Helper snapshot with golds and quest as strings and coolTime as a float.
            /// </summary>
            public class Helper
            {
                public string golds;
                public string quest;
                public float coolTime;
            }
        }

        public class Ack : AckBase {}
    }

    public class PcGradeUp
    {
        public PcGradeUp() {}

        public class Req : ReqBase
        {
            public int idx;
            public int grade;
            public int isHelper;
            public string cost;
            /// <summary>
            /// Unlike PcLevelUp, this constructor takes no cost, so the cost field stays null until
            /// assigned; isHelper is converted from bool to 1 or 0 in the same way.
            /// </summary>
            public Req(int idx, int grade, bool isHelper) {
                api = "_pc_grade_up";
                this.idx = idx;
                this.grade = grade;
                this.isHelper = (isHelper ? 1 : 0);
            }
        }

        public class Ack : AckBase
        {
            public Asset remain;
            public int grade;
        }
    }

    public class PcSkillLevelUp
    {
        public PcSkillLevelUp() {}

        public class Req : ReqBase
        {
            public int idx;
            public int skill;
            public int kind;
            public int before;
            public int after;
            /// <summary>
            /// Derives the level pair from one target level: level 5 gives before 4 and after 5. A
            /// level of 0 gives before -1, since no check is made.
            /// </summary>
            public Req(int idx, int skill, int kind, int level) {
                api = "_pc_skill_level_up";
                this.idx = idx;
                this.skill = skill;
                this.kind = kind;
                this.before = (level - 1);
                this.after = level;
            }
        }

        public class Ack : AckBase
        {
            public Asset remain;
            public int level;
        }
    }

    public class PcEquipWeapon
    {
        public PcEquipWeapon() {}

        public class Req : ReqBase
        {
            public int idx;
            public int weapon;
            public Req(int idx, int weapon) {
                api = "_pc_equip_weapon";
                this.idx = idx;
                this.weapon = weapon;
            }
        }

        public class Ack : AckBase {}
    }

    public class PcSkillUse
    {
        public PcSkillUse() {}

        public class Req : ReqBase
        {
            public int idx;
            public int skill;
            public int jump;
            public string param;
            /// <summary>
            /// The constructor sets only api; idx, skill, jump and param are left for the caller,
            /// and the reply also carries a string param.
            /// </summary>
            public Req() {
                api = "_pc_skill_use";
            }
        }

        /// <summary>
        /// Reply for a skill use: the echoed param string, the jump rewards, the stage number and
        /// per-stage rewards.
        /// </summary>
        public class Ack : AckBase
        {
            public string param;
            public JumpReward rewards;
            public int stageNo;
            public StringMap<StageReward> stageReward;
        }
    }

    public class WeaponLevelUp
    {
        public WeaponLevelUp() {}

        public class Req : ReqBase
        {
            public int idx;
            public int level;
            public string stone;
            public int count;
            /// <summary>
            /// All four values are required; stone is a string while count is an int.
            /// </summary>
            public Req(int idx, int level, string stone, int count) {
                api = "_weapon_level_up";
                this.idx = idx;
                this.level = level;
                this.stone = stone;
                this.count = count;
            }
        }

        /// <summary>
        /// The weapon level-up reply returns the updated weapon and the stone asset.
        /// </summary>
        public class Ack : AckBase
        {
            public WeaponItem weapon;
            public Asset stone;
        }
    }

    public class DeckSave
    {
        public DeckSave() {}

        public class Req : ReqBase
        {
            public int idx;
            public string name;
            /// <summary>
            /// items is created at its declaration, so entries can be added right after
            /// construction.
            /// </summary>
            public StringMap<int> items = new StringMap<int>();
            public Req() {
                api = "_deck_save";
            }
        }

        public class Ack : AckBase {}
    }

    public class ShopBuyBox
    {
        public ShopBuyBox() {}

        public class Req : ReqBase
        {
            public int idx;
            public Req() {
                api = "_shop_buy_box";
            }
        }

        /// <summary>
        /// The box purchase reply returns the asset, the box state and a reward list.
        /// </summary>
        public class Ack : AckBase
        {
            public Asset asset;
            public ShopBox shopBox;
            public RewardList rewardList;
        }
    }

    public class ShopBuyGoods
    {
        public ShopBuyGoods() {}

        public class Req : ReqBase
        {
            public int idx;
            public string golds;
            public Req() {
                api = "_shop_buy_goods";
            }
        }

        public class Ack : AckBase
        {
            public Asset remain;
            public ShopReward shop;
        }
    }

    public class HotDealGet
    {
        public HotDealGet() {}

        public class Req : ReqBase
        {
            public Req() {
                api = "_hot_deal_get";
            }
        }

        public class Ack : AckBase
        {
            public HotDeal hotDeal;
        }
    }

    public class HotDealBuy
    {
        public HotDealBuy() {}

        public class Req : ReqBase
        {
            public int weapon;
            public Req() {
                api = "_hot_deal_buy";
            }
        }

        public class Ack : AckBase
        {
            public Asset remain;
            public WeaponItem weapon;
            public HotDeal hotDeal;
        }
    }

    public class GameReborn
    {
        public GameReborn() {}

        /// <summary>
        /// Request for a reborn: reward, price and stats are strings, and bDouble, bViewAd and
        /// bRebornStageUp are int flags. The constructor sets only api.
        /// </summary>
        public class Req : ReqBase
        {
            public string reward;
            public int bDouble;
            public string price;
            public string stats;
            public int bViewAd;
            public int bRebornStageUp;
            public Req() {
                api = "_game_reborn";
            }
        }

        /// <summary>
        /// The reborn reply returns the reset state in one message: several asset totals, the new
        /// stage and per-stage rewards, the guild season, level, PvP state, reborn record and the
        /// reborn buff date.
        /// </summary>
        public class Ack : AckBase
        {
            public Asset remain;
            public Asset karma;
            public Asset accum;
            public int stageNo;
            public StringMap<StageReward> stageReward;
            public Guild.Season season;
            public int level;
            public PvP pvp;
            public Account.Reborn reborn;
            public DateTime rebornBuffDate;
        }
    }

    public class AchieveReward
    {
        public AchieveReward() {}

        public class Req : ReqBase
        {
            public int idx;
            public Req() {
                api = "_achieve_reward";
            }
        }

        public class Ack : AckBase
        {
            public Asset gain;
            public Achievement achieve;
        }
    }

    public class IapGetTransID
    {
        public IapGetTransID() {}

        public class Req : ReqBase
        {
            public int idx;
            /// <summary>
            /// idx is required; the reply carries the IAP record.
            /// </summary>
            public Req(int idx) {
                api = "_iap_get_trans_id";
                this.idx = idx;
            }
        }

        public class Ack : AckBase
        {
            public IAP iap;
        }
    }

    public class IapVerifyReceipt
    {
        public IapVerifyReceipt() {}

        public class Req : ReqBase
        {
            public string transId;
            public string receipt;
            /// <summary>
            /// The transaction id argument is named tid but stored in transId.
            /// </summary>
            public Req(string tid, string receipt) {
                api = "_iap_verify_receipt";
                this.transId = tid;
                this.receipt = receipt;
            }

            /// <summary>
            /// Nested type with a signdata string and a Store string that defaults to a fixed
            /// value; the enclosing Req declares no field of this type.
            /// </summary>
            public class OneStore
            {
                public string signdata;
                public string Store = "OneStore";
            }
        }

        public class Ack : AckBase
        {
            public IAP iap;
        }
    }

    public class IapEndProcess
    {
        public IapEndProcess() {}

        public class Req : ReqBase
        {
            public string clientSecret;
            public string paymentKey;
            public int productID;
            /// <summary>
            /// All three values are required constructor arguments; productID is an int while the
            /// other two are strings.
            /// </summary>
            public Req(string clientSecret, string paymentKey, int productID) {
                api = "_iap_end_process";
                this.clientSecret = clientSecret;
                this.paymentKey = paymentKey;
                this.productID = productID;
            }
        }

        public class Ack : AckBase
        {
            public IAP iap;
            public RewardList rewardList;
            public int iap_result;
        }
    }

    /// <summary>
    /// Same reply fields as IapEndProcess, but the request takes only a product id and uses its own
    /// api name.
    /// </summary>
    public class IapEndProcessTest
    {
        public IapEndProcessTest() { }

        public class Req : ReqBase
        {
            public int productID;
            public Req(int productID)
            {
                api = "_iap_end_process_test";
                this.productID = productID;
            }
        }

        public class Ack : AckBase
        {
            public IAP iap;
            public RewardList rewardList;
            public int iap_result;
        }
    }


	public class DungeonIn
	{
		public DungeonIn() {}
		
		public class Req : ReqBase
		{
			public Req() {
				api = "_dungeon_in";
			}
		}
		
		public class Ack : AckBase
		{
			public List<int> autojoins;
		}
	}

	public class DungeonOpen
	{
		public DungeonOpen() {}
		
		public class Req : ReqBase
		{
			public int idx;
			/// <summary>
			/// joins starts as an empty list; DungeonLevelUp's request inherits both this field and
			/// its initial empty list.
			/// </summary>
			public List<int> joins = new List<int>();
			public Req() {
				api = "_dungeon_open";
			}
		}
		
		public class Ack : AckBase
		{
			public Dungeon dungeon;
            public DungeonTicket ticket;
		}
	}

	public class DungeonLevelUp
	{
		public DungeonLevelUp() {}
		
		/// <summary>
		/// Reuses DungeonOpen.Req: base() runs first, setting api to the dungeon-open name and
		/// creating joins, and this constructor then overwrites api, so the value sent is the
		/// level-up name.
		/// </summary>
		public class Req : DungeonOpen.Req
		{
			public Req() : base() {
				api = "_dungeon_level_up";
			}
		}
		
		/// <summary>
		/// The reply shape is the same as DungeonOpen's, with no added fields.
		/// </summary>
		public class Ack : DungeonOpen.Ack
		{
		}
	}

	public class DungeonBegin
	{
		public DungeonBegin() {}
		
		public class Req : ReqBase
		{
            public int idx;
			public int stageNo;
			public int level;
			public List<int> joins = new List<int>();
			/// <summary>
			/// Both collections start empty at their declarations.
			/// </summary>
			public StringMap<BuffTime> buffs = new StringMap<BuffTime>();
			public Req() {
				api = "_dungeon_begin";
			}

			/// <summary>
			/// Same three fields as ScenarioBegin's BuffTime, but a separate type, so values of one
			/// cannot be assigned to the other.
			/// </summary>
			public class BuffTime { 
				public float time;
				public int ttl;
				public int coolTime;
			}

			/// <summary>
			/// Works like ScenarioBegin's AddBuffTime, writing into this request's buffs map.
			/// </summary>
			public void AddBuffTime(int idx, int ttl, int coolTime, float time) {
                BuffTime buffTIme = new BuffTime();
                buffTIme.ttl = ttl;
                buffTIme.coolTime = coolTime;
                buffTIme.time = time;
                buffs[idx] = buffTIme;
            }
		}
		
		public class Ack : AckBase
		{
			/// <summary>
			/// The reply's gameKey is a string, the same type as the gameKey field that
			/// DungeonClear.Req declares.
			/// </summary>
			public string gameKey;
            public DungeonTicket ticket;
		}
	}

	public class DungeonClear
	{
		public DungeonClear() {}
		
		public class Req : ReqBase
		{
			public string gameKey;
			public int idx;
			public int clear;
			public int next;
			/// <summary>
			/// nowLv is protected; it is read through NowLv and written through SetNowLv, and it is
			/// the only non-public data field of this request.
			/// </summary>
			protected int nowLv;
			public Req() {
				api = "_dungeon_clear";
			}
			public int NowLv {
				get {
					return nowLv;
				}
			}

			public void SetNowLv(int lv) {
				nowLv = lv;
			}
		}
		
		public class Ack : AckBase
		{
			public Dungeon item;
			public int boxID;
			public int arm;
			public int count;
		}
	}

	public class DungeonReset
	{
		public DungeonReset() {}
		
		public class Req : ReqBase
		{
			public int idx;
			public Req() {
				api = "_dungeon_reset";
			}
		}
		
		public class Ack : AckBase
		{
			public Asset remain; 
            public Dungeon dungeon;
		}
	}
    public class DungeonTicketBuy
    {
        public DungeonTicketBuy() { }

        public class Req : ReqBase
        {
            public Req() {
                api = "_dungeon_buy_ticket";
            }
        }

        public class Ack : AckBase
        {
            public DungeonTicket ticket;
            public Asset remain;
            /// <summary>
            /// serverTime is a long, as in the PvP ticket purchase reply.
            /// </summary>
            public long serverTime;
        }
    }

	public class OpenBox
	{
		public OpenBox() {}
		
		public class Req : ReqBase
		{
			public int boxID;
			
			/// <summary>
			/// The constructor argument idx is stored in boxID.
			/// </summary>
			public Req(int idx) {
				api = "_open_box";
				boxID = idx;
			}
		}
		
		public class Ack : AckBase
		{
			public int count; 
			public RewardList rewardList;
		}
	}

    public class InBoxList
    {
        public InBoxList() {}

        public class Req : ReqBase
        {
            public Req() {
                api = "_inbox_list";
            }
        }

        public class Ack : AckBase
        {
            public List<InBox> iList;
        }
    }

    public class InBoxAccept
    {
        public InBoxAccept() {}

        public class Req : ReqBase
        {
            public long gid;
            public Req(long gid) {
                api = "_inbox_accept";
                this.gid = gid;
            }
        }

        public class Ack : AckBase
        {
            public RewardList rewardList;
        }
    }

    public class AssetApplyGold
    {
        public AssetApplyGold() {}

        /// <summary>
        /// Backing field for the shared request; it stays null until Inst is first read.
        /// </summary>
        static Req _inst = null;
        /// <summary>
        /// Creates the shared request on the first read and returns the same object on every later
        /// read, so every caller that adds actions through Inst appends to one list.
        /// </summary>
        public static Req Inst { get {
            if (_inst == null) {
                _inst = new Req();
            }
            return _inst;
        }}

        public class Req : ReqBase
        {
            public int reborn;
            public string golds;
            public Helper helper;
            protected int helperLv;
            /// <summary>
            /// Created at its declaration; Add appends to it, and Clone empties the shared
            /// instance's list.
            /// </summary>
            public List<Action> actions = new List<Action>();
            public Req() {
                api = "_asset_apply_gold";
            }

            /// <summary>
            /// Appends one action stamped with the stage read from
            /// Global.Manager.Battle.Scenario.StageNo at the moment of the call, so actions added
            /// on different stages keep different stage numbers. param defaults to 0. Actions are
            /// kept in call order and are never merged.
            /// </summary>
            public void Add(int type, int idx, string value, int param = 0) {
                Action action = new Action();
                action.stage = Global.Manager.Battle.Scenario.StageNo;
                action.type = type;
                action.idx = idx;
                action.param = param;
                action.value = value;
                actions.Add(action);
            }

            /// <summary>
            /// Moves the pending actions out of the shared instance: a new request gets the current
            /// reborn count and a copy of the shared list, and then the shared list is cleared. It
            /// reads _inst rather than this, so Inst must have been read before. golds, helper and
            /// helperLv are not copied. Example: three Add calls followed by Clone leave the new
            /// request with three actions and the shared one with none.
            /// </summary>
            public Req Clone() {
                Req ret = new Req();
                ret.reborn = Global.Data.User.Reborn.count;
                ret.actions.AddRange(_inst.actions);
                _inst.actions.Clear();
                return ret;
            }

            public class Action {
                public int stage;
                public int type;
                public int idx;
                public int param;
                public string value;
            }

            /// <summary>
            /// Read-only view of helperLv; the value is set only through SetHelperLv.
            /// </summary>
            public int HelperLv {
                get {
                    return helperLv;
                }
            }

            public void SetHelperLv(int lv) {
                helperLv = lv;
            }

            /// <summary>
            /// Helper snapshot like PcLevelUp's Helper, with an added int progress.
            /// </summary>
            public class Helper {
                public string golds;
                public string quest;
                public float coolTime;
                public int progress;
            }
        }

        public class Ack : AckBase {
        }

    }

    public class UserSummary
    {
        public UserSummary() {}

        public class Req : ReqBase
        {
            public string nick;
            public Req() {
                api = "_user_summary";
            }
        }

        public class Ack : AckBase {
            public string nick;
            public int reborn;
            public StringMap<string> assets;
            public long lastAccess;
            public StringMap<float> stats;
            /// <summary>
            /// partyLv and maxLv start at 1 rather than 0.
            /// </summary>
            public int partyLv = 1;
            public int maxLv = 1;
        }
    }

    public class CouponUse
    {
        public CouponUse() {}

        public class Req : ReqBase
        {
            public string code;
            public Req(string code = "") {
                api = "_coupon_use";
                this.code = code;
            }
        }

        public class Ack : AckBase {}
    }

    public class GuildGet
    {
        public GuildGet() {}

        public class Req : ReqBase
        {
            public long version;
            /// <summary>
            /// version defaults to 0 when no argument is given.
            /// </summary>
            public Req(long version = 0) {
                api = "_guild_get";
                this.version = version;
            }
        }

        /// <summary>
        /// bReward is an int flag, and version is a long, the same type as the version sent in the
        /// request.
        /// </summary>
        public class Ack : AckBase {
            public Guild guild;
            public string uuid;
            public long version;
            public int bReward;
            public long mimicGid;
            public long impeach;
        }
    }

    public class GuildList
    {
        public GuildList() {}

        public class Req : ReqBase
        {
            public int pageNo;
            public string name = string.Empty;
            public Req() {
                api = "_guild_list";
            }
        }

        public class Ack : AckBase
        {
            public ItemList iList;
        }

        /// <summary>
        /// Named list type for the items of the guild list reply.
        /// </summary>
        public class ItemList: List<Item> {}

        public class Item
        {
            public long gid;
            public string name;
            public Guild.Emblem emblem;
            public int joinType;
            public int minLv;
            public int joinNum;
            public long points;
        }
    }

    public class GuildSummary
    {
        public GuildSummary() {}

        public class Req : ReqBase
        {
            public long gid;
            public Req(long gid) {
                // gid is assigned before api here; the order makes no difference, since the two
                // assignments are independent.
                this.gid = gid;
                api = "_guild_summary";
            }
        }

        public class Ack : AckBase
        {
            public Guild guild;
        }
    }

    public class GuildOpen
    {
        public GuildOpen() {}

        public class Req : ReqBase
        {
            public string name;
            public int joinType;
            public int minLv;
            public Guild.Emblem emblem;
            public string notice;
            public Req() {
                // emblem is created here, so a caller can fill its fields without making one
                // first.
                emblem = new Guild.Emblem();
                api = "_guild_open";
            }
        }

        public class Ack : AckBase 
        {
            public Asset remain;
        }
    }

    public class GuildJoin
    {
        public GuildJoin() {}

        public class Req : ReqBase
        {
            public long gid;
            public Req(long gid) {
                this.gid = gid;
                api = "_guild_join";
            }
        }

        public class Ack : AckBase
        {
            public int grade;
        }
    }

    public class GuildOut
    {
        public GuildOut() {}

        public class Req : ReqBase
        {
            public Req() {
                api = "_guild_out";
            }
        }

        public class Ack : AckBase {}
    }

    public class GuildMemEdit
    {
        public GuildMemEdit() {}

        public class Req : ReqBase
        {
            public int grade;
            public string uuid;
            public Req() {
                api = "_guild_mem_edit";
            }
        }

        public class Ack : AckBase {}
    }

    public class GuildInfoEdit
    {
        public GuildInfoEdit() {}

        public class Req : ReqBase
        {
            public Guild.Emblem emblem;
            public string notice;
            public int joinType;
            public int minLv;
            /// <summary>
            /// Every field starts at null or -1 instead of a real setting; a caller that edits only
            /// some settings leaves the others at these values.
            /// </summary>
            public Req() {
                api = "_guild_info_edit";
                emblem = null;
                notice = null;
                joinType = -1;
                minLv = -1;
            }
        }

        public class Ack : AckBase {}
    }

    public class GuildBoxReward
    {
        public GuildBoxReward() {}

        public class Req : ReqBase
        {
            public Req() {
                api = "_guild_box_reward";
            }
        }

        public class Ack : AckBase
        {
            public RewardList rewards;
        }
    }

    public class GuildChatSend
    {
        public GuildChatSend() {}

        public class Req : ReqBase
        {
            public string msg;
            public Req(string msg) {
                this.msg = msg;
                api = "_guild_chat_send";
            }
        }

        public class Ack : AckBase {
            /// <summary>
            /// The reply returns the new message's id as a string, the same type as the mid field
            /// that GuildChatList.Req takes.
            /// </summary>
            public string mid;
        }
    }

    public class GuildChatList
    {
        public GuildChatList() {}

        public class Req : ReqBase
        {
            public string mid;
            public int dir;
            public Req() {
                api = "_guild_chat_list";
            }
        }

        public class Ack : AckBase
        {
            public ChatList chats;
        }

        /// <summary>
        /// Named list type for the chat items in the reply.
        /// </summary>
        public class ChatList : List<Item> {}

        public class Item
        {
            public long date;
            public int type;
            public string mid;
            public string uuid;
            public string nick;
            public string msg;
            public List<string> argv;
        }
    }

    public class GuildInboxSend
    {
        public GuildInboxSend() {}

        public class Req : ReqBase
        {
            public string title;
            public string body;
            public Req() {
                api = "_guild_inbox_send";
            }
        }

        public class Ack : AckBase {}
    }

    /// <summary>
    /// Declares only an Ack, holding a guild id and a message id, and no Req type.
    /// </summary>
    public class GuildChatNotify
    {
        public GuildChatNotify() {}

        public class Ack : AckBase {
            public long gid;
            public string mid;
        }
    }

    /// <summary>
    /// Like GuildChatNotify, this declares only an Ack, here holding a guild id and a grade.
    /// </summary>
    public class GuildMemNotify
    {
        public GuildMemNotify() {}

        public class Ack : AckBase {
            public long gid;
            public int grade;
        }
    }

    public class GuildMimicJoins
    {
        public GuildMimicJoins() {}

        public class Req : ReqBase
        {
            public int idx;
            public Req() {
                api = "_guild_mimic_joins";
            }
        }

        public class Ack : AckBase {
            public int count;
        }
    }

    public class GuildFruitShop
    {
        public GuildFruitShop() { }

        public class Req : ReqBase
        {
            public int Index;
            public Req(int index)
            {
                api = "_guild_fruit_shop";
                // Index is set from the constructor argument and is the request's only field.
                Index = index;
            }
        }

        public class Ack : AckBase {
            public Asset remain;
            public string uuid;
        }
    }
    public class BuyGuildMasterShop
    {
        public BuyGuildMasterShop() { }

        public class Req : ReqBase
        {
            public int Index;
            public Req(int index)
            {
                api = "_buy_guild_master_shop";
                Index = index;
            }
        }

        public class Ack : AckBase {
            public int sellType;
            public string value;
            public Guild.ShopHistroy history;
        }
    }
    public class GetGuildShopHistory
    {
        public GetGuildShopHistory() {}

        public class Req : ReqBase
        {
            public Req()
            {
                api = "_get_guild_shop_history";
            }
        }

        public class Ack : AckBase {
            public List<Guild.ShopHistroy> history;
        }
    }

    public class GuildGoldUp
    {
        public GuildGoldUp() {}

        public class Req : ReqBase
        {
            public Req()
            {
                api = "_guild_gold_up";
            }
        }

        public class Ack : AckBase {
            public string guildGold;
        }
    }

    public class GuildGoldenBell
    {
        public GuildGoldenBell() { }

        public class Req : ReqBase
        {
            public int idx;
            public Req(int idx)
            {
                api = "_guild_golden_bell";
                this.idx = idx;
            }
        }

        public class Ack : AckBase {
            public Asset remain;
            public string uuid;
            public List<Asset> candyList;
        }
    }
    public class GuildMimicReward
    {
        public GuildMimicReward() { }

        public class Req : ReqBase
        {
            public int idx;
            public Req()
            {
                api = "_guild_mimic_reward";
            }
        }

        public class Ack : AckBase {
            /// <summary>
            /// gains is a StringMap of ints, returned together with the guild gold string.
            /// </summary>
            public StringMap<int> gains;
            public string guildGold;
        }
    }

    public class GuildMimicCandy
    {
        public GuildMimicCandy() {}

        public class Req : ReqBase
        {
            public Req()
            {
                api = "_guild_mimic_candy";
            }
        }

        public class Ack : AckBase {
            public StringMap<int> candy;
            public StringMap<int> join;
            public Guild.Season season;
        }
    }

    public class GuildVote
    {
        public GuildVote() {}

        public class Req : ReqBase
        {
            public int idx;
            public int value;
            public Req() {
                api = "_guild_vote";
            }
        }

        public class Ack : AckBase {
        }
    }

    /// <summary>
    /// Neither the request nor the reply declares fields of its own; only the api name is set.
    /// </summary>
    public class GuildPotionReq
    {
        public GuildPotionReq() { }

        public class Req : ReqBase
        {            
            public Req()
            {
                api = "_guild_potion_req";
            }
        }

        public class Ack : AckBase
        {
        }
    }

    public class PvPTicketBuy
    {
        public PvPTicketBuy() {}

        public class Req : ReqBase
        {
            public Req() {
                api = "_pvp_buy_ticket";
            }
        }

        public class Ack : AckBase
        {
            public PvPTicket ticket;
            public Asset remain;
            public long serverTime;
        }
    }

    public class PvPTeamSet
    {
        public PvPTeamSet() {}

        public class Req : ReqBase
        {
            /// <summary>
            /// team is not created by the constructor and stays null until assigned.
            /// </summary>
            public List<int> team;
            public Req() {
                api = "_pvp_team_set";
            }
        }

        public class Ack : AckBase {}
    }

    public class PvPNextGet
    {
        public PvPNextGet() {}

        public class Req : ReqBase
        {
            public Req() {
                api = "_pvp_next_get";
            }
        }

        public class Ack : AckBase {
            /// <summary>
            /// isUse is a bool, unlike the int flags used in most requests in this file.
            /// </summary>
            public bool isUse;
            public long uid;
            public string nick;
            public int level;
            public int points;
        }
    }

    public class PvPGameStart
    {
        public PvPGameStart() {}

        public class Req : ReqBase
        {
            public Req() {
                api = "_pvp_game_start";
            }
        }

        public class Ack : AckBase
        {
            public string gameKey;
            public long ttl;
            public Account account;
            /// <summary>
            /// The game start reply returns the opponent account and stats together with the ticket
            /// and ranking, along with a game key and ttl.
            /// </summary>
            public GameStats.Result stats;
            public PvPTicket ticket;
            public int ranking;
        }
    }

    public class PvPGameEnd
    {
        public PvPGameEnd() {}

        public class Req : ReqBase
        {
            public string gameKey;
            public StringMap<string> player;
            public StringMap<string> opponent;
            public int timeout;
            public Req() {
                api = "_pvp_game_end";
                // Both maps are created here, so player and opponent entries can be written right
                // after construction.
                player = new StringMap<string>();
                opponent = new StringMap<string>();
            }
        }

        public class Ack : AckBase
        {
            public int pvpResult;
            public int point;
            public PvP pvp;
            public Asset diamond;
            public int boxID;
            public Shop buff;
            public int ranking;
        }
    }

    public class RankTopList
    {
        public RankTopList() {}

        public class Req : ReqBase
        {
            public int rankType;
            /// <summary>
            /// rankType defaults to 0 when no argument is given.
            /// </summary>
            public Req(int param = 0) {
                api = "_rank_top_list";
                rankType = param;
            }
        }

        /// <summary>
        /// Shared base for every rank reply shape below; each one adds its own ranker list and its
        /// own nested Summary type on top of ttl.
        /// </summary>
        public class BaseAck : AckBase
        {
            public long ttl;
        }
        
        public class PvPAck : BaseAck
        {
            public int mine;
            /// <summary>
            /// ranker starts as an empty list rather than null, as in each rank reply type here.
            /// </summary>
            public List<Summary> ranker = new List<Summary>();
            public class Summary {
                public int ranking;
                public string nick;
                public int level;
                public int stageRank;
                public string guildName;
                public Guild.Emblem guildEmblem;
                public int points;
                public int win;
                public int lose;
                public int tie;
            }
        }

        /// <summary>
        /// The user and guild candy replies both carry mine, a candy map and a ranker list, but
        /// their Summary types differ: this one holds a player's nick and level.
        /// </summary>
        public class CandyUserAck : BaseAck
        {
            public int mine;
            public StringMap<int> candy;
            public List<Summary> ranker = new List<Summary>();
            public class Summary {
                public int ranking;
                public string nick;
                public int level;
                public int stageRank;
                public string guildName;
                public Guild.Emblem guildEmblem;
                public StringMap<int> candy;
            }
        }

        public class CandyGuildAck : BaseAck
        {
            public int mine;
            public StringMap<int> candy;
            public List<Summary> ranker = new List<Summary>();
            public class Summary {
                public int ranking;
                public long gid;
                public string guildName;
                public Guild.Emblem guildEmblem;
                public int joinNum;
                public StringMap<int> candy;
            }
        }

        /// <summary>
        /// The daily stage reply and the two score replies below have no mine field, only ttl and
        /// ranker.
        /// </summary>
        public class DailyStageAck : BaseAck
        {
            public List<Summary> ranker = new List<Summary>();
            public class Summary {
                public int idx;
                public int ranking;
                public string nick;
                public int level;
                public string guildName;
                public Guild.Emblem guildEmblem;
                public int maxLv;
                public int dayNum;
            }
        }

        public class WeaponScoreAck : BaseAck
        {
            public List<Summary> ranker = new List<Summary>();
            public class Summary {
                public int idx;
                public int ranking;
                public string nick;
                public int level;
                public string guildName;
                public Guild.Emblem guildEmblem;
                public int WeaponPower;
            }
        }

        public class CharacterScoreAck : BaseAck
        {
            public List<Summary> ranker = new List<Summary>();
            public class Summary {
                public int idx;
                public int ranking;
                public string nick;
                public int level;
                public string guildName;
                public Guild.Emblem guildEmblem;
                public int CharacterPower;
            }
        }
    }
}
