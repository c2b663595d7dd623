/// <summary>
/// Environment kinds in capitals, listed in the same order as EnvironmentType.
/// </summary>
[System.Serializable]
public enum EEnvironmentType
{
	LAND, 
	OCEAN, 
	SKY
}
