/*
 * Plays the phantom runner mini-game's music and sound effects by handing audio ids, set on one
 * scene instance, to AudioManager. Every public static method first checks that the instance
 * exists, reads its id and goes through the Play or PlayMusic helpers, which skip an empty id or a
 * missing AudioManager, so any gap gives silence and a null handle rather than an error. Most
 * effects return their RuntimeAudioObject for the caller to keep or stop; only the checkpoint-go
 * and eye-popper loops are held here, and each is stopped before it restarts. The music methods
 * pause, resume and stop tracks by music id, and StopAllAudio clears the held loops before killing
 * everything AudioManager plays.
 */
using UnityEngine;

namespace Minigames.PhantomRunner
{
	/// <summary>
	/// Scene-placed holder of the phantom runner's audio ids, reached through static methods that play
	/// them through AudioManager; an empty id or a missing instance plays nothing.
	/// </summary>
	public class PhantomRunAudio : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake and cleared in OnDestroy. While it is null, every static method here does
		/// nothing and returns null.
		/// </summary>
		static PhantomRunAudio _instance;
		public static PhantomRunAudio instance { get { return _instance; } }

		/// <summary>
		/// Each RootSelector names the chart its id comes from: the four music fields use
		/// AudioMusicChartData, and the effect and loop fields below use AudioChartData. An id left
		/// empty makes its method play nothing.
		/// </summary>
		[RootSelector("Intro Music", "AudioMusicChartData", false, false)] public string introMusic;
		[RootSelector("Main Theme", "AudioMusicChartData", false, false)] public string mainThemeMusic;
		[RootSelector("Tutorial Music", "AudioMusicChartData", false, false)] public string tutorialMusic;
		[RootSelector("Tension Music", "AudioMusicChartData", false, false)] public string tensionMusic;
		[RootSelector("avatarRollSFX", "AudioChartData", false, false)] public string avatarRollSFX;
		[RootSelector("batPopSFX", "AudioChartData", false, false)] public string batPopSFX;
		[RootSelector("boomseedDroppedSFX", "AudioChartData", false, false)] public string boomseedDroppedSFX;
		[RootSelector("boomseedExplodeSFX", "AudioChartData", false, false)] public string boomseedExplodeSFX;
		[RootSelector("boomseedPluckSFX", "AudioChartData", false, false)] public string boomseedPluckSFX;
		[RootSelector("boomseedStretchSFX", "AudioChartData", false, false)] public string boomseedStretchSFX;
		[RootSelector("boomseedTossedSFX", "AudioChartData", false, false)] public string boomseedTossedSFX;
		[RootSelector("boomseedTreeShakeSFX", "AudioChartData", false, false)] public string boomseedTreeShakeSFX;
		[RootSelector("boulderExplodeSFX", "AudioChartData", false, false)] public string boulderExplodeSFX;
		[RootSelector("bridgeDroppedSFX", "AudioChartData", false, false)] public string bridgeDroppedSFX;
		[RootSelector("bridgeLoweredSFX", "AudioChartData", false, false)] public string bridgeLoweredSFX;
		[RootSelector("bridgeRaisedSFX", "AudioChartData", false, false)] public string bridgeRaisedSFX;
		[RootSelector("bridgeRopeCutSFX", "AudioChartData", false, false)] public string bridgeRopeCutSFX;
		[RootSelector("cageBreakingSFX", "AudioChartData", false, false)] public string cageBreakingSFX;
		[RootSelector("checkpointBalloonsSFX", "AudioChartData", false, false)] public string checkpointBalloonsSFX;
		[RootSelector("checkpointCheerSFX", "AudioChartData", false, false)] public string checkpointCheerSFX;
		[RootSelector("dangerStingerSFX", "AudioChartData", false, false)] public string dangerStingerSFX;
		[RootSelector("endGameStingerSFX", "AudioChartData", false, false)] public string endGameStingerSFX;
		[RootSelector("eyePopperLowerSFX", "AudioChartData", false, false)] public string eyePopperLowerSFX;
		[RootSelector("eyePopperPokedSFX", "AudioChartData", false, false)] public string eyePopperPokedSFX;
		[RootSelector("eyePopperRiseSFX", "AudioChartData", false, false)] public string eyePopperRiseSFX;
		[RootSelector("gemCounterSFX", "AudioChartData", false, false)] public string gemCounterSFX;
		[RootSelector("lightningBoostSFX", "AudioChartData", false, false)] public string lightningBoostSFX;
		[RootSelector("magicSymbolSFX", "AudioChartData", false, false)] public string magicSymbolSFX;
		[RootSelector("phantomWallBreakSFX", "AudioChartData", false, false)] public string phantomWallBreakSFX;
		[RootSelector("protoDeathSFX", "AudioChartData", false, false)] public string protoDeathSFX;
		[RootSelector("protoFlickSFX", "AudioChartData", false, false)] public string protoFlickSFX;
		[RootSelector("shockSFX", "AudioChartData", false, false)] public string shockSFX;
		[RootSelector("sludgeEnterSFX", "AudioChartData", false, false)] public string sludgeEnterSFX;
		[RootSelector("tapToPlaySFX", "AudioChartData", false, false)] public string tapToPlaySFX;
		[RootSelector("treasureChestGemsSFX", "AudioChartData", false, false)] public string treasureChestGemsSFX;
		[RootSelector("treasureChestOpenSFX", "AudioChartData", false, false)] public string treasureChestOpenSFX;
		[RootSelector("tutorialPopupSFX", "AudioChartData", false, false)] public string tutorialPopupSFX;
		[RootSelector("tutorialSuccessSFX", "AudioChartData", false, false)] public string tutorialSuccessSFX;
		[RootSelector("tutorialSwipeSFX", "AudioChartData", false, false)] public string tutorialSwipeSFX;
		[RootSelector("waterEnterSFX", "AudioChartData", false, false)] public string waterEnterSFX;
		[RootSelector("ambienceSFX", "AudioChartData", false, false)] public string ambienceSFX;
		[RootSelector("checkpointGoLoopSFX", "AudioChartData", false, false)] public string checkpointGoLoopSFX;
		[RootSelector("eyePopperLoopSFX", "AudioChartData", false, false)] public string eyePopperLoopSFX;
		[RootSelector("lightningLoopSFX", "AudioChartData", false, false)] public string lightningLoopSFX;
		[RootSelector("phantomSquidBridgeLoopSFX", "AudioChartData", false, false)] public string phantomSquidBridgeLoopSFX;
		[RootSelector("phantomSquidGrabLoopSFX", "AudioChartData", false, false)] public string phantomSquidGrabLoopSFX;
		[RootSelector("phantomSquidIdleLoopSFX", "AudioChartData", false, false)] public string phantomSquidIdleLoopSFX;
		[RootSelector("protoLoopSFX", "AudioChartData", false, false)] public string protoLoopSFX;
		[RootSelector("watcherBlockedLoopSFX", "AudioChartData", false, false)] public string watcherBlockedLoopSFX;
		[RootSelector("watcherLoopSFX", "AudioChartData", false, false)] public string watcherLoopSFX;

