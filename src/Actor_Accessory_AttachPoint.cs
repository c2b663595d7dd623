/// <summary>
/// Accessory attach points with explicit values, so reordering keeps their numbers.
/// </summary>
[System.Serializable]
public enum Actor_Accessory_AttachPoint
{
	None = 0, 
	All = 4, 
	Head = 10, 
	Neck = 20, 
	Back = 30, 
	Feet = 40, 
	Tail = 50, 
	Face = 60, 
	MAX = 100
}
