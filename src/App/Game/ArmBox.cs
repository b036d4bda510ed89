/*
 * Applies a server reward list to Global.Data.User. ApplyRewardList passes each item in order to
 * ApplyReward. ApplyReward picks an asset, ticket, inventory, character, helper, costume or
 * shop-buff call by the item's type, and decodes JSON from _result where a type carries its detail
 * there. Stats are recomputed once, after the whole list.
 */
using System;
using Core.Utils;
using App.Enum;
using App.Net;

namespace App.Game
{
	/// <summary>
	/// 상자, 상점, 우편, 튜토리얼... 서버가 준 보상 목록을 내 정보에 넣는다 (Global.Box.Arms).
	/// </summary>
	public class ArmBox
	{
		/// <summary>
		/// 무기 상자 보상 (RewardItem._result).
		/// </summary>
		public class RewardBox
		{
			/// <summary>
			/// Box id and count, decoded from the _result JSON of an ARMS_BOX item.
			/// </summary>
			public int idx;
			public int count;
		}

		/// <summary>
		/// A null list changes nothing, but an empty one still reaches ModifyStats.
		/// </summary>
		public void ApplyRewardList(RewardList rewardList)
		{
			if (rewardList == null)
				return;

			for (int i = 0; i < rewardList.Count; ++i)
			{
				ApplyReward(rewardList[i]);
			}

			Global.Data.User.ModifyStats();
		}

		protected void ApplyReward(RewardItem item)
		{
			App.Data.User user = Global.Data.User;

			// A type with no case here is skipped without any notice.
			switch ((REWARD_TYPE)item.type)
			{
				case REWARD_TYPE.GOLD:
					user.Assets[ASSET.GOLD].Calculator(item.count);
					break;
				case REWARD_TYPE.DIAMOND:
					user.Assets[ASSET.DIAMOND].Calculator(item.count);
					break;
				case REWARD_TYPE.STONE:
					user.Assets[ASSET.STONE].Calculator(item.count);
					break;
				case REWARD_TYPE.KARMA:
					user.Assets[ASSET.KARMA].Calculator(item.count);
					break;
				case REWARD_TYPE.PVP_COIN:
					user.Assets[ASSET.PVP_COIN].Calculator(item.count);
					break;
				case REWARD_TYPE.RAID_POINT:
					user.Assets[ASSET.RAID_POINT].Calculator(item.count);
					break;
				case REWARD_TYPE.PVP_TICKET:
					user.PvPTicket.AddTicket(item.count);
					break;
				case REWARD_TYPE.DUNGEON_TICKET:
					user.DungeonTicket.AddTicket(item.count);
					break;
				case REWARD_TYPE.WEAPON:
				case REWARD_TYPE.ARMS:
					user.AddWeaponInven(item.value, item.count);
					break;
				case REWARD_TYPE.ARMS_BOX:
					// Without _result, the box id and count come from the item's value and count
					// instead.
					if (item._result != null)
					{
						RewardBox box = NJson.Decode<RewardBox>(item._result);
						user.AddBoxInven(box.idx, box.count);
					}
					else
					{
						user.AddBoxInven(item.value, item.count);
					}
					break;
				case REWARD_TYPE.CHARACTER:
					user.AddPC(item.value);
					break;
				case REWARD_TYPE.HELPER:
					user.AddHelper(item.value);
					break;
				case REWARD_TYPE.COSTUME:
					user.CostumeMap.Set(NJson.Decode<Costume>(item._result));
					break;
				case REWARD_TYPE.SHOP_BUFF:
					// The JSON is decoded as ShopReward but read through Shop, for its Index,
					// Level, TTL and CoolTime.
					Shop shop = NJson.Decode<ShopReward>(item._result);
					user.UpgradeShopBuff(shop.Index, shop.Level, shop.TTL, shop.CoolTime);
					break;
				case REWARD_TYPE.PERMANENT_SHOP_BUFF:
				case REWARD_TYPE.REFUND_ASSET:
					// 이미 가진 버프면 다이아로 돌려받는다
					if (item._result != null)
					{
						RefundAsset refund = NJson.Decode<RefundAsset>(item._result);
						user.UpgradeShopBuff(refund._i, refund._l, refund._t, refund._c);
						// The refund's diamond field is added after the buff upgrade, and a null
						// _result applies nothing.
						user.Assets[ASSET.DIAMOND].Calculator(refund.diamond);
					}
					break;
			}
		}
	}
}
