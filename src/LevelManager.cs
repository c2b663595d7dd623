/*
 * Moves the game between levels, from the first request through the server reply and bundle
 * download to handing the scene to LevelBuffer. A request fades to the loading window and then
 * either loads directly (menu and editor levels) or asks the server to join a room. The
 * "Network.rj" reply leads into ActuallyLoadLevel, which ends the previous analytics timing,
 * reloads charts if the server asked for it, downloads the level bundles and queues the Unity
 * scenes. OnLevelLoad later fades back in and clears the static _isLoading flag. All paths share
 * the current/previous level ids and defs, the _downloadingLevel flag and one server-response
 * timeout coroutine.
 */
using System.Collections;
using System.Xml.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;
using FENSANOR;
using FENSANOR.NGUI;
using UnityEngine;

public class LevelManager : SingletonManagerBase<LevelManager>
{
	/// <summary>
	/// Set true by Init once the Main_UI scene has been added.
	/// </summary>
	public static bool mainSceneLoaded = false;
	/// <summary>
	/// MStart checks this for "Main" and, on that branch, replaces it with the start level's Unity
	/// scene name, so a later MStart connects to FakeServerManager instead of loading the start
	/// level again. Deinit sets it back to "Main".
	/// </summary>
	public static string startScene = "Main";
 
	public bool levelLoaded = false;
	[System.NonSerialized]
 	public string currentLevelID = string.Empty;
    [System.NonSerialized]
    public string previousLevelID = string.Empty;
    [System.NonSerialized]
    public LevelDef currentLevelDef;

    [System.NonSerialized]
    PartyDef _currentPartyDef;

    /// <summary>
    /// Returns the def stored by LoadPartyLevel only while the current level is of type PARTY; in
    /// any other level, or with no level, it is null even if _currentPartyDef still holds a value.
    /// </summary>
    public PartyDef currentPartyDef
    {
        get
        {
            if(this.currentLevelDef!=null && this.currentLevelDef.levelType==ELevelType.PARTY)
            {
                return _currentPartyDef;
            }

            return null;
        }
    }
    [System.NonSerialized]
    public LevelDef previousLevelDef;
	[System.NonSerialized]
    public bool	levelBasePreloadedStandardAssets = false;
	[System.NonSerialized]
	public bool firstLevelBaseInit = false;
	[System.NonSerialized]
	public bool firstLevelBaseWorldInited = false;
	
	[System.NonSerialized]
	public bool serverWantsUsToReloadCharts = false;
	/// <summary>
	/// True from the start of the bundle download in ActuallyLoadLevel until LevelBufferComplete or
	/// LoadLevelReset clears it; if a reset clears it mid-download, ActuallyLoadLevel skips setting
	/// the ids and queuing the scene.
	/// </summary>
	bool _downloadingLevel = false;
	
	public Transform failRoomJoinSpawnPoint;

    AssetBundle levelBundle;

	UI_Window_Fade _fadeWindow;

    /// <summary>
    /// Set by TeleportToLevel and SetCurrentLevel, read once by ActuallyLoadLevel to tag the
    /// analytics value WORLDMAP and then cleared there.
    /// </summary>
    bool _fromWorldMap = false;

    public string DenUserName
    {
        get
        {
            return _currentDenUserName;
        }
    }

    /// <summary>
    /// Owner name of the den being joined, taken from the room name in Server_OnRoomJoined; empty
    /// for every non-den level.
    /// </summary>
    string _currentDenUserName;

    /// <summary>
    /// Static so the static IsLoading getter can read it; set by _FadeToLoadScreen, cleared by
    /// OnLevelLoad and by a room join error.
    /// </summary>
    static bool _isLoading = false;
    public static bool IsLoading { get { return _isLoading; } }

    /// <summary>
    /// Handle of the pending five-second server timeout; null when none is running.
    /// </summary>
    Coroutine _levelLoadServerTimeout;

