/// <summary>
/// Tween group numbers of single windows, one enum per window.
/// </summary>
public static class Tweens
{
	public enum NameBadge
	{
		NAMEBADGE_PANEL_IN = 3,
		NAMEBADGE_PANEL_COLLAPSE = 4,
		BADGE_ROTATE = 5
	}
}
