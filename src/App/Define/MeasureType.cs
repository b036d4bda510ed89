namespace App.Define
{
	// how a sleep (Goodnight) begins: the bImmediate of SleepBegin.Req
	public static class MeasureType
	{
		public const int SLEEP_BEGIN = 0;
		public const int SLEEP_PAY = 1;		// paid to begin at once
	}
}
