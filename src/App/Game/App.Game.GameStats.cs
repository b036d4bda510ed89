/*
 * Builds a Result of stat bonuses for an account. Calculate runs five passes in a fixed order over
 * one shared Result. weapons fills weaponMap from the weapon inventory. passive stores each
 * character's and helper's skill passives in chars. account folds every non-UNIT bonus from those
 * two, plus costumes, shop buffs and the reborn count, into the account totals. character and
 * helper then copy those totals into each unit's stats and add only the UNIT-targeted parts that
 * belong to that unit. Later passes read what earlier ones wrote, so reordering them drops
 * bonuses.
 */
using App.Net;
using App.Enum;
using Core.Utils;
using Table;
using UnityEngine;
using System.Collections.Generic;

namespace App.Game
{
    using Sheet = Table.Sheet;
    using Stats = App.Net.Stats;
    using WeaponItem = App.Net.WeaponItem;

    public class GameStats
    {
        /// <summary>
        /// Output of one Calculate call; every member starts empty and is filled by the passes in
        /// turn.
        /// </summary>
        public class Result
        {
            /// <summary>
            /// Account-wide totals written by account(); character() and helper() later copy them
            /// into each unit.
            /// </summary>
            public Stats account = new Stats();
            /// <summary>
            /// Keyed by character or helper index. passive() adds one entry per unit with its
            /// passive map; costumes and character() may add entries whose passive map is empty.
            /// </summary>
            public Dictionary<int, Character> chars = new Dictionary<int, Character>();
            public ShopBuff shops = new ShopBuff();
            /// <summary>
            /// Costume bonuses keyed by the costume row's Character, then by target. They are kept
            /// as a record beside the totals they were also added to.
            /// </summary>
            public Dictionary<int, TargetGroup> costume = new Dictionary<int, TargetGroup>();
            /// <summary>
            /// Keyed by the arms row Type, plus the fixed key 9999 that collects transcendence
            /// bonuses; weaponMap returns this same dictionary.
            /// </summary>
            protected Dictionary<int, Weapon> weapon = new Dictionary<int, Weapon>();
            public Dictionary<int, Weapon> weaponMap { get { return weapon; } }

            public class Weapon
            {
                /// <summary>
                /// Bonuses from passives with EquipPossess 1, each keeping its own target; only
                /// weapons listed in armsHas add here.
                /// </summary>
                public List<CStat> equip = new List<CStat>();
                /// <summary>
                /// Summed bonuses per target from every other weapon passive and from
                /// transcendence.
                /// </summary>
                public TargetGroup collection = new TargetGroup();
            }
            public class Character
            {
                /// <summary>
                /// Final per-unit totals built by character() and helper(), on top of costume
                /// abilities with Target 1.
                /// </summary>
                public Stats stats = new Stats();
                public TargetGroup passive = new TargetGroup();
            }
            public class TargetGroup : Dictionary<STAT_TARGET, Stats> { }
        }
        public class CStat
        {
            public STATS Type;
            public STAT_TARGET Target;
            public float Value;
            /// <summary>
            /// The target comes in as a raw table integer and is cast to STAT_TARGET.
            /// </summary>
            public CStat(STATS type, int target, float value)
            {
                Type = type;
                Target = (STAT_TARGET)target;
                Value = value;
            }
        }

        /// <summary>
        /// Stat types that grow by a power curve of level in passive() and GetWeaponValue; every
        /// other type grows linearly.
        /// </summary>
        public static readonly List<STATS> ADH = new List<STATS>()
        {
            STATS.ATK,
            STATS.DEF,
            STATS.HP,
            STATS.PVP_ATK,
            STATS.PVP_DEF,
            STATS.PVP_HP,
            STATS.RAID_ATK,
            STATS.RAID_DEF,
            STATS.RAID_HP,
        };

        public Result Calculate(Account account, int deck)
        {
            // account() reads both weaponMap and chars, so weapons and passive must run before it,
            // and character and helper must run after it.
            Result stats = new Result();
            weapons(account, stats, deck);
            passive(account, stats);
            this.account(account, stats);
            character(account, stats);
            helper(account, stats);
            return stats;
        }

