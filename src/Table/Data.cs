/*
 * Loads every game data sheet once and exposes each for read-only lookup. The constructor takes
 * each sheet's entry from the given ItemMap by a string key and has the Manager singleton read it.
 * It passes the result to that sheet's class constructor and stores the object in a readonly
 * field. The p-prefixed properties hand out those same objects, so a Data object's set of sheets
 * is fixed from the moment it exists. The Table.Ganerate classes take a finished Data and regroup
 * several of its sheets (Active, Effects, Passive, Quest and Sound) into lookup structures.
 */
namespace Table
{
    /// <summary>
    /// Owns one object per sheet class listed below and never replaces any of them after
    /// construction; the fields are protected, so a derived class can read a sheet directly instead
    /// of going through its property.
    /// </summary>
    public class Data
    {
        /// <summary>
        /// Every field is readonly and can be assigned only in the constructor. Adding a sheet
        /// takes three matching edits: this field, its load line in the constructor and its
        /// property. A field with no load line stays null for the object's whole life.
        /// </summary>
        protected readonly Table.Sheet.AccountLv m_AccountLv;
        protected readonly Table.Sheet.Achievement m_Achievement;
        /// <summary>
        /// Loaded from the Active key and later grouped per character by Ganerate.Active, which
        /// reads each row's charIdx.
        /// </summary>
        protected readonly Table.Sheet.Active m_Active;
        protected readonly Table.Sheet.Arms m_Arms;
        protected readonly Table.Sheet.ArmsBox m_ArmsBox;
        protected readonly Table.Sheet.ArmsBoxDesc m_ArmsBoxDesc;
        protected readonly Table.Sheet.ArmsLvUp m_ArmsLvUp;
        protected readonly Table.Sheet.ArmsPassive m_ArmsPassive;
        protected readonly Table.Sheet.ArmsShop m_ArmsShop;
        protected readonly Table.Sheet.ArmsTranscendence m_ArmsTranscendence;
        protected readonly Table.Sheet.Attendance m_Attendance;
        protected readonly Table.Sheet.Billing m_Billing;
        protected readonly Table.Sheet.Buff m_Buff;
        protected readonly Table.Sheet.CandyReward m_CandyReward;
        /// <summary>
        /// The underscore spellings here and in other names are part of the type names, and the key
        /// strings in the constructor repeat them exactly.
        /// </summary>
        protected readonly Table.Sheet.Candy_Sum_Reward m_Candy_Sum_Reward;
        protected readonly Table.Sheet.Character m_Character;
        protected readonly Table.Sheet.CharIntroduceInfo m_CharIntroduceInfo;
        /// <summary>
        /// CONST and GUILDCONST are separate sheets with separate keys, each loaded once in the
        /// same way as every other sheet.
        /// </summary>
        protected readonly Table.Sheet.CONST m_CONST;
        protected readonly Table.Sheet.ContentPrice m_ContentPrice;
        protected readonly Table.Sheet.Costume m_Costume;
        protected readonly Table.Sheet.Costume_Ability m_Costume_Ability;
        protected readonly Table.Sheet.DailyMission m_DailyMission;
        protected readonly Table.Sheet.DailyMission_Group m_DailyMission_Group;
        protected readonly Table.Sheet.Dialogue m_Dialogue;
        protected readonly Table.Sheet.DungeonBasicData m_DungeonBasicData;
        protected readonly Table.Sheet.DungeonData m_DungeonData;
        protected readonly Table.Sheet.DungeonLevelData m_DungeonLevelData;
        protected readonly Table.Sheet.DungeonLevelInfo m_DungeonLevelInfo;
        protected readonly Table.Sheet.DungeonRewardInfo m_DungeonRewardInfo;
        /// <summary>
        /// Ganerate.Effect indexes the rows of this sheet by Skill and Name and leaves out rows
        /// whose Skill is 0.
        /// </summary>
        protected readonly Table.Sheet.Effects m_Effects;
        protected readonly Table.Sheet.Event m_Event;
        protected readonly Table.Sheet.EventController m_EventController;
        protected readonly Table.Sheet.FacebookShare m_FacebookShare;
        protected readonly Table.Sheet.FruitShop m_FruitShop;
        protected readonly Table.Sheet.GameEvent m_GameEvent;
        protected readonly Table.Sheet.Goldenbell m_Goldenbell;
        protected readonly Table.Sheet.GoldenPigEvent_Info m_GoldenPigEvent_Info;
        protected readonly Table.Sheet.GoldenPigEvent_Reward m_GoldenPigEvent_Reward;
        protected readonly Table.Sheet.GoogleAchv m_GoogleAchv;
        protected readonly Table.Sheet.GuildCandy m_GuildCandy;
        protected readonly Table.Sheet.GuildCandyReward m_GuildCandyReward;
        protected readonly Table.Sheet.GUILDCONST m_GUILDCONST;
        protected readonly Table.Sheet.GuildIcon m_GuildIcon;
        protected readonly Table.Sheet.GuildShop m_GuildShop;
        protected readonly Table.Sheet.Guild_Controller m_Guild_Controller;
        protected readonly Table.Sheet.Guild_Raid m_Guild_Raid;
        protected readonly Table.Sheet.Helper m_Helper;
        protected readonly Table.Sheet.HotDeal m_HotDeal;
        protected readonly Table.Sheet.IAP m_IAP;
        protected readonly Table.Sheet.Language m_Language;
        protected readonly Table.Sheet.LevelDesign m_LevelDesign;
        protected readonly Table.Sheet.MimicBoxAni m_MimicBoxAni;
        protected readonly Table.Sheet.MimicEvent m_MimicEvent;
        protected readonly Table.Sheet.Monster m_Monster;
        protected readonly Table.Sheet.NewbieDailyMission m_NewbieDailyMission;
        /// <summary>
        /// Grouped per character by Ganerate.Passive, in the same way that Active rows are grouped.
        /// </summary>
        protected readonly Table.Sheet.Passive m_Passive;
        protected readonly Table.Sheet.PvPReward m_PvPReward;
        /// <summary>
        /// Feeds Ganerate.Quest, which walks levels 1 to 3000 and switches to the next entry of
        /// this sheet when the level reaches that entry's JumpLvl.
        /// </summary>
        protected readonly Table.Sheet.Quest m_Quest;
        protected readonly Table.Sheet.QuestRef m_QuestRef;
        protected readonly Table.Sheet.RandDialogue m_RandDialogue;
        protected readonly Table.Sheet.Ranking_Group m_Ranking_Group;
        protected readonly Table.Sheet.Ranking_Reward m_Ranking_Reward;
        protected readonly Table.Sheet.Reborn m_Reborn;
        protected readonly Table.Sheet.Shop m_Shop;
        protected readonly Table.Sheet.SkillLvUp m_SkillLvUp;
        protected readonly Table.Sheet.SleepTipRotation m_SleepTipRotation;
        /// <summary>
        /// Read by Ganerate.Sound, which groups rows by their Group value and drops rows in group
        /// 0.
        /// </summary>
        protected readonly Table.Sheet.Sound m_Sound;
        /// <summary>
        /// Spwan is spelled that way in the type, the field, the key string and the property.
        /// Renaming one without the others either breaks the build or points the lookup at a
        /// different key.
        /// </summary>
        protected readonly Table.Sheet.Spwan m_Spwan;
        protected readonly Table.Sheet.StageBG m_StageBG;
        protected readonly Table.Sheet.StageData m_StageData;
        protected readonly Table.Sheet.StageHp m_StageHp;
        protected readonly Table.Sheet.StageRanking m_StageRanking;
        protected readonly Table.Sheet.StageReward m_StageReward;
        /// <summary>
        /// StageReward2 is its own sheet with its own key and is loaded independently of
        /// StageReward.
        /// </summary>
        protected readonly Table.Sheet.StageReward2 m_StageReward2;
        protected readonly Table.Sheet.Standby m_Standby;
        protected readonly Table.Sheet.StillImage m_StillImage;
        protected readonly Table.Sheet.SuddenEvent m_SuddenEvent;
        protected readonly Table.Sheet.Tutorial_New m_Tutorial_New;
        protected readonly Table.Sheet.Tutorial_Scene m_Tutorial_Scene;
        /// <summary>
        /// The field list, the constructor lines and the properties all run in the same order, so a
        /// sheet missing from one of the three lists stands out when they are compared side by
        /// side.
        /// </summary>
        protected readonly Table.Sheet.UIText m_UIText;

