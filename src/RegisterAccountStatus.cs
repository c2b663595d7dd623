/// <summary>
/// Registration results: Success is 1 and every failure is negative, and the members are not listed
/// in numeric order.
/// </summary>
public enum RegisterAccountStatus
{
    Success = 1,
    UserNameInvalid = -27,
    TooManyEmails = -18,
    Invalid = -10,
    EmailInvalid = -8,
    PasswordInvalid = -5,
    ServerError = -1
}
