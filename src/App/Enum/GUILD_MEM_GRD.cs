namespace App.Enum
{
	public enum GUILD_MEM_GRD
	{
		QUIT = 0,
		MASTER,		// Guild.Join.grade: 1 master ... 4 member (NewGuildBaseInfoTab, NewGuildUserInfoPanel)
		ADMIN,
		ELITE,
		NORMAL,		// Guild.JoinAck: 4, joined at once
		APPROVE,	// EditMem: accepts a join request
	}
}
