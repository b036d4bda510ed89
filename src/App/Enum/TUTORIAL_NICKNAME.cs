using System;

namespace App.Enum
{
    /// <summary>
    /// Steps run 1 to 6; Close_1 and Close_2 close two different windows.
    /// </summary>
    public enum TUTORIAL_NICKNAME
    {
        AccountIcon = 1,//진 아이콘 클릭시ㅕ
        Change = 2,//변경버튼 클릭시
        MakeNickname = 3,//닉네임 생성 버튼 클릭시
        Confirm = 4,//생성 재확인창의 확인 버튼 클릭시 
        Close_1 = 5,//닉네임 생성창  닫기 클릭시
        Close_2 = 6,// 사이버 계정 창 닫기 클릭시
    }
}
