/*
 * Maps each billing product code to its Google_adjust or Apple_adjust value for the market the
 * build targets, skipping rows with a zero sale period.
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
		public class AdjustIapMap : Dictionary<string, string>
		{
			public AdjustIapMap(Data data)
			{
				foreach (var kvp in data.pBilling.Items)
				{
					try
					{
						if (kvp.Value.Sale_period == 0) //종신상품 처리
						{
							continue;
						}

						// Only the Google and Apple markets add entries; any other market leaves
						// the map empty.
						switch ((App.Enum.MARKET)App.Const.Market)
						{
							case App.Enum.MARKET.GOOGLE:
								this.Add(kvp.Value.ProductCode, kvp.Value.Google_adjust);
								break;

							case App.Enum.MARKET.APPLE:
								this.Add(kvp.Value.ProductCode, kvp.Value.Apple_adjust);
								break;
						}
					}
					catch (System.Exception e)
					{
						// Add throws on a duplicate product code. The warning and logged exception
						// let construction go on, keeping the first value.
						AppLogger.Warn("AdjustIapMap. ProductCode:{0}", kvp.Value.ProductCode);
						AppLogger.OnException(e, false);
					}
				}
			}
		}
	}
}
