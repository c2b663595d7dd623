/// <summary>
/// Chest content kinds, with ALL as the first value, zero.
/// </summary>
public enum EChestType
{
	ALL, 
	AVATAR_ACCESSORY, 
	DEN_ACCESSORY, 
	GEMS, 
	SAPPHIRES
}
