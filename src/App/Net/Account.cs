using System.Collections.Generic;
using System;
using Core.BigInt;
using Core.Utils;
using UnityEngine;

namespace App.Net
{
    /// <summary>
    /// 사용자 계정.
    /// </summary>
    public class Account
    {
        /// <summary>
        /// UID.
        /// </summary>
        public string uid;
        
        /// <summary>
        /// 재화.
        /// 비트게이트 등이 이유가 생기면 중간에 Option 로드를 하는 경우를 대비해서
        /// 이벤트에서 참조될 수 있는 변수는 새로 할당하는 것보다 기존 참조를 그대로 이용
        /// 해서 라이브 중에 수정이 가능하도록 할 것.
        /// </summary>
        public class AssetMap : System.Collections.Generic.Dictionary<string, BigInteger>
        {
            /// <summary>
            /// The ASSET indexer below stores under the decimal string of the enum's int value. An
            /// enum member with value 3 is kept under "3", so both indexers reach the same entries.
            /// </summary>
            public AssetMap() : base()
            {
            }
            
            /// <summary>
            /// Gets the <see cref="Core.BigInt.BigInteger"/> with the specified key.
            /// </summary>
            /// <param name="key">Key.</param>
            new public BigInteger this[App.Enum.ASSET key]
            {
                get
                {
                    string sKey = System.Convert.ToString((int)key);
                    // A missing key throws KeyNotFoundException, as with any Dictionary lookup.
                    return base[sKey];
                }

                set
                {
                    string sKey = System.Convert.ToString((int)key);
                    base[sKey] = value;
                }
            }
        }	//class
        
        /// <summary>
        /// Built lazily, once, from the string values in _assets. After the first read the same map
        /// is returned, and later changes to _assets are not copied into it.
        /// </summary>
        public Account.AssetMap assets
        {
            get
            {
                // The lock covers only the first build, so two first reads cannot create two maps.
                // Callers read and write the returned map outside this lock.
                lock (_assetMap)
                {
                    if (null == assetMap)
                    {
                        assetMap = new AssetMap();

                        foreach (var item in _assets)
                        {
                            // Each stored string is converted to a BigInteger, and the key is kept
                            // unchanged.
                            assetMap[item.Key] = new BigInteger((BigInteger)item.Value);
                        }
                    }

                    return assetMap;
                }
            }
        }
        private System.Object _assetMap = new System.Object();
        private AssetMap assetMap = null;

        /// <summary>
        /// 윤회.
        /// </summary>
        public Reborn reborn;

        /// <summary>
        /// 진행 스테이지.
        /// </summary>
        public int stage;

        /// <summary>
        /// 닉네임.
        /// </summary>
        public string nick;

        /// <summary>
        /// 줄임 스테이지 점수.
        /// </summary>
        public int nowMax;

        /// <summary>
        /// 최대 레벨.
        /// </summary>
        public int maxLv;

        /// <summary>
        /// 파티 레벨.
        /// </summary>
        public int partyLv;

        /// <summary>
        /// 어그로 슬롯.
        /// </summary>
        public System.Collections.Generic.List<int> slots;

        /// <summary>
        /// 캐릭터.
        /// <remarks>Account > 캐릭터 일괄적용 이벤트(Lamda) > Host Character 객체별 이벤트(OnEvent)</remarks>
        /// </summary>
        public CharacterMap characters;
        
        public class Guild
        {
            public long gid = 0;
            public long mimic = 0;
        }
        
        /// <summary>
        /// 길드
        /// </summary>
        public Guild guild;
        
        /// <summary>
        /// 길드 대기중
        /// </summary>
        public StringMap<long> waitGuild;
        
        /// <summary>
        /// 플레폼
        /// </summary>
        public StringMap<int> platform;

        /// <summary>
        /// 초월.
        /// </summary>
        public Transcendence transcendence;

        /// <summary>
        /// 도우미.
        /// </summary>
        public int helper;

        /// <summary>
        /// 도우미 리스트
        /// <remarks>Account > 도우미 일괄적용 이벤트(Lamda) > Host Helper 객체별 이벤트(OnEvent)</remarks>
        /// </summary>
        public HelperMap helpers;

        /// <summary>
        /// 무기 인벤토리.
        /// </summary>
        public WeaponInven weaponInven;

        /// <summary>
        /// 박스 인벤토리.
        /// </summary>
        public BoxMap boxInven;
 
        /// <summary>
        /// 일시 중지 시간.
        /// </summary>
        public long pauseTime;

        /// <summary>
        /// 업적.
        /// </summary>
        public AchievementMap achieves;

        /// <summary>
        /// 진노 게이지.
        /// </summary>
        public HelperSkillGauge rage_gauge;

        /// <summary>
        /// 치유 게이지.
        /// </summary>
        public HelperSkillGauge heal_gauge;

        /// <summary>
        /// HOT DEAL.
        /// </summary>
        public HotDeal hotDeal;

        /// <summary>
        /// IAP 이력.
        /// </summary>
        public IAPMap iapHistory;

        /// <summary>
        /// 총 공격력.
        /// </summary>
        public string totalHp;

        /// <summary>
        /// 옵션.
        /// </summary>
        public Option option;

        /// <summary>
        /// 던전.
        /// </summary>
        public DungeonMap dungeons;
        
        /// <summary>
        /// 던전 입장 티켓.
        /// </summary>
        public DungeonTicket dungeonTicket;

        /// <summary>
        /// 춤 보상.
        /// </summary>
        public DanceReward danceReward;

        /// <summary>
        /// 스테이지 보상.
        /// </summary>
        public StringMap<StageReward> stageReward;

        /// <summary>
        /// 덱.
        /// </summary>
        public StringMap<Deck> decks;

        /// <summary>
        /// 추가로 할당하는 에셋 재화들은 이곳에.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> _assets;
        
        public PvP pvp;
        
        public PvPTicket pvpTicket;
        
        /// <summary>
        /// Shop Map
        /// </summary>
        public ShopMap shops;
        
        /// <summary>
        /// ShopBoxMap Map
        /// </summary>
        public ShopBoxMap shopBoxMap;
        
