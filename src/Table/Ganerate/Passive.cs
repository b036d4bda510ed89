/*
 * Groups the Passive sheet rows into lists keyed by charIdx, creating each list on first sight of
 * an index and keeping enumeration order.
 */
using System.Collections.Generic;

namespace Table.Ganerate
{
    public class Passive : Dictionary<int, List<Sheet.Passive.Item>>
    {
        public Passive(Data data)
        {
            foreach (var row in data.pPassive.Items)
            {
                if (!ContainsKey(row.Value.charIdx))
                    this[row.Value.charIdx] = new List<Sheet.Passive.Item>();

                this[row.Value.charIdx].Add(row.Value);
            }
        }
    }
}
