/*
 * Each managed update turns the object about its vertical axis toward the camera, ignoring the
 * height difference, then turns it 180 degrees.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_LookAtCamera : ManagedBehaviour
{
    public Camera 					m_camera;

    public override void MUpdate()
    {
		base.MUpdate();
		Vector3 facingDir 				= m_camera.transform.position - transform.position;
		facingDir.x 					= facingDir.z = 0.0f;
		transform.LookAt(m_camera.transform.position-facingDir);
		transform.Rotate(0,180,0);
	}
}
