/*
 * Preload choices in steps of ten, where None (0) is the default.
 */
using UnityEngine;

public enum PreloadType {
    None = 0,
    LoginAndWorld = 10,
    WorldOnly = 20
}
