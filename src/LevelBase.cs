/*
 * Drives the setup of every level scene: the component registers itself as the static instance,
 * loads the Main scene additively when it is missing, and runs the Init coroutine each time it is
 * enabled. Init waits for the main scene and core, then runs one-time window setup. It then sets
 * the HUD, local avatar, touch layer mode and camera for the current level type, preloads bundles
 * and runs a type-specific init. For world-like levels it also waits until the local avatar has
 * finished building. The once-per-session flags live on LevelManager.instance, so the first-time
 * steps do not repeat on later levels. loaded turns true and LevelManager's OnLevelLoad is called
 * only at the very end, so loaded marks finished setup.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelBase : MonoBehaviour {
	/// <summary>
	/// Set in Awake and OnEnable and cleared in OnDisable, so it points at the enabled level base
	/// and is null while none is enabled.
	/// </summary>
	public static LevelBase instance = null;

	[Header("World")]
	public Transform		defaultSpawnPoint;
	/// <summary>
	/// When false, World_Init shifts the default spawn by up to 2 units in x and 1 unit in z before
	/// snapping it to the navmesh.
	/// </summary>
	public bool				useExactSpawnPoint;
	/// <summary>
	/// Parent whose direct children are expected to carry a LevelGate; World_Init scans them to
	/// find the return spawn when arriving from another level.
	/// </summary>
	public Transform		gates;
    /// <summary>
    /// Parent whose direct children are expected to carry a MiniGameSplash; these are scanned
    /// before the gates.
    /// </summary>
    public Transform		miniGames;
    public bool				isParty = false;

	[FancyListSelector("Default Touch Layer Mode", "TouchManager", "touchableLayerModes")]
	public string 			defaultTouchableLayerModeName;

	[Header("Camera")]
	public PlayerCameraMode	defaultPlayerCameraMode = PlayerCameraMode.Off;

	[NonSerialized]
	public bool				loaded = false;

	[RootSelector("WindowSkin", "BundleIDChartData", false, true)]
	public string 			windowSkinBundleID;

	[Header("Bundles")]
    public List<string>		preloadBundlePaths		= new List<string>();

	private void Awake() {
		instance = this;
		loaded = false;

		// A level scene loaded without Main remembers its own name and pulls Main in additively,
		// which lets the wait loop in Init finish.
		if (!LevelManager.mainSceneLoaded) {
			LevelManager.startScene = Application.loadedLevelName;
			Application.LoadLevelAdditive("Main");
		}
	}

	private void OnEnable() {
		instance = this;
		loaded = false;
		// Init is started on every enable, not only the first, so disabling and re-enabling the
		// object repeats the whole setup.
		StartCoroutine(Init());
	}

	public void ResetTouchableLayerMode() {
		SingletonManagerBase<TouchManager>.instance.SetActiveTouchableLayerModeWithName(defaultTouchableLayerModeName);
	}

	public void ResetPlayerCameraMode() {
		PlayerCamera.instance.Mode = defaultPlayerCameraMode;
	}

    IEnumerator FirstInit() {
        yield return SYBEVAN.instance.StartCoroutine(SetupAlwaysLoadedWindows());
    }

    /// <summary>
    /// Loads the WorldOnly windows, then requests the den room and item lists and broadcasts
    /// FirstWorldInit; Init guards it with firstLevelBaseWorldInited.
    /// </summary>
    IEnumerator FirstWorldInit() {
        yield return SYBEVAN.instance.StartCoroutine(SetupAlwaysLoadedWindows(true));
        DenXtHandler.RequestDenRoomList();
		DenXtHandler.RequestDenItemList();
        MessageDispatcher.SendMessage("FirstWorldInit");
    }

	IEnumerator Init() {
        // Wait until main is loaded and core is loaded...
        while (!LevelManager.mainSceneLoaded || !Core.loaded) {
            yield return new WaitForEndOfFrame();
        }

        // LevelManager outlives each level, so this flag limits FirstInit to the first level base
        // that gets this far.
        if (LevelManager.instance.firstLevelBaseInit == false) {
            LevelManager.instance.firstLevelBaseInit = true;
            yield return SYBEVAN.instance.StartCoroutine(FirstInit());
        }

        AudioManager.instance.PlayMusic(Core.instance.levelManager.currentLevelDef.musicTrackID);

		UI_Debug.Show();

		if (LevelManager.instance.debugVerbose) { Dbg.Log("LevelType: " + Core.instance.levelManager.currentLevelDef.levelType); }
        switch (Core.instance.levelManager.currentLevelDef.levelType) {
			// Everything appropriate for world or den, or anything with a world base.
            case ELevelType.WORLD:
			case ELevelType.DEN:
			case ELevelType.PARTY:

                if (LevelManager.instance.firstLevelBaseWorldInited == false) {
                    LevelManager.instance.firstLevelBaseWorldInited = true;
                    yield return SYBEVAN.instance.StartCoroutine(FirstWorldInit());
                }

                SharedUtils.SetActiveUI(UI_HUD.instance.gameObject, true);

				// On a first visit the avatar may not exist yet; World_Init creates it later in
				// Init.
				if (Avatar_Local.instance) {
					SharedUtils.SetActive(Avatar_Local.instance.gameObject, true);
				}

                ResetTouchableLayerMode();
				ResetPlayerCameraMode();

                break;
			case ELevelType.TUTORIAL:

				SharedUtils.SetActiveUI(UI_HUD.instance.gameObject, true);

				if (Avatar_Local.instance) {
					SharedUtils.SetActive(Avatar_Local.instance.gameObject, true);
				}

				ResetTouchableLayerMode();
				ResetPlayerCameraMode();

				break;

            case ELevelType.EDITOR:
                // Don't show the DEBUG overlay in editor
                UI_Debug.Hide();
                break;

			case ELevelType.MENU_LOGIN:

				if (UI_HUD.instance != null) {
					SharedUtils.SetActiveUI(UI_HUD.instance.gameObject, false);
				}
				
				if (Avatar_Local.instance) {
					// Going to login destroys the local avatar instead of hiding it, so World_Init
					// builds a new one on the next world entry.
					Avatar_Local.DestroyInstance();
				}
				
				// Overwrites this instance's serialized camera mode, so any later
				// ResetPlayerCameraMode call on it also gives Off.
				defaultPlayerCameraMode = PlayerCameraMode.Off;
				ResetPlayerCameraMode();
				WindowManager.OpenWindow("UI_Window_Account_Login");

				break;

			default:
				
				SharedUtils.SetActiveUI(UI_HUD.instance.gameObject, false);

				if (Avatar_Local.instance) {
					SharedUtils.SetActive(Avatar_Local.instance.gameObject, false);
				}

				defaultPlayerCameraMode = PlayerCameraMode.Off;
				ResetPlayerCameraMode();
				WindowManager.CloseWindow("UI_Window_Account_Login", false);

				break;
        }

        if (LevelManager.instance.levelBasePreloadedStandardAssets == false && GlobalSettingsManager.instance.bundleUseCaching) {
            LevelManager.instance.levelBasePreloadedStandardAssets = LocalSaveManager.GetInt("PreloadedStandardAssets", (ObscuredInt)0, false) == 1;            
        }

        if (LevelManager.instance.levelBasePreloadedStandardAssets == false) {
            LevelManager.instance.levelBasePreloadedStandardAssets = true;
            if (!GlobalSettingsManager.instance.bundleUseCaching) {
                LocalSaveManager.SetInt("PreloadedStandardAssets", (ObscuredInt)1, false, true);
            }
        }

        if (preloadBundlePaths.Count > 0) {
            yield return SYBEVAN.instance.StartCoroutine(PreloadLevelAssets());
        }

        if (Core.instance.levelManager.currentLevelDef.levelType == ELevelType.DEN) {
            yield return SYBEVAN.instance.StartCoroutine(PreloadDenAssets());
        }

        // Runs after preloading, so each init sees loaded bundles; DEN and every type not listed
        // here, WORLD, PARTY and TUTORIAL included, go through World_Init.
        switch (Core.instance.levelManager.currentLevelDef.levelType) {
			case ELevelType.EDITOR:
				yield return SYBEVAN.instance.StartCoroutine(Editor_Init());
				break;
			case ELevelType.MENU_LOGIN:
				yield return SYBEVAN.instance.StartCoroutine(Login_Init());
				break;
			case ELevelType.MINIGAME:
				yield return SYBEVAN.instance.StartCoroutine(MiniGame_Init());
				break;
			case ELevelType.DEN:
				// Den and world are currently the same except for a few assets they need to preload
				yield return SYBEVAN.instance.StartCoroutine(World_Init());
				break;
			default:
				yield return SYBEVAN.instance.StartCoroutine(World_Init());
				break;
        }

        switch (Core.instance.levelManager.currentLevelDef.levelType) {
            case ELevelType.WORLD:
            case ELevelType.DEN:
			case ELevelType.PARTY:
			case ELevelType.TUTORIAL:
				// Polls each frame until the local avatar exists and has finished building, so the
				// emote and OnLevelLoad find a complete avatar.
				while (Avatar_Local.instance == null || Avatar_Local.instance.actor.finishedBuilding == false) { yield return null; }
                if (UserInfo.Me.PendingPersistentEmoteDefId != null) {
                    // Started without a yield, so Init sets loaded and finishes without waiting
                    // for the emote.
                    SYBEVAN.instance.StartCoroutine(ShowPendingPersistentEmote());
                }
                break;
		}

        // Set before OnLevelLoad, so anything that call starts already reads loaded as true.
        loaded = true;
        Core.instance.levelManager.OnLevelLoad();
	}

	/// <summary>
	/// Waits half a second and checks the pending id again before using it. It plays the emote only
	/// if the chart has that def, then clears both id and data even when the def was not found.
	/// </summary>
	IEnumerator ShowPendingPersistentEmote()
	{
		yield return new WaitForSeconds(0.5f);

		if (UserInfo.Me.PendingPersistentEmoteDefId != null) {
			var emoteDef = AvatarEmoteChartData.GetDefWithDefID(UserInfo.Me.PendingPersistentEmoteDefId, true);
			if (emoteDef != null) {
				Avatar_Local.instance.Emote(emoteDef, UserInfo.Me.PendingPersistentEmoteData);
			}
			UserInfo.Me.PendingPersistentEmoteDefId = null;
			UserInfo.Me.PendingPersistentEmoteData = 0;
		}
	}
	 
	/// <summary>
	/// Walks the window defs in chart order and loads the matching ones one at a time. The standard
	/// pass (false) takes LoginAndWorld defs and the world pass (true) takes WorldOnly defs, so the
	/// two passes never pick the same def. A window already known to WindowManager is skipped, so
	/// repeating a pass loads nothing twice.
	/// </summary>
	public IEnumerator SetupAlwaysLoadedWindows(bool inWorldWindowsOnly = false) {
		if (WindowManager.instance.debugVerbose) {
			Dbg.Log("Loading always loaded windows (" + (inWorldWindowsOnly ? "World)" : "Standard)"));
		}

		for (int winDefIndex = 0; winDefIndex < WindowChartData.instance.defList.Count; ++winDefIndex) {
			WindowDef cWindowDef = WindowChartData.instance.defList[winDefIndex];

			if ((!inWorldWindowsOnly && cWindowDef.preloadType == PreloadType.LoginAndWorld) || (inWorldWindowsOnly && cWindowDef.preloadType == PreloadType.WorldOnly)) {
				if (WindowManager.GetWindow(cWindowDef.defName) == null) {
					yield return SYBEVAN.instance.StartCoroutine(WindowManager.LoadBundledWindow(cWindowDef.defName));
				}
			}
		}
	}

    public IEnumerator PreloadLevelAssets() {
        // Project-file mode returns at once, and an empty preload list returns before the music
        // step.
        if (GlobalSettingsManager.instance.bundleMode == BundleManagerMode.ProjectFile) { yield break; }
		if (preloadBundlePaths.Count == 0) { yield break; }
		
		Dbg.Log("Preloading level assets...");

		// Backup by preloading current sample music.
		string musicBundlePath = "Audio/Music/" + Core.instance.levelManager.currentLevelDef.musicTrackID + "/";
		
		// Example: musicTrackID "town" gives "Audio/Music/town/", which is loaded only when
		// BundleManager has no cached ID for that path.
		var cCachedBundleID = BundleManager.GetCachedBundleID(musicBundlePath);
        if (cCachedBundleID == null) {
			Dbg.Log("\tPreloading " + musicBundlePath);
			yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<AudioClip>(musicBundlePath));
		}

		// Each load is awaited before the next starts, so the bundles load strictly in list order.
		for (int i = 0; i < preloadBundlePaths.Count; ++i) {
			string cPreloadBundlePath = preloadBundlePaths[i];
			Dbg.Log("\tPreloading " + cPreloadBundlePath);
			yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<UnityEngine.Object>(cPreloadBundlePath));
		}
    }

    IEnumerator PreloadStoreAssets() {
        if (StoreManager.instance == null) { yield break; }
        if (StoreManager.instance.storeManager2D == null && StoreManager.instance.storeManager3D == null) { yield break; }
        yield break;
	}


    IEnumerator PreloadDenAssets() {
        yield break;
    }

    private int GetInt(string inName, int inDefault) {
        return LocalSaveManager.GetInt(inName + Application.loadedLevelName, (ObscuredInt)inDefault, true);
    }

    /// <summary>
    /// Downloads the charts first because the version check reads a global chart def. A missing def
    /// resets the core with CHART_ERROR. A def whose stringValue differs from the client version
    /// resets it with WRONG_VERSION. The compare is exact, so "1.2" does not match "1.2.0", and
    /// both failures end the coroutine.
    /// </summary>
    public IEnumerator Login_Init() {
        yield return SYBEVAN.instance.StartCoroutine(ChartDataManager.instance.SoftDownloadAllCharts());

		string currentVersion = GlobalSettingsManager.instance.version;
        GlobalDef def = GlobalChartData.GetDefWithDefID("17379", true);

        if (def == null) {
            Dbg.LogError("Can't find GlobalDefDefines.REQUIREDVERSION");
			SharedUtils.CoreReset(SplashError.CHART_ERROR);
            yield break;
        }

        string storeVersion = def.stringValue;

        if (currentVersion != storeVersion) {
            Dbg.LogError("Client version " + currentVersion + " doesn't match global chart version " + storeVersion);
			SharedUtils.CoreReset(SplashError.WRONG_VERSION);
            yield break;
        }
    }

    public IEnumerator Editor_Init() {
        yield return SYBEVAN.instance.StartCoroutine(ChartDataManager.instance.DownloadAndReloadCharts(ChartInitMode.World));
    }

    public IEnumerator MiniGame_Init() {
        yield return null;
    }

    public IEnumerator World_Init() {
        string		previousLevelID = Core.instance.levelManager.previousLevelID;
        // With no previous level, the default spawn is chosen at once and both scans below are
        // skipped.
        Transform	targetSpawnPoint = string.IsNullOrEmpty(previousLevelID) ? defaultSpawnPoint : null;
        Transform	targetSpawnDestination = null;

        // Returning from a minigame: a splash matches when its id equals the last loaded minigame
        // and its chart def's levelRef equals the previous level id in lower case. A child without
        // MiniGameSplash logs an error and ends the scan.
        if (targetSpawnPoint == null && miniGames != null) {
            foreach (Transform cTrans in miniGames) {
                MiniGameSplash cSplash = cTrans.GetComponent<MiniGameSplash>();

                if (cSplash == null) {
                    Dbg.LogError("Object: " + cTrans.name + "is under " + gameObject.name + "." + miniGames.name + ", but it doesn't have a MiniGameSplash Component. Please make it a minigame splash or move it.", cTrans);
                    break;
                }

                MiniGameDef cGameDef = MiniGameChartData.GetDefWithDefID(cSplash.miniGameID, true);
                string cLevelID = cGameDef.levelRef;

                if (cSplash.miniGameID == MiniGameBase.lastLoadMinigameID && cLevelID == previousLevelID.ToLower()) {
                    targetSpawnPoint = cSplash.returnSpawnPoint;
                    break;
                }
            }
        }

        // Runs only if no splash matched; the first gate whose toLevelID equals the previous level
        // id ignoring case wins, so gate "Beach" matches previous "beach".
        if (targetSpawnPoint == null && gates != null) {
            foreach (Transform cTrans in gates) {
                LevelGate cGate = cTrans.GetComponent<LevelGate>();

                if (cGate == null) {
                    Dbg.LogError("Object: " + cTrans.name + "is under " + gameObject.name + "." + gates.name + ", but it doesn't have a Gate Component. Please make it a gate or move it.", cTrans);
                    break;
                }

				if (cGate.toLevelID.ToLower() == previousLevelID.ToLower()) {
					targetSpawnPoint = cGate.returnSpawnPoint;
					
					if (cGate.returnSpawnDestinations != null && cGate.returnSpawnDestinations.Count > 0) {
						// The int Range excludes its maximum, so with 3 destinations the index is
						// 0, 1 or 2.
						targetSpawnDestination = cGate.returnSpawnDestinations[UnityEngine.Random.Range(0, cGate.returnSpawnDestinations.Count)];
					}
					break;
				}
            }
        }

        targetSpawnPoint = targetSpawnPoint == null ? defaultSpawnPoint : targetSpawnPoint;

        // Only the default spawn is jittered and snapped; gate and splash spawn points are used
        // exactly as placed.
        if (targetSpawnPoint == defaultSpawnPoint) {
            Vector3 randomPos = targetSpawnPoint.position;

            if (!useExactSpawnPoint) {
                randomPos = new Vector3(UnityEngine.Random.Range(-2f, 2f) + randomPos.x, randomPos.y, UnityEngine.Random.Range(-1f, 1f) + randomPos.z);
            }

            UnityEngine.NavMeshHit hit;

            // Takes the nearest navmesh point within 50 units on area mask 1 and writes it onto
            // the defaultSpawnPoint transform, which moves that scene object.
            UnityEngine.NavMesh.SamplePosition(randomPos, out hit, 50, 1);

            targetSpawnPoint.position = hit.position;
        }

        if (Avatar_Local.instance == null) {
			// The int overload gives a starting yaw from 140 to 239 degrees.
			yield return SYBEVAN.instance.StartCoroutine(AvatarManager.CreateLocal(targetSpawnPoint.position, Quaternion.Euler(0, UnityEngine.Random.Range(140, 240), 0)));
        }

		if (Avatar_Local.instance != null) {
        	// Runs for a newly created avatar and for one carried over from an earlier level,
        	// placing it at the chosen spawn with the optional destination.
        	Avatar_Local.instance.Teleport(targetSpawnPoint, targetSpawnDestination);
		}

        if (UI_HUD.instance != null) {
            UI_HUD.instance.ToggleBoxColliders(true);
        }

        yield return null;
    }

    /// <summary>
    /// Scene-view marker: a translucent yellow sphere of radius 0.3 at the default spawn and a blue
    /// line one unit long along its forward axis.
    /// </summary>
    void OnDrawGizmos() {
        if (defaultSpawnPoint != null) {
            Gizmos.color = Color.yellow;
            var c = Gizmos.color;
            c.a = 0.4f;
            Gizmos.color = c;
            Gizmos.DrawSphere(defaultSpawnPoint.position, 0.3f);
            c = Color.blue;
            c.a = 0.2f;
            Gizmos.color = c;
            Gizmos.DrawLine(defaultSpawnPoint.position, defaultSpawnPoint.position + defaultSpawnPoint.forward);
        }
    }

	void OnDisable () {
		instance = null;
	}
}
