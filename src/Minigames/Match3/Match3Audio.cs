/*
 * Plays match-3 sound effects by audio id through the shared AudioManager. One instance,
 * registered as a static singleton in Awake, holds the ids set in the inspector; the static Play
 * methods read the matching field from that instance and pass it to PlaySound. Every Play method
 * does nothing when no instance exists, and PlaySound returns null without playing when there is
 * no AudioManager or the id is null or empty, so an unset field stays silent. Only the tutorial
 * tile methods hand the RuntimeAudioObject back to their caller.
 */
using UnityEngine;

namespace Minigames.Match3 {
	public class Match3Audio : MonoBehaviour {
		/// <summary>
		/// Set by Awake and null until a Match3Audio has woken, which makes every static Play
		/// method a no-op.
		/// </summary>
		private static Match3Audio _instance;
		/// <summary>
		/// Read-only outside the class; only Awake assigns the backing field.
		/// </summary>
		public static Match3Audio instance {
			get {
				return _instance;
			}
		}
		
		/// <summary>
		/// Each string below is an audio id handed to AudioManager.PlaySound; Header and Space only
		/// group the fields in the inspector.
		/// </summary>
		[RootSelector("Tile Selected", "AudioChartData", false, false)]
		[Header("Board Tile SFX")]
		public string tileSelectedSFX;
		
		[RootSelector("Tile Deselected", "AudioChartData", false, false)]
		public string tileDeselectedSFX;
		
		[RootSelector("Tile Detached", "AudioChartData", false, false)]
		public string tileDetachedSFX;
		
		[RootSelector("Tile Collected", "AudioChartData", false, false)]
		public string tileCollectedSFX;
		
		[RootSelector("Tile Powerup Collected", "AudioChartData", false, false)]
		public string tilePowerupCollectedSFX;
		
		[RootSelector("Tile Fall Into View", "AudioChartData", false, false)]
		public string tileFallIntoViewSFX;
		
		[RootSelector("Tile Settled", "AudioChartData", false, false)]
		public string tileSettledSFX;
		
		[RootSelector("Heart Selected", "AudioChartData", false, false)]
		public string tileHeartSelectedSFX;
		
		[RootSelector("Heart Deselected", "AudioChartData", false, false)]
		public string tileHeartDeselectedSFX;
		
		
		[RootSelector("Boomseed Selected", "AudioChartData", false, false)]
		public string tileBoomseedSelectedSFX;
		
		[RootSelector("Boomseed Deselected", "AudioChartData", false, false)]
		public string tileBoomseedDeselectedSFX;
		
		[RootSelector("Link Selected", "AudioChartData", false, false)]
		public string tileLinkSelectedSFX;
		
		[RootSelector("Link Deselected", "AudioChartData", false, false)]
		public string tileLinkDeselectedSFX;
		
		[RootSelector("Boomseed Explode Board", "AudioChartData", false, false)]
		public string tileBoomseedExplodeSFX;
		
		[RootSelector("Tile Hint", "AudioChartData", false, false)]
		public string tileHintSFX;
		
		[RootSelector("Player Powered Up", "AudioChartData", false, false)]
		[Header("Player")]
		public string playerPoweredUpSFX;
		
		[RootSelector("Player Basic Attack Jump", "AudioChartData", false, false)]
		public string playerAttackBasicJumpSFX;
		
		[RootSelector("Player Basic Attack Pound", "AudioChartData", false, false)]
		public string playerAttackBasicPoundSFX;
		
		[RootSelector("Player Super Attack Jump", "AudioChartData", false, false)]
		public string playerAttackSuperJumpSFX;
		
		[RootSelector("Player Super Attack Wind Blast", "AudioChartData", false, false)]
		public string playerAttackSuperWindBlastSFX;
		
		[RootSelector("Player Death", "AudioChartData", false, false)]
		public string playerDeathSFX;
		
		[RootSelector("Mega Attack Bunny", "AudioChartData", false, false)]
		[Space(8f)]
		public string playerMegaAttackBunnySFX;
		
		[RootSelector("Mega Attack Monkey", "AudioChartData", false, false)]
		public string playerMegaAttackMonkeySFX;
		
		[RootSelector("Mega Attack Wolf", "AudioChartData", false, false)]
		public string playerMegaAttackWolfSFX;
		
