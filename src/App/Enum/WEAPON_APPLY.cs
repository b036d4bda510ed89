/*
 * EQUIP is 1 and HAVE follows implicitly as 2.
 */
using System;

namespace App.Enum
{
    public enum WEAPON_APPLY
    {
        EQUIP = 1,
        HAVE,
    }
}
