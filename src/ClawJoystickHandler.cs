/*
 * Each update, forwards this object's UIJoystick position to the running Claw3DGameManager, found
 * through the mini-game base instance.
 */
using UnityEngine;

public class ClawJoystickHandler : MiniGameObject
{
	Claw3DGameManager gameManager;
	public UIJoystick joystick;

	public override void MAwake ()
	{
		base.MAwake ();
		
		gameManager = (Claw3DGameManager)MiniGameBase.instance;
		
		joystick = gameObject.GetComponent<UIJoystick>();
	}
	
	public override void MUpdate ()
	{
		base.MUpdate ();
		
		gameManager.joystickPos = joystick.position;
	}
}
