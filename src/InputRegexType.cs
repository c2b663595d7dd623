/*
 * Three input kinds, Chat, UserName and Email, numbered 0 to 2.
 */
using UnityEngine;

[System.Serializable]
public enum InputRegexType {
    Chat,
    UserName,
    Email
}
