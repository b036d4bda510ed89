/*
 * Works out the current game speed multiplier and how long the boost behind it lasts. GetSpeed
 * ranks the sources: shop buffs for triple and double speed first, then the TIME_SCALE_UP buff
 * value looked up in the generated GameSpeed table, then any period purchase still running, and
 * leaves the speed, a source type and, for a purchase, an end date in fields. GetCurrentSpeed and
 * GetReversCurrentSpeed map that speed onto inspector values, and GetTime reads the stored type to
 * find the remaining time, calling GetSpeed again once nothing is left. Start must run before
 * GetSpeed meets a running period purchase.
 */
using System.Collections.Generic;

namespace App.UI
{
    public class GameSpeed
	{
        /// <summary>
        /// Source of the current speed as GetTime reads it: 1 for a table speed from the
        /// TIME_SCALE_UP buff, 2 for the triple or double speed buffs or a running period purchase.
        /// GetSpeed does not reset it, so a call that sets neither keeps the last value.
        /// </summary>
        private int type;
        private int speed;
        /// <summary>
        /// Starts at construction time, so until a period purchase sets it the countdown in GetTime
        /// is already at or below zero.
        /// </summary>
        private System.DateTime endDate = Global.Utils.ToLocalTime();
        /// <summary>
        /// Lookup key for the period purchase speed, filled by Start by rounding Game_Speed_2 to
        /// one decimal, e.g. 2.04 becomes "2".
        /// </summary>
        private string __GetSpeed_Speed_2 = string.Empty;
        private double realSpd;
        /// <summary>
        /// Scratch state for GetSpeed, overwritten on every call.
        /// </summary>
        Dictionary<int, Table.Sheet.Billing.Item>.Enumerator _GetSpeed_it;
        Table.Sheet.Billing.Item _GetSpeed_Val;
        System.DateTime _GetSpeed_dtNow;
        string keySpd = string.Empty;
        App.Net.IAP _GetSpeed_iap = null;
        /// <summary>
        /// Keys into the GameSpeed table for the three TIME_SCALE_UP values GetSpeed recognises.
        /// </summary>
        private string _GetSpeedKeySpd_1 = "1";
		private string _GetSpeedKeySpd_1_5 = "1.5";
		private string _GetSpeedKeySpd_2_25 = "2.25";

		/// <summary>
		/// Only the buff-value path of GetSpeed updates it: cleared first, then set from
		/// GoodsOption[1] of each running period purchase, so the last one seen decides; the triple
		/// and double buff paths leave it as it was.
		/// </summary>
		public bool diaBonus { get; set; }

        public GameSpeed()
        {
        }

        public void Start()
        {
            __GetSpeed_Speed_2 = System.Math.Round((double)Core.Utils.Singleton<TableConst>.Instance.Game_Speed_2, 1).ToString();
		}

        public float GetReversCurrentSpeed()
        {
			// When the battle ignores time buffs, the base speed is used whatever GetSpeed would
			// return.
			if(Global.Manager.Battle.Now.IgnoreTimeBuff)
			{
				return GlobalInspector.Instance.GAMESPEED_X1_;
			}

            // Speeds other than 1, 2 or 3 fall through to the base value, e.g. a table speed of 4.
            switch (this.GetSpeed())
            {
                case 1:
                    return GlobalInspector.Instance.GAMESPEED_X1_;
                case 2:
                    return GlobalInspector.Instance.GAMESPEED_X2_;
                case 3:
                    return GlobalInspector.Instance.GAMESPEED_X3_;
            }
            return GlobalInspector.Instance.GAMESPEED_X1_;
        }

        public float GetCurrentSpeed()
        {
			if(Global.Manager.Battle.Now.IgnoreTimeBuff)
			{
				return GlobalInspector.Instance.GAMESPEED_X1;
			}

            // Same mapping as GetReversCurrentSpeed, but onto the inspector's other set of speed
            // values.
            switch (this.GetSpeed())
            {
                case 1:
                    return GlobalInspector.Instance.GAMESPEED_X1;
                case 2:
                    return GlobalInspector.Instance.GAMESPEED_X2;
                case 3:
                    return GlobalInspector.Instance.GAMESPEED_X3;
            }
            return GlobalInspector.Instance.GAMESPEED_X1;
        }

