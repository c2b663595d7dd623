/*
 * Switches a den between configured tiers of scene objects, runs a den editing mode that changes
 * the touch layer and camera, and retextures or tints the den's walls and floors. MStart and
 * Upgrade only change a requested tier index. MUpdate compares it with the applied tier, applies
 * the requested tier's object lists and refreshes the upgradeable flag. The other public methods
 * act right away through other singletons or the assigned renderers.
 */
using UnityEngine;

public class DenManager : SingletonManagerBase<DenManager>
{
	[System.Serializable]
	public class CustomTab
	{
		public Texture tabTexture;
		public string sortTag;
		public DenAccessoryDef.EItemType itemType;
	}

	[System.Serializable]
	public class TierDen
	{
		public GameObject[] turnOff;
		public GameObject[] turnOn;
	}

	private bool _customizing;
	/// <summary>
	/// Starts at -1 so it differs from the requested index, and the first MUpdate applies a tier.
	/// </summary>
	private int _currentTier = -1;

	public static float timeBeforeDrag = 0f;

	public CustomTab customTab;

	public GameObject Den;

	public TierDen[] tiers;

	private int _desiredTier;

	public GameObject[] DenWallsTinted;

	public GameObject[] DenWalls;

	public GameObject[] DenFloorsTinted;

	public GameObject[] DenFloors;

	private bool _upgradeable;

	/// <summary>
	/// When set, MStart requests tiers.Length, which MUpdate clamps to the last index; for example,
	/// 4 tiers give index 3.
	/// </summary>
	public bool defaultMaxTier = true;

	public bool Customizing
	{
		get
		{
			return _customizing;
		}
	}

	public bool upgradeable
	{
		get
		{
			return _upgradeable;
		}
	}

    public static bool MyDen
    {
        get { return NetworkManager.IsFakeServerMode || SingletonManagerBase<LevelManager>.instance.DenUserName == UserInfo.Me.UserName; }
    }

	public override void MStart()
	{
		base.MStart();
		if (defaultMaxTier){
			_desiredTier = tiers.Length;
		}

		SubscribeEvents();
	}

	private void SubscribeEvents(){
		MessageDispatcher.AddListener("Network.OnDenChanged", OnDenChanged);
	}

	private void UnsubscribeEvents(){
		MessageDispatcher.RemoveListener("Network.OnDenChanged", OnDenChanged);
	}

	private void OnDenChanged(IMessage inMsg){
		Dbg.LogError("OnDenChanged");
	}

	public override void Deinit()
	{
		base.Deinit();

		UnsubscribeEvents();
	}

	/// <summary>
	/// Moves the request up by one but holds it at the last tier. With 3 tiers, a request of 2
	/// becomes 3 and is clamped back to 2. The change shows on the next MUpdate.
	/// </summary>
	public void Upgrade(){
		_desiredTier ++;
		_desiredTier = Mathf.Clamp(_desiredTier, 0, tiers.Length - 1);
	}

	public override void MUpdate()
	{
		base.MUpdate();

		if (_currentTier != _desiredTier){
			_desiredTier = Mathf.Clamp(_desiredTier, 0, tiers.Length - 1);
			if (tiers.Length > 0){
				// Turn-offs run before turn-ons, so an object listed in both ends up active.
				for (int j = 0; j < tiers[_desiredTier].turnOff.Length; j++){
					SharedUtils.SetActive(tiers[_desiredTier].turnOff[j], false);
				}
				for (int i = 0; i < tiers[_desiredTier].turnOn.Length; i++){
					SharedUtils.SetActive(tiers[_desiredTier].turnOn[i], true);
				}
			}
			_currentTier = _desiredTier;
		}

		// Recomputed every frame; for example, applied tier 1 of 3 gives true.
		_upgradeable = tiers.Length > 0 && _currentTier < tiers.Length - 1;
	}

