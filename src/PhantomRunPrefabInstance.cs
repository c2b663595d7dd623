/*
 * At play start, replaces this placeholder's content by spawning its prefab under it. The prefab
 * comes from the game's pool when a game manager exists and is instantiated otherwise. The
 * instance sits at the placeholder's origin with the prefab's own rotation and scale, and nested
 * placeholders inside it are baked in turn. Disabling the placeholder marks it as done, so a
 * second bake call does nothing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PhantomRunPrefabInstance : MonoBehaviour {
	
	public GameObject prefab;
	
	void Start() {
		if (Application.isPlaying) {
			BakeInstance(this);
		}
	}
	
	public static void BakeInstance(PhantomRunPrefabInstance pi) {
		if (!pi.prefab || !pi.enabled) {
			return;
		}
		
		pi.enabled = false;
		PhantomRunGameManager _game = PhantomRunGameManager.instance as PhantomRunGameManager;
		GameObject inst = null;
		if(_game!= null){
		inst = _game.poolManager.Spawn(pi.prefab, pi.prefab.transform.position, pi.prefab.transform.rotation);
		}else{
			inst = Instantiate(pi.prefab) as GameObject;
		}
		// Read before reparenting, while the new instance has no parent and its local values equal
		// the prefab's, then reapplied so they become relative to the placeholder.
		Quaternion prefabRotation = inst.transform.localRotation;
		Vector3 prefabScale = inst.transform.localScale;
		inst.transform.parent = pi.transform;
		inst.transform.localPosition = Vector3.zero;
		inst.transform.localScale = prefabScale;
		inst.transform.localRotation = prefabRotation;

		PhantomRunPrefabInstance[] children = inst.GetComponentsInChildren<PhantomRunPrefabInstance>();
		foreach (PhantomRunPrefabInstance child in children) {
			BakeInstance(child);
		}
	}
}
