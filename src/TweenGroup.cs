/// <summary>
/// Tween group numbers for a window's in tweens (played backwards to go out).
/// </summary>
public enum TweenGroup
{
	In = 1
}
