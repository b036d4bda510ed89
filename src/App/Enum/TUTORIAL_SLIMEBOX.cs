/*
 * Numbers two slime box tutorial steps: Dialogue 1, Show 2.
 */
using System;

namespace App.Enum
{
    public enum TUTORIAL_SLIMEBOX
    {
        Dialogue = 1,//출력
        Show = 2,
    }
}
