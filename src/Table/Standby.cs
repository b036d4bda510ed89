/*
 * Maps each charIdx to its standby row. If a character appears more than once, the last enumerated
 * row is kept.
 */
using System.Collections.Generic;
using UnityEngine;
using Table.Sheet;
using Core.Utils;

namespace Table
{
    namespace Ganerate
    {
        public class Standby : Dictionary<int, Table.Sheet.Standby.Item>
        {
            public Standby(Data data)
            {
                foreach (var i in data.pStandby.Items)
                {
                    this[i.Value.charIdx] = i.Value;
                }
            }
        }
    }
}
