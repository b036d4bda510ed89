/*
 * Downloads, caches and loads the game's data tables, then exposes derived lookups and cost
 * helpers. Manager.Load fetches an encrypted, compressed version manifest, checks each listed
 * table against its cached file by size, and queues downloads for missing or mismatched files,
 * counting them in reqFiles. CheckState returns early until the state is TBL and no downloads
 * remain, so it has to be called again. It then builds Data and GenerateData, deletes cached files
 * the manifest no longer lists, and moves to END, while any exception sets FAIL. The getters read
 * Data or GenData, so they need a finished load.
 */
using System.Collections.Generic;
using Core.Utils;
using App.Enum;
using System.IO;
using static Global;

namespace Table
{
    /// <summary>
    /// Builds every derived lookup from one loaded Data inside its constructor and exposes each one
    /// through a getter. Nothing is rebuilt afterwards, so new table data needs a new GenerateData.
    /// </summary>
    public class GenerateData
    {
        protected readonly Ganerate.Active m_Active;
        protected readonly Ganerate.Passive m_Passive;
        protected readonly Ganerate.Quest m_Quest;
        protected readonly Ganerate.Effect m_Effect;
        protected readonly Ganerate.Sound m_Sound;
        protected readonly Ganerate.ArmsPassive m_ArmsPassive;
        protected readonly Ganerate.ArmBox m_ArmBox;
        protected readonly Ganerate.Arms m_Arms;
        protected readonly Ganerate.StageReward m_StageReward;
        protected Ganerate.InstOpenBox m_InstOpenBox;
        protected readonly Ganerate.Dialogue m_Dialogue;
        protected readonly Ganerate.RandDialogue m_RandDialogue;
        protected readonly Ganerate.StillImage m_StillImage;
        protected readonly Ganerate.Achievement m_Achievement;
        protected readonly Ganerate.Buff m_Buff;
        protected readonly Ganerate.GameSpeed m_GameSpeed;
        protected readonly Ganerate.Dungeon m_Dungeon;
        protected readonly Ganerate.CharType m_CharType;
        protected readonly Ganerate.IapMap m_Iap;
        protected readonly Ganerate.Billing m_Billing;
        protected readonly Ganerate.PeriodIap m_PeriodIap;
        protected readonly Ganerate.BillingSeriesMap m_BillingSeries;
        protected readonly Table.Ganerate.AccountLvMap m_AccountLv;
        protected readonly Table.Ganerate.ArmsBoxDesc m_ArmsBoxDesc;
        protected readonly Table.Ganerate.StageRewardDesc m_StageRewardDesc;
        protected readonly Table.Ganerate.AdjustIapMap m_AdjustIap;
        protected readonly Table.Ganerate.AccountIconMap m_AccountIcon;
        protected readonly Table.Ganerate.FacebookShareMap m_FacebookShare;
        protected readonly Table.Ganerate.CostumeAblilityMap m_CostumeAblility;
        protected readonly Table.Ganerate.Standby m_Standby;
        protected readonly Table.Ganerate.GuildRaidMap m_GuildRaid;
        protected readonly Table.Ganerate.DungeonRewardMap m_DungeonRewardInfoList;
        protected readonly Table.Ganerate.DungeonLevelMap m_DungeonLevelMapList;
        protected readonly Table.Ganerate.CharIntroduce m_CharIntroduceInfo;
        protected readonly Table.Ganerate.TutorialInfoList m_TutorialInfoList;
        protected readonly Table.Ganerate.TutorialSceneList m_TutorialSceneList;
        protected readonly Table.Ganerate.AttendanceInfoList m_AttendanceList;
        protected readonly Table.Ganerate.SuddenEventList m_SuddenEventList;
        protected readonly Table.Ganerate.RankingGroupInfoList m_RankingGroupInfoList;
        protected readonly Table.Ganerate.RankingRewardInfoList m_RankingRewardInfoList;
        protected readonly Table.Ganerate.NewbieDailyMissionInfoList m_NewbieDailyMissonInfoList;
        public GenerateData(Data data)
        {
            m_Active = new Ganerate.Active(data);
            m_Passive = new Ganerate.Passive(data);
            m_Quest = new Ganerate.Quest(data);
            m_Effect = new Ganerate.Effect(data);
            m_Sound = new Ganerate.Sound(data);
            m_ArmsPassive = new Ganerate.ArmsPassive(data);
            // Must stay ahead of the ArmBox construction, which takes this instance as an
            // argument.
            m_InstOpenBox = new Ganerate.InstOpenBox();
            m_ArmBox = new Ganerate.ArmBox(data, m_InstOpenBox);
            m_Arms = new Ganerate.Arms(data);
            m_StageReward = new Ganerate.StageReward(data);
            m_Dialogue = new Ganerate.Dialogue(data);
            m_RandDialogue = new Ganerate.RandDialogue(data);
            m_StillImage = new Ganerate.StillImage(data);
            m_Achievement = new Ganerate.Achievement(data);
            m_Buff = new Ganerate.Buff(data);
            m_GameSpeed = new Ganerate.GameSpeed(data);
            m_Dungeon = new Ganerate.Dungeon(data);
            m_CharType = new Ganerate.CharType(data);
            m_Iap = new Ganerate.IapMap(data);
            m_PeriodIap = new Ganerate.PeriodIap(data);
            m_Billing = new Ganerate.Billing(data);
            m_BillingSeries = new Ganerate.BillingSeriesMap(data);
            m_AccountLv = new Table.Ganerate.AccountLvMap(data);
            m_ArmsBoxDesc = new Table.Ganerate.ArmsBoxDesc(data);
            m_StageRewardDesc = new Table.Ganerate.StageRewardDesc(data);
            m_AdjustIap = new Table.Ganerate.AdjustIapMap(data);
            m_AccountIcon = new Table.Ganerate.AccountIconMap(data);
            m_FacebookShare = new Table.Ganerate.FacebookShareMap(data);
            m_CostumeAblility = new Table.Ganerate.CostumeAblilityMap(data);
            m_Standby = new Table.Ganerate.Standby(data);
            m_GuildRaid = new Table.Ganerate.GuildRaidMap(data);
            m_DungeonRewardInfoList = new Table.Ganerate.DungeonRewardMap(data);
            m_DungeonLevelMapList = new Table.Ganerate.DungeonLevelMap(data);
            m_CharIntroduceInfo = new Table.Ganerate.CharIntroduce(data);
            m_TutorialInfoList = new Table.Ganerate.TutorialInfoList(data);
            m_TutorialSceneList = new Table.Ganerate.TutorialSceneList(data);
            m_AttendanceList = new Table.Ganerate.AttendanceInfoList(data);
            m_SuddenEventList = new Table.Ganerate.SuddenEventList(data);
            m_RankingGroupInfoList = new Table.Ganerate.RankingGroupInfoList(data);
            m_RankingRewardInfoList = new Table.Ganerate.RankingRewardInfoList(data);
            m_NewbieDailyMissonInfoList = new Table.Ganerate.NewbieDailyMissionInfoList(data);
        }
        public Ganerate.Active Active { get { return m_Active; } }
        public Ganerate.Passive Passive { get { return m_Passive; } }
        public Ganerate.Quest Quest { get { return m_Quest; } }
        public Ganerate.Effect Effect { get { return m_Effect; } }
        public Ganerate.Sound Sound { get { return m_Sound; } }
        public Ganerate.ArmsPassive ArmsPassive { get { return m_ArmsPassive; } }
        public Ganerate.ArmBox ArmBox { get { return m_ArmBox; } }
        public Ganerate.Arms Arms { get { return m_Arms; } }
        public Ganerate.StageReward StageReward { get { return m_StageReward; } }
        public Ganerate.InstOpenBox InstOpenBox { get { return m_InstOpenBox; } }
        public Ganerate.Dialogue Dialogue { get { return m_Dialogue; } }
        public Ganerate.RandDialogue RandDialogue { get { return m_RandDialogue; } }
        public Ganerate.StillImage StillImage { get { return m_StillImage; } }
        public Ganerate.Achievement Achievement { get { return m_Achievement; } }
        public Ganerate.Buff Buff { get { return m_Buff; } }
        public Ganerate.GameSpeed GameSpeed { get { return m_GameSpeed; } }
        public Ganerate.Dungeon Dungeon { get { return m_Dungeon; } }
        public Ganerate.CharType CharType { get { return m_CharType; } }
        public Ganerate.IapMap Iaps { get { return m_Iap; } }
        public Ganerate.PeriodIap PeriodIap { get { return m_PeriodIap; } }
        public Ganerate.Billing Billing { get { return m_Billing; } }
        public Ganerate.BillingSeriesMap BillingSeries { get { return m_BillingSeries; } }
        public Table.Ganerate.AccountLvMap AccountLv { get { return m_AccountLv; } }
        public Table.Ganerate.ArmsBoxDesc ArmsBoxDesc { get { return m_ArmsBoxDesc; } }
        public Table.Ganerate.StageRewardDesc StageRewardDesc { get { return m_StageRewardDesc; } }
        public Table.Ganerate.AdjustIapMap AdjustIap { get { return m_AdjustIap; } }
        public Table.Ganerate.AccountIconMap AccountIcon { get { return m_AccountIcon; } }
        public Table.Ganerate.FacebookShareMap FacebookShare { get { return m_FacebookShare; } }
        public Table.Ganerate.CostumeAblilityMap CostumeAblility { get { return m_CostumeAblility; } }
        public Table.Ganerate.Standby Standby { get { return m_Standby; } }
        public Table.Ganerate.GuildRaidMap GuildRaid { get { return m_GuildRaid; } }
        public Table.Ganerate.DungeonRewardMap DungeonRewardInfo { get { return m_DungeonRewardInfoList; } }
        public Table.Ganerate.DungeonLevelMap DungeonLevelMapInfo { get { return m_DungeonLevelMapList; } }
        public Table.Ganerate.CharIntroduce CharIntroduceInfo { get { return m_CharIntroduceInfo; } }
        public Table.Ganerate.TutorialInfoList TutorialInfoList { get { return m_TutorialInfoList; } }
        public Table.Ganerate.TutorialSceneList TutorialSceneList { get { return m_TutorialSceneList; } }
        public Table.Ganerate.AttendanceInfoList AttendanceInfoList { get { return m_AttendanceList; } }
        public Table.Ganerate.SuddenEventList SuddenEventList { get { return m_SuddenEventList; } }
        public Table.Ganerate.RankingGroupInfoList RankingGroupInfoList { get { return m_RankingGroupInfoList; } }
        public Table.Ganerate.RankingRewardInfoList RankingRewardInfoList { get { return m_RankingRewardInfoList; } }
        public Table.Ganerate.NewbieDailyMissionInfoList NewbieDailyMissonInfoList { get { return m_NewbieDailyMissonInfoList; } }
    }

