/*
 * Collection of DailyMission entries under string keys, which StringMap also lets callers look up
 * by number.
 */
namespace App.Net
{
	public class DailyMissionMap : StringMap<DailyMission>
	{
	}
}
