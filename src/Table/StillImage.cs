/*
 * Groups still image rows by ImageID into StillImageList buckets, so all rows for one image come
 * from one lookup.
 */
using System.Collections.Generic;
using UnityEngine;
using Table.Sheet;

namespace Table
{
	namespace Ganerate
	{
		public class StillImageList : List<Table.Sheet.StillImage.Item>
		{
		}

		public class StillImage : Dictionary<int, StillImageList>
		{
			public StillImage(Data data)
			{
				foreach(KeyValuePair<int, Table.Sheet.StillImage.Item> kvp in data.pStillImage.Items)
				{
					if (!ContainsKey(kvp.Value.ImageID)) this[kvp.Value.ImageID] = new StillImageList();
					this[kvp.Value.ImageID].Add(kvp.Value);
				}
			}
		}
	}
}
