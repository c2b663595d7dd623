/*
 * Keeps a world-space e-book button turned toward the UI camera on every update once Setup has
 * supplied a splash, and opens the e-book window when clicked.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_EBook : ManagedBehaviour
{
	private EBookSplash _ebookSplash;
	
	public void Setup(EBookSplash inEBookSplash)
	{
		_ebookSplash	= inEBookSplash;
	}
	
	public override void MUpdate()
	{
		base.MUpdate();
		
		if (_ebookSplash == null || PlayerCamera.instance.cachedCamera == null)
		{
			return;
		}
		
		UICamera cam = UICamera.FindCameraForLayer(gameObject.layer);

        if (cam == null) 
        {
            return;
        }
		
		Vector3 compensatedObjectPos		= gameObject.transform.position;
		// Copying the camera's x makes the facing vector have no x component, so the object tilts
		// toward the camera only within the y-z plane.
		compensatedObjectPos.x			= cam.transform.position.x;
		Vector3 lookRot				= cam.transform.position - compensatedObjectPos;
		gameObject.transform.rotation	= Quaternion.LookRotation(lookRot);	
	}
	
	public void BtnClicked_EBook()
	{
		Dbg.Log("BtnClicked_EBook");
		WindowManager.OpenWindow("UI_Window_EBook");
	}
}
