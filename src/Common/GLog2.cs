namespace Common
{
	// game log codes
	public static class GLog2
	{
		// how a character was got (Global.GLog_AddCharacter type: 1 bought with cash, 2 with diamonds, 3 otherwise)
		public enum JogType
		{
			Malplant = 1,
		}
	}
}
