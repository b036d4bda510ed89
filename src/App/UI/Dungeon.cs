/*
 * Keeps the selected dungeon and the state of an automatic dungeon run for the UI. SetDungeon
 * picks a dungeon from the table, clamps its level, makes it the user's current dungeon and clears
 * route and completion state; SetAutoDungeon and EndAutoStage then track stage progress until the
 * run counts as complete. Ticket price, ticket counts and the reset call read shared user data,
 * and rewards from automatic runs are collected per dungeon index until cleared.
 */
using Core.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace App.UI
{
	public class Dungeon
	{
		private bool bIsAuto;
        private int iAutoCurStageCnt;
        private int iMaxAutoStageCnt;
        private int iCompleteAutoDungeon;
        private int iAutoDungeonTickTime;
        private bool bIsAutoComplete;
        private string strdungeonGameKey = string.Empty;
		public int idx;
		public int level;
		private int maxStage;
		/// <summary>
		/// Filled by callers through RouteStartIdx; created on the first SetDungeon and emptied on
		/// each later one.
		/// </summary>
		private Dictionary<int, int> routeStartIdx;
		/// <summary>
		/// Stays null until the first SetAutoDungeonReward; the read methods allow for that, except
		/// GetAutoDungeonReward.
		/// </summary>
		private Dictionary<int, Net.RewardList> AutoDungeonRewardList;
		public bool IsAuto { get { return bIsAuto; } }

        public int AutoCurStageCnt { get { return iAutoCurStageCnt; } }

        public int MaxAutoStageCnt { get { return iMaxAutoStageCnt; } }

        public int CompleteAutoDungeon { get { return iCompleteAutoDungeon; } }

        public int AutoDungeonTickTime { get { return iAutoDungeonTickTime; } }

        public void SetCompleteAutoDungeonTime(int iTime)
		{
            this.iCompleteAutoDungeon = iTime;
		}

        public void SetAutoDungeonTickTime(int iTime)
        {
            iAutoDungeonTickTime = iTime;
        }

        public bool IsAutoComplete { get { return this.bIsAutoComplete; } }

		public int ticket { get { return Global.Data.User.DungeonTicket.Count; } }

		/// <summary>
		/// Price grows linearly with tickets already bought and is capped at Price_Max, e.g. Price
		/// 100, Price_Inc 20, BuyCount 3 gives 160, while BuyCount 12 gives 340, capped to 300; the
		/// cast truncates any fraction.
		/// </summary>
		public int ticketCost
		{
			get
			{
				int buyCount = BuyCount;
				var pContentPrice_Item		= Singleton<Table.Manager>.Inst.Data.pContentPrice.Items[1];
				float nNextPrice			= pContentPrice_Item.Price + (pContentPrice_Item.Price_Inc * buyCount);
				nNextPrice					= nNextPrice < pContentPrice_Item.Price_Max ? nNextPrice:pContentPrice_Item.Price_Max;

				if (Global.Info.Events != null)
				{
					try
					{
						int nEventPrice	= Global.Info.Events.GetPrice(Enum.SHOP_EVENT.TICKET, 1, (int)nNextPrice);
						// A zero event price means no event applies, so the table price stands; an
						// exception also falls back to it after logging.
						if (nEventPrice	!= 0)
						{
							return nEventPrice;
						}
					}
					catch (System.Exception e)
					{
						AppLogger.OnException(e, false);
					}
				}
				
				return (int)nNextPrice;
			}
		}

		public int BuyCount => Global.Data.User.DungeonTicket.BuyCount;

		public int MaxStage { get { return maxStage; } }

		public float resetRewardCost => Singleton<TableConst>.Instance.Dungeon_Reward_Reset_Price;

		public Net.Dungeon dungeon
		{
			get { return Global.Data.User.GetDungeon(Global.Data.User.CurrentDungeon); }
		}

		public Dictionary<int, int> RouteStartIdx
		{
			get
			{
				return routeStartIdx;
			}
		}

		public void SetDungeon(int idx, int level, bool bIsAuto = false)
		{
			if (routeStartIdx == null)
				routeStartIdx = new Dictionary<int, int>();

			// An unknown index leaves every field as it was.
			if (!Singleton<Table.Manager>.Inst.Data.pDungeonBasicData.Items.ContainsKey(idx))
				return;

			Table.Sheet.DungeonBasicData.Item item = Singleton<Table.Manager>.Inst.Data.pDungeonBasicData.Items[idx];
			this.idx		= idx;
			// Clamps to the table's top level, e.g. MaxDungeonLevel 10 with level 12 stores 10.
			this.level		= item.MaxDungeonLevel <= level ? item.MaxDungeonLevel : level;
            this.bIsAuto = bIsAuto;
			
			routeStartIdx.Clear();

			Global.Data.User.CurrentDungeon	= idx;
			maxStage						= 0;
            this.bIsAutoComplete = false;
		}

        public void SetAutoDungeon(int iCurStage, int iMaxStage, bool bIsCheckEndAutoStage = true)
        {
            this.iAutoCurStageCnt = iCurStage;
            this.iMaxAutoStageCnt = iMaxStage;
            if (bIsCheckEndAutoStage)
			{
                this.EndAutoStage();
            }
        }

        public void EndAutoStage()
        {
            // Completion is sticky: only SetDungeon clears it again.
            if(this.iAutoCurStageCnt >= this.iMaxAutoStageCnt)
			{
                this.bIsAutoComplete = true;
			}
        }

        public Net.Dungeon GetDungeon()
        {
            return Global.Data.User.Dungeons[this.idx];
        }

        public void SetDungeonLevel()
		{
            Global.Data.User.GetDungeon(this.idx).SetNowLevel(this.level);
		}

        public void RewardReset(Net.OnNetRecv onRecv)
        {
            // Without enough diamonds the request is not sent and onRecv is never invoked.
            if ((Core.BigInt.BigInteger)this.resetRewardCost > Global.Data.User.Assets[Enum.ASSET.DIAMOND].Value)
            {
				return;
            }

            Net.DungeonReset.Req msg = new Net.DungeonReset.Req();
            msg.idx = Global.Data.User.CurrentDungeon;
            Singleton<Net.ApiTrans>.Inst.PushSync(msg, onRecv);
        }

        public int TicketRemain()
        {
            return (int)Global.Data.User.DungeonTicket.Remain;
        }

        public string GetDungeonGameKey { get { return this.strdungeonGameKey; } }

        public void SetDungeonGameKey(string str) { this.strdungeonGameKey = str; }


        public void SetAutoDungeonReward(int nDungeonIndex, Net.RewardList Item)
		{
            if (AutoDungeonRewardList == null)
            {
                AutoDungeonRewardList = new Dictionary<int, Net.RewardList>();
            }

            // The list for an index is made on its first item, so an empty Item adds no entry and
            // rewards from repeated calls pile up.
            foreach (var AddItem in Item)
            {
                if(!AutoDungeonRewardList.ContainsKey(nDungeonIndex))
				{
                    Net.RewardList NewRewardList = new Net.RewardList();
                    NewRewardList.Add(AddItem);
                    AutoDungeonRewardList.Add(nDungeonIndex, NewRewardList);
				}
				else
				{
                    AutoDungeonRewardList[nDungeonIndex].Add(AddItem);
				}
            }
        }

        public bool IsNewAutoDungeonReward(int nDungeonIndex)
        {
            if(AutoDungeonRewardList == null || AutoDungeonRewardList.Count == 0)
			{
                return false;
			}

            if(!AutoDungeonRewardList.ContainsKey(nDungeonIndex))
			{
                return false;
			}

            if(AutoDungeonRewardList[nDungeonIndex].Count > 0)
			{
                return true;
			}

            return false;
        }

        /// <summary>
        /// Throws unless rewards were stored for this index; check IsNewAutoDungeonReward first.
        /// </summary>
        public Net.RewardList GetAutoDungeonReward(int nDungeonIndex)
        {
            return AutoDungeonRewardList[nDungeonIndex];
        }

        public void ClearAutoDungeonRewardList(int nDungeonIndex)
		{
            if(AutoDungeonRewardList != null)
			{
                // Empties every stored list but keeps the keys, so IsNewAutoDungeonReward reports
                // false for all indexes until new rewards arrive.
                foreach (var item in AutoDungeonRewardList)
                {
                    item.Value.Clear();
                }
			}
        }
    }
}
