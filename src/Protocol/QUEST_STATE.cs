namespace Protocol
{
	// state of a newbie mission from the server (NewbieDailyMissionPanel.MISSION_STATE: 2 is complete)
	public enum QUEST_STATE
	{
		COMPLITED = 2,
	}
}
