/*
 * Quality levels, where EmergencyLowTextures at 5 sits below Low at 10.
 */
using UnityEngine;

[System.Serializable]
public enum QualityLevel {
    Default = 0,
    EmergencyLowTextures = 5,
    Low = 10,
    Medium = 20,
    High = 30
}
