namespace App.Enum
{
	public enum BUFF_TARGET
	{
		MYSELF = 1,
		PARTY = 2,	// buff Target 2: heal check of the helper (Helper.cs)
		TARGET,
	}
}
