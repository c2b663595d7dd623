/*
 * Platform values: PC is 0, so it is the default even though it is listed third.
 */
using UnityEngine;

[System.Serializable]
public enum SimplePlatform
{
    iOS = 10,
    Android = 20,
    PC = 0,
    Unknown = 100
}
