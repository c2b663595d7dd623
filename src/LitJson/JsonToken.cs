/*
 * Reader token kinds, with None first at 0. Unlike JsonType, this enum has PropertyName, the start
 * and end markers, and Null.
 */
using System;

namespace LitJson
{
    public enum JsonToken
    {
        None,

        ObjectStart,
        PropertyName,
        ObjectEnd,

        ArrayStart,
        ArrayEnd,

        Int,
        Long,
        Double,

        String,

        Boolean,
        Null
    }
}