        /// <summary>
        /// Builds weaponMap from every owned weapon at level 1 or above. Each passive row that the
        /// weapon's level has opened adds a value from GetWeaponValue. Weapons with a positive
        /// instance grade are then counted for the transcendence step.
        /// </summary>
        protected void weapons(Account account, Result stats, int deck)
        {
            /// key : armsGrade, value [key : item grade, count]
            Dictionary<int, Dictionary<int, int>> transcMap = new Dictionary<int, Dictionary<int, int>>();
            // Weapon indices counted as equipped: those in the chosen deck when deck is positive
            // and exists, otherwise each character's current weapon. Dictionary.Add throws if the
            // same index appears twice.
            Dictionary<int, bool> armsHas = new Dictionary<int, bool>();
            if (deck > 0 && account.decks.ContainsKey(deck))
            {
                StringMap<int> items = account.decks[deck].items;
                foreach (System.Collections.Generic.KeyValuePair<string, int> pair in items)
                {
                    armsHas.Add(pair.Value, true);
                }
            }
            else
            {
                System.Collections.Generic.Dictionary<string, Character>.Enumerator chEtor;
                chEtor = account.characters.GetEnumerator();
                while (chEtor.MoveNext())
                {
                    Character ch = chEtor.Current.Value;
                    armsHas.Add(ch.weapon, true);
                }
                chEtor.Dispose();
            }

            Dictionary<string, WeaponItem>.Enumerator etor;
            etor = account.weaponInven.GetEnumerator();
            while (etor.MoveNext())
            {
                WeaponItem it = etor.Current.Value;
                // A level 0 weapon adds nothing, not even a transcendence count.
                if (it.Level < 1)
                {
                    continue;
                }
                // Inventory entries without an arms row are logged and skipped, and the rest of
                // the inventory is still processed.
                if (!Table.Manager.Inst.Data.pArms.Items.ContainsKey(it.Idx))
                {
                    DebugX.LogWarning(string.Format(">>> GameStats.weapon. idx:{0}. not_existed", it.Idx));
                    continue;
                }
                Sheet.Arms.Item item = Table.Manager.Inst.Data.pArms.Items[it.Idx];
                /// Get passive player
                Table.Ganerate.ArmsPassiveList pList = Table.Manager.Inst.GenData.ArmsPassive[it.Idx];
                /// Apply passive player
                for (int i = 0, iEnd = pList.Count; i < iEnd; ++i)
                {
                    Sheet.ArmsPassive.Item pItem = pList[i];
                    if (it.Level < pItem.OpenLevel)
                    {
                        continue;
                    }
                    // Equip-only passives count only when the weapon is in armsHas; all other
                    // passives apply just for owning the weapon.
                    if (pItem.EquipPossess == 1)
                    {
                        if(!armsHas.ContainsKey(it.Idx))
                        {
                            continue;
                        }
                    }
                    App.Enum.STATS type = (App.Enum.STATS)pItem.Type;
                    // The level-up curve is chosen by the weapon's table grade, while it.Grade
                    // decides how many grade tiers of that curve apply.
                    Sheet.ArmsLvUp.Item lvUpItem = Table.Manager.Inst.Data.pArmsLvUp.Items[item.Grade];
                    float value = GetWeaponValue(it.Grade, it.Level, lvUpItem, pItem);
                    // Bonuses are grouped by arms Type, so weapons of the same type share one
                    // bucket.
                    if (!stats.weaponMap.ContainsKey(item.Type))
                    {
                        stats.weaponMap.Add(item.Type, new Result.Weapon());
                    }
                    Result.Weapon w = stats.weaponMap[item.Type];
                    if (pItem.EquipPossess.Equals(1))
                    {
                        w.equip.Add(new CStat(type, pItem.Target, value));
                    }
                    else
                    {
                        App.Enum.STAT_TARGET target = (App.Enum.STAT_TARGET)pItem.Target;
                        if (!w.collection.ContainsKey(target))
                        {
                            w.collection.Add(target, new Stats());
                        }
                        // Collection bonuses add up across weapons; for example, two owned weapons
                        // each giving 5 ATK to the same target leave 10 there.
                        w.collection[target][type] += value;
                    }
                }
                // Counts weapons per table grade and instance grade. For example, two grade-3
                // weapons at instance grade 2 give transcMap[3][2] = 2.
                if (it.Grade > 0)
                {
                    if (!transcMap.ContainsKey(item.Grade))
                    {
                        transcMap.Add(item.Grade, new Dictionary<int, int>());
                    }
                    Dictionary<int, int> dupMap = transcMap[item.Grade];
                    if (!dupMap.ContainsKey(it.Grade))
                    {
                        dupMap.Add(it.Grade, 0);
                    }
                    dupMap[it.Grade]++;
                }
            }
            etor.Dispose();
            Dictionary<int, Dictionary<int, int>>.Enumerator transcEtor;
            transcEtor = transcMap.GetEnumerator();
            // For each table grade, an instance grade n applies the first n entries of the
            // transcendence row, each Parameter multiplied by the number of weapons at that grade.
            // With transcMap[3][2] = 2, entries 0 and 1 each add Parameter[i] * 2 to their target.
            while (transcEtor.MoveNext())
            {
                System.Collections.Generic.KeyValuePair<int, Dictionary<int, int>> pair = transcEtor.Current;
                Sheet.ArmsTranscendence.Item item;
                item = Table.Manager.Inst.Data.pArmsTranscendence.Items[pair.Key];
                // All transcendence bonuses go into the bucket under key 9999. account() sums that
                // bucket with the others, but character() and helper() reach it only if a unit
                // type equals that key.
                if (!stats.weaponMap.ContainsKey(9999))
                {
                    stats.weaponMap.Add(9999, new Result.Weapon());
                }
                Result.Weapon w = stats.weaponMap[9999];
                System.Collections.Generic.Dictionary<int, int>.Enumerator dupEtor;
                dupEtor = pair.Value.GetEnumerator();
                while (dupEtor.MoveNext())
                {
                    System.Collections.Generic.KeyValuePair<int, int> dupPair = dupEtor.Current;
                    // Index i runs up to the instance grade, so the row's Type, Target and
                    // Parameter arrays need at least that many entries.
                    for (int i = 0; i < dupPair.Key; ++i)
                    {
                        App.Enum.STATS type = (App.Enum.STATS)item.Type[i];
                        App.Enum.STAT_TARGET target = (App.Enum.STAT_TARGET)item.Target[i];
                        float value = item.Parameter[i] * dupPair.Value;
                        if (!w.collection.ContainsKey(target))
                        {
                            w.collection.Add(target, new Stats());
                        }
                        w.collection[target][type] += value;
                    }
                }
                dupEtor.Dispose();
            }
            transcEtor.Dispose();
        }