        public int GetSpeed()
        {
            // Starts from 1 on every call, so the buff-value path returns 1 when no table lookup
            // succeeds.
            this.speed = 1;
            if (Global.Data.User.CheckShopBuff(Enum.SHOP_BUFF.TIME_SCALE_UP_3))
            {
                this.type = 2;
                this.speed = 3;
            }
            else if (Global.Data.User.CheckShopBuff(Enum.SHOP_BUFF.TIME_SCALE_UP_2))
            {
                this.type = 2;
                this.speed = 2;
            }
            else
            {
                diaBonus    		= false;
                // The buff value is compared exactly, so only 1, 1.5 and 2.25 pick their own keys;
                // e.g. 1.2 falls back to key "1".
                realSpd     		= Global.Data.User.ShopBuff[Enum.SHOP_BUFF.TIME_SCALE_UP];

                if (realSpd == 1)
                {
                    keySpd			= _GetSpeedKeySpd_1;
                }
				else if (realSpd == 1.5)
                {
                    keySpd			= _GetSpeedKeySpd_1_5;
                }
				else if (realSpd == 2.25)
                {
                    keySpd			= _GetSpeedKeySpd_2_25;
                }
                else
                {
                    keySpd			= _GetSpeedKeySpd_1;
                }

                // Without generated table data nothing else can be looked up, so speed 1 is
                // returned with type left from earlier calls.
                if (Core.Utils.Singleton<Table.Manager>.Inst.GenData == null)
                    return this.speed;

                // A key missing from the table leaves speed at 1 and type unchanged.
                if (Core.Utils.Singleton<Table.Manager>.Inst.GenData.GameSpeed.ContainsKey(keySpd))
                {
                    this.type       = 1;
                    this.speed      = Core.Utils.Singleton<Table.Manager>.Inst.GenData.GameSpeed[keySpd].speed;
                }

                _GetSpeed_it        = Core.Utils.Singleton<Table.Manager>.Inst.GenData.PeriodIap.GetEnumerator();
                _GetSpeed_dtNow     = Global.Utils.ToLocalTime();

                // Each period product the user bought whose stored date is still ahead of now
                // counts as running.
                while (_GetSpeed_it.MoveNext())
                {
                    _GetSpeed_Val   = _GetSpeed_it.Current.Value;

                    if (!Global.Data.User.IAPHistory.ContainsKey(_GetSpeed_Val.ProductID))
                        continue;

                    _GetSpeed_iap   = Global.Data.User.IAPHistory[_GetSpeed_Val.ProductID];
                    if (_GetSpeed_dtNow < _GetSpeed_iap.Date)
                    {
                        keySpd      = __GetSpeed_Speed_2;

                        // A running purchase only raises the speed, e.g. table speed 2 against a
                        // purchase speed 3 gives 3 and takes the purchase's end date.
                        if (this.speed < Core.Utils.Singleton<Table.Manager>.Inst.GenData.GameSpeed[keySpd].speed)
                        {
                            this.speed      = Core.Utils.Singleton<Table.Manager>.Inst.GenData.GameSpeed[keySpd].speed;
                            this.endDate    = _GetSpeed_iap.Date;
                        }

                        // When the purchase speed equals the result, by raising or by a tie, the
                        // countdown switches to the purchase's end date and type 2.
                        if (this.speed == Core.Utils.Singleton<Table.Manager>.Inst.GenData.GameSpeed[keySpd].speed)
                        {
                            this.type       = 2;
                            this.endDate    = _GetSpeed_iap.Date;
                        }

                        if (_GetSpeed_Val.GoodsOption[1] > 0)
                        {
                            diaBonus        = true;
                        }
                        else
                        {
                            diaBonus        = false;
                        }
                    }
                }

                _GetSpeed_it.Dispose();
            }

            return this.speed;
        }
        /// <summary>
        /// Returns seconds of boost left for the source recorded in type; any other type gives 0
        /// and triggers a recompute.
        /// </summary>
        public float GetTime()
        {
            float t = 0;
            switch (this.type)
            {
                case 1:
                    // Table speed 3 sums the TTLs of one group of buff shop entries, any other
                    // table speed sums a second group; absent items add nothing.
                    if (this.speed == 3)
                    {
                        if (Global.Manager.UI.Data.BuffShop[28].BuffShopItem != null)
                        {
                            t = Global.Manager.UI.Data.BuffShop[28].BuffShopItem.TTL;
                        }
                        if (Global.Manager.UI.Data.BuffShop[29].BuffShopItem != null)
                        {
                            t += Global.Manager.UI.Data.BuffShop[29].BuffShopItem.TTL;
                        }
                        if (Global.Manager.UI.Data.BuffShop[31].BuffShopItem != null)
                        {
                            t += Global.Manager.UI.Data.BuffShop[31].BuffShopItem.TTL;
                        }
                        if (Global.Manager.UI.Data.BuffShop[32].BuffShopItem != null)
                        {
                            t += Global.Manager.UI.Data.BuffShop[32].BuffShopItem.TTL;
                        }
                        if (Global.Manager.UI.Data.BuffShop[33].BuffShopItem != null)
                        {
                            t += Global.Manager.UI.Data.BuffShop[33].BuffShopItem.TTL;
                        }
                        if (Global.Manager.UI.Data.BuffShop[34].BuffShopItem != null)
                        {
                            t += Global.Manager.UI.Data.BuffShop[34].BuffShopItem.TTL;
                        }
                    }
                    else
                    {
                        if (Global.Manager.UI.Data.BuffShop[11].BuffShopItem != null)
                        {   //환생
                            t += Global.Manager.UI.Data.BuffShop[11].BuffShopItem.TTL;
                        }
                        if (Global.Manager.UI.Data.BuffShop[12].BuffShopItem != null)
                        {   //복귀
                            t += Global.Manager.UI.Data.BuffShop[12].BuffShopItem.TTL;
                        }
                        if (Global.Manager.UI.Data.BuffShop[18].BuffShopItem != null)
                        {   //복귀 15레벨미만
                            t += Global.Manager.UI.Data.BuffShop[18].BuffShopItem.TTL;
                        }
						if (Global.Manager.UI.Data.BuffShop[26].BuffShopItem != null)
                        {   //첫결제
                            t += Global.Manager.UI.Data.BuffShop[26].BuffShopItem.TTL;
                        }

                        if (Global.Manager.UI.Data.BuffShop[30].BuffShopItem != null)
                        {   //환생2단계
                            t += Global.Manager.UI.Data.BuffShop[30].BuffShopItem.TTL;
                        }
                        if (Global.Manager.UI.Data.BuffShop[35].BuffShopItem != null)
                        {   //복귀2단계
                            t += Global.Manager.UI.Data.BuffShop[35].BuffShopItem.TTL;
                        }
                    }
                    break;
                case 2:
                    // For speed 2 or 3 the countdown is skipped and t starts at 0; otherwise it is
                    // the seconds to endDate, e.g. 90 seconds ahead gives 90.
                    if (this.speed != 2 && this.speed != 3)
                    {//2배속, 3배속이 아닐때만 시간 연산

                        t = (float)(endDate - Global.Utils.ToLocalTime()).TotalSeconds;
                    }

					// A subscription time buff of either listed kind replaces the countdown with
					// its TTL; if several match, the last one enumerated wins.
					var _GetSpeedIt					= Global.Data.User.SubscriptionTimeBuff.GetEnumerator();
					while(_GetSpeedIt.MoveNext())
					{
						if(_GetSpeedIt.Current.Index == (int)Enum.SHOP_BUFF.INFINITE_GAME_SPEED)
						{
							t							= _GetSpeedIt.Current.TTL;
						}
						else if(_GetSpeedIt.Current.Index == (int)Enum.SHOP_BUFF.SUBSCRIPTION_TIME_SCALE_UP)
						{
							t							= _GetSpeedIt.Current.TTL;
						}
					}
                    break;
            }

            // Nothing left means the boost ran out, so the speed is recomputed for later calls and
            // negatives are clamped to 0.
            if(t <= 0)
            {
                GetSpeed();
                t = 0;
            }

            return t;
        }

