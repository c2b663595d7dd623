/*
 * Grammar symbols used inside the parser. None is UInt16.MaxValue + 1, which is 65536, and the
 * other members count up from there, so no member equals any 16-bit char code.
 */
using System;

namespace LitJson
{
    internal enum ParserToken
    {
        // Parser Stuff
        None = System.UInt16.MaxValue + 1,
        Number,
        True,
        False,
        Null,
        CharSeq,
        Char,
        Text,
        Object,
        ObjectPrime,
        Pair,
        PairRest,
        Array,
        ArrayPrime,
        Value,
        ValueRest,
        String,

        // End of Input
        End,

        // The empty rule
        Epsilon
    }
}
