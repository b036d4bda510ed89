namespace App.Enum
{
	public enum DAILYMISSION_MISSION_TYPE
	{
		BOSS_KILL = 4,	// Type4: boss challenge cleared (Table.Sheet.DailyMission)
	}
}