		[RootSelector("Mega Attack Fox", "AudioChartData", false, false)]
		public string playerMegaAttackFoxSFX;
		
		[RootSelector("Mega Attack Tiger", "AudioChartData", false, false)]
		public string playerMegaAttackTigerSFX;
		
		
		[RootSelector("Phantom Hit", "AudioChartData", false, false)]
		[Header("Phantoms")]
		public string phantomHitSFX;
		
		[RootSelector("Phantom Death", "AudioChartData", false, false)]
		public string phantomDeathSFX;
		
		[RootSelector("Phantom Spin", "AudioChartData", false, false)]
		public string phantomSpinSFX;
		
		[RootSelector("Phantom Standard Attack", "AudioChartData", false, false)]
		[Header("Phantom Attacking SFX")]
		public string phantomStandardAttackSFX;
		
		[RootSelector("Phantom Spiky Attack", "AudioChartData", false, false)]
		public string phantomSpikyAttackSFX;
		
		[RootSelector("Phantom Heavy Attack", "AudioChartData", false, false)]
		public string phantomHeavyAttackSFX;
		
		[RootSelector("Avatar Hit By Standard", "AudioChartData", false, false)]
		public string avatarHitByStandardSFX;
		
		[RootSelector("Avatar Hit By Heavy", "AudioChartData", false, false)]
		public string avatarHitByHeavySFX;
		
		
		[RootSelector("Retry Menu Popup", "AudioChartData", false, false)]
		[Header("Game UI")]
		public string retryMenuPopupSFX;
		
		[RootSelector("Tutorial Popup", "AudioChartData", false, false)]
		public string tutorialPopupSFX;
		
		[RootSelector("Tutorial Tile Select", "AudioChartData", false, false)]
		public string tutorialTileSelectSFX;
		
		[RootSelector("Tutorial Tile Collect", "AudioChartData", false, false)]
		public string tutorialTileCollectSFX;
		
		[RootSelector("Enemy Health Flashup", "AudioChartData", false, false)]
		public string enemyHealthFlashupSFX;
		
		[RootSelector("Enemy PowerBar Fill", "AudioChartData", false, false)]
		public string enemyPowerUpFillSFX;
		
		[RootSelector("Enemy PowerBar Full", "AudioChartData", false, false)]
		public string enemyPowerUpFullSFX;
		
		[RootSelector("Player PowerBar Full", "AudioChartData", false, false)]
		public string playerPowerUpFullSFX;
		
		
		[RootSelector("Game Fail Stinger", "AudioChartData", false, false)]
		[Header("Game Events")]
		public string gameFailStingerSFX;
		
		[RootSelector("Game Success Stinger", "AudioChartData", false, false)]
		public string gameSuccessStingerSFX;
		
		void Awake() {
			// A second instance logs an error but still replaces the first, so the most recently
			// woken one serves all static calls.
			if (_instance != null) {
				Dbg.LogError("Multiple Instances of Match3Audio!");
			}
			_instance = this;
		}
		
		/// <summary>
		/// Static and independent of instance, so it can be called with any id even when no
		/// Match3Audio exists; the wrappers read their ids from instance first.
		/// </summary>
		public static RuntimeAudioObject PlaySound(string inAudioId) {
			// Checked before the call so a missing audio system or an unassigned field plays
			// nothing instead of reaching AudioManager.
			if (AudioManager.instance == null || string.IsNullOrEmpty(inAudioId)) {
				return null;
			}
			
			// Every sound is played with the same fixed arguments, including a zero-vector
			// position, so only the id varies between effects.
			RuntimeAudioObject audioObj = AudioManager.instance.PlaySound(inAudioId, default(Vector3), null, 0, true, null, null, true);
			
			return audioObj;
		}
		
		#region Board Tile SFX
		
		/// <summary>
		/// Board tile wrappers each check instance before reading their field, since the field
		/// lives on the instance and reading it through null would throw.
		/// </summary>
		public static void PlayTileSelected() {
			if (instance != null) {
				PlaySound(instance.tileSelectedSFX);
			}
		}
		
		public static void PlayTileDeselected() {
			if (instance != null) {
				PlaySound(instance.tileDeselectedSFX);
			}
		}
		
		public static void PlayTileDetached() {
			if (instance != null) {
				PlaySound(instance.tileDetachedSFX);
			}
		}
		
		public static void PlayTileCollected() {
			if (instance != null) {
				PlaySound(instance.tileCollectedSFX);
			}
		}
		
