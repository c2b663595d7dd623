/// <summary>
/// Navigation modes; path requests set only the first two of them.
/// </summary>
public enum ActorMoverNavType
{
	StandardPathFind, 
	NetworkQueue,
	Ruleset
}
