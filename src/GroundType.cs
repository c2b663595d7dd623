/*
 * The seven ground kinds are numbered 0 to 6, and ASH is the default.
 */
using UnityEngine;

[System.Serializable]
public enum GroundType {
    ASH,
    DIRT,
    GRASS,
    ICE,
    ROCK,
    SAND,
    VOLCANO
}
