/// <summary>
/// Eye appearance overrides with explicit values from 0 to 12 and no gaps.
/// </summary>
public enum AvatarEyeOverrideType
{
	_NONE = 0, 
	DEFAULT = 1, 
	_VANISH = 2, 
	XEYES = 3, 
	UNCONSCIOUS = 4, 
	DEVIOUS = 5, 
	ANGRY = 6, 
	SILLY = 7, 
	DOVA_ZERO = 8, 
	BRIDAL = 9, 
	GEM_BORN = 10, 
	TIRED = 11, 
	GEM_FALCON = 12, 
}
