/*
 * Kinds of JSON value, where None is 0; there is no Null member.
 */
using System;

namespace LitJson
{
	public enum JsonType
    {
        None,
        
        Object,
        Array,
        String,
        Int,
        Long,
        Double,
        Boolean
    }
}
