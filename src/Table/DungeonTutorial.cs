namespace Table
{
	// 던전 튜토리얼("Dungeon_Normalplay")의 장면 번호
	public enum DungeonTutorial
	{
		SELECT_CHARACTER = 4,	// 파티에 넣을 캐릭터 선택
		DUNGEON_START = 5,		// 던전 입장 버튼
	}
}
