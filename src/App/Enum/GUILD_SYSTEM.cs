namespace App.Enum
{
	// ID of the Guild_Controller table
	public enum GUILD_SYSTEM
	{
		SHOP = 1,
	}
}