		public static void PlayTilePowerupCollected() {
			if (instance != null) {
				PlaySound(instance.tilePowerupCollectedSFX);
			}
		}
		
		public static void PlayTileFallIntoView() {
			if (instance != null) {
				PlaySound(instance.tileFallIntoViewSFX);
			}
		}
		
		public static void PlayTileSettled() {
			if (instance != null) {
				PlaySound(instance.tileSettledSFX);
			}
		}
		
		/// <summary>
		/// Heart, boomseed and link tiles have their own select and deselect ids, separate from the
		/// plain tile ones above.
		/// </summary>
		public static void PlayTileHeartSelected() {
			if (instance != null) {
				PlaySound(instance.tileHeartSelectedSFX);
			}
		}
		
		public static void PlayTileHeartDeselected() {
			if (instance != null) {
				PlaySound(instance.tileHeartDeselectedSFX);
			}
		}
		
		
		public static void PlayTileBoomseedSelected() {
			if (instance != null) {
				PlaySound(instance.tileBoomseedSelectedSFX);
			}
		}
		
		public static void PlayTileBoomseedDeselected() {
			if (instance != null) {
				PlaySound(instance.tileBoomseedDeselectedSFX);
			}
		}
		
		public static void PlayTileLinkSelected() {
			if (instance != null) {
				PlaySound(instance.tileLinkSelectedSFX);
			}
		}
		
		public static void PlayTileLinkDeselected() {
			if (instance != null) {
				PlaySound(instance.tileLinkDeselectedSFX);
			}
		}
		
		public static void PlayTileBoomseedExplode() {
			if (instance != null) {
				PlaySound(instance.tileBoomseedExplodeSFX);
			}
		}
		
		/// <summary>
		/// Hint sound for the board; like the rest, it is silent if its field is left empty.
		/// </summary>
		public static void PlayTileHint() {
			if (instance != null) {
				PlaySound(instance.tileHintSFX);
			}
		}
		
		#endregion
		
		#region Player SFX
		
		/// <summary>
		/// Player wrappers follow the same check-then-play pattern; the basic attack pound is
		/// triggered from Match3AttackEffects.CameraShake.
		/// </summary>
		public static void PlayPlayerPoweredUp() {
			if (instance != null) {
				PlaySound(instance.playerPoweredUpSFX);
			}
		}
		
		public static void PlayPlayerAttackBasicJump() {
			if (instance != null) {
				PlaySound(instance.playerAttackBasicJumpSFX);
			}
		}
		
		public static void PlayPlayerAttackBasicPound() {
			if (instance != null) {
				PlaySound(instance.playerAttackBasicPoundSFX);
			}
		}
		
		/// <summary>
		/// The super attack has its own jump and wind blast ids; mega attacks go through
		/// PlayMegaAttackForAvatar instead.
		/// </summary>
		public static void PlayPlayerAttackSuperJump() {
			if (instance != null) {
				PlaySound(instance.playerAttackSuperJumpSFX);
			}
		}
		
		public static void PlayPlayerAttackSuperWindBlast() {
			if (instance != null) {
				PlaySound(instance.playerAttackSuperWindBlastSFX);
			}
		}
		
		/// <summary>
		/// Maps the avatar id string to one of five mega attack fields by exact comparison; any
		/// other id, or null, leaves soundToPlay null so PlaySound returns without playing.
		/// </summary>
		public static void PlayMegaAttackForAvatar(string inAvatarId) {
			if (instance != null) {
				string soundToPlay = null;
				if (inAvatarId == "2") {
					soundToPlay = instance.playerMegaAttackBunnySFX;
				}
				else if (inAvatarId == "2032") {
					soundToPlay = instance.playerMegaAttackMonkeySFX;
				}
				else if (inAvatarId == "2034") {
					soundToPlay = instance.playerMegaAttackWolfSFX;
				}
				else if (inAvatarId == "16954") {
					soundToPlay = instance.playerMegaAttackFoxSFX;
				}
				else if (inAvatarId == "2033") {
					soundToPlay = instance.playerMegaAttackTigerSFX;
				}
				
				// Called even when no id matched, relying on the null check in PlaySound.
				PlaySound(soundToPlay);
			}
		}
		
		public static void PlayPlayerDeath() {
			if (instance != null) {
				PlaySound(instance.playerDeathSFX);
			}
		}
		
