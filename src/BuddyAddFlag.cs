/// <summary>
/// Outcomes of a buddy add request, with zero meaning the send failed.
/// </summary>
public enum BuddyAddFlag
{
	SEND_FAILED = 0,
	SEND_SUCCESS = 1,
	FAILED_FULL = 2,
	FAILED_DISABLED = 3,
	FAILED_FULL_ON_CONFIRM = 4,
}
