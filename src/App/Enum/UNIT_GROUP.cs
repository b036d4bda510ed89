namespace App.Enum
{
    // 전략유닛 타입
	public enum UNIT_GROUP
	{
		/// <summary>
		/// Members after NONE are implicitly 1 to 7, so reordering them changes their numbers.
		/// </summary>
		NONE = 0,
		PLAYER,					// 내가 처리하는 '모든' 유닛 ('살아있는' 히어로 들을 알려줘라. 이런 명령도 있을 수 있다.) player battleMgr
        ENEMY,					// 몹들. 몹웨이브매니저, 몹스포너만 사용ㅎ
		HELPER,					// 헬퍼매니저에서만 사용
		PLAYER_N_HELPER,        // 적이 타워를 공격하기 위해서는 히어로의 존재를 확인해야 하므로....
		ENEMY_CRYSTAL,	// 적은 크리스탈 까지 공격해야한다..	
		ENEMY_N_CRYSTAL,		// 적이 타워를 탐지할때... 유닛과 함께 크리스탈을 탐지하기 위해... 아마도 마크매니저만 사용할 것이다.
        FEVERTIME				// 피버타임 종료시 hero들만 즉사시키기 위해
	}
}
