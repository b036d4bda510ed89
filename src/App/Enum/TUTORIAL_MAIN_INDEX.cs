/*
 * Numbers the main tutorials 1 through 17 with no gaps or repeats, so casting any int in that
 * range yields a named member; values outside it still cast but match none.
 */
using System;

namespace App.Enum
{
    public enum TUTORIAL_MAIN_INDEX
    {
        Character_Levelup   = 1,
        Item_3xGet          = 2,
        Box_Get             = 3,
        Arm_Equip           = 4,
        Arm_Levelup         = 5,
        Reborn              = 6,
        Character_Gradeup   = 7,
        Helper_Skill1use    = 8,
        Dungeon_Normalplay  = 9,
        Shop_Item_Get       = 10,
        HowtoPlay           = 11,
        Dungeon_Autoplay    = 12,
        Camera_ViewChange   = 13,
        NickName            = 14,
        Arm_Transcendence   = 15,
        SlimeBox            = 16,
        Stage               = 17,
    }
}
