namespace App.Enum
{
	// grade of a dungeon reward weapon box (0: none)
	public enum ArmGrade
	{
		NONE = 0,
		COMMON,
		RARE,
		EPIC,
		UNIQUE,
		LEGEND,
	}
}