        /// <summary>
        /// CostumeMap Map
        /// </summary>
        public CostumeMap costumeMap;

        public class JoinItem
        {
            public string _d;
            /// <summary>
            /// Only meaningful together with _d. See Count.
            /// </summary>
            public int _c;
            /// <summary>
            /// _d holds the day as six digits, two each for year, month and day, taken from local
            /// time. The count applies only to that day. On any other day, or if _d is in another
            /// format, it reads as 0.
            /// </summary>
            public int Count
            {
                get
                {
                    DateTime now = Global.Utils.ToLocalTime();
                    string s = String.Format("{0:yyMMdd}", now);
                    
                    if (s != _d) return 0;
                    else return _c;
                }
            }

            /// <summary>
            /// Copies into this instance, so anything holding this JoinItem sees the new values.
            /// </summary>
            public void Set(JoinItem value)
            {
                _d = value._d;
                _c = value._c;
            }
        }

        /// <summary>
        /// 페이스북에 포스팅된 네트워크 ID.
        /// </summary>
        public JoinItem fbPost;

        /// <summary>
        /// 수면.
        /// </summary>
        public Sleep sleep;

        public class RaidJoin
        {
            public List<int> join = new List<int>();
            public List<int> standBy = new List<int>();
        }
        public StringMap<RaidJoin> raids;

        /// <summary>
        /// 튜토리얼 정보.
        /// </summary>
        public StringMap<TutorialInfo> tutorial;

        /// <summary>
        /// 출석체크.
        /// </summary>
        public StringMap<Attendance> attendance;

        /// <summary>
        /// 구작권
        /// </summary>
        public SubscriptionMap subscription;
        
        /// <summary>
        /// 윤회 버프 날짜
        /// </summary>
        public DateTime rebornBuffDate;
        
        /// <summary>
        /// 가위바위보 티켓.
        /// </summary>
        public RPSEventTicket rpsTicket;
        
        /// <summary>
        /// 돌발 퀘스트 데이터
        /// </summary>
        public SuddenEventMap suddenEvent;
        
        /// <summary>
        /// 주간 랭킹 그룹
        /// </summary>
        public RankingGroupMap rank;
        
        /// <summary>
        /// 주간 랭킹 시즌 번호
        /// </summary>
        public int rankSeason;
        
        /// <summary>
        /// 주간 랭킹 보상 받은 숫자
        /// </summary>
        public int rankSeasonRewardCount;
        
        /// <summary>
        /// 신규 이벤트 미션 정보
        /// </summary>
        public NewbieMission newbiMission;

        /// <summary>
        /// 현재 진행중인 이벤트 미션
        /// </summary>
        public NewbieMissionStepMap newbiMissionStep;
        
        /// <summary>
        /// 기간 한정 이벤트 버전.
        /// </summary>
        public int periodEventVersion;
        
        /// <summary>
        /// 서버에 저장된 기간 한정 이벤트 내역
        /// </summary>
        public PeriodEventMap periodEvent;
        
        /// <summary>
        /// 생성자.
        /// </summary>
        public Account()
        {
            // DungeonTicket and RPSEventTicket read the table singleton in their constructors, so
            // an Account can only be built after Table.Manager data is loaded. waitGuild,
            // transcendence, fbPost and stageReward are not created here and stay null until
            // assigned.
            reborn = new Account.Reborn();
            slots = new System.Collections.Generic.List<int>();
            characters = new CharacterMap();
            helpers = new HelperMap();
            weaponInven = new WeaponInven();
            this._assets = new System.Collections.Generic.Dictionary<string, string>();
            boxInven = new BoxMap();
            rage_gauge = new HelperSkillGauge();
            heal_gauge = new HelperSkillGauge();
            hotDeal = new HotDeal();
            achieves = new AchievementMap();
            shops = new ShopMap();
            shopBoxMap = new ShopBoxMap();
            iapHistory = new IAPMap();
            option = new Option();
            dungeons = new DungeonMap();
            dungeonTicket = new DungeonTicket();
            platform = new StringMap<int>();
            danceReward = new DanceReward();
            guild = new Account.Guild();
            decks = new StringMap<Deck>();
            pvp = new PvP();
            pvpTicket = new PvPTicket();
            costumeMap = new CostumeMap();
            sleep = new Sleep();
            raids = new StringMap<RaidJoin>();
            tutorial = new StringMap<TutorialInfo>();
            attendance = new StringMap<Attendance>();
            subscription = new SubscriptionMap();
            rpsTicket = new RPSEventTicket();
            suddenEvent = new SuddenEventMap();
            rank = new RankingGroupMap();
            newbiMission = new NewbieMission();
            newbiMissionStep = new NewbieMissionStepMap();
            periodEvent = new PeriodEventMap();
        }

        public class Reborn
        {
            public int count;
            public long last;
            public float karmaPerMin;
            public float stagePerMin;

            public Reborn()
            {
            }

            /// <summary>
            /// Copies field by field into this instance instead of replacing the reference.
            /// </summary>
            public void Set(Account.Reborn data)
            {
                count = data.count;
                last = data.last;
                karmaPerMin = data.karmaPerMin;
                stagePerMin = data.stagePerMin;
            }
        }
    }	//class
    
    
    //다이아 빼주는 용
    public class RefundAsset
    {
        public int _i;
        public int _l;
        public int _t;
        public double _c;
        public double diamond;
    }
    
    
    
    
    /// <summary>
    /// 재화.
    /// 비트게이트 등이 이유가 생기면 중간에 Option 로드를 하는 경우를 대비해서
    /// 이벤트에서 참조될 수 있는 변수는 새로 할당하는 것보다 기존 참조를 그대로 이용
    /// 해서 라이브 중에 수정이 가능하도록 할 것.
    /// </summary>
    public class Asset
    {
        /// <summary>
        /// <see cref="App.Enum.ASSET"/> 참조.
        /// </summary>
        public int idx;

        /// <summary>
        /// 재화 상태.
        /// </summary>
        public string value;
        public string cost;
    }	//class
    public class DanceReward
    {
        public string _d;
        public int _c;
        protected List<int> date = null;