		/// <summary>
		/// Handles for the two loops this class restarts and stops itself. The other loops are only
		/// returned to the caller, who must stop them through that handle or rely on StopAllAudio.
		/// </summary>
		RuntimeAudioObject _checkpointGoLoop;
		RuntimeAudioObject _eyePopperLoop;

		void Awake()
		{
			// A second instance logs an error and then takes over, so the most recent Awake wins.
			if (_instance != null) Dbg.LogError("Multiple Instances of PhantomRunAudio!");
			_instance = this;
		}

		void OnDestroy()
		{
			// Only the current instance clears the field, so destroying an older, replaced
			// instance leaves the newer one reachable.
			if (_instance == this) _instance = null;
		}

		/// <summary>
		/// Returns whatever AudioManager.PlaySound hands back, or null when there is no
		/// AudioManager or the id is null or empty. Callers of every method below must therefore
		/// accept a null handle.
		/// </summary>
		static RuntimeAudioObject Play(string inAudioId, Vector3 inPosition = default(Vector3), Transform inParent = null, float inDelay = 0f)
		{
			if (AudioManager.instance == null || string.IsNullOrEmpty(inAudioId)) return null;
			return AudioManager.instance.PlaySound(inAudioId, inPosition, inParent, inDelay, true, null, null, true);
		}

