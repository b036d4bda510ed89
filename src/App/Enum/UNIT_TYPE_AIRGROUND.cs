using System;

namespace App.Enum
{
    /// <summary> 유닛 대공여부 타입 :  SubCtrl 에서 사용하는 Enum </summary>
    public enum UNIT_TYPE_AIRGROUND
    {
        /// <summary>
        /// BOTH is 3, equal to PHYSICAL | MAGIC, but the enum has no Flags attribute.
        /// </summary>
        NONE = 0,
        PHYSICAL,	//지상
        MAGIC,		//대공
        BOTH		//전체
    }
}