        /// <summary>
        /// _d is split on '-' and read as year, month, day, then cached in date. A null _d, fewer
        /// than three parts or a non-numeric part throws on the first read. The comparison uses
        /// GlobalTime, not local time as JoinItem does.
        /// </summary>
        public int Count
        {
            get
            {
                if (date == null)
                {
                    string[] arr = _d.Split('-');
                    date = new List<int>();
                    for (int i = 0; i < arr.Length; i++)
                        date.Add(System.Convert.ToInt32(arr[i]));
                }
                DateTime now = Global.Utils.GlobalTime;
                // _c counts only on the stored day. Any other day reads 0.
                if (now.Year == date[0] && now.Month == date[1] && now.Day == date[2]) return _c;
                else return 0;
            }
        }

        public void Set(DanceReward data)
        {
            // Clearing the cache makes the next Count parse the new _d.
            date = null;
            _c = data._c;
            _d = data._d;
        }

        public void Inc(int count)
        {
            // _d is not changed here, so the added amount shows in Count only while _d is still
            // the current day.
            _c += count;
        }
    }
    public class SkillMap : StringMap<Skill>
    {
    }
    public class Unit
    {
        public SkillMap active = new SkillMap();
        public int idx = 0;
        public int costume = 0;
        protected object _tag;

        public Core.Data.CText grade = new Core.Data.CText();
        public Core.Data.CText level = new Core.Data.CText();

        /// <summary>
        /// The object stored here is what the Tag properties of Character and Helper cast back.
        /// </summary>
        public void SetTag(object val)
        {
            _tag = val;
        }        
    }

	/// <summary>
	/// Ìï≠Î™© Ï†ïÎ≥¥.
	/// </summary>
	public class Character : Unit
	{
		/// <summary>
		/// Ìå®ÏãúÎ∏å Îç∞Ïù¥ÌÑ∞.
		/// </summary>
		public SkillMap passive;

		/// <summary>
		/// Ïä§ÌÉ†Î∞îÏù¥ Îç∞Ïù¥ÌÑ∞.
		/// </summary>
		public SkillMap standby;

		/// <summary>
		/// Î¨¥Í∏∞.
		/// </summary>
		public int weapon;
        
        public string param;

        /// <summary>
        /// ÏÉùÏÑ±Ïûê.
        /// </summary>
        public Character()
		{
			passive = new SkillMap();
			standby = new SkillMap();
		}

        /// <summary>
        /// Í∏∞Ï°¥ Import.
        /// </summary>
        /// <param name="data">ÌÉÄÍ≤ü.</param>
        public void Set(Character data)
        {
            // These are reference copies. This character shares the grade, level and skill-map
            // objects with data afterwards. idx, costume, weapon and param are not copied.
            grade = data.grade;
            level = data.level;
            active = data.active;
            passive = data.passive;
            standby = data.standby;
            
            //태그 플러시.
            _tag = null;
        }

		/// <summary>
		/// Ïò§Î∏åÏ†ùÌä∏ ÌÉúÍ∑∏ Ï†ëÍ∑º.
		/// </summary>
		public App.Data.PC Tag
		{
			get
			{
				// Throws InvalidCastException if SetTag stored something other than an
				// App.Data.PC. Returns null after Set until SetTag is called again.
				return (App.Data.PC)_tag;
			}
		}
	}	//class

	public class Skill
    {
        /// <summary>
        /// Ïù∏Îç±Ïä§.
        /// </summary>
        public int idx;

        /// <summary>
        /// Î†àÎ≤®.
        /// </summary>
        public int level;

        /// <summary>
        /// ÏÉùÏÑ±Ïûê.
        /// </summary>
        public Skill()
        {
            idx = 0;
            level = 0;
        }
        public Skill(int idx, int level)
        {
            this.idx = idx;
            this.level = level;
        }
    }	//class
    public class ActiveSkillMap : StringMap<Skill>
	{
	}

	public class PassiveSkillMap : StringMap<Skill>
	{
	}

	public class StandBySkillMap : StringMap<Skill>
	{
	}

	/// <summary>
	/// Ìï≠Î™© Ï†ïÎ≥¥.
	/// </summary>
	public class Helper : Character
	{
        /// <summary>
        /// Îã§Ïùå Î≥¥ÏÑù ÏÉùÏÑ±ÎêòÎäî Îß§Ïö∞ Ï§ëÏöîÌïú ÌÉÄÏûÑ.
        /// </summary>
        public System.DateTime lastDiaGen;

        /// <summary>
        /// ÎèÑÏö∞ÎØ∏ ÏßÑÌñâ.
        /// </summary>
        public int count;

        /// <summary>
        /// ÏßÑÌñâ.
        /// </summary>
        public int progress = 0;

        /// <summary>
        /// ÏÉùÏÑ±Ïûê.
        /// </summary>
        public Helper()
        {
            // The base constructor has already created passive and standby.
            count = 0;
            lastDiaGen = new DateTime(2013, 1, 21);
        }

        /// <summary>
        /// Î≥µÏû¨.
        /// </summary>
        /// <param name="value">ÏõêÎ≥∏.</param>
        public Helper(Helper value)
        {
            // Only these two fields are copied. progress stays 0 and the inherited members keep
            // their constructor defaults.
            this.lastDiaGen = value.lastDiaGen;
            this.count = value.count;
        }

        /// <summary>
        /// Ïò§Î∏åÏ†ùÌä∏ ÌÉúÍ∑∏ Ï†ëÍ∑º.
        /// </summary>
        public App.Data.Helper Tag
        {
            get
            {
                // Throws InvalidCastException if the stored tag is not an App.Data.Helper.
                return (App.Data.Helper)_tag;
            }
        }
    }

	public class HelperMap : StringMap<Helper>
	{
	}

	public class CharacterMap : StringMap<Character>
	{
	}

    /// <summary>
    /// Î¨¥Í∏∞ Ïù∏Î≤§ÌÜ†Î¶¨.
    /// </summary>
    public class WeaponInven : System.Collections.Generic.Dictionary<string, WeaponItem>
    {
        protected bool _bModified = true;
        protected Stats _stats = new Stats();
        
