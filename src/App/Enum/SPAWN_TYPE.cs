namespace App.Enum
{
	public enum SPAWN_TYPE
	{
		SKY = 1,	// NewNPC draws IntRandom(1, 8)
		GROUND,
		WALL,
		GROUND_WALL,
		PORTAL,
		CRYSTAL,
		FEVER,
	}
}