        /// <summary>
        /// Builds one Result.Character per character and per helper from its passive skill map.
        /// </summary>
        protected void passive(Account account, Result stats)
        {
            /// char
            Dictionary<string, Character>.Enumerator chEtor;
            chEtor = account.characters.GetEnumerator();
            while (chEtor.MoveNext())
            {
                Character ch = chEtor.Current.Value;
                passive(ch.idx, ch.passive, stats);
            }
            chEtor.Dispose();

            /// helper
            Dictionary<string, Helper>.Enumerator heEtor;
            heEtor = account.helpers.GetEnumerator();
            while (heEtor.MoveNext())
            {
                Helper he = heEtor.Current.Value;
                passive(he.idx, he.passive, stats);
            }
            heEtor.Dispose();
        }

        /// <summary>
        /// Sums one unit's passive skills into a fresh Result.Character and stores it under idx.
        /// Dictionary.Add throws if a character and a helper share an idx.
        /// </summary>
        protected void passive(int idx, SkillMap pMap, Result stats)
        {
            Result.Character ch = new Result.Character();
            Dictionary<string, Skill>.Enumerator etor;
            etor = pMap.GetEnumerator();
            while (etor.MoveNext())
            {
                Skill sk = etor.Current.Value;
                // Skills at level 0 are not learned and add nothing.
                if (sk.level < 1) { continue; }
                Sheet.Passive.Item item = Table.Manager.Inst.Data.pPassive.Items[sk.idx];
                App.Enum.STATS type = (App.Enum.STATS)item.Type;
                float impact = 0f;
                float value = 0f;
                // ADH types grow as Parameter[0] * level^ADH_par; for example, Parameter[0] 10 at
                // level 4 with ADH_par 0.5 gives 20. At level 1 the result is Parameter[0] itself.
                if (ADH.IndexOf(type) >= 0)
                {
                    impact = TableConst.Instance.ADH_par;
                    value = item.Parameter[0] * (sk.level > 1 ? Mathf.Pow(sk.level, impact) : 1);
                }
                else
                {
                    // Other types grow linearly from level 1; for example, Parameters 5 and 2 at
                    // level 3 give 5 + 2 * 2 = 9.
                    value = item.Parameter[0] + item.Parameter[1] * (sk.level - 1);
                }
                // Bonuses are split by the row's Target so later passes can send UNIT targets to
                // the unit and everything else to the account.
                if (!ch.passive.ContainsKey((App.Enum.STAT_TARGET)item.Target))
                {
                    ch.passive.Add((App.Enum.STAT_TARGET)item.Target, new Stats());
                }
                Stats targetStats = ch.passive[(App.Enum.STAT_TARGET)item.Target];
                targetStats[type] += value;
            }
            stats.chars.Add(idx, ch);
        }

