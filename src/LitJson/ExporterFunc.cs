/*
 * Callback signature that takes a value and writes it through a JsonWriter.
 */
using System;

namespace LitJson
{
    public delegate void ExporterFunc(Object obj, JsonWriter writer);
}
