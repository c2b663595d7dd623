/*
 * Three keyboard layouts, where Qwerty is 0 and therefore the default.
 */
using UnityEngine;

public enum KeyboardType
{
    Qwerty,
    Chat,
    Email
}
