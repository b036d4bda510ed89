/*
 * Grades run implicitly from Normal as 1 up to Holy as 6.
 */
using System;

namespace App.Enum
{
    public enum WEAPON_GRADE
    {
        Normal = 1,
        Rare,
        Epic,
        Legendary,
        Artifact,
        Holy
    }
}
