/*
 * Groups the Active sheet rows into lists keyed by charIdx, creating each list on first sight of
 * an index and keeping enumeration order.
 */
using System.Collections.Generic;

namespace Table.Ganerate
{
    public class Active : Dictionary<int, List<Sheet.Active.Item>>
    {
        public Active(Data data)
        {
            foreach(var row in data.pActive.Items)
            {
                if(!ContainsKey(row.Value.charIdx))            
                    this[row.Value.charIdx] = new List<Sheet.Active.Item>();

                this[row.Value.charIdx].Add(row.Value);
            }
        }

    }
}
