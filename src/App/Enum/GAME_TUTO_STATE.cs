/*
 * Numbering starts at 20: ATT_SPD_UP_TUTO is 20 and PARTY_UNLOCK_TUTO is 21.
 */
namespace App.Enum
{
	public enum GAME_TUTO_STATE
	{
		ATT_SPD_UP_TUTO = 20,
		PARTY_UNLOCK_TUTO,
	}
}
