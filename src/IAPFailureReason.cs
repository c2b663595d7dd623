/*
 * Purchase failure codes: UNKNOWN is -1, store reasons run from 0 to 6 and server verification is
 * 7, so the default value is BILLER_NOT_READY.
 */
using UnityEngine;

public enum IAPFailureReason
{
    UNKNOWN = -1,
    // IAP Reasons
    BILLER_NOT_READY = 0,
    BILLING_UNAVAILABLE = 1,
    CANNOT_REPURCHASE_NON_CONSUMABLE = 2,
    ITEM_UNAVAILABLE = 3,
    SIGNATURE_INVALID = 4,
    USER_CANCELLED = 5,
    PAYMENT_DECLINED = 6,
    // Server Reasons
    SERVER_VERIFICATION = 7,


}
