/*
 * Turns this object to face the active camera each update, then places it yOffset above its parent
 * and depthOffset along its new facing direction.
 */
using UnityEngine;


[ManagedBehaviourManagerAttribute("WindowManager")]
public class UI_Billboard : ManagedBehaviour
{
	public float yOffset;
	public float depthOffset;

	public override void MAwake()
	{
		base.MAwake();
		MUpdate();
	}

	public override void MUpdate()
	{
		base.MUpdate();

		Camera c = null;
		// Camera priority: the avatar viewer while its groupOnOff is active, then the open
		// avatar-create window, then the player camera.
		if(UI_AvatarViewer.instance != null && UI_AvatarViewer.instance.groupOnOff.activeSelf)
		{
			c = UI_AvatarViewer.instance.camViewer;
		} else if(UI_Window_AvatarCreate.instance != null && UI_Window_AvatarCreate.instance.IsOpen)
		{
			c = UI_Window_AvatarCreate.instance.cam.camera;
		}
		else
		{
			c = PlayerCamera.instance.cachedCamera;
		}

		if(c != null)
		{
			transform.LookAt(c.transform);
			Vector3 forward = transform.TransformDirection(Vector3.forward);
			Vector3 newPos = transform.parent.position;
			newPos.y += yOffset;
			newPos += forward * depthOffset;
			transform.position = newPos;
		}
	}
}