    /// <summary>
    /// Singleton that owns the table load state: INIT after Clear, VERSION while the manifest is
    /// requested, TBL once the downloads are queued, READY while Data and GenerateData are built,
    /// END on success, and FAIL after any caught exception.
    /// </summary>
    public class Manager : Core.Utils.Singleton<Manager>
	{
        /// <summary>
        /// One manifest entry. Name is also the cached file's base name, and Length is compared
        /// against the cached file's size in bytes to decide whether to download again.
        /// </summary>
        public class Item
        {
            public string	Name;
            public long 	Length;
        }

        public class ItemMap : System.Collections.Generic.Dictionary<string, Item>
		{
		}

        protected TABLE_LOAD state;
        /// <summary>
        /// Cache folder. Load appends the language subfolder to it, and Clear and the constructor
        /// set it back to the TBL root.
        /// </summary>
        protected string tblDir;
		protected Data tables;
        protected GenerateData genData;
        /// <summary>
        /// Manifest decoded by the last Load. It is passed to Data and decides which cached files
        /// survive DelDiffTableVersion.
        /// </summary>
        protected ItemMap working;
        /// <summary>
        /// Number of table downloads queued but not yet answered; CheckState builds nothing while
        /// this is above zero.
        /// </summary>
        protected int reqFiles;

