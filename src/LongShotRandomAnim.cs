/*
 * Plays a random clip from animClips from its start and waits the clip's length. It then starts a
 * new coroutine that picks again, looping forever.
 */
using UnityEngine;
using System.Collections;

public class LongShotRandomAnim : MiniGameObject 
{
	public Animation objectAnim;
	public AnimationClip[] animClips;
	
	// Use this for initialization
	void Start () 
	{
		StartCoroutine(PlayLoopAnim());
	}
	
	IEnumerator PlayLoopAnim()
	{
		int animRandomizer = Random.Range(0, animClips.Length);
		objectAnim[animClips[animRandomizer].name].time = 0f;
		objectAnim.clip = animClips[animRandomizer];
		objectAnim.Stop();
		objectAnim.Play();
		yield return new WaitForSeconds(objectAnim.clip.length);
		StartCoroutine(PlayLoopAnim());
	}
}
