/*
 * Groups Sound sheet rows into SoundList instances keyed by Group, skipping rows whose Group
 * equals 0, so 0 is never a key; rows keep their enumeration order within each group.
 */
using System.Collections.Generic;
using Core.Utils;

namespace Table.Ganerate
{
    public class SoundList : List<Sheet.Sound.Item>
    {
        public SoundList() : base() { }
    }

    public class Sound : Dictionary<int, SoundList>
    {
        public Sound(Data data)
        {
            foreach(var row in data.pSound.Items)
            {
                if (row.Value.Group.Equals(0))
                    continue;

                if(!this.ContainsKey(row.Value.Group))
                    this[row.Value.Group] = new SoundList();
                
                this[row.Value.Group].Add(row.Value);
            }
        }
    }
}
