/// <summary>
/// Gaits; network moves use Walk, and position moves use WalkAndRun.
/// </summary>
public enum ActorMoverRunType
{
	WalkAndRun, 
	Walk, 
	Run
}
