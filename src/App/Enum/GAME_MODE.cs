namespace App.Enum
{
	public enum GAME_MODE
	{
		SCENARIO = 0,	// default of GameBase.eMode: the scenario scene sets none
		DUNGEON,
		PVP,
		RAID,
	}
}
