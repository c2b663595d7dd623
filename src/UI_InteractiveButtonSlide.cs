/*
 * Makes the local avatar slide along slideID when the local avatar's own collider enters this
 * trigger, or when the button is clicked.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_InteractiveButtonSlide:ManagedBehaviour 
{

	public string slideID = string.Empty;

	private void OnTriggerEnter(Collider inCollider)
	{
		if (Avatar_Local.instance != null && inCollider.gameObject == Avatar_Local.instance.gameObject)
		{
			Avatar_Local.instance.Slide(slideID);
		}
	}

	public void BtnClicked()
	{
		Avatar_Local.instance.Slide(slideID);
	}
}