        /// <summary>
        /// Gets the <see cref="WeaponItem"/> with the specified key.
        /// </summary>
        /// <param name="key">Key.</param>
        new public WeaponItem this[int key]
        {
            get
            {
                // Keys are the decimal string of the weapon index, the same format Add uses.
                string sKey = System.Convert.ToString(key);
                return base[sKey];
            }

            set
            {
                string sKey = System.Convert.ToString(key);
                // SetMap binds only the first container, so an item already bound to another
                // inventory stays bound there.
                value.SetMap(this);                
                base[sKey] = value;
            }
        }

        /// <summary>
        /// ÌÇ§ Ï°∞Ìöå.
        /// </summary>    
        public bool ContainsKey(int key)
        {
            string sKey = System.Convert.ToString(key);
            return base.ContainsKey(sKey);
        }

        /// <summary>
        /// Ï∂îÍ∞Ä.   
        /// </summary>
        public void Add(WeaponItem item)
        {
            // A duplicate index merges into the existing entry. Only its count grows, and the
            // passed item itself is not stored.
            if(ContainsKey(item.Idx))  
            {
                this[item.Idx].AddCount(item.Count);
            }
            else
            {
                // Binds the item before storing it, so later level, grade or equip changes can
                // mark this inventory as modified.
                item.SetMap(this);
                base.Add(item.Idx.ToString(), item);
            }
        }
        
        /// <summary>
        /// Ï†ÅÏö© ÏÉÅÌÉú ÏõêÎ≥µ.
        /// </summary>
        public void Update()
        {
            _bModified = true;
        }

        /// <summary>
        /// Î≥¥Ïú†Ìïú Î¨¥Í∏∞Ïùò Ï¢ÖÌï© Ïä§ÌÉØ.
        /// </summary>
        /// <value>The get have stats.</value>
        public Stats GetHaveStats(System.Collections.Generic.Dictionary<int, bool> equipped = null)
        {
            // ÏµúÏ¥à 1ÌöåÎßå Í≥ÑÏÇ∞.
            if (_bModified == false)
                return _stats;

            // _stats is one shared object. It is cleared and refilled here, so a reference
            // returned earlier shows the new totals.
            _stats.Clear();

            var item_enumerator = GetEnumerator();
            //Í∞ôÏùÄ Í∏ÄÎûòÎìúÏùò elemental Í∞ØÏàòÎ•º Ï∞æÍ≥†
            System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, int>> elemental_dic = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, int>>();
            while (item_enumerator.MoveNext())
            {
                var current = item_enumerator.Current;

                // Í≤∞Ïã¨ Î≥¥ÎÑàÏä§.
                if ((int)current.Value.Grade > 0)
                {
                    // Throws if the weapon index is missing from the arms table.
                    var data = Core.Utils.Singleton<Table.Manager>.Inst.Data.pArms.Items[current.Value.Idx];

                    if (elemental_dic.ContainsKey(data.Grade) == false)
                        elemental_dic[data.Grade] = new System.Collections.Generic.Dictionary<int, int>();

                    System.Collections.Generic.Dictionary<int, int> info = elemental_dic[data.Grade];
                    if (info.ContainsKey(current.Value.Grade) == false)
                        info[current.Value.Grade] = 0;

                    ++info[current.Value.Grade];


                }


                // With no dictionary passed, weapons flagged Equipped are left out. With one
                // passed, only the indices in it are left out, whatever their own flag.
                if (equipped == null && current.Value.Equipped == true)
                    continue;
                else if (equipped != null && equipped.ContainsKey(current.Value.Idx) == true)
                    continue;

                var stat_list = current.Value.GetStatList(App.Enum.WEAPON_APPLY.HAVE);

                // Null means no passive of the HAVE kind is open at this level.
                if (stat_list == null)
                    continue;

                foreach (var stat_item in stat_list)
                {
                    // Only UNIT-target stats are skipped. Everything else adds GetValue at the
                    // item's stat level and grade.
                    if (stat_item.Target == App.Enum.STAT_TARGET.UNIT)
                        continue;

                    _stats[stat_item.Type] += stat_item.GetValue(current.Value.StatLevel, (int)current.Value.Grade);
                }
            }
            item_enumerator.Dispose();
            //ÏùºÏπòÌïòÎäî ÌÖåÏù¥Î∏îÏùò Î≥¥ÎÑàÏä§ Ï†ÅÏö©.
            var elemental_iter = elemental_dic.GetEnumerator();
            while (elemental_iter.MoveNext())
            {
                var match_table = elemental_iter.Current;
                var elemental_info = Core.Utils.Singleton<Table.Manager>.Inst.Data.pArmsTranscendence.Items[System.Convert.ToInt32(match_table.Key)];

                var count_iter = match_table.Value.GetEnumerator();
                while (count_iter.MoveNext())
                {
                    var current_count = count_iter.Current;
                    // A grade-g group adds table entries 0 to g-1, each multiplied by the number
                    // of items. For example, 3 items of grade 2 add 3 × Parameter[0] to Type[0]
                    // and 3 × Parameter[1] to Type[1]. Type and Parameter need at least as many
                    // entries as the highest grade.
                    for (int i = 0; i < current_count.Key; ++i)
                    {
                        App.Enum.STATS type = (App.Enum.STATS)elemental_info.Type[i];
                        _stats[type] += elemental_info.Parameter[i] * (int)current_count.Value;
                    }
                    
                }


            }
            elemental_iter.Dispose();

            return _stats;
        }

        /// <summary>
        /// Ï¥àÍ∏∞Ìôî.
        /// </summary>
        public void Init()
        {
            var iter = GetEnumerator();

            while (iter.MoveNext())
            {
                var current = iter.Current;

                current.Value.SetMap(this);
                current.Value.Init();
            }
        }
    }	//class	
    
    public class WeaponItem
    {
        public int _i;
        public int _c;
        public int _l;
        public int _e;
        public int _g = 0;           //Îì±Í∏â
        protected int statLevel;
        protected int iType;
        protected WeaponInven pMap = null;
        protected System.Collections.Generic.Dictionary<App.Enum.WEAPON_APPLY, StatsList> statsMap = new System.Collections.Generic.Dictionary<App.Enum.WEAPON_APPLY, StatsList>();

