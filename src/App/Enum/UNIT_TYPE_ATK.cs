using System;

namespace App.Enum
{
    public enum UNIT_TYPE_ATK		// 이동중 일때, 공격하는 타입에 따라 클리너 또는 파괴 할 수 있는지 판단,	적의 마지막 타겟을 설정하는 요소로 쓰인다.
    {
        /// <summary>
        /// NONE is implicitly 0; the other members are spaced 100 apart.
        /// </summary>
        NONE,
        NEAR = 100,				// 근거리 - 자유이동 타겟 // 선착순이후 근거리공격
        LONG = 200,				// 원거리 - 강제이동 타겟
        AIR = 300				//대공병기공격
    }
}
