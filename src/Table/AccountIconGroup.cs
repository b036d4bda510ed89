namespace Table
{
	// 계정 아이콘 그룹 번호 (16개씩 한 그룹)
	public enum AccountIconGroup
	{
		Def = 0,
	}
}