    public override void MStart()
    {
        if (LevelManager.startScene == "Main")
        {
            // The load runs as a coroutine; the start level's def is then looked up separately
            // only to record its Unity scene name into startScene.
            SYBEVAN.instance.StartCoroutine(CoreBase<Core>.instance.levelManager.LoadLevel(SingletonManagerBase<GlobalSettingsManager>.instance.startLevelID));

            LevelDef levelDef = LevelChartData.GetDefWithDefID(SingletonManagerBase<GlobalSettingsManager>.instance.startLevelID);
            LevelManager.startScene = levelDef.unityLevelName;
        }
        else
        {
            SingletonManagerBase<FakeServerManager>.instance.Connect();
        }
    }

	/// <summary>
	/// Compares ids only; TeleportToLevel and SetCurrentLevel clear currentLevelID, so this is
	/// false for any id until ActuallyLoadLevel sets it again.
	/// </summary>
	public bool AlreadyInLevel(string InLevelID)
	{
		return (currentLevelID == InLevelID);
	}

	/// <summary>
	/// WORLD, DEN and PARTY count as world levels; with no current def the answer is false.
	/// </summary>
	public bool IsWorld()
    {
        if(currentLevelDef == null)
        {
            return false;
        }

        return (currentLevelDef.levelType == ELevelType.WORLD || currentLevelDef.levelType == ELevelType.DEN || currentLevelDef.levelType == ELevelType.PARTY);
    }

