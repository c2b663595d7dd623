/*
 * Conversion callback that takes an input object and returns the converted object.
 */
using System;

namespace LitJson
{
    public delegate object ImporterFunc(Object input);
}
