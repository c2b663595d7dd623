/*
 * Serves as the base component for a minigame scene. On awake it publishes itself through the
 * static instance, and on start it seeds a local gem balance and looks up its chart definition.
 * Each unpaused frame it drives registered MiniGameObjects through a lazy MAwake, MStart and
 * MUpdate cycle. GameOver routes results to the virtual Success and Failure hooks and may record a
 * play count. It also loads den accessory models from bundles, builds avatars through network
 * messages and AvatarManager, and on destroy removes pending avatar listeners. In project-file
 * bundle mode, destroy also releases UI assets on the MiniGameUI layer.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

[ManagedBehaviourManager("LevelManager")]
public class MiniGameBase : ManagedBehaviour
{
    [RootSelector("MiniGame ID", "MiniGameChartData", false, false)]
    public string miniGameID = string.Empty;

    /// <summary>
    /// Result passed to GameOver. NOT_AVAILABLE also serves as the default of
    /// _updatePlayCountOnCondition, where it means any result counts.
    /// </summary>
    public enum EWinCondition : int
    {
        NOT_AVAILABLE = 0, // For watch popups
        SUCCESS = 1,
        FAILURE = 2,
    }

    /// <summary>
    /// Set in UAwake and cleared in MOnDestroy. MiniGameObject and MiniGameFactUI reach the running
    /// minigame only through this field, so the most recently awakened minigame is the one they
    /// see.
    /// </summary>
    public static MiniGameBase instance = null;

    /// <summary>
    /// Stays null until MStart resolves a non-empty miniGameID. IncrementPlayCount does nothing
    /// while it is null, and GetGameSplashImageFromBundle waits until it is set.
    /// </summary>
    protected MiniGameDef miniGameDef;

    public static string lastLoadMinigameID = null;

    /// <summary>
    /// When true, OnApplicationPause leaves the minigame instead of keeping it running.
    /// </summary>
    protected bool _exitGameIfFocusChange = false;

    public bool ExitGameIfFocusChange
    {
        get { return _exitGameIfFocusChange; }
        set { _exitGameIfFocusChange = value; }
    }

    /// <summary>
    /// Advanced only in MUpdate while not paused. Because it uses Time.deltaTime, it also stops
    /// growing while Time.timeScale is 0.
    /// </summary>
    protected float _gameTime = 0.0f;

    public float GameTime
    {
        get { return _gameTime; }
    }
    
    public override void UAwake()
    {
        base.UAwake();

        // Publishing the instance here lets MiniGameObjects that run Start later register through
        // AddObject.
        instance = this;

        SharedUtils.ClearAssets();
    }

    /// <summary>
    /// Seeded from the user's gem total in InitGems, then changed locally by GiveGems and UseGems.
    /// </summary>
    private int _gems; //Temp. Gems give to user by game

    private bool _paused = false;

    /// <summary>
    /// Objects registered through AddObject and updated by MUpdate in insertion order.
    /// </summary>
    List<MiniGameObject> _miniGameObjects = new List<MiniGameObject>();

    /// <summary>
    /// When miniGameID is empty, miniGameDef stays null, and play counts and the splash image
    /// lookup depend on it.
    /// </summary>
    public override void MStart()
    {
        Dbg.Log("MiniGameBase - MStart Start");

        InitGems();

        Tutorial();

        // always use miniGameDef for game count
        if (!string.IsNullOrEmpty(miniGameID))
        {
            miniGameDef = ChartDataObject<MiniGameDef, MiniGameChartData >.GetDefWithDefID(miniGameID);
        }

        Dbg.Log("MiniGameBase - MStart End");
        
        // If this is a window edit - destroy window edit object
        GameObject lWindowEditObject = GameObject.Find("WindowEdit");
        if (lWindowEditObject != null)
        {
            GameObject.Destroy(lWindowEditObject);
        }
    }

    //Update all MiniGameObject
    public override void MUpdate()
    {
        // While paused, the base update, game time and all object updates are skipped.
        if (_paused)
            return;

        base.MUpdate();
        
        _gameTime += Time.deltaTime;
        
        for (int i = 0; i < _miniGameObjects.Count; i++)
        {
            if (!_miniGameObjects[i].awaked)
            {
                _miniGameObjects[i].MAwake();
            }
        }

        for (int i = 0; i < _miniGameObjects.Count; i++)
        {
            if (!_miniGameObjects[i].started)
            {
                _miniGameObjects[i].MStart();
            }
        }


        for (int i = 0; i < _miniGameObjects.Count; i++)
        {
            _miniGameObjects[i].MUpdate();
        }
    }

    /// <summary>
    /// Unity sends this when the application loses or regains focus. Only the pausing edge can
    /// exit; resuming does nothing here.
    /// </summary>
    public void OnApplicationPause(bool inPaused)
    {
        if (inPaused && _exitGameIfFocusChange)
        {
            ExitGame();
        }
    }

    /// <summary>
    /// Linear scan of the den accessory chart. Returns a new list, which is empty when no
    /// definition has the requested item type.
    /// </summary>
    public List<DenAccessoryDef> GetDenAccessoryList(DenAccessoryDef.EItemType inItemType)
    {
        List<DenAccessoryDef> lList = new List<DenAccessoryDef>();
        for (int i = 0; i < SingletonManagerBase<ChartDataManager>.instance.denAccessoryChartData.defList.Count; i++)
        {
            DenAccessoryDef lDef = SingletonManagerBase<ChartDataManager>.instance.denAccessoryChartData.defList[i];
            if (lDef.itemType == inItemType)
            {
                lList.Add(lDef);
            }
        }
        return lList;
    }

    /// <summary>
    /// This overload chain fills defaults step by step: no parent, the Default layer, zero position
    /// and rotation, and unit scale. It ends in the six-argument version.
    /// </summary>
    public IEnumerator InstanceDenAccessoryObject(string inDefID)
    {
        yield return InstanceDenAccessoryObject(inDefID, null);
    }

    public IEnumerator InstanceDenAccessoryObject(string inDefID, Transform inParent)
    {
        yield return InstanceDenAccessoryObject(inDefID, inParent, LayerMask.NameToLayer("Default"));

    }
    public IEnumerator InstanceDenAccessoryObject(string inDefID, Transform inParent, int inLayerMask)
    {
        yield return InstanceDenAccessoryObject(inDefID, inParent, inLayerMask, SharedUtils.Zero);
    }

    public IEnumerator InstanceDenAccessoryObject(string inDefID, Transform inParent, int inLayerMask, Vector3 inLocalPosition)
    {
        yield return InstanceDenAccessoryObject(inDefID, inParent, inLayerMask, inLocalPosition, SharedUtils.Zero);
    }

    public IEnumerator InstanceDenAccessoryObject(string inDefID, Transform inParent, int inLayerMask, Vector3 inLocalPosition, Vector3 inLocalRotation)
    {
        yield return InstanceDenAccessoryObject(inDefID, inParent, inLayerMask, inLocalPosition, inLocalRotation, SharedUtils.One);
    }

    /// <summary>
    /// Looks up the accessory definition and builds a model path from its bundleID. It then waits
    /// for the bundle coroutine, whose callback stores the instantiated object in asset, so the
    /// transform settings below run only after loading finishes.
    /// </summary>
    public IEnumerator InstanceDenAccessoryObject(string inDefID, Transform inParent, int inLayerMask, Vector3 inLocalPosition, Vector3 inLocalRotation, Vector3 inLocalScale)
    {
        DenAccessoryDef def = ChartDataObject<DenAccessoryDef, DenAccessoryChartData>.GetDefWithDefID(inDefID);
        GameObject asset = null;

        string path = "DenAccessories/" + def.bundleID + "/Model/";
        yield return StartCoroutine(SingletonManagerBase<BundleManager>.instance.InstantiateBundledAssetAtPath<GameObject>(
            path,
            (GameObject loadedAsset) =>
            {
                asset = loadedAsset;
            })
            );
        
        // The parent is set first so that the local position, rotation and scale that follow are
        // relative to inParent.
        asset.transform.parent = inParent;
        asset.transform.localPosition = inLocalPosition;
        // inLocalRotation holds Euler angles in degrees.
        asset.transform.localRotation = Quaternion.Euler(inLocalRotation);
        asset.transform.localScale = inLocalScale;
        asset.transform.SetLayer(inLayerMask);
	}

    private void Tutorial()
    {
        Dbg.Log("Tutorial");
    }

    public void TutorialComplete()
    {
        Dbg.Log("TutorialComplete");
        //In event that game requires tutorial - call StartGame once tutorial complete
        StartGame();
    }

    //Gathers info from avatar and start minigame
    public virtual void StartGame()
    {
        Dbg.Log("StartGame");
    }
    
    /// <summary>
    /// Asset release runs only when GlobalSettingsManager exists and uses ProjectFile bundle mode.
    /// Listener removal and clearing the instance run in every case.
    /// </summary>
    public override void MOnDestroy()
    {
        base.MOnDestroy();

        if (SingletonManagerBase<GlobalSettingsManager>.instance != null && SingletonManagerBase<GlobalSettingsManager>.instance.bundleMode == BundleManagerMode.ProjectFile)
        {
            int miniLayer = LayerMask.NameToLayer("MiniGameUI");

            GameObjectPoolManager pool = FindObjectOfType<GameObjectPoolManager>();
            if (pool != null)
            {
                Dbg.LogWarning("Remove ALL pools: " + pool.name);
                pool.RemoveAllPools();
            }

            // FindObjectsOfTypeAll also returns inactive objects and loaded assets. The filter
            // skips objects hidden from the hierarchy and clears only sprites on the MiniGameUI
            // layer that still hold an atlas.
            UISprite[] foundSprites = Resources.FindObjectsOfTypeAll(typeof(UISprite)) as UISprite[];
            for (int i = 0; i < foundSprites.Length; i++)
            {
                if (foundSprites[i].gameObject.hideFlags != HideFlags.HideInHierarchy)
                {
                    if (foundSprites[i].gameObject.layer == miniLayer && foundSprites[i].atlas != null)
                    {
                        Dbg.LogWarning("Force Unload UISprite Resource: " + foundSprites[i].atlas.name);
                        foundSprites[i].atlas = null;
                    }
                }
            }

            // Applies the same hierarchy and layer filter as the sprite pass, dropping each
            // matching widget's main texture.
            UITexture[] foundTextures = Resources.FindObjectsOfTypeAll(typeof(UITexture)) as UITexture[];
            for (int i = 0; i < foundTextures.Length; i++)
            {
                if (foundTextures[i].gameObject.hideFlags != HideFlags.HideInHierarchy)
                {
                    if (foundTextures[i].gameObject.layer == miniLayer && foundTextures[i].mainTexture != null)
                    {
                        Dbg.LogWarning("Force Unload UITexture Resource: " + foundTextures[i].mainTexture.name);
                        foundTextures[i].mainTexture = null;
                    }
                }
            }

            // Applies the same filter again, dropping each matching label's TrueType font
            // reference.
            UILabel[] foundLabels = Resources.FindObjectsOfTypeAll(typeof(UILabel)) as UILabel[];
            for (int i = 0; i < foundLabels.Length; i++)
            {
                if (foundLabels[i].gameObject.hideFlags != HideFlags.HideInHierarchy)
                {
                    if (foundLabels[i].gameObject.layer == miniLayer && foundLabels[i].trueTypeFont != null)
                    {
                        Dbg.LogWarning("Force Unload Font Resource: " + foundLabels[i].trueTypeFont.name);
                        foundLabels[i].trueTypeFont = null;
                    }

                }
            }

            Dbg.Log("GarbageCollect for MiniGame " + gameObject.name);
            // Runs after the references above are dropped so the released atlases, textures and
            // fonts can be collected.
            SharedUtils.GC();
        }

        // Removes every avatar listener still waiting for a network reply, so its callback cannot
        // run against this destroyed component.
        for (int i = 0; i < _avatarListeners.Count; i++)
        {
            MessageDispatcher.RemoveListener(_avatarListeners[i].Key, _avatarListeners[i].Value);
        }
        _avatarListeners.Clear();

        // Once this is null, MiniGameObjects destroyed afterward skip RemoveObject.
        instance = null;
    }

    /// <summary>
    /// Name and icon of a prize. GivePrize only logs it.
    /// </summary>
    public class Prize
    {
        public string name;
        public Texture2D icon;
    }

    //Called from minigame once it ends or the user ends the game early
    public virtual void GameOver(EWinCondition inWinCondition)
    {
        Dbg.Log("GameOver: " + inWinCondition);
        _winCondition = inWinCondition;
        switch (inWinCondition)
        {
            case EWinCondition.FAILURE:
                Failure();
                break;
            case EWinCondition.SUCCESS:
                Success();
                break;
        }
        UpdatePlayCount(inWinCondition);
    }

    //Customized by minigame to show game over and win screen for success
    public virtual void Success()
    {
        Dbg.Log("Success Results");
    }

    //Customized by minigame to show game over and lose screen for failure
    public virtual void Failure()
    {
        Dbg.Log("Failure Results");
    }

    //Resets game at beginning
    public virtual void Replay()
    {
        Dbg.Log("Replay - Reset back to original game state");

        SharedUtils.ClearAssets();
    }

    public virtual void ExitGame()
    {
        // Pausing sets the global Time.timeScale to 0, so it is restored before leaving; otherwise
        // the previous level would load frozen.
        Time.timeScale = 1;
        SingletonManagerBase<LevelManager>.instance.LoadPreviousLevel();
    }

    private void InitGems()
    {
        _gems = UserInfo.Me.Gems;
        Dbg.Log("Temp Gems awarded: " + _gems);
    }

    /// <summary>
    /// There is no duplicate check, so an object added twice is awakened, started and updated twice
    /// each frame.
    /// </summary>
    public void AddObject(MiniGameObject inMiniGameObject)
    {
        _miniGameObjects.Add(inMiniGameObject);
    }

    public void RemoveObject(MiniGameObject inMiniGameObject)
    {
        // List.Remove removes only the first occurrence.
        _miniGameObjects.Remove(inMiniGameObject);
    }

    //Boolean to determined whether game wants to updatePlayCount on Success for Time Trial type game
    MiniGameBase.EWinCondition _winCondition;

    /// <summary>
    /// When false, GameOver never records a play; IncrementPlayCount can still be called directly.
    /// </summary>
    private bool _autoUpdatePlayCount = true;
    /// <summary>
    /// NOT_AVAILABLE means any result records a play; any other value restricts recording to that
    /// result.
    /// </summary>
    private MiniGameBase.EWinCondition _updatePlayCountOnCondition = EWinCondition.NOT_AVAILABLE;
    protected bool AutoUpdatePlayCount
    {
        get { return _autoUpdatePlayCount; }
        set { _autoUpdatePlayCount = value; }
    }
    protected MiniGameBase.EWinCondition UpdatePlayCountOnCondition
    {
        get { return _updatePlayCountOnCondition; }
        set { _updatePlayCountOnCondition = value; }
    }

    private void UpdatePlayCount(MiniGameBase.EWinCondition inWinCondition)
    {
        // Example: with auto-update on and the condition set to SUCCESS, GameOver(FAILURE) yields
        // false and records nothing, while GameOver(SUCCESS) yields true and calls
        // IncrementPlayCount.
        bool shouldUpdateOnWinCondition = _autoUpdatePlayCount &&
                                          ((_updatePlayCountOnCondition == EWinCondition.NOT_AVAILABLE) ||
                                           (_updatePlayCountOnCondition == inWinCondition));

        if(shouldUpdateOnWinCondition)
            IncrementPlayCount();
    }
    
    /// <summary>
    /// Uses the definition's gameCountVar as the user variable ID and does nothing while
    /// miniGameDef is null.
    /// </summary>
    public void IncrementPlayCount()
    {
        if(null != miniGameDef)
            MiniGameUserData.Shared.IncrementPlayCount(miniGameDef.gameCountVar);
    }

    public MiniGameBase.EWinCondition winCondition
    {
        get { return _winCondition; }
    }

    //Any gems won in the MiniGameObject will be added to the user. 
    public void GiveGems(int inGems)
    {
        _gems += inGems;
        if (inGems > 0)
        {
            MinigameXtHandler.GiveGems(inGems, miniGameID);
        }
        Dbg.Log("Gems: " + _gems);
    }

    //Query for Gems to see if the user can purchase things inside minigame object.
    //Returns true if gems can be subtracted. False if not.
    public bool UseGems(int inGems)
    {
        if (_gems >= inGems)
        {
            _gems -= inGems;
            Dbg.Log("Gems: " + _gems);
            return true;
        }
        else
        {
            Dbg.LogWarning("Not Enough Gems: " + _gems);
            return false;
        }
    }

    public void GivePrize(Prize inPrize)
    {
        Dbg.Log("Give prize");
    }

    //Struct to house avatar for a minigame

    public struct MiniGameAvatarInfo
    {
        public string userName;
        public int avatarId;
        public Transform avatarTransform;
        public AvatarBase avatar;
        public string avatarActorDefID;
        public bool parentToTransform;
    }

    /// <summary>
    /// This is an array of structs, so the code writes elements through their index; changing a
    /// local copy would not update the array.
    /// </summary>
    MiniGameAvatarInfo[] _gameAvatarInfo;

    /// <summary>
    /// Each listener registered by LoadAvatar, paired with its message name, so that MOnDestroy can
    /// remove any still pending.
    /// </summary>
    private List<KeyValuePair<string, MessageHandler>> _avatarListeners = new List<KeyValuePair<string, MessageHandler>>();

    /// <summary>
    /// KeyValuePair equality compares both the name and the delegate, so only the exact handler
    /// instance is removed from the tracking list.
    /// </summary>
    private void RemoveAvatarListener(string inMessageName, MessageHandler inHandler)
    {
        MessageDispatcher.RemoveListener(inMessageName, inHandler);
        _avatarListeners.Remove(new KeyValuePair<string, MessageHandler>(inMessageName, inHandler));
    }

    /// <summary>
    /// Keeps a reference to the caller's array rather than a copy, and starts loading for every
    /// slot.
    /// </summary>
    public void SetUpAvatars(MiniGameAvatarInfo[] inGameAvInfo)
    {
        _gameAvatarInfo = inGameAvInfo;
        for (int i = 0; i < _gameAvatarInfo.Length; i++)
        {
            LoadAvatar(i);
        }
    }

    /// <summary>
    /// Activates the created avatar and places it at the slot transform's world position and
    /// rotation. When parentToTransform is set, it also parents the avatar there and resets its
    /// local scale to one.
    /// </summary>
    void finishLoadOtherAvatar(int inGameAvIndex, AvatarBase inAvatar)
    {
        _gameAvatarInfo[inGameAvIndex].avatar = inAvatar;
        _gameAvatarInfo[inGameAvIndex].avatar.gameObject.SetActive(true);
        _gameAvatarInfo[inGameAvIndex].avatar.transform.position = _gameAvatarInfo[inGameAvIndex].avatarTransform.position;
        _gameAvatarInfo[inGameAvIndex].avatar.transform.rotation = _gameAvatarInfo[inGameAvIndex].avatarTransform.rotation;

        if (_gameAvatarInfo[inGameAvIndex].parentToTransform)
        {
            _gameAvatarInfo[inGameAvIndex].avatar.transform.parent = _gameAvatarInfo[inGameAvIndex].avatarTransform;
            _gameAvatarInfo[inGameAvIndex].avatar.transform.localScale = SharedUtils.One;
        }
    }

    /// <summary>
    /// Runs once avatar info for the slot's user arrives; re-runs LoadAvatar so it checks that
    /// user's avatar info again.
    /// </summary>
    void OnAvatarGet(int inGameAvIndex, AvatarInfo avInfo)
    {
        if (avInfo != null)
        {
            LoadAvatar(inGameAvIndex);
        }

    }

    /// <summary>
    /// Works in two stages. If the user's avatar info is missing or has no data, it requests the
    /// avatar and waits for Network.ag. Otherwise it requests the full item data, waits for
    /// Network.ad, and then creates the avatar.
    /// </summary>
    void LoadAvatar(int inGameAvIndex)
    {
        UserInfo lUserInfo = UserInfo.GetByUserName(_gameAvatarInfo[inGameAvIndex].userName);
        AvatarInfo lAvInfo = null;
        if (lUserInfo != null)
        {
            lAvInfo = lUserInfo.GetAvatarById(_gameAvatarInfo[inGameAvIndex].avatarId);
        }

        if (lAvInfo == null || (lAvInfo != null && !lAvInfo.HasData))
        {
            AvatarXtHandler.RequestAvatarGet(_gameAvatarInfo[inGameAvIndex].userName);
            MessageHandler getAvCallback = null;
            // The handler is declared as null first so the lambda can refer to itself when it
            // removes its own listener. Messages for other user names are ignored.
            getAvCallback = (IMessage message) =>
                    {

                        DictionaryMessage dictionaryMessage = (DictionaryMessage)message;
                        AvatarInfo avInfo = (AvatarInfo)dictionaryMessage["avInfo"];
                        if (avInfo.userName == _gameAvatarInfo[inGameAvIndex].userName)
                        {
                            OnAvatarGet(inGameAvIndex, avInfo);

                            RemoveAvatarListener("Network.ag", getAvCallback);
                        }
                    };

            MessageDispatcher.AddListener("Network.ag", getAvCallback);
            _avatarListeners.Add(new KeyValuePair<string, MessageHandler>("Network.ag", getAvCallback));
        }
        else
        {
            // The data listener is removed only inside the creation callback, after AvatarManager
            // has finished building the avatar.
            AvatarXtHandler.RequestAvatarData(lAvInfo, AvatarDataItemListRequest.FullItemList);

            MessageHandler loadAvDataCallback = null;
            loadAvDataCallback = (IMessage message) =>
                    {

                        DictionaryMessage dictionaryMessage = (DictionaryMessage)message;
                        AvatarInfo avInfo = (AvatarInfo)dictionaryMessage["avInfo"];
                        if (avInfo.userName == _gameAvatarInfo[inGameAvIndex].userName)
                        {

                            StartCoroutine(AvatarManager.CreateAvatarAndWait(
                                _gameAvatarInfo[inGameAvIndex].avatarActorDefID,
                                avInfo,
                                _gameAvatarInfo[inGameAvIndex].avatarTransform.position,
                                _gameAvatarInfo[inGameAvIndex].avatarTransform.rotation,
                                (AvatarBase avatarBase) =>
                                {
                                    finishLoadOtherAvatar(inGameAvIndex, avatarBase);
                                    RemoveAvatarListener("Network.ad", loadAvDataCallback);
                                })
                                );
                        }
                    };

            MessageDispatcher.AddListener("Network.ad", loadAvDataCallback);
            _avatarListeners.Add(new KeyValuePair<string, MessageHandler>("Network.ad", loadAvDataCallback));
        }
    }
    
    //Allows the game to set the avatar animation
    public void SetAvatarAnimation(int inAvatarIndex, string inAnimName, bool inOneShot = false, bool inAllowRepeat = false)
    {
        if ( _gameAvatarInfo == null )
            return;

        if (inAvatarIndex < _gameAvatarInfo.Length && _gameAvatarInfo[inAvatarIndex].avatar != null)
        {
            _gameAvatarInfo[inAvatarIndex].avatar.PlayerAnimation(inAnimName, inOneShot, inAllowRepeat);
        }
    }

    //Allows the game to set the avatar position
    public void SetAvatarPosition(int inAvatarIndex, Vector3 inPosition)
    {
        if ( _gameAvatarInfo == null )
            return;

        if (inAvatarIndex < _gameAvatarInfo.Length && _gameAvatarInfo[inAvatarIndex].avatar != null)
        {
            _gameAvatarInfo[inAvatarIndex].avatar.transform.position = inPosition;
        }
    }

    /// <summary>
    /// Returns true only when every slot holds an avatar; an empty array returns true.
    /// </summary>
    public bool AllAvatarsFinishedLoading()
    {
        bool result = true;
        for (int i = 0; i < _gameAvatarInfo.Length; i++)
        {
            if (_gameAvatarInfo[i].avatar == null)
            {
                result = false;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Stops MUpdate, then runs OnGamePaused, which by default freezes the global time scale.
    /// </summary>
    public void Pause()
    {
        _paused = true;
        OnGamePaused();
    }

    public void UnPause()
    {
        _paused = false;
        OnGameUnPaused();
    }

    public bool IsPaused()
    {
        return _paused;
    }

    public virtual void OnGamePaused()
    {
        Time.timeScale = 0;
    }
    public virtual void OnGameUnPaused()
    {
        Time.timeScale = 1;
    }

    /// <summary>
    /// Clears the current avatar's persistent emote and stores the requested one as pending on
    /// UserInfo.Me.
    /// </summary>
    public void SetPersistentEmote(string inPersistentEmoteDefId, int inPersistentEmoteData)
    {
        UserInfo.Me.User.CurrentAvInfo.persistentEmote = null;
        UserInfo.Me.User.CurrentAvInfo.persistentEmoteData = 0;
        UserInfo.Me.PendingPersistentEmoteDefId = inPersistentEmoteDefId;
        UserInfo.Me.PendingPersistentEmoteData = inPersistentEmoteData;
    }

    /// <summary>
    /// Waits frame by frame while miniGameDef is null, then loads the _IconSplash texture from the
    /// level's bundle path. inResult receives null if the load callback never assigns an asset.
    /// </summary>
    public IEnumerator GetGameSplashImageFromBundle(System.Action<Texture> inResult)
    {
        Texture texture = null; 
        Texture asset = null;

        while (miniGameDef == null)
        {
            yield return null;
        }

        LevelDef levelDef = ChartDataObject<LevelDef, LevelChartData>.GetDefWithDefID(miniGameDef.levelRef);

        string path = "Levels/" + levelDef.defName + "/_IconSplash";

        // Runs on SYBEVAN rather than on this component.
        yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<Texture>(
            path,
            (Texture loadedAsset) =>
            {
                asset = loadedAsset;
            })
            );
        texture = asset;

        inResult(texture);
    }
}
