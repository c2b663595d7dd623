/*
 * Central sound and music service: it loads saved volumes, places one AudioListener under itself
 * and moves it each update to the current listener target, and starts music and one-shot sounds
 * from chart definitions by defID. Music objects are tracked in one list and sound objects in
 * another, so callers can look them up by defID or stop them. Only one music track plays at a
 * time, because PlayMusic stops every active track before it creates a new one. Pausing a track
 * saves its playback time by defID so that a resume can continue from there. Saved times are
 * cleared when a "LevelLoaded" message arrives.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : SingletonManagerBase<AudioManager> {
    AudioListener _listener;
    Transform _listenerTarget;
    /// <summary>
    /// Without an explicit target, the getter picks one in this order: the PlayerCamera in PanZoom
    /// mode, then the local avatar, then any PlayerCamera, then Camera.main, then this manager's
    /// own transform. Setting null brings this fallback chain back.
    /// </summary>
    public Transform ListenerTarget {
        get {
            if (_listenerTarget == null) {
                if (PlayerCamera.instance != null && (PlayerCamera.instance.Mode == PlayerCameraMode.PanZoom)) {
                    return PlayerCamera.instance.transform;
                }
                if (Avatar_Local.instance != null) {
                    return Avatar_Local.instance.transform;
                }
                if (PlayerCamera.instance != null) {
                    return PlayerCamera.instance.transform;
                }
                if (Camera.main != null) {
                    return Camera.main.transform;
                }
                return transform;
            } else {
                return _listenerTarget;
            }
        }
        // The listener moves as soon as the value is set, so _listener must already exist, which
        // means Init has to have run first.
        set {
            _listenerTarget = value;
            UpdateListenerPosition();
        }
    }

    public List<RuntimeMusicObject> activeMusicObjects = new List<RuntimeMusicObject>();

    static AudioMusicDef _currentLevelMusicDef;
    /// <summary>
    /// The definition is cached in a static field and fetched again only when the current level's
    /// musicTrackID differs from the cached defID, so a level change updates it the next time it is
    /// read.
    /// </summary>
    public static AudioMusicDef CurrentLevelMusicDef {
        get {
            if (_currentLevelMusicDef == null || _currentLevelMusicDef.defID != Core.instance.levelManager.currentLevelDef.musicTrackID) {
                _currentLevelMusicDef = AudioMusicChartData.GetDefWithDefID(Core.instance.levelManager.currentLevelDef.musicTrackID);
            }
            return _currentLevelMusicDef;
        }
    }

    public void AddActiveMusicObject(RuntimeMusicObject inMusicObject) {
        activeMusicObjects.Add(inMusicObject);
    }
    public void RemoveActiveMusicObject(RuntimeMusicObject inMusicObject) {
        activeMusicObjects.Remove(inMusicObject);
    }
    /// <summary>
    /// Returns a new list, so callers can change it without touching activeMusicObjects; it is
    /// empty when nothing matches.
    /// </summary>
    public List<RuntimeMusicObject> GetActiveMusicObjectsWithDefID(string inDefID) {
        List<RuntimeMusicObject> retv = new List<RuntimeMusicObject>();
        for (int i = 0; i < activeMusicObjects.Count; i++) {
            if (activeMusicObjects[i].audioMusicDef.defID == inDefID) {
                retv.Add(activeMusicObjects[i]);
            }
        }
        return retv;
    }
    /// <summary>
    /// Each active track is asked to stop, fading out by default; the list itself is not cleared
    /// here.
    /// </summary>
    public void KillAllActiveMusicObjects(bool inFadeOut = true) {
        for (int i = 0; i < activeMusicObjects.Count; i++) {
            activeMusicObjects[i].Stop(inFadeOut);
        }
    }

    public List<RuntimeAudioObject> activeAudioObjects = new List<RuntimeAudioObject>();

    public void AddActiveAudioObject(RuntimeAudioObject inAudioObject) {
        activeAudioObjects.Add(inAudioObject);
    }
    public void RemoveActiveAudioObject(RuntimeAudioObject inAudioObject) {
        activeAudioObjects.Remove(inAudioObject);
    }
    public List<RuntimeAudioObject> GetActiveAudioObjectsWithDefID(string inDefID) {
        List<RuntimeAudioObject> retv = new List<RuntimeAudioObject>();
        for(int i = 0; i < activeAudioObjects.Count; i++) {
            if(activeAudioObjects[i].audioDef.defID == inDefID) {
                retv.Add(activeAudioObjects[i]);
            }
        }
        return retv;
    }
    /// <summary>
    /// Sounds are stopped at once, with no fade.
    /// </summary>
    public void KillAllActiveAudioObjects() {
        for(int i = 0; i < activeAudioObjects.Count; i++) {
            activeAudioObjects[i].Stop(false);
        }
    }

    /// <summary>
    /// Objects are appended when added, so the lowest matching index is the earliest added object
    /// still in the list. Entries that are not playing are skipped, and the method stops only the
    /// first match, returning false if none matched.
    /// </summary>
    public bool KillOldestActiveAudioObjectWithDefID(string inDefID) {
        for(int i = 0; i < activeAudioObjects.Count; i++) {
            if(activeAudioObjects[i].audioDef.defID == inDefID && activeAudioObjects[i].isPlaying) {
                activeAudioObjects[i].Stop(false);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Kept only at runtime; unlike the music and sound volumes, it is never saved.
    /// </summary>
    [System.NonSerialized]
    public float globalVolume = 1f;

    float _musicVolume = 1f;
    public float MusicVolume {
        get {
            return _musicVolume;
        }
        // Each assignment is written straight to local save storage under "MusicVolume", so the
        // next Init restores it.
        set {
            _musicVolume = value;
            LocalSaveManager.SetFloat("MusicVolume", (ObscuredFloat)_musicVolume, false, true);
        }
    }

    float _soundVolume = 1f;
    public float SoundVolume {
        get {
            return _soundVolume;
        }
        // Saved under "SoundVolume", in the same way as MusicVolume.
        set {
            _soundVolume = value;
            LocalSaveManager.SetFloat("SoundVolume", (ObscuredFloat)_soundVolume, false, true);
        }
    }

    public static bool applicationPaused = false;
    /// <summary>
    /// Maps a music defID to the playback time in seconds when it was last paused; an entry is
    /// overwritten on each later pause.
    /// </summary>
    Dictionary<string, float> _storedMusicPositions = new Dictionary<string, float>();
    public static Dictionary<string, int> storedSequenceClipIndices = new Dictionary<string, int>();

    public void OnApplicationPause(bool inPause) {
        applicationPaused = inPause;
    }

    /// <summary>
    /// Saved volumes default to 1 when nothing is stored. The listener object is created here, so
    /// it must exist before MUpdate or the ListenerTarget setter use _listener.
    /// </summary>
    public override System.Collections.IEnumerator Init() {
        _musicVolume = (float)LocalSaveManager.GetFloat("MusicVolume", (ObscuredFloat)1f, false);
        _soundVolume = (float)LocalSaveManager.GetFloat("SoundVolume", (ObscuredFloat)1f, false);

        GameObject nObj = new GameObject();
        nObj.name = "AudioListener";
        nObj.transform.parent = transform;
        nObj.transform.localPosition = Vector3.zero;
        _listener = nObj.AddComponent<AudioListener>();

        MessageDispatcher.AddListener("LevelLoaded", OnLevelLoaded);

        yield return null;
    }

    public override void MUpdate() {
        UpdateListenerPosition();
    }
    void UpdateListenerPosition() {
        _listener.transform.position = ListenerTarget.position;
    }

    void OnLevelLoaded(IMessage inMsg) {
        _storedMusicPositions.Clear();
    }

    /// <summary>
    /// Loops forever: every two seconds it plays a fixed defID at the world origin with a
    /// three-second delay.
    /// </summary>
    System.Collections.IEnumerator SoundTest() {
        while (true) {
            yield return new WaitForSeconds(2);
            PlaySound("26401", Vector3.zero, null, 3f);
            yield return null;
        }
    }

    /// <summary>
    /// The source loops and does not play on awake, and reverbZoneMix 0 keeps reverb zones from
    /// affecting it. The new object is registered in activeMusicObjects before it is returned.
    /// </summary>
    public RuntimeMusicObject CreateMusicObject(AudioMusicDef inAudioMusicDef) {
        GameObject musicGo = new GameObject("Music_" + inAudioMusicDef.bundleID);
        musicGo.transform.parent = transform;
        AudioSource source = musicGo.AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.reverbZoneMix = 0;
        source.loop = true;
        RuntimeMusicObject musicObject = musicGo.AddComponent<RuntimeMusicObject>();
        musicObject.audioMusicDef = inAudioMusicDef;

        AddActiveMusicObject(musicObject);

        return musicObject;
    }

    /// <summary>
    /// Only the first active track with a matching defID and an AudioSource is handled. Its time is
    /// stored, then it fades out over inFadeOut, or over the def's fadeOutTime when that is null.
    /// </summary>
    public void PauseMusicWithDefID(string inDefID, float? inFadeOut=null) {
        for (int i = 0; i < activeMusicObjects.Count; i++) {
            AudioSource source = activeMusicObjects[i].GetComponent<AudioSource>();
            if (source != null) {
                if (activeMusicObjects[i].audioMusicDef.defID == inDefID) {
                    if (_storedMusicPositions.ContainsKey(inDefID)) {
                        _storedMusicPositions[inDefID] = source.time;
                    } else {
                        _storedMusicPositions.Add(inDefID, source.time);
                    }
                    float fadeOut = (inFadeOut != null) ? inFadeOut.Value : activeMusicObjects[i].audioMusicDef.fadeOutTime;
                    activeMusicObjects[i].Stop(true, fadeOut);
                    Dbg.Log("Storing music track position: " + _storedMusicPositions[inDefID]);
                    break;
                }

            }
        }
    }

    /// <summary>
    /// With no stored position the track starts from 0. Because this goes through PlayMusic, every
    /// other active track is stopped as well.
    /// </summary>
    public void ResumeMusicWithDefID(string inDefID, float? inFadeIn=null) {
        float storedTime = 0;
        if (_storedMusicPositions.ContainsKey(inDefID)) {
            storedTime = _storedMusicPositions[inDefID];
        }
        Dbg.Log("Resuming music at " + storedTime);
        PlayMusic(inDefID, inFadeIn, storedTime);
    }

    /// <summary>
    /// One specific defID returns null before anything is stopped, so the current music keeps
    /// playing for it.
    /// </summary>
    public RuntimeMusicObject PlayMusic(string inDefID, float? inFadeIn=null, float? inStartTime=null) {
        if (inDefID == "22008") {
            return null;
        }
        float startTime = (inStartTime != null) ? inStartTime.Value : 0;
        // Tracks are stopped before the "-1" check, so asking for "-1" silences all music and
        // creates nothing.
        KillAllActiveMusicObjects(true);
        if (inDefID == "-1") {
            // No music
            return null;
        }
        AudioMusicDef audioMusicDef = AudioMusicChartData.GetDefWithDefID(inDefID);

        float fadeIn = (inFadeIn != null) ? inFadeIn.Value : audioMusicDef.fadeInTime;
        RuntimeMusicObject runtimeMusicObject = CreateMusicObject(audioMusicDef);
        // DoNotDestroyOnLoad lets the track keep playing across scene loads.
        runtimeMusicObject.gameObject.AddComponent<DoNotDestroyOnLoad>();
        runtimeMusicObject.Play(fadeIn, startTime);
        return runtimeMusicObject;
    }

    /// <summary>
    /// "-1" returns null without logging. An ID found only in the clip chart gets its own error,
    /// and an ID found in neither chart gets a general one.
    /// </summary>
    public RuntimeAudioObject CreateAudioObject(string inDefID) {
        if (inDefID != "-1") { // No sound
            AudioDef audioDef = AudioChartData.GetDefWithDefID(inDefID);
            if (audioDef != null) {
                Log("Creating audio object: " + audioDef.defName);
            } else { 
                AudioClipDef clipDef = AudioClipChartData.GetDefWithDefID(inDefID);
                if(clipDef != null) {
                    LogError("Failed to play sound with clipdef: " + clipDef.defName + ". Use the audio chart to play sounds, not clip chart!");
                    return null;
                }
                LogError("Unable to find audio with defID " + inDefID);
                return null;
            }
            return CreateAudioObject(audioDef);
        }
        return null;
    }
    /// <summary>
    /// The GameObject has no parent here; PlaySound sets the parent and position afterwards.
    /// </summary>
    public RuntimeAudioObject CreateAudioObject(AudioDef inAudioDef) {
        GameObject runtimeObjectGo = new GameObject();
        RuntimeAudioObject runtimeObject = runtimeObjectGo.AddComponent<RuntimeAudioObject>();
        runtimeObjectGo.AddComponent<DoNotDestroyOnLoad>();
        runtimeObject.audioDef = inAudioDef;
        runtimeObject.Reset();
        return runtimeObject;
    }

    /// <summary>
    /// An empty or null defID logs an error and returns null, and an ID that cannot be resolved
    /// also returns null. Custom source and clip are applied before the object is placed and
    /// played.
    /// </summary>
    public RuntimeAudioObject PlaySound(string inDefID, Vector3 inPosition = default(Vector3), Transform inParent = null, float inDelay = 0, bool inDestroyWhenFinished=true, AudioSource inCustomSource = null, AudioClip inCustomClip=null, bool cloneAudioSource=true) {
        if (string.IsNullOrEmpty(inDefID)) {
            Dbg.LogError("Attempting to play sound with empty defID");
            return null;
        }

        RuntimeAudioObject runtimeObject = CreateAudioObject(inDefID);
        if (runtimeObject == null)
            return null;
            
        if (inCustomSource != null) {
            runtimeObject.SetCustomSource(inCustomSource);
        }
        if (inCustomClip != null) {
            runtimeObject.SetCustomClip(inCustomClip);
        }
        if (runtimeObject != null) {
            runtimeObject.transform.parent = inParent;
            // With no parent, inPosition is a world position; with a parent, it is local to that
            // parent, so the default (0,0,0) puts the sound exactly on the parent.
            if (inParent == null) { runtimeObject.transform.position = inPosition; } else { runtimeObject.transform.localPosition = inPosition; }
            runtimeObject.delay = inDelay;
            runtimeObject.destroyWhenFinished = inDestroyWhenFinished;
            runtimeObject.cloneAudioSource = cloneAudioSource;
            runtimeObject.Play();
            return runtimeObject;
        }
        return null;
    }
}
