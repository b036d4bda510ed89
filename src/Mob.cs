// Monster ranks; a raid boss's grade is its Guild_Raid.Raid_Level (RaidMainPanel)
public static class Mob
{
	public enum MobGrade
	{
		Normal = 1,
		Elite,
		Unique,
	}
}
