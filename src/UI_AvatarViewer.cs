/*
 * Shows a spawned avatar through its own camera, either into the HUD's render texture or straight
 * to the screen, inside a loaded environment. Refresh is the entry point: it picks the theme,
 * spawns the avatar under playerParent, sets the camera target and turns the viewer on. MUpdate
 * then eases the field of view and runs the dizzy check. Spin triggers call AddToSpinCount, and
 * eight spins within four seconds play a dizzy animation that pauses the registered spin scripts
 * for two seconds. Other scripts reach the viewer through the static instance, which is set only
 * while the component is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

[ManagedBehaviourManagerAttribute("WindowManager")]
public class UI_AvatarViewer : ManagedBehaviour
{
	/// <summary>
	/// Chooses which top-right camera anchor MoveToTopRight tweens to; ChangeViewerSize sets it
	/// from the avatar's definition at each spawn.
	/// </summary>
	public enum AvatarSizeSelection {
		Large,
		Medium,
		Small,
	}

	/// <summary>
	/// Refresh sends buddyCard to the render texture and dressingRoom or customizer to the screen;
	/// none matches no case there, so it keeps the previous render mode and tween.
	/// </summary>
	public enum ThemeSelection {
		buddyCard,
		dressingRoom,
		customizer,
		none,
	}

	// For singleton construct
	public static UI_AvatarViewer instance = null;

	// --------------------
	[Header("Meta")]
	public bool isOn = false;

	public bool renderToTexture = false;
	/// <summary>
	/// Null when the HUD is absent, and then SetRenderTexture leaves the camera rendering to the
	/// screen even with renderToTexture set.
	/// </summary>
	public RenderTexture renderTexture { get {
			if (UI_HUD.instance == null) { return null; }
			return UI_HUD.instance.renderTextureAvatarViewer; } }

	public ThemeSelection theme = ThemeSelection.buddyCard;

	public AvatarSizeSelection avatarSize = AvatarSizeSelection.Medium;

	public Camera camViewer;

	// ----

	[Header("Assignables")]
	public GameObject groupDressingRoom;
	public GameObject groupUserBG;
	public GameObject groupOnOff;
	public GameObject groupOnTreasureHunt;

	public Transform environmentParent;

	[System.Serializable]
	public struct CameraMovement
	{
		public TweenTransform tween;
		public Transform transformCenter;
		public Transform transformRight;
		public Transform transformTopRight_SM;
		public Transform transformTopRight_MED;
		public Transform transformTopRight_LRG;
		public Transform transformTopCenter;
	}

	public CameraMovement cam;

	public Transform playerParent;


	//player prefab
	public Actor spawnedPlayer { get; private set; } //this is actually a component, but I'm leaving the name as the way it's used
	public AvatarBase spawnedAvatar { get; private set; }

	/// <summary>
	/// Set false when a spawn starts and true only when AvatarManager invokes a spawn callback.
	/// </summary>
	public bool finishedSpawning { get; private set; }

	public AvatarInfo avatarInfo { get; private set; }



	// ----- 

	private float _initialFOV;
	/// <summary>
	/// Target that MUpdate eases the camera toward; reset to _initialFOV on a plain spawn, or
	/// computed by SetupBounds when zooming to fit.
	/// </summary>
	private float _desiredFOV;
	public override void MOnEnable()
	{
		base.MOnEnable();
		instance = this;
	}

	public override void MOnDisable()
	{
		base.MOnDisable();
		DestroyPlayer();
		instance = null;
	}

	/// <summary>
	/// Snaps the camera to its center anchor, records the starting field of view that non-zoom
	/// spawns restore, and starts hidden with an empty environment.
	/// </summary>
	public override void MAwake()
	{
		base.MAwake();

		SetToCenter();
		_initialFOV = camViewer.fieldOfView;

		SharedUtils.SetActiveUI(groupOnOff, false);

		SharedUtils.DestroyChildren(environmentParent);
	}

	public override void MUpdate()
	{
		base.MUpdate();

		camViewer.enabled = isOn;

		if (isOn)
		{
			// Exponential ease: at 60 fps t is about 0.067, so each frame closes roughly 6.7% of
			// the remaining gap and never lands exactly on the target.
			camViewer.fieldOfView = Mathf.Lerp(camViewer.fieldOfView, _desiredFOV, Time.deltaTime * 4f);
		}

		DizzyUpdate();
	}

	public void Refresh() { Refresh(avatarInfo); }

	public void Refresh(AvatarInfo inInfo, bool inZoomToFit = false, QualityLevel inTextureQuality = QualityLevel.High, QualityLevel inShaderQuality = QualityLevel.High)
	{
		Refresh(inInfo, inZoomToFit, theme, inTextureQuality, inShaderQuality);
	}

	/// <summary>
	/// Order matters: the theme decides renderToTexture before SetRenderTexture reads it, and the
	/// avatar is spawned before SetOn resets the spin state and rotation.
	/// </summary>
	public void Refresh(AvatarInfo inInfo, bool inZoomToFit, ThemeSelection inTheme, QualityLevel inTextureQuality = QualityLevel.High, QualityLevel inShaderQuality = QualityLevel.High)
	{
		theme = inTheme;

		SharedUtils.SetActiveUI(groupDressingRoom, theme == ThemeSelection.dressingRoom);

		switch(theme)
		{
			case ThemeSelection.buddyCard:
				renderToTexture = true;
				cam.tween.Play();
				break;
			case ThemeSelection.dressingRoom:
				renderToTexture = false;
				cam.tween.Play();
				break;
			case ThemeSelection.customizer:
				renderToTexture = false;
				break;
		}

		// Sets this so it's knows which avatar info to use.  This allows separation between the viewer for
		// buddy cards and the Quest HUD style viewer
		switch (LevelManager.instance.currentLevelID)
		{
			case "21886":
				// In this level the avatar comes from the running mini-game, which must be a
				// BestDressedGameManager or the cast throws; inInfo is ignored.
				BestDressedGameManager bd = (BestDressedGameManager)MiniGameBase.instance;
				avatarInfo = bd.bestDressedAvatarInfo;
				SpawnPlayerBestDressed(inZoomToFit, inTextureQuality, inShaderQuality);
				break;
			default:
				avatarInfo = inInfo;
				SpawnPlayer(inZoomToFit, inTextureQuality, inShaderQuality);
				break;
		}

		SetRenderTexture();
		SetOn();

		// Clearing first means repeated Refresh calls replace the environment instead of stacking
		// copies; this runs after SetOn, so an environment is loaded even for dressingRoom.
		SharedUtils.DestroyChildren(environmentParent);

		switch (LevelManager.instance.currentLevelID)
		{
			case "21886":
				SharedUtils.LoadCustomizerEnvironment("22124", environmentParent);
				break;
			default:
				SharedUtils.LoadCustomizerEnvironment("22123", environmentParent);
				break;
		}
	}

	/// <summary>
	/// Also turns the avatar to 20 degrees and zeroes the spin count so dizzy counting restarts;
	/// for dressingRoom, SetEnvironmentBG(false) hides groupOnOff again right away.
	/// </summary>
	public void SetOn()
	{
		isOn = true;

		SharedUtils.SetActiveUI(groupOnOff, true);

		playerParent.transform.localEulerAngles = new Vector3(0, 20, 0);

		spinCount = 0;

		SetEnvironmentBG(theme != ThemeSelection.dressingRoom);
	}

	public void SetOff()
	{
		isOn = false;

		SharedUtils.SetActiveUI(groupOnOff, false);

		SharedUtils.DestroyChildren(environmentParent);
	}

	/// <summary>
	/// Turning off clears the environment and hides both groups; turning on only reactivates the
	/// groups and loads nothing.
	/// </summary>
	public void SetEnvironmentBG(bool enabled)
	{
		if(enabled == false)
		{
			SharedUtils.DestroyChildren(environmentParent);
		}

		SharedUtils.SetActiveUI(groupOnOff, enabled);
		SharedUtils.SetActiveUI(groupUserBG, enabled);
	}

	private void SpawnPlayerCallback(AvatarInfo inInfo)
	{
		finishedSpawning = true;
	}
	private void SpawnPlayerBestDressedCallback(AvatarInfo inInfo)
	{
		finishedSpawning = true;
	}

	/// <summary>
	/// Same sequence as SpawnPlayer apart from its completion callback; the previous avatar is
	/// destroyed first so one stays under playerParent.
	/// </summary>
	void SpawnPlayerBestDressed(bool inZoomToFit, QualityLevel inTextureQuality = QualityLevel.High, QualityLevel inShaderQuality = QualityLevel.High)
	{
		finishedSpawning = false;
		DestroyPlayer();

		//set player location and rotation
		spawnedAvatar = AvatarManager.CreateAvatarNow("22087", avatarInfo, Vector3.zero, Quaternion.identity, SpawnPlayerBestDressedCallback);

		// CreateAvatarNow returns the avatar at once, so its definition can set avatarSize before
		// any camera move reads it.
		AvatarDef def = spawnedAvatar.actor.avatarDef;

		ChangeViewerSize(def);

		spawnedPlayer = spawnedAvatar.actor;

		spawnedPlayer.UpdateBodyColors();

		//set parent
		spawnedPlayer.transform.parent = playerParent;
		spawnedPlayer.transform.localPosition = SharedUtils.Zero;
		spawnedPlayer.transform.localRotation = SharedUtils.Identity;
		spawnedPlayer.transform.localScale = SharedUtils.One;
		    
		//set the render object
		TransExtensions.SetLayer(spawnedPlayer.transform, playerParent.gameObject.layer);

		// Zoom runs as a coroutine on SYBEVAN, so it keeps running even if this viewer is disabled.
		if (inZoomToFit)
		{
			//zoom camera to bounds
			SYBEVAN.instance.StartCoroutine(SetupBounds());
		}
		else
		{
			_desiredFOV = _initialFOV;
		}

		SingletonManagerBase<AudioManager>.instance.PlaySound("17193", default(Vector3), null, default(float), true, null, null, true);
	}

	private void SpawnPlayer(bool inZoomToFit, QualityLevel inTextureQuality = QualityLevel.High, QualityLevel inShaderQuality = QualityLevel.High)
	{
		finishedSpawning = false;
		DestroyPlayer();

		//set player location and rotation
		spawnedAvatar = AvatarManager.CreateAvatarNow("22087", avatarInfo, Vector3.zero, Quaternion.identity, SpawnPlayerCallback);

		AvatarDef def = spawnedAvatar.actor.avatarDef;

		ChangeViewerSize(def);

		spawnedPlayer = spawnedAvatar.actor;

		spawnedPlayer.UpdateBodyColors();

		//set parent
		spawnedPlayer.transform.parent = playerParent;
		// Local pose is reset after parenting, because assigning parent keeps the world pose; this
		// seats the avatar on the parent's origin.
		spawnedPlayer.transform.localPosition = SharedUtils.Zero;
		spawnedPlayer.transform.localRotation = SharedUtils.Identity;
		spawnedPlayer.transform.localScale = SharedUtils.One;

		//set the render object
		TransExtensions.SetLayer(spawnedPlayer.transform, playerParent.gameObject.layer);

		if (inZoomToFit)
		{
			//zoom camera to bounds
			SYBEVAN.instance.StartCoroutine(SetupBounds());
		}
		else
		{
			_desiredFOV = _initialFOV;
		}

		SingletonManagerBase<AudioManager>.instance.PlaySound("17193", default(Vector3), null, default(float), true, null, null, true);
	}

	/// <summary>
	/// Polls each frame until the avatar has more than one renderer, then sizes a root BoxCollider
	/// from the first renderer whose name contains body in any case, by fitting a temporary
	/// collider on it and offsetting its center by that renderer's local position.
	/// </summary>
	IEnumerator SetupBounds()
	{
		yield return new WaitForEndOfFrame();
		List<Renderer> renders = spawnedPlayer.gameObject.transform.GetAllChildRenderers();

		while (renders.Count <= 1)
		{
			renders = spawnedPlayer.gameObject.transform.GetAllChildRenderers();
			yield return null;
		}

		BoxCollider col = spawnedPlayer.gameObject.AddComponent<BoxCollider>();

		bool customH = false;

		foreach (Renderer r in renders)
		{
			string lower = r.gameObject.name.ToLower();
			if (lower.Contains("body"))
			{
				BoxCollider collider = r.gameObject.AddComponent<BoxCollider>();
				col.size = collider.size;
				col.center = collider.center + r.transform.localPosition;
				GameObject.Destroy(collider);
				customH = true;
				break;
			}
		}

		Dbg.Log("Found: " + customH);

		Rigidbody rb = spawnedPlayer.gameObject.AddComponent<Rigidbody>();
		if (rb)
		{
			rb.useGravity = false;
			rb.isKinematic = true;
		}

		Vector3 diff = spawnedPlayer.transform.position - this.camViewer.transform.position;

		Dbg.Log("Diff: " + diff);
		// The dot product of the offset with the camera's world position is the distance term for
		// the tangent below.
		float dotprod = Vector3.Dot(diff, this.camViewer.transform.position);

		Dbg.Log("Dot: " + dotprod);

		float angle = Mathf.Atan(col.size.y * 0.5f / dotprod);

		Dbg.Log("Angle: " + angle);

		// Example: size.y 2 and dotprod 25000 give atan(1/25000) ≈ 4e-5 rad, doubled 8e-5, times
		// 57.29578 to degrees 0.00458, times magicNumber 7500 ≈ 34.4 degrees.
		float FOV = angle * 2 * 57.29578f * magicNumber;

		Dbg.Log("FOV: " + FOV);

		_desiredFOV = FOV;
	}

	public void DestroyPlayer()
	{
		if (spawnedPlayer != null)
		{
			Destroy(spawnedPlayer.gameObject);
			spawnedPlayer = null;
		}

		if (spawnedAvatar != null)
		{
			Destroy(spawnedAvatar.gameObject);
			spawnedAvatar = null;
		}
	}

	void SetRenderTexture()
	{
		//render the scene to a texture
		if (renderToTexture)
			camViewer.targetTexture = renderTexture;
		else
			camViewer.targetTexture = null;
	}

	/// <summary>
	/// Aims the tween from its own transform to the target anchor and replays it from the start;
	/// the other Move methods follow this pattern.
	/// </summary>
	public void MoveToTopCenter()
	{
		cam.tween.from = cam.tween.transform;
		cam.tween.to = cam.transformTopCenter;
		cam.tween.ResetToBeginning();
		cam.tween.PlayForward();
	}

	public void MoveToCenter()
	{
		cam.tween.from = cam.tween.transform;
		cam.tween.to = cam.transformCenter;
		cam.tween.ResetToBeginning();
		cam.tween.PlayForward();
	}

	public void MoveToRight()
	{
		cam.tween.from = cam.tween.transform;
		cam.tween.to = cam.transformRight;
		cam.tween.ResetToBeginning();
		cam.tween.PlayForward();
	}

	/// <summary>
	/// Reads avatarSize from the last spawn, so call it after Refresh to get the matching anchor.
	/// </summary>
	public void MoveToTopRight()
	{
		cam.tween.from = cam.tween.transform;
		switch(avatarSize)
		{
			case AvatarSizeSelection.Large:
				cam.tween.to = cam.transformTopRight_LRG;
				break;
			case AvatarSizeSelection.Medium:
				cam.tween.to = cam.transformTopRight_MED;
				break;
			case AvatarSizeSelection.Small:
				cam.tween.to = cam.transformTopRight_SM;
				break;
		}
		
		cam.tween.ResetToBeginning();
		cam.tween.PlayForward();
	}

	public void SetToCenter()
	{
		cam.tween.from = cam.tween.transform;
		cam.tween.to = cam.transformCenter;
		cam.tween.ResetToBeginning();
		cam.tween.transform.localPosition = cam.transformCenter.localPosition;
		cam.tween.transform.localRotation = cam.transformCenter.localRotation;
	}

	/// <summary>
	/// Names not listed keep the previous avatarSize, which starts as Medium.
	/// </summary>
	public void ChangeViewerSize(AvatarDef inDef)
	{
		switch(inDef.defName)
		{
			case "Wolf":
				avatarSize = AvatarSizeSelection.Medium;
				break;
			case "Panda":
				avatarSize = AvatarSizeSelection.Medium;
				break;
			case "Tiger":
				avatarSize = AvatarSizeSelection.Large;
				break;
			case "Monkey":
				avatarSize = AvatarSizeSelection.Small;
				break;
			case "Bunny":
				avatarSize = AvatarSizeSelection.Small;
				break;
			case "ArcticWolf":
				avatarSize = AvatarSizeSelection.Large;
				break;
		}
	}

	/// <summary>
	/// Set false when a SpinCheck trigger is entered and true on exit, so one pass through the
	/// trigger adds one spin.
	/// </summary>
	public bool spinCountCheck = true;
	private int spinCount = 0;
	float magicNumber = 7500f;
	public TweenTransform tweenToZero;

	/// <summary>
	/// The first spin starts a four-second window; reaching eight spins before it runs out plays
	/// the dizzy animation, otherwise the count drops to zero. Example: eight spins by 3.5 s
	/// trigger it, five by 4 s reset. Never runs for buddyCard.
	/// </summary>
	void DizzyUpdate()
	{
		if (isOn && theme != ThemeSelection.buddyCard)
		{
			if (spinCount > 0 && spinTimer > 0)
			{
				spinTimer -= Time.deltaTime;
				if (spinTimer <= 0)
				{
					spinCount = 0;
				}
			}

			if (spinCount >= 8)
			{
				PlayDizzyAnim();
			}
		}
	}

	/// <summary>
	/// Skips restarting Dizzy if it is already playing, tweens back to rest, and pauses spin
	/// scripts until FinishDizzy re-enables them two seconds later.
	/// </summary>
	public void PlayDizzyAnim()
	{
		if (spawnedAvatar.actor.currentAnim != "Dizzy")
			spawnedAvatar.actor.PlayAnim("Dizzy", true);
		spinCount = 0;
		tweenToZero.ResetToBeginning();
		tweenToZero.PlayForward();

		ToggleSpinScripts(false);

		Invoke("FinishDizzy", 2f);
	}

	public List<UI_SpinWithMouse> currentSpinScripts = new List<UI_SpinWithMouse>();

	public void UpdateCurrentSpinScripts(UI_SpinWithMouse[] inSpinArray)
	{
		currentSpinScripts.Clear();
		for (int i = 0; i < inSpinArray.Length; i++)
		{
			currentSpinScripts.Add(inSpinArray[i]);
		}
	}

	void ToggleSpinScripts(bool inBool)
	{
		if (currentSpinScripts != null && currentSpinScripts.Count > 0)
		{
			for (int i = 0; i < currentSpinScripts.Count; i++)
			{
				currentSpinScripts[i].enabled = inBool;
				if (inBool)
				{
					currentSpinScripts[i].speed = 1f;
				}
				else
				{
					currentSpinScripts[i].speed = 0f;
				}
			}
		}
	}

	void FinishDizzy()
	{
		ToggleSpinScripts(true);
	}

	float spinTimer = 0;
	public void AddToSpinCount()
	{
		if (spinCount == 0)
		{
			spinTimer = 4f;
		}
		spinCount++;
	}
}
