/*
 * Image kinds are numbered in steps of ten, and UI is 0 and the default.
 */
using UnityEngine;

[System.Serializable]
public enum ImageType {
    UI = 0,
    Jag = 10,
    JagStamp = 20,
    DenIcon = 30,
}