		static void PlayMusic(string inMusicId)
		{
			// Music gives no handle; the id is only passed on when AudioManager exists and the id
			// is not empty.
			if (AudioManager.instance != null && !string.IsNullOrEmpty(inMusicId)) AudioManager.instance.PlayMusic(inMusicId);
		}

		static void StopLoop(ref RuntimeAudioObject inLoop)
		{
			// RuntimeAudioObject.Stop halts the source at once and finishes the object. The ref
			// parameter clears the caller's own field in the same call, so a stale handle is never
			// stopped twice; a null handle just stays null.
			if (inLoop != null) inLoop.Stop(false);
			inLoop = null;
		}

		/// <summary>
		/// Methods taking a Transform pass it as the parent with the zero vector as position.
		/// Methods taking a Vector3 pass only that position. The parameterless ones use the zero
		/// vector and no parent.
		/// </summary>
		public static RuntimeAudioObject PlayAvatarRoll(Transform inParent) { return instance != null ? Play(instance.avatarRollSFX, default(Vector3), inParent) : null; }
		public static RuntimeAudioObject PlayBatPop() { return instance != null ? Play(instance.batPopSFX) : null; }
		public static RuntimeAudioObject PlayBoomseedDropped(Vector3 inPosition) { return instance != null ? Play(instance.boomseedDroppedSFX, inPosition) : null; }
		public static RuntimeAudioObject PlayBoomseedExplode(Vector3 inPosition) { return instance != null ? Play(instance.boomseedExplodeSFX, inPosition) : null; }
		public static RuntimeAudioObject PlayBoomseedPluck(Vector3 inPosition) { return instance != null ? Play(instance.boomseedPluckSFX, inPosition) : null; }
		public static RuntimeAudioObject PlayBoomseedStretch(Transform inParent) { return instance != null ? Play(instance.boomseedStretchSFX, default(Vector3), inParent) : null; }
		public static RuntimeAudioObject PlayBoomseedTossed(Vector3 inPosition) { return instance != null ? Play(instance.boomseedTossedSFX, inPosition) : null; }
		public static RuntimeAudioObject PlayBoomseedTreeShake(Vector3 inPosition) { return instance != null ? Play(instance.boomseedTreeShakeSFX, inPosition) : null; }
		public static RuntimeAudioObject PlayBoulderExplode(Vector3 inPosition) { return instance != null ? Play(instance.boulderExplodeSFX, inPosition) : null; }
		public static RuntimeAudioObject PlayBridgeDropped(Vector3 inPosition) { return instance != null ? Play(instance.bridgeDroppedSFX, inPosition) : null; }
		public static RuntimeAudioObject PlayBridgeLowered(Vector3 inPosition) { return instance != null ? Play(instance.bridgeLoweredSFX, inPosition) : null; }
		public static RuntimeAudioObject PlayBridgeRaised(Vector3 inPosition) { return instance != null ? Play(instance.bridgeRaisedSFX, inPosition) : null; }
		public static RuntimeAudioObject PlayBridgeRopeCut(Vector3 inPosition) { return instance != null ? Play(instance.bridgeRopeCutSFX, inPosition) : null; }
		public static RuntimeAudioObject PlayCageBreaking(Vector3 inPosition) { return instance != null ? Play(instance.cageBreakingSFX, inPosition) : null; }
		public static RuntimeAudioObject PlayCheckpointBalloons() { return instance != null ? Play(instance.checkpointBalloonsSFX) : null; }
		public static RuntimeAudioObject PlayCheckpointCheer() { return instance != null ? Play(instance.checkpointCheerSFX) : null; }
		public static RuntimeAudioObject PlayDangerStinger() { return instance != null ? Play(instance.dangerStingerSFX) : null; }
		public static RuntimeAudioObject PlayEndGameStinger() { return instance != null ? Play(instance.endGameStingerSFX) : null; }
		public static RuntimeAudioObject PlayEyePopperLower() { return instance != null ? Play(instance.eyePopperLowerSFX) : null; }
		public static RuntimeAudioObject PlayEyePopperPoked() { return instance != null ? Play(instance.eyePopperPokedSFX) : null; }
		public static RuntimeAudioObject PlayEyePopperRise() { return instance != null ? Play(instance.eyePopperRiseSFX) : null; }
		public static RuntimeAudioObject PlayGemCounter() { return instance != null ? Play(instance.gemCounterSFX) : null; }
		/// <summary>
		/// PlayIntroMusic, PlayMainTheme and PlayTutorialMusic return nothing, since PlayMusic has
		/// no handle to pass back.
		/// </summary>
		public static void PlayIntroMusic() { if (instance != null) PlayMusic(instance.introMusic); }
		public static RuntimeAudioObject PlayLightningBoost() { return instance != null ? Play(instance.lightningBoostSFX) : null; }
		public static RuntimeAudioObject PlayMagicSymbol() { return instance != null ? Play(instance.magicSymbolSFX) : null; }
		public static void PlayMainTheme() { if (instance != null) PlayMusic(instance.mainThemeMusic); }
		public static RuntimeAudioObject PlayPhantomWallBreak(Vector3 inPosition) { return instance != null ? Play(instance.phantomWallBreakSFX, inPosition) : null; }
		public static RuntimeAudioObject PlayProtoDeath(Vector3 inPosition) { return instance != null ? Play(instance.protoDeathSFX, inPosition) : null; }
		public static RuntimeAudioObject PlayProtoFlick(Vector3 inPosition) { return instance != null ? Play(instance.protoFlickSFX, inPosition) : null; }
		public static RuntimeAudioObject PlayShock(Transform inParent) { return instance != null ? Play(instance.shockSFX, default(Vector3), inParent) : null; }
		public static RuntimeAudioObject PlaySludgeEnter(Transform inParent) { return instance != null ? Play(instance.sludgeEnterSFX, default(Vector3), inParent) : null; }
		public static RuntimeAudioObject PlayTapToPlay() { return instance != null ? Play(instance.tapToPlaySFX) : null; }
		/// <summary>
		/// The only one-shot effect that takes a delay; inDelay goes to AudioManager.PlaySound as
		/// its delay argument, and there is no parent.
		/// </summary>
		public static RuntimeAudioObject PlayTreasureChestGems(Vector3 inPosition, float inDelay) { return instance != null ? Play(instance.treasureChestGemsSFX, inPosition, null, inDelay) : null; }
		public static RuntimeAudioObject PlayTreasureChestOpen(Vector3 inPosition) { return instance != null ? Play(instance.treasureChestOpenSFX, inPosition) : null; }
		public static void PlayTutorialMusic() { if (instance != null) PlayMusic(instance.tutorialMusic); }
		public static RuntimeAudioObject PlayTutorialPopup() { return instance != null ? Play(instance.tutorialPopupSFX) : null; }
		public static RuntimeAudioObject PlayTutorialSuccess() { return instance != null ? Play(instance.tutorialSuccessSFX) : null; }
		public static RuntimeAudioObject PlayTutorialSwipe(Transform inParent) { return instance != null ? Play(instance.tutorialSwipeSFX, default(Vector3), inParent) : null; }
		public static RuntimeAudioObject PlayWaterEnter(Transform inParent) { return instance != null ? Play(instance.waterEnterSFX, default(Vector3), inParent) : null; }
		/// <summary>
		/// Ambience is not stored here: the caller keeps the handle, and StopAllAudio ends it
		/// together with everything else.
		/// </summary>
		public static RuntimeAudioObject StartAmbience() { return instance != null ? Play(instance.ambienceSFX) : null; }
		/// <summary>
		/// Any checkpoint-go loop still held is stopped before the new one starts, so calling this
		/// twice leaves one loop playing. The field then holds the new handle, which is null when
		/// nothing played.
		/// </summary>
		public static RuntimeAudioObject StartCheckpointGoLoop() { if (instance == null) return null; StopLoop(ref instance._checkpointGoLoop); return instance._checkpointGoLoop = Play(instance.checkpointGoLoopSFX); }
		/// <summary>
		/// Restarts the eye-popper loop the same way. The old loop stops immediately, even when
		/// inDelay makes the new one start later.
		/// </summary>
		public static RuntimeAudioObject StartEyePopperLoop(float inDelay) { if (instance == null) return null; StopLoop(ref instance._eyePopperLoop); return instance._eyePopperLoop = Play(instance.eyePopperLoopSFX, default(Vector3), null, inDelay); }
		/// <summary>
		/// These parented loops are not stored here; stopping them is up to the caller, through the
		/// returned handle, or StopAllAudio.
		/// </summary>
		public static RuntimeAudioObject StartLightningLoop(Transform inParent) { return instance != null ? Play(instance.lightningLoopSFX, default(Vector3), inParent) : null; }
		public static RuntimeAudioObject StartPhantomSquidBridgeLoop(Transform inParent) { return instance != null ? Play(instance.phantomSquidBridgeLoopSFX, default(Vector3), inParent) : null; }
		public static RuntimeAudioObject StartPhantomSquidGrabLoop(Transform inParent) { return instance != null ? Play(instance.phantomSquidGrabLoopSFX, default(Vector3), inParent) : null; }
		public static RuntimeAudioObject StartPhantomSquidIdleLoop(Transform inParent) { return instance != null ? Play(instance.phantomSquidIdleLoopSFX, default(Vector3), inParent) : null; }
		public static RuntimeAudioObject StartProtoLoop(Transform inParent) { return instance != null ? Play(instance.protoLoopSFX, default(Vector3), inParent) : null; }
		public static RuntimeAudioObject StartWatcherBlockedLoop(Transform inParent) { return instance != null ? Play(instance.watcherBlockedLoopSFX, default(Vector3), inParent) : null; }
		public static RuntimeAudioObject StartWatcherLoop(Transform inParent) { return instance != null ? Play(instance.watcherLoopSFX, default(Vector3), inParent) : null; }

