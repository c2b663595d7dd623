/*
 * At play time, replaces a placeholder with a copy of its prefab parented under it, then does the
 * same for any placeholders inside the copy.
 */
using UnityEngine;

[ExecuteInEditMode]
public class NestedPrefabInstance : MonoBehaviour 
{
	public GameObject prefab;

	private void Start()
	{
		if (Application.isPlaying)
		{
			NestedPrefabInstance.BakeInstance(this);
		}
	}

	public static void BakeInstance(NestedPrefabInstance pi)
	{
		if ((pi.prefab == null) || (pi.enabled == false))
		{
			return;
		}

		// Disabling first marks this placeholder as baked, so a later call on it returns early.
		pi.enabled = false;
		GameObject p = null;

		// NOTE: using PrefabUtility.InstantiatePrefab instead causes some
		// weird stuff where the parent is lost and becomes the scene.....
		p = (GameObject)Instantiate(pi.prefab);
		// Read before parenting, because reparenting keeps the world transform and changes local
		// values; reapplied afterwards.
		Quaternion rot = p.transform.localRotation;
		Vector3 scale = p.transform.localScale;
		p.transform.parent = pi.transform;
		p.transform.localPosition = Vector3.zero;
		p.transform.localScale = scale;
		p.transform.localRotation = rot;

		// Now recurse
		NestedPrefabInstance[] nestedPrefabInstances = p.GetComponentsInChildren<NestedPrefabInstance>();
		for (int i = 0, imax = nestedPrefabInstances.Length; i < imax; i++)
		{
			NestedPrefabInstance.BakeInstance(nestedPrefabInstances[i]);
		}
	}
}
