/*
 * Groups costume ability rows by Costume_ID so each costume's rows come from one lookup. The
 * enumerator is walked by hand and disposed after the loop.
 */
using System.Collections.Generic;
using UnityEngine;
using Table.Sheet;
using Core.Utils;

namespace Table
{
    namespace Ganerate
    {
        public class CostumeAblilityMap : Dictionary<int, List<Costume_Ability.Item>>
        {
            public CostumeAblilityMap(Data data)
            {
                var enumer = data.pCostume_Ability.Items.GetEnumerator();
                while (enumer.MoveNext())
                {
                    var i = enumer.Current.Value;
                    if (!this.ContainsKey(i.Costume_ID)) this[i.Costume_ID] = new List<Costume_Ability.Item>();
                    this[i.Costume_ID].Add(i);
                }
                enumer.Dispose();
            }
        }
    }
}
