/*
 * Stores a list of animation clips as a ScriptableObject asset.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActorAnimationClipsDataObject : ScriptableObject
{
	public List<AnimationClip>	    animationClips = null;
}
