/*
 * Splits the used account-level rows into groups of at most 16 and reports which group a given
 * level has reached. Items is built once from the level sheet, and GetIconGrpNum walks it group by
 * group in enumeration order.
 */
using System.Collections.Generic;
using UnityEngine;
using Table.Sheet;
using Core.Utils;

namespace Table
{
	namespace Ganerate
	{
        public class AccountIconMap
        {
            public Items items;

            public AccountIconMap(Data data)
			{
                items = new Items(data);
            }

            /// <summary>
            /// Each group whose first row's AccountLevel is at most nowLvl becomes the answer, and
            /// the inner scan stops at the first row above nowLvl. With groups for levels 1 to 16
            /// and 17 to 32, nowLvl 20 gives the second key. A level below every row keeps the
            /// default group.
            /// </summary>
            public int GetIconGrpNum(int nowLvl)
            {
                var enumer = items.GetEnumerator();
                int group = (int)AccountIconGroup.Def;
                while (enumer.MoveNext())
                {
                    var icons = enumer.Current.Value;
                    int grp = enumer.Current.Key;

                    var grpEnumer = icons.GetEnumerator();
                    while (grpEnumer.MoveNext())
                    {
                        var icon = grpEnumer.Current;
                        if (nowLvl >= icon.AccountLevel)
                        {
                            group = grp;
                        }
                        else
                        {
                            break;
                        }
                    }
                    grpEnumer.Dispose();
                }
                enumer.Dispose();
                return group;
            }


            public class Items : Dictionary<int, List<AccountLv.Item>>
			{
                public Items(Data data)
                {
                    var enumer = data.pAccountLv.Items.GetEnumerator();
                    int group = (int)AccountIconGroup.Def;

                    while (enumer.MoveNext())
                    {
                        var i = enumer.Current.Value;
                        // Unused rows take no slot in any group.
                        if (i.Use == (int)AccountLvUse.Unused)
                        {
                            continue;
                        }

                        // The check runs before adding, so the 17th used row opens key Def plus
                        // one.
                        if (this.ContainsKey(group) && this[group].Count >= 16)
                        {
                            group ++;
                        }

                        if (!this.ContainsKey(group)) this[group] = new List<AccountLv.Item>();
                        this[group].Add(i);
                    }
                }
			}
		}
	}
}