        /// <summary>
        /// Reads and parses every sheet synchronously, one after another, in the order of the lines
        /// below. Nothing is loaded lazily, so the full cost is paid here. If any lookup, read or
        /// parse throws, the exception leaves the constructor and the caller gets no Data object at
        /// all, rather than one with only some sheets set.
        /// </summary>
        public Data(Manager.ItemMap items)
        {
            // Each line follows one pattern: look up the entry in items under a key string equal
            // to the sheet's class name, hand it to readFromFile on the Manager singleton, and
            // pass the result to that sheet's constructor. The Manager singleton therefore has to
            // be reachable while this constructor runs.
            m_AccountLv = new Table.Sheet.AccountLv(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["AccountLv"]));
            // No line passes one sheet to another, so these lines do not depend on each other's
            // results and their order only decides the order of reading.
            m_Achievement = new Table.Sheet.Achievement(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["Achievement"]));
            m_Active = new Table.Sheet.Active(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["Active"]));
            m_Arms = new Table.Sheet.Arms(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["Arms"]));
            m_ArmsBox = new Table.Sheet.ArmsBox(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["ArmsBox"]));
            m_ArmsBoxDesc = new Table.Sheet.ArmsBoxDesc(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["ArmsBoxDesc"]));
            m_ArmsLvUp = new Table.Sheet.ArmsLvUp(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["ArmsLvUp"]));
            m_ArmsPassive = new Table.Sheet.ArmsPassive(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["ArmsPassive"]));
            m_ArmsShop = new Table.Sheet.ArmsShop(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["ArmsShop"]));
            m_ArmsTranscendence = new Table.Sheet.ArmsTranscendence(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["ArmsTranscendence"]));
            m_Attendance = new Table.Sheet.Attendance(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["Attendance"]));
            m_Billing = new Table.Sheet.Billing(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["Billing"]));
            m_Buff = new Table.Sheet.Buff(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["Buff"]));
            m_CandyReward = new Table.Sheet.CandyReward(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["CandyReward"]));
            m_Candy_Sum_Reward = new Table.Sheet.Candy_Sum_Reward(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["Candy_Sum_Reward"]));
            m_Character = new Table.Sheet.Character(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["Character"]));
            m_CharIntroduceInfo = new Table.Sheet.CharIntroduceInfo(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["CharIntroduceInfo"]));
            // The CONST sheet is read under the key CONST exactly like the data sheets, and
            // nothing here treats it differently.
            m_CONST = new Table.Sheet.CONST(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["CONST"]));
            m_ContentPrice = new Table.Sheet.ContentPrice(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["ContentPrice"]));
            m_Costume = new Table.Sheet.Costume(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["Costume"]));
            m_Costume_Ability = new Table.Sheet.Costume_Ability(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["Costume_Ability"]));
            m_DailyMission = new Table.Sheet.DailyMission(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["DailyMission"]));
            m_DailyMission_Group = new Table.Sheet.DailyMission_Group(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["DailyMission_Group"]));
            m_Dialogue = new Table.Sheet.Dialogue(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["Dialogue"]));
            m_DungeonBasicData = new Table.Sheet.DungeonBasicData(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["DungeonBasicData"]));
            m_DungeonData = new Table.Sheet.DungeonData(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["DungeonData"]));
            m_DungeonLevelData = new Table.Sheet.DungeonLevelData(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["DungeonLevelData"]));
            m_DungeonLevelInfo = new Table.Sheet.DungeonLevelInfo(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["DungeonLevelInfo"]));
            m_DungeonRewardInfo = new Table.Sheet.DungeonRewardInfo(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["DungeonRewardInfo"]));
            // Effects is both the class name and the key, while the Ganerate class that reads this
            // sheet is named Effect.
            m_Effects = new Table.Sheet.Effects(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["Effects"]));
            m_Event = new Table.Sheet.Event(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["Event"]));
            m_EventController = new Table.Sheet.EventController(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["EventController"]));
            m_FacebookShare = new Table.Sheet.FacebookShare(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["FacebookShare"]));
            m_FruitShop = new Table.Sheet.FruitShop(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["FruitShop"]));
            m_GameEvent = new Table.Sheet.GameEvent(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["GameEvent"]));
            // Goldenbell and GoldenPigEvent_Info use different capitalisation, and each key string
            // copies its class name exactly, case included.
            m_Goldenbell = new Table.Sheet.Goldenbell(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["Goldenbell"]));
            m_GoldenPigEvent_Info = new Table.Sheet.GoldenPigEvent_Info(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["GoldenPigEvent_Info"]));
            m_GoldenPigEvent_Reward = new Table.Sheet.GoldenPigEvent_Reward(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["GoldenPigEvent_Reward"]));
            m_GoogleAchv = new Table.Sheet.GoogleAchv(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["GoogleAchv"]));
            m_GuildCandy = new Table.Sheet.GuildCandy(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["GuildCandy"]));
            m_GuildCandyReward = new Table.Sheet.GuildCandyReward(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["GuildCandyReward"]));
            m_GUILDCONST = new Table.Sheet.GUILDCONST(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["GUILDCONST"]));
            m_GuildIcon = new Table.Sheet.GuildIcon(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["GuildIcon"]));
            m_GuildShop = new Table.Sheet.GuildShop(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["GuildShop"]));
            m_Guild_Controller = new Table.Sheet.Guild_Controller(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["Guild_Controller"]));
            m_Guild_Raid = new Table.Sheet.Guild_Raid(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["Guild_Raid"]));
            m_Helper = new Table.Sheet.Helper(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["Helper"]));
            m_HotDeal = new Table.Sheet.HotDeal(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["HotDeal"]));
            m_IAP = new Table.Sheet.IAP(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["IAP"]));
            m_Language = new Table.Sheet.Language(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["Language"]));
            m_LevelDesign = new Table.Sheet.LevelDesign(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["LevelDesign"]));
            m_MimicBoxAni = new Table.Sheet.MimicBoxAni(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["MimicBoxAni"]));
            m_MimicEvent = new Table.Sheet.MimicEvent(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["MimicEvent"]));
            m_Monster = new Table.Sheet.Monster(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["Monster"]));
            m_NewbieDailyMission = new Table.Sheet.NewbieDailyMission(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["NewbieDailyMission"]));
            m_Passive = new Table.Sheet.Passive(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["Passive"]));
            m_PvPReward = new Table.Sheet.PvPReward(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["PvPReward"]));
            // Ganerate.Quest depends on this sheet having an entry under key 1, because its first
            // level always takes l[1] as the starting parameters.
            m_Quest = new Table.Sheet.Quest(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["Quest"]));
            m_QuestRef = new Table.Sheet.QuestRef(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["QuestRef"]));
            m_RandDialogue = new Table.Sheet.RandDialogue(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["RandDialogue"]));
            m_Ranking_Group = new Table.Sheet.Ranking_Group(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["Ranking_Group"]));
            m_Ranking_Reward = new Table.Sheet.Ranking_Reward(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["Ranking_Reward"]));
            m_Reborn = new Table.Sheet.Reborn(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["Reborn"]));
            m_Shop = new Table.Sheet.Shop(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["Shop"]));
            m_SkillLvUp = new Table.Sheet.SkillLvUp(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["SkillLvUp"]));
            m_SleepTipRotation = new Table.Sheet.SleepTipRotation(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["SleepTipRotation"]));
            // Any Ganerate index can only be built from a finished Data, so this sheet, like every
            // other, is fully loaded before grouping starts.
            m_Sound = new Table.Sheet.Sound(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["Sound"]));
            m_Spwan = new Table.Sheet.Spwan(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["Spwan"]));
            m_StageBG = new Table.Sheet.StageBG(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["StageBG"]));
            m_StageData = new Table.Sheet.StageData(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["StageData"]));
            m_StageHp = new Table.Sheet.StageHp(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["StageHp"]));
            m_StageRanking = new Table.Sheet.StageRanking(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["StageRanking"]));
            m_StageReward = new Table.Sheet.StageReward(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["StageReward"]));
            m_StageReward2 = new Table.Sheet.StageReward2(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["StageReward2"]));
            m_Standby = new Table.Sheet.Standby(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["Standby"]));
            m_StillImage = new Table.Sheet.StillImage(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["StillImage"]));
            m_SuddenEvent = new Table.Sheet.SuddenEvent(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["SuddenEvent"]));
            m_Tutorial_New = new Table.Sheet.Tutorial_New(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["Tutorial_New"]));
            m_Tutorial_Scene = new Table.Sheet.Tutorial_Scene(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["Tutorial_Scene"]));
            // UIText is the last sheet read; once this line returns, every field has been assigned
            // and the object is ready for the Ganerate classes.
            m_UIText = new Table.Sheet.UIText(Core.Utils.Singleton<Manager>.Instance.readFromFile(items["UIText"]));

        }

        /// <summary>
        /// Each property returns its field unchanged, with no copy and no reload. Every caller
        /// therefore sees the same sheet object for the life of this Data, and any state held
        /// inside a sheet is shared among them.
        /// </summary>
        public Table.Sheet.AccountLv pAccountLv { get { return m_AccountLv; } }
        public Table.Sheet.Achievement pAchievement { get { return m_Achievement; } }
        /// <summary>
        /// Ganerate.Active enumerates Items of this sheet and groups entries by each Value's
        /// charIdx.
        /// </summary>
        public Table.Sheet.Active pActive { get { return m_Active; } }
        public Table.Sheet.Arms pArms { get { return m_Arms; } }
        public Table.Sheet.ArmsBox pArmsBox { get { return m_ArmsBox; } }
        public Table.Sheet.ArmsBoxDesc pArmsBoxDesc { get { return m_ArmsBoxDesc; } }
        public Table.Sheet.ArmsLvUp pArmsLvUp { get { return m_ArmsLvUp; } }
        public Table.Sheet.ArmsPassive pArmsPassive { get { return m_ArmsPassive; } }
        public Table.Sheet.ArmsShop pArmsShop { get { return m_ArmsShop; } }
        public Table.Sheet.ArmsTranscendence pArmsTranscendence { get { return m_ArmsTranscendence; } }
        public Table.Sheet.Attendance pAttendance { get { return m_Attendance; } }
        public Table.Sheet.Billing pBilling { get { return m_Billing; } }
        public Table.Sheet.Buff pBuff { get { return m_Buff; } }
        public Table.Sheet.CandyReward pCandyReward { get { return m_CandyReward; } }
        public Table.Sheet.Candy_Sum_Reward pCandy_Sum_Reward { get { return m_Candy_Sum_Reward; } }
        public Table.Sheet.Character pCharacter { get { return m_Character; } }
        public Table.Sheet.CharIntroduceInfo pCharIntroduceInfo { get { return m_CharIntroduceInfo; } }
        /// <summary>
        /// pCONST and pGUILDCONST, like the rest, return the objects built in the constructor and
        /// cannot be reassigned through these getters.
        /// </summary>
        public Table.Sheet.CONST pCONST { get { return m_CONST; } }
        public Table.Sheet.ContentPrice pContentPrice { get { return m_ContentPrice; } }
        public Table.Sheet.Costume pCostume { get { return m_Costume; } }
        public Table.Sheet.Costume_Ability pCostume_Ability { get { return m_Costume_Ability; } }
        public Table.Sheet.DailyMission pDailyMission { get { return m_DailyMission; } }
        public Table.Sheet.DailyMission_Group pDailyMission_Group { get { return m_DailyMission_Group; } }
        public Table.Sheet.Dialogue pDialogue { get { return m_Dialogue; } }
        public Table.Sheet.DungeonBasicData pDungeonBasicData { get { return m_DungeonBasicData; } }
        public Table.Sheet.DungeonData pDungeonData { get { return m_DungeonData; } }
        public Table.Sheet.DungeonLevelData pDungeonLevelData { get { return m_DungeonLevelData; } }
        public Table.Sheet.DungeonLevelInfo pDungeonLevelInfo { get { return m_DungeonLevelInfo; } }
        public Table.Sheet.DungeonRewardInfo pDungeonRewardInfo { get { return m_DungeonRewardInfo; } }
        /// <summary>
        /// Ganerate.Effect enumerates Items here and builds keys of the form Skill.Name; for
        /// example, Skill 3 and Name Hit give the key 3.Hit.
        /// </summary>
        public Table.Sheet.Effects pEffects { get { return m_Effects; } }
        public Table.Sheet.Event pEvent { get { return m_Event; } }
        public Table.Sheet.EventController pEventController { get { return m_EventController; } }
        public Table.Sheet.FacebookShare pFacebookShare { get { return m_FacebookShare; } }
        public Table.Sheet.FruitShop pFruitShop { get { return m_FruitShop; } }
        public Table.Sheet.GameEvent pGameEvent { get { return m_GameEvent; } }
        public Table.Sheet.Goldenbell pGoldenbell { get { return m_Goldenbell; } }
        public Table.Sheet.GoldenPigEvent_Info pGoldenPigEvent_Info { get { return m_GoldenPigEvent_Info; } }
        public Table.Sheet.GoldenPigEvent_Reward pGoldenPigEvent_Reward { get { return m_GoldenPigEvent_Reward; } }
        public Table.Sheet.GoogleAchv pGoogleAchv { get { return m_GoogleAchv; } }
        public Table.Sheet.GuildCandy pGuildCandy { get { return m_GuildCandy; } }
        public Table.Sheet.GuildCandyReward pGuildCandyReward { get { return m_GuildCandyReward; } }
        public Table.Sheet.GUILDCONST pGUILDCONST { get { return m_GUILDCONST; } }
        public Table.Sheet.GuildIcon pGuildIcon { get { return m_GuildIcon; } }
        public Table.Sheet.GuildShop pGuildShop { get { return m_GuildShop; } }
        public Table.Sheet.Guild_Controller pGuild_Controller { get { return m_Guild_Controller; } }
        public Table.Sheet.Guild_Raid pGuild_Raid { get { return m_Guild_Raid; } }
        public Table.Sheet.Helper pHelper { get { return m_Helper; } }
        public Table.Sheet.HotDeal pHotDeal { get { return m_HotDeal; } }
        public Table.Sheet.IAP pIAP { get { return m_IAP; } }
        public Table.Sheet.Language pLanguage { get { return m_Language; } }
        public Table.Sheet.LevelDesign pLevelDesign { get { return m_LevelDesign; } }
        public Table.Sheet.MimicBoxAni pMimicBoxAni { get { return m_MimicBoxAni; } }
        public Table.Sheet.MimicEvent pMimicEvent { get { return m_MimicEvent; } }
        public Table.Sheet.Monster pMonster { get { return m_Monster; } }
        public Table.Sheet.NewbieDailyMission pNewbieDailyMission { get { return m_NewbieDailyMission; } }
        /// <summary>
        /// Ganerate.Passive reads Items here; rows with the same charIdx end up in one list in
        /// enumeration order.
        /// </summary>
        public Table.Sheet.Passive pPassive { get { return m_Passive; } }
        public Table.Sheet.PvPReward pPvPReward { get { return m_PvPReward; } }
        /// <summary>
        /// Ganerate.Quest reads Items from this property once, at the start of its constructor, and
        /// then looks entries up by the integer keys 1, 2, 3 and so on as it moves from one entry
        /// to the next.
        /// </summary>
        public Table.Sheet.Quest pQuest { get { return m_Quest; } }
        public Table.Sheet.QuestRef pQuestRef { get { return m_QuestRef; } }
        public Table.Sheet.RandDialogue pRandDialogue { get { return m_RandDialogue; } }
        public Table.Sheet.Ranking_Group pRanking_Group { get { return m_Ranking_Group; } }
        public Table.Sheet.Ranking_Reward pRanking_Reward { get { return m_Ranking_Reward; } }
        public Table.Sheet.Reborn pReborn { get { return m_Reborn; } }
        public Table.Sheet.Shop pShop { get { return m_Shop; } }
        public Table.Sheet.SkillLvUp pSkillLvUp { get { return m_SkillLvUp; } }
        public Table.Sheet.SleepTipRotation pSleepTipRotation { get { return m_SleepTipRotation; } }
        /// <summary>
        /// Ganerate.Sound reads Items here. For example, two rows with Group 5 share one SoundList,
        /// while a row with Group 0 is skipped.
        /// </summary>
        public Table.Sheet.Sound pSound { get { return m_Sound; } }
        public Table.Sheet.Spwan pSpwan { get { return m_Spwan; } }
        public Table.Sheet.StageBG pStageBG { get { return m_StageBG; } }
        public Table.Sheet.StageData pStageData { get { return m_StageData; } }
        public Table.Sheet.StageHp pStageHp { get { return m_StageHp; } }
        public Table.Sheet.StageRanking pStageRanking { get { return m_StageRanking; } }
        public Table.Sheet.StageReward pStageReward { get { return m_StageReward; } }
        public Table.Sheet.StageReward2 pStageReward2 { get { return m_StageReward2; } }
        public Table.Sheet.Standby pStandby { get { return m_Standby; } }
        public Table.Sheet.StillImage pStillImage { get { return m_StillImage; } }
        public Table.Sheet.SuddenEvent pSuddenEvent { get { return m_SuddenEvent; } }
        public Table.Sheet.Tutorial_New pTutorial_New { get { return m_Tutorial_New; } }
        public Table.Sheet.Tutorial_Scene pTutorial_Scene { get { return m_Tutorial_Scene; } }
        /// <summary>
        /// Every sheet has exactly one getter and no setter, so the set of sheets a Data exposes
        /// cannot change after construction.
        /// </summary>
        public Table.Sheet.UIText pUIText { get { return m_UIText; } }
    }
}
