/// <summary>
/// Guest account creation results: 1 is success, and the others are negative.
/// </summary>
public enum CreateGuestAccountStatus
{
	Success = 1, 
	ClientMismatch = -24, 
	LoginZoneFull = -12, 
	Invalid = -10, 
	ServerError = -1
}
