using UnityEngine;

/// <summary>
/// Component look-ups wider than GetComponent.
/// </summary>
public static class FindComponent
{
	/// <summary>
	/// The first T on the object, else in its children, else in its parents; null if none.
	/// </summary>
	public static T In<T>(GameObject inObject) where T : Component
	{
		if (inObject == null) return null;
		T found = inObject.GetComponent<T>();
		if (found == null) found = inObject.GetComponentInChildren<T>();
		if (found == null) found = inObject.GetComponentInParent<T>();
		return found;
	}
}
