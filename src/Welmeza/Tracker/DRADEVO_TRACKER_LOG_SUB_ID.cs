/*
 * Numbers eight log sub-IDs 1 through 8; TrackerEvent takes one alongside a log ID.
 */
namespace Welmeza.Tracker {
    public enum DRADEVO_TRACKER_LOG_SUB_ID
    {
        FUNNEL = 1,
        ACCESS = 2,
        PAYMENT = 3,
        GOODS = 4,
        CONTENTS = 5,
        LEVEL_UP = 6,
        ITEM = 7,
        MEDIUM = 8
    }
}
