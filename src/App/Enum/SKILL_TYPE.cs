namespace App.Enum
{
	public enum SKILL_TYPE
	{
		BUFF = 1,	// buff Type 1: heal check of the helper (Helper.cs)
		NEAR,
		PROJECTILE,
		MOVE_ATTACK,
		SUMMON,
	}
}
