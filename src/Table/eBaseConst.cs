namespace Table
{
	// 테이블 기본값
	public enum eBaseConst
	{
		ArmBoxLvDef = 1,		// 계정 레벨에 맞는 무기상자 레벨이 없을때 쓰는 무기상자 레벨
	}
}
