/*
 * Numbers three log IDs from 1 to 3; zero matches no member.
 */
namespace Welmeza.Tracker {
    public enum DRADEVO_TRACKER_LOG_ID
    {
        DW = 1,
        DRADEVO = 2,
        GAME = 3
    }
}
