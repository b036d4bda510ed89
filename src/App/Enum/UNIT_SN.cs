namespace App.Enum
{
	// unit numbers, passed as int (GameMode.NewGetUnit)
	public static class UNIT_SN
	{
		public const int RAEL = 1001;	// first hero
		public const int FIONA_FAIRY = 1007;	// 1007 Fiona
	}
}
