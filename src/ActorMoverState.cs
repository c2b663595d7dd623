/// <summary>
/// Mover states; in the mover, Slide makes the animation move speed zero.
/// </summary>
public enum ActorMoverState
{
	MoveInWorld, 
	WorldEnterTransition, 
	WorldExitTransition, 
	Slide, 
	ParentedToAnimatedTransform, 
	Switch
}