		public Manager() : base()
		{
            // Creates persistentDataPath/TBL up front so the language subfolder and table files
            // can be created under it.
            tblDir = UnityEngine.Application.persistentDataPath + Path.DirectorySeparatorChar + "TBL";
            if (!Directory.Exists(tblDir))
            {
                Directory.CreateDirectory(tblDir);
            }
        }

        /// <summary>
        /// Data and GenData stay null until CheckState builds them, and Clear sets them back to
        /// null.
        /// </summary>
        public TABLE_LOAD State { get { return state; } }
        public Data Data { get { return tables; } }
        public GenerateData GenData { get { return genData; } }

        /// <summary>
        /// Returns the manager to INIT and drops the loaded tables. Resetting tblDir matters
        /// because Load appends the language folder to it, so calling Load again without Clear
        /// would nest a second language folder inside the first.
        /// </summary>
        public void Clear()
        {
            state = TABLE_LOAD.INIT;
            tables = null;
            genData = null;
            if (working != null) working.Clear();
            reqFiles = 0;
            tblDir = UnityEngine.Application.persistentDataPath + Path.DirectorySeparatorChar + "TBL";
        }

        public delegate void OnWWWRecv(object sender, string body);
        public class JobItem
        {
            public string url;
            public UnityEngine.WWWForm form;
            public OnWWWRecv onRecv;
            public string tag2;
        }

