/*
 * Gift sources are numbered 1 to 10, and no member has the value 0.
 */
using UnityEngine;

[System.Serializable]
public enum GiftFromType {
    User = 1,
    Bundle = 2,
    Moderator = 3,
    Minigame = 4,
    Jag = 5,
    GiftCard = 6,
    DailySpin = 7,
    IAP = 8,
    Redemption = 9,
    MemberDailyGems = 10
}
