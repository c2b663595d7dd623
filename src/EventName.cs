/// <summary>
/// MessageDispatcher event names (sent as ToString()).
/// </summary>
public enum EventName
{
	LevelLoaded
}
