using System;

namespace App.Enum
{
    ///<summary> 객체의 크기 타입</summary>
    public enum UNIT_TYPE_SIZE
    {
		/// <summary>
		/// NONE is 0, then NORMAL is 1, BIG 2 and BOSS 3.
		/// </summary>
		NONE,
        NORMAL = 1, 
        BIG,
        BOSS,

    }
}
