/*
 * Feeds a render texture into the water materials so they can sample a view captured from the game
 * camera. The texture and its capture camera sit in static fields shared by all instances. On
 * enable above Low quality, the first instance builds the camera and texture, and each enabling
 * instance binds that texture to its renderers' _RenderTex slot. On disable both are destroyed, so
 * the next enable builds them again.
 */
using UnityEngine;

[ManagedBehaviourManager("LevelManager")]
public class OverflowWaterHelper : ManagedBehaviour
{
	public static OverflowWaterHelper instance = null;
	
	public Renderer[] waterRenderers;

	private OverflowGameManager _game;
	private static GameObject cameraObject;
	private static RenderTexture tempRenderTex;
	
	public int renderTexResolution = 128;
	//==================================================================================================================
	//==================================================================================================================
	public override void MOnEnable()
	{
		_game = (OverflowGameManager)MiniGameBase.instance;
		// At Low quality or below, this returns before setting instance or creating anything, so
		// this code never binds _RenderTex.
		if (PlatformManager.Quality <= QualityLevel.Low)  return;

		instance = this;
		
		// The camera and texture are built only while none exists; later enables reuse the
		// existing tempRenderTex.
		if (cameraObject == null)
		{
			cameraObject = new GameObject("Camera_OverflowWaterRefraction", typeof(Camera));
			Camera _refractionCamera = cameraObject.GetComponent<Camera>();
			// The camera stays inactive while it is configured and is activated at the end, once
			// its target texture is set.
			_refractionCamera.gameObject.SetActive(false);
			_refractionCamera.fieldOfView = _game.gameCamera.fieldOfView;

			// Zero local position and identity rotation make the capture camera follow the game
			// camera's pose exactly, and the copied fieldOfView matches its framing.
			_refractionCamera.transform.parent = _game.gameCamera.transform;
			_refractionCamera.transform.localPosition = Vector3.zero;
			_refractionCamera.transform.localRotation = Quaternion.identity;
			
			_refractionCamera.cullingMask = 1;// default, no point of view
			_refractionCamera.cullingMask |= 1 << LayerMask.NameToLayer("Default") & ~0;
			_refractionCamera.cullingMask |= 1 << LayerMask.NameToLayer("Player") & ~0;
			
			// aspect ratio hack
			float tempAspect = _refractionCamera.pixelWidth / _refractionCamera.pixelWidth;
			_refractionCamera.rect = new Rect(0,0,1, tempAspect);
			
			// The default of 128 gives a 128x128 texture with a 24-bit depth buffer; DontSave
			// keeps it out of saved scenes.
			tempRenderTex = new RenderTexture(renderTexResolution, renderTexResolution, 24);
			tempRenderTex.hideFlags = HideFlags.DontSave;
			_refractionCamera.targetTexture = tempRenderTex;
			
			
			cameraObject.SetActive(true);	
			
		}

		// Reading .material gives each renderer its own material instance, so the texture is set
		// per renderer rather than on the shared asset.
		for (int i = 0; i < waterRenderers.Length; i++)		
			waterRenderers[i].material.SetTexture("_RenderTex", tempRenderTex);
		
	}
	//==================================================================================================================
	public override void MOnDisable()
	{
		instance = null;
		// Teardown keys off cameraObject; the texture is destroyed and unbound from the camera
		// before the camera object itself is destroyed.
		if (cameraObject != null)
		{
			Destroy(tempRenderTex);
			tempRenderTex = null;
			cameraObject.GetComponent<Camera>().targetTexture = null;
			Destroy(cameraObject);
			cameraObject = null;
		}
	}
}
