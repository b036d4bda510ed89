/*
 * Backs a limited weapon deal whose weapon, allowed purchase count and bought count come from the
 * user's HotDeal data. GetPrice matches the weapon's RealGrade to a hot deal row, and isCanBuy and
 * BuyGoods check the diamond balance against that price. BuyGoods then queues a purchase request
 * with a caller callback. GetWeaponStats builds the weapon's passive stats grouped by apply type
 * and caches them until the deal's weapon changes.
 */
using Core.BigInt;
using Core.Utils;
using App.Net;
using System;
using System.Collections.Generic;

namespace App.UI
{
    public class HotDeal
    {
        public class StatsList : List<Stats>
        {
            public StatsList() { }

            /// <summary>
            /// Empties the list by removing the first element once for each element present at the
            /// start.
            /// </summary>
            public void ListClear()
            {
                for (int i = 0, n = this.Count; i < n; i++)
                    this.RemoveAt(0);
            }
        }

        public class Stats
        {
            public App.Enum.STATS type;
            public App.Enum.STAT_TARGET target;
            public List<float> parameter;

            public Stats()
            {
            }

            public void Init(Table.Sheet.ArmsPassive.Item data)
            {
                type = (App.Enum.STATS)data.Type;
                target = (App.Enum.STAT_TARGET)data.Target;
                parameter = data.Base_Value;
            }

            /// <summary>
            /// Only the first Base_Value entry is used as the stat value.
            /// </summary>
            public float GetValue()
            {
                return parameter[0];
            }
        }

        /// <summary>
        /// Weapon index that the cached statsList was built for.
        /// </summary>
        private int nowIdx;

        private Dictionary<App.Enum.WEAPON_APPLY, StatsList> statsList;

        public HotDeal()
        {
        }

        public int GetPrice()
        {
            var idx = Global.Data.User.HotDeal.Weapon;
            var grade = Table.Manager.Inst.Data.pArms.Items[idx].RealGrade;
            var hotDealList = Table.Manager.Inst.Data.pHotDeal.Items;
            var e = hotDealList.GetEnumerator();

            // Returns the price of the first hot deal row, in the table's enumeration order, whose
            // RealGrade matches the weapon's; returns 0 when none does.
            while (e.MoveNext())
            {
                if (e.Current.Value.RealGrade == grade)
                    return e.Current.Value.PricePerCount;
            }

            return 0;
        }

        public bool isCanBuy()
        {
            // 비용 충족 하는지 체크.
            var price = GetPrice();
            BigInteger holdCash = Global.Data.User.Assets[App.Enum.ASSET.DIAMOND].Value;
            if (holdCash < price)
                return false;

            return true;
        }

        /// <summary>
        /// Result codes: -1 when weaponIdx is not the deal's weapon, 0 when the purchase count is
        /// used up, 1 when diamonds fall short; otherwise the request is queued and the deal's
        /// weapon index is returned.
        /// </summary>
        public int BuyGoods(int weaponIdx, OnNetRecv onRecv)
        {
            var hotDealData = Global.Data.User.HotDeal;

            if (weaponIdx != hotDealData.Weapon)
                return -1;

            if (hotDealData.Buy >= hotDealData.Count)
                return 0;

            // 비용 충족 하는지 체크.
            var price = GetPrice();
            BigInteger holdCash = Global.Data.User.Assets[App.Enum.ASSET.DIAMOND].Value;
            if (holdCash < price)
                return 1;

            HotDealBuy.Req param = new HotDealBuy.Req();
            param.weapon = hotDealData.Weapon;
            // The request is only queued here; the reply reaches the caller through onRecv.
            Singleton<App.Net.ApiTrans>.Inst.AddWaitQueue(param, onRecv);

            return hotDealData.Weapon;
        }

        public StatsList GetWeaponStats(App.Enum.WEAPON_APPLY type)
        {
            // Reuses the cache while the deal's weapon is the one it was built for.
            if (this.nowIdx == Global.Data.User.HotDeal.Weapon)
                return this.statsList[type];

            if (this.statsList == null)
                this.statsList = new Dictionary<App.Enum.WEAPON_APPLY, StatsList>();
            else
            {
                this.statsList[App.Enum.WEAPON_APPLY.EQUIP].ListClear();
                this.statsList[App.Enum.WEAPON_APPLY.HAVE].ListClear();
            }

            this.nowIdx = Global.Data.User.HotDeal.Weapon;

            var armsPassive = Table.Manager.Inst.GenData.ArmsPassive[this.nowIdx];
            for (int i = 0; i < armsPassive.Count; i++)
            {
                var data = armsPassive[i];
                // Each ArmsPassive row goes into the list for its EquipPossess value, and that
                // list is created on first use.
                var applyType = (App.Enum.WEAPON_APPLY)data.EquipPossess;
                if (!this.statsList.ContainsKey(applyType))
                    this.statsList[applyType] = new StatsList();

                Stats stat = new Stats();
                stat.Init(data);
                this.statsList[applyType].Add(stat);
            }

            return this.statsList[type];
        }
    }
}