        /// <summary>
        /// Folds every weapon and passive bonus not aimed at a single unit into stats.account, then
        /// adds costume, shop and reborn bonuses.
        /// </summary>
        protected void account(Account account, Result stats)
        {
            // This value is assigned, not added, so it holds the table's level cap rather than a
            // sum.
            stats.account[App.Enum.STATS.MAX_CHAR_LV] = Table.Manager.Inst.GenData.AccountLv.CharLvMax;
            /// Weapon passive value
            Dictionary<int, Result.Weapon>.Enumerator wEtor;
            wEtor = stats.weaponMap.GetEnumerator();
            while (wEtor.MoveNext())
            {
                Result.Weapon w = wEtor.Current.Value;

                /// collection part
                Dictionary<App.Enum.STAT_TARGET, Stats>.Enumerator cEtor;
                cEtor = w.collection.GetEnumerator();
                while (cEtor.MoveNext())
                {
                    System.Collections.Generic.KeyValuePair<App.Enum.STAT_TARGET, Stats> cPair = cEtor.Current;
                    /// Except character passive
                    if (cPair.Key == App.Enum.STAT_TARGET.UNIT)
                    {
                        continue;
                    }
                    Dictionary<App.Enum.STATS, float>.Enumerator sEtor;
                    sEtor = cPair.Value.GetEnumerator();
                    while (sEtor.MoveNext())
                    {
                        System.Collections.Generic.KeyValuePair<App.Enum.STATS, float> sPair = sEtor.Current;
                        /// Account passive + all player
                        stats.account[sPair.Key] += sPair.Value;
                    }
                    sEtor.Dispose();
                }
                cEtor.Dispose();

                /// equip part
                for (int i = 0, iEnd = w.equip.Count; i < iEnd; ++i)
                {
                    CStat item = w.equip[i];
                    /// Except character passive
                    if (item.Target == App.Enum.STAT_TARGET.UNIT)
                    {
                        continue;
                    }
                    /// Account passive
                    stats.account[item.Type] += item.Value;
                }
            }
            wEtor.Dispose();
            /// Character passive value
            System.Collections.Generic.Dictionary<int, Result.Character>.Enumerator chEtor;
            chEtor = stats.chars.GetEnumerator();
            while (chEtor.MoveNext())
            {
                // Every character's and helper's passives feed the account for their non-UNIT
                // targets, so one unit's passive can raise all units.
                Result.TargetGroup passive = chEtor.Current.Value.passive;
                Dictionary<App.Enum.STAT_TARGET, Stats>.Enumerator cEtor;
                cEtor = passive.GetEnumerator();
                while (cEtor.MoveNext())
                {
                    System.Collections.Generic.KeyValuePair<App.Enum.STAT_TARGET, Stats> cPair = cEtor.Current;
                    /// Except character passive
                    if (cPair.Key == App.Enum.STAT_TARGET.UNIT)
                    {
                        continue;
                    }
                    System.Collections.Generic.Dictionary<App.Enum.STATS, float>.Enumerator sEtor;
                    sEtor = cPair.Value.GetEnumerator();
                    while (sEtor.MoveNext())
                    {
                        System.Collections.Generic.KeyValuePair<App.Enum.STATS, float> sPair = sEtor.Current;
                        /// Account passive
                        stats.account[sPair.Key] += sPair.Value;
                    }
                    sEtor.Dispose();
                }
                cEtor.Dispose();
            }
            chEtor.Dispose();
            /// Account costume map
            System.Collections.Generic.Dictionary<string, Costume>.Enumerator coEtor;
            coEtor = account.costumeMap.GetEnumerator();
            System.Int64 now = Global.Utils.Secs();
            System.Collections.Generic.Dictionary<int, bool> costumeGid = new System.Collections.Generic.Dictionary<int, bool>();
            while (coEtor.MoveNext())
            {
                Costume cos = coEtor.Current.Value;
                // Costumes whose ttl lies before the current time in seconds have expired and are
                // skipped.
                if (cos.ttl < now)
                {
                    continue;
                }
                /// Costume row inspection
                if (!Table.Manager.Inst.Data.pCostume.Items.ContainsKey(cos.idx))
                {
                    continue;
                }
                Sheet.Costume.Item cRow = Table.Manager.Inst.Data.pCostume.Items[cos.idx];
                /// Costume ability row inspection
                if (!Table.Manager.Inst.GenData.CostumeAblility.ContainsKey(cRow.Costume_GID))
                {
                    continue;
                }
                /// Avoid costume duplicate
                if (costumeGid.ContainsKey(cRow.Costume_GID))
                {
                    continue;
                }
                costumeGid[cRow.Costume_GID] = true;
                /// Costume row inspection
                if (!Table.Manager.Inst.Data.pCostume.Items.ContainsKey(cos.idx))
                {
                    continue;
                }
                /// Costume ability list
                List<Sheet.Costume_Ability.Item> aList;
                aList = Table.Manager.Inst.GenData.CostumeAblility[cRow.Costume_GID];
                /// Costume passive value
                for (int i = 0, iEnd = aList.Count; i < iEnd; ++i)
                {
                    Sheet.Costume_Ability.Item cai = aList[i];
                    // Target 1 abilities go straight to that character's stats, creating its entry
                    // if needed; every other target goes to the account totals.
                    if (cai.Target == 1)
                    {
                        if (!stats.chars.ContainsKey(cRow.Character))
                        {
                            stats.chars.Add(cRow.Character, new Result.Character());
                        }
                        Result.Character ch = stats.chars[cRow.Character];
                        ch.stats[(App.Enum.STATS)cai.Type] += cai.Parameter;
                    }
                    else
                    {
                        stats.account[(App.Enum.STATS)cai.Type] += cai.Parameter;
                    }
                    /// Costume passive by target
                    if (!stats.costume.ContainsKey(cRow.Character))
                    {
                        stats.costume.Add(cRow.Character, new Result.TargetGroup());
                    }
                    Result.TargetGroup cotgMap = stats.costume[cRow.Character];
                    App.Enum.STAT_TARGET target = (App.Enum.STAT_TARGET)cai.Target;
                    if (!cotgMap.ContainsKey(target))
                    {
                        cotgMap.Add(target, new Stats());
                    }
                    cotgMap[target][(App.Enum.STATS)cai.Type] += cai.Parameter;
                }
            }

            /// Account shops map
            System.Collections.Generic.Dictionary<string, Shop>.Enumerator shEtor;
            shEtor = account.shops.GetEnumerator();
            while (shEtor.MoveNext())
            {
                Shop sh = shEtor.Current.Value;
                if (!Table.Manager.Inst.Data.pShop.Items.ContainsKey(sh.Index))
                {
                    continue;
                }
                Sheet.Shop.Item item = Table.Manager.Inst.Data.pShop.Items[sh.Index];
                // A shop with a positive Lifetime counts only while sh.TTL is nonzero; a shop
                // without one counts whenever it is owned.
                if (item.Lifetime > 0 && sh.TTL == 0)
                {
                    continue;
                }
                App.Enum.SHOP_BUFF type = (App.Enum.SHOP_BUFF)item.Type;
                switch (type)
                {
                    /// Time up use max value
                    case App.Enum.SHOP_BUFF.TIME_SCALE_UP:
                        // TIME_SCALE_UP keeps the largest Shop_Par among shops instead of a sum.
                        if(stats.shops[type] < item.Shop_Par)
                        {
                            stats.shops[type] = item.Shop_Par;
                        }
                        break;
                    // Fever rate stacks linearly by level; for example, Init 5, Inc 1 and level 3
                    // give 7. The max jem and auto click values are assigned, so the last such
                    // shop enumerated decides them.
                    case App.Enum.SHOP_BUFF.FEVER_RATE_UP:
                        stats.shops[type] += item.Reward_Init + item.Reward_Inc * (sh.Level - 1);
                        stats.shops[App.Enum.SHOP_BUFF.FEVER_MAX_JEM] = item.Reward_par[0] * sh.Level;
                        stats.shops[App.Enum.SHOP_BUFF.FEVER_AUTO_CLICK] = item.Reward_par[1] * sh.Level;
                        break;
                    default:
                        // Other buffs stack across shops as Reward_Init + Reward_Inc * (Level -
                        // 1).
                        stats.shops[type] += item.Reward_Init + item.Reward_Inc * (sh.Level - 1);
                        break;
                }
            }
            shEtor.Dispose();

            float qct = 0;
            // Reborn count times the reward, then capped; for example, count 4 with reward 30 and
            // max 100 gives 120, cut to 100.
            qct = account.reborn.count * TableConst.Instance.REBORN_QUEST_COOLTIME_REWARD;
            float qctMax = TableConst.Instance.REBORN_QUEST_COOLTIME_REWARD_MAX;
            qct = qct < qctMax ? qct : qctMax;
            stats.account[App.Enum.STATS.QUEST_TIME] += qct;
        }

