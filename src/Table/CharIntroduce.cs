/*
 * Keeps character introduction rows as a flat list in sheet enumeration order and looks one up by
 * character ID.
 */
using System.Collections.Generic;
using UnityEngine;
using Table.Sheet;
using Core.Utils;

namespace Table
{
    namespace Ganerate
    {
        public class CharIntroduce : List<CharIntroduceInfo.Item>
        {
            public CharIntroduce(Data data)
            {
                foreach (var kvp in data.pCharIntroduceInfo.Items)
                {
                    this.Add(kvp.Value);
                }
            }

            /// <summary>
            /// Linear scan returning the first row whose CharID matches, or null when none does.
            /// </summary>
            public CharIntroduceInfo.Item Find(int CharIdx)
            {
                for (int i = 0; i < this.Count; ++i)
                {
                    if (this[i].CharID == CharIdx)
                    {
                        return this[i];
                    }
                }
                return null;
            }
        }
    }
}
