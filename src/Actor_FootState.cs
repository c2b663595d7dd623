/// <summary>
/// Four foot contact phases, implicitly numbered 0 to 3 by order.
/// </summary>
public enum Actor_FootState
{
	JustPlanted, 
	Planted, 
	JustLifted, 
	Lifted
}
