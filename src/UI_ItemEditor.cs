/// <summary>
/// Opens the item editor window on start; five seconds after each enable it lowers the parent
/// UICamera's mouse click and drag thresholds, and disabling resets all four thresholds to 40.
/// </summary>
[ManagedBehaviourManager("WindowManager")]
public class UI_ItemEditor:ManagedBehaviour
{
	public override void MStart(){
		WindowManager.OpenWindow("UI_Window_ItemEditor");
	}

	private UICamera _uiCam;

	public override void MOnEnable(){
		base.MOnEnable();
		// Invoke finds the method by name, so renaming GetCameraAndChangeThreshold silently breaks
		// this call.
		Invoke("GetCameraAndChangeThreshold", 5.0f);
	}

	public override void MOnDisable(){
		base.MOnDisable();
		if(_uiCam){
			Dbg.LogError("Changed Threshold Values Back");
			_uiCam.mouseClickThreshold = 40.0f;
			_uiCam.mouseDragThreshold = 40.0f;
			_uiCam.touchDragThreshold = 40.0f;
			_uiCam.touchClickThreshold = 40.0f;
		}
	}

	private void GetCameraAndChangeThreshold(){
		_uiCam = GetComponentInParent<UICamera>();
		if(_uiCam){
			Dbg.LogError("Changed Threshold Values");
			_uiCam.mouseClickThreshold = 10.0f;
			_uiCam.mouseDragThreshold = 4.0f;
			_uiCam.touchDragThreshold = 40.0f;
			_uiCam.touchClickThreshold = 40.0f;
		}
	}
}
