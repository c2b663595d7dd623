/// <summary>
/// Currencies: gems, sapphires and tickets, implicitly numbered 0 to 2.
/// </summary>
[System.Serializable]
public enum CurrencyType
{
	Gems, 
	Sapphires, 
	Tickets
}
