/*
 * Maps every account level from 1 up to the highest sheet level to the sheet row in effect at that
 * level. It also exposes values for the user's current party level, which each property clamps to
 * maxLv first, so levels beyond the table reuse its last row.
 */
using System.Collections.Generic;
using UnityEngine;
using Table.Sheet;
using Core.Utils;

namespace Table
{
	namespace Ganerate
	{
		public class AccountLvMap : Dictionary<int, AccountLv.Item>
		{
			protected int maxLv = 0;

			public AccountLvMap(Data data)
			{
				int from = 1;
				AccountLv.Item prev = null;
				foreach (KeyValuePair<int, AccountLv.Item> kvp in data.pAccountLv.Items)
				{
					// Fills levels the sheet skips with the previous row. For example, rows at 1
					// and 5 make 2, 3 and 4 point to row 1, and levels below the first row get
					// null.
					for (int i = from; i < kvp.Value.AccountLevel; i++)
					{
						this[i] = prev;
					}

					this[kvp.Value.AccountLevel] = kvp.Value;
					from = kvp.Value.AccountLevel + 1;
					prev = kvp.Value;

					if (maxLv < kvp.Value.AccountLevel) maxLv = kvp.Value.AccountLevel;
				}
			}

			public int ArmBoxLv
			{
				get
				{
					int lv = Global.Data.User.PartyLv;
					if (lv > maxLv) lv = maxLv;
					// Falls back to a configured default when the clamped level has no entry.
					if (!ContainsKey(lv)) return (int)eBaseConst.ArmBoxLvDef;
					return this[lv].Armsbox_Lv;
				}
			}

			public int PartyLv
			{
				get 
				{
					int lv = Global.Data.User.PartyLv;
					if (lv > maxLv) lv = maxLv;
					return lv;
				}
			}

			public float SoulIncrease
			{
				get
				{
					int lv = Global.Data.User.PartyLv;
					if (lv > maxLv) lv = maxLv;
					if (!ContainsKey(lv)) return 0;
					return this[lv].Soul_Increase;
				}
			}

			public float BoxDesc
			{
				get 
				{
					int lv = Global.Data.User.PartyLv;
					if (lv > maxLv) lv = maxLv;
					if (!ContainsKey(lv)) return 0;
					return this[lv].Armsbox_Desc;
				}
			}

			public int CharLvMax
			{
				get { 
					int lv = Global.Data.User.PartyLv;
					if (lv > maxLv) lv = maxLv;
					if (!ContainsKey(lv)) return 0;
					return this[lv].Char_Lv_Max;
				}
			}
		}
	}
}
