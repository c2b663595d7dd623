using UnityEngine;

/// <summary>
/// Marks a sprite as clipped by the board's mask while enabled; a tile falling into view turns it off.
/// </summary>
public class SpriteMaskable : MonoBehaviour
{
	public int maskLayer;
}
