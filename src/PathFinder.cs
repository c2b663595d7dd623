using UnityEngine;

/// <summary>
/// Ground height checks for movers.
/// </summary>
public static class PathFinder
{
	/// <summary>
	/// Height of the walkable ground under inPosition, at most inMaxStep above and inMaxDrop below it;
	/// the position's own height when the ground there is missing or on an invalid layer.
	/// </summary>
	public static float GetTargetFilteredHeight(Vector3 inPosition, float inMaxStep, float inMaxDrop, LayerMask inValid, LayerMask inInvalid)
	{
		int valid = inValid, invalid = inInvalid;
		RaycastHit hit;
		Vector3 origin = inPosition + Vector3.up * inMaxStep;
		if (Physics.Raycast(origin, Vector3.down, out hit, inMaxStep + inMaxDrop, valid | invalid)
			&& (valid & (1 << hit.collider.gameObject.layer)) != 0)
		{
			return hit.point.y;
		}
		return inPosition.y;
	}
}
