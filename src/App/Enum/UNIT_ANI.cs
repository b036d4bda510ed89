/*
 * Members after NONE = 0 are numbered implicitly, IDLE 1 through DASH 15, so inserting one shifts
 * every later value.
 */
using System;

//! 유닛에서 사용하는 애니메이션 
namespace App.Enum
{
    public enum UNIT_ANI
    {
        NONE = 0,
        IDLE,
        RUN,
        DAMAGED,
        DIE,
        SKILL,
        RUNAWAY,
        FEVER,
        SKILL_CAST,
        SKILL_LOOP,
        KNOCK_BACK,
        SHEEP_NIGHT_JUMP,
        STUN,
        SPAWN,
        JUMP,
        DASH
    }
}
