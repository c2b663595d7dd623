/*
 * Sets the return key's behaviour: Submit is 0 and the default, and NewLine is 1.
 */
using UnityEngine;

[System.Serializable]
public enum KeyboardReturnType
{
    Submit,
    NewLine
}
