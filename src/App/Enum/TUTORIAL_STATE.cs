using System;

namespace App.Enum
{
    public enum TUTORIAL_STATE
    {
        /// <summary>
        /// NONE is -1, which keeps it outside the 0 to 2 progress values.
        /// </summary>
        NONE = -1,
        NOT_DONE = 0,               // 튜토리얼 미완료 - 입장하면 튜토리얼 시작
        RWARD_WAIT = 1,             // 튜토리얼 완료 - 보상화면에서 버튼이 눌리기까지 대기 중
        DONE = 2,                   // 튜토리얼 완료 - 보상화면에서 버튼이 눌림
    }
}
