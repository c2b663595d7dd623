/*
 * Turns the object toward uiCam every frame once uiCam is set. The target vector's X is zeroed, so
 * the object turns only about the world X axis, and Y and Z come from the position read in MAwake.
 */
using UnityEngine;


[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_Map3D_Billboard : ManagedBehaviour
{
	public UICamera uiCam;
	private Vector3 pos;
	private Vector3 target;
	
	public override void MAwake()
	{
		base.MAwake();
		pos = gameObject.transform.position;
	}

	public override void MUpdate()
	{
		base.MUpdate();
		if(uiCam)
		{
			pos.x = uiCam.transform.position.x;
			target = uiCam.transform.position - pos;
			gameObject.transform.rotation = Quaternion.LookRotation( target );
		}
	}
}
