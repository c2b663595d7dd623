/*
 * Touch phases whose numbers, 0 to 4, match UnityEngine.TouchPhase in order.
 */
using UnityEngine;

public enum TouchPhaseEnum
{
    BEGAN = 0,
    MOVED = 1,
    STATIONARY = 2,
    ENDED = 3,
    CANCELED = 4,
}
