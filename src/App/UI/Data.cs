/*
 * Builds and caches the data the UI reads about the player. This covers unit objects made from the
 * character and helper tables, owned weapons wrapped for display, stat-name and unit-suffix
 * lookups, characters ordered by spawn position, and shop, dungeon, chat, purchase and PvP
 * helpers. Most properties create their object on first access, and the matching Clear method
 * drops it so the next access rebuilds it from current tables and user data. A second group of
 * methods computes weapon, character-grade and skill scores from table constants and pushes their
 * sums as ranking data. Many of these methods keep working values in instance fields instead of
 * locals, so their calls must not overlap.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Core.Utils;
using Core.BigInt;
using UnityEngine.UI;

using Platform;

namespace App.UI
{
    public class Data
    {
        /// <summary>
        /// Maps table ID to a unit object. It stays null until the Unit property or InitUnit fills
        /// it.
        /// </summary>
        protected Dictionary<int, Unit> unitMap = null;

		/// <summary>
		/// Wrapper around owned weapons plus per-grade transcendence counts, created by InitWeapon.
		/// </summary>
		Data.UIWeapon weaponMap = null;
        protected HotDeal hotDeal = null;
        protected BuffShopMap _buffShopMap = null;
        protected Dungeon dungeon = null;
        protected Achievement achievement = null;
        
        /// <summary>
        /// Character indices from the user's PC collection, ordered by spawn X position with the
        /// largest first. SetSortedPC rebuilds it.
        /// </summary>
        protected List<int> sortedPC = null;
        /// <summary>
        /// Same ordering as sortedPC, but built from the character inventory by
        /// SetSortedCharacterInven.
        /// </summary>
        protected List<int> sortedCharInven = null;

        /// <summary>
        /// Display colors and a text key for each weapon grade. Keys run from 1 to 6 once
        /// InitGradeInfo has run.
        /// </summary>
        private Dictionary<int, GradeItem> gradeInfo = null;
        /// <summary>
        /// Maps a stat target, then a stat, to a UI text key. InitStatsName fills it on first
        /// access.
        /// </summary>
        private Dictionary<Enum.STAT_TARGET, Dictionary<Enum.STATS, string>> statsName = null;

        /// <summary>
        /// Suffix table used by GetStatsString. ClearStatsUnitInfo sets it back to null.
        /// </summary>
        public StatsUnitMap statsUnitInfo = null;

		#region UNIT
		public Dictionary<int, Unit> Unit
		{
			get 
			{ 
				// Builds the map only on first access. After UnitClear the next read rebuilds it
				// from the tables.
				if (null == unitMap)
				{
					InitUnit();
				}

                return unitMap;
			}
		}

        /// <summary>
        /// Empties and drops the unit map, so the Unit property runs InitUnit again on its next
        /// access.
        /// </summary>
        public void UnitClear()
        {
            if (null != unitMap)
            {
                unitMap.Clear();
                unitMap = null;
            }
        }

        /// <summary>
        /// Adds one PC for each player-character row and one Helper for each helper row, keyed by
        /// table ID. When the map already holds that ID, it calls Check on the existing object
        /// instead of replacing it. Calling it again keeps the same instances. Character rows go
        /// first, so a helper row whose ID matches a character ID calls Check on that PC and does
        /// not add a Helper.
        /// </summary>
        protected void InitUnit()
        {
			// Keeps an existing map so that repeat calls from SetUnitInfo reuse the objects
			// already created.
			if (null == unitMap)
			{
				unitMap = new Dictionary<int, Unit>();
			}

			foreach (var item in Singleton<Table.Manager>.Inst.Data.pCharacter.Items)
			{
                if (!unitMap.ContainsKey(item.Value.ID))
                {
                    unitMap[item.Value.ID] = new PC(item.Value);
                }
                else
                {
                    unitMap[item.Value.ID].Check();
                }
			}

			foreach (var item in Singleton<Table.Manager>.Inst.Data.pHelper.Items)
			{
                if (!unitMap.ContainsKey(item.Value.ID))
                {
                    unitMap[item.Value.ID] = new Helper(item.Value);
                }
                else
                {
                    unitMap[item.Value.ID].Check();
                }
            }            
        }
        #endregion
        #region WEAPON
        /// <summary>
        /// Creates the weapon wrapper on first access. Its TransCount constructor scans the whole
        /// weapon inventory at that moment.
        /// </summary>
        public Data.UIWeapon Weapon
        {
            get
            {
                if (null == weaponMap)
                {
                    InitWeapon();
                }

                return weaponMap;
            }
        }

        /// <summary>
        /// Empties the cached weapon items and the inner transcendence dictionaries, then drops the
        /// wrapper, so the next access recounts from the inventory.
        /// </summary>
        public void WeaponClear()
        {
            if (null != weaponMap)
            {
                weaponMap.clear();
                weaponMap = null;
            }
        }

        /// <summary>
        /// Public and idempotent: it creates the wrapper only when none exists, so it never resets
        /// existing counts.
        /// </summary>
        public void InitWeapon()
        {
            if (null == weaponMap)
            {
                weaponMap = new Data.UIWeapon();
            }
        }
        #endregion

        /// <summary>
        /// Lazily created and never cleared in this class, so one instance lasts for the life of
        /// this object.
        /// </summary>
        public HotDeal HotDeal
        {
            get
            {
                if(null == hotDeal)
                {
                    hotDeal = new HotDeal();
                }

                return hotDeal;                
            }
        }

        public BuffShopMap BuffShop
        {
            get
            {
                if(null == _buffShopMap)
                {
                    _buffShopMap = new BuffShopMap();
                }

                return _buffShopMap;                
            }
        }
        /// <summary>
        /// Drops the shop map, so the next BuffShop access rebuilds one BuffShop for each shop
        /// table row. Call it only after BuffShop has been read at least once.
        /// </summary>
        public void BuffShopClear()
        {
            _buffShopMap.Clear();
            _buffShopMap = null;
        }

        /// <summary>
        /// Refreshes unit-related state in a fixed order: units first, then both spawn-position
        /// orderings, then the weapon wrapper. Unlike the lazy properties, the two sorted lists are
        /// rebuilt on every call.
        /// </summary>
        public void SetUnitInfo()
        {
            InitUnit();
            SetSortedPC();
            SetSortedCharacterInven();
            InitWeapon();
        }

        public Dungeon Dungeon
        {
            get
            {
                if (null == dungeon)
                {
                    dungeon = new Dungeon();                    
                }

                return dungeon;
            }
        }

        public Achievement Achievement
        {
            get
            {
                if (null == achievement)
                {
                    achievement = new Achievement();                    
                }

                return achievement;
            }
        }


        public List<int> SortedPC
        {
            get
            {
                // Builds the ordering only when it has never been built. Later changes to the
                // user's PCs show up only after SetUnitInfo or SetSortedPC runs again.
                if(null == sortedPC) SetSortedPC();
                return sortedPC;
            }
        }

        #region SortedChar
        /// <summary>
        /// For each PC the user has, every spawn row in group 1 whose Pos matches the PC's Pos adds
        /// one entry of (PC index, spawn posX). A PC with no matching row is left out, and one
        /// matching several rows appears several times. The entries are then sorted by posX from
        /// high to low. For example, PCs at posX 1, 3 and 2 come out in the order 3, 2, 1.
        /// </summary>
        protected void SetSortedPC()
        {
            List<int> _sortedPC = new List<int>();

			List<SortItem> charSort = new List<SortItem>();
			foreach (var pair in Global.Data.User.PC)
			{
                foreach (var item in Singleton<Table.Manager>.Inst.Data.pSpwan.Items)
                {
                    if (item.Value.Group != 1 || item.Value.Pos != pair.Value.Desc.Pos) continue;
                    charSort.Add(new SortItem(pair.Value.Idx, item.Value.posX));
                }
            }
            // Multiplying the comparison by -1 reverses it, giving descending posX. List.Sort is
            // not stable, so entries with equal posX can come out in any order.
            charSort.Sort((x, y) =>
            {
                return -1 * x.pos.CompareTo(y.pos);
            });
            foreach (var item in charSort)
            {
                _sortedPC.Add(item.idx);
            }

            // Assigned only after the list is fully built, so readers never see a half-filled
            // ordering.
            sortedPC = _sortedPC;
        }
        #endregion

        public List<int> SortedCharInven
        {
            get
            {
                if (null == sortedCharInven) SetSortedCharacterInven();
                return sortedCharInven;
            }
        }

        #region sortedCharInven
        /// <summary>
        /// Follows the same spawn-position rule as SetSortedPC, but walks the character inventory
        /// and reads the PC through each entry's Tag. Index and position come from that Tag object.
        /// </summary>
        protected void SetSortedCharacterInven()
        {
            List<int> _sortedPC = new List<int>();

            List<SortItem> charSort = new List<SortItem>();
            foreach (var pair in Global.Data.User.CharacterInven)
            {
                var pc = pair.Value.Tag;
                foreach (var item in Singleton<Table.Manager>.Inst.Data.pSpwan.Items)
                {
                    if (item.Value.Group != 1 || item.Value.Pos != pc.Desc.Pos) continue;
                    charSort.Add(new SortItem(pc.Idx, item.Value.posX));
                }
            }
            charSort.Sort((x, y) =>
            {
                return -1 * x.pos.CompareTo(y.pos);
            });
            foreach (var item in charSort)
            {
                _sortedPC.Add(item.idx);
            }

            sortedCharInven = _sortedPC;
        }
        #endregion

        public Dictionary<int, GradeItem> GradeInfo
        {
            get
            {
                // Built once on first access. No method in this class clears it.
                if (null == gradeInfo)
                {
                    InitGradeInfo();
                }

                return gradeInfo;
            }
        }

        /// <summary>
        /// Each grade from 1 to 6 gets four Color32 values, for the inner circle, outer circle,
        /// icon and grade name in GradeItem's constructor order, plus a grade-name text key. A
        /// grade outside 1 to 6 is missing from the map, so indexing it throws.
        /// </summary>
        private void InitGradeInfo()
        {
            gradeInfo = new Dictionary<int, GradeItem>();

            gradeInfo.Add(1, new GradeItem(new Color32(225, 201, 140, 255), new Color32(161, 143, 52, 255), new Color32(172, 172, 97, 255), new Color32(218, 195, 168, 255), "UI_ArmGradeName_001"));
            gradeInfo.Add(2, new GradeItem(new Color32(72, 162, 0, 255), new Color32(38, 127, 0, 255), new Color32(121, 215, 31, 255), new Color32(84, 189, 255, 255), "UI_ArmGradeName_002"));
            gradeInfo.Add(3, new GradeItem(new Color32(0, 209, 215, 255), new Color32(42, 164, 255, 255), new Color32(33, 192, 238, 255), new Color32(7, 219, 182, 255), "UI_ArmGradeName_003"));
            gradeInfo.Add(4, new GradeItem(new Color32(255, 77, 195, 255), new Color32(183, 86, 255, 255), new Color32(214, 135, 255, 255), new Color32(180, 92, 254, 255), "UI_ArmGradeName_004"));
            gradeInfo.Add(5, new GradeItem(new Color32(180, 92, 254, 255), new Color32(255, 113, 0, 255), new Color32(255, 99, 58, 255), new Color32(253, 46, 87, 255), "UI_ArmGradeName_005"));
            gradeInfo.Add(6, new GradeItem(new Color32(173, 223, 255, 255), new Color32(255, 13, 144, 255), new Color32(255, 106, 192, 255), new Color32(255, 152, 3, 255), "UI_ArmGradeName_006"));
        }

        public Dictionary<Enum.STAT_TARGET, Dictionary<Enum.STATS, string>> StatsName
        {
            get
            {
                if (null == statsName)
                {
                    InitStatsName();
                }

                return statsName;
            }
        }

        /// <summary>
        /// Builds three inner maps, for UNIT, PRICE and GROUP, and fills them with text keys.
        /// Assignment through the indexer means that a later line for the same target and stat
        /// would replace an earlier one. A stat not listed for a target has no entry, so indexing
        /// it throws KeyNotFoundException.
        /// </summary>
        private void InitStatsName()
        {
            statsName = new Dictionary<Enum.STAT_TARGET, Dictionary<Enum.STATS, string>>();

            statsName[Enum.STAT_TARGET.UNIT] = new Dictionary<Enum.STATS, string>();
            statsName[Enum.STAT_TARGET.PRICE] = new Dictionary<Enum.STATS, string>();
            statsName[Enum.STAT_TARGET.GROUP] = new Dictionary<Enum.STATS, string>();

            statsName[Enum.STAT_TARGET.UNIT][Enum.STATS.HP] = "UI_StatName_001";
            statsName[Enum.STAT_TARGET.UNIT][Enum.STATS.ATK] = "UI_StatName_002";
            statsName[Enum.STAT_TARGET.UNIT][Enum.STATS.DEF] = "UI_StatName_003";
            statsName[Enum.STAT_TARGET.UNIT][Enum.STATS.CRIT] = "UI_StatName_004";
            statsName[Enum.STAT_TARGET.UNIT][Enum.STATS.CPOW] = "UI_StatName_005";
            statsName[Enum.STAT_TARGET.UNIT][Enum.STATS.HIT] = "UI_StatName_006";
            statsName[Enum.STAT_TARGET.UNIT][Enum.STATS.DOD] = "UI_StatName_007";
            statsName[Enum.STAT_TARGET.UNIT][Enum.STATS.ATTDELAY] = "UI_StatName_008";
            statsName[Enum.STAT_TARGET.UNIT][Enum.STATS.MOVSPD] = "UI_StatName_009";
            statsName[Enum.STAT_TARGET.UNIT][Enum.STATS.LEVEL_UP] = "UI_StatName_026";
            statsName[Enum.STAT_TARGET.UNIT][Enum.STATS.JUMP_GAUGE_RATE] = "UI_StatName_028";
            statsName[Enum.STAT_TARGET.UNIT][Enum.STATS.JUMP_GAUGE_UP] = "UI_StatName_029";
            statsName[Enum.STAT_TARGET.UNIT][Enum.STATS.JUMP_MOVE_MIN] = "UI_StatName_030";
            statsName[Enum.STAT_TARGET.UNIT][Enum.STATS.JUMP_MOVE_MAX] = "UI_StatName_031";

            statsName[Enum.STAT_TARGET.PRICE][Enum.STATS.QUEST_REWARD] = "UI_StatName_010";
            statsName[Enum.STAT_TARGET.PRICE][Enum.STATS.QUEST_PRICE] = "UI_StatName_011";
            statsName[Enum.STAT_TARGET.PRICE][Enum.STATS.HERO_PRICE] = "UI_StatName_012";
            statsName[Enum.STAT_TARGET.PRICE][Enum.STATS.QUEST_TIME] = "UI_StatName_013";
            statsName[Enum.STAT_TARGET.PRICE][Enum.STATS.REBIRTH_REWARD] = "UI_StatName_014";
            statsName[Enum.STAT_TARGET.PRICE][Enum.STATS.MOVSPD_NON] = "UI_StatName_015";

            statsName[Enum.STAT_TARGET.GROUP][Enum.STATS.MAX_CHAR_LV] = "UI_StatName_033";
            statsName[Enum.STAT_TARGET.GROUP][Enum.STATS.HP] = "UI_StatName_016";
            statsName[Enum.STAT_TARGET.GROUP][Enum.STATS.ATK] = "UI_StatName_017";
            statsName[Enum.STAT_TARGET.GROUP][Enum.STATS.DEF] = "UI_StatName_018";
            statsName[Enum.STAT_TARGET.GROUP][Enum.STATS.CRIT] = "UI_StatName_019";
            statsName[Enum.STAT_TARGET.GROUP][Enum.STATS.CPOW] = "UI_StatName_020";
            statsName[Enum.STAT_TARGET.GROUP][Enum.STATS.HIT] = "UI_StatName_021";
            statsName[Enum.STAT_TARGET.GROUP][Enum.STATS.DOD] = "UI_StatName_022";
            statsName[Enum.STAT_TARGET.GROUP][Enum.STATS.ATTDELAY] = "UI_StatName_023";
            statsName[Enum.STAT_TARGET.GROUP][Enum.STATS.MOVSPD] = "UI_StatName_024";
            statsName[Enum.STAT_TARGET.GROUP][Enum.STATS.LEVEL_UP] = "UI_StatName_027";
            statsName[Enum.STAT_TARGET.GROUP][Enum.STATS.LEVEL_DOWN] = "UI_StatName_032";
            statsName[Enum.STAT_TARGET.GROUP][Enum.STATS.MOV_SPD_OFFLINE_UP] = "UI_StatName_034";
            // More UNIT entries follow among the GROUP ones. Grouping does not matter, because
            // each line writes straight into the inner map for its own target.
            statsName[Enum.STAT_TARGET.UNIT][Enum.STATS.BASE_ATK] = "UI_StatName_035";
            statsName[Enum.STAT_TARGET.UNIT][Enum.STATS.BASE_DEF] = "UI_StatName_036";
            statsName[Enum.STAT_TARGET.UNIT][Enum.STATS.BASE_HP] = "UI_StatName_037";
            statsName[Enum.STAT_TARGET.UNIT][Enum.STATS.EVD_CRIT] = "UI_StatName_038";
            statsName[Enum.STAT_TARGET.UNIT][Enum.STATS.CPOW_DEF] = "UI_StatName_039";
            statsName[Enum.STAT_TARGET.UNIT][Enum.STATS.PVP_ATK] = "UI_StatName_040";
            statsName[Enum.STAT_TARGET.UNIT][Enum.STATS.PVP_DEF] = "UI_StatName_041";
            statsName[Enum.STAT_TARGET.UNIT][Enum.STATS.PVP_HP] = "UI_StatName_042";


            statsName[Enum.STAT_TARGET.GROUP][Enum.STATS.EVD_CRIT] = "UI_StatName_043";
            statsName[Enum.STAT_TARGET.GROUP][Enum.STATS.CPOW_DEF] = "UI_StatName_044";
            statsName[Enum.STAT_TARGET.GROUP][Enum.STATS.PVP_ATK] = "UI_StatName_045";
            statsName[Enum.STAT_TARGET.GROUP][Enum.STATS.PVP_DEF] = "UI_StatName_046";
            statsName[Enum.STAT_TARGET.GROUP][Enum.STATS.PVP_HP] = "UI_StatName_047";

            statsName[Enum.STAT_TARGET.GROUP][Enum.STATS.RAID_ATK] = "UI_StatName_053";
            statsName[Enum.STAT_TARGET.GROUP][Enum.STATS.RAID_DEF] = "UI_StatName_054";
            statsName[Enum.STAT_TARGET.GROUP][Enum.STATS.RAID_HP] = "UI_StatName_055";

            statsName[Enum.STAT_TARGET.PRICE][Enum.STATS.OFF_LIMIT] = "UI_StatName_051";
            statsName[Enum.STAT_TARGET.PRICE][Enum.STATS.SLEEP_KARMA] = "UI_StatName_052";

            statsName[Enum.STAT_TARGET.UNIT][Enum.STATS.RAID_ATK] = "UI_StatName_048";
            statsName[Enum.STAT_TARGET.UNIT][Enum.STATS.RAID_DEF] = "UI_StatName_049";
            statsName[Enum.STAT_TARGET.UNIT][Enum.STATS.RAID_HP] = "UI_StatName_050";
        }
        /// <summary>
        /// Chooses which suffix column StatsUnitMap.Get returns: the weapon column or the character
        /// column.
        /// </summary>
        public enum STATS_UNIT_TYPE
        {
            WEAPON,
            CHAR
        }

        /// <param name="isRateValue">퍼센트 여부</param>
        public string GetStatsString(Enum.STAT_TARGET target, Enum.STATS type, STATS_UNIT_TYPE unitType, Core.BigInt.BigInteger value, bool isRateValue = false)
        {
            // The suffix depends on target, stat and whether the caller shows a weapon or a
            // character value, and it is empty when no entry exists. When the caller passes
            // isRateValue, or the suffix is "%", the value is multiplied by 100 before ToDisplay.
            // For example, a value of 3 becomes 300 followed by "%". Any other suffix, such as the
            // text used for QUEST_TIME, is appended to the unscaled value.
            string unit = StatsUnitInfo.Get(target, type, unitType, value);

          
            // An explicit rate flag wins over the table, so the percent form is used even when the
            // looked-up suffix is empty.
            if(isRateValue)
            {
                BigInteger a = value * 100;
                return a.ToDisplay(true) + "%";
            }
            else if(unit == "%")
            {
                BigInteger a = value * 100;
                return a.ToDisplay(true) + unit;
            }
            else
                return value.ToDisplay(true) + unit;
        }



        /// <summary>
        /// Built on first access. ClearStatsUnitInfo forces a rebuild, which also fetches the UI
        /// text used as a suffix again.
        /// </summary>
        public StatsUnitMap StatsUnitInfo
        {
            get
            {
                if (null == statsUnitInfo)
                {
                    InitStatsUnitInfo();
                }

                return statsUnitInfo;
            }
        }

        /// <summary>
        /// Registers a character suffix and a weapon suffix for each target and stat pair, in that
        /// argument order. For example, UNIT HP has no character suffix but a "%" weapon suffix, so
        /// the same value shows plain for a character and scaled by 100 for a weapon. QUEST_TIME
        /// and MOVSPD_NON use the UIText value for "UI_Character_024" as both suffixes. Because Set
        /// keeps the first entry for a key, each pair is registered once.
        /// </summary>
        private void InitStatsUnitInfo()
        {
            statsUnitInfo = new StatsUnitMap();

            // Fetched once per build, so the suffix reflects the UI text available when the map
            // was created.
            string minUnit = Global.Manager.UI.Util.UIText("UI_Character_024");

            statsUnitInfo.Set(Enum.STAT_TARGET.UNIT, Enum.STATS.HP,         string.Empty, "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.UNIT, Enum.STATS.ATK,        string.Empty, "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.UNIT, Enum.STATS.DEF,        string.Empty , "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.UNIT, Enum.STATS.CRIT,       "%", "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.UNIT, Enum.STATS.CPOW,       "%", "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.UNIT, Enum.STATS.HIT,        "%", "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.UNIT, Enum.STATS.DOD,        "%", "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.UNIT, Enum.STATS.ATTDELAY,   string.Empty, "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.UNIT, Enum.STATS.MOVSPD,     string.Empty, "%");

            statsUnitInfo.Set(Enum.STAT_TARGET.UNIT, Enum.STATS.JUMP_GAUGE_RATE, "%", "%");

            statsUnitInfo.Set(Enum.STAT_TARGET.PRICE, Enum.STATS.QUEST_REWARD, "%", "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.PRICE, Enum.STATS.QUEST_PRICE,  "%", "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.PRICE, Enum.STATS.HERO_PRICE,   "%", "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.PRICE, Enum.STATS.QUEST_TIME,   minUnit, minUnit);
            statsUnitInfo.Set(Enum.STAT_TARGET.PRICE, Enum.STATS.REBIRTH_REWARD, "%", "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.PRICE, Enum.STATS.MOVSPD_NON,   minUnit, minUnit);

            statsUnitInfo.Set(Enum.STAT_TARGET.GROUP, Enum.STATS.HP, "%", "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.GROUP, Enum.STATS.ATK, "%", "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.GROUP, Enum.STATS.DEF, "%","%");
            statsUnitInfo.Set(Enum.STAT_TARGET.GROUP, Enum.STATS.CRIT, "%", "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.GROUP, Enum.STATS.CPOW, "%", "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.GROUP, Enum.STATS.HIT, "%", "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.GROUP, Enum.STATS.DOD, "%", "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.GROUP, Enum.STATS.ATTDELAY, "%", "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.GROUP, Enum.STATS.MOVSPD, "%", "%");



            statsUnitInfo.Set(Enum.STAT_TARGET.UNIT, Enum.STATS.BASE_ATK, string.Empty, string.Empty);
            statsUnitInfo.Set(Enum.STAT_TARGET.UNIT, Enum.STATS.BASE_DEF, string.Empty, string.Empty);
            statsUnitInfo.Set(Enum.STAT_TARGET.UNIT, Enum.STATS.BASE_HP, string.Empty, string.Empty);
            statsUnitInfo.Set(Enum.STAT_TARGET.UNIT, Enum.STATS.EVD_CRIT, "%", "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.UNIT, Enum.STATS.CPOW_DEF, "%", "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.UNIT, Enum.STATS.PVP_ATK, "%", "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.UNIT, Enum.STATS.PVP_DEF, "%", "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.UNIT, Enum.STATS.PVP_HP, "%", "%");



            statsUnitInfo.Set(Enum.STAT_TARGET.GROUP, Enum.STATS.EVD_CRIT, "%", "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.GROUP, Enum.STATS.CPOW_DEF, "%", "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.GROUP, Enum.STATS.PVP_ATK, "%", "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.GROUP, Enum.STATS.PVP_DEF, "%", "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.GROUP, Enum.STATS.PVP_HP, "%", "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.GROUP, Enum.STATS.MOV_SPD_OFFLINE_UP, "%", "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.GROUP, Enum.STATS.LEVEL_DOWN, string.Empty, string.Empty);
            statsUnitInfo.Set(Enum.STAT_TARGET.GROUP, Enum.STATS.LEVEL_UP, string.Empty, string.Empty);

            statsUnitInfo.Set(Enum.STAT_TARGET.UNIT, Enum.STATS.RAID_ATK, "%", "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.UNIT, Enum.STATS.RAID_DEF, "%", "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.UNIT, Enum.STATS.RAID_HP, "%", "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.UNIT, Enum.STATS.MAX_CHAR_LV, "%", "%");

            statsUnitInfo.Set(Enum.STAT_TARGET.GROUP, Enum.STATS.RAID_ATK, "%", "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.GROUP, Enum.STATS.RAID_DEF, "%", "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.GROUP, Enum.STATS.RAID_HP, "%", "%");

            statsUnitInfo.Set(Enum.STAT_TARGET.PRICE, Enum.STATS.OFF_LIMIT, "%", "%");
            statsUnitInfo.Set(Enum.STAT_TARGET.PRICE, Enum.STATS.SLEEP_KARMA, "%", "%");
        }

        /// <summary>
        /// Clears and drops the map, so the next StatsUnitInfo read runs InitStatsUnitInfo again.
        /// </summary>
        public void ClearStatsUnitInfo()
        {
            if (null != statsUnitInfo)
            {
                statsUnitInfo.Clear();
            }
            statsUnitInfo = null;
        }

        /// <summary>
        /// These fields hold the loop state of GetWeaponColletionStats. The weapon iterator and
        /// pair fields are also used by GetWeaponPointByCharIndex, so the two methods must not run
        /// inside each other.
        /// </summary>
        private Stats _GetWeaponColletionStats_item = null;
        private Dictionary<string, App.Net.WeaponItem>.Enumerator _GetWeaponColletionStats_itar = default;
        private KeyValuePair<string, App.Net.WeaponItem> _GetWeaponColletionStats_pair = default;
        private StatsList _GetWeaponColletionStats_pList = null;
        private List<Stats>.Enumerator _GetWeaponColletionStats_it = default;
        /// <summary>
        /// The same dictionary instance is returned by every call and cleared at the start of the
        /// next one. Callers that keep results must copy them first.
        /// </summary>
        private Dictionary<Enum.STAT_TARGET, App.Net.Stats> _GetWeaponColletionStats_haveStats = new Dictionary<Enum.STAT_TARGET, Net.Stats>();
        /// <summary>
        /// Sums the "have" stats of every owned weapon whose arms-table Type equals the UnitType of
        /// character table row idx. Results are grouped by stat target, then stat type. Each stat
        /// adds GetValue(weapon stat level, weapon grade). Weapons whose stat list is null are
        /// skipped, and an idx missing from the character table throws.
        /// </summary>
        public Dictionary<Enum.STAT_TARGET, App.Net.Stats> GetWeaponColletionStats(int idx)
        {
            _GetWeaponColletionStats_haveStats.Clear();

			_GetWeaponColletionStats_itar = Global.Data.User.WeaponInven.GetEnumerator();
			while (_GetWeaponColletionStats_itar.MoveNext())
			{
                _GetWeaponColletionStats_pair = _GetWeaponColletionStats_itar.Current;
                if (Singleton<Table.Manager>.Inst.Data.pArms.Items[_GetWeaponColletionStats_pair.Value.Idx].Type != Singleton<Table.Manager>.Inst.Data.pCharacter.Items[idx].UnitType) continue;
                _GetWeaponColletionStats_pList = _GetWeaponColletionStats_pair.Value.GetStatList(Enum.WEAPON_APPLY.HAVE);
                if (null == _GetWeaponColletionStats_pList) continue;

                _GetWeaponColletionStats_it = _GetWeaponColletionStats_pList.GetEnumerator();
                while (_GetWeaponColletionStats_it.MoveNext())
                {
                    _GetWeaponColletionStats_item = _GetWeaponColletionStats_it.Current;
                    // Creates the Stats container for a target the first time one of its stats
                    // appears, so later additions have an entry to add to.
                    if (!_GetWeaponColletionStats_haveStats.ContainsKey(_GetWeaponColletionStats_item.Target))
                    {
                        _GetWeaponColletionStats_haveStats.Add(_GetWeaponColletionStats_item.Target, new Net.Stats());
                    }

                    _GetWeaponColletionStats_haveStats[_GetWeaponColletionStats_item.Target][_GetWeaponColletionStats_item.Type]
                        += _GetWeaponColletionStats_item.GetValue(_GetWeaponColletionStats_pair.Value.StatLevel,
                        _GetWeaponColletionStats_pair.Value.Grade);
                }
                // The inner enumerator is disposed after each weapon, before the field is reused
                // for the next weapon's list.
                _GetWeaponColletionStats_it.Dispose();
            }
			_GetWeaponColletionStats_itar.Dispose();

            return _GetWeaponColletionStats_haveStats;
        }
        

        #region 전체 무기 점수
        /// <summary>
        /// Adds up GetWeaponPointByCharIndex for every character in the inventory, reached through
        /// the global UI data instance. bUseConstant is passed on, so each character's sum is
        /// scaled by the third weapon constant when it is true. An empty inventory returns 0.
        /// </summary>
        public float GetTotalWeaponPoint(bool bUseConstant)
        {
            _GetWeaponPoint_TotalCharResult = 0f;
            var itar = Global.Data.User.CharacterInven.GetEnumerator();
            while (itar.MoveNext())
            {
                KeyValuePair<string, App.Net.Character> pair = itar.Current;
                int charidx = pair.Value.idx;
                _GetWeaponPoint_TotalCharResult += Global.Manager.UI.Data.GetWeaponPointByCharIndex(charidx, bUseConstant);
            }
            itar.Dispose();

            return _GetWeaponPoint_TotalCharResult;
        }
        #endregion

        #region 캐릭터 별 무기 점수 
        /// <summary>
        /// Working values for the weapon-score formula, kept in fields and overwritten on every
        /// call.
        /// </summary>
        float _GetWeaponPoint_Grade = 0;
        float _GetWeaponPoint_Level = 0;
        float _GetWeaponPoint_a = 0;
        float _GetWeaponPoint_b = 0;
        float _GetWeaponPoint_c = 0;
        float _GetWeaponPoint_d = 0;
        float _GetWeaponPoint_e = 0;
        float _GetWeaponPoint_f = 0;
        float _GetWeaponPoint_g = 0;
        float _GetWeaponPoint_Result = 0;
        float _GetWeaponPoint_TotalCharResult = 0;
        float _GetWeaponPoint_CharResult = 0;
        /// <summary>
        /// Adds _GetWeaponPointByWeaponIdx for each owned weapon whose arms Type matches the
        /// UnitType of character _Charidx, using the weapon's stat level and grade. The sum is
        /// scaled by WEAPON_SCORE_CONSTANT3 only when bUseConstant is true. With no matching
        /// weapons the result is 0, whatever the flag.
        /// </summary>
        public float GetWeaponPointByCharIndex(int _Charidx, bool bUseConstant)
        {
            _GetWeaponPoint_CharResult = 0f;
            _GetWeaponColletionStats_itar = Global.Data.User.WeaponInven.GetEnumerator();
            while (_GetWeaponColletionStats_itar.MoveNext())
            {
                _GetWeaponColletionStats_pair = _GetWeaponColletionStats_itar.Current;
                if (Singleton<Table.Manager>.Inst.Data.pArms.Items[_GetWeaponColletionStats_pair.Value.Idx].Type != Singleton<Table.Manager>.Inst.Data.pCharacter.Items[_Charidx].UnitType) continue;
                
                _GetWeaponPoint_CharResult += _GetWeaponPointByWeaponIdx(_GetWeaponColletionStats_pair.Value.Idx, _GetWeaponColletionStats_pair.Value.StatLevel, _GetWeaponColletionStats_pair.Value.Grade);
            }
            _GetWeaponColletionStats_itar.Dispose();

            if (true == bUseConstant)
            {
                _GetWeaponPoint_CharResult = _GetWeaponPoint_CharResult * Singleton<TableConst>.Instance.WEAPON_SCORE_CONSTANT3;
            }
            return _GetWeaponPoint_CharResult;
        }

        /// <summary>
        /// With C the first constant and C2 the second, the score is ceil(C^grade ×
        /// (level^log4(level) / C) + C^grade × C2 × _TSGrade), where grade comes from the arms
        /// table. For example, with C = 2, grade 3 and level 16: a = 8, b = 2, c = 256 and d = 128,
        /// so a × d = 1024, and f adds 8 × C2 × _TSGrade. At level 1, b is 0 and c is 1, so the
        /// level part is a / C.
        /// </summary>
        public float _GetWeaponPointByWeaponIdx(int _WeaponIdx,int _WeaponLevel,int _TSGrade)
        {
            _GetWeaponPoint_Grade = Singleton<Table.Manager>.Inst.Data.pArms.Items[_WeaponIdx].Grade;
            _GetWeaponPoint_Level = _WeaponLevel;

            _GetWeaponPoint_a = Mathf.Pow(Singleton<TableConst>.Instance.WEAPON_SCORE_CONSTANT, _GetWeaponPoint_Grade);
            _GetWeaponPoint_b = Mathf.Log(_GetWeaponPoint_Level, 4);
            _GetWeaponPoint_c = Mathf.Pow(_GetWeaponPoint_Level, _GetWeaponPoint_b);
            _GetWeaponPoint_d = _GetWeaponPoint_c / Singleton<TableConst>.Instance.WEAPON_SCORE_CONSTANT;
            _GetWeaponPoint_f = _GetWeaponPoint_a * Singleton<TableConst>.Instance.WEAPON_SCORE_CONSTANT2 * _TSGrade;
            _GetWeaponPoint_g = _GetWeaponPoint_a * _GetWeaponPoint_d + _GetWeaponPoint_f;

            _GetWeaponPoint_Result = _GetWeaponPoint_g;

            // Rounding up happens for each weapon, so a character total is a sum of whole numbers
            // before any constant is applied.
            return Mathf.Ceil(_GetWeaponPoint_Result);
        }
        #endregion

        #region 전체 캐릭터 등급 점수
        /// <summary>
        /// Working values for the character-grade score, kept in fields and overwritten on every
        /// call.
        /// </summary>
        float _CharTotalPointresult = 0;
        float _CharPointresult = 0;
        float _CharPoint_Grade = 0;
        float _CharPoint_a = 0;
        float _CharPoint_b = 0;
        float _CharPoint = 0;
        App.Net.Character _GetCharacterGradePoint_item = null;
        App.Net.Character _GetTotalCharacterGradePoint_item = null;
        /// <summary>
        /// Adds GetCharacterGradePointByGrade for every inventory character whose idx exists in the
        /// character table. Characters without a table row add nothing.
        /// </summary>
        public float GetTotalCharacterGradePoint()
        {
            _CharTotalPointresult = 0f;          

            var itar = Global.Data.User.CharacterInven.GetEnumerator();
            while (itar.MoveNext())
            {
                _GetTotalCharacterGradePoint_item = itar.Current.Value;
                if (Singleton<Table.Manager>.Inst.Data.pCharacter.Items.ContainsKey(_GetTotalCharacterGradePoint_item.idx) == false) continue;
                
                _CharPoint = GetCharacterGradePointByGrade(_GetTotalCharacterGradePoint_item.grade.ToInt());
                _CharTotalPointresult = _CharTotalPointresult + _CharPoint;
            }
            itar.Dispose();           
            return _CharTotalPointresult;
        }
        #endregion
        #region 캐릭터 별 등급 점수
        /// <summary>
        /// Returns 0 when the character is not in the inventory. Otherwise it scores the
        /// character's grade with the same formula used for the total.
        /// </summary>
        public float GetCharacterGradePointByCharIndex(int charIndex)
        {
            _CharTotalPointresult = 0f;

            if (Global.Data.User.CharacterInven.ContainsKey(charIndex) == false) return 0;

            _GetCharacterGradePoint_item = Global.Data.User.CharacterInven[charIndex];
            
            _CharPoint = GetCharacterGradePointByGrade(_GetCharacterGradePoint_item.grade.ToInt());

            _CharPointresult = _CharPoint;

           return _CharPointresult;
        }

        /// <summary>
        /// Shifts the grade by one before taking the log, so grade 0 does not reach Log(0). With K2
        /// as the log base, the point is CONSTANT3 × CONSTANT × (g^log_K2(g)) where g = grade + 1.
        /// For example, grade 0 gives g = 1, a = 0 and b = 1, so the result is CONSTANT ×
        /// CONSTANT3.
        /// </summary>
        public float GetCharacterGradePointByGrade(int _nGrade)
        {
            _CharPoint_Grade = _nGrade + 1;
            _CharPoint_a = Mathf.Log(_CharPoint_Grade, Singleton<TableConst>.Instance.CHARACTER_SCORE_CONSTANT2);
            _CharPoint_b = Mathf.Pow(_CharPoint_Grade, _CharPoint_a);
            _CharPoint = Singleton<TableConst>.Instance.CHARACTER_SCORE_CONSTANT * _CharPoint_b;

            return Singleton<TableConst>.Instance.CHARACTER_SCORE_CONSTANT3 * _CharPoint;
        }
        #endregion

        #region 전체 스킬 점수
        /// <summary>
        /// Working values and enumerators for the skill score, kept in fields and overwritten on
        /// every call.
        /// </summary>
        float _SkillCharTotalPointResult = 0;
        float _SkillTotalPointResult = 0;
        float _SkillPoint = 0;
        float _SkillPrice_Group = 0;
        float _SkillStart_Group = 0;
        float _Skill_Level = 0;
        float _Skill_a = 0;
        float _Skill_b = 0;
        float _Skill_c = 0;
        float _Skill_d = 0;
        Dictionary<string, App.Net.Skill>.Enumerator _GetSkillPoint_Passive_it = default;
        Dictionary<string, App.Net.Skill>.Enumerator _GetSkillPoint_Active_it = default;
        App.Net.Skill _GetSkillPoint_pair = null;
        Dictionary<string, App.Net.Character>.Enumerator _GetSkillPoint_Chariter = default;
        Table.Sheet.Passive.Item _GetSkillPoint_Passiveitem = null;
        Table.Sheet.Active.Item _GetSkillPoint_Activeitem = null;
        App.Net.Character _GetCharacterSkillPoint_item = null;
        /// <summary>
        /// Adds GetSkillPointByCharIndex for each inventory character, reached through the global
        /// UI data instance, and multiplies the total once by SKILL_SCORE_CONSTANT4.
        /// </summary>
        public float GetTotalCharSkillPoint()
        {
            _SkillCharTotalPointResult = 0f;

            var itar = Global.Data.User.CharacterInven.GetEnumerator();
            while (itar.MoveNext())
            {
                KeyValuePair<string, App.Net.Character> pair = itar.Current;
                int charidx = pair.Value.idx;
                _SkillCharTotalPointResult += Global.Manager.UI.Data.GetSkillPointByCharIndex(charidx);
            }
            itar.Dispose();

            return Singleton<TableConst>.Instance.SKILL_SCORE_CONSTANT4 * _SkillCharTotalPointResult;
        }
        #endregion

        #region 캐릭터 별 스킬 점수

        int nActiveIdx = 0;
        /// <summary>
        /// Scores passive and then active skills of one inventory character, and returns 0 if the
        /// character is absent. For each skill with level above 0, the point is (Price_Group^S1 +
        /// StartGrade) × S2^(log_S3(level)). Skills whose table row gives both values as 0 add
        /// nothing. For example, at level 1 the log is 0, so the point is Price_Group^S1 +
        /// StartGrade.
        /// </summary>
        public float GetSkillPointByCharIndex(int charIndex)
        {
            _SkillTotalPointResult = 0f;

            if (Global.Data.User.CharacterInven.ContainsKey(charIndex) == false) return 0;

            _GetCharacterSkillPoint_item = Global.Data.User.CharacterInven[charIndex];
            _GetSkillPoint_Passive_it = _GetCharacterSkillPoint_item.passive.GetEnumerator();
            while (_GetSkillPoint_Passive_it.MoveNext())
            {
                _GetSkillPoint_pair = _GetSkillPoint_Passive_it.Current.Value;
                // Level 0 is skipped before the log step, which keeps Mathf.Log from receiving 0.
                if (_GetSkillPoint_pair.level == 0) continue;
                _SkillPrice_Group = 0f;
                _SkillStart_Group = 0f;

                // Passive skills without a row in the passive table are skipped entirely.
                if (Singleton<Table.Manager>.Inst.Data.pPassive.Items.ContainsKey(_GetSkillPoint_pair.idx) == true)
                {
                    _GetSkillPoint_Passiveitem = Singleton<Table.Manager>.Inst.Data.pPassive.Items[_GetSkillPoint_pair.idx];
                    _SkillPrice_Group = _GetSkillPoint_Passiveitem.Price_Group;
                    _SkillStart_Group = _GetSkillPoint_Passiveitem.StartGrade;
                }
                else continue;

                if (_SkillPrice_Group == 0f && _SkillStart_Group == 0f) continue;

                _Skill_Level = _GetSkillPoint_pair.level;
                _Skill_a = Mathf.Pow(_SkillPrice_Group, Singleton<TableConst>.Instance.SKILL_SCORE_CONSTANT);
                _Skill_b = _Skill_a + _SkillStart_Group;
                _Skill_c = Mathf.Log(_Skill_Level, Singleton<TableConst>.Instance.SKILL_SCORE_CONSTANT3);
                _Skill_d = Mathf.Pow(Singleton<TableConst>.Instance.SKILL_SCORE_CONSTANT2, _Skill_c);

                _SkillPoint = _Skill_b * _Skill_d;

                _SkillTotalPointResult += _SkillPoint;
            }
            _GetSkillPoint_Passive_it.Dispose();

            _GetSkillPoint_Active_it = _GetCharacterSkillPoint_item.active.GetEnumerator();
            while (_GetSkillPoint_Active_it.MoveNext())
            {
                _GetSkillPoint_pair = _GetSkillPoint_Active_it.Current.Value;
                if (_GetSkillPoint_pair.level == 0) continue;
                _SkillPrice_Group = 0f;
                _SkillStart_Group = 0f;
                
                // Combines the character and skill indices. For example, character 5 with skill 4
                // gives 504.
                nActiveIdx = charIndex * 100 + _GetSkillPoint_pair.idx;

                // Scans the whole active table for a row with this character's idx and a SeqNo
                // equal to the skill idx. Rows with SeqNo 1, 2 or 3 are passed over first, so
                // skills with idx 1 to 3 never match and score nothing. A matching row with
                // IsSkill 0 does not stop the scan, so a later matching row can still be used.
                Dictionary<int, Table.Sheet.Active.Item>.Enumerator _Active_it = Singleton<Table.Manager>.Inst.Data.pActive.Items.GetEnumerator();
                while (_Active_it.MoveNext())
                {
                    _GetSkillPoint_Activeitem = _Active_it.Current.Value;
                    if (_GetSkillPoint_Activeitem.SeqNo == 1 || _GetSkillPoint_Activeitem.SeqNo == 2 || _GetSkillPoint_Activeitem.SeqNo == 3) continue;
                        
                    if (_GetSkillPoint_Activeitem.charIdx == _GetCharacterSkillPoint_item.idx && _GetSkillPoint_Activeitem.SeqNo == _GetSkillPoint_pair.idx)
                    {
                        if (_GetSkillPoint_Activeitem.IsSkill == 0) continue;
                        
                        _SkillPrice_Group = _GetSkillPoint_Activeitem.Price_Group;
                        _SkillStart_Group = _GetSkillPoint_Activeitem.StartGrade;
                        break;
                    }
                   
                }
                _Active_it.Dispose();

                if (_SkillPrice_Group == 0f && _SkillStart_Group == 0f) continue;

                _Skill_Level = _GetSkillPoint_pair.level;
                _Skill_a = Mathf.Pow(_SkillPrice_Group, Singleton<TableConst>.Instance.SKILL_SCORE_CONSTANT);
                _Skill_b = _Skill_a + _SkillStart_Group;
                _Skill_c = Mathf.Log(_Skill_Level, Singleton<TableConst>.Instance.SKILL_SCORE_CONSTANT3);
                _Skill_d = Mathf.Pow(Singleton<TableConst>.Instance.SKILL_SCORE_CONSTANT2, _Skill_c);

                _SkillPoint = _Skill_b * _Skill_d;

                _SkillTotalPointResult += _SkillPoint;
            }
            _GetSkillPoint_Active_it.Dispose();

            return _SkillTotalPointResult;
        }
        #endregion
        #region 전투력 전송
        float fTotalCharScore = 0;
        float fTotalWeaponScore = 0;
        /// <summary>
        /// Sends two values as strings. characterPower is ceil(weapon total with the constant +
        /// grade total + skill total). weaponPower is ceil(weapon total without the constant). The
        /// request is pushed with no reply handler.
        /// </summary>
        public void SendRankingData()
        {
            fTotalCharScore = 0;
            fTotalWeaponScore = 0;

            var req = new Net.FightPowerSet.Req();

            float weaponScore = GetTotalWeaponPoint(true);
            float charScore = GetTotalCharacterGradePoint();
            float skillScore = GetTotalCharSkillPoint();

            fTotalCharScore = weaponScore + charScore + skillScore;
            fTotalCharScore = Mathf.Ceil(fTotalCharScore);
            req.characterPower = fTotalCharScore.ToString();

            fTotalWeaponScore = Global.Manager.UI.Data.GetTotalWeaponPoint(false);
            fTotalWeaponScore = Mathf.Ceil(fTotalWeaponScore);
            req.weaponPower = (fTotalWeaponScore).ToString();

            Singleton<Net.ApiTrans>.Inst.Push(req, null);
        }

        /// <summary>
        /// Turns an error result into an exception through IfErrorThrowException and logs it. Any
        /// other result that is not "success" returns without action.
        /// </summary>
        private void OnRecvRankingData(string result, string reply, App.Net.ReqBase req)
        {
            try
            {
                Singleton<Net.ApiTrans>.Inst.IfErrorThrowException(result);
                if (result != "success")
                {                    
                    return;
                }                
            }
            catch (Exception e)
            {
                AppLogger.OnException(e, false);
            }
        }
        #endregion
        #region 계정레벨
        public string GetAccountIcon()
        {
            return GetAccountIcon(Global.Data.User.PartyLv);
        }
        /// <summary>
        /// Walks the account-level table in enumeration order. It keeps the icon of the last row
        /// whose AccountLevel is at most level and stops at the first row above it, so the result
        /// depends on rows being in ascending level order. For example, rows 1, 5 and 10 with level
        /// 7 give row 5's icon. If the first row is already above level, the result is an empty
        /// string.
        /// </summary>
        public string GetAccountIcon(int level)
        {
            string icon = string.Empty;
            var itar = Singleton<Table.Manager>.Inst.Data.pAccountLv.Items.GetEnumerator();
            while (itar.MoveNext())
            {
                var it = itar.Current.Value;
                if (it.AccountLevel == level || it.AccountLevel < level)
                {
                    icon = it.IconName;
                }
                else
                {
                    break;
                }
            }
            itar.Dispose();

            return icon;
        }

        public string GetAccountBg()
        {
            return GetAccountBg(Global.Data.User.PartyLv);
        }
        /// <summary>
        /// Same rule as GetAccountIcon, but returns the BGStyle of the last row at or below level.
        /// </summary>
        public string GetAccountBg(int level)
        {
            string bg = string.Empty;
            var itar = Singleton<Table.Manager>.Inst.Data.pAccountLv.Items.GetEnumerator();
            while (itar.MoveNext())
            {
                var it = itar.Current.Value;
                if (it.AccountLevel == level || it.AccountLevel < level)
                {
                    bg = it.BGStyle;
                }
                else
                {
                    break;
                }
            }
            itar.Dispose();
            return bg;
        }
        #endregion


        List<string> weekText = null;
        public List<string> WeekText
        {
            get
            {
                if (null == weekText)
                {
                    InitWeekText();
                }

                return weekText;
            }
        }
        /// <summary>
        /// Seven UI text keys, readable by list index 0 to 6.
        /// </summary>
        private void InitWeekText()
        {
            weekText = new List<string>()
            {
                "UI_Dungeon_012",
                "UI_Dungeon_006",
                "UI_Dungeon_007",
                "UI_Dungeon_008",
                "UI_Dungeon_009",
                "UI_Dungeon_010",
                "UI_Dungeon_011",
            };
        }

        Dictionary<int, string> dgRewardInfo = null;
        public Dictionary<int, string> DgRewardInfo
        {
            get
            {
                if (null == dgRewardInfo)
                {
                    InitDgRewardInfo();
                }

                return dgRewardInfo;
            }
        }
        /// <summary>
        /// UI text keys for reward slots 0 to 4. Other keys are not present.
        /// </summary>
        private void InitDgRewardInfo()
        {
            dgRewardInfo = new Dictionary<int, string>()
            {
                { 0, "UI_Dungeon_013" },
                { 1, "UI_Dungeon_014" },
                { 2, "UI_Dungeon_015" },
                { 3, "UI_Dungeon_016" },
                { 4, "UI_Dungeon_017" },
            };
        }

        private GameSpeed gameSpeed = null;
        public GameSpeed GameSpeed
        {
            get
            {
                if(null == gameSpeed)
                {
                    gameSpeed = new GameSpeed();
                }
                return gameSpeed;
            }
        }

        GuildChat guildChat = null;
        public GuildChat GuildChat
        {
            get
            {
                // SetData runs only once, when the chat object is first created.
                if (null == guildChat)
                {
                    guildChat = new GuildChat();
                    guildChat.SetData();
                }

                return guildChat;
            }
        }

        IAPInfo iapInfo = null;
        public IAPInfo IAPInfo
        {
            get
            {
                // SetData runs only on creation, so IAPInfoClear is needed to make the next access
                // build and load a fresh instance.
                if (null == iapInfo)
                {
                    iapInfo = new IAPInfo();
                    iapInfo.SetData();
                }

                return iapInfo;
            }
        }

        public void IAPInfoClear()
        {
            if(null != iapInfo)
            {
                iapInfo.Clear();
                iapInfo = null;
            }
        }

		AtlasPool atlasPool = null;
		public AtlasPool AtlasPool
		{
			get
			{
				if(null == atlasPool)
				{
					atlasPool = new AtlasPool();
				}

				return atlasPool;
			}
		}

        PvP pvp = null;
        public PvP PvP
        {
            get
            {
                if(null == pvp)
                {
                    pvp = new PvP();
                }

                return pvp;
            }
        }

        /// <summary>
        /// Wraps the user's weapon inventory for the UI. items lazily builds display objects for
        /// each weapon index, and transCount counts transcendence grades per weapon grade.
        /// </summary>
        public class UIWeapon
        {
            public Items items = null;
            public TransCount transCount = null;

            public UIWeapon()
            {
                items = new Items();
                transCount = new TransCount();
            }

            /// <summary>
            /// Empties the item cache and each inner count dictionary but keeps the outer grade
            /// keys, so GetCount returns 0 for them until counts are added again.
            /// </summary>
            public void clear()
            {
                items.Clear();

                Dictionary<int,Dictionary<int,int>>.Enumerator itar = transCount.GetEnumerator();
                while(itar.MoveNext())
                {
                    itar.Current.Value.Clear();
                }
                itar.Dispose();
            }

            /// <summary>
            /// Adds a display item only when the weapon is owned and not cached yet. An existing
            /// cached item is never replaced.
            /// </summary>
            public void Refreash(int idx)
            {
                if (global::Global.Data.User.WeaponInven.ContainsKey(idx) == true
                    && items.ContainsKey(idx) == false)
                {
                    items[idx] = new App.UI.WeaponItem(global::Global.Data.User.WeaponInven[idx]);
                }
            }

            /// <summary>
            /// Creates the display item as a side effect when the weapon is owned but not cached,
            /// then reports whether the cache now holds it.
            /// </summary>
            public bool ContainsKey(int idx)
            {
                if( items.ContainsKey(idx) == false &&
                    global::Global.Data.User.WeaponInven.ContainsKey(idx) == true)
                {
                    items[idx] = new App.UI.WeaponItem(global::Global.Data.User.WeaponInven[idx]);
                }

                return items.ContainsKey(idx);
            }

            public class Items : Dictionary<int, WeaponItem>
            {
                public Items()
                {
                    
                }

                /// <summary>
                /// Hides the base indexer, so the lazy fill works only when the dictionary is used
                /// through the Items type. A key that is neither cached nor in the weapon inventory
                /// reaches base[key] and throws KeyNotFoundException.
                /// </summary>
                new public WeaponItem this[int key]
                {
                    get
                    {
                        if (this.ContainsKey(key) == true)
                        {
                            return base[key];
                        }
                        else
                        {
                            if( global::Global.Data.User.WeaponInven.ContainsKey(key) == true)
                            {
                                base[key] = new WeaponItem(global::Global.Data.User.WeaponInven[key]);
                            }
                            return base[key];
                        }
                    }
                    set
                    {
                        base[key] = value;
                    }
                }
            }

            public class TransCount : Dictionary<int, Dictionary<int, int>>
            {
                /// <summary>
                /// For each owned weapon with trans grade G above 0, it adds one to counts 1
                /// through G under that weapon's arms-table grade. Each count therefore holds how
                /// many weapons of that grade reached at least that trans grade. For example, a
                /// grade-3 weapon at trans grade 2 adds one to [3][1] and one to [3][2]. A weapon
                /// whose arms row lookup throws is logged and skipped.
                /// </summary>
                public TransCount()
                {
                    Dictionary<string, App.Net.WeaponItem>.Enumerator itar = global::Global.Data.User.WeaponInven.GetEnumerator();
                    while (itar.MoveNext())
                    {
                        App.Net.WeaponItem pair = itar.Current.Value;
                        try
                        {
                            Table.Sheet.Arms.Item item = Singleton<Table.Manager>.Inst.Data.pArms.Items[pair.Idx];
                            if (pair.Grade > 0)
                            {
                                for (int n = 1; n <= pair.Grade; ++n)
                                {
                                    if (this.ContainsKey(item.Grade) == false)
                                    {
                                        base[item.Grade] = new Dictionary<int, int>();
                                    }
                                    if (base[item.Grade].ContainsKey(n) == false)
                                    {
                                        base[item.Grade][n] = 0;
                                    }
                                    ++base[item.Grade][n];
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            DebugX.LogWarningFormat("TransCount. Idx:{0}, Ex:{1}", pair.Idx, e.Message);
                        }
                    }
                    itar.Dispose();
                }
                /// <summary>
                /// Adds one to the count at the weapon's current Base.Grade under its Desc.Grade,
                /// and returns early when Base.Grade is below 1. Adding a single step fits the
                /// cumulative counts only when the grade has just risen by exactly one.
                /// </summary>
                public void PlusTransCount(int idx, int transGrade = 1)
                {
                    App.UI.WeaponItem cur = global::Global.Manager.UI.Data.Weapon.items[idx];
                    if (cur.Base.Grade < 1)
                    {
                        return;
                    }

                    if (this.ContainsKey(cur.Desc.Grade) == false)
                    {
                        base[cur.Desc.Grade] = new Dictionary<int, int>();
                    }
                    if (base[cur.Desc.Grade].ContainsKey(cur.Base.Grade) == false)
                    {
                        base[cur.Desc.Grade][cur.Base.Grade] = 0;
                    }
                    ++base[cur.Desc.Grade][cur.Base.Grade];
                }
                /// <summary>
                /// Returns 0 for any weapon grade or trans grade never counted, instead of
                /// throwing.
                /// </summary>
                public int GetCount(int wpGrade, int transGrade)
                {
                    if (this.ContainsKey(wpGrade) == false)
                    {
                        return 0;
                    }
                    if (base[wpGrade].ContainsKey(transGrade) == false)
                    {
                        return 0;
                    }
                    return base[wpGrade][transGrade];
                }
            }
        }

        /// <summary>
        /// One BuffShop for each shop table row, keyed by row ID. isReq allows only one purchase in
        /// flight, and next and nowIdx carry the callback and item from the start of a purchase to
        /// the server reply.
        /// </summary>
        public class BuffShopMap : Dictionary<int, BuffShop>
        {
            /// <summary>
            /// 구매 여부
            /// </summary>
            bool isReq = false;
            ActionIsSuccess next = null;
            int nowIdx = 0;

            public BuffShopMap()
            {
                var _itar = Singleton<Table.Manager>.Inst.Data.pShop.Items.GetEnumerator();
                while (_itar.MoveNext())
                {
                    var pair = _itar.Current.Value;
                    base[pair.ID] = new BuffShop(pair);
                }
                _itar.Dispose();
            }

            /// <summary>
            /// Returns without calling next when a purchase is already pending or the diamond
            /// balance is below the item's price. Otherwise it records the purchase and goes
            /// straight to BuyGoods with a success result, skipping the ad step.
            /// </summary>
            public void BuyGoodsByAsset(int idx, ActionIsSuccess next)
            {
                if (true == isReq) return;

                int level = base[idx].Level;
                int prc_dia = base[idx].GetPrice();

                BigInteger currDia = Global.Data.User.Assets[Enum.ASSET.DIAMOND].Value;
                if (currDia < prc_dia) return;

                this.next = next;
                isReq = true;
                nowIdx = idx;

                BuyGoods(Enum.ADS_RESULT.SUCCESS);
            }

            /// <summary>
            /// Shared by the diamond path and the ad callback. It first closes the connecting panel
            /// if it is open. A skipped ad shows the ad-free panel, reports failure through next
            /// and ends the purchase. A failed ad reopens the connecting panel and still sends the
            /// request. The golds value is the stage gain as text cut at the first '.', so
            /// "1234.56" becomes "1234".
            /// </summary>
            public void BuyGoods(Enum.ADS_RESULT result)
            {
                if(Global.Manager.UI.Panel.IsActive(Enum.UI_PANEL.CONNECTING_PANEL))
                {
                    GameObject obj = Global.Manager.UI.Panel.LoadPanel(Enum.UI_PANEL.CONNECTING_PANEL);
                    obj.GetComponent<SubBasePanel>().EndPanel();
                }

                if(result == Enum.ADS_RESULT.SKIPPED)
                {
                    Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.AD_FREE_PANEL);
                    if (Global.Manager.UI.Panel.IsActive(Enum.UI_PANEL.AD_FREE_PANEL))
					{
                        GameObject obj = Global.Manager.UI.Panel.LoadPanel(Enum.UI_PANEL.AD_FREE_PANEL);
                        obj.GetComponent<FreeADPanel>().SetText(Global.Manager.UI.Util.UIText("UI_ETC_282"));
                    }

                    isReq = false;
                    next.Invoke(false);
                    next = null;
                    return;
                }
                else if(result == Enum.ADS_RESULT.FAILED)
                {
                    Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.CONNECTING_PANEL);
                }
                
                Net.ShopBuyGoods.Req req = new Net.ShopBuyGoods.Req();
                req.idx = nowIdx;
                req.golds = Global.Manager.Battle.Scenario.StageGainGolds().ToString().Split('.')[0];
                Singleton<Net.ApiTrans>.Inst.PushSync(req, OnRecv);
            }

            /// <summary>
            /// Sets the pending state and shows a rewarded video. The ad system later calls
            /// BuyGoods with its result. Unlike the diamond path, it does not check isReq first.
            /// </summary>
            public void BuyGoodByAD(int idx, ActionIsSuccess next)
            {
                Global.Manager.UI.Panel.ShowPanel(Enum.UI_PANEL.CONNECTING_PANEL);

                this.next = next;
                isReq = true;
                nowIdx = idx;

                Global.GLog_ClickAd(idx, "UnityAds");

                Global.Platform.Ads.Show(BuyGoods, "rewardedVideo", "unity");
            }

            /// <summary>
            /// On success it stores the returned shop entry, sets the diamond balance, resets the
            /// shop and subscription buffs, and applies type-specific effects before calling
            /// next(true). A reply other than "success" ends the purchase without calling next. An
            /// exception reports false through next.
            /// </summary>
            private void OnRecv(string result, string reply, Net.ReqBase req)
            {
                try
                {
                    Singleton<Net.ApiTrans>.Inst.IfErrorThrowException(result);
                    if (result != "success")
                    {
                        isReq = false;
                        next = null;
                        return;
                    }

                    var ack = global::Core.Utils.NJson.Decode<global::App.Net.ShopBuyGoods.Ack>(reply);
                    global::Global.Data.User.Shops[ack.shop.Index] = ack.shop;
                    global::Global.Data.User.Assets[global::App.Enum.ASSET.DIAMOND].SetCost(ack.remain.value);
                    Global.Data.User.ResetShopBuff();
                    Global.Data.User.ResetSubscriptionBuff();

                    var data = Singleton<Table.Manager>.Inst.Data.pShop.Items[ack.shop.Index];
                    switch ((Enum.SHOP_BUFF)data.Type)
                    {
                        case Enum.SHOP_BUFF.GOLD_BUY:
                            Global.Data.User.Assets[Enum.ASSET.GOLD].SetCost(ack.shop.golds.value);
                            break;
                        case Enum.SHOP_BUFF.TIME_SCALE_UP:
                            // Reads the time-scale value after ResetShopBuff has run, so the
                            // battle speed uses the buffs just rebuilt from the reply.
                            Global.Manager.Battle.Now.TimeScale = (float)Global.Data.User.ShopBuff[Enum.SHOP_BUFF.TIME_SCALE_UP];
                            global::Global.Manager.UI.Panel.UpdateGameSpdBuff();
                            break;
                        case Enum.SHOP_BUFF.CHAR_LVL_UP:
                            global::Global.Manager.UI.Panel.UpdateGameSpdBuff();
                            break;
                    }

                    next.Invoke(true);
                    isReq = false;
                    next = null;
                }
                catch (Exception e)
                {
                    DebugX.LogWarning(e);
                    next.Invoke(false);
                    isReq = false;
                    next = null;
                }
            }
        }

        /// <summary>
        /// One entry for the spawn-position sorts: a character index and the spawn posX used as the
        /// sort key.
        /// </summary>
        private class SortItem
        {
            public int idx;
            public float pos;

            public SortItem(int idx, float pos)
            {
                this.idx = idx;
                this.pos = pos;
            }
        }

        public class GradeItem
        {
            public Color inCir;
            public Color outCir;
            public Color icon;
            public Color gradeName;
            public string text;
            public GradeItem(Color32 inCir, Color32 outCir, Color32 icon, Color32 gradeName, string text)
            {
                this.inCir = inCir;
                this.outCir = outCir;
                this.icon = icon;
                this.gradeName = gradeName;
                this.text = text;
            }
        }

        public class StatsUnitMap : Dictionary<string, StatsUnit>
        {
            public StatsUnitMap()
            {

            }

            /// <summary>
            /// The key is the two enum names joined by an underscore, for example "UNIT_HP". Only
            /// the first Set for a key is kept, and later calls with the same target and stat are
            /// ignored.
            /// </summary>
            public void Set(Enum.STAT_TARGET target, Enum.STATS stats, string charUnit, string wpUnit)
            {
                string key = target + "_" + stats;

                if (!ContainsKey(key))
                {
                    Add(key, new StatsUnit(target, stats, charUnit, wpUnit));
                }
            }

            /// <summary>
            /// Builds the same key as Set and returns the weapon or character suffix. A missing key
            /// returns an empty string. The value argument is not read.
            /// </summary>
            public string Get(Enum.STAT_TARGET target, Enum.STATS stats, STATS_UNIT_TYPE type, BigInteger value)
            {
                string key = target + "_" + stats;
                
                if (ContainsKey(key))
                {
                    if (STATS_UNIT_TYPE.WEAPON == type)
                    {
                        return this[key].wpUnit;
                    }
                    else if(STATS_UNIT_TYPE.CHAR == type)
                    {
                        return this[key].charUnit;
                    }
                }

                return string.Empty;
            }
        }

        public class StatsUnit
        {
            public Enum.STAT_TARGET target;
            public Enum.STATS stats;
            public string wpUnit;
            public string charUnit;

            /// <summary>
            /// Parameters arrive as character suffix then weapon suffix, the reverse of the field
            /// order, and each one goes to its matching field.
            /// </summary>
            public StatsUnit(Enum.STAT_TARGET target, Enum.STATS stats, string charUnit, string wpUnit)
            {
                this.target = target;
                this.stats = stats;
                this.wpUnit = wpUnit;
                this.charUnit = charUnit;
            }
        }

        /// <summary>
        /// Returns the costume IDs to list for one character, sorted by Costume_Index. Costumes
        /// with Sale_period 0 are never listed. Owned costumes are always listed. A costume the
        /// user does not own is left out when the user owns another costume of the same group ID,
        /// or when its Sale_period is 2 and now falls outside its sale window.
        /// </summary>
        public List<int> GetCharCostumeList(int charIdx)
        {
            List<int> list = new List<int>();
            List<int> removeCostume = new List<int>();
            SortedDictionary<int, int> sort = new SortedDictionary<int, int>();

            // Group IDs of owned costumes that exist in the costume table. They are used below to
            // hide costumes the user does not own from groups the user already has.
            List<int> costumeIdxs = Global.Data.User.CostumeMap.GetList(charIdx);
            
            for(int i = 0; i < costumeIdxs.Count; ++i)
            {
                if (!Singleton<Table.Manager>.Inst.Data.pCostume.Items.ContainsKey(costumeIdxs[i]))
                    continue;
                
                removeCostume.Add(Singleton<Table.Manager>.Inst.Data.pCostume.Items[costumeIdxs[i]].Costume_GID);
            }

            var it = Singleton<Table.Manager>.Inst.Data.pCostume.Items.GetEnumerator();
            while (it.MoveNext())
            {
                var item = it.Current.Value;

                if (item.Character != charIdx)
                    continue;

                if (item.Sale_period == 0)
                {
                    continue;
                }
                else if (item.Sale_period == 2)
                {
                    if (!Global.Data.User.CostumeMap.IsValiate(item.Costume_ID))
                    {
                        DateTime start;
                        // A sale date that fails to parse leaves DateTime.MinValue. A bad start
                        // then never blocks listing, while a bad end always lies in the past and
                        // hides the costume.
                        DateTime.TryParse(item.Sale_Start, out start);
                        DateTime end;
                        DateTime.TryParse(item.Sale_End, out end);

                        if (start.CompareTo(Global.Utils.ToLocalTime()) > 0)
                        {
                            continue;
                        }

                        if (end.CompareTo(Global.Utils.ToLocalTime()) < 0)
                        {
                            continue;
                        }
                    }
                }

                if(Global.Data.User.CostumeMap.IsValiate(item.Costume_ID))
                {
                    // SortedDictionary.Add throws if two listed costumes share a Costume_Index.
                    sort.Add(item.Costume_Index, item.Costume_ID);
                }
                else
                {
                    if (removeCostume.Contains(item.Costume_GID))
                    {
                        continue;
                    }
                    else
                    {
                        sort.Add(item.Costume_Index, item.Costume_ID);
                    }
                }
            }

            foreach(var item in sort)
            {
                list.Add(item.Value);
            }

            return list;
        }

        /// <summary>
        /// Linear scan that returns every ability row whose Costume_ID equals costumeIdx. It
        /// returns an empty list when none match.
        /// </summary>
        public List<Table.Sheet.Costume_Ability.Item> GetCostumeAbilitys(int costumeIdx)
        {
            List<Table.Sheet.Costume_Ability.Item> list = new List<Table.Sheet.Costume_Ability.Item>();

            
            foreach(var item in Singleton<Table.Manager>.Inst.Data.pCostume_Ability.Items)
            {
                if (item.Value.Costume_ID == costumeIdx)
                    list.Add(item.Value);
            }

            return list;
        }

        /// <summary>
        /// Adds the grade number after a fixed "0", so 3 gives "chowal_frame_03" and 10 gives
        /// "chowal_frame_010".
        /// </summary>
        public string GetTransGradeFrameName(int transGrade)
        {
            return "chowal_frame_0" + transGrade.ToString();
        }

        /// <summary>
        /// True as soon as any costume-table row in the given group is owned by the user, and false
        /// when none is.
        /// </summary>
        public bool IsHaveGroupCostume(int CostumeGID)
        {
            foreach (var item in Singleton<Table.Manager>.Inst.Data.pCostume.Items)
            {
                if(CostumeGID == item.Value.Costume_GID && Global.Data.User.CostumeMap.IsValiate(item.Value.Costume_ID))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
