/*
 * Numbers three skill level-up tutorial steps, 1 through 3.
 */
using System;

namespace App.Enum
{
    public enum TUTORIAL_SKILL_LEVELUP
    {
        Enter = 1,
        CharSelect = 2,
        SkillLevelUp = 3,
    }
}