        /// <summary>
        /// Builds each character's final stats from the account totals, the UNIT bonuses of the
        /// weapon bucket for its UnitType and its own UNIT passives. These add on top of any
        /// costume bonuses already stored there.
        /// </summary>
        protected void character(Account account, Result stats)
        {
            Dictionary<string, Character>.Enumerator chEtor;
            chEtor = account.characters.GetEnumerator();
            while (chEtor.MoveNext())
            {
                // Character keys are strings converted to int, and Convert.ToInt32 throws on a
                // non-numeric key.
                int charIdx = System.Convert.ToInt32(chEtor.Current.Key);
                // An entry created here has an empty passive map, so the passive step below adds
                // nothing for it.
                if (!stats.chars.ContainsKey(charIdx))
                {
                    stats.chars.Add(charIdx, new Result.Character());
                }
                Result.Character sch = stats.chars[charIdx];

                /// Account -> char
                Dictionary<App.Enum.STATS, float>.Enumerator aEtor;
                // Account totals are copied into every character, which is why account() has to
                // finish first.
                aEtor = stats.account.GetEnumerator();
                while (aEtor.MoveNext())
                {
                    System.Collections.Generic.KeyValuePair<App.Enum.STATS, float> aPair = aEtor.Current;
                    sch.stats[aPair.Key] += aPair.Value;
                }
                aEtor.Dispose();
                /// Weapon -> char
                if (Table.Manager.Inst.Data.pCharacter.Items.ContainsKey(charIdx))
                {
                    int unitType = Table.Manager.Inst.Data.pCharacter.Items[charIdx].UnitType;
                    // A unit type without a weapon bucket gets an empty Weapon, so the weapon
                    // steps below add nothing.
                    Result.Weapon w = stats.weaponMap.ContainsKey(unitType) ? stats.weaponMap[unitType] : new Result.Weapon();
                    Result.TargetGroup targets = w.collection;
                    if (targets.ContainsKey(App.Enum.STAT_TARGET.UNIT))
                    {
                        Dictionary<App.Enum.STATS, float>.Enumerator sEtor;
                        sEtor = targets[App.Enum.STAT_TARGET.UNIT].GetEnumerator();
                        while (sEtor.MoveNext())
                        {
                            System.Collections.Generic.KeyValuePair<App.Enum.STATS, float> sPair;
                            sPair = sEtor.Current;
                            sch.stats[sPair.Key] += sPair.Value;
                        }
                        sEtor.Dispose();
                    }
                    for (int i = 0, iEnd = w.equip.Count; i < iEnd; ++i)
                    {
                        CStat item = w.equip[i];
                        // Equip bonuses aimed at other targets were already counted in account().
                        if (item.Target != App.Enum.STAT_TARGET.UNIT)
                        {
                            continue;
                        }
                        sch.stats[item.Type] += item.Value;
                    }
                }
                /// Char passive -> char
                if (sch.passive.ContainsKey(App.Enum.STAT_TARGET.UNIT))
                {
                    Dictionary<App.Enum.STATS, float>.Enumerator sEtor;
                    sEtor = sch.passive[App.Enum.STAT_TARGET.UNIT].GetEnumerator();
                    while (sEtor.MoveNext())
                    {
                        System.Collections.Generic.KeyValuePair<App.Enum.STATS, float> sPair;
                        sPair = sEtor.Current;
                        sch.stats[sPair.Key] += sPair.Value;
                    }
                    sEtor.Dispose();
                }
            }
            chEtor.Dispose();
        }

