/*
 * Parser context states numbered 0 to 4, visible only inside this assembly.
 */
namespace LitJson
{
    internal enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }
}
