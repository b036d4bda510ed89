using System;

namespace App.Enum
{
    /// <summary>
    /// Steps are numbered 1 to 3, so a default zero matches no step.
    /// </summary>
    public enum TUTORIAL_REBORN_INDEX
    {
        Dialogue = 1,//출력
        Enter = 2,//유물툴 진입
        RebornClick = 3,
    }
}
