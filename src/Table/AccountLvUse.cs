namespace Table
{
	// AccountLv 시트의 Use 컬럼 (계정 아이콘으로 쓰는지)
	public enum AccountLvUse
	{
		Unused = 0,
	}
}
