/// <summary>
/// Names five numeric string identifiers as compile-time constants, in descending order.
/// </summary>
public class AvatarAccessorySetDefDefines{
	public const string FOX_FOREST = "19653";
	public const string MOUSE = "18961";
	public const string MACARENA = "18925";
	public const string BALLERINA = "18786";
	public const string ASTRONAUT = "18716";
}
