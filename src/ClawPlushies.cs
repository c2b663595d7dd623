/*
 * Plays the plushie's down animation when a Player-tagged collider enters its trigger and the up
 * animation when it leaves.
 */
using UnityEngine;

public class ClawPlushies : MonoBehaviour
{
	public Animation plushieAnim;
	
	void OnTriggerEnter (Collider inCollider)
	{
		if(inCollider.tag == "Player") 
		{
			Dbg.Log("HIT!!!");
			plushieAnim.Play("Plushie_Down");
		}
	}
	
	void OnTriggerExit (Collider inCollider)
	{
		if(inCollider.tag == "Player")
		{
			plushieAnim.Play("Plushie_Up");
		}
	}
}
