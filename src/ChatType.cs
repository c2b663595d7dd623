/// <summary>
/// Chat message kinds with explicit values from 0 to 12 and no gaps.
/// </summary>
public enum ChatType
{
	Safe = 0, 
	Bubble = 1, 
	Emote = 2, 
	Action = 3, 
	Attachment = 4, 
	PermEmote = 5, 
	Slide = 6, 
	PetAction = 7, 
	BlendColor = 8, 
	Restricted = 9, 
	AlphaLevel = 10, 
	CustomAdventure = 11, 
	HostPVP = 12
}
