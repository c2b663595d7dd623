/*
 * Online states: ONLINE is 1, the only positive value, and the offline states are 0, -1 and -2.
 */
using UnityEngine;

public enum OnlineStatus
{
    ONLINE = 1,
    OFFLINE_ACTIVE = 0,
    OFFLINE_UNKNOWN = -2,
    OFFLINE_ARCHIVED = -1
}
