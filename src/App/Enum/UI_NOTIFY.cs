/*
 * Numbers four notification kinds from 0 to 3, starting at zero.
 */
using System;

namespace App.Enum
{
    public enum UI_NOTIFY
    {
        DUNGOUN_TICKET = 0,
        ACHIEVEMENT = 1,
        INBOX = 2,
        NEWBIEMISSION = 3,
    }
}