	public void CustomizeDen(bool inEnabled)
	{
		// The flag is stored before the manager checks, so it keeps the new value even when one of
		// those checks returns early.
		_customizing = inEnabled;

		SingletonManagerBase<TouchManager>.instance.SelectTouchable(null);

		if (!inEnabled){
			if (!(bool)TouchManager.instance || TouchManager.instance == null)
			{
				Dbg.LogError("TouchManager.instance");
				return;
			}

			SingletonManagerBase<TouchManager>.instance.SetActiveTouchableLayerModeWithName("Default");
			SetCameraMode(PlayerCameraMode.TargetLocalPlayer);
		}
		else{
			if (!(bool)TouchManager.instance || TouchManager.instance == null)
			{
				Dbg.LogError("TouchManager.instance");
				return;
			}

			SingletonManagerBase<TouchManager>.instance.SetActiveTouchableLayerModeWithName("DenEdit");
			SetCameraMode(PlayerCameraMode.PanZoom);
		}

		// Den items are reset and the den state is sent only when leaving edit mode.
		if (!_customizing)
		{
			if (!(bool)DenItemManager.instance || DenItemManager.instance == null)
			{
				Dbg.LogError("DenItemManager.instance");
				return;
			}

			SingletonManagerBase<DenItemManager>.instance.ResetDenItem();
			SingletonManagerBase<DenItemManager>.instance.SendDenStateChange();
		}
	}

	public void ChangeWallpaper(Texture inTexture, DenAccessoryInfo inDenAccInfo)
	{
		// Walls without a Renderer are logged and skipped. Renderer.materials yields this
		// renderer's own material instances.
		for (int i = 0; i < DenWalls.Length; i++)
		{
			Renderer tRenderer = DenWalls[i].GetComponent<Renderer>();
			if (tRenderer == null)
			{
				Dbg.LogError("DenWalls " + i + " does not have a Renderer");
				continue;
			}
			for (int j = 0; j < tRenderer.materials.Length; j++)
			{
				tRenderer.materials[j].mainTexture = inTexture;
			}
		}
		ChangeWallpaperTint(inDenAccInfo);
	}

	/// <summary>
	/// Every tinted wall gets the first color ID of the definition's first color list. A null info
	/// leaves the tints unchanged.
	/// </summary>
	private void ChangeWallpaperTint(DenAccessoryInfo inDenAccInfo)
	{
		for (int i = 0; i < DenWallsTinted.Length; i++)
		{
			if (inDenAccInfo != null)
			{
				DenAccessoryDef tDef = (DenAccessoryDef)inDenAccInfo.def;
				SharedUtils.ChangeColor(DenWallsTinted[i], tDef.colorDefIDs[0][0]);
			}
		}
	}

	public void ChangeFlooring(Texture inTexture, DenAccessoryInfo inDenAccInfo)
	{
		for (int i = 0; i < DenFloors.Length; i++)
		{
			Renderer tRenderer = DenFloors[i].GetComponent<Renderer>();
			if (tRenderer == null)
			{
				Dbg.LogError("DenFloors " + i + " does not have a Renderer");
				continue;
			}
			for (int j = 0; j < tRenderer.materials.Length; j++)
			{
				tRenderer.materials[j].mainTexture = inTexture;
			}
		}
		ChangeFlooringTint(inDenAccInfo);
	}

	private void ChangeFlooringTint(DenAccessoryInfo inDenAccInfo)
	{
		for (int i = 0; i < DenFloorsTinted.Length; i++)
		{
			if (inDenAccInfo != null)
			{
				DenAccessoryDef tDef = (DenAccessoryDef)inDenAccInfo.def;
				SharedUtils.ChangeColor(DenFloorsTinted[i], tDef.colorDefIDs[0][0]);
			}
		}
	}

	/// <summary>
	/// The bool conversion also treats a destroyed Unity object as missing; either case logs and
	/// leaves the mode as it was.
	/// </summary>
	public void SetCameraMode(PlayerCameraMode inCameraMode)
	{
		if (!(bool)PlayerCamera.instance || PlayerCamera.instance == null)
		{
			Dbg.LogError("SetCameraMode");
			return;
		}

		PlayerCamera.instance.Mode = inCameraMode;
	}
}
