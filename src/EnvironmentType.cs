/// <summary>
/// Movement environments; the mover starts in Land and checks each value.
/// </summary>
[System.Serializable]
public enum EnvironmentType
{
	Land, 
	Ocean, 
	Air
}
