using System;

namespace App.Enum
{
    /// <summary>
    /// Steps are numbered from 1, so a default zero matches no step.
    /// </summary>
    public enum TUTORIAL_HELPBTN_CLICK
    {
        Click = 1,//도우미 클릭시 (도우미 2)
                  //메뉴화면이 처음 나왔을때  (도우미 3 )
        Dialogue = 2,//도우미2 , 3 에서 버튼의 대화 종료시
    }
}
