/*
 * Indexes IAP rows by Nation, then Market, then ProductID, creating each inner dictionary on first
 * use.
 */
using System.Collections.Generic;
using UnityEngine;
using Core.Utils;

namespace Table
{
    namespace Ganerate
    {
        public class Iaps : Dictionary<int, Table.Sheet.IAP.Item>
        {
        }

        public class lapMarket : Dictionary<int, Iaps>
        {
        }

        public class IapMap : Dictionary<string, lapMarket>
        {
            public IapMap(Data data)
            {
                foreach (var kvp in data.pIAP.Items)
                {
                    if (!ContainsKey(kvp.Value.Nation)) this[kvp.Value.Nation] = new lapMarket();
                    if (!this[kvp.Value.Nation].ContainsKey(kvp.Value.Market)) this[kvp.Value.Nation][kvp.Value.Market] = new Iaps();
                    // Add throws ArgumentException on a repeated product ID within one nation and
                    // market.
                    this[kvp.Value.Nation][kvp.Value.Market].Add(kvp.Value.ProductID, kvp.Value);
                }
            }
        }
    }
}
