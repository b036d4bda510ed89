namespace App.Enum
{
	public enum BUFF_TYPE
	{
		HIT = 7,	// same buff stat as STATS.HIT
	}
}
