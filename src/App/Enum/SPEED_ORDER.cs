namespace App.Enum
{
	public enum SPEED_ORDER
	{
		SPEED_KAMOR = 0,	// MainPanel reads 0..6 and skips 1, 2 with the Kamor subscription
		SPEED_HELER_SKILL_MAX_GAUGE,
		SPEED_AUTO_FEVER,
		SPEED_WELCOME_1,
		SPEED_WELCOME_2,
		SPPED_3,
		SPEED_2,
	}
}
