/*
 * Tags a game object with a kind so collision and raycast code can branch on it; GetType returns
 * None for objects that lack this component.
 */
using UnityEngine;

public class PhantomRunObject : MonoBehaviour {
	
	public enum PhantomRunObjectType {
		None,
		Player,
		BoomSeed,
		Boulder,
		Brazier,
		Torch,
		Wall,
		BridgePit,
		Cage,
		Watcher,
		Gem,
		Tutorial,
		Bonus,
		Proto,
		BoomseedTree,
		EyePopper,
		HighScorePost,
	}
	
	public PhantomRunObjectType type;
	
	public static PhantomRunObjectType GetType(GameObject inObject) {
		PhantomRunObject pObject = inObject.GetComponent<PhantomRunObject>();
		if (pObject) {
			return pObject.type;
		}
		return PhantomRunObjectType.None;
	}
}
