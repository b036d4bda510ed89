/*
 * Declares three values numbered 0 to 2, with All as the zero default.
 */
namespace UnityEngine.AI
{
    public enum CollectObjects
    {
        All = 0,
        Volume = 1,
        Children = 2,
    }
}
