using FENSANOR.NGUI;

/// <summary>
/// Handles visibility of buttons only if wheel is on.
/// </summary>
[ManagedBehaviourManager("WindowManager")]
public class UI_ButtonWheel : ManagedBehaviour 
{
	public UnityEngine.GameObject wheel;
	public UnityEngine.GameObject buttons;

	public override void MUpdate ()
	{
		base.MUpdate ();

		// The wheel counts as off only when its x scale is exactly zero. Any other scale, even a
		// tiny one mid-tween, shows the buttons.
		buttons.SetActive(wheel.transform.localScale.x != 0);
	}
}
