/*
 * Groups the newbie daily mission rows by their Day value, keeping each day's rows in the order
 * the sheet's Items enumerate, and finds a single row by day and step.
 */
using Table.Sheet;
using System.Collections.Generic;

namespace Table.Ganerate
{
	public class NewbieDailyMissionInfo : List<NewbieDailyMission.Item>
	{
	}

	public class NewbieDailyMissionInfoList : Dictionary<int, NewbieDailyMissionInfo>
	{ // key : Day
		public NewbieDailyMissionInfoList(Table.Data tableData)
		{
			foreach (var item in tableData.pNewbieDailyMission.Items)
			{
				if (!ContainsKey(item.Value.Day))
				{
					this[item.Value.Day] = new NewbieDailyMissionInfo();
				}

				this[item.Value.Day].Add(item.Value);
			}
		}

		/// <summary>
		/// Scans that day's rows in order and returns the first whose Step matches. It returns null
		/// both when the day has no rows and when no row has that step.
		/// </summary>
		public NewbieDailyMission.Item FindStep(int Day, int Step)
		{
			if (!ContainsKey(Day))
			{
				return null;
			}

			NewbieDailyMissionInfo newbieDailyMissionInfo = this[Day];
			for (int i = 0; i < newbieDailyMissionInfo.Count; ++i)
			{
				if (newbieDailyMissionInfo[i].Step == Step)
				{
					return newbieDailyMissionInfo[i];
				}
			}

			return null;
		}
	}
}