        /// <summary>
        /// Only queues the manifest request and returns. The state moves on inside the callbacks,
        /// and CheckState finishes the work.
        /// </summary>
        public void Load()
        {
            state = TABLE_LOAD.VERSION;
            // Gives URLs shaped like CDN/Branch/tbl/Language/version.TableVersion.tbl for the
            // manifest and CDN/Branch/tbl/Language/Name.tbl for each table.
            string prefix = string.Format("{0}/{1}/tbl/{2}", Info.CDN, Info.Branch, Info.Language);
            string url = string.Format("{0}/version.{1}.tbl", prefix, Info.TableVersion);
            // Each language gets its own cache subfolder, so switching language does not reuse or
            // delete another language's files.
            tblDir = tblDir + Path.DirectorySeparatorChar + Info.Language;
            if (!Directory.Exists(tblDir))
            {
                Directory.CreateDirectory(tblDir);
            }           

            Core.Utils.Singleton<App.Net.TransQueue>.Inst.AddJob(url, (sender, error, body) =>
            {
                try
                {
                    // An empty or null reply is thrown as an error, so the catch below logs it and
                    // sets FAIL.
                    if (body == null || body.Length < 1)
                    {
                        throw new System.Exception(string.Format("{0} AccessDenied.", url));
                    }
                    // The manifest arrives encrypted and zipped. parseFromText decrypts it, then
                    // unzips it, before JSON decoding turns it into entries keyed by string.
                    string t = parseFromText(body, 1024);
                    working = Core.Utils.NJson.Decode<ItemMap>(t);
                    foreach (var tblItem in working)
                    {
                        var tbl = tblItem.Value;
                        string filename = string.Format("{0}{1}{2}.tbl", tblDir, Path.DirectorySeparatorChar, tbl.Name);

                        // A cached file is reused only if it exists and its byte length equals the
                        // manifest Length. Any size difference forces a new download.
                        bool bLoad = File.Exists(filename);
                        if (bLoad)
                        {
                            FileInfo file = new FileInfo(filename);
                            bLoad = file.Length == tbl.Length;
                        }
                        
                        if (!bLoad)
                        {
                            // The count goes up before the job is queued, so CheckState cannot see
                            // zero while this download is still pending.
                            reqFiles++;
                            url = string.Format("{0}/{1}.tbl", prefix, tbl.Name);
                            // The target filename is passed as the job's tag. The callback reads
                            // it back from the sender to know where to save the reply.
                            Core.Utils.Singleton<App.Net.TransQueue>.Inst.AddJob(url, null, (sender2, error2, tbl2) =>
                            {
                                try
                                {
                                    // Decremented before the body is checked, so a failed download
                                    // still brings the counter down. The FAIL state it sets then
                                    // stops CheckState at its state check.
                                    reqFiles--;
                                    string n = (string)((App.Net.JobItem)sender2).Tag;
                                    if (string.IsNullOrEmpty(tbl2))
                                    {
                                        throw new System.Exception(string.Format("{0} AccessDenied.", n));
                                    }
                                    Core.Utils.AppLogger.Debug("{0} is saving...", n);
                                    // Saves the body as received, still encrypted and compressed.
                                    // readFromFile reverses both steps when reading it later.
                                    File.WriteAllText(n, tbl2);
                                }
                                catch (System.Exception e)
                                {
                                    Core.Utils.AppLogger.OnException(e, false);
                                    state = TABLE_LOAD.FAIL;
                                }
                            }, filename);
                        }
                    }
                    // TBL means every needed download has been queued, not finished; reqFiles
                    // tracks completion.
                    state = TABLE_LOAD.TBL;
                }
                catch (System.Exception e)
                {
                    Core.Utils.AppLogger.OnException(e, false);
                    state = TABLE_LOAD.FAIL;
                }
            });
        }

