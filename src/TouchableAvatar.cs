using UnityEngine;

/// <summary>
/// Touchable on an avatar; currentDist follows the local avatar's distance to it, so a tap within
/// maxDist needs no walk.
/// </summary>
public class TouchableAvatar : Touchable
{
	public float maxDist = 3f;
	[System.NonSerialized] public float currentDist = float.MaxValue;

	public override void MUpdate()
	{
		base.MUpdate();
		currentDist = Avatar_Local.instance != null ? Vector3.Distance(Avatar_Local.instance.transform.position, transform.position) : float.MaxValue;
	}
}
