namespace App.Enum
{
	// unit numbers, passed as int (User.GetPlayerStats)
	public static class UNIT
	{
		public const int RAEL = 1001;	// first hero
	}
}
