/*
 * Holds a single member, DRADEVO, with value 1; zero matches none.
 */
namespace Welmeza.Tracker {
    public enum DRADEVO_TRACKER_AUTH_TYPE
    {
        DRADEVO = 1
    }
}
