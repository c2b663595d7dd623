using UnityEngine;

[RequireComponent (typeof(UIRoot))]
public class UIRootManualWidth : MonoBehaviour {

	private Rect _lastPixelRect;
	private Camera _cam;
	private UIRoot _uiRoot;

	public float maxAcceptAspectRatio = 1.67f;
	public int manualWidth;

	Camera cam {
		get {
			if (_cam == null)
				_cam = GetComponentInChildren<Camera>();
			return _cam;
		}
	}

	UIRoot uiRoot {
		get {
			if (_uiRoot == null)
				_uiRoot = GetComponentInChildren<UIRoot>();
			return _uiRoot;
		}
	}

	/// <summary>
	/// Runs only on enable, so a later window resize is not picked up until the component is
	/// re-enabled.
	/// </summary>
	void OnEnable() {
		UpdateHeight();
	}

	void UpdateHeight() {

		// only update the dimensions if the window size has changed
		// otherwise this will set stuff false every frame and cause growing dirt widgets to just constantly update
		if (cam.pixelRect == _lastPixelRect)
			return;
		_lastPixelRect = cam.pixelRect;

		// adjust the manual height of the ui root to force a specific width and allow the height to change dynamically to the same aspect ratio as the camera
		if (uiRoot.scalingStyle != UIRoot.Scaling.FixedSize)
			uiRoot.scalingStyle = UIRoot.Scaling.FixedSize;

		// Height over width, e.g. 1080x1920 portrait gives 1.78; with manualWidth 1080 the new
		// height is 1920.
		float aspectRatio = (float)cam.pixelHeight / (float)cam.pixelWidth;
		
		// At or below the threshold the manual height is left unchanged, so wider screens keep the
		// prior height.
		if (aspectRatio > maxAcceptAspectRatio)
		{
			int newManualHeight = (int)(manualWidth * aspectRatio);
			if (uiRoot.manualHeight != newManualHeight)
			{
				uiRoot.manualHeight = newManualHeight;
			}

		}
	}
}
