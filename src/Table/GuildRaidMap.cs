/*
 * Indexes guild raid rows by Raid_Grade then Raid_Level.
 */
using System.Collections.Generic;
using UnityEngine;
using Table.Sheet;
using Core.Utils;

namespace Table
{
    namespace Ganerate
    {
        public class GuildRaidMap : Dictionary<int, Dictionary<int, Guild_Raid.Item>>
        {
            public GuildRaidMap(Data data)
            {
                var enumer = data.pGuild_Raid.Items.GetEnumerator();
                while (enumer.MoveNext())
                {
                    var i = enumer.Current.Value;
                    if (!this.ContainsKey(i.Raid_Grade)) this[i.Raid_Grade] = new Dictionary<int, Guild_Raid.Item>();
                    // Add throws ArgumentException if a grade has two rows with the same level.
                    this[i.Raid_Grade].Add(i.Raid_Level, i);
                }
                enumer.Dispose();
            }
        }
    }
}
