/*
 * Keyboard skin slots are numbered 0 to 10, with None as 0 and the default.
 */
using UnityEngine;

[System.Serializable]
public enum KeyboardSkinID {
    None,
    KeyboardBackground,
    KeyBackground,
    CloseIcon,
    ShiftIcon,
    EmoteIcon,
    ActionIcon,
    BackSpaceIcon,
    MenuCloseIcon,
    ReturnIcon,
    TextField
}