		#endregion
		
		#region Phantom SFX
		
		/// <summary>
		/// Phantom wrappers cover the enemy's hit, death and spin sounds plus one id per attack
		/// type.
		/// </summary>
		public static void PlayPhantomHit() {
			if (instance != null) {
				PlaySound(instance.phantomHitSFX);
			}
		}
		
		public static void PlayPhantomDeath() {
			if (instance != null) {
				PlaySound(instance.phantomDeathSFX);
			}
		}
		
		public static void PlayPhantomSpin() {
			if (instance != null) {
				PlaySound(instance.phantomSpinSFX);
			}
		}
		
		public static void PlayPhantomStandardAttack() {
			if (instance != null) {
				PlaySound(instance.phantomStandardAttackSFX);
			}
		}
		
		public static void PlayPhantomSpikyAttack() {
			if (instance != null) {
				PlaySound(instance.phantomSpikyAttackSFX);
			}
		}
		
		public static void PlayPhantomHeavyAttack() {
			if (instance != null) {
				PlaySound(instance.phantomHeavyAttackSFX);
			}
		}
		
		/// <summary>
		/// Avatar hit sounds exist only for standard and heavy phantom attacks; there is no spiky
		/// variant here.
		/// </summary>
		public static void PlayAvatarHitByStandard() {
			if (instance != null) {
				PlaySound(instance.avatarHitByStandardSFX);
			}
		}
		
		public static void PlayAvatarHitByHeavy() {
			if (instance != null) {
				PlaySound(instance.avatarHitByHeavySFX);
			}
		}
		
		#endregion
		
		#region Game UI SFX
		
		public static void PlayRetryPopup() {
			if (instance != null) {
				PlaySound(instance.retryMenuPopupSFX);
			}
		}
		
		/// <summary>
		/// Popups use their own ids; these wrappers discard the RuntimeAudioObject, unlike the
		/// tutorial tile pair below.
		/// </summary>
		public static void PlayTutorialPopup() {
			if (instance != null) {
				PlaySound(instance.tutorialPopupSFX);
			}
		}
		
		/// <summary>
		/// Unlike the other wrappers, returns the playing object, or null when there is no
		/// instance, no AudioManager or no id, so the caller can keep a handle to the tutorial
		/// sound.
		/// </summary>
		public static RuntimeAudioObject PlayTutorialTileSelect() {
			if (instance == null) {
				return null;
			}
			return PlaySound(instance.tutorialTileSelectSFX);
		}
		
		/// <summary>
		/// Same as PlayTutorialTileSelect but for the collect id, and returns null in the same
		/// three cases.
		/// </summary>
		public static RuntimeAudioObject PlayTutorialTileCollect() {
			if (instance == null) {
				return null;
			}
			return PlaySound(instance.tutorialTileCollectSFX);
		}
		
		/// <summary>
		/// Enemy power bar sounds are separate ids for filling and for reaching full; the player
		/// has only a full cue.
		/// </summary>
		public static void PlayEnemyHealthFlashup() {
			if (instance != null) {
				PlaySound(instance.enemyHealthFlashupSFX);
			}
		}
		
		public static void PlayEnemyPowerUpFill() {
			if (instance != null) {
				PlaySound(instance.enemyPowerUpFillSFX);
			}
		}
		
		public static void PlayEnemyPowerUpFull() {
			if (instance != null) {
				PlaySound(instance.enemyPowerUpFullSFX);
			}
		}
		
		/// <summary>
		/// Fires the player's full-power cue; HealthBar.SetPowerBar only animates the meter and
		/// plays no sound itself.
		/// </summary>
		public static void PlayPlayerPowerUpFull() {
			if (instance != null) {
				PlaySound(instance.playerPowerUpFullSFX);
			}
		}
		
		#endregion
		
		#region Game Event Stingers
		
		/// <summary>
		/// End-of-game stingers use the same check as the other wrappers and return nothing, so
		/// callers cannot stop them through this class.
		/// </summary>
		public static void PlayGameFailStinger() {
			if (instance != null) {
				PlaySound(instance.gameFailStingerSFX);
			}
		}
		
		public static void PlayGameSuccessStinger() {
			if (instance != null) {
				PlaySound(instance.gameSuccessStingerSFX);
			}
		}
		
		#endregion
	}
}
