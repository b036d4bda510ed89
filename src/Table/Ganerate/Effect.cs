/*
 * Indexes effect rows by a "Skill.Name" string key, skipping rows whose Skill equals 0; when two
 * rows share a key, the later row in enumeration replaces the earlier one.
 */
using System.Collections.Generic;

namespace Table.Ganerate
{
    public class Effect : Dictionary<string, Table.Sheet.Effects.Item>
    {
        public Effect(Data data)
        {
            foreach (var row in data.pEffects.Items)
            {
                if (row.Value.Skill.Equals(0))
                    continue;

                var key = string.Format("{0}.{1}", row.Value.Skill, row.Value.Name);
                this[key] = row.Value;
            }
        }
    }
}