		public WeaponItem(int idx, int level, int count)
		{
			_i = idx;
			_l = level;
			_c = count;

			// Reads the table singleton, so the tables must already be loaded.
			Init();
		}
		public WeaponItem()
		{
		}

        public int Idx { get { return _i; } }
        public int Count { get { return _c; } }
        public void AddCount(int value)
        {
            // The count never goes below zero. For example, _c of 2 with value -3 throws and
            // leaves _c unchanged.
            if (_c + value < 0)
                throw new System.Exception( "__not_enough_item_count" );
            else
                _c += value;
        }

        public void SetCount(int value)
        {
            _c = value;
        }

        /// <summary>
        /// Î†àÎ≤®.
        /// </summary>
        public int Level { get { return _l; } }
        /// <summary>
        /// Needs the item to be bound to an inventory first, because pMap is used without a null
        /// check. Stats are rebuilt at the new level before the inventory is marked modified and
        /// the user data is notified.
        /// </summary>
        public void SetLevel(int value)
        {
            _l = value;
            Init();
            pMap.Update();
            Global.Data.User.WeaponLevelUp(this);
        }

        /// <summary>
        /// Îì±Í∏â.
        /// </summary>
        public int Grade { get { return _g; } }
        /// <summary>
        /// Same order and the same precondition on pMap as SetLevel.
        /// </summary>
        public void SetGrade(int value)
        {
            _g = value;
            Init();
            pMap.Update();
            Global.Data.User.WeaponLevelUp(this);
        }        
        
        /// <summary>
        /// Ïä§ÌÖç Î†àÎ≤®.
        /// </summary>
        public int StatLevel { get { return statLevel; } }

        /// <summary>
        /// Ïû•Ï∞©ÌñàÎäîÏßÄ.
        /// </summary>
        public bool Equipped { get { return _e == 1; } }
        public void SetEquip(bool flag)
        {
            _e = (flag == true) ? 1 : 0;

            // The equip flag can be set on an unbound item. Only a bound one marks its inventory.
            if(pMap != null)
                pMap.Update();
        }

        /// <summary>
        /// ÌÉÄÏûÖ.
        /// </summary>
        public int Type { get { return iType; } }

        /// <summary>
        /// Ï†ÅÏö© ÏÉÅÌÉú Ï¥àÍ∏∞Ìôî.
        /// </summary>
        public void Init()
        {
            var data = Core.Utils.Singleton<Table.Manager>.Inst.Data;
            var gen_data = Core.Utils.Singleton<Table.Manager>.Inst.GenData;

            // For an unknown index, statsMap is left as it was and the type becomes 0.
            if (data.pArms.Items.ContainsKey(this.Idx) == false)
            {
                DebugX.LogWarning(string.Format("WeaponItem. idx:{0}, ex:__not_existed_arms", this.Idx));
                iType = 0;
                return;
            }
            else if (gen_data.ArmsPassive.ContainsKey(this.Idx) == false)
            {
                throw new System.Exception( string.Format("WeaponItem. idx:{0}, ex:__not_existed_passive", this.Idx) );
            }

            var passive_list = gen_data.ArmsPassive[this.Idx];

            statsMap.Clear();
            for (int i = 0; i < passive_list.Count; ++i)
            {
                var passive_item = passive_list[i];

                // Passives whose OpenLevel is above the current level are left out. statLevel is
                // updated only when at least one passive is open.
                if(this._l < passive_item.OpenLevel)
                    continue;


                statLevel = this.Level;

                // Stats are grouped by the table's EquipPossess value, read as a WEAPON_APPLY.
                App.Enum.WEAPON_APPLY type = (App.Enum.WEAPON_APPLY)passive_item.EquipPossess;

                if (statsMap.ContainsKey(type) == false)
                    statsMap[type] = new StatsList();

                App.Stats stats = Global.Pool.Stats.GetObject();

                stats.Init(passive_item);

                statsMap[type].Add(stats);
            }

            iType = data.pArms.Items[Idx].Type;
        }

        /// <summary>
        /// Ïä§ÌÖ≠ Î¶¨Ïä§Ìä∏ Î∞òÌôò.
        /// </summary>
        public StatsList GetStatList(App.Enum.WEAPON_APPLY type)
        {
            if (statsMap.ContainsKey(type) == false)
                return null;

            return statsMap[type];
        }

        /// <summary>
        /// Í∞úÏ≤¥Í∞Ä ÏÜçÌïú Ïù∏Î≤§Î†àÏù¥Ïä§ Îç∞Ïù¥ÌÑ∞Î•º ÏÑ§Ï†ïÌïòÎäî Ìï®Ïàò(Ïù∏Î≤§Î†àÏù¥Ïä§ Í∞ØÏàòÎ•º Í∞±ÏãÝÌï†ÎïåÎßå ÏÇ¨Ïö©ÎêúÎã§.)
        /// </summary>
        /// <param name="container">Inventory.</param>
        public void SetMap(WeaponInven container)
        {
            // Only the first container is kept. Later calls with another inventory do nothing.
            if (pMap != null) return;

            pMap = container;
            pMap.Update();
        }
    }	//class
    
    /// <summary>
    /// Î≥¥ÏÉÅ.
    /// </summary>
    public class RewardItem : Core.Utils.PooledObject, IComparable<RewardItem>
    {
        public object Tag;

        /// <summary>
        /// ÌÉÄÏûÖ.
        /// </summary>
        public int type;

        /// <summary>
        /// Í∞ØÏàò.
        /// </summary>
        public int count;

        /// <summary>
        /// Í∞í.
        /// </summary>
        public int value;
        public string _result;
        /// <summary>
        /// ÏÉùÏÑ±Ïûê.
        /// <remarks>
        /// Í∑∏Îãπ Í∞úÎ≥ÑÏ†ÅÏù∏ ÏôÑÏÝÑÌïú ÌÅ¥Î¶∞ÏùÄ ÏïÑÎãàÍ≥Ý ÏõêÌï†Ìûà Î≥ÄÌôòÏù¥ Î∂àÍ∞ÄÎä•Ìïú 
        /// ÏÉùÏÑ±Ïûê Ï¥àÍ∏∞Ìôî Î™©ÏÝÅÏùò Ìï®Ïàò.
        /// </remarks>
        /// </summary>
        public RewardItem()
        {
            CleanUp();
        }

