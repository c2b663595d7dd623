/// <summary>
/// Effect attach nodes on the feet and hands, numbered 0 to 3.
/// </summary>
public enum Actor_Foot_FXNode
{
	LFoot_FX_Attach, 
	RFoot_FX_Attach, 
	LHand_FX_Attach, 
	RHand_FX_Attach
}
