/// <summary>
/// Account kinds with values 1, 2 and 4, each a single bit.
/// </summary>
[System.Serializable]
public enum AccountType
{
	NonMember = 1, 
	PremiumMember = 2, 
	Internal = 4
}
