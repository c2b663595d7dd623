/// <summary>
/// Named nodes on an actor's rig: accessory sockets for head, back, waist, neck, feet, hands and
/// tail base, eye and face points, chat bubble and emote anchors, and head, jaw, spine, neck, tail
/// and foot nodes.
/// </summary>
public enum Actor_AttachNode
{
	/// <summary>
	/// Values run from 0 to 25 with no gaps in declaration order.
	/// </summary>
	Head_Accessory_Attach = 0, 
	Back_Accessory_Attach = 1, 
	Waist_Accessory_Attach = 2, 
	Neck_Accessory_Attach = 3, 
	LFoot_Accessory_Attach = 4, 
	RFoot_Accessory_Attach = 5, 
	LHand_Accessory_Attach = 6, 
	RHand_Accessory_Attach = 7, 
	Tail_Accessory_Attach_Base = 8, 
	L_Eye_Attach = 9, 
	R_Eye_Attach = 10, 
	Face_Accessory_Attach = 11, 
	ChatBubble_Attach = 12, 
	Emoticon_Attach = 13, 
	NodePersistentChatBubble = 14, 
	NodePersistentEmote = 15, 
	NodeHeadCenter = 16, 
	NodeJawTip = 17, 
	NodeSpineUpper = 18, 
	NodeSpineMiddle = 19, 
	NodeNeckMain = 20, 
	NodeTail3 = 21, 
	NodeFootFrontLeft = 22, 
	NodeFootFrontRight = 23, 
	NodeFootBackLeft = 24, 
	NodeFootBackRight = 25
}
