/*
 * Username states: Unknown is -1, so the default value 0 is GuestJammer.
 */
using UnityEngine;

public enum UserNameStatus {
    Unknown = -1,
    GuestJammer = 0,
    NewJammer = 1,
    Moderated = 2
}
