/*
 * Numbers seven node kinds 1 to 7, with None last at 7, not 0.
 */
using System;

namespace Welmeza.Tracker
{
    public enum JSONNodeType
    {
        Array = 1,
        Object = 2,
        String = 3,
        Number = 4,
        NullValue = 5,
        Boolean = 6,
        None = 7
    }
}
