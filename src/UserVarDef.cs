/*
 * User variable row whose Type column integer is cast to EVarType.
 */
using System;

[Serializable]
public class UserVarDef : BaseDef
{
    public enum EVarType
    {
        /// <summary>
        /// Member order sets the integers, with ANY_VALUE as 0 and HIGHEST_SCORE as 3.
        /// </summary>
        ANY_VALUE,
        COUNTER,
        BIT_FIELD,
        HIGHEST_SCORE
    }

    public EVarType type;

    public UserVarDef()
    {
    }

    public override void LoadEntry()
    {
        base.LoadEntry();
        type = (EVarType)LoadInt("Type");
    }
}
