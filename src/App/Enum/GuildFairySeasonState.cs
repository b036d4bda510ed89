namespace App.Enum
{
	// Net.Guild.Season.state values (int) as the guild fairy tab reads them
	public static class GuildFairySeasonState
	{
		public const int Reward = 1;		// begin ~ mimic: candy gathering
		public const int Mimic = 2;			// mimic ~ next: the mimic event
		public const int Celebration = 3;	// next ~ end: rewards of the season
	}
}