        /// <summary>
        /// ÎπÑÍµê.
        /// </summary>
        public int CompareTo(RewardItem obj)
        {
            // A null Tag on this item always sorts it first. Otherwise both Tags must be
            // ArmsBox.Item, and items are ordered by ascending OpenSequence.
            if (Tag == null) return -1;

            var sequence = (Table.Sheet.ArmsBox.Item)Tag;
            var sequence_target = (Table.Sheet.ArmsBox.Item)obj.Tag;
            
            if(sequence.OpenSequence == sequence_target.OpenSequence)
                return 0;
            else
                return (sequence.OpenSequence > sequence_target.OpenSequence) ? 1 : -1;
        }

        /// <summary>
        /// Ï†ïÎ¶¨.
        /// </summary>
        public override void CleanUp()
        {
            // Tag and _result are not reset here.
            type = 0;
            count = 0;
            value = 0;
        }
    }

    /// <summary>
    /// Î≥¥ÏÉÅ ÏïÑÏù¥ÌÖú Î¶¨Ïä§Ìä∏.
    /// </summary>
    public class RewardList : System.Collections.Generic.List<RewardItem>
    {
        /// <summary>
        /// ÏÜåÎ©∏Î°ú ÌíÄ Î¶¨ÏÇ¨Ïù¥ÌÅ¥.
        /// </summary>
        ~RewardList()
        {
            // When the list is collected, the items still in it go back to the RewardItem pool.
            while (this.Count > 0)
            {
                Global.Pool.RewardItem.ReleaseObject(this[0]);
                this.RemoveAt(0);
            }
        }
    }	//class
    /// <summary>
    /// Î∞ïÏä§ ÏïÑÏù¥ÌÖú Ïù∏Î≤§ÌÜ†Î¶¨.
    /// </summary>
    public class BoxMap : StringMap<int>
    {
    }


    /// <summary>
    /// ÎèÑÏö∞ÎØ∏ Ïä§ÌÇ¨ Í≤åÏù¥ÏßÄ.
    /// </summary>
    public class HelperSkillGauge
    {
        /// <summary>
        /// ÌöüÏàò.
        /// </summary>
        public int count;

        /// <summary>
        /// ÎßàÏßÄÎßâ Íµ¨Îß§Ìïú ÏãúÍ∞Ñ.
        /// </summary>
        public double last;

        /// <summary>
        /// ÎëêÍªò.
        /// </summary>
        public double time;

        /// <summary>
        /// Î≥µÏÝú.
        /// </summary>
        /// <param name="data">ÎåÄÏÉÅ.</param>
        public void Set(HelperSkillGauge data)
        {
            // Copies into this instance, so references to the gauge stay valid.
            this.count = data.count;
            this.last = data.last;
            this.time = data.time;
        }
    }	//class

    /// <summary>
    /// ÏóÖÏÝÅ Îç∞Ïù¥ÌÑ∞.
    /// </summary>
    public class Achievement
    {
        /// <summary>
        /// Void.
        /// </summary>
        public int idx;

        /// <summary>
        /// Ìö®Í≥º Ï¥ùÌï©.
        /// </summary>
        public int value;

        /// <summary>
        /// Ïù¥ÎØ∏ ÌöçÎìùÌïú Î†àÎ≤®.
        /// </summary>
        public int level;
    }	//class

    public class AchievementMap : StringMap<Achievement>
    {
    }
    
    /// <summary>
    /// ÎçòÏÝÑ Îç∞Ïù¥ÌÑ∞.
    /// </summary>
    public class Dungeon
    {
        public int _i;
        public int _t;
        public int _l;
        public int _l2;
        public DateTime _o;
        public List<int> _j = new List<int>();
        public List<int> _c = new List<int>();
        public int _r;
        public StringMap<int> _rr = new StringMap<int>();
        public List<int> _cr = new List<int>();
        public int _s;

        public Dungeon()
        {
        }

        public Dungeon(int idx)
        {
            _i = idx;
            // A new dungeon starts at max level 1, and Reset sets the current level to 1 as well.
            _l = 1;
            Reset();
        }

        /// <summary>
        /// ÎçòÏÝÑ Ïù∏Îç±Ïä§.
        /// </summary>
        public int Index { get { return _i; } }

        /// <summary>
        /// ÎçòÏÝÑ ÏÉÅÌÉú.
        /// </summary>
        public int State { get { return _t; } }

        /// <summary>
        /// Ïù¥ÎØ∏ ÎèÑÎã¨Ìïú Î†àÎ≤®.
        /// </summary>
        public int MaxLevel { get { return _l; } }
        public void LevelUp()
        {
            // Advances only while playing at the highest level reached. Both then rise by one, for
            // example 4 and 4 become 5 and 5. With a current level of 2 and a max of 4, nothing
            // changes.
            if (_l == _l2)
            {
                _l2 = _l += 1;
            }
        }

        /// <summary>
        /// ÌòÑÏû¨ ÏÑÝÌÉùÌïú Î†àÎ≤®.
        /// </summary>
        public int NowLevel { get { return _l2; } }
        public void SetNowLevel(int value)
        {
            // No range check against MaxLevel.
            _l2 = value;
        }

        /// <summary>
        /// Ï≤òÏùå ÎêòÎäî Î¶¨ÏÖã ÏãúÍ∞Ñ(ÏÖßÎã§Ïö¥Ïùò ÏãúÏûëÏ¶âÏãú).
        /// </summary>
        public DateTime OpenDate { get { return _o; } }

        /// <summary>
        /// Ï∞∏Í∞Ä Ïù∏Î¨∏.
        /// </summary>
        public List<int> Joins { get { return _j; } }

        /// <summary>
        /// ÌÅ¥Î¶¨Ïñ¥Ìïú Î¶¨Ïä§Ìä∏.
        /// </summary>
        public List<int> Clears { get { return _c; } }

