using System;

namespace App.Enum
{
    /// <summary>
    /// Steps are numbered from 1; a default zero matches no member.
    /// </summary>
    public enum TUTORIAL_LEVELUP_INDEX
    {
        Dialogue = 1,//출력
        LevelUp = 2,//레벨업 버튼 누를시
    }
}
