namespace App
{
	// Build and market of this client (version shown as Version.Bundle.Build)
	public static class Const
	{
		public const int Version = 1;
		public const int Bundle = 0;
		public const int Build = 0;
		/// <summary>
		/// Stored as an int so that it stays a compile-time constant.
		/// </summary>
		public const int Market = (int)App.Enum.MARKET.GOOGLE;		// 3 is OneStore
		public const string URL = "market://details?id=com.welmeza.gazua";		// store page opened by APPLICATION_UPGRADE
	}
}
