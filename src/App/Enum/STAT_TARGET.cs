namespace App.Enum
{
	public enum STAT_TARGET
	{
		UNIT = 1,	// costume ability Target 1 goes to the character
		PRICE,
		GROUP,
	}
}