		/// <summary>
		/// Stops and forgets the held loop; with none held, or on a second call, it only leaves the
		/// field null.
		/// </summary>
		public static void StopCheckpointGoLoop() { if (instance != null) StopLoop(ref instance._checkpointGoLoop); }
		public static void StopEyePopperLoop() { if (instance != null) StopLoop(ref instance._eyePopperLoop); }

		/// <summary>
		/// The main theme keeps its place and resumes from there when the tension music ends.
		/// </summary>
		public static void CrossFadeFromMainToTensionMusic()
		{
			// The check guards the direct PauseMusicWithDefID call, which, unlike PlayMusic, does
			// not test AudioManager itself.
			if (instance == null || AudioManager.instance == null) return;
			AudioManager.instance.PauseMusicWithDefID(instance.mainThemeMusic);
			// PlayMusic skips an empty tensionMusic, which leaves the main theme paused with
			// nothing else playing.
			PlayMusic(instance.tensionMusic);
		}

		public static void CrossFadeFromTensionToMainMusic()
		{
			// Only resumes the main theme; it does not end the tension track, which
			// StopTensionMusic does.
			if (instance == null || AudioManager.instance == null || string.IsNullOrEmpty(instance.mainThemeMusic)) return;
			AudioManager.instance.ResumeMusicWithDefID(instance.mainThemeMusic);
		}

		public static void StopTensionMusic()
		{
			if (instance == null || AudioManager.instance == null || string.IsNullOrEmpty(instance.tensionMusic)) return;
			// Stop(true) fades each track over its def's fadeOutTime. A RuntimeMusicObject leaves
			// AudioManager's list only from its own Update, so the list being walked stays
			// unchanged during the loop.
			foreach (RuntimeMusicObject music in AudioManager.instance.GetActiveMusicObjectsWithDefID(instance.tensionMusic)) music.Stop(true);
		}

		public static void StopAllAudio()
		{
			// Without an AudioManager nothing is stopped, and the held loop handles keep their
			// values.
			if (AudioManager.instance == null) return;
			// The held loops are stopped and cleared first, so no field is left pointing at an
			// object killed on the next lines.
			if (instance != null) { StopLoop(ref instance._checkpointGoLoop); StopLoop(ref instance._eyePopperLoop); }
			// Ends every active effect, including untracked loops and ambience, before the music
			// is killed.
			AudioManager.instance.KillAllActiveAudioObjects();
			AudioManager.instance.KillAllActiveMusicObjects(true);
		}
	}
}
