namespace App.Enum
{
	public enum STAGE_STATE
	{
		IDLE = 0,
		READY,
		BATTLE,
		FEVER,
		JUMP,
		WAIT,	// WAIT and after: the stage is ending (GameMode.StageEnd)
		ENDMOVE,
		END,
		FAIL,
		TIMEOUT,
		IMAGE,
	}
}
