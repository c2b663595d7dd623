/*
 * Six special property kinds, where None is 0 and the default.
 */
using UnityEngine;

public enum SpecialPropertyType
{
    None,
    Dance,
    Scale,
    SlowMo,
    Shader,
    Hover
}
