/*
 * Compact is 0, so it is this enum's default value.
 */
namespace Welmeza.Tracker
{
    public enum JSONTextMode
    {
        Compact = 0,
        Indent = 1
    }
}