        /// <summary>
        /// Polling step. It does nothing unless the state is TBL and reqFiles is zero.
        /// </summary>
        public void CheckState()
        {
            if (State != TABLE_LOAD.TBL)
            {
                return;
            }

            if (reqFiles > 0)
            {
                return;
            }

            try
            {
                // Moving off TBL before building makes any later call return at the state check,
                // so the build runs only once per Load.
                state = TABLE_LOAD.READY;
                Core.Utils.AppLogger.Debug(string.Format("Table.Manager.Data. begin.. ts:{0}", UnityEngine.Time.realtimeSinceStartup));
                // Built from the manifest entries, which name the cached files to load.
                tables = new Data(working);
                Core.Utils.AppLogger.Debug(string.Format("Table.Manager.Data. end1.. ts:{0}", UnityEngine.Time.realtimeSinceStartup));
                // GenerateData reads from the Data just built, so it must come after it.
                genData = new GenerateData(tables);

                // Stale files are deleted only after the current tables have been built without an
                // exception.
                DelDiffTableVersion(working);

                Core.Utils.AppLogger.Debug(string.Format("Table.Manager.Data. end2.. ts:{0}", UnityEngine.Time.realtimeSinceStartup));

                TableConst.Inst.Load();

                // END is set only when every step above succeeded. An exception leaves FAIL, and
                // tables can then be set while genData is still null.
                state = TABLE_LOAD.END;
            }
            catch (System.Exception e)
            {
                Core.Utils.AppLogger.OnException(e, false);
                state = TABLE_LOAD.FAIL;
            }
        }

        /// <summary>
        /// Reads a cached table from the current language folder and undoes the saved format:
        /// decrypt first, then unzip.
        /// </summary>
        public string readFromFile(Item item)
        {
            string filename = string.Format("{0}{1}{2}.tbl", tblDir, Path.DirectorySeparatorChar, item.Name);
            string text = File.ReadAllText(filename);
            string decryptBody = Core.Utils.AES128Cipher.Instance.DecryptText(text, string.Empty);
            return Core.Utils.Zlib.UnZip(decryptBody);
        }

        /// <summary>
        /// Applies the same decrypt-then-unzip steps to text that is already in memory, such as the
        /// downloaded manifest.
        /// </summary>
        public string parseFromText(string body, long size = 1024)
        {
            string decryptBody = Core.Utils.AES128Cipher.Instance.DecryptText(body, string.Empty);
            return Core.Utils.Zlib.UnZip(decryptBody);
        }

        /// <summary>
        /// Deletes each file directly inside the language folder whose name, minus its last
        /// extension, is not a table name in the manifest. Subfolders are not visited.
        /// </summary>
        private void DelDiffTableVersion(ItemMap working)
        {
            DirectoryInfo rootFolder = new DirectoryInfo(tblDir);

            List<string> workTables = new List<string>();
            foreach (var tblItem in working)
            {
                var tbl = tblItem.Value;
                workTables.Add(tbl.Name);
            }

            var contents = rootFolder.GetFiles();
            for (int index = 0, length = contents.Length; index < length; ++index)
            {
                var item = contents[index];

                // Takes the last path segment, which is the file name with its extension.
                var path = item.FullName.Split(Path.DirectorySeparatorChar);
                var itemName = path[path.Length - 1];

                var file = itemName.Split('.');
                var fileName = string.Empty;
                // Rejoins every dot-separated part except the last. For example, "a.b.tbl" splits
                // into a, b and tbl; j runs over 0 and 1, building "a", then "a.", then "a.b".
                for (int j = 0, lt = file.Length - 1; j < lt; ++j)
                {
                    fileName += file[j];

                    if(lt - 1 != j)
                    {
                        fileName += ".";
                    }
                }

                // Equals here is an ordinal, case-sensitive match, so a file named with different
                // letter case is deleted.
                if(workTables.Find(x => x.Equals(fileName)) == null)
                {
                    item.Delete();
                }
            }
        }