	/// <summary>
	/// Loads the UI bundle, adds the Main_UI scene on top of the open scene, and if a LevelBase
	/// already exists finds the current def by the loaded Unity scene name. The three network
	/// listeners are added only after that, so room replies before Init finishes are not handled
	/// here.
	/// </summary>
	public override IEnumerator Init()
	{
		string levelPath = "/Levels/Main/UI";
		yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<GameObject>(levelPath));
		Application.LoadLevelAdditive("Main_UI");
        LevelManager.mainSceneLoaded = true;
        if(LevelBase.instance!=null)
        {

            currentLevelDef = SingletonManagerBase<ChartDataManager>.instance.levelChartData.GetLevelDefWithUnityLevelName(Application.loadedLevelName);
            currentLevelID = currentLevelDef.defID;
            Dbg.Log("CURRENT LEVEL ID: " + currentLevelID);
        }
        MessageDispatcher.AddListener("Network.rj", Server_OnRoomJoined);
        MessageDispatcher.AddListener("Network.rj.error", Server_OnRoomJoinError);
        MessageDispatcher.AddListener("Network.OnDownloadAndReloadCharts", EventServerWantsUsToReloadCharts);
		yield return null;
	}

	public override void Deinit()
	{
		base.Deinit();
		startScene = "Main";	// the restarted core loads the start level again
	}

    public void EventServerWantsUsToReloadCharts(IMessage inMessage)
    {
        Dbg.Log("Server requested that we download and reload charts next level");
        SingletonManagerBase<LevelManager>.instance.serverWantsUsToReloadCharts = true;
    }

    /// <summary>
    /// Pass inCheckAlreadyInLevel as false to reload the level the player is already in. Both ids
    /// are cleared before loading so AlreadyInLevel stays false until the new level's bundles are
    /// loaded.
    /// </summary>
    public void TeleportToLevel(string inDefID, bool inFromWorldMap=false, bool inCheckAlreadyInLevel = true)
    {
        if(inCheckAlreadyInLevel && AlreadyInLevel(inDefID))
        {
            Dbg.LogWarning("Already in level attempting to teleport too: " + inDefID);
            return;
        }

        currentLevelID = string.Empty;
        previousLevelID = string.Empty;
        _fromWorldMap = inFromWorldMap;

        SYBEVAN.instance.StartCoroutine(LoadLevel( inDefID));
    }

    /// <summary>
    /// Handles a successful room join: stops the timeout, resolves the def and starts the actual
    /// load. For a DEN the def is swapped for the one named by the locally saved "FakeDen" string,
    /// or the den's own defName when none is saved; if that name has no def, the original def is
    /// kept.
    /// </summary>
    void Server_OnRoomJoined(IMessage inMsg)
    {
        var dictionaryMessage = (DictionaryMessage)inMsg;
        var defID = (string)dictionaryMessage["defID"];
        RoomInfo room = (RoomInfo)dictionaryMessage["room"];

        StopTimeoutForServerResponseOnLevelLoad();

        LevelDef levelDef = LevelChartData.GetDefWithDefID(defID);
        if (levelDef != null)
        {
            if (levelDef.levelType == ELevelType.DEN)
            {
                string denName = LocalSaveManager.GetString("FakeDen", string.Empty);
                if(string.IsNullOrEmpty(denName))
                {
                    denName = levelDef.defName;
                }

                LevelDef denDef = LevelChartData.GetDefWithDefName(denName);
                if (denDef != null)
                {
                    levelDef = denDef;
                }
                // Owner name is the room name from its fourth character on; a room named "abcdef"
                // gives "def".
                _currentDenUserName = room.name.Substring(3);
            }
            else
            {
                _currentDenUserName = string.Empty;
            }

            SYBEVAN.instance.StartCoroutine(ActuallyLoadLevel(levelDef));
        }
        else
        {
            Dbg.LogError("LevelDef is NULL: " + defID);
        }
    }

    /// <summary>
    /// Handles a failed room join. A message of exactly "LC" shows no popup; any other message
    /// shows the localized string keyed by defID, or the raw message when defID is empty. Fade and
    /// loading windows are then closed, the avatar is walked back and _isLoading is cleared so a
    /// new load can start.
    /// </summary>
    void Server_OnRoomJoinError(IMessage inMsg)
    {
        var dictionaryMessage = inMsg as DictionaryMessage;
        var defID = (string)dictionaryMessage["defID"];
        var message = (string)dictionaryMessage["message"];

        StopTimeoutForServerResponseOnLevelLoad();

        bool isWarning = true;
        if (message == "LC")
        {
            isWarning = false;
        }

        if (isWarning)
        {
            if (!string.IsNullOrEmpty(defID))
            {
                WindowManager.QueuePopupOK(LocalizationChartData.GetString(defID), string.Empty, null, null);
            }
            else
            {
                WindowManager.QueuePopupOK(message, string.Empty, null, null);
            }
        }

        if (_fadeWindow)
        {
            _fadeWindow.Close();
        }
        if (UI_Window_Loading.instance)
        {
            UI_Window_Loading.instance.Close();
        }

        // Runs on this manager rather than on SYBEVAN, unlike the other coroutines here.
        StartCoroutine(MoveBackAfterFailRoomJoin());

        _isLoading = false;
    }

    /// <summary>
    /// Undoes the gate state so the avatar can trigger gates again and walk in the world, then
    /// after 0.1 seconds sends it to failRoomJoinSpawnPoint if one is set, and after 0.2 more
    /// seconds returns the camera to the local player and re-enables HUD colliders.
    /// </summary>
    IEnumerator MoveBackAfterFailRoomJoin()
    {
        if(Avatar_Local.instance==null)
        {
            Dbg.LogError("Avatar_Local.instance is NULL");
            yield break;
        }
        Avatar_Local.instance.Mover.noTriggerGateUntilTeleport = false;
        Avatar_Local.instance.Mover.exitDestination = null;
        Avatar_Local.instance.Mover.State = ActorMoverState.MoveInWorld;
        yield return new WaitForSeconds(0.1f);

        if (failRoomJoinSpawnPoint != null)
        {
            Avatar_Local.instance.NavigateToPos(failRoomJoinSpawnPoint.position);
        }

        yield return new WaitForSeconds(0.2f);
        PlayerCamera.instance.Mode = PlayerCameraMode.TargetLocalPlayer;
        if (UI_HUD.instance != null)
        {
            UI_HUD.instance.ToggleBoxColliders(true);
        }
    }

    void BtnClicked_LevelDownloading(string button)
    {
        Dbg.LogError("BtnClicked_LevelDownloading: " + button);
        StartCoroutine(MoveBackAfterFailRoomJoin());
    }
    
    /// <summary>
    /// Only fades and sends the request; the load continues when the room-joined message arrives.
    /// </summary>
    public void LoadPreviousLevel()
    {
        FadeToLoadScreen();

        RoomXtHandler.RequestJoinPreviousRoom();
    }

    public void LoadDenLevel(string inDenUserName, bool inConfirmLanguage = false)
    {
        FadeToLoadScreen();
        DenXtHandler.RequestJoinDenByUserName(inDenUserName,-1,false, inConfirmLanguage);

    }

    /// <summary>
    /// The party def is stored before the request so currentPartyDef is ready once the PARTY level
    /// is current. The join request is sent from the fade callback, so it waits for the loading
    /// window's open animation.
    /// </summary>
    public void LoadPartyLevel(string inDefID)
    {
        _currentPartyDef = PartyChartData.GetDefWithDefID(inDefID);

        FadeToLoadScreen(() =>
        {
            PartyHandler.RequestJoin(inDefID);
        });
    }

    /// <summary>
    /// Chooses the route by level type. MENU_LOGIN and EDITOR load at once without the server.
    /// MINIGAME, DEN and PARTY go through a room request only in fake-server mode and otherwise
    /// throw. TUTORIAL only logs. Every other type starts the five-second timeout, then requests
    /// the room.
    /// </summary>
    public IEnumerator LoadLevel(string inDefID)
    {
        Dbg.Log("Loading level "+ inDefID);
            
        FadeToLoadScreen();

        LevelDef levelDef = LevelChartData.GetDefWithDefID(inDefID);
        if(levelDef==null)
        {
            Dbg.LogError("******************************** levelDef with ID: " + inDefID + " is NULL. This is bad!!!" );

            yield break;
        }

        switch (levelDef.levelType)
        {
            case ELevelType.MENU_LOGIN:
            case ELevelType.EDITOR:
                yield return SYBEVAN.instance.StartCoroutine(ActuallyLoadLevel(levelDef));
            break;
            case ELevelType.MINIGAME:
            case ELevelType.DEN:
            case ELevelType.PARTY:
                if (NetworkManager.IsFakeServerMode)
                {
                    RoomXtHandler.RequestJoinRoom(levelDef);
                }
                else
                {
                    throw new System.Exception(levelDef.levelType + " level types are not loaded with LoadLevel");
                }
                break;
            
            case ELevelType.TUTORIAL:
                 Dbg.LogError("LOAD LEVEL TUTORIAL - SHOULD THIS HAPPEN!?");
            break;

            default:
                StartTimeoutForServerResponseOnLevelLoad();
                RoomXtHandler.RequestJoinRoom(levelDef);
            break;
        }
    }

    /// <summary>
    /// Stops any earlier timeout first so at most one is pending.
    /// </summary>
    void StartTimeoutForServerResponseOnLevelLoad()
    {
        StopTimeoutForServerResponseOnLevelLoad();
        _levelLoadServerTimeout = SYBEVAN.instance.StartCoroutine(DoTimeoutServerResponseForLevelLoadCoroutine());
    }

    void StopTimeoutForServerResponseOnLevelLoad()
    {
        if(_levelLoadServerTimeout!=null)
        {
            SYBEVAN.instance.StopCoroutine(_levelLoadServerTimeout);
            _levelLoadServerTimeout = null;
        }        
    }

    /// <summary>
    /// If neither room reply stopped this within five seconds, a popup is queued; closing it resets
    /// the core with SplashError.TIMEOUT.
    /// </summary>
    IEnumerator DoTimeoutServerResponseForLevelLoadCoroutine()
    {
        yield return new WaitForSeconds(5);
        WindowManager.QueuePopupOK(LocalizationChartData.GetString("2669"), string.Empty, OnLoadLevelTimeoutClosed, null);
    }

    void OnLoadLevelTimeoutClosed(string inButton)
    {
        SharedUtils.CoreReset(SplashError.TIMEOUT);
    }
    
    /// <summary>
    /// Public entry that starts ActuallyLoadLevel on SYBEVAN for callers outside this class.
    /// </summary>
    public void External_ActuallyLoadLevel(LevelDef inLevelDef)
    {
        SYBEVAN.instance.StartCoroutine( ActuallyLoadLevel(inLevelDef));
    }

    /// <summary>
    /// Records which level is loading and how it was reached; the next ActuallyLoadLevel sends it
    /// to analytics with value cast to int.
    /// </summary>
    public class AnalyticLevel
    {
        public enum EValue
        {
            WORLDMAP,
            NAVIGATION,
            LOGIN,
            MINIGAME
        }
        public EValue value;

        public string defName=string.Empty;
    }

    AnalyticLevel _analyticLevel;

	IEnumerator ActuallyLoadLevel(LevelDef inLevelDef)
	{
		// When no load is in progress, fades to the loading window first unless it is already
		// loading; during a load, waits each frame while the loading window is active and still
		// opening.
		Log("ActuallyLoadLevel: " + inLevelDef);

		if(!_isLoading)
        {
            if(UI_Window_Loading.instance != null && !UI_Window_Loading.instance.isLoading)
            {
                yield return SYBEVAN.instance.StartCoroutine(_FadeToLoadScreen());
            }
        }
        else
        {
            // let other fade complete first
            if(UI_Window_Loading.instance != null)
            {
                while(UI_Window_Loading.instance.gameObject.activeSelf && UI_Window_Loading.instance.IsOpening)
                {
                    yield return 0;
                }
            }
        }

        // Ends the timed analytics event for the level loaded by the previous call; on the first
        // call there is none, so nothing is sent.
        if(_analyticLevel!=null)
        {
            var analyticsDef = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID("17459");
            SingletonManagerBase<AnalyticsManager>.instance.AJEventTimedEnd(analyticsDef, _analyticLevel.defName, string.Empty, (int)_analyticLevel.value);
        }

        // The reload happens once per server request because the flag is cleared first. The def is
        // then looked up again by id so the rest of the load uses the reloaded chart's def.
        if (SingletonManagerBase<LevelManager>.instance.serverWantsUsToReloadCharts)
        {
			Dbg.Log("Downloading and reloading updated charts");

            SingletonManagerBase<LevelManager>.instance.serverWantsUsToReloadCharts = false;

            yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<ChartDataManager>.instance.DownloadAndReloadAllCharts());

            inLevelDef = LevelChartData.GetDefWithDefID(inLevelDef.defID);
        }

		previousLevelDef = currentLevelDef;
		currentLevelDef = inLevelDef;

        // The world-map flag wins; otherwise the previous level's type decides. Coming from a
        // MINIGAME gives MINIGAME, from MENU_LOGIN gives LOGIN; no previous def, or a type not
        // listed such as EDITOR, keeps NAVIGATION.
        AnalyticLevel.EValue analyticID = AnalyticLevel.EValue.NAVIGATION;
        
        if(_fromWorldMap)
        {
            analyticID = AnalyticLevel.EValue.WORLDMAP;
            _fromWorldMap = false;
        }
        else if (previousLevelDef != null)
        {
            switch (previousLevelDef.levelType)
            {
                case ELevelType.WORLD:
                case ELevelType.DEN:
                case ELevelType.PARTY:
                case ELevelType.TUTORIAL:
                    analyticID = AnalyticLevel.EValue.NAVIGATION;
                    break;
                case ELevelType.MENU_LOGIN:
                    analyticID = AnalyticLevel.EValue.LOGIN;
                    break;
                case ELevelType.MINIGAME:
                    analyticID = AnalyticLevel.EValue.MINIGAME;
                    break;
            }
        }
        _analyticLevel = new AnalyticLevel();
        _analyticLevel.defName = currentLevelDef.defName;
        _analyticLevel.value = analyticID;

        // The additive path is built even when additiveBundleID is empty, but it is only loaded
        // when the id is non-empty.
        string levelPath = "/Levels/" + currentLevelDef.bundleID;
        string additiveLevelPath = "/Levels/" + currentLevelDef.additiveBundleID;
		
		_downloadingLevel = true;

        SharedUtils.DoManualAnimationsCleanup();

        if (SingletonManagerBase<GlobalSettingsManager>.instance.bundleUseDownloader)
        {
            // Waits at most 60 frames for the loading window to open, then checks for missing
            // downloads. If any exist, opens the downloader window and waits until it exists and
            // has finished opening and closing.
            int safety = 0;
            while (safety < 60 && (UI_Window_Loading.instance==null || !UI_Window_Loading.instance.IsOpen) )
            {
                yield return null;
                safety ++;
            }

            UI_Window_Downloader.SetDownloadListToLevelPreload(currentLevelDef);
            
            if(UI_Window_Downloader.HasDownloadInList)
            {


                WindowManager.OpenWindow("UI_Window_Downloader");

                while(UI_Window_Downloader.instance==null)
                {
                    yield return null;
                }

                while(UI_Window_Downloader.instance.IsOpen || UI_Window_Downloader.instance.IsOpening)
                {
                    yield return null;
                }
            }

        }

		// The main bundle always loads before the optional additive bundle.
		yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<GameObject>(levelPath, null, null, QualityLevel.Default, false));

        if (!string.IsNullOrEmpty(currentLevelDef.additiveBundleID))
        {
            yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<GameObject>(additiveLevelPath, null, null, QualityLevel.Default, false));
        }

		// if we weren't reset while loading the bundle
        if (_downloadingLevel)
        {
            // The ids change only here, after both bundles are loaded, so previousLevelID holds
            // the level that was current until now.
            previousLevelID = currentLevelID;
            currentLevelID = currentLevelDef.defID;

            LevelBuffer.SetNextLevel(currentLevelDef.unityLevelName, currentLevelDef.additiveUnityLevelName);
        }
	}

	/// <summary>
	/// Static so the level buffer side can clear the singleton's download flag without a reference
	/// to it.
	/// </summary>
	public static void LevelBufferComplete()
	{
		SingletonManagerBase<LevelManager>.instance._downloadingLevel = false;
	}

	/// <summary>
	/// Resets the core and clears the download flag, so an ActuallyLoadLevel still waiting on a
	/// bundle will not set the ids or queue its scene.
	/// </summary>
	public void LoadLevelReset(SplashError inError)
	{
		SharedUtils.CoreReset(inError);
		_downloadingLevel = false;


    }

	/// <summary>
	/// Finishes a load: marks the level loaded, broadcasts "LevelLoaded", unloads the held level
	/// bundle together with the assets loaded from it, fades in, tells the camera, and clears
	/// _isLoading.
	/// </summary>
	public void OnLevelLoad()
	{
		Log("Level Loaded");
		levelLoaded = true;
		
		MessageDispatcher.SendMessage("LevelLoaded");
		if (levelBundle != null)
		{
			// hopefully unload all of the textures and assets
			levelBundle.Unload (true);
			levelBundle = null;
		}
		else
		{
			Log ("Null levelbundle, loaded from scene other than Main");
		}
		SYBEVAN.instance.StartCoroutine(_FadeInFromLoadScreen());

        if (PlayerCamera.instance != null)
        {
            PlayerCamera.instance.OnLevelLoad();
        }

        _isLoading = false;
    }

    public static void FadeToLoadScreen(System.Action inOnAnimCompleteCallback = null)
    {
        SYBEVAN.instance.StartCoroutine(instance._FadeToLoadScreen(inOnAnimCompleteCallback));
    }

	/// <summary>
	/// Sets _isLoading at once, stops all audio and closes every closable window except the HUD,
	/// the buddy confirm popup and any UIPopup. If the loading window is already open it stops
	/// early and the callback is not called, so callers like LoadPartyLevel depend on the window
	/// not being open yet.
	/// </summary>
	IEnumerator _FadeToLoadScreen(System.Action inOnAnimCompleteCallback = null)
	{
        _isLoading = true;

        AudioManager.instance.KillAllActiveAudioObjects ();

		// close the original window
		foreach(UIWindow window in WindowManager.Windows)
		{
			if (window != null && 
				window != UI_HUD.instance && 
				window.name != "UI_Popup_ConfirmBuddy" &&
                !(window is UIPopup) &&
				window.CanClose)
			{
				window.Close();
			}
		}
        if (UI_ChatHistory.instance != null && UI_ChatHistory.UIChatHistory.chatHistoryOn)
        {
            UI_ChatHistory.instance.CloseChatHistory();
        }
        if (UI_HUD.instance != null)
        {
            UI_HUD.instance.HideCurrency();
        }
        if (UI_Window_Loading.instance != null && UI_Window_Loading.instance.IsOpen)
		{
            Dbg.Log("UI_Window_Loading.instance already open");
			yield break;
		}

		if(UI_Window_Loading.instance==null)
        {
            // Starts the download of the loading window when it does not exist yet, then waits
            // each frame until its instance appears.
            UI_Window_Loading.DownloadAndOpen();
        }

        while (UI_Window_Loading.instance == null)
        {
            yield return null;
        }


        // Keeps the loading window alive after it closes so later fades reuse it.
        UI_Window_Loading.instance.DestroyOnClose = false;
        if (UI_Window_Loading.instance != null && UI_Window_Loading.instance.IsOpening == false && UI_Window_Loading.instance.IsOpen == false)
		{
			UI_Window_Loading.instance.Open (true);
		}
		// Waits the full open animation length even if the window was already opening, then runs
		// the callback.
		yield return new WaitForSeconds (UI_Window_Loading.instance.OpenAnimDuration);
        if (inOnAnimCompleteCallback != null)
            inOnAnimCompleteCallback();
    }

	public static void FadeInFromLoadScreen()
	{
		SYBEVAN.instance.StartCoroutine(instance._FadeInFromLoadScreen());
	}
	
	/// <summary>
	/// Waits 0.1 seconds, starts the loading window's close animation and waits its duration.
	/// </summary>
	IEnumerator _FadeInFromLoadScreen()
	{
		yield return new WaitForSeconds (0.1f);
        
        	
		if(UI_Window_Loading.instance==null)
        {
            Dbg.LogError("UI_Window_Loading shouldn't be NULL here! _FadeInFromLoadScreen");
        }

		SYBEVAN.instance.StartCoroutine( UI_Window_Loading.instance.DoCloseAnim());
		yield return new WaitForSeconds (UI_Window_Loading.instance.CloseAnimDuration);
	}

	public static void FadeToBlack()
	{
		SYBEVAN.instance.StartCoroutine(instance._FadeToBlack());
	}

	/// <summary>
	/// Finds the fade window, polling each frame until it exists. The open windows are collected
	/// before the fade opens and closed only after its open animation ends, so they vanish behind
	/// the black screen.
	/// </summary>
	IEnumerator _FadeToBlack()
	{
		if(_fadeWindow==null)
		{
			_fadeWindow = WindowManager.GetWindow ("UI_Window_Fade_screen") as UI_Window_Fade;
			while(_fadeWindow==null)
			{
				Dbg.LogWarning("CANNOT FIND FADE WINDOW, DOES THIS HAPPEN????");
				yield return 0;
				_fadeWindow = WindowManager.GetWindow ("UI_Window_Fade_screen") as UI_Window_Fade;
			}
		}
        


        UIWindow[] openWindows = GameObject.FindObjectsOfType<UIWindow>();
		_fadeWindow.Open (false);

		yield return new WaitForSeconds (_fadeWindow.OpenAnimDuration);

		for(int i=0; i<openWindows.Length; ++i)
		{
			openWindows[i].Close(true, false);
		}
	}

	public static void FadeInFromBlack()
	{
		SYBEVAN.instance.StartCoroutine(instance._FadeInFromBlack());
	}
	
	/// <summary>
	/// Waits 0.5 seconds, finds the fade window the same way as _FadeToBlack, closes it and waits
	/// its close animation.
	/// </summary>
	IEnumerator _FadeInFromBlack()
	{
		yield return new WaitForSeconds (0.5f);

        if (_fadeWindow==null)
		{
			_fadeWindow = WindowManager.GetWindow ("UI_Window_Fade_screen") as UI_Window_Fade;
            while(_fadeWindow==null)
			{
				Dbg.LogWarning("CANNOT FIND FADE WINDOW, DOES THIS HAPPEN????");
				yield return 0;
				_fadeWindow = WindowManager.GetWindow ("UI_Window_Fade_screen") as UI_Window_Fade;
			}
		}


        _fadeWindow.Close();

		yield return new WaitForSeconds (_fadeWindow.CloseAnimDuration);
	}

    /// <summary>
    /// Loads a level locally without a room request: clears both ids, tags analytics as WORLDMAP,
    /// looks up the def now and starts ActuallyLoadLevel once the loading window's open animation
    /// ends.
    /// </summary>
    public void SetCurrentLevel(string inLevelDefID)
    {
        Dbg.LogError("SetCurrentLevel");
        this.currentLevelID = string.Empty;
        previousLevelID = string.Empty;
        _fromWorldMap = true;

        LevelDef levelDef = LevelChartData.GetDefWithDefID(inLevelDefID);

        LevelManager.FadeToLoadScreen(() =>
        {
            SYBEVAN.instance.StartCoroutine(ActuallyLoadLevel(levelDef));
        });
    }


}
