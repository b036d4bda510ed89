/*
 * Builds three views of the billing sheet: every row by product code, premium IAP rows by product
 * ID, and rows grouped by their positive series ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Table.Sheet;
using Core.Utils;

namespace Table
{
	namespace Ganerate
	{
		public class Billing : Dictionary<string, Table.Sheet.Billing.Item>
		{
			public Billing(Data data)
			{
				foreach(KeyValuePair<int, Table.Sheet.Billing.Item> kvp in data.pBilling.Items)
				{
					// Assignment overwrites, so a duplicated product code keeps the last row.
					this[kvp.Value.ProductCode] = kvp.Value;
				}
			}
		}

        public class PeriodIap : Dictionary<int, Table.Sheet.Billing.Item>
        {
            public PeriodIap(Data data)
            {
                foreach(KeyValuePair<int, Table.Sheet.Billing.Item> kvp in data.pBilling.Items)
                {
                    if (kvp.Value.GoodsType == (int)App.Enum.GOODS_TYPE.PremiumIAP)
                    {
                        // Same overwrite rule for duplicate product IDs.
                        this[kvp.Value.ProductID] = kvp.Value;
                    }
                }
            }
        }

		public class BillingSeries : List<Table.Sheet.Billing.Item>
		{
		}

		public class BillingSeriesMap : Dictionary<int, BillingSeries>
		{
			public BillingSeriesMap(Data data)
			{
				foreach (var kvp in data.pBilling.Items)
				{
					// A zero or negative series ID means the row belongs to no series.
					if (kvp.Value.SeriesID <= 0) continue;
					if (!ContainsKey(kvp.Value.SeriesID)) this[kvp.Value.SeriesID] = new BillingSeries();
					this[kvp.Value.SeriesID].Add(kvp.Value);
				}
			}
		}
	}
}
