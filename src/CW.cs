/// <summary>
/// Server command names.
/// </summary>
public static class CW
{
	/// <summary>Chat message to a room or a user.</summary>
	public const string MSG_MSZ = "uc";
}
