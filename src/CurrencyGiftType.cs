/// <summary>
/// Sources of a currency gift, with explicit values that are not contiguous.
/// </summary>
[System.Serializable]
public enum CurrencyGiftType
{
	None = 0, 
	InGameMod = 3, 
	WebAdminPanel = 4, 
	Tutorial = 16
}