        /// <summary>
        /// Works like character() but for helpers, with the unit type read from the helper table.
        /// </summary>
        protected void helper(Account account, Result stats)
        {
            Dictionary<string, Helper>.Enumerator heEtor;
            heEtor = account.helpers.GetEnumerator();
            while (heEtor.MoveNext())
            {
                int charIdx = System.Convert.ToInt32(heEtor.Current.Key);
                if (!stats.chars.ContainsKey(charIdx))
                {
                    stats.chars.Add(charIdx, new Result.Character());
                }
                Result.Character sch = stats.chars[charIdx];

                /// Account -> char
                Dictionary<App.Enum.STATS, float>.Enumerator aEtor;
                aEtor = stats.account.GetEnumerator();
                while (aEtor.MoveNext())
                {
                    System.Collections.Generic.KeyValuePair<App.Enum.STATS, float> aPair = aEtor.Current;
                    sch.stats[aPair.Key] += aPair.Value;
                }
                aEtor.Dispose();
                /// Weapon -> char
                if (Table.Manager.Inst.Data.pHelper.Items.ContainsKey(charIdx))
                {
                    int unitType = Table.Manager.Inst.Data.pHelper.Items[charIdx].UnitType;
                    Dictionary<int, Result.Weapon>.Enumerator wEtor;
                    wEtor = stats.weaponMap.GetEnumerator();
                    // Scanning for the matching key gives the same bucket as the direct lookup in
                    // character(), since each unit type has at most one bucket.
                    while (wEtor.MoveNext())
                    {
                        if (wEtor.Current.Key != unitType)
                        {
                            continue;
                        }
                        Result.Weapon w = wEtor.Current.Value;
                        Result.TargetGroup targets = w.collection;
                        if (targets.ContainsKey(App.Enum.STAT_TARGET.UNIT))
                        {
                            Dictionary<App.Enum.STATS, float>.Enumerator sEtor;
                            sEtor = targets[App.Enum.STAT_TARGET.UNIT].GetEnumerator();
                            while (sEtor.MoveNext())
                            {
                                System.Collections.Generic.KeyValuePair<App.Enum.STATS, float> sPair;
                                sPair = sEtor.Current;
                                sch.stats[sPair.Key] += sPair.Value;
                            }
                            sEtor.Dispose();
                        }
                        for (int i = 0, iEnd = w.equip.Count; i < iEnd; ++i)
                        {
                            CStat item = w.equip[i];
                            if (item.Target != App.Enum.STAT_TARGET.UNIT)
                            {
                                continue;
                            }
                            sch.stats[item.Type] += item.Value;
                        }
                    }
                    wEtor.Dispose();
                }
                /// Char passive -> char
                if (sch.passive.ContainsKey(App.Enum.STAT_TARGET.UNIT))
                {
                    Dictionary<App.Enum.STATS, float>.Enumerator sEtor;
                    sEtor = sch.passive[App.Enum.STAT_TARGET.UNIT].GetEnumerator();
                    while (sEtor.MoveNext())
                    {
                        System.Collections.Generic.KeyValuePair<App.Enum.STATS, float> sPair;
                        sPair = sEtor.Current;
                        sch.stats[sPair.Key] += sPair.Value;
                    }
                    sEtor.Dispose();
                }
            }
            heEtor.Dispose();
        }

