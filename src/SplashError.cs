/*
 * Splash error codes from NONE at 0 through SUSPENDED_PERMANENT at 11, with no gaps.
 */
using UnityEngine;

public enum SplashError  {
    NONE = 0,
    NO_INTERNET = 1,
    WRONG_VERSION = 2,
    OUT_OF_SPACE = 3,
    NO_CHARTS = 4,
    UPDATING = 5,
    WRONG_UNITY = 6,
    UNENCRYPTED_CHART = 7,
    CHART_ERROR = 8,
    TIMEOUT = 9,
    SUSPENDED = 10,
    SUSPENDED_PERMANENT = 11,
}
