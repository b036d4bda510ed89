/*
 * Stores box descriptions by BoxID then BoxLv, and a hiding indexer returns the one for the
 * current box level. Its setter ignores the key and files the item under its own BoxID and BoxLv,
 * which is how the constructor fills the map. Calls made through a plain Dictionary reference
 * reach the base indexer instead.
 */
using System.Collections.Generic;
using UnityEngine;
using Core.Utils;

namespace Table
{
    namespace Ganerate
    {
        public class ArmsBoxDesc : Dictionary<int, Dictionary<int, Table.Sheet.ArmsBoxDesc.Item>>
        {
			public ArmsBoxDesc(Data data)
            {
                foreach (var kvp in data.pArmsBoxDesc.Items)
                {
					this[kvp.Value.BoxID] = kvp.Value;
                }
            }

			public new Table.Sheet.ArmsBoxDesc.Item this[int key]
			{
				get {
					if (!ContainsKey(key)) return null;
					int Lv = Core.Utils.Singleton<Manager>.Inst.GenData.AccountLv.ArmBoxLv;
					// Using base here avoids recursing into this indexer.
					Dictionary<int, Table.Sheet.ArmsBoxDesc.Item> box = base[key];

					// If there is no data for the lv, use the lv 1.
					if (!box.ContainsKey(Lv))
					{
						Lv = 1;
					}

					return box[Lv];
				}

				set {
					if (!ContainsKey(value.BoxID)) base[value.BoxID] = new Dictionary<int, Table.Sheet.ArmsBoxDesc.Item>();
					
					Dictionary<int, Table.Sheet.ArmsBoxDesc.Item> pBox = base[value.BoxID];
					pBox[value.BoxLv] = value;
				}
			}
        }
    }
}