        /// <summary>
        /// ÌòÑÏû¨ ÏÑÝÌÉùÌïú Î£®Ìä∏.
        /// </summary>
        public int Route { get { return _r; } }

        /// <summary>
        /// Î£®Ìä∏Î≥Ñ Î≥¥ÏÉÅ Î¨¥Í∏∞.
        /// </summary>
        public StringMap<int> RouteReward { get { return _rr; } }

        /// <summary>
        /// Ïù¥ÎØ∏ ÌÅ¥Î¶¨Ïñ¥Ìïú Î£®Ìä∏.
        /// </summary>
        public List<int> ClearRoute { get { return _cr; } }

        /// <summary>
        /// Î≥¥ÏÉÅÏúºÎ°ú Îì§Ïñ¥ÏôîÎã§Î©¥  Î¨¥Í∏∞Î•º Î™Ö Î≤àÏß∏ÏóêÏÑú ÏñªÏóàÎäîÏßÄ ÏÝÄÏû•ÌïòÎäî Í≥µÍ∞Ñ.
        /// </summary>
        public void SetReward(int route, int arm)
        {
            _rr[route] = arm;
        }

        /// <summary>
        /// ÌòÑÏû¨ ÌîåÎùºÏù¥ Ï§ëÏù∏ Ïä§ÌÖåÏù¥ÏßÄ.
        /// </summary>
        public int LastStage { get { return _s; } }
        public void SetNext(int value)
        {
            var tableData = Core.Utils.Singleton<Table.Manager>.Inst.Data.pDungeonLevelData.Items[value];

            // A level whose route is already in the cleared list throws. _s and _r are set only
            // after this check, so a failure leaves them unchanged.
            if (_cr.IndexOf(tableData.Route) >= 0)
                throw new System.Exception(string.Format("Route is already Clear. ID:{0}, Route:{1}", value, tableData.Route));

            _s = value;
            _r = Core.Utils.Singleton<Table.Manager>.Inst.Data.pDungeonLevelData.Items[_s].Route;
        }

        /// <summary>
        /// Î¶¨ÏÖã.
        /// </summary>
        public void Reset()
        {
            // The highest level, _l, the join list, _j, and the route, _r, are kept across a
            // reset.
            _o = new DateTime();
            _l2 = 1;
            _s = 0;
            _t = 0;
            _c.Clear();
            _rr.Clear();
            _cr.Clear();
        }
    }

    public class DungeonMap : StringMap<Dungeon>
    {
    }

    public class DungeonTicket : TicketBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public DungeonTicket()
        {
            // Maximum count and recovery time come from content price entry 1.
            var dCountData = Core.Utils.Singleton<Table.Manager>.Inst.Data.pContentPrice.Items[1];

