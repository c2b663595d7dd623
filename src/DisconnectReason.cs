/// <summary>
/// Disconnect causes; Lost is 0 and the rest follow in order.
/// </summary>
public enum DisconnectReason
{
	Lost = 0,
	Manual,
	Idle,
	Focus,
	Disciplined,
	RegisterAccount,
}