        #region static
        /// <summary>
        /// Sums a weapon passive over grade tiers 0 to iGrade of the level-up row. Lv_Cap[g] is the
        /// cumulative level cap of tier g, and remain is how many of the weapon's levels fall
        /// inside that tier.
        /// </summary>
        public static float GetWeaponValue(int iGrade, int iLevel, Sheet.ArmsLvUp.Item pArmLvUp, Sheet.ArmsPassive.Item pArmsPassive)
        {
            App.Enum.STATS type = (App.Enum.STATS)pArmsPassive.Type;
            int lastLv = 0;
            float value = 0;
            for (int g = 0; g <= pArmLvUp.Lv_Cap.Count; ++g)
            {
                if (iGrade < g) { break; }
                int cLv = pArmLvUp.Lv_Cap[g];
                // remain = min(cap, level) - previous cap. It is zero or negative once the level
                // is below the tier's start, and from then on a tier adds only its base value.
                int remain = (cLv <= iLevel ? cLv : iLevel) - lastLv;
                lastLv = cLv;
                // ADH types add Base_Value[g] for each tier above 0, then Base_Value[0] *
                // remain^ADH_Par[g]. For example, cap 10, level 4, ADH_Par 0.5 and Base_Value[0]
                // 10 give 10 * 4^0.5 = 20.
                if (ADH.IndexOf(type) >= 0)
                {
                    float impact = pArmLvUp.ADH_Par[g];
                    if (g > 0)
                    {
                        value += pArmsPassive.Base_Value[g];
                    }
                    if (remain <= 0)
                    {
                        continue;
                    }
                    value += pArmsPassive.Base_Value[0] * (remain > 1 ? Mathf.Pow(remain, impact) : 1);
                }
                else
                {
                    // Linear types add Base_Value[g] for every tier plus Upgrade_Value[g] per
                    // level, and tier 0 subtracts one because level 1 is the base. With Lv_Cap
                    // [10, 20], grade 1, level 15, Base_Value [5, 3] and Upgrade_Value [1, 2],
                    // tier 0 gives 5 + 1 * 9 = 14 and tier 1 adds 3 + 2 * 5, for a total of 27.
                    value += pArmsPassive.Base_Value[g];
                    if (remain <= 0)
                    {
                        continue;
                    }
                    int baseLv = g > 0 ? 0 : 1;
                    value += pArmsPassive.Upgrade_Value[g] * (remain - baseLv);
                }
            }
            return value;
        }
        #endregion
    }
}
