/*
 * Interactive object whose per-frame update runs the base update and then logs a debug line every
 * frame.
 */
using UnityEngine;

public class InteractiveCharacter : Interactive {
	private Animator anim;
	
	public override void MUpdate() {
		base.MUpdate();
		Dbg.Log("InteractiveCharacter - Is this being used1?");
	}
}
