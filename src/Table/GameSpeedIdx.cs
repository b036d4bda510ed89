namespace Table
{
	// 게임 배속 번호 (CONST 시트의 "Game_Speed_{번호}" 키)
	public enum GameSpeedIdx
	{
		GameSpeedX2 = 2,
		GameSpeedX3 = 3,
	}
}