            iMax = dCountData.Max;
            iRecover = dCountData.Recover_Time;
        }
    }
    
    public class RPSEventTicket : TicketBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public RPSEventTicket()
        {
            // Same setup as DungeonTicket, but from content price entry 8.
            var dCountData = Core.Utils.Singleton<Table.Manager>.Inst.Data.pContentPrice.Items[8];

            iMax = dCountData.Max;
            iRecover = dCountData.Recover_Time;
        }

        public int RPSEventTicketMax()
        {
            return iMax;
        }

        public int TicketCount { get { return _c; } }
    }


    /// <summary>
    /// Ìã∞Ïºì.
    /// </summary>
    public class TicketBase
    {
        protected int iMax;
        protected float iRecover;

        public int _c;
        public long _g;
        public int _b;
        public System.DateTime _d;
        public long _d2;

        /// <summary>
        /// ÌöüÏàò.
        /// </summary>
        public int Count
        {
            // This getter changes state: it applies pending recovery to _c and moves _g. A
            // recovery time of 0 turns recovery off.
            get
            {
                if (iRecover == 0.0f)
                    return _c;

                int count = iMax;
                long now = Global.Utils.Secs();
                if (count <= _c)
                {
                    // While full, the timer is restarted to now, so recovery counts from the
                    // moment the count drops below max.
                    _g = now;
                    return _c;
                }
                // Whole recovery periods since _g. For example, with a period of 600, 1000 s
                // elapsed gives 1.
                int recover = UnityEngine.Mathf.FloorToInt((now - this.LastGen) / iRecover);
                if (_c + recover > count)
                {
                    _c = count;
                    _g = now;
                }
                else
                {
                    _c += recover;
                    // _g moves forward by whole periods only, so leftover time is kept. In the
                    // example, _g advances 600 and 400 s of progress remain.
                    _g += (long)recover * (long)iRecover;
                }
                return _c;
            }
        }

        /// <summary>
        /// Ìã∞Ïºì Ï∂îÍ∞Ä.
        /// </summary>
        public void AddTicket(int count)
        {
            // No cap. A count above max stays as it is, because Count does not lower it.
            _c += count;
        }

        /// <summary>
        /// Îã§Ïùå Ïû•Ï∞© ÏãúÍ∞Ñ.
        /// </summary>
		public long Remain
        {
			get
			{
				// Reading Count first applies pending recovery and updates _g before the wait is
				// measured.
				int count = this.Count;
				int max = iMax;
				if (max <= count)
				{
					return 0;
				}
				// Seconds until the next ticket, never negative. For example, a period of 600 with
				// 400 s since _g gives 200.
				long remain = (int)iRecover - (Global.Utils.Secs() - _g);
				if (remain < 0)
				{
					return 0;
				}
				return remain;
			}
		}

        /// <summary>
        /// ÎßàÏßÄÎßâ ÌöåÎ≥µ ÏãúÍ∞Ñ.
        /// </summary>
        public long LastGen { get { return _g; } }

        /// <summary>
        /// Íµ¨Ïûâ ÌÜµÌï©. date Ïù∏Ïàò ÏÝúÍ±∞, buy Î¶¨ÌÑ¥ÌÉÄÏûÖ Î¨∏ÏûêÏó¥
        /// </summary>
        public int BuyCount
        {
            get
            {
                if (0 < _b)
                {
                    // _d2 is read as seconds since 1970-01-01. The purchase count applies only on
                    // the same calendar day as GlobalTime, otherwise it is 0.
                    System.DateTime date = new System.DateTime(1970, 1, 1).AddSeconds((double)_d2);
                    System.DateTime now = Global.Utils.GlobalTime;
                    if (date.Year == now.Year &&
                    date.Month == now.Month &&
                    date.Date == now.Date)
                    {
                        return _b;
                    }
                }
                return 0;
            }
        }

        public void Set(TicketBase data)
        {
            // Copies only the saved state. iMax and iRecover stay as set by the constructor.
            _c = data._c; _g = data._g; _b = data._b; _d = data._d; _d2 = data._d2;
        }
    }

    /// <summary>
    /// Íµ¨ÎèÖÍ∂å Ï†ïÎ≥¥.
    /// </summary>
    public class SubscriptionInfo
    {
        public int _i;      //Î≥¥Ïß∏
        public int _b;      //Íµ¨ÎèÖÏùºÎ∂Ä
        public int _e;      //ÎßåÎãÝÏùº
        public float _ttl;

        /// <summary>
        /// ÏÉùÏÑ±Ïûê.
        /// </summary>
        public SubscriptionInfo() { }

        /// <summary>
        /// ÏÉùÏÑ±Ïûê.
        /// </summary>
        public SubscriptionInfo(int idx) { _i = idx; }

        /// <summary>
        /// idx.
        /// </summary>
        public int Index { get { return _i; } }
        /// <summary>
        /// Íµ¨ÎèÖÏùºÎ∂Ä
        /// </summary>
        public int Begin { get { return _b; } }
        /// <summary>
        /// ÎßåÎãÝÏùº
        /// </summary>
        public int End { get { return _e; } }
        /// <summary>
        /// ÎßåÎãÝÏùº
        /// </summary>
        public float TTL { get { return _ttl; } }

        /// <summary>
        /// Íµ¨ÎèÖÏùºÎ∂Ä
        /// </summary>
        public void SetBegin(int nBegin)
        {
            _b = nBegin;
        }

        /// <summary>
        /// ÎßåÎãÝÏùº
        /// </summary>
        public void SetEnd(int nEnd)
        {
            _e = nEnd;
        }

        /// <summary>
        /// ÎÇòÎ®∏ÏßÄ ÏùºÏàò
        /// </summary>
        public void SetTTL(float fTTL)
        {
            _ttl = fTTL;
        }

        public void SetBeginEnd()
        {
            // _e is read as seconds since 1970-01-01. _ttl becomes the seconds left until then,
            // floored at 0. For example, an end 3600 s after now gives 3600.
            DateTime end = new System.DateTime(1970, 1, 1).AddSeconds((double)_e);
            DateTime now = Global.Utils.GlobalTime;
            TimeSpan total = end - now;

            if ((float)total.TotalSeconds > 0.0f)
            { _ttl = (float)total.TotalSeconds; }
            else
            { _ttl = 0.0f; }
        }
    }

    /// <summary>
    /// ÌäúÌÜÝÎ¶¨Ïñº Ï¥àÍ∏∞Ìôî Îß§Ìä∏Î¶≠Ïä§
    /// </summary>
    public class SubscriptionMap : StringMap<SubscriptionInfo>
    {
    }
    
    public class Shop
    {
        public int _i;      //Î≥¥Ïß∏
        public int _l;      //Î†àÎ≤®
        public float _t;
        public double _c;   //Íµ¨ÎèÖÏùºÎ∂Ä
        public float time;

        /// <summary>
        /// ÏÉùÏÑ±Ïûê.
        /// </summary>
        public Shop() { }

        /// <summary>
        /// ÏÉùÏÑ±Ïûê.
        /// </summary>
        public Shop(int idx) { _i = idx; _l = 0; }

        /// <summary>
        /// idx.
        /// </summary>
        public int Index { get { return _i; } }

        /// <summary>
        /// level.
        /// </summary>
        public int Level { get { return _l; } }

        /// <summary>
        /// ttl.
        /// </summary>
        public float TTL { get { return _t; } }

        /// <summary>
        /// Íµ¨ÎèÖÏùºÎ∂Ä
        /// </summary>
        public double CoolTime { get { return _c; } }

        /// <summary>
        /// Íµ¨ÎèÖÏùºÎ∂Ä
        /// </summary>
        public void SetLevel(int level)
        {
            _l = level;
        }
        
        /// <summary>
        /// Íµ¨ÎèÖÏùºÎ∂Ä
        /// </summary>
        public void SetTTL(float ttl)
        {
            _t = ttl;
        }
        
        /// <summary>
        /// Íµ¨ÎèÖÏùºÎ∂Ä
        /// </summary>
        public void SetCoolTime(double cooltime)
        {
            _c = cooltime;
        }
    }

    public class ShopReward : Shop
    {
        public Asset golds;
    }

    /// <summary>
    /// Shop Map
    /// </summary>
    public class ShopMap : StringMap<Shop>
    {
    }
    
    /// <summary>
    /// HotDeal Îç∞Ïù¥ÌÑ∞.
    /// </summary>
    public class HotDeal
    {
        public int _i;
        public int _w;
        public int _c;
        public int _b;
        public long _t;

        public HotDeal()
        {
        }
        public int Idx { get { return _i; } }
        public int Weapon { get { return _w; } }
        public int Count { get { return _c; } }
        public int Buy { get { return _b; } }
        public long TTL { get { return _t; } set { _t = value; } }
        public void Set(int idx, int weapon, int total, long ttl)
        {
            _i = idx;
            _w = weapon;
            _c = total;
            // A new deal starts with no purchases.
            _b = 0;
            // TTL holds an absolute expiry in the same seconds as Global.Utils.Secs, not a
            // remaining duration. The copy overload below keeps it as is.
            _t = Global.Utils.Secs() + ttl;
        }
        public void Set(HotDeal item)
        {
            _i = item.Idx;
            _w = item.Weapon;
            _c = item.Count;
            _b = item.Buy;
            _t = item.TTL;
        }

        public bool IncBuy()
        {
            // Refuses once purchases reach the total. With a total of 3, the fourth call returns
            // false.
            if (_b == _c) return false;
            ++_b;
            return true;
        }
    }
}
