/// <summary>
/// Pending account flags numbered 0 to 4 in sequence, not as bits.
/// </summary>
[System.Serializable]
public enum AccountPendingFlag
{
	FFM1 = 0, 
	AccountRegistered = 1, 
	NewsCrew = 2, 
	TradeBlocked = 3, 
	NeedsFastPass = 4
}
