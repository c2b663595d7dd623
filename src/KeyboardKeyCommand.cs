/*
 * Key commands count up from 0, but Return is set to 4, so no member has the value 3.
 */
using UnityEngine;

[System.Serializable]
public enum KeyboardKeyCommand {
    Letter,
    Backspace,
    Delete,
    Return = 4,
    Tab,
    PrevTab,
    Shift,
    Left,
    Right,
    Up,
    Down,
    Close,
    InputField,
    Emote,
    Action
}
