/*
 * Adds an Animator extension that reports whether a parameter with the given name exists, by
 * comparing the name against each parameter in turn.
 */
using UnityEngine;

public static class AnimatorExtensions
{
    public static bool HasParamater( this Animator inAnim, string inParamName )
    {
        for( int i = 0; i < inAnim.parameterCount; i++ )
            if( inAnim.GetParameter( i ).name == inParamName )
                return true;

        return false;
    }
}
