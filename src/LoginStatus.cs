/// <summary>
/// Login result codes: Success is 1 and every error is negative, from -10 down to Error_Unknown at
/// -1000; no member is 0.
/// </summary>
public enum LoginStatus 
{
    Success = 1,
    Error_Invalid = -10,
    Error_InUse = -11,
    Error_AccountMaintenance = -12,
    Error_Connection = -14,
    Error_Suspended = -15,
    Error_ServerMaintenance = -16,
    Error_ClientVersionMismatch = -24,
    Error_AccountExpired = -25,
    Error_AccountDisabled = -26,
    Error_TokenExpired = -500,
    Error_Unknown = -1000
}