        /// <summary>
        /// Returns the remaining time for one boost kind; an order not listed returns 0.
        /// </summary>
        public float GetTimeSpeed(Enum.SPEED_ORDER orderType)
        {
            float t = 0;
            switch (orderType)
            {
				case Enum.SPEED_ORDER.SPEED_KAMOR:
					t                           = Global.Data.User.GetSubscriptionTime(Enum.SHOP_BUFF.HELER_SKILL_MAX_GAUGE);
					break;
                case Enum.SPEED_ORDER.SPEED_HELER_SKILL_MAX_GAUGE:
                    t                           = Global.Data.User.GetSubscriptionTime(Enum.SHOP_BUFF.HELER_SKILL_MAX_GAUGE);
                    break;
                case Enum.SPEED_ORDER.SPEED_AUTO_FEVER:
                    t                           = Global.Data.User.GetSubscriptionTime(Enum.SHOP_BUFF.AUTO_FEVER);
                    break;
                case Enum.SPEED_ORDER.SPEED_WELCOME_1:
                    if (Global.Manager.UI.Data.BuffShop[29].BuffShopItem != null)
                    {
                        t = Global.Manager.UI.Data.BuffShop[29].BuffShopItem.TTL;
                    }
                    break;
                case Enum.SPEED_ORDER.SPEED_WELCOME_2:
                    if (Global.Manager.UI.Data.BuffShop[31].BuffShopItem != null)
                    {
                        t = Global.Manager.UI.Data.BuffShop[31].BuffShopItem.TTL;
                    }
                    break;
                // Sums a subset of GetTime's speed 3 group; entries 29 and 31 are reported
                // separately by the two welcome orders.
                case Enum.SPEED_ORDER.SPPED_3:
                    if (Global.Manager.UI.Data.BuffShop[32].BuffShopItem != null)
                    {
                        t += Global.Manager.UI.Data.BuffShop[32].BuffShopItem.TTL;
                    }
                    if (Global.Manager.UI.Data.BuffShop[33].BuffShopItem != null)
                    {
                        t += Global.Manager.UI.Data.BuffShop[33].BuffShopItem.TTL;
                    }
                    if (Global.Manager.UI.Data.BuffShop[34].BuffShopItem != null)
                    {
                        t += Global.Manager.UI.Data.BuffShop[34].BuffShopItem.TTL;
                    }
                    break;
                // Sums the same entries as GetTime's table path below speed 3, so the two totals
                // match.
                case Enum.SPEED_ORDER.SPEED_2:
                    if (Global.Manager.UI.Data.BuffShop[11].BuffShopItem != null)
                    {   //환생
                        t += Global.Manager.UI.Data.BuffShop[11].BuffShopItem.TTL;
                    }
                    if (Global.Manager.UI.Data.BuffShop[12].BuffShopItem != null)
                    {   //복귀
                        t += Global.Manager.UI.Data.BuffShop[12].BuffShopItem.TTL;
                    }
                    if (Global.Manager.UI.Data.BuffShop[18].BuffShopItem != null)
                    {   //복귀 15레벨미만
                        t += Global.Manager.UI.Data.BuffShop[18].BuffShopItem.TTL;
                    }
                    if (Global.Manager.UI.Data.BuffShop[26].BuffShopItem != null)
                    {   //첫결제
                        t += Global.Manager.UI.Data.BuffShop[26].BuffShopItem.TTL;
                    }
                    if (Global.Manager.UI.Data.BuffShop[30].BuffShopItem != null)
                    {   //환생2단계
                        t += Global.Manager.UI.Data.BuffShop[30].BuffShopItem.TTL;
                    }
                    if (Global.Manager.UI.Data.BuffShop[35].BuffShopItem != null)
                    {   //복귀2단계
                        t += Global.Manager.UI.Data.BuffShop[35].BuffShopItem.TTL;
                    }
                    break;
            }

            return t;
        }
        
        /// <summary>
        /// True as soon as one successful purchase of a period product still has its date ahead of
        /// now; purchases in any other state are skipped.
        /// </summary>
        public bool IsPeriodSpd()
        {
            var e = Global.Data.User.IAPHistory.GetEnumerator();
            var dtNow = Global.Utils.ToLocalTime();
            
            while (e.MoveNext())
            {
                var p = e.Current;
                if (p.Value.State != (int)Table.Enum.iapState.SUCCESS)
                    continue;

                if (!Core.Utils.Singleton<Table.Manager>.Inst.GenData.PeriodIap.ContainsKey(p.Value.ProuctId))
                    continue;

                if (dtNow < p.Value.Date)
                {
                    return true;
                }
            }
            
            return false;
        }
    }
}
