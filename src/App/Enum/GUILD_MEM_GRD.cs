namespace App.Enum
{
	public enum GUILD_MEM_GRD
	{
		QUIT = 0,
		APPROVE,
		NORMAL,
		ELITE,
		ADMIN,
		MASTER,
	}
}
