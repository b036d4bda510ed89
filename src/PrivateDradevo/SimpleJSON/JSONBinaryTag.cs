/*
 * Numbers seven binary tags 1 through 7, starting at one, not zero.
 */
namespace PrivateDradevo.SimpleJSON
{
    public enum JSONBinaryTag
    {
        Array = 1,
        Class = 2,
        Value = 3,
        IntValue = 4,
        DoubleValue = 5,
        BoolValue = 6,
        FloatValue = 7,
    }
}
