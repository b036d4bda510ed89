using System;

namespace App.Enum
{
    /// <summary> 유닛 상태 : 대부분의 공통 상태를 취급하며 unitctrlbase에 있어야 관리하기 좋을 것이다. 그리고 '시간이 요구되는 상태'에 대해서만 미리 enile으로 선언해주면 된다. </summary>
    public enum UNIT_STATE			// Spawner는 객체생성에 대한 상태값이다.
    {
        /// <summary>
        /// Values start at 1 and count up, so DASH is 18 and a default zero matches no state.
        /// </summary>
        IDLE = 1,
        SPAWN,			// 본체등장
        WAITMOVE,		// 이동대기
        MOVE,			// 이동중
        ATTACK,			// 때리기까지 =>이전 상태 EndMove , 이벤트 : 타워공격(hero스킬)
        
        ENDMOVE,
        DAMAGED,        // 공격받기 => 이전 상태 ATTACK
        DEAD,			// => 이전상태 Attack	
        RUN_AWAY,		// 			 => 이전 상태 EndMove 
        FEVER,          // => 이전상태 EndMove
        STUN,

        STAND_BY_IDLE,
        STAND_BY_FORWARD,
        STAND_BY_BACKWARD,
        STAND_BY_SKILL,
        STAND_BY_END,

		JUMP,
		DASH
    }
}