        /// <summary>
        /// Level costs come from the derived Quest lookup indexed by level, so genData must be
        /// built and the level must be present.
        /// </summary>
        public Core.BigInt.BigInteger GetNeedCharLvlUpCost(int lvl)
        {
            return genData.Quest.Items[lvl].lvlUpCost;
        }

        public Core.BigInt.BigInteger GetNeedHelperLvlUpCost(int lvl)
        {
            return genData.Quest.Items[lvl].questCost;
        }

        /// <summary>
        /// Returns -1 as the marker for a grade missing from the reborn sheet instead of throwing.
        /// </summary>
        public Core.BigInt.BigInteger GetGradeCost(int grade)
        {
            if (!Data.pReborn.Items.ContainsKey(grade))
            {
                return -1;
            }
            return Data.pReborn.Items[grade].Cost;
        }

        public Table.Sheet.Character.Item GetCharacterInfo(int charIdx)
        {
            return Data.pCharacter.Items[charIdx];
        }

        public Table.Sheet.Active.Item GetSkillInfo(int skillIdx)
        {
            return Data.pActive.Items[skillIdx];
        }

        /// <summary>
        /// Returns -1 once level reaches the cap MaxLevel minus StartGrade. With MaxLevel 50 and
        /// StartGrade 1, levels 0 to 48 have a cost and level 49 returns -1.
        /// </summary>
        public Core.BigInt.BigInteger GetActiveUpCost(int idx, int level)
        {
            var skill = Data.pActive.Items[idx];

            if (level >= skill.MaxLevel - skill.StartGrade)
            {
                return -1;
            }

            // The price row is StartPrice plus level, clamped up to row 1. With StartPrice 0 and
            // level 0 the index 0 becomes 1.
            var tableIndex = skill.StartPrice + level;
            var priceTable = Data.pSkillLvUp.Items[tableIndex < 1 ? 1 : tableIndex];

            // Price_Group selects a 1-based cost column: group 2 reads Cost[1].
            return (Core.BigInt.BigInteger)priceTable.Cost[skill.Price_Group - 1];
        }

        /// <summary>
        /// Uses the same cap, price row and column scheme as GetActiveUpCost, but the row index is
        /// not clamped.
        /// </summary>
        public Core.BigInt.BigInteger GetPassiveUpCost(int idx, int level)
        {
            var passive = Data.pPassive.Items[idx];
            // A StartGrade of -1 counts as 0. MaxLevel 30 with StartGrade -1 gives a cap of 30, so
            // levels 0 to 29 have a cost.
            var startGrade = passive.StartGrade == -1 ? 0 : passive.StartGrade;
            if (passive.MaxLevel - startGrade <= level)
            {
                return -1;
            }

            var tableIndex = passive.StartPrice + level;
            var priceTable = Data.pSkillLvUp.Items[tableIndex];

            return (Core.BigInt.BigInteger)priceTable.Cost[passive.Price_Group - 1];
        }

        /// <summary>
        /// Uses the same cap and price lookup as GetActiveUpCost, but with neither the -1
        /// StartGrade handling nor the row clamp.
        /// </summary>
        public Core.BigInt.BigInteger GetStandbyUpCost(int idx, int level)
        {
            var standby = Data.pStandby.Items[idx];

            var maxLv = standby.MaxLevel - standby.StartGrade;
            if (level >= maxLv)
            {
                return -1;
            }

            var tableIndex = standby.StartPrice + level;
            var priceTable = Data.pSkillLvUp.Items[tableIndex];

            return (Core.BigInt.BigInteger)priceTable.Cost[standby.Price_Group - 1];
        }

        /// <summary>
        /// The cooldown, like the reward below, comes from the derived Quest lookup by level and
        /// needs genData to be built.
        /// </summary>
        public double GetQuestCoolTime(int lvl)
        {
            return genData.Quest.Items[lvl].coolTime;
        }

        public Core.BigInt.BigInteger GetQuestReward(int lvl)
        {
            return genData.Quest.Items[lvl].questReward;
        }        
    }
}
