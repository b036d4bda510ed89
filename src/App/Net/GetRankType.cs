/*
 * Adds a typed ranking-kind enum to GetRank.Req and a constructor that accepts it.
 */
namespace App.Net
{
	public partial class GetRank
	{
		public partial class Req
		{
			/// <summary>
			/// 랭킹 종류 (type).
			/// </summary>
			public enum e_Type
			{
				/// <summary>
				/// Numbering starts at 1 and counts up, so GROUP_KARMA_ACCOUNT is 9.
				/// </summary>
				DAILY_STAGE = 1,
				WEAPON_SCORE,
				CHARACTER_SCORE,
				USER_CANDY_SCORE,
				GUILD_CANDY_SCORE,
				GROUP_STAGE,
				GROUP_WEAPON_SCORE,
				GROUP_CHARACTER_SCORE,
				GROUP_KARMA_ACCOUNT,
			}

			/// <summary>
			/// Delegates with the enum's integer value as the ranking type.
			/// </summary>
			public Req(e_Type type) : this((int)type)
			{
			}
		}
	}
}
